/*
 * Exposes one row of a soul configuration table as typed properties. Each property reads a fixed
 * column of the inherited list and passes its own backing field to a base-class helper. Scalar
 * columns go through GetUInt32, GetInt32, GetSingle or GetString. Delimited columns are split with
 * TransStrToStringList and TransStrToUintList, and the two nested ones build their result into
 * their field once and return that same instance afterwards. The name colour is derived from
 * column 3 through a private helper and a quality switch, while the NPC overrides answer with
 * fixed empty values and the Pet sort.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp, Hotfix]
public class CSoulsLoader : CNpcBaseLoader
{
    #region  private member
    /// <summary>
    /// Backing fields, one per column getter; each is passed by ref to the base helper together
    /// with its column, e.g. m_soulsId with list[0].
    /// </summary>
    private uint m_soulsId;
    private string m_soulsName;
    private int m_soulsNameColor;
    private int m_soulsQualityIndex;
    private int m_soulsLevel;
    /// <summary>
    /// Filled by soulsItems on the first parse that yields entries, then returned as is; its Count
    /// doubles as the already-parsed flag.
    /// </summary>
    private List<List<uint>> m_soulsItems = new List<List<uint>>();
    private uint m_soulsNextLevelId;
    private uint m_soulsAttack;
    private List<uint> m_soulsSkill = new List<uint>();
    /// <summary>
    /// Three levels deep: one entry per '*' group, each a list of '$' parts, each part a '~' split
    /// of uints; emptiness again marks not parsed yet.
    /// </summary>
    private List<List<List<uint>>> m_soulsProperty = new List<List<List<uint>>>();
    private List<uint> m_buffList = new List<uint>();
    private float m_soulsFightTime;
    private float m_soulsCDTime;
    private string m_soulsIconPath;
    private string m_soulsModelPath;
    private uint m_soulsEffect;
    private uint m_soulsNormalID;
    private uint m_totalExp;
    private uint m_growthRetention;
    #endregion

    #region public propertys
    /// <summary>
    /// 神兽ID
    /// </summary>
    public uint soulsID
    {
        // Column 0. Columns are read out of declaration order further down (quality at 4, name
        // colour at 3), so check the index itself when the table layout changes.
        get { return GetUInt32(ref m_soulsId, list[0]); }
    }
    /// <summary>
    /// 神兽名称
    /// </summary>
    public string soulsName
    {
        get { return GetString(ref m_soulsName, list[1]); }
    }
    /// <summary>
    /// 神兽品质
    /// </summary>
    public int soulsQualityIndex
    {
        get
        {
            // Column 4, kept apart from the name-colour value read from column 3 by
            // GetSoulNameColor.
            return GetInt32(ref m_soulsQualityIndex, list[4]);
        }
    }
    public int soulsLevel
    {
        // Column 5 as a signed int.
        get { return GetInt32(ref m_soulsLevel, list[5]); }
    }
    /// <summary>
    /// 神兽等级材料,格式为ID1~num1$ID2~num2
    /// 分号之前为标识：请参考表TipDefine，添加的类型为ItemChar。具体注意：
    /// 晶石id，则为对应具体的id;神兽的材料格式为原始芯核的id和等级
    /// </summary>
    public List<List<uint>> soulsItems
    {
        get
        {
            // A non-empty list means the column was already parsed; if the cell yields no entries
            // the list stays empty and the next call parses it again.
            if (m_soulsItems.Count != 0)
            {
                return m_soulsItems;
            }
            List<string> tmpStringList = new List<string>();
            // Splits column 6 on '$' into one string per material, e.g. a cell "1001~5$1002~3"
            // gives "1001~5" and "1002~3".
            TransStrToStringList(tmpStringList, list[6], '$');
            foreach (string element in tmpStringList)
            {
                var tmpItemList = new List<uint>();
                // Each material becomes its own uint list, so the example yields
                // [[1001,5],[1002,3]]; the inner length follows the cell, not a fixed pair size.
                TransStrToUintList(tmpItemList, element, '~');
                m_soulsItems.Add(tmpItemList);
            }
            return m_soulsItems;
        }
    }
    public uint soulsNextLevelId
    {
        get { return GetUInt32(ref m_soulsNextLevelId, list[7]); }
    }
    /// <summary>
    /// 攻击加示
    /// </summary>
    public uint soulsAttack
    {
        get { return GetUInt32(ref m_soulsAttack, list[8]); }
    }
    /// <summary>
    /// 神兽技能格式为SkillID$SkillID2
    /// </summary>
    public List<uint> soulsSkill
    {
        // The field is handed to the helper as the target list with column 9 and the '$'
        // separator, and whatever the helper returns is passed back unchanged.
        get { return TransStrToUintList(m_soulsSkill, list[9], '$'); }
    }
    /// <summary>
    /// 神兽属性 格式：属性1～属性值1$属性2~属性值2*属性1~属性值1$属性2~属性值2*属性1~属性值1$属性2~属性值2
    /// 第一个品质属性类型*如果有品质数值加$
    /// </summary>
    public List<List<List<uint>>> soulsProperty
    {
        get
        {
            // Same already-parsed test as soulsItems: an empty result leaves the list empty and
            // parsing repeats on the next read.
            if (m_soulsProperty.Count != 0)
            {
                return m_soulsProperty;
            }
            List<string> tmpStringList = new List<string>();
            // Outer split on '*', then '$', then '~': "1~10$2~20*3~30" becomes
            // [[[1,10],[2,20]],[[3,30]]], one outer entry per '*' group in cell order.
            TransStrToStringList(tmpStringList, list[10], '*');
            foreach (string element in tmpStringList)
            {
                List<string> tmpTmpStringList = new List<string>();
                List<List<uint>> tmpItemList = new List<List<uint>>();
                TransStrToStringList(tmpTmpStringList, element, '$');
                foreach (string tmpelement in tmpTmpStringList)
                {
                    List<uint> tmpItem = new List<uint>();
                    TransStrToUintList(tmpItem, tmpelement, '~');
                    tmpItemList.Add(tmpItem);
                }
                m_soulsProperty.Add(tmpItemList);
            }
            return m_soulsProperty;
        }
    }

    public float mountsFightTime
    {
        // Column 11, stored in m_soulsFightTime; column 12 follows for the CD time.
        get { return GetSingle(ref m_soulsFightTime, list[11]); }
    }

    public float soulsCDTime
    {
        get { return GetSingle(ref m_soulsCDTime, list[12]); }
    }
    /// <summary>
    /// 神兽BuffId，和战斗中神兽的Buff相对应，做完Buff配置后，这里配置。
    /// </summary>
    public List<uint> BuffList
    {
        // Column 13 split on '$' into buff ids through the same target-list helper as soulsSkill.
        get { return TransStrToUintList(m_buffList, list[13], '$'); }
    }
    public string soulsIconPath
    {
        // Columns 14 and 15 hold the icon and model paths as plain strings.
        get { return GetString(ref m_soulsIconPath, list[14]); }
    }

    public string soulsModelPath
    {
        get { return GetString(ref m_soulsModelPath, list[15]); }
    }
    public uint soulsEffect
    {
        // Column 17; column 16 lies between the model path and this id and is not read by this
        // class.
        get { return GetUInt32(ref m_soulsEffect, list[17]); }
    }

    public uint soulsNormalID
    {
        // Column 18.
        get { return GetUInt32(ref m_soulsNormalID, list[18]); }
    }

    public Color soulsNameColor
    {
        get
        {
            // Raw name-colour value from column 3, not the quality index from column 4.
            int quality = GetSoulNameColor();

            // Maps the value onto HeroDefine.eHeroQulityDefine: EHQD_zhuanshi gives full red plus
            // blue (1,0,1), EHQD_Orange gives (1,0.5,0), and any value not listed falls back to
            // white like EHQD_write.
            switch (quality)
            {
                case (int)HeroDefine.eHeroQulityDefine.EHQD_write:
                    return Color.white;
                case (int)HeroDefine.eHeroQulityDefine.EHQD_green:
                    return Color.green;
                case (int)HeroDefine.eHeroQulityDefine.EHQD_blue:
                    return Color.blue;
                case (int)HeroDefine.eHeroQulityDefine.EHQD_zhuanshi:
                    return new Color(1.0f, 0, 1.0f, 1);
                case (int)HeroDefine.eHeroQulityDefine.EHQD_Orange:
                    return new Color(1.0f, 0.5f, 0, 1);
                default:
                    return Color.white;
            }
        }
    }

    public uint TotalExp
    {
        // Columns 20 and 22; column 21 is skipped.
        get { return GetUInt32(ref m_totalExp, list[20]); }
    }

    public uint GrowthRetention
    {
        get { return GetUInt32(ref m_growthRetention, list[22]); }
    }
    #endregion

    #region public method
    /// <summary>
    /// Private although placed in the public region; soulsNameColor is its only caller here.
    /// </summary>
    private int GetSoulNameColor()
    {
        return GetInt32(ref m_soulsNameColor, list[3]);
    }
    #region override GetNPC
    /// <summary>
    /// 获取精灵的名字
    /// </summary>
    /// <returns>精灵的名字</returns>
    public override string GetNpcName()
    {
        // Returns empty rather than soulsName, so code going through the base NPC interface sees
        // no name for this row.
        return string.Empty;
    }

    /// <summary>
    /// 获取精灵的种类
    /// </summary>
    /// <returns>精灵的种类</returns>
    public override eNpcSortType GetSort()
    {
        // The only override here with a non-empty answer: rows of this table sort as
        // eNpcSortType.Pet.
        return eNpcSortType.Pet;
    }

    /// <summary>
    /// 获取精灵的血量
    /// </summary>
    /// <returns>精灵的血量</returns>
    public override List<float> GetHp()
    {
        // Each stat override builds a new empty list per call, so a caller that adds to the result
        // does not affect later calls.
        return new List<float>();
    }

    /// <summary>
    /// 获取精灵的攻击
    /// </summary>
    /// <returns>精灵的攻击</returns>
    public override List<float> GetAttack()
    {
        return new List<float>();
    }

    /// <summary>
    /// 获取精灵的防御
    /// </summary>
    /// <returns>精灵的防御</returns>
    public override List<float> GetDefence()
    {
        return new List<float>();
    }

    /// <summary>
    /// 获取精灵的命中率
    /// </summary>
    /// <returns>精灵的命中率</returns>
    public override List<float> GetHitRate()
    {
        return new List<float>();
    }
    /// <summary>
    /// 获取精灵的躲闪率
    /// </summary>
    /// <returns>精灵的躲闪率</returns>
    public override List<float> GetDodge()
    {
        return new List<float>();
    }

    /// <summary>
    /// 获取精灵的暴率
    /// </summary>
    /// <returns>精灵的暴击率</returns>
    public override List<float> GetBingo()
    {
        return new List<float>();
    }


    /// <summary>
    /// 获取精灵的动画移动速度
    /// </summary>
    /// <returns>精灵的动画移动速度</returns>
    public override List<float> GetAniMoveSpeed()
    {
        return new List<float>();
    }


    /// <summary>
    /// 获取精灵的移动速度
    /// </summary>
    /// <returns>精灵的移动速度</returns>
    public override float GetMoveSpeed()
    {
        // The zero speeds, zero ids and false flags that follow likewise leave these settings
        // unset for this row.
        return 0;
    }

    /// <summary>
    /// 获取精灵最大移动速度
    /// </summary>
    /// <returns>精灵的最大移动速度</returns>
    public override float GetMaxMoveSpeed()
    {
        return 0;
    }

    /// <summary>
    /// 获取是否能被击倒
    /// </summary>
    /// <returns>bool</returns>
    public override bool IsHitDown()
    {
        return false;
    }

    /// <summary>
    /// 获取精灵能否被击飞
    /// </summary>
    /// <returns>bool</returns>
    public override bool IsBeatFly()
    {
        return false;
    }

    /// <summary>
    /// 获取精灵能否晕眩
    /// </summary>
    /// <returns>bool</returns>
    public override bool IsStun()
    {
        return false;
    }

    /// <summary>
    /// 获取精灵能否减速
    /// </summary>
    /// <returns>bool</returns>
    public override bool IsSlow()
    {
        return false;
    }
    /// <summary>
    /// 获取精灵的头像
    /// </summary>
    /// <returns>精灵的头像的url</returns>
    public override string GetIcon()
    {
        return string.Empty;
    }

    /// <summary>
    /// 获取精灵的出生ID
    /// </summary>
    /// <returns>出生ID</returns>
    public override uint GetBirthActID()
    {
        return 0;
    }

    /// <summary>
    /// 获取精灵的死亡ID
    /// </summary>
    /// <returns>死亡ID</returns>
    public override uint GetDeadActID()
    {
        return 0;
    }

    /// <summary>
    /// 获取精灵被攻击时的语音ID
    /// </summary>
    /// <returns>被攻击时的语音ID</returns>
    public override uint GetBehitSoundID()
    {
        return 0u;
    }

    /// <summary>
    /// 获取描述
    /// </summary>
    public override string GetDescribe()
    {
        return string.Empty;
    }
    #endregion
    #endregion

    /// <summary>
    /// 获取魔法攻击
    /// </summary>
    public override List<float> GetMagicAttack()
    {
        throw new NotImplementedException();
    }
    /// <summary>
    /// 获取魔法防御力
    /// </summary>
    public override List<float> GetMagicDefence()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// 获取韧性
    /// </summary>
    /// <returns>韧性</returns>
    public override List<float> GetTenaticy()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// 获取力量
    /// </summary>
    /// <returns>力量</returns>
    public override List<float> GetSTR()
    {
        throw new NotImplementedException();
    }
    #region
    /// <summary>
    /// 获取智力
    /// </summary>
    /// <returns>智力</returns>
    public override List<float> GetIntel()
    {

        throw new NotImplementedException();

    }



    /// <summary>
    /// 获取体力量
    /// </summary>
    /// <returns>The physique.</returns>
    public override List<float> GetPhysique()
    {

        throw new NotImplementedException();

    }


    /// <summary>
    /// 获取精神
    /// </summary>
    /// <returns>精神</returns>
    public override List<float> GetSpirit()
    {

        throw new NotImplementedException();

    }

    #endregion

}
