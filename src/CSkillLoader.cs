/*
 * Exposes one row of a skill table as typed values, mostly bytes cast to skill enums, plus floats,
 * IDs and '~' or '$' separated lists read through the base-class helpers. It adds three derived
 * answers on top of the columns. One is a random pick from the next-skill list. Another is whether
 * this row's own key equals its first-skill ID, and the last is whether a first-skill ID is set at
 * all. GetRandomNextSkill builds on GetNextSkill (column 4), and the two properties build on
 * GetFirstSkillID (column 5).
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CSkillLoader : CBaseLoader
{
    private string m_skillName;
    private byte m_skillType;
    /// <summary>
    /// Next-skill IDs from column 4, '~'-separated; this is the pool GetRandomNextSkill draws from.
    /// </summary>
    private List<uint> m_nextlist = new List<uint>();
    private uint m_firstID;
    private byte m_multiType;
    private byte m_mouseAction;
    private byte m_skillSort;
    /// <summary>
    /// Range arguments are parsed as doubles, while judge arguments are parsed as floats.
    /// </summary>
    private List<double> m_rangeArgs = new List<double>();
    private List<float> m_judgeArgs = new List<float>();
    private byte m_atkType;
    private byte m_affectType;
    private byte m_affectEffect;
    private byte m_priority;
    private float m_cd;
    private bool m_bInitCD;
    private float m_interval;
    private float m_lastTime;
    private byte m_costType;
    private int m_costValue;
    private uint m_attrID;
    private List<uint> m_targetScripts = new List<uint>();
    private List<uint> m_selfScripts = new List<uint>();
    private string m_icon;
    private uint m_attackID;
    private List<uint> m_defenceID = new List<uint>();
    private int m_dullKnifeProbability;
    private List<string> m_extraArgs = new List<string>();
    private string m_describe;




    #region 数据接口
    public string GetSkillName()
    {
        return GetString(ref m_skillName,list[1]);
    }
    public eSkillType GetSkillType()
    {
        // Column 2 is skipped; the skill type comes from column 3.
        return (eSkillType)GetByte(ref m_skillType, list[3]);
    }
    public List<uint> GetNextSkill()
    {
        return TransStrToUintList(m_nextlist, list[4], '~');
    }
    public uint GetFirstSkillID()
    {
        return GetUInt32(ref m_firstID, list[5]);
    }

    public eMultiSkillType GetMultiSkillType()
    {
        return (eMultiSkillType)GetByte(ref m_multiType, list[6]);
    }
    public eSkillMouseAction MouseAction()
    {
        return (eSkillMouseAction)GetByte(ref m_mouseAction, list[7]);
    }
    public eSkillRange GetSkillRange()
    {
        return (eSkillRange)GetByte(ref m_skillSort, list[8]);
    }
    public List<double> GetRangeArgs()
    {
        return TransStrToDoubleList(m_rangeArgs, list[9], '~');
    }
    public List<float> GetJudgeArgs()
    {
        return TransStrToFloatList(m_judgeArgs, list[10], '~');
    }
    public eSkillAtkType GetSkillAtkType()
    {
        return (eSkillAtkType)GetByte(ref m_atkType, list[11]);
    }
    public eAffectType GetAffectType()
    {
        return (eAffectType)GetByte(ref m_affectType, list[12]);
    }
    public eAffectEffect GetAffectEffect() {
        return (eAffectEffect)GetByte(ref m_affectEffect,list[13]);
    }
    public byte GetPriority()
    {
        return GetByte(ref m_priority, list[14]);
    }
    public float GetCD()
    {
        return GetSingle(ref m_cd, list[15]);
    }
    public bool IsInitCD()
    {
        return GetBoolean(ref m_bInitCD, list[16]);
    }
    public float GetInterval()
    {
        return GetSingle(ref m_interval, list[17]);
    }
    public float GetlastTime()
    {
        return GetSingle(ref m_lastTime, list[18]);
    }
    public eCostType GetCostType()
    {
        return (eCostType)GetByte(ref m_costType,list[19]);
    }
    public int GetCostValue()
    {
        return GetInt32(ref m_costValue,list[20]);
    }
	public uint  GetAttrID()
	{
		return GetUInt32(ref m_attrID, list[21]);
	}	
    /// <summary>
    /// The target and self script lists split on '$', unlike the '~' lists around them.
    /// </summary>
    public List<uint> GetTargetScripts()
    {
        return TransStrToUintList(m_targetScripts, list[22], '$');
    }
    public List<uint> GetSelfScripts()
    {
        return TransStrToUintList(m_selfScripts, list[23], '$');
    }
	public string GetIcon()
	{
		return GetString(ref m_icon, list[24]);
	}
    public uint GetAttackID()
    {
        return GetUInt32(ref m_attackID, list[25]);
    }
    public List<uint> GetDefenceID()
    {
        return TransStrToUintList(m_defenceID, list[26], '~');
    }
    public int GetDullKnifeProbability()
    {
        return GetInt32(ref m_dullKnifeProbability, list[27]);
    }
    public List<string> GetExtraArgs()
    {
        return TransStrToStringList(m_extraArgs, list[28], '~');
    }
    public string GetDescribe()
    {
        return GetString(ref m_describe,list[29]);
    }

    public uint GetRandomNextSkill()
    {
        uint nextSkillId = 0;
        List<uint> skillList = GetNextSkill();

        // Random.Range with int bounds excludes the maximum, so for [2001,2002,2003] randomNum is
        // 0, 1 or 2. With an empty list it returns 0.
        int randomNum = UnityEngine.Random.Range(0, skillList.Count);
        // Covers the empty list, where Range(0,0) gives 0 and indexing would throw; the result
        // then stays 0.
        if (skillList.Count > randomNum)
        {
            nextSkillId = skillList[randomNum];
        }

        return nextSkillId;
    }
    public bool IsFirstSkill
    {
        get
        {
            // GetKey comes from the base class. A row counts as first when its own key equals the
            // column-5 ID, for example key 3001 with first ID 3001.
            return GetKey() == GetFirstSkillID();
        }
    }


    public bool IsContinuous
    {
        get
        {
            // A first-skill ID of 0 means no chain. Any other value counts as continuous,
            // including the row that is itself the first skill.
            if (GetFirstSkillID() == 0)
            {
                return false;
            }
            return true;
        }
    }
    #endregion
}
