using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

public class ResourceUpdateTests
{
    // On a phone the health notice offers the update that assets/update holds (served here from a
    // local HTTP server). A copy of the pack already in persistentDataPath whose MD5 doesn't match
    // the list doesn't count: Update fetches the pack again, and the game's loader reads it before
    // the shipped table.
    [Fact]
    public void APackFromTheServerReplacesABadCopyAndChangesATableRow()
    {
        Assert.Null(UpdateRun.InDomain());
    }
}

public class UpdateRun : MarshalByRefObject
{
    public static string InDomain()
    {
        // A domain of its own gives the game fresh static state and singletons; it shares the test
        // domain's setup so the same assemblies load.
        AppDomain domain = AppDomain.CreateDomain("game", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            // UpdateRun derives from MarshalByRefObject, so this is a proxy and Run executes in
            // the new domain.
            UpdateRun run = (UpdateRun)domain.CreateInstanceAndUnwrap(typeof(UpdateRun).Assembly.FullName, typeof(UpdateRun).FullName);
            return run.Run();
        }
        finally
        {
            // Unloading drops the game's statics even when Run throws.
            AppDomain.Unload(domain);
        }
    }

    public string Run()
    {
        try
        {
            Walk();
            return null;
        }
        catch (Exception e)
        {
            // The exception crosses back as a string, so the test's failure shows the game
            // domain's stack trace.
            return e.ToString();
        }
        finally
        {
            EngineHost.Platform = RuntimePlatform.WindowsEditor;
        }
    }

    void Walk()
    {
        EngineHost.Reset();
        EngineHost.Platform = RuntimePlatform.IPhonePlayer;
        string data = EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
        string root = Path.Combine(EngineHost.AssetsPath, "update");
        string pack = Path.Combine(data, "resources/staticdata/quest.unity3d");
        Directory.CreateDirectory(Path.GetDirectoryName(pack));
        // A pack whose content cannot match the list's MD5, so it counts as not yet downloaded.
        File.WriteAllText(pack, "a copy cut short");
        GameServer server = new GameServer("127.0.0.1", 0) { Log = null };
        server.LoadPlayerConfig(EngineHost.AssetsPath);
        server.Start();
        HttpListener http = Serve(root);
        try
        {
            Host host = new Host();
            host.Start("127.0.0.1", server.Port);
            // The client fetches its resources from the listener's only prefix.
            host.Client.SetResourceIP(http.Prefixes.Single());
            Assert.True(host.RunUntil(() => Host.Find("(Button)update") != null, 30), "no update offered");
            // Only the one pack in folder 2 is offered, so the bytes to download equal that file's
            // length.
            Assert.Equal(new FileInfo(Path.Combine(root, "2/resources/staticdata/quest.unity3d")).Length, SingletonObject<CAssetPackManager>.GetInst().NeedDownloadByte);
            Assert.True(host.Click("(Button)update"));

            Assert.True(host.RunUntil(() => Host.Find("(Button)choosesever") != null, 30), "no login screen after the update");
            Assert.Equal(File.ReadAllText(Path.Combine(root, "2/resources/staticdata/quest.unity3d")), File.ReadAllText(pack));
            Assert.Equal("2", File.ReadAllText(Path.Combine(data, "version.txt")).Trim());
            Assert.Equal("Talk to the elder by the new well.", SingletonObject<CStaticDownload<CQuestLoader>>.GetInst().GetStaticInfo(1).desc);
        }
        finally
        {
            // The game quits first, then the HTTP and game servers go; a failure to delete the
            // temp folder is ignored.
            EngineHost.Quit();
            http.Close();
            server.Stop();
            try { Directory.Delete(data, true); } catch (IOException) { }
        }
    }

    // A static file server for the folder on a free port of this machine.
    static HttpListener Serve(string root)
    {
        // Binding port 0 makes the system pick a free port; the probe is released at once so that
        // HttpListener, which needs a fixed port in its prefix, can take it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        new Thread(() =>
        {
            while (http.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once http.Close is called, which ends the thread.
                try { c = http.GetContext(); } catch { return; }
                // The leading slash is trimmed because Path.Combine would otherwise treat the URL
                // path as rooted and drop root.
                string file = Path.Combine(root, Uri.UnescapeDataString(c.Request.Url.AbsolutePath).TrimStart('/'));
                // A missing file gets 404 with an empty body.
                byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
                // Every answer has its length set and is closed, so the client sees where each
                // body ends.
                c.Response.StatusCode = File.Exists(file) ? 200 : 404;
                c.Response.ContentLength64 = body.Length;
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return http;
    }
}
