/*
 * Reads a camera row: entry 1 as a byte cast to eCAMERATYPE, entry 2 split on '~' into extra
 * string arguments, and entries 3 and 4 as the delay and last-time floats.
 */
using System.Collections.Generic;
using XLua;

[LuaCallCSharp, Hotfix]
public class CCameraLoader : CBaseLoader
{
    byte m_cameraType;
    List<string> m_list = new List<string>();
    float m_delayTime;
    float m_lastTime;

    public eCAMERATYPE GetCameraType()
    {
        return (eCAMERATYPE)GetByte(ref m_cameraType, list[1]);
    }
    public List<string> GetExtraArgToSingleList()
    {
        return TransStrToStringList(m_list, list[2], '~');
    }
    public float GetDelayTime()
    {
        return GetSingle(ref m_delayTime, list[3]);
    }
    public float GetLastTime()
    {
        return GetSingle(ref m_lastTime, list[4]);
    }
}
