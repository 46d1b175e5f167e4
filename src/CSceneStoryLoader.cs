/*
 * Exposes one row of a camera story table through the base-class helpers. It covers the ID, the
 * story type, extra arguments, an end flag, a direction vector, delay and duration times, a path
 * and two ID lists, each from a fixed column. Every multi-value column here uses '~' as its
 * separator.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CSceneStoryLoader : CBaseLoader
{
    private uint m_ID;
    private byte m_storyType;
    private List<string> m_temp = new List<string>();
    private List<string> m_list = new List<string>();
    private List<uint> m_nextStoryEffect = new List<uint>();
    private bool m_endStory;
    private List<uint> m_trigger = new List<uint>();
    /// <summary>
    /// Filled by TransToVector3 from column 4; for example, "0~1~0" gives (0, 1, 0).
    /// </summary>
    private Vector3 m_pointDirect;
    private float m_delayTime;
    private float m_lastTime;
    private string m_pathSource;

    public uint GetID()
    {
        return GetUInt32(ref m_ID, list[0]);
    }
    public eCameraStoryType GetStoryType()
    {
        // The column-1 byte is cast to eCameraStoryType without a range check.
        return (eCameraStoryType)GetByte(ref m_storyType, list[1]);
    }
    public List<string> GetExtraArgToSingleList()
    {
        return TransStrToStringList(m_list, list[2], '~');
    }
    public bool GetEndStory()
    {
        return GetBoolean(ref m_endStory,list[3]);
    }
    public Vector3 GetPointDirect()
    {
        return TransToVector3(ref m_pointDirect, list[4], '~');
    }
    public float GetDelayTime()
    {
        return GetSingle(ref m_delayTime, list[5]);
    }
    public float GetLastTime()
    {
        return GetSingle(ref m_lastTime, list[6]);
    }
    public string GetPathSource()
    {
        return GetString(ref m_pathSource,list[7]);
    }
    public List<uint> GetNextStoryEffect()
    {
        // Next-effect IDs come from column 8 and trigger IDs from column 9, both '~'-separated.
        return TransStrToUintList(m_nextStoryEffect, list[8], '~');
    }
    public List<uint> GetTirgger()
    {
        return TransStrToUintList(m_trigger, list[9], '~');
    }

}
