using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buffs on one battle unit (buff table rows). A buff lasts its last-time (0 or less: until it
/// is removed), stacks up to its splice number, may tick every period (heal or hurt by a share of
/// max HP, cast its skill), adds its attribute row to the unit's card and its flags (stun,
/// invincible, overlord, hidden, frost, speed change, damage absorb, life steal) to the unit.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CBuffManager
{
    public class CBuff
    {
        public uint m_uiBuffID;
        public CBuffLoader m_pBuffInfo;
        public CSkillupInfo m_pSkillupInfo;
        public int m_nStack = 1;
        public float m_fLeftTime = -1f;     // below 0: lasts until removed
        public float m_fPeriodLeft;
        public uint m_uiLastEffect;

        public bool IsPermanent
        {
            get { return m_fLeftTime < 0f; }
        }
    }

    private CBaseNpc m_owner;
    private List<CBuff> m_buffList = new List<CBuff>();
    private bool m_bPause;

    public CBuffManager(CBaseNpc owner)
    {
        m_owner = owner;
    }

    public CBuff FindBuff(int buffID)
    {
        for (int i = 0; i < m_buffList.Count; i++)
        {
            if (m_buffList[i].m_uiBuffID == (uint)buffID)
            {
                return m_buffList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A buff id missing from the buff table is kept as a plain mark with no effect, so code that
    /// marks a unit with a buff (and checks the mark with FindBuff) still works.
    /// </summary>
    public CBuff AddBuff(uint buffID, CSkillupInfo skillupInfo)
    {
        if (buffID == 0 || m_owner == null)
        {
            return null;
        }
        CBuffLoader info = SingletonObject<CStaticDownload<CBuffLoader>>.GetInst().GetStaticInfo(buffID);
        CBuff buff = FindBuff((int)buffID);
        if (buff != null)
        {
            int maxStack = info != null ? Mathf.Max(1, (int)info.GetSpliceNum()) : 1;
            if (buff.m_nStack < maxStack)
            {
                buff.m_nStack++;
            }
            buff.m_pSkillupInfo = skillupInfo ?? buff.m_pSkillupInfo;
            buff.m_fLeftTime = GetDuration(info, buff.m_pSkillupInfo);
            m_owner.OnBuffChanged();
            return buff;
        }

        buff = new CBuff();
        buff.m_uiBuffID = buffID;
        buff.m_pBuffInfo = info;
        buff.m_pSkillupInfo = skillupInfo;
        buff.m_fLeftTime = GetDuration(info, skillupInfo);
        m_buffList.Add(buff);

        if (info == null)
        {
            MyLog.LogWarning("CBuffManager.AddBuff: buff " + buffID + " is not in the buff table");
            return buff;
        }

        buff.m_fPeriodLeft = info.GetPeriod();
        GameObject bindObj = m_owner.GetEffectObject();
        if (bindObj != null)
        {
            if (info.GetTriggerEffect() != 0)
            {
                SingletonObject<CParticleManager>.GetInst().CreateBindEffect(info.GetTriggerEffect(), bindObj, true);
            }
            if (info.GetLastEffect() != 0)
            {
                buff.m_uiLastEffect = SingletonObject<CParticleManager>.GetInst().CreateBindEffect(info.GetLastEffect(), bindObj, true);
            }
        }
        if (info.GetAudioID() != 0)
        {
            m_owner.CreateSound(info.GetAudioID());
        }
        m_owner.OnBuffChanged();
        return buff;
    }

    public void DelBuff(uint buffID)
    {
        for (int i = m_buffList.Count - 1; i >= 0; i--)
        {
            if (m_buffList[i].m_uiBuffID == buffID)
            {
                RemoveAt(i);
                m_owner.OnBuffChanged();
                return;
            }
        }
    }

    public void ClearAllBuff()
    {
        if (m_buffList.Count == 0)
        {
            return;
        }
        for (int i = m_buffList.Count - 1; i >= 0; i--)
        {
            RemoveAt(i);
        }
        m_owner.OnBuffChanged();
    }

    public void Pause(bool bPause)
    {
        m_bPause = bPause;
    }

    public void Update()
    {
        if (m_bPause || m_buffList.Count == 0)
        {
            return;
        }
        float dt = TimerEx.DeltaTime;
        bool bChanged = false;
        for (int i = m_buffList.Count - 1; i >= 0; i--)
        {
            if (i >= m_buffList.Count)
            {
                continue;
            }
            CBuff buff = m_buffList[i];
            CBuffLoader info = buff.m_pBuffInfo;
            if (info != null && info.GetPeriod() > 0f)
            {
                buff.m_fPeriodLeft -= dt;
                if (buff.m_fPeriodLeft <= 0f)
                {
                    buff.m_fPeriodLeft += info.GetPeriod();
                    Tick(buff);
                    if (m_owner.IsDead())
                    {
                        return;
                    }
                }
            }
            if (!buff.IsPermanent)
            {
                buff.m_fLeftTime -= dt;
                if (buff.m_fLeftTime <= 0f && i < m_buffList.Count && m_buffList[i] == buff)
                {
                    RemoveAt(i);
                    bChanged = true;
                }
            }
        }
        if (bChanged)
        {
            m_owner.OnBuffChanged();
        }
    }

    #region state of all buffs

    public bool IsStun()
    {
        return Any(b => b.IsStun());
    }

    public bool IsInvincibility()
    {
        return Any(b => b.IsInvincibility());
    }

    public bool IsOverlord()
    {
        return Any(b => b.IsOverlord());
    }

    public bool IsHide()
    {
        return Any(b => b.IsHide());
    }

    public bool IsFrost()
    {
        return Any(b => b.IsFrost());
    }

    /// <summary>
    /// Sum of the speed changes (a share of the normal speed, e.g. -0.3 walks at 70 %).
    /// </summary>
    public float GetSpeedChange()
    {
        return Sum(b => b.GetChangeSpeed());
    }

    /// <summary>
    /// Share of incoming damage taken away, at most all of it.
    /// </summary>
    public float GetDamageAbsorb()
    {
        return Mathf.Clamp01(Sum(b => b.GetDamageAbsorb()));
    }

    public float GetLifeSteal()
    {
        return Sum(b => b.GetLifeStealblood());
    }

    /// <summary>
    /// Size change in percent of the normal size.
    /// </summary>
    public int GetSizeChange()
    {
        return (int)Sum(b => b.GetSizeChange());
    }

    /// <summary>
    /// Adds every buff's attribute row (once per stack) to the card; percentages count on the
    /// unit's own card.
    /// </summary>
    public void AddAttributes(ref stCharacterCard card, stCharacterCard origin)
    {
        for (int i = 0; i < m_buffList.Count; i++)
        {
            CBuffLoader info = m_buffList[i].m_pBuffInfo;
            if (info == null || info.GetAttrID() == 0)
            {
                continue;
            }
            CAttrLoader attr = SingletonObject<CStaticDownload<CAttrLoader>>.GetInst().GetStaticInfo(info.GetAttrID());
            float scale = m_buffList[i].m_nStack;
            if (m_buffList[i].m_pSkillupInfo != null && m_buffList[i].m_pSkillupInfo.skilluploader != null)
            {
                scale *= 1f + m_buffList[i].m_pSkillupInfo.GetAttrPromotion();
            }
            ApplyAttr(attr, scale, ref card, origin);
        }
    }

    /// <summary>
    /// An attribute row gives each stat as "flat" or "flat~per-ten-thousand of the own value".
    /// </summary>
    public static void ApplyAttr(CAttrLoader attr, float scale, ref stCharacterCard card, stCharacterCard origin)
    {
        if (attr == null)
        {
            return;
        }
        card.nMaxHp += (int)(Part(attr.GetMaxHpList(), origin.nMaxHp) * scale);
        card.nMaxMp += (int)(Part(attr.GetDanderList(), origin.nMaxMp) * scale);
        card.nAttack += (int)(Part(attr.GetAttackList(), origin.nAttack) * scale);
        card.nDefence += (int)(Part(attr.GetDefenceList(), origin.nDefence) * scale);
        card.nHitRate += (int)(Part(attr.GetHitRateList(), origin.nHitRate) * scale);
        card.nDodge += (int)(Part(attr.GetDodgeList(), origin.nDodge) * scale);
        card.nBingo += (int)(Part(attr.GetBingoList(), origin.nBingo) * scale);
        card.fHitRateAddition += Part(attr.GetHitRatePercentList(), 0f) / 10000f * scale;
        card.fDodgeAddition += Part(attr.GetDodgePercentList(), 0f) / 10000f * scale;
        card.fBingoAddition += Part(attr.GetBingoPercentList(), 0f) / 10000f * scale;
        card.fDamagePromote += Part(attr.GetDamageList(), 0f) / 10000f * scale;
    }

    public static float Part(List<int> values, float own)
    {
        if (values == null || values.Count == 0)
        {
            return 0f;
        }
        float v = values[0];
        if (values.Count > 1)
        {
            v += own * values[1] / 10000f;
        }
        return v;
    }

    #endregion

    // The buffs' values added up, each once per stack.
    private float Sum(System.Func<CBuffLoader, float> value)
    {
        float v = 0f;
        for (int i = 0; i < m_buffList.Count; i++)
        {
            if (m_buffList[i].m_pBuffInfo != null)
            {
                v += value(m_buffList[i].m_pBuffInfo) * m_buffList[i].m_nStack;
            }
        }
        return v;
    }

    private bool Any(System.Predicate<CBuffLoader> test)
    {
        for (int i = 0; i < m_buffList.Count; i++)
        {
            if (m_buffList[i].m_pBuffInfo != null && test(m_buffList[i].m_pBuffInfo))
            {
                return true;
            }
        }
        return false;
    }

    private static float GetDuration(CBuffLoader info, CSkillupInfo skillupInfo)
    {
        if (info == null || info.GetLastTime() <= 0f)
        {
            return -1f;
        }
        float time = info.GetLastTime();
        if (skillupInfo != null && skillupInfo.skilluploader != null)
        {
            // the upgrade's time promotion lengthens the buff by that many seconds
            time += skillupInfo.GetTimePromotion();
        }
        return time;
    }

    private void Tick(CBuff buff)
    {
        CBuffLoader info = buff.m_pBuffInfo;
        float share = info.GetDamageMakeHP();
        if (share != 0f)
        {
            float effect = 1f;
            if (buff.m_pSkillupInfo != null && buff.m_pSkillupInfo.skilluploader != null)
            {
                effect += buff.m_pSkillupInfo.GetEffectPromotion();
            }
            int hp = Mathf.RoundToInt(m_owner.GetMaxHp() * share * effect * buff.m_nStack);
            if (hp != 0)
            {
                m_owner.AddHp(hp, false);
            }
        }
        if (info.GetSkillID() != 0 && !m_owner.IsDead())
        {
            m_owner.CastSkillEffect(info.GetSkillID(), buff.m_pSkillupInfo);
        }
    }

    private void RemoveAt(int index)
    {
        CBuff buff = m_buffList[index];
        m_buffList.RemoveAt(index);
        if (buff.m_uiLastEffect != 0)
        {
            SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(buff.m_uiLastEffect);
            buff.m_uiLastEffect = 0;
        }
    }
}
