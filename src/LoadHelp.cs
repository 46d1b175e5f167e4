using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// The game's asset loader. LoadObject takes a path below the assets folder and hands the loaded
/// asset to its callback together with the interim string it was given.
/// - An asset that is already held (see below) is handed over at once, inside LoadObject.
/// - Anything else is queued; Update (pumped by ClientMain's UpdateLoadInfo coroutine) loads the
///   queue, High priority first, and calls back. A file that can't be loaded calls back with null.
/// - A load with keepInMemory holds the asset until RemoveObject or Clear; a deterministic load
///   holds it until RemoveDeterministic (the panels are preloaded this way and taken once).
/// Text files arrive as the game reads them: a ".config" file as a UIConfigHolder, a ".lightmap"
/// file as a LightMapAsset, any other text (the static tables) as a FileStreamHolder.
/// A ".lightmap" file lists one lightmap a line: the far texture path, a tab, the near texture
/// path ("0" or nothing for none); '#' lines and empty lines are skipped.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public static class LoadHelp
{
    private class LoadRequest
    {
        public string interim;
        public string path;
        public ThreadPriority priority;
        public LoadDelegate callback;
        public bool deterministic;
        public bool keepInMemory;
        public int order;
    }

    private class HeldAsset
    {
        public UnityEngine.Object asset;
        public AssetBundle bundle;
        public bool deterministic;
        public bool keepInMemory;
    }

    private static List<LoadRequest> s_pending = new List<LoadRequest>();
    private static int s_inUpdate;
    private static int s_order;
    private static Dictionary<string, HeldAsset> s_held = new Dictionary<string, HeldAsset>();

    public static void LoadObject(string interim, string path, ThreadPriority priority, LoadDelegate callback, bool deterministic = false, bool keepInMemory = false)
    {
        HeldAsset held;
        if (path != null && s_held.TryGetValue(path, out held))
        {
            held.deterministic |= deterministic;
            held.keepInMemory |= keepInMemory;
            Deliver(callback, interim, held.asset);
            return;
        }

        LoadRequest request = new LoadRequest();
        request.interim = interim;
        request.path = path;
        request.priority = priority;
        request.callback = callback;
        request.deterministic = deterministic;
        request.keepInMemory = keepInMemory;
        request.order = s_order++;
        s_pending.Add(request);
    }

    /// <summary>
    /// Loads everything queued so far. Loads that the callbacks start are left for the next call.
    /// </summary>
    public static void Update()
    {
        if (s_pending.Count == 0)
        {
            return;
        }
        List<LoadRequest> batch = s_pending;
        s_pending = new List<LoadRequest>();
        batch.Sort(delegate (LoadRequest a, LoadRequest b)
        {
            int byPriority = ((int)b.priority).CompareTo((int)a.priority);
            return byPriority != 0 ? byPriority : a.order.CompareTo(b.order);
        });

        s_inUpdate = batch.Count;
        for (int i = 0; i < batch.Count; i++)
        {
            LoadRequest request = batch[i];
            UnityEngine.Object asset = Load(request.path, request.deterministic, request.keepInMemory);
            s_inUpdate = batch.Count - i - 1;
            Deliver(request.callback, request.interim, asset);
        }
        s_inUpdate = 0;
    }

    public static bool IsSomethingInLoading()
    {
        return s_pending.Count > 0 || s_inUpdate > 0;
    }

    /// <summary>
    /// Drops the held asset of path; with unloadAllLoadedObjects the objects loaded from its file
    /// are unloaded as well.
    /// </summary>
    public static void RemoveObject(string path, bool unloadAllLoadedObjects = false)
    {
        HeldAsset held;
        if (path == null || !s_held.TryGetValue(path, out held))
        {
            return;
        }
        s_held.Remove(path);
        Unload(held, unloadAllLoadedObjects);
    }

    /// <summary>
    /// Ends the deterministic hold on path; the asset stays only if a load also asked to keep it.
    /// </summary>
    public static void RemoveDeterministic(string path)
    {
        HeldAsset held;
        if (path == null || !s_held.TryGetValue(path, out held))
        {
            return;
        }
        held.deterministic = false;
        if (!held.keepInMemory)
        {
            s_held.Remove(path);
            Unload(held, false);
        }
    }

    /// <summary>
    /// Drops every asset held in memory. Deterministic assets stay until they are taken, and
    /// queued loads still arrive.
    /// </summary>
    public static void Clear()
    {
        List<string> paths = new List<string>();
        foreach (KeyValuePair<string, HeldAsset> entry in s_held)
        {
            if (!entry.Value.deterministic)
            {
                paths.Add(entry.Key);
            }
        }
        for (int i = 0; i < paths.Count; i++)
        {
            HeldAsset held = s_held[paths[i]];
            s_held.Remove(paths[i]);
            Unload(held, false);
        }
    }

    // A callback that throws must not stop the loading coroutine, or nothing would load again.
    private static void Deliver(LoadDelegate callback, string interim, UnityEngine.Object asset)
    {
        if (callback == null)
        {
            return;
        }
        try
        {
            callback(interim, asset);
        }
        catch (Exception e)
        {
            MyLog.LogError("LoadHelp callback for \"" + interim + "\" failed: " + e);
        }
    }

    private static UnityEngine.Object Load(string path, bool deterministic, bool keepInMemory)
    {
        if (string.IsNullOrEmpty(path))
        {
            MyLog.LogError("LoadHelp: no path to load");
            return null;
        }
        HeldAsset held;
        if (s_held.TryGetValue(path, out held))
        {
            held.deterministic |= deterministic;
            held.keepInMemory |= keepInMemory;
            return held.asset;
        }

        // The formal version reads a file that the resource update fetched before the shipped one.
        string external = SingletonObject<CAssetPackManager>.GetInst().ExternalAssetPackPath + "/" + path;
        AssetBundle bundle = AssetBundle.LoadFromFile(ClientConfig.FORMAL_VERSION && File.Exists(external) ? external : path);
        if (bundle == null)
        {
            MyLog.LogError("LoadHelp: can't load \"" + path + "\"");
            return null;
        }
        UnityEngine.Object asset = Convert(path, bundle.mainAsset);
        if (asset == null)
        {
            MyLog.LogError("LoadHelp: \"" + path + "\" holds no asset");
        }

        if (asset != null && (deterministic || keepInMemory))
        {
            held = new HeldAsset();
            held.asset = asset;
            held.bundle = bundle;
            held.deterministic = deterministic;
            held.keepInMemory = keepInMemory;
            s_held[path] = held;
        }
        else
        {
            bundle.Unload(false);
        }
        return asset;
    }

    private static UnityEngine.Object Convert(string path, UnityEngine.Object asset)
    {
        TextAsset text = asset as TextAsset;
        if (text == null)
        {
            return asset;
        }
        UnityEngine.Object converted;
        switch (Path.GetExtension(path).ToLowerInvariant())
        {
            case ".config":
                converted = new UIConfigHolder(text.text);
                break;
            case ".lightmap":
                converted = ReadLightMap(text.text);
                break;
            default:
                converted = new FileStreamHolder(text.text);
                break;
        }
        converted.name = Path.GetFileNameWithoutExtension(path);
        return converted;
    }

    private static LightMapAsset ReadLightMap(string text)
    {
        List<Texture2D> far = new List<Texture2D>();
        List<Texture2D> near = new List<Texture2D>();
        foreach (string raw in (text ?? string.Empty).Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }
            string[] fields = line.Split('\t');
            far.Add(LoadTexture(fields[0]));
            near.Add(fields.Length > 1 ? LoadTexture(fields[1]) : null);
        }
        return new LightMapAsset(far.ToArray(), near.ToArray());
    }

    private static Texture2D LoadTexture(string path)
    {
        if (string.IsNullOrEmpty(path) || path == "0")
        {
            return null;
        }
        AssetBundle bundle = AssetBundle.LoadFromFile(path);
        if (bundle == null)
        {
            MyLog.LogError("LoadHelp: can't load \"" + path + "\"");
            return null;
        }
        Texture2D texture = bundle.mainAsset as Texture2D;
        bundle.Unload(false);
        return texture;
    }

    private static void Unload(HeldAsset held, bool unloadAllLoadedObjects)
    {
        if (held.bundle != null)
        {
            held.bundle.Unload(unloadAllLoadedObjects);
        }
    }
}
