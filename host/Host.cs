// The host part: what Unity's player does around the game's scripts. It creates the object with
// ClientMain, points the client at a login server, runs the player loop in real time, and stands in
// for touch and screen (a click on an object by name, a tap on the scene, text typed into an input,
// the screen as text).
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;

public class Host
{
    const float FrameSeconds = 1f / 60f;

    public ClientMain Client { get; private set; }
    // The sign-in service's user id: handed to the game as the SDK's Java side does (ClientMain.GetPuid).
    public string Puid { get; set; }

    public void Start(string ip, int port)
    {
        GameObject go = new GameObject("ClientMain");
        Client = go.AddComponent<ClientMain>();
        Client.SetAccountIP(ip);
        Client.SetAccountPort(port);
    }

    public void Frame()
    {
        DateTime start = DateTime.UtcNow;
        EngineHost.Frame();
        if (Puid != null && Client.m_puid != Puid && SingletonObject<LoginMediator>.GetInst().IsOpen) Client.GetPuid(Puid);
        int left = (int)(FrameSeconds * 1000 - (DateTime.UtcNow - start).TotalMilliseconds);
        if (left > 0) Thread.Sleep(left);
    }

    public void RunFor(float seconds)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < end && !EngineHost.QuitRequested) Frame();
    }

    // Runs the loop until the condition holds or the time is up; says whether it held.
    public bool RunUntil(Func<bool> condition, float seconds)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.UtcNow >= end || EngineHost.QuitRequested) return false;
            Frame();
        }
        return true;
    }

    // The active object of that name, searched from the top of the scene.
    public static GameObject Find(string name)
    {
        foreach (GameObject root in EngineHost.RootObjects())
        {
            GameObject found = Find(root.transform, name);
            if (found != null) return found;
        }
        return null;
    }

    static GameObject Find(Transform t, string name)
    {
        if (!t.gameObject.activeInHierarchy) return null;
        if (t.name == name) return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = Find(t.GetChild(i), name);
            if (found != null) return found;
        }
        return null;
    }

    public bool Click(string name)
    {
        GameObject go = Find(name);
        return go != null && UICamera.SimulateClick(go);
    }

    public bool Type(string name, string text)
    {
        GameObject go = Find(name);
        UIInput input = go != null ? go.GetComponentInChildren<UIInput>() : null;
        if (input == null) return false;
        input.value = text;
        return true;
    }

    // The active panels, each with the text of its labels; a label under a button is shown with it.
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in EngineHost.RootObjects())
            foreach (UIPanel panel in root.GetComponentsInChildren<UIPanel>())
            {
                if (panel.transform.parent != null && panel.transform.parent.GetComponentInParent<UIPanel>() != null) continue;
                sb.AppendLine("[" + panel.name + "]");
                foreach (UILabel label in panel.GetComponentsInChildren<UILabel>())
                {
                    if (string.IsNullOrEmpty(label.text)) continue;
                    UIButton button = label.GetComponentInParent<UIButton>();
                    string owner = button != null ? "  button " + button.name + ": " : "  " + label.name + ": ";
                    sb.AppendLine(owner + label.text.Replace("\n", " "));
                }
            }
        return sb.ToString();
    }

    public void Quit()
    {
        EngineHost.Quit();
    }

    static int Main(string[] args)
    {
        string ip = "127.0.0.1", puid = null, resourceIp = null;
        int port = 7001;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--ip") ip = args[i + 1];
            else if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--assets") EngineHost.AssetsPath = args[i + 1];
            else if (args[i] == "--data") EngineHost.PersistentDataPath = args[i + 1];
            else if (args[i] == "--puid") puid = args[i + 1];
            else if (args[i] == "--platform") EngineHost.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
            else if (args[i] == "--resource-ip") resourceIp = args[i + 1];
        }

        Queue<string> commands = new Queue<string>();
        bool inputEnded = false;
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
                lock (commands) commands.Enqueue(line.Trim());
            inputEnded = true;
        }) { IsBackground = true };
        reader.Start();

        Host host = new Host();
        host.Start(ip, port);
        host.Puid = puid;
        if (resourceIp != null) host.Client.SetResourceIP(resourceIp);
        while (!EngineHost.QuitRequested)
        {
            string command = null;
            lock (commands) if (commands.Count > 0) command = commands.Dequeue();
            if (command == null)
            {
                if (inputEnded) break;
                host.Frame();
                continue;
            }
            string[] parts = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
            switch (parts[0])
            {
                case "click":
                    if (parts.Length < 2 || !host.Click(command.Substring(6).Trim())) Console.WriteLine("> nothing to click: " + command);
                    break;
                case "touch":
                    if (parts.Length < 3) Console.WriteLine("> touch X Y");
                    else EasyTouch.RaiseTouch(new Vector2(float.Parse(parts[1]), float.Parse(parts[2])));
                    break;
                case "type":
                    if (parts.Length < 2 || !host.Type(parts[1], parts.Length > 2 ? parts[2] : "")) Console.WriteLine("> no input: " + command);
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                case "wait":
                    host.RunFor(parts.Length > 1 ? float.Parse(parts[1]) : 1f);
                    break;
                case "quit":
                    EngineHost.Quit();
                    break;
                default:
                    Console.WriteLine("> commands: click NAME | touch X Y | type NAME TEXT | screen | wait SECONDS | quit");
                    break;
            }
        }
        if (!EngineHost.QuitRequested) host.Quit();
        return 0;
    }
}
