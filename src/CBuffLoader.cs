/*
 * Reads a buff row through CBaseLoader helpers, with one getter per list entry from 1 to 22. Entry
 * 2 is never read. Each getter passes the backing field whose comment names it, and the five flags
 * come through GetBoolean.
 */
using System;
using XLua;
using UnityEngine;
[LuaCallCSharp, Hotfix]
public class CBuffLoader : CBaseLoader
{
    string         m_buffName;            // buff名字
    float          m_lastTime;            // buff持续时间
    float          m_period;              // buff参数周期
    Int16          m_spliceNum;           // buff堆叠数量
    uint           m_attrID;              // buff属性
    uint           m_skillID;             // 技能ID
    float          m_changeSpeed;         // 行进速度
    float          m_damageAbsorb;        // 伤害吸收
    float          m_damageMakeHP;           // 回血
    float          m_suckblood;           // 吸血
    bool           m_stun;                // 不能移动
    bool           m_invincibility;       // 无敌
    bool           m_overlord;            // 霸体
    bool           m_bHide;               // 隐身
    bool           m_bFrost;              // 霜冻，加Buff后动画停止，移除Buff动画继续播放
    Int32          m_sizeChange;          // 改变大小
    uint           m_triggerEffect;       // 加Buff特效
    uint           m_lastEffect;          // 持续特效
    uint           m_audioID;             // 音效
    string         m_iconPath;            // icon图标
    string         m_describe;            // buff描述

    public string GetBuffName()
    {
        return GetString(ref m_buffName, list[1]);
    }
    public float GetLastTime()
    {
        return GetSingle(ref m_lastTime, list[3]);
    }
    public float GetPeriod()
    {
        return GetSingle(ref m_period, list[4]);
    }
    /// <summary>
    /// The stack count is read as Int16, the only 16-bit value in this row. The size change in
    /// entry 17 is read as Int32.
    /// </summary>
    public Int16 GetSpliceNum()
    {
        return GetInt16(ref m_spliceNum, list[5]);
    }
    public uint GetAttrID()
    {
        return GetUInt32(ref m_attrID, list[6]);
    }
    public uint GetSkillID()
    {
        return GetUInt32(ref m_skillID, list[7]);
    }
    /// <summary>
    /// Speed change, damage absorb, healing and life steal are divided by 10000, so a stored 2500
    /// becomes 0.25. The other numeric getters return their values unscaled.
    /// </summary>
    public float GetChangeSpeed()
    {
        return GetSingle(ref m_changeSpeed, list[8]) / 10000;
    }
    public float GetDamageAbsorb()
    {
        return GetSingle(ref m_damageAbsorb, list[9]) / 10000;
    }
    public float GetDamageMakeHP()
    {
        return GetSingle(ref m_damageMakeHP, list[10]) / 10000;
    }
    public float GetLifeStealblood()
    {
        return GetSingle(ref m_suckblood, list[11]) / 10000;
    }
    public bool IsStun()
    {
        return GetBoolean(ref m_stun, list[12]);
    }
    public bool IsInvincibility()
    {
        return GetBoolean(ref m_invincibility, list[13]);
    }
    public bool IsOverlord()
    {
        return GetBoolean(ref m_overlord, list[14]);
    }
    public bool IsHide()
    {
        return GetBoolean(ref m_bHide, list[15]);
    }
    public bool IsFrost()
    {
        return GetBoolean(ref m_bFrost, list[16]);
    }
    /// <summary>
    /// Returns the stored integer as is, with no 10000 scaling, unlike the four ratio getters
    /// above.
    /// </summary>
    public int GetSizeChange()
    {
        return GetInt32(ref m_sizeChange, list[17]);
    }
    public uint GetTriggerEffect()
    {
        return GetUInt32(ref m_triggerEffect, list[18]);
    }
    public uint GetLastEffect()
    {
        return GetUInt32(ref m_lastEffect, list[19]);
    }
    public uint GetAudioID()
    {
        return GetUInt32(ref m_audioID, list[20]);
    }
    public string GetIconPath()
    {
        return GetString(ref m_iconPath, list[21]);
    }
    public string GetDescribe()
    {
        return GetString(ref m_describe, list[22]);
    }
}
