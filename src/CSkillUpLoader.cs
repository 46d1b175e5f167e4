/*
 * Exposes one row of a skill upgrade table and derives per-level values from it. Several columns
 * hold a '~' pair of base and step, and the getters return base plus step times level, dividing by
 * 10000 for the promotion ratios. The resource and buff nested lists are parsed once and reused.
 * The static GetAllSkillByJob scans every loaded row through the CStaticDownload singleton and
 * keeps the rows for one job. It merges them with the skills SkillManager reports as learned and
 * groups the result as normal, passive or active. CSkillupInfo pairs a row with a fixed level.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CSkillUpLoader : CBaseLoader
{
    private string m_skillName;
    private uint m_nextLevel;
    private byte m_Job;
    private byte m_type;
    private uint m_skillId;
    private List<byte> m_currentLv = new List<byte>();
    private uint m_skillMostLevel;
    private List<uint> m_needLevel = new List<uint>();
    private List<uint> m_needResource = new List<uint>();
    /// <summary>
    /// Nested resource list from column 9, one inner list per '$' entry, filled on the first
    /// GetNeedResource call.
    /// </summary>
    private List<List<uint>>  needResource = new List<List<uint>>();
    private string m_skillIcon;
    private List<float> m_attrPromotion = new List<float>();
    private List<float> m_timePromotion = new List<float>();
    private List<float> m_effectPromotion = new List<float>();
    private List<float> m_passtiveGain = new List<float>();
    private List<List<uint>> buffList = new List<List<uint>>();
    private string m_currentDes;
    private string m_nextDes;
    private string m_describe;



    #region 数据接口
    public string GetSkillName()
    {
        return GetString(ref m_skillName,list[1]);
    }

    public uint GetNextLevel()
    {
        return GetUInt32(ref m_nextLevel, list[2]);
    }
    public byte GetJob()
    {
        return GetByte(ref m_Job, list[3]);
    }
    /// <summary>
    /// Hides object.GetType by signature. It returns the column-4 byte that GetAllSkillByJob
    /// switches on as 0, 1 or 2.
    /// </summary>
    public byte GetType()
    {
        return GetByte(ref m_type, list[4]);
    }
    public uint GetSkillId()
    {
        return GetUInt32(ref m_skillId, list[5]);
    }
    public List<byte> currentLv
    {
        get
        {
            return TransStrToByteList(m_currentLv, list[6], '~');
        }
    }
    /// <summary>
    /// Column 6 holds base and step, so "5~2" at level 3 gives 5 + 2 * 3 = 11. The sum is computed
    /// as uint and cast to byte, so values above 255 keep only their low 8 bits. Fewer than two
    /// entries make the indexing throw.
    /// </summary>
    public byte GetCurrentLv( uint Level = 0)
    {
        m_currentLv=TransStrToByteList(m_currentLv, list[6], '~');
        if (m_currentLv != null)
        {
            return (byte)(m_currentLv[0] + m_currentLv[1] * Level);
        }
        return 0;
    }
    public uint GetSkillMostLevel()
    {
        return GetUInt32(ref m_skillMostLevel, list[7]);
    }
    public uint GetNeedLevel(uint level)
    {
        // Same base-plus-step rule on column 8: "10~5" at level 4 gives 30, computed in uint
        // arithmetic.
        m_needLevel = TransStrToUintList(m_needLevel, list[8], '~');
        if (m_needLevel != null)
        {
            return m_needLevel[0] + m_needLevel[1] * level;
        }
        return 0;
    }
    public List<List<uint>> GetNeedResource()
    {
        if (needResource.Count != 0)
        {
            return needResource;
        }
        List<string> templinst = new List<string>();
        TransStrToStringList(templinst, list[9], '$');
       foreach (var item in templinst)
        {
            List<uint> itemlist = new List<uint>();
            TransStrToUintList(itemlist,item, '~');
            needResource.Add(itemlist);
        }
        return needResource;
    }
    public string GetSkillIcon()
    {
        return GetString(ref m_skillIcon,list[10]);
    }
    public float GetAttrPromotion(uint ulevel)
    {
        m_attrPromotion = TransStrToFloatList(m_attrPromotion, list[11], '~');
        if (m_attrPromotion != null)
        {
            // Values are stored scaled by 10000, so "500~100" at level 2 gives (500 + 200) / 10000
            // = 0.07. The 0.0001f fallback is returned only when the helper returns null.
            return (m_attrPromotion[0] + m_attrPromotion[1] * ulevel) / 10000.0f;
        }
        return 0.0001f;
    }
    public float GetTimePromotion(uint ulevel)
    {
        // Same scaled base-plus-step rule as GetAttrPromotion, on column 12.
        m_timePromotion = TransStrToFloatList(m_timePromotion, list[12], '~');
        if (m_timePromotion != null)
        {
            return (m_timePromotion[0] + m_timePromotion[1] * ulevel) / (10000.0f);
        }
        return 0.0001f;
    }
    public float GetEffectPromotion(uint ulevel)
    {
        // Same scaled rule, on column 13.
        m_effectPromotion = TransStrToFloatList(m_effectPromotion, list[13], '~');
        if (m_effectPromotion != null)
        {
            return (m_effectPromotion[0] + m_effectPromotion[1] * ulevel) / 10000.0f;
        }
        return 0.0001f;
    }
    public float GetPasstiveGain(uint ulevel)
    {
        // Same scaled rule, on column 14.
        m_passtiveGain = TransStrToFloatList(m_passtiveGain, list[14], '~');
        if (m_passtiveGain != null)
        {
            return (m_passtiveGain[0] + m_passtiveGain[1] * ulevel)/10000.0f;
        }
        return 0.0001f;
    }
	
    public string GetCurrentDes()
    {
        return GetString(ref m_currentDes, list[15]);
	}
    public string GetNextDes(uint level)
    {
        return GetString(ref m_nextDes, list[15]);
    }
    public string GetDescribe()
    {
        return GetString(ref m_nextDes,list[16]);
    }
    public List<List<uint>> GetBuffList()
    {
        if (buffList.Count!=0)
        {
            return buffList;
        }
        List<string> templinst = new List<string>();
        TransStrToStringList(templinst, list[17], '$');
        foreach (var item in templinst)
        {
            List<uint> itemlist = new List<uint>();
            TransStrToUintList(itemlist, item, '~');
            buffList.Add(itemlist);
        }
        return buffList;
    }
    public static List<stSkillInfo> GetAllSkillByJob(uint job,uint needType) {
        // Every loaded upgrade row, keyed by ID. The output lists follow this dictionary's
        // enumeration order.
        var skills = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetDict();
        List<stSkillInfo> rets = new List<stSkillInfo>();
        List<stSkillInfo> nomal = new List<stSkillInfo>();
        List<stSkillInfo> pas = new List<stSkillInfo>();
        List<stSkillInfo> active = new List<stSkillInfo>();

        // Skills SkillManager reports as learned; they are matched against row IDs below.
        var learnedSkills = SingletonObject<SkillManager>.GetInst().GetAllSkill();
        byte jobCode = 0;
        // Maps four specific job values to codes 1 to 4. Any other job leaves jobCode at 0, so
        // only rows with job byte 0 or 9 pass the filter.
        switch (job)
        {
            case 11000001:
                jobCode = 1;
                break;
            case 11000004:
                jobCode = 2;
                break;
            case 11000003:
                jobCode = 3;
                break;
            case 11000002:
                jobCode = 4;
                break;
        }
        // 学习的技能里面找  GetAllSkill();
       stSkillInfo inst = null;
        foreach (var it in skills)
        {
            byte job_ = it.Value.GetJob();
            // Rows whose job byte is 9 are kept for every job, alongside rows matching jobCode.
            if (job_ != jobCode && job_ != 9)
                continue;
            uint id = it.Value.GetKey();
            inst = null;
            CSkillUpLoader iter = it.Value;
            // Takes the first decimal digit of the ID for the string comparison below. Only IDs
            // that are multiples of 100 and do not start with '9' are listed, so 1200 passes while
            // 1201 and 9100 do not.
            var m = id.ToString().Substring(0, 1);
            // 用技能索引 找技能
            if (id % 100 == 0 && m != 9+string.Empty)
            {

                for (int i = 0; i < learnedSkills.Count; i++)
                {
                    // Takes the first learned skill that Mathf.Abs of the ID difference puts under
                    // 40. For example, a learned 1203 matches row 1200 with a difference of 3.
                    if (Mathf.Abs(learnedSkills[i].uiSkillID - id) < 40)
                    {
                        inst = learnedSkills[i];
                        break;
                    }
                }
                // 没有学习技能 用未学习技能填充
                if (inst == null) {
                    // When nothing learned matches, a placeholder stands in so the skill is still
                    // listed. It carries the row key, level 0, position 0 and is not carried.
                    inst = new stSkillInfo();
                    inst.uiSkillID = it.Key;
                    inst.uiLvl = 0;
                    inst.uiPos = 0;
                    inst.isCarry = false;
                }

                // Types 0, 1 and 2 go to the normal, passive and active lists; any other type
                // drops the entry.
                switch (iter.GetType())
                {
                    case 0://普通
                        nomal.Add(inst);
                        break;
                    case 1://被动
                        pas.Add(inst);
                        break;
                    case 2://主动 
                        active.Add(inst);
                        break;
                }
            }
        }
        // The combined list holds the same instances: passive first, then normal, then active.
        rets.AddRange(pas);
        rets.AddRange(nomal);
        rets.AddRange(active);
        // needType 0, 1 and 2 return one group each, 3 returns the combined list, and any other
        // value returns null.
        switch (needType)
        {
            case 0:
                return nomal;
            case 1:
                return pas;
            case 2:
                return active;
            case 3:
                return rets;
            default:
                return null;
        }
    }
    #endregion
}


[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CSkillupInfo
{
    /// <summary>
    /// The level is fixed at construction and passed to each promotion getter of the paired loader.
    /// </summary>
    public readonly ushort skillupLevel;
    public readonly CSkillUpLoader skilluploader;
    
    public CSkillupInfo( ushort level, CSkillUpLoader loader)
    {
        // With a null loader, the error is logged and both readonly fields keep their defaults, 0
        // and null.
        if (loader == null)
        {
            Debug.LogError(" error ! can not find loader !.");
            return;
        }
        skillupLevel = level;
        skilluploader = loader;
    }

    public float GetAttrPromotion()
    {
        // Forwards the stored level. A level of 2, for example, returns the column-11 ratio at
        // level 2.
        return skilluploader.GetAttrPromotion(skillupLevel);
    }
    public float GetTimePromotion()
    {
        return skilluploader.GetTimePromotion(skillupLevel);
    }
    public float GetEffectPromotion()
    {
        return skilluploader.GetEffectPromotion(skillupLevel);
    }
}
