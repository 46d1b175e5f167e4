using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class StartToHomeTests
{
    // The player's path from the program's start to the home town, against the stand-in server in
    // this process: pick the server, log in as a guest, make a role (an empty name is refused), enter
    // the game and the home town. The game keeps its state in statics and starts once, so it runs in
    // an application domain of its own.
    [Fact]
    public void AGuestMakesARoleAndReachesTheHomeTown()
    {
        AppDomain domain = AppDomain.CreateDomain("game", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            HomeTownRun run = (HomeTownRun)domain.CreateInstanceAndUnwrap(typeof(HomeTownRun).Assembly.FullName, typeof(HomeTownRun).FullName);
            Assert.Null(run.Run());
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }
}

// Runs in the game's domain; what went wrong comes back as text, as xunit's exceptions don't cross
// domains.
public class HomeTownRun : MarshalByRefObject
{
    public string Run()
    {
        try
        {
            Walk();
            return null;
        }
        catch (Exception e)
        {
            return e.ToString();
        }
    }

    void Walk()
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "start-to-home-" + Guid.NewGuid().ToString("N"));
        GameServer server = new GameServer("127.0.0.1", 0) { Log = null };
        server.LoadPlayerConfig(EngineHost.AssetsPath);
        server.Start();
        try
        {
            Host host = new Host();
            host.Start("127.0.0.1", server.Port);
            Assert.True(host.RunUntil(() => Host.Find("(Button)choosesever") != null, 30), "no login screen");

            Assert.True(host.Click("(Button)choosesever"));
            Assert.True(host.RunUntil(() => Host.Find("(Button)sever") != null, 10), "no server list");
            Assert.True(host.Click("(Button)sever"));
            Assert.True(host.Click("(Button)start"));
            Assert.True(host.RunUntil(() => Host.Find("(Button)jinruyouxi") != null, 30), "no role select");

            Assert.True(host.Click("(Button)jinruyouxi"));
            Assert.True(host.RunUntil(() => Host.Find("(Input)shurukuang") != null, 10), "no naming screen");
            Assert.True(host.Type("(Input)shurukuang", ""));
            Assert.True(host.Click("(Button)queding"));
            Assert.True(host.RunUntil(() => Host.Find("(Button)msg_ok") != null, 10), "an empty name was not refused");
            Assert.True(host.Click("(Button)msg_ok"));

            Assert.True(host.Type("(Input)shurukuang", "Hero"));
            Assert.True(host.Click("(Button)queding"));
            Assert.True(host.RunUntil(() => host.Client.GetCurrentState() == eGameState.Home, 30), "no home town");

            Role role = server.GetAccounts().SelectMany(a => a.Roles).Single();
            Assert.Equal("Hero", role.Name);
            CPlayer player = SingletonObject<CPlayer>.GetInst();
            Assert.Equal(role.PlayerId, player.GetPlayerInfo().uiPlayerId);
            Assert.Equal(role.Name, player.GetHomeAvatarInfo().szPlayerName);
            Assert.True(host.RunUntil(() => Host.Screen().Contains("Hero"), 5), Host.Screen());
        }
        finally
        {
            EngineHost.Quit();
            server.Stop();
        }
    }
}
