/*
 * Exposes one row of a scene table as typed values. Each getter reads a fixed column of the base
 * class's list and converts it through the inherited helpers, passing its backing field along.
 * Scalar columns go through GetString, GetByte, GetUInt32 or GetInt16. Delimited columns go
 * through the TransStrTo helpers, where '$' separates entries and '~' separates the values within
 * one entry. Five getters build nested lists by hand and share the tmpList scratch list, so their
 * calls must not overlap. The weather getters rely on GetWeatherParameter filling
 * m_weatherParameter before they index it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CSceneLoader : CBaseLoader
{     
    private string m_name;
    private byte m_winCondition;
    private string m_winArg;
    private List<byte> m_loseConditions = new List<byte>();
    private List<string> m_loseArgs = new List<string>();
    private byte m_type;
    private byte m_level;
    private uint m_costType;
    private uint m_costValue;
    private uint m_fightbegintext;   //玩法开始文本提示
    private uint m_fightendtext;     //玩法结束文本提示
    /// <summary>
    /// Holds one inner list per '$' segment of column 13, each with the '~'-separated numbers of
    /// that segment. It stays empty until GetAwardList first runs.
    /// </summary>
    private List<List<uint>> m_awardList = new List<List<uint>>();
    private List<uint> m_dropItem = new List<uint>();
    private byte m_timesLimit;
    private short m_nResurrectType;
    private short m_nResurrectNum;
    private List<List<int>> m_maxMonsterList = new List<List<int>>();
    private string m_triggerFatherName;
    private string m_configName;
    private string m_describe;

    private List<string> m_weatherParameter = new List<string>();
    private List<List<uint>> m_everyDayAwardList = new List<List<uint>>();
    private List<int> m_weatherType = new List<int>();
    private List<int> m_thunderRandom = new List<int>();
    private List<string> m_weatherSound = new List<string>();

    private uint m_mapinfo;
    private uint m_guideID;

    private List<List<uint>> m_firstKillAwardList = new List<List<uint>>();
    private List<List<uint>> m_targetList = new List<List<uint>>();

    #region 数据接口
    public string GetSceneName()
    {
        // Columns 0, 2 and 25 are not read by this class; the scene name sits in column 1.
        return GetString(ref m_name,list[1]);
    }
    public eBattleWinCondition GetWinCondition()
    {
        // The raw byte is cast straight to eBattleWinCondition with no range check, so an unknown
        // number yields an unnamed enum value.
        return (eBattleWinCondition)GetByte(ref m_winCondition, list[3]);
    }
    public string GetWinArg()
    {
        return GetString(ref m_winArg, list[4]);
    }
    public List<byte> GetLoseConditions()
    {
        return TransStrToByteList(m_loseConditions, list[5], '$');
    } 
    public List<string> GetLoseArgs()
    {
        return TransStrToStringList(m_loseArgs, list[6], '$');
    }
    public byte GetSceneType()
    {
        return GetByte(ref m_type, list[7]);
    }
    public byte GetSceneLevel()
    {
        return GetByte(ref m_level, list[8]);
    }
    public uint GetCostType()
    {
        return GetUInt32(ref m_costType, list[9]);
    }
    public uint GetCostValue()
    {
        return GetUInt32(ref m_costValue, list[10]);
    }
	public uint fightBeginText
    {
        get { return GetUInt32(ref m_fightbegintext, list[11]); }
    }
	public uint fightEndText
	{
		get { return GetUInt32(ref m_fightendtext, list[12]); }
	}
    /// <summary>
    /// Scratch list shared by every nested-list getter below. Each getter clears it before
    /// splitting, so segments from an earlier parse are not read again.
    /// </summary>
    List<string> tmpList = new List<string>();
    public List<List<uint>> GetAwardList()
    {
        // A non-empty list means the column was already parsed, so later calls return that same
        // instance. If parsing produced no entries, the column is split again on every call.
        if (m_awardList.Count != 0)
        {
            return m_awardList;
        }
        tmpList.Clear();
        // Example: "1001~5$1002~3" splits into "1001~5" and "1002~3", which gives
        // [[1001,5],[1002,3]].
        TransStrToStringList(tmpList, list[13], '$');
        foreach (var item in tmpList)
        {
            // A fresh inner list per segment is needed because the outer list keeps a reference to
            // each one.
            List<uint> itemlist = new List<uint>();
            TransStrToUintList(itemlist,item, '~');
            m_awardList.Add(itemlist);
        }
        return m_awardList;
    }

    public List<uint> GetDropItemList()
    {
        return TransStrToUintList(m_dropItem, list[14], '$');
    }

    public byte GetTimesLimit()
    {
        return GetByte(ref m_timesLimit, list[15]);
    }

    public short GetResurrectType()
    {
        return GetInt16(ref m_nResurrectType, list[16]);
    }

    public short GetResurrectNum()
    {
        return GetInt16(ref m_nResurrectNum, list[17]);
    }

    public List<List<int>> GetMaxMonsterList()
    {
        // Same cache-or-parse pattern as GetAwardList, with int values from column 18. For
        // example, "1~10$2~20" gives [[1,10],[2,20]].
        if (m_maxMonsterList.Count != 0)
        {
            return m_maxMonsterList;
        }
        tmpList.Clear();
        TransStrToStringList(tmpList, list[18], '$');
        foreach (var item in tmpList)
        {
            List<int> itemlist = new List<int>();
            TransStrToIntList(itemlist, item, '~');
            m_maxMonsterList.Add(itemlist);
        }
        return m_maxMonsterList;
    }

    public string GetTriggerFatherName()
    {
        return GetString(ref m_triggerFatherName,list[19]);
    }

    public string GetConfigName()
    {
        return GetString(ref m_configName, list[20]);
    }

    public string GetDescribe()
    {
        return GetString(ref m_describe, list[21]);
    }

    public List<string> GetWeatherParameter()
    {
        return TransStrToStringList(m_weatherParameter, list[22], '$');
    }

    public List<List<uint>> GetEveryDayAwardList()
    {
        if (m_everyDayAwardList.Count != 0)
        {
            return m_everyDayAwardList;
        }
        tmpList.Clear();
        TransStrToStringList(tmpList, list[22], '$');
        foreach (var item in tmpList)
        {
            List<uint> itemlist = new List<uint>();
            TransStrToUintList(itemlist, item, '~');
            m_everyDayAwardList.Add(itemlist);
        }
        return m_everyDayAwardList;
    }

    public List<int> GetWeatherType()
    {
        // Called for its side effect: it fills m_weatherParameter from column 22 before that list
        // is indexed below.
        GetWeatherParameter();
        // The first '$' entry holds the weather types, so "1~3" gives [1,3]. At least one
        // parameter entry is required, or index 0 throws.
        return TransStrToIntList(m_weatherType, m_weatherParameter[0], '~');
    }

    public List<int> GetThunderRandom()
    {
        GetWeatherParameter();
        // Thunder values exist only when column 22 has exactly two '$' entries. One entry, or
        // three or more, returns null, so callers must check.
        if (m_weatherParameter.Count == 2)
        {
            return TransStrToIntList(m_thunderRandom, m_weatherParameter[1], '~');
        }
        return null;
    }

    public List<string> GetWeatherSound()
    {
        return TransStrToStringList(m_weatherSound, list[23],'$');
    }

    public uint GetMapInfo()
    {
        return GetUInt32(ref m_mapinfo, list[24]);
    }
	
    public uint guideID
    {
        // Column 25 is skipped; the guide ID is read from column 26.
        get => GetUInt32(ref m_guideID, list[26]);
    }

    public List<List<uint>> GetFristKillAwardList()
    {
        // Same cache-or-parse pattern as GetAwardList, over column 27.
        if (m_firstKillAwardList.Count != 0)
        {
            return m_firstKillAwardList;
        }
        tmpList.Clear();
        TransStrToStringList(tmpList, list[27], '$');
        foreach (var item in tmpList)
        {
            List<uint> itemlist = new List<uint>();
            TransStrToUintList(itemlist, item, '~');
            m_firstKillAwardList.Add(itemlist);
        }
        return m_firstKillAwardList;
    }

    public List<List<uint>> GetTargetList()
    {
        // Same cache-or-parse pattern as GetAwardList, over column 28.
        if (m_targetList.Count != 0)
        {
            return m_targetList;
        }
        tmpList.Clear();
        TransStrToStringList(tmpList, list[28], '$');
        foreach (var item in tmpList)
        {
            List<uint> itemlist = new List<uint>();
            TransStrToUintList(itemlist, item, '~');
            m_targetList.Add(itemlist);
        }
        return m_targetList;
    }
    #endregion
}
