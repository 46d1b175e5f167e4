using UnityEngine;

/// <summary>
/// The lightmaps of a preview scene: entry i of both arrays makes LightmapSettings.lightmaps[i].
/// LoadHelp builds it from a ".lightmap" file (see LoadHelp).
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class LightMapAsset : UnityEngine.Object
{
    public Texture2D[] lightmapFar;
    public Texture2D[] lightmapNear;

    public LightMapAsset(Texture2D[] far, Texture2D[] near)
    {
        lightmapFar = far;
        lightmapNear = near;
    }
}
