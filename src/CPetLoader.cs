/*
 * Typed row readers for several static data tables: pets, player defaults, player characters, a
 * shop, quests, CReliceLoader rows and scenes. Each class reads cells of the inherited string list
 * by fixed column index. It passes a backing field by reference and the cell text to base helpers
 * such as GetUInt32, GetString or TransStrToUintList. Multi-value cells use '~' between values and
 * '$' between entries, and the pet property cell adds '*' as an outer group separator. The
 * nested-list getters fill their own field the first time they find it empty and return that same
 * list afterwards, so callers share one instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Pet row reader built on CNpcBaseLoader: pet-specific columns are read by index, while the combat
/// stats and status flags the NPC base asks for get fixed values.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CPetLoader : CNpcBaseLoader
{
    #region memner
    private uint m_petId;
    private string m_petName;
    private int m_petNameColorIndex;//宠物名字颜色
    private int m_petQualityIndex;//宠物品质
    private int m_petLevel;//宠物等级
    /// <summary>
    /// Built by petitems: one inner list per '$' entry of column 6, each holding that entry's '~'
    /// separated values.
    /// </summary>
    private List<List<uint>> m_petitems = new List<List<uint>>();//宠物骰子
    private uint m_nextid;//下级ID(进化)
    private List<uint> m_petSkill = new List<uint>();//宠物技能
    private uint m_uiNormalFlySkill;//宠物的普通攻击技能
    /// <summary>
    /// Three levels deep and built by petProperty: '*' groups of column 10, each split into '$'
    /// entries of '~' separated values.
    /// </summary>
    private List<List<List<uint>>> m_petProperty = new List<List<List<uint>>>();//概率模块
    private float m_petPickupRadius;//拾取范围
    private float m_petFollowRadius;// 跟随范围
    private float m_petFlyHeight;// 飞行高度
    private List<uint> m_petHomeWords = new List<uint>();//归巢语言
    private string m_petIcon;
    private string m_szPath;//模型
    private float m_modelScale;
    private uint m_totalExp;//总经验
    private uint m_growthRetention;//成长保留
    #endregion
    #region publicMenber
    public uint GetPetId() { return GetUInt32(ref this.m_petId, list[0]); }
    public string GetPetName() { return GetString(ref this.m_petName, list[1]); }
    /// <summary>
    /// The name color is read from column 3, not column 2.
    /// </summary>
    public int GetPetNameColor() { return GetInt32(ref this.m_petNameColorIndex, list[3]); }
    public int GetPetQualityIndex() { return GetInt32(ref this.m_petQualityIndex, list[4]); }
    public int GetPetLevel() { return GetInt32(ref this.m_petLevel, list[5]); }
    public List<List<uint>> petitems
    {
        get
        {
            // Only a non-empty list counts as built; if column 6 yields no entries, every call
            // parses the cell again and returns the still-empty list.
            if (m_petitems.Count != 0)
            {
                return m_petitems;
            }
            List<string> strList = new List<string>();
            // With '$' as the separator, a cell such as "1~2$3~4" gives the pieces "1~2" and
            // "3~4", which the loop turns into [[1,2],[3,4]].
            TransStrToStringList(strList, this.list[6], '$');
            foreach (string i in strList)
            {
                // This local named list hides the inherited field inside the loop, which is why
                // the cell above is reached as this.list.
                List<uint> list = new List<uint>();
                this.TransStrToUintList(list, i, '~');
                m_petitems.Add(list);
            }
            return m_petitems;
        }
    }
    public uint nextID { get { return GetUInt32(ref this.m_nextid, list[7]); } }
    public List<uint> GetPetSkills()
    {
        // Column 8 is parsed into the same field on every call, not only the first; what happens
        // to earlier contents depends on TransStrToUintList.
        TransStrToUintList(this.m_petSkill, this.list[8], '$');
        // List.Remove drops only the first 0, so a parse giving [0,0,12] leaves [0,12].
        if (this.m_petSkill.Contains(0))
        {
            this.m_petSkill.Remove(0);
        }
        return this.m_petSkill;
    }
    public uint GetNormalFlySkill() { return GetUInt32(ref this.m_uiNormalFlySkill, list[9]); }
    public List<List<List<uint>>> petProperty
    {
        get
        {
            // As in petitems, an empty result is not kept as built, so an empty column 10 is
            // parsed again on each call.
            if (m_petProperty.Count != 0)
            {
                return m_petProperty;
            }
            List<string> petAttrList = new List<string>();
            // A cell such as "1~2$3~4*5~6" becomes [[[1,2],[3,4]],[[5,6]]]: one outer item per '*'
            // group.
            TransStrToStringList(petAttrList, this.list[10], '*');
            foreach (string j in petAttrList)
            {
                List<string> strList = new List<string>();
                List<List<uint>> k = new List<List<uint>>();
                TransStrToStringList(strList, j, '$');
                foreach (string i in strList)
                {
                    List<uint> list = new List<uint>();
                    this.TransStrToUintList(list, i, '~');
                    k.Add(list);
                }
                m_petProperty.Add(k);
            }
            return m_petProperty;
        }
    }
    public float GetPetPickupRadius() { return GetSingle(ref this.m_petPickupRadius, list[11]); }
    public float GetPetFollowRadius() { return GetSingle(ref this.m_petFollowRadius, list[12]); }
    public float GetPetFlyHeight() { return GetSingle(ref this.m_petFlyHeight, list[13]); }
    /// <summary>
    /// Column 14 goes through TransRangeStrToUintList rather than TransStrToUintList, so its '~'
    /// form is read the way that base helper reads ranges.
    /// </summary>
    public List<uint> GetPetHomeWords() { return TransRangeStrToUintList(this.m_petHomeWords, this.list[14], '~'); }
    public string GetPetIcon() { return GetString(ref this.m_petIcon, list[15]); }
    public string GetPath() { return GetString(ref this.m_szPath, list[16]); }
    /// <summary>
    /// Pets take animation move speeds from column 17 as '~' separated floats.
    /// </summary>
    public override List<float> GetAniMoveSpeed()
    {
        return TransStrToFloatList(this.m_aniMoveSpeed, this.list[17], '~');
    }
    public override float GetMoveSpeed() { return GetSingle(ref this.m_moveSpeed, list[18]); }
    public override float GetMaxMoveSpeed() { return GetSingle(ref this.m_maxMoveSpeed, list[19]); }
    /// <summary>
    /// Column 21 is not read; total experience and growth retention come from columns 22 and 24.
    /// </summary>
    public float GetModleScale() { return GetSingle(ref this.m_modelScale, list[20]); }
    public uint TotalExp { get { return GetUInt32(ref this.m_totalExp, list[22]); } }
    public uint GrowthRetention { get { return GetUInt32(ref this.m_growthRetention, list[24]); } }
    #endregion

    #region override
    /// <summary>
    /// Routes the base-class name request to the pet name column.
    /// </summary>
    public override string GetNpcName()
    {
        return GetPetName();
    }
    public override eNpcSortType GetSort()
    {
        return eNpcSortType.Pet;
    }
    /// <summary>
    /// Pets have no HP column: HP is always parsed from the fixed text "1~1", so the inherited m_hp
    /// list gets two values of 1.
    /// </summary>
    public override List<float> GetHp()
    {
        return TransStrToFloatList(this.m_hp, "1~1", '~');
    }
    /// <summary>
    /// This and every stat override below parse the constant "0~0", so each yields two zeros
    /// whatever the row holds.
    /// </summary>
    public override List<float> GetAttack()
    {
        return TransStrToFloatList(this.m_attack, "0~0", '~');
    }
    public override List<float> GetDefence()
    {
        return TransStrToFloatList(this.m_defence, "0~0", '~');
    }
    public override List<float> GetHitRate()
    {
        return TransStrToFloatList(this.m_hitRate, "0~0", '~');
    }
    public override List<float> GetDodge()
    {
        return TransStrToFloatList(this.m_dodge, "0~0", '~');
    }
    public override List<float> GetBingo()
    {
        return TransStrToFloatList(this.m_bingo, "0~0", '~');
    }
    public override List<float> GetMagicAttack()
    {
        return TransStrToFloatList(this.m_magicattack, "0~0", '~');
    }
    public override List<float> GetMagicDefence()
    {
        return TransStrToFloatList(this.m_magicdefence, "0~0", '~');
    }
    public override List<float> GetTenaticy()
    {
        return TransStrToFloatList(this.m_tenaticy, "0~0", '~');
    }
    public override List<float> GetSTR()
    {
        return TransStrToFloatList(this.m_str, "0~0", '~');
    }
    public override List<float> GetIntel()
    {
        return TransStrToFloatList(this.m_intel, "0~0", '~');
    }
    public override List<float> GetPhysique()
    {
        return TransStrToFloatList(this.m_physique, "0~0", '~');
    }
    public override List<float> GetSpirit()
    {
        return TransStrToFloatList(this.m_spirit, "0~0", '~');
    }
    /// <summary>
    /// Pets report false for all four hit reactions.
    /// </summary>
    public override bool IsHitDown() { return false; }
    public override bool IsBeatFly() { return false; }
    public override bool IsStun() { return false; }
    public override bool IsSlow() { return false; }
    /// <summary>
    /// Returns the fixed string "0"; the pet's own icon column is read by GetPetIcon.
    /// </summary>
    public override string GetIcon() { return "0"; }
    /// <summary>
    /// Birth act, death act and be-hit sound are all 0, and the description is empty, for every
    /// pet.
    /// </summary>
    public override uint GetBirthActID() { return 0; }
    public override uint GetDeadActID() { return 0; }
    public override uint GetBehitSoundID() { return 0; }
    public override string GetDescribe() { return string.Empty;}
    #endregion
}
/// <summary>
/// Reader for a player defaults row: level, experience, currencies, power, starting equipment,
/// action IDs and two lists, each by column index.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CPlayerConfig : CBaseLoader
{
    /// <summary>
    /// Level and exp are read as bytes, so their columns must hold values from 0 to 255.
    /// </summary>
    private byte m_level;
    private byte m_exp;
    private uint m_gold;
    private uint m_diamond;
    private uint m_power;
    private uint m_MaxPower;
    private uint m_Weapon;
    private uint m_Clothes;
    private uint m_assaultID;
    private uint m_grabID;
    private uint m_throwID;
    private uint m_rollID;

    public byte GetLevel()
    {
        return GetByte(ref m_level, this.list[1]);
    }

    public byte GetExp()
    {
        return GetByte(ref m_exp, this.list[2]);
    }

    public uint GetGold()
    {
        return GetUInt32(ref m_gold, this.list[3]);
    }

    public uint GetDiamond()
    {
        return GetUInt32(ref m_diamond, this.list[4]);
    }
    public uint GetPower()
    {
        return GetUInt32(ref m_power, this.list[5]);
    }
    public uint GetMaxPower()
    {
        return GetUInt32(ref m_MaxPower, this.list[6]);
    }



    public uint GetWeapon()
    {
        return GetUInt32(ref m_Weapon, this.list[7]);
    }
    public uint GetClothes()
    {
        return GetUInt32(ref m_Clothes, this.list[8]);
    }

    public uint GetAssaultID()
    {
        return GetUInt32(ref m_assaultID, this.list[9]);
    }
    /// <summary>
    /// Filled from column 10 with '$' between values by GetChargeList.
    /// </summary>
    List<uint> m_chargeList = new List<uint>();
    public List<uint> GetChargeList()
    {
        return this.TransStrToUintList(m_chargeList, this.list[10], '$');
    }

    public uint GetGrabID()
    {
        return GetUInt32(ref m_grabID, this.list[11]);
    }

    public uint GetThrowID()
    {
        return GetUInt32(ref m_throwID, this.list[12]);
    }

    public uint GetRollID()
    {
        return GetUInt32(ref m_rollID, this.list[13]);
    }
    /// <summary>
    /// Column 14 is not read; RectList uses column 15.
    /// </summary>
    List<int> m_RectList = new List<int>();
    public List<int> RectList
    {
        get
        {
            // Parses column 15 into m_RectList on each get; a cell such as "0~0~100~50" yields
            // four ints.
            return TransStrToIntList(m_RectList, this.list[15], '~');
        }
    }
    List<uint> m_ShowEquip = new List<uint>();
    public List<uint> ShowEquip
    {
        get
        {
            // Column 16 is split on '~' into m_ShowEquip on each get.
            return this.TransStrToUintList(m_ShowEquip, this.list[16], '~');
        }
    }
}
/// <summary>
/// Player character row reader: unlike CPetLoader it reads HP, attack, defence, hit, dodge, bingo,
/// movement and status flags from its own columns, and fills magic and attribute stats with zero
/// pairs.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CPlayerLoader : CNpcBaseLoader
{
    private uint m_uiBingoDamage;
    /// <summary>
    /// Numeric copies of columns 15 and 16, kept apart from the base boolean fields.
    /// </summary>
    private uint m_HitDown;
    private uint m_BeatFly;
    private  uint m_normalskill;
    private uint m_rideNormalSkill;
    /// <summary>
    /// Protected, unlike the other fields, and filled from column 22 by GetAmimatorPath.
    /// </summary>
    protected string m_animatorPath;
    private uint m_skillSoundID;
    private uint m_uiMountWeapon;
    private uint m_uiFlyWeapon;
    private uint m_HitBack;
    private uint m_poseSound;
    public override string GetNpcName()
    {
        return GetString(ref m_name,list[1]);
    }

    public override eNpcSortType GetSort()
    {
        // Column 3 is read as a byte and cast to eNpcSortType; the cast does not check that the
        // value is a named member.
        return (eNpcSortType)GetByte(ref m_sort, list[3]);
    }

    public override List<float> GetHp()
    {
        return TransStrToFloatList(m_hp, list[4], '~');
    }

    /// <summary>
    /// Player-only stat with no base override, parsed from column 5 as '~' floats.
    /// </summary>
    private List<float> m_energy = new List<float>();
    public List<float> GetEnergy()
    {
        return TransStrToFloatList(m_energy, list[5], '~');
    }

    public override List<float> GetAttack()
    {
        return TransStrToFloatList(m_attack, list[6], '~');
    }

    public override List<float> GetDefence()
    {
        return TransStrToFloatList(m_defence, list[7], '~');
    }

    public override List<float> GetHitRate()
    {
        return TransStrToFloatList(m_hitRate, list[8], '~');
    }

    public override List<float> GetDodge()
    {
        return TransStrToFloatList(m_dodge, list[9], '~');
    }

    public override List<float> GetBingo()
    {
        return TransStrToFloatList(this.m_bingo, list[10], '~');
    }

    /// <summary>
    /// Bingo damage is a single uint in column 11, next to the bingo float list in column 10.
    /// </summary>
    public uint GetBingoDamage()
    {
        return GetUInt32(ref this.m_uiBingoDamage, list[11]);
    }

    /// <summary>
    /// The table has no columns for these: a player's card comes from the server, so they are 0~0.
    /// </summary>
    public override List<float> GetMagicAttack()
    {
        return TransStrToFloatList(this.m_magicattack, "0~0", '~');
    }
    public override List<float> GetMagicDefence()
    {
        return TransStrToFloatList(this.m_magicdefence, "0~0", '~');
    }
    public override List<float> GetTenaticy()
    {
        return TransStrToFloatList(this.m_tenaticy, "0~0", '~');
    }
    public override List<float> GetSTR()
    {
        return TransStrToFloatList(this.m_str, "0~0", '~');
    }
    public override List<float> GetIntel()
    {
        return TransStrToFloatList(this.m_intel, "0~0", '~');
    }
    public override List<float> GetPhysique()
    {
        return TransStrToFloatList(this.m_physique, "0~0", '~');
    }
    public override List<float> GetSpirit()
    {
        return TransStrToFloatList(this.m_spirit, "0~0", '~');
    }

    /// <summary>
    /// Movement comes from columns 12 to 14: animation speeds as a '~' list, then move speed and
    /// max move speed.
    /// </summary>
    public override List<float> GetAniMoveSpeed()
    {
        return TransStrToFloatList(this.m_aniMoveSpeed, this.list[12], '~');
    }
    public override float GetMoveSpeed() { return GetSingle(ref this.m_moveSpeed, list[13]); }
    public override float GetMaxMoveSpeed() { return GetSingle(ref this.m_maxMoveSpeed, list[14]); }
    /// <summary>
    /// Columns 15 and 16 are read twice: as booleans here into the base m_hitDown and m_beatFly,
    /// and as raw numbers by IsHitDownRG and IsBeatFlyRG.
    /// </summary>
    public override bool IsHitDown()
    {
        return GetBoolean(ref this.m_hitDown, list[15]);
    }

    public override bool IsBeatFly()
    {
        return GetBoolean(ref this.m_beatFly, list[16]);
    }
    /// <summary>
    /// Gives the numeric value of column 15 for callers that need more than true or false.
    /// </summary>
    public uint IsHitDownRG()
    {
        return GetUInt32(ref this.m_HitDown, list[15]);
    }

    public uint IsBeatFlyRG()
    {
        return GetUInt32(ref this.m_BeatFly, list[16]);
    }
    public override bool IsStun()
    {
        return GetBoolean(ref this.m_stun, list[17]);
    }

    public override bool IsSlow()
    {
        return GetBoolean(ref this.m_slow, list[18]);
    }

    public uint GetNormalSkill()
    {
        return GetUInt32(ref this.m_normalskill, list[19]);
    }

    public uint GetRideNormalSkill()
    {
        return GetUInt32(ref this.m_rideNormalSkill, list[20]);
    }

    public override string GetIcon()
    {
        return GetString(ref this.m_icon, list[21]);
    }

    public string GetAmimatorPath()
    {
        return GetString(ref this.m_animatorPath, list[22]);
    }

    /// <summary>
    /// Players have no birth act column; this is always 0.
    /// </summary>
    public override uint GetBirthActID()
    {
        return 0;
    }

    /// <summary>
    /// Columns 23 to 27 hold death act, skill sound, be-hit sound, description and mount weapon in
    /// that order.
    /// </summary>
    public override uint GetDeadActID()
    {
        return GetUInt32(ref this.m_deadActID, list[23]);
    }

    public uint GetSkillSoundID()
    {
        return GetUInt32(ref this.m_skillSoundID, list[24]);
    }

    public override uint GetBehitSoundID()
    {
        return GetUInt32(ref this.m_BehitSoundID, list[25]);
    }

    public override string GetDescribe()
    {
        return GetString(ref this.m_describe, list[26]);
    }

    public uint GetMountWeapon()
    {
        return GetUInt32(ref this.m_uiMountWeapon, list[27]);
    }

    /// <summary>
    /// Fly weapon is read from column 34 and hit back from column 36; the pose sound getter below
    /// reads column 28.
    /// </summary>
    public uint GetFlyWeapon()
    {
        return GetUInt32(ref this.m_uiFlyWeapon, list[34]);
    }
    public uint IsHitBackRG()
    {
        return GetUInt32(ref this.m_HitBack, list[36]);
    }
    /// <summary>
    /// Derived from the row key, not a column: the last decimal digit of m_uiKey. For example, key
    /// 1023 gives 3, cast to eJobType without a range check.
    /// </summary>
    public eJobType GetJobType()
    {
        return (eJobType)(m_uiKey % 10);
    }
    public uint GetPoseSound()
    {
        return GetUInt32(ref this.m_poseSound, list[28]);
    }
}
/// <summary>
/// Shop entry reader: ID, type, item, required level, count, exchange info and max count from
/// columns 0 to 6.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CPubShopLoader :CBaseLoader
{
    uint m_id;
    ushort m_type;
    uint m_itemId;
    uint m_needlevel;
    uint m_count;
    uint m_maxcount;
    public uint id { get { return GetUInt32(ref m_id, list[0]); } }
    /// <summary>
    /// Type is read as a ushort, so column 1 must fit 0 to 65535.
    /// </summary>
    public ushort type { get { return GetUInt16(ref m_type, list[1]); } }
    public uint itemId { get { return GetUInt32(ref m_itemId, list[2]); } }
    public uint needLevel { get { return GetUInt32(ref m_needlevel,list[3]); } }
    public uint Count { get { return GetUInt32(ref m_count, list[4]); } }
    List<uint> m_exchangeInfo = new List<uint>();
    /// <summary>
    /// Column 5 is split on '~' into m_exchangeInfo on each get.
    /// </summary>
    public List<uint> exchanageInfo { get { return TransStrToUintList(m_exchangeInfo, list[5], '~'); } }
    public uint maxCount { get { return GetUInt32(ref m_maxcount, list[6]); } }
}
/// <summary>
/// Quest row reader: name, description, type, target, target NPC, money and exp from columns 1 to
/// 7, then plot ID from column 9 and unlocked quests from column 10.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CQuestLoader : CBaseLoader
{
   string m_name;
   string m_desc;
   int m_type;
   uint m_targetID;
   uint m_targetNPCId;
   uint m_money;
   uint m_exp;
   uint m_plotID;
    public string name { get { return GetString(ref m_name, list[1]); } }
    public string desc { get { return GetString(ref m_desc, list[2]); } }
    public int type { get { return GetInt32(ref m_type, list[3]); } }
    public uint targetID { get { return GetUInt32(ref m_targetID, list[4]); } }
    public uint targetNpcID { get { return GetUInt32(ref m_targetNPCId, list[5]); } }
    public uint moneyIDNum { get { return GetUInt32(ref m_money, list[6]); } }
    public uint expNum { get { return GetUInt32(ref m_exp, list[7]); } }
    public uint plotID { get { return GetUInt32(ref m_plotID, list[9]); } }
    List<uint> m_unlockTaskID = new List<uint>();
    /// <summary>
    /// Unlocked task IDs are '$' separated in column 10 and parsed on each get.
    /// </summary>
    public List<uint>unlockTaskID { get { return TransStrToUintList(m_unlockTaskID, list[10], '$'); } }
}
/// <summary>
/// Reader for a CReliceLoader row with three holes, each described by open, tech and item columns
/// (4 to 12) of '$' entries made of '~' values; tech entries are used as level, experience and tech
/// ID.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CReliceLoader :CBaseLoader
{
    string m_reliceName;
    /// <summary>
    /// Color is a byte from column 3, after the name in column 1.
    /// </summary>
    byte m_reliceCoclor;
    public string GetReliceName()
    {
        return GetString(ref this.m_reliceName, list[1]);
    }
    public byte GetReliceColor()
    {
        return GetByte(ref this.m_reliceCoclor, list[3]);
    }
    /// <summary>
    /// Nine lazily built lists, three per hole; each getter below fills its own field from one
    /// column and returns it afterwards.
    /// </summary>
    private List<List<uint>> m_hole1Open= new List<List<uint>>();
    private List<List<uint>> m_hole1Tech = new List<List<uint>>();
    private List<List<uint>> m_hole1Item = new List<List<uint>>();
    private List<List<uint>> m_hole2Open = new List<List<uint>>();
    private List<List<uint>> m_hole2Tech = new List<List<uint>>();
    private List<List<uint>> m_hole2Item = new List<List<uint>>();
    private List<List<uint>> m_hole3Open = new List<List<uint>>();
    private List<List<uint>> m_hole3Tech = new List<List<uint>>();
    private List<List<uint>> m_hole3Item = new List<List<uint>>();
    public List<List<uint>> GetHole1open()
    {
        // Only a non-empty list counts as built, so an empty column is parsed again on each call.
        if (m_hole1Open.Count != 0)
        {
            return m_hole1Open;
        }
        List<string> strList = new List<string>();
        // A cell such as "1~100~501$2~250~502" becomes [[1,100,501],[2,250,502]].
        TransStrToStringList(strList, this.list[4], '$');
        foreach (string i in strList)
        {
            // This local hides the inherited list field inside the loop; the cell is read as
            // this.list before it.
            List<uint> list = new List<uint>();
            this.TransStrToUintList(list, i, '~');
            m_hole1Open.Add(list);
        }
        return m_hole1Open;
    }
    public List<List<uint>> Gethole1Tech()
    {
        if (m_hole1Tech.Count != 0)
        {
            return m_hole1Tech;
        }
        List<string> strList = new List<string>();
        TransStrToStringList(strList, this.list[5], '$');
        foreach (string i in strList)
        {
            List<uint> list = new List<uint>();
            this.TransStrToUintList(list, i, '~');
            m_hole1Tech.Add(list);
        }
        return m_hole1Tech;
    }
    public List<List<uint>> Gethole1Item()
    {
        if (m_hole1Item.Count != 0)
        {
            return m_hole1Item;
        }
        List<string> strList = new List<string>();
        TransStrToStringList(strList, this.list[6], '$');
        foreach (string i in strList)
        {
            List<uint> list = new List<uint>();
            this.TransStrToUintList(list, i, '~');
            m_hole1Item.Add(list);
        }
        return m_hole1Item;
    }
    public List<List<uint>> GetHole2open()
    {
        if (m_hole2Open.Count != 0)
        {
            return m_hole2Open;
        }
        List<string> strList = new List<string>();
        TransStrToStringList(strList, this.list[7], '$');
        foreach (string i in strList)
        {
            List<uint> list = new List<uint>();
            this.TransStrToUintList(list, i, '~');
            m_hole2Open.Add(list);
        }
        return m_hole2Open;
    }
    public List<List<uint>> Gethole2Tech()
    {
        if (m_hole2Tech.Count != 0)
        {
            return m_hole2Tech;
        }
        List<string> strList = new List<string>();
        TransStrToStringList(strList, this.list[8], '$');
        foreach (string i in strList)
        {
            List<uint> list = new List<uint>();
            this.TransStrToUintList(list, i, '~');
            m_hole2Tech.Add(list);
        }
        return m_hole2Tech;
    }
    public List<List<uint>> Gethole2Item()
    {
        if (m_hole2Item.Count != 0)
        {
            return m_hole2Item;
        }
        List<string> strList = new List<string>();
        TransStrToStringList(strList, this.list[9], '$');
        foreach (string i in strList)
        {
            List<uint> list = new List<uint>();
            this.TransStrToUintList(list, i, '~');
            m_hole2Item.Add(list);
        }
        return m_hole2Item;
    }
    public List<List<uint>> GetHole3open()
    {
        if (m_hole3Open.Count != 0)
        {
            return m_hole3Open;
        }
        List<string> strList = new List<string>();
        TransStrToStringList(strList, this.list[10], '$');
        foreach (string i in strList)
        {
            List<uint> list = new List<uint>();
            this.TransStrToUintList(list, i, '~');
            m_hole3Open.Add(list);
        }
        return m_hole3Open;
    }
    public List<List<uint>> Gethole3Tech()
    {
        if (m_hole3Tech.Count != 0)
        {
            return m_hole3Tech;
        }
        List<string> strList = new List<string>();
        TransStrToStringList(strList, this.list[11], '$');
        foreach (string i in strList)
        {
            List<uint> list = new List<uint>();
            this.TransStrToUintList(list, i, '~');
            m_hole3Tech.Add(list);
        }
        return m_hole3Tech;
    }
    public List<List<uint>> Gethole3Item()
    {
        if (m_hole3Item.Count != 0)
        {
            return m_hole3Item;
        }
        List<string> strList = new List<string>();
        TransStrToStringList(strList, this.list[12], '$');
        foreach (string i in strList)
        {
            List<uint> list = new List<uint>();
            this.TransStrToUintList(list, i, '~');
            m_hole3Item.Add(list);
        }
        return m_hole3Item;
    }

    uint m_addTech;

    /// <summary>
    /// Column 13 holds a single uint and column 14 the model string.
    /// </summary>
    public uint GetAddTech()
    {
        return GetUInt32(ref this.m_addTech, list[13]);
    }
    string m_modle;

    public string GetModle()
    {
        return GetString(ref this.m_modle, list[14]);
    }
    /// <summary>
    /// Scans hole 1 tech entries as [level, exp, techId]: entries with level 0 are skipped, the
    /// first entry whose level equals the argument wins, and its third value is looked up in the
    /// CTechLoader table. Without a match, or for level 0, the result is null. For example,
    /// "1~100~501$2~250~502" with level 2 gives the CTechLoader for 502.
    /// </summary>
    public CTechLoader GetHole1TechByLevel(uint level)
    {
        List<List<uint>> tempResult = Gethole1Tech();
        CTechLoader tempRet = null;
        for (int i = 0, max = tempResult.Count; i < max; i++)
        {
            if(tempResult[i][0]==0)
            {
                continue;
            }
            if (tempResult[i][0] == level)
            {
                // The matching entry needs a third value; otherwise the List indexer throws
                // ArgumentOutOfRangeException.
                tempRet = CStaticDownload<CTechLoader>.GetInst().GetStaticInfo(tempResult[i][2]);
                break;
            }
        }
        return tempRet;
    }
    /// <summary>
    /// Same scan as GetHole1TechByLevel but returns the entry's second value, or 0 without a match;
    /// with the example cell above, level 1 gives 100.
    /// </summary>
    public uint GetHole1ExpByLevel(uint level)
    {
        List<List<uint>> tempResult = Gethole1Tech();
        uint tempRet =0;
        for (int i = 0, max = tempResult.Count; i < max; i++)
        {
            if (tempResult[i][0] == 0)
            {
                continue;
            }
            if (tempResult[i][0] == level)
            {
                tempRet = tempResult[i][1];
                break;
            }
        }
        return tempRet;
    }

    /// <summary>
    /// Same lookup as GetHole1TechByLevel, over hole 2 tech from column 8.
    /// </summary>
    public CTechLoader GetHole2TechByLevel(uint level)
    {
        List<List<uint>> tempResult = Gethole2Tech();
        CTechLoader tempRet = null;
        for (int i = 0, max = tempResult.Count; i < max; i++)
        {
            if (tempResult[i][0] == 0)
            {
                continue;
            }
            if (tempResult[i][0] == level)
            {
                tempRet = CStaticDownload<CTechLoader>.GetInst().GetStaticInfo(tempResult[i][2]);
                break;
            }
        }
        return tempRet;
    }
    /// <summary>
    /// Same as GetHole1ExpByLevel, over hole 2 tech from column 8.
    /// </summary>
    public uint GetHole2ExpByLevel(uint level)
    {
        List<List<uint>> tempResult = Gethole2Tech();
        uint tempRet = 0;
        for (int i = 0, max = tempResult.Count; i < max; i++)
        {
            if (tempResult[i][0] == 0)
            {
                continue;
            }
            if (tempResult[i][0] == level)
            {
                tempRet = tempResult[i][1];
                break;
            }
        }
        return tempRet;
    }
    /// <summary>
    /// Same lookup as GetHole1TechByLevel, over hole 3 tech from column 11.
    /// </summary>
    public CTechLoader GetHole3TechByLevel(uint level)
    {
        List<List<uint>> tempResult = Gethole3Tech();
        CTechLoader tempRet = null;
        for (int i = 0, max = tempResult.Count; i < max; i++)
        {
            if (tempResult[i][0] == 0)
            {
                continue;
            }
            if (tempResult[i][0] == level)
            {
                tempRet = CStaticDownload<CTechLoader>.GetInst().GetStaticInfo(tempResult[i][2]);
                break;
            }
        }
        return tempRet;
    }
    /// <summary>
    /// Same as GetHole1ExpByLevel, over hole 3 tech from column 11.
    /// </summary>
    public uint GetHole3ExpByLevel(uint level)
    {
        List<List<uint>> tempResult = Gethole3Tech();
        uint tempRet = 0;
        for (int i = 0, max = tempResult.Count; i < max; i++)
        {
            if (tempResult[i][0] == 0)
            {
                continue;
            }
            if (tempResult[i][0] == level)
            {
                tempRet = tempResult[i][1];
                break;
            }
        }
        return tempRet;
    }
    /// <summary>
    /// Looks up the row by ID and sums the second value of every tech entry with a nonzero level
    /// across all three holes. For example, hole 1 "1~100~501$2~250~502", hole 2 "1~80~601" and
    /// hole 3 "1~0~701" give 100+250+80+0 = 430.
    /// </summary>
    public static uint GetAllExp(uint id)
    {
        CReliceLoader temp = CStaticDownload<CReliceLoader>.GetInst().GetStaticInfo(id);
        uint tempRet = 0;
        var list = temp.Gethole1Tech();
        for (int i = 0, max = list.Count; i < max; i++)
        {
            // The same level-0 rule as the per-level getters keeps those entries out of the total.
            if (list[i][0] == 0)
            {
                continue;
            }
            tempRet +=  list[i][1];
        }

        list = temp.Gethole2Tech();
        for (int i = 0, max = list.Count; i < max; i++)
        {
            if (list[i][0] == 0)
            {
                continue;
            }
            tempRet += list[i][1];
        }

        list = temp.Gethole3Tech();
        for (int i = 0, max = list.Count; i < max; i++)
        {
            if (list[i][0] == 0)
            {
                continue;
            }
            tempRet += list[i][1];
        }
        return tempRet;
    }
}
/// <summary>
/// Scene row reader: icon path, scene path, music type ID and camera ID from columns 1 to 4.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CSceneInfoLoader : CBaseLoader
{
    string m_iconPath;
    string m_path;
    uint m_musicID;
    uint m_cameraID;
    public string GetIconPath()
    {
        return GetString(ref m_iconPath, list[1]);
    }

    public string GetPath()
    {
        return GetString(ref m_path, list[2]);
    }
    public uint GetMusicTypeID()
    {
        return GetUInt32(ref m_musicID, list[3]);
    }

    public uint GetCameraID()
    {
        return GetUInt32(ref m_cameraID, list[4]);
    }
}
