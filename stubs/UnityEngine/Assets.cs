// Stand-in for the Unity engine: Resources, AssetBundle and TextAsset over the project's plain asset files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }

        public string text { get { return Assets.DecodeText(m_Bytes); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // Looks for <AssetsPath>/Resources/<path>.<any extension>; null when there is none.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            // Only the one folder <AssetsPath>/Resources is searched, unlike Unity, which serves
            // every folder named Resources in the project; a name that matches only in case is
            // also taken here.
            string file = Assets.FindResource(path, type);
            return file == null ? null : Assets.LoadCached(file, type);
        }
    }

    public sealed class AssetBundle : Object
    {
        string m_File;
        Object m_Main;
        readonly List<Object> m_Loaded = new List<Object>();

        AssetBundle() { }

        // path: relative to EngineHost.AssetsPath, or absolute. Null when the file is missing.
        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string file = Path.IsPathRooted(path) ? path : Path.Combine(EngineHost.AssetsPath, path);
            if (!File.Exists(file)) return null;
            // Any existing file is accepted without being read as a built bundle, unlike Unity,
            // which needs a bundle file; its contents are read only when mainAsset is asked for,
            // as a plain asset chosen by extension.
            return new AssetBundle { m_File = file, name = Path.GetFileName(file) };
        }

        public Object mainAsset
        {
            get
            {
                if (m_File == null) return null;
                if (m_Main == null) m_Main = Track(Assets.LoadFile(m_File, typeof(Object)));
                return m_Main;
            }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Loaded) DestroyImmediate(o, true);
            m_Loaded.Clear();
            m_Main = null;
            m_File = null;
        }

        Object Track(Object o)
        {
            if (o != null && !m_Loaded.Contains(o)) m_Loaded.Add(o);
            return o;
        }
    }

    internal static class Assets
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static Dictionary<string, List<Type>> s_ComponentTypes;

        internal static void ClearCache() { s_Cache.Clear(); }

        internal static string DecodeText(byte[] bytes)
        {
            string s = Encoding.UTF8.GetString(bytes);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        // Resources paths have no extension: files that match exactly are preferred, then ones that differ only in case;
        // among them, the one whose kind suits the requested type.
        internal static string FindResource(string path, Type type)
        {
            string dir = Path.Combine(EngineHost.AssetsPath, "Resources");
            string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
            {
                List<string> dirs = Match(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
                dir = dirs.Count > 0 ? dirs[0] : null;
            }
            if (dir == null || !Directory.Exists(dir)) return null;
            List<string> files = Match(Directory.GetFiles(dir), parts[parts.Length - 1], true);
            string best = null;
            int bestRank = int.MaxValue;
            foreach (string f in files)
            {
                int rank = Suits(KindOf(f), type) ? 0 : 1;
                if (rank < bestRank) { best = f; bestRank = rank; }
            }
            return best;
        }

        static bool Suits(Kind kind, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return kind == Kind.Tree;
            if (typeof(Texture).IsAssignableFrom(type)) return kind == Kind.Texture;
            if (type == typeof(AudioClip)) return kind == Kind.Audio;
            if (type == typeof(TextAsset)) return kind == Kind.Text;
            return true;
        }

        static List<string> Match(string[] entries, string name, bool stem)
        {
            Array.Sort(entries, StringComparer.Ordinal);
            var exact = new List<string>();
            var loose = new List<string>();
            foreach (string e in entries)
            {
                if (e.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string n = stem ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
                if (n == name) exact.Add(e);
                else if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) loose.Add(e);
            }
            return exact.Count > 0 ? exact : loose;
        }

        internal static Object LoadCached(string file, Type type)
        {
            string key = file + "|" + type.FullName;
            Object o;
            if (s_Cache.TryGetValue(key, out o) && o != null) return o;
            o = LoadFile(file, type);
            if (o != null) s_Cache[key] = o;
            return o;
        }

        enum Kind { Tree, Texture, Audio, Text }

        static Kind KindOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".x": case ".scene": case ".prefab": return Kind.Tree;
                case ".tex": case ".png": case ".jpg": return Kind.Texture;
                case ".ogg": case ".wav": case ".mp3": return Kind.Audio;
                default: return Kind.Text;
            }
        }

        // What a file becomes: by the requested engine type when it can be blank, else by its extension.
        internal static Object LoadFile(string file, Type type)
        {
            string stem = Path.GetFileNameWithoutExtension(file);
            Object o;
            // An AudioClip, RuntimeAnimatorController or Font comes back empty whatever the file
            // holds, unlike Unity, which loads the clip, controller or font data; a Material
            // always gets the Standard shader.
            if (type == typeof(GameObject)) o = LoadView(file);
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = ReadTexture(file);
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(RuntimeAnimatorController)) o = new RuntimeAnimatorController();
            else if (type == typeof(Font)) o = new Font();
            else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else if (type == typeof(TextAsset)) o = new TextAsset(File.ReadAllBytes(file));
            else
            {
                switch (KindOf(file))
                {
                    case Kind.Tree: o = LoadView(file); break;
                    case Kind.Texture: o = ReadTexture(file); break;
                    case Kind.Audio: o = new AudioClip(); break;
                    default: o = new TextAsset(File.ReadAllBytes(file)); break;
                }
            }
            if (!(o is GameObject)) o.name = stem;
            return type.IsInstanceOfType(o) ? o : null;
        }

        static Texture2D BlankTexture() { return new Texture2D(64, 64, TextureFormat.RGBA32, false); }

        // A texture file is blank when empty; one the code reads pixels from (a colour mask) holds
        // "width height", then a line "x y w h r g b a" (0..255) for each filled rectangle.
        static Texture2D ReadTexture(string file)
        {
            string[] lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            if (lines.Length == 0) return BlankTexture();
            Func<string, int[]> ints = l => Array.ConvertAll(l.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries), int.Parse);
            int[] size = ints(lines[0]);
            Texture2D t = new Texture2D(size[0], size[1], TextureFormat.RGBA32, false);
            for (int i = 1; i < lines.Length; i++)
            {
                int[] r = ints(lines[i]);
                if (r.Length < 8) continue;
                Color[] fill = new Color[r[2] * r[3]];
                for (int k = 0; k < fill.Length; k++) fill[k] = new Color(r[4] / 255f, r[5] / 255f, r[6] / 255f, r[7] / 255f);
                t.SetPixels(r[0], r[1], r[2], r[3], fill);
            }
            return t;
        }

        // A view: one object per line, "path/from/root<TAB>Component Component ...". The tree is built
        // as a template: its root is an asset, so nothing on it wakes up until it is instantiated.
        internal static GameObject LoadView(string file)
        {
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            GameObject root = null;
            var byPath = new Dictionary<string, GameObject>();
            try
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].TrimEnd('\r');
                    if (line.Length > 0 && line[0] == '\uFEFF') line = line.Substring(1);
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal)) continue;
                    int tab = line.IndexOf('\t');
                    string path = (tab < 0 ? line : line.Substring(0, tab)).Trim();
                    string[] comps = tab < 0 ? new string[0] : line.Substring(tab + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (path.Length == 0) throw Error(file, i, "empty object path");
                    if (byPath.ContainsKey(path)) throw Error(file, i, "object '" + path + "' is listed twice");
                    GameObject go;
                    if (root == null)
                    {
                        if (path.Contains("/")) throw Error(file, i, "the first object (the root) must be a single name, not '" + path + "'");
                        go = root = new GameObject(path);
                        root.m_IsAsset = true;
                    }
                    else
                    {
                        int slash = path.LastIndexOf('/');
                        GameObject parent;
                        if (slash <= 0 || !byPath.TryGetValue(path.Substring(0, slash), out parent))
                            throw Error(file, i, "the parent of '" + path + "' is not listed before it");
                        go = new GameObject(path.Substring(slash + 1));
                        go.transform.SetParent(parent.transform, false);
                    }
                    byPath[path] = go;
                    foreach (string c in comps)
                    {
                        // A component may give values to public fields of its own, as a prefab
                        // does: UIGrid(maxPerLine=1,cellHeight=100).
                        int open = c.IndexOf('(');
                        Type t = ComponentType(open < 0 ? c : c.Substring(0, open));
                        if (t == null) throw Error(file, i, "unknown component '" + c + "'");
                        try
                        {
                            Component added = go.AddComponent(t);
                            if (open >= 0)
                                foreach (string kv in c.Substring(open + 1).TrimEnd(')').Split(','))
                                {
                                    // A transform's values are its local position: Transform(z=10).
                                    if (added is Transform)
                                    {
                                        Vector3 p = go.transform.localPosition;
                                        p["xyz".IndexOf(kv[0])] = float.Parse(kv.Split('=')[1], System.Globalization.CultureInfo.InvariantCulture);
                                        go.transform.localPosition = p;
                                        continue;
                                    }
                                    FieldInfo f = t.GetField(kv.Split('=')[0]);
                                    // GetField with a name alone finds only public fields, so a
                                    // private field marked SerializeField can't be given a value
                                    // here, unlike a Unity prefab, which stores such fields too.
                                    f.SetValue(added, Convert.ChangeType(kv.Split('=')[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                                }
                        }
                        catch (Exception e) { throw Error(file, i, "cannot add component '" + c + "': " + e.Message); }
                    }
                }
            }
            catch
            {
                if (root != null) Object.DestroyImmediate(root);
                throw;
            }
            if (root == null)
            {
                root = new GameObject(Path.GetFileNameWithoutExtension(file));
                root.m_IsAsset = true;
            }
            return root;
        }

        static Exception Error(string file, int index, string what)
        {
            return new FormatException(file + ":" + (index + 1) + ": " + what);
        }

        static Type ComponentType(string name)
        {
            Type t = FindComponentType(name);
            if (t == null)
            {
                s_ComponentTypes = null;
                t = FindComponentType(name);
            }
            return t;
        }

        static Type FindComponentType(string name)
        {
            if (s_ComponentTypes == null)
            {
                var map = new Dictionary<string, List<Type>>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    catch { continue; }
                    foreach (Type t in types)
                    {
                        if (t == null || t.IsAbstract || t.IsGenericTypeDefinition || !typeof(Component).IsAssignableFrom(t)) continue;
                        foreach (string key in new[] { t.Name, t.FullName })
                        {
                            List<Type> list;
                            if (!map.TryGetValue(key, out list)) map[key] = list = new List<Type>();
                            if (!list.Contains(t)) list.Add(t);
                        }
                    }
                }
                s_ComponentTypes = map;
            }
            List<Type> found;
            if (!s_ComponentTypes.TryGetValue(name, out found)) return null;
            // Prefer the engine, then the plug-ins, then the game, as a simple name would bind in a Unity project.
            Type best = null;
            int bestRank = int.MaxValue;
            foreach (Type t in found)
            {
                string asm = t.Assembly.GetName().Name;
                int rank = t.IsNested ? 10 : 0;
                rank += asm == "UnityEngine" ? 0 : asm == "Plugins" ? 1 : asm == "Assembly-CSharp" ? 2 : 3;
                if (rank < bestRank) { best = t; bestRank = rank; }
            }
            return best;
        }
    }
}
