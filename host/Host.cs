// The host part: what Unity's player does around the game's scripts. It creates the object with
// ClientMain, points the client at a login server, runs the player loop in real time, and stands in
// for touch and screen (a click on an object by name, a tap on the scene, text typed into an input,
// the screen as text).
using System;
using System.Collections.Generic;
using System.Linq;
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

    // The active object of that name, searched from the top of the scene; a name with '/' is the
    // end of a path ("item2/(Button)buy"), for names that repeat.
    public static GameObject Find(string name)
    {
        // "NAME#N": the N-th active object of that name, for list items whose paths repeat.
        int at = name.LastIndexOf('#'), n;
        if (at > 0 && int.TryParse(name.Substring(at + 1), out n)) return EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.name == name.Substring(0, at) && t.gameObject.activeInHierarchy).Select(t => t.gameObject).ElementAtOrDefault(n - 1);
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
        if (name.Contains("/") ? ("/" + Path(t)).EndsWith("/" + name) : t.name == name) return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = Find(t.GetChild(i), name);
            if (found != null) return found;
        }
        return null;
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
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

    // The active panels, each with its active buttons (and toggles) and the text of its labels; a
    // label under a button is shown with it.
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in EngineHost.RootObjects())
            foreach (UIPanel panel in root.GetComponentsInChildren<UIPanel>())
            {
                if (panel.transform.parent != null && panel.transform.parent.GetComponentInParent<UIPanel>() != null) continue;
                sb.AppendLine("[" + panel.name + "]");
                Print(panel.transform, sb);
            }
        return sb.ToString();
    }

    static void Print(Transform t, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        bool button = t.GetComponent<UIButton>() != null || t.GetComponent<UIToggle>() != null;
        UILabel label = t.GetComponent<UILabel>();
        if (button)
        {
            UILabel text = label ?? t.GetComponentInChildren<UILabel>();
            sb.AppendLine("  button " + t.name + (text != null && !string.IsNullOrEmpty(text.text) ? ": " + text.text.Replace("\n", " ") : ""));
        }
        else if (label != null && !string.IsNullOrEmpty(label.text) && label.GetComponentInParent<UIButton>() == null)
            sb.AppendLine("  " + t.name + ": " + label.text.Replace("\n", " "));
        for (int i = 0; i < t.childCount; i++)
            Print(t.GetChild(i), sb);
    }

    // A thumb on the joystick of that name: pressed, moved by (dx, dy) screen units, held for the
    // given time, released.
    public bool Drag(string name, float dx, float dy, float seconds)
    {
        GameObject go = Find(name);
        if (go == null) return false;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnDrag", new Vector2(dx, dy), SendMessageOptions.DontRequireReceiver);
        RunFor(seconds);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        return true;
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
                case "swipe":
                    string[] w = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (w.Length < 5) Console.WriteLine("> swipe X1 Y1 X2 Y2");
                    else EasyTouch.RaiseSwipe(new Vector2(float.Parse(w[1]), float.Parse(w[2])), new Vector2(float.Parse(w[3]), float.Parse(w[4])));
                    break;
                case "drag":
                    string[] d = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (d.Length < 5 || !host.Drag(d[1], float.Parse(d[2]), float.Parse(d[3]), float.Parse(d[4]))) Console.WriteLine("> drag NAME DX DY SECONDS");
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
                case "contacts": // the phone's contacts, "number~name$number~name", as its Java side hands them over
                    SingletonBehaviour<ExternalInterface>.GetInst().SetAddressList(parts.Length > 1 ? command.Substring(9).Trim() : ""); break;
                case "quit":
                    EngineHost.Quit();
                    break;
                default:
                    Console.WriteLine("> commands: click NAME | touch X Y | swipe X1 Y1 X2 Y2 | drag NAME DX DY SECONDS | type NAME TEXT | screen | wait SECONDS | quit");
                    break;
            }
        }
        if (!EngineHost.QuitRequested) host.Quit();
        return 0;
    }
}
