/*
 * Reads one trigger row of 22 columns: conditions and their arguments, timing and waves, monster
 * spawning, buffs, scripts, dynamic objects, portal, cameras, story and follow-up triggers. Plain
 * columns go through the base typed getters, and '$' lists are split with the base list helpers.
 * The two-level '$' and '~' cells, and the mechanism parameters, are built once into their fields.
 * Every getter reads a fixed column index, so the table's column order must match these indices.
 */
using Protocol;
using System;
using System.Collections.Generic;
using XLua;

[LuaCallCSharp, Hotfix]
public class CTriggerLoader : CBaseLoader
{
    #region 变量
    /// <summary>
    /// 对应Id
    /// </summary>
    private uint m_id;
    /// <summary>
    /// 触发器条件
    /// </summary>
    private List<byte> m_conditions = new List<byte>();
    /// <summary>
    /// 条件参数
    /// </summary>
    private List<List<string>> m_argList = new List<List<string>>();
    /// <summary>
    /// 关系
    /// </summary>
    private byte m_relation;
    /// <summary>
    /// 延迟时间
    /// </summary>
    private float m_delay;
    /// <summary>
    /// 波数
    /// </summary>
    private int m_num;
    /// <summary>
    /// 波间隔
    /// </summary>
    private float m_interval;
    /// <summary>
    /// 间隔条件类型
    /// </summary>
    private byte m_byIntervalCondition;
    /// <summary>
    /// 作为参数时，对应下面的间隔参数
    /// </summary>
    private string m_intervalArg;
    /// <summary>
    /// 出生区域
    /// </summary>
    private List<string> m_monsterAreas = new List<string>();
    /// <summary>
    /// 创建怪物类型
    /// </summary>
    private byte m_monsterType;
    /// <summary>
    /// 创建怪物表信息
    /// </summary>
    private List<List<int>> m_monsterList = new List<List<int>>();
    /// <summary>
    /// 添加Buff信息
    /// </summary>
    private List<List<string>> m_buffList = new List<List<string>>();
    /// <summary>
    /// 预先加载脚本的Id列表
    /// </summary>
    private List<uint> m_scriptIDs = new List<uint>();
    /// <summary>
    /// 激活机关的类型
    /// </summary>
    private byte m_byWave;
    //激活动态物件类型
    private List<byte> m_byActiveDynamic = new List<byte>();
    /// <summary>
    /// 动态物体名称列表
    /// </summary>
    private List<string> m_sDynamicNames = new List<string>();
    /// <summary>
    /// 传送门名字
    /// </summary>
    private string m_portalName;
    private List<uint> m_cameraList = new List<uint>();
    private uint m_storyID;
    /// <summary>
    /// Stays null until GetMechanismParam first runs; null is its not-parsed marker.
    /// </summary>
    private string[] m_mechanismParam;
    /// <summary>
    /// 要开启的其他触发器
    /// </summary>
    private List<uint> m_otherTriggers = new List<uint>();
    #endregion

    #region 接口
    public uint ID
    {
        get
        {
            return GetUInt32(ref m_id,list[0]);
        }
    }
    public List<byte> GetConditions()
    {
        // Column 1 split on '$' into one byte per condition.
        return TransStrToByteList(m_conditions, list[1], '$');
    }
    public List<List<string>> GetArgList()
    {
        // Non-empty means already parsed, so a column 2 that yields no entries is parsed again on
        // every call.
        if (m_argList.Count != 0)
        {
            return m_argList;
        }

        var tmpStringList = new List<string>();
        TransStrToStringList(tmpStringList, list[2], '$');
        foreach (string element in tmpStringList)
        {
            var tmpList = new List<string>();
            // Arguments stay strings, so "a~1$b~2" gives [["a","1"],["b","2"]]; conversion is left
            // to whoever reads them.
            TransStrToStringList(tmpList, element, '~');
            m_argList.Add(tmpList);
        }
        return m_argList;
    }
    public byte GetRelation()
    {
        return GetByte(ref m_relation,list[3]);
    }
    public float GetDelay()
    {
        return GetSingle(ref m_delay, list[4]);
    }
    public int GetNum()
    {
        return GetInt32(ref m_num, list[5]);
    }

    public float GetInterval()
    {
        return GetSingle(ref m_interval, list[6]);
    }
    public eTriggerintervalCondition GetIntervalCondition()
    {
        // The byte is cast with no range check, so a value outside eTriggerintervalCondition
        // becomes an unnamed enum value rather than an error.
        return (eTriggerintervalCondition)(GetByte(ref m_byIntervalCondition, list[7]));
    }
    public string GetIntervalArg()
    {
        return GetString(ref m_intervalArg, list[8]);
    }
    public List<string> GetMonsterAreas()
    {
        return TransStrToStringList(m_monsterAreas, list[9], '$');
    }
    public eCreateMonsterType GetMonsterType()
    {
        // Same unchecked byte cast, here into eCreateMonsterType.
        return (eCreateMonsterType)(GetByte(ref m_monsterType,list[10]));
    }
    public List<List<int>> GetCreateMonsterList()
    {
        if (m_monsterList.Count != 0)
        {
            return m_monsterList;
        }

        var tmpStringList = new List<string>();
        TransStrToStringList(tmpStringList, list[11], '$');
        foreach (string element in tmpStringList)
        {
            var tmpList = new List<int>();
            // Monster entries are parsed as signed ints, e.g. "1001~3$1002~1" gives
            // [[1001,3],[1002,1]].
            TransStrToIntList(tmpList, element, '~');
            m_monsterList.Add(tmpList);
        }
        return m_monsterList;
    }
    public List<List<string>> GetBuffList()
    {
        // Same Count-based cache as GetArgList, over column 12 with string parts.
        if (m_buffList.Count != 0)
        {
            return m_buffList;
        }

        var tmpStringList = new List<string>();
        TransStrToStringList(tmpStringList, list[12], '$');
        foreach (string element in tmpStringList)
        {
            var tmpList = new List<string>();
            TransStrToStringList(tmpList, element, '~');
            m_buffList.Add(tmpList);
        }
        return m_buffList;
    }
    public List<uint> GetScriptIDs()
    {
        return TransStrToUintList(m_scriptIDs, list[13], '$');
    }
    public byte GetWave()
    {
        return GetByte(ref m_byWave,list[14]);
    }

    public List<byte> GetActiveDynamicType()
    {
        return TransStrToByteList(m_byActiveDynamic, list[15], '$');
    }
    public List<string> GetDynamicNames()
    {
        return TransStrToStringList(m_sDynamicNames, list[16], '$');
    }
    public string GetPortalName()
    {
        return GetString(ref m_portalName, list[17]);
    }
    public List<uint> GetCameraList()
    {
        return TransStrToUintList(m_cameraList, list[18], '$');
    }
    public uint GetStoryID()
    {
        return GetUInt32(ref m_storyID, list[19]);
    }
    public string[] GetMechanismParam()
    {
        // Checked against null rather than Count, so even an empty column is parsed only once and
        // kept as a zero-length array.
        if (m_mechanismParam == null)
        {
            var tmpStringList = new List<string>();
            TransStrToStringList(tmpStringList, list[20], '$');
            m_mechanismParam = new string[tmpStringList.Count];
            // Copies the parsed strings into an array sized exactly to their count.
            tmpStringList.CopyTo(m_mechanismParam);
        }
        return m_mechanismParam;
    }
    public List<uint> GetOtherTriggers()
    {
        // Column 21, the last one this class reads, split on '$' into trigger ids.
        return TransStrToUintList(m_otherTriggers, list[21], '$');
    }

    #endregion
}
