// Host side of the Unity engine stand-in: what Unity's player does around the scripts (run the loop, paths, quit).
using System;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        static string s_AssetsPath, s_PersistentDataPath, s_StreamingAssetsPath;

        public static string AssetsPath
        {
            get { return s_AssetsPath ?? (s_AssetsPath = FindAssets()); }
            set { s_AssetsPath = value; Assets.ClearCache(); }
        }

        public static string PersistentDataPath
        {
            get
            {
                // A folder of the user's that outlives the run, as Unity's (~/.config/unity3d/...).
                if (s_PersistentDataPath == null)
                    s_PersistentDataPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d"), "game");
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static string StreamingAssetsPath
        {
            get { return s_StreamingAssetsPath ?? Path.Combine(AssetsPath, "StreamingAssets"); }
            set { s_StreamingAssetsPath = value; }
        }

        // What Application.platform reports: the editor (the game's desktop path) unless the host sets a phone.
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsEditor;

        public static bool QuitRequested { get; internal set; }

        public static void Frame() { Engine.Frame(); }

        // The objects at the top of the scene (loaded templates are not in the scene), in creation order.
        public static GameObject[] RootObjects()
        {
            var roots = new System.Collections.Generic.List<GameObject>();
            foreach (GameObject go in Engine.AllObjects())
                if (!go.m_Destroyed && !go.m_IsAsset && go.transform.parent == null) roots.Add(go);
            return roots.ToArray();
        }

        public static void Quit()
        {
            QuitRequested = true;
            Engine.Quit();
        }

        public static void Reset()
        {
            Engine.Reset();
            Time.ResetState();
            PlayerPrefs.ResetState();
            Random.ResetState();
            Assets.ClearCache();
            Resettable.ResetAll();
            Screen.sleepTimeout = 0;
            QuitRequested = false;
        }

        static string FindAssets()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "assets");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "assets");
        }
    }
}
