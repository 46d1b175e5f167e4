// Stand-in for the game's servers: the command line. Starts the login and game server on one port
// and runs until Ctrl+C (or until standard input closes when it is started with --until-eof); the
// line "drop" on its input closes the clients' connections, as a dropped network does, and
// "boss INDEX NAME" makes the role NAME find a world boss of that boss table row.
//   GameServer.exe [--host 127.0.0.1] [--port 7001] [--assets DIR] [--name NAME] [--server-id N] [--teaching]
// --teaching starts new roles at chapter 0, as a first role starts in the game: the client takes
// them through the teaching battle before the home town. --assets is the game's assets folder (its
// playerconfig table gives new roles their starting
// values); without it the folder "assets" is looked for in the current folder and above.
using System;
using System.IO;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string host = "127.0.0.1";
            int port = 7001;
            string assets = null;
            string name = null;
            uint serverId = 1;
            bool untilEof = false;
            bool teaching = false;
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (arg)
                {
                    case "--host": host = value; i++; break;
                    case "--port":
                        if (!int.TryParse(value, out port) || port < 0 || port > 65535) return Usage("bad port: " + value);
                        i++;
                        break;
                    case "--assets": assets = value; i++; break;
                    case "--name": name = value; i++; break;
                    case "--server-id":
                        if (!uint.TryParse(value, out serverId)) return Usage("bad server id: " + value);
                        i++;
                        break;
                    case "--until-eof": untilEof = true; break;
                    case "--teaching": teaching = true; break;
                    case "-h":
                    case "--help": return Usage(null);
                    default: return Usage("unknown argument: " + arg);
                }
                if (host == null || (arg != "--until-eof" && arg != "--teaching" && value == null)) return Usage("missing value for " + arg);
            }

            GameServer server = new GameServer(host, port);
            server.ServerId = serverId;
            if (name != null) server.ServerName = name;
            if (teaching) server.NewRoleChapter = 0;
            string dir = assets ?? FindAssets();
            if (server.LoadPlayerConfig(dir)) Console.WriteLine("[GameServer] starting values from " + dir);
            else if (assets != null) Console.WriteLine("[GameServer] no playerconfig table under " + assets + ", built-in starting values");
            server.Start();

            ManualResetEvent done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            // "drop" on the input closes the clients' connections (the server keeps its state).
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    string[] words = line.Trim().Split(' ');
                    uint index;
                    if (line.Trim() == "drop") server.DropConnections();
                    // "boss INDEX NAME": the role of that name finds a boss of that boss table row
                    else if (words.Length == 3 && words[0] == "boss" && uint.TryParse(words[1], out index)) server.FindBoss(index, words[2]);
                }
                if (untilEof) done.Set();
            });
            reader.IsBackground = true;
            reader.Start();
            done.WaitOne();
            server.Stop();
            return 0;
        }

        private static string FindAssets()
        {
            for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "assets");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        private static int Usage(string error)
        {
            if (error != null) Console.Error.WriteLine(error);
            Console.Error.WriteLine("usage: GameServer.exe [--host 127.0.0.1] [--port 7001] [--assets DIR] [--name NAME] [--server-id N] [--until-eof] [--teaching]");
            return error != null ? 2 : 0;
        }
    }
}
