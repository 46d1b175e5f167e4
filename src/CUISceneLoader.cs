/*
 * Exposes one loaded table row of UI scene settings (the scene path, fog values and lightmap path)
 * from columns 1 to 7. Each getter hands its backing field by reference, together with the column
 * text, to a typed helper of CBaseLoader.
 */
using XLua;


[Hotfix]
[LuaCallCSharp]
public class CUISceneLoader : CBaseLoader
{
    string m_scenePath;
    string m_fogColor;
    byte m_fogMode;
    float m_fogDensity;
    float m_fogStart;
    float m_fogEnd;
    string m_lightmapPath;
    public string GetScenePath()
    {
        return GetString(ref m_scenePath,list[1]);
    }
    public string GetFogColor()
    {
        return GetString(ref m_fogColor, list[2]);
    }
    public byte GetFogMode()
    {
        return GetByte(ref m_fogMode, list[3]);
    }
    public float GetFogDensity()
    {
        return GetSingle(ref m_fogDensity, list[4]);
    }
    public float GetFogStart()
    {
        return GetSingle(ref m_fogStart, list[5]);
    }
    public float GetFogEnd()
    {
        return GetSingle(ref m_fogEnd, list[6]);
    }
    public string GetLightmapPath()
    {
        return GetString(ref m_lightmapPath, list[7]);
    }
}
