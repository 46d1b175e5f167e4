using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The brain of a battle unit in trusteeship. Its base AI row (monster AI table) says how far it
/// looks for enemies, whether it moves, turns, follows the waypoints of the map, uses skills by
/// itself (and how long it waits between them) and whether it only fights back (passive nature).
/// Each step it keeps or finds a target, picks the first usable skill (highest priority first)
/// that reaches the target, casts it, or else runs at the target. Extra AI rows add events on
/// conditions (HP share, born, enemy found, total damage, dead): cast a skill, add or remove a
/// buff, start a trigger, say something, flee.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CNpcAI
{
    private class CExtraEvent
    {
        public CExtraAILoader info;
        public eExtraEventState state = eExtraEventState.NotTriggered;
    }

    /// <summary>
    /// Guard radius of units without an AI row: players and partners look over the whole field.
    /// </summary>
    private const float PLAYER_GUARD_RADIUS = 60f;
    private const float DEFAULT_GUARD_RADIUS = 10f;
    private const int MAX_WAYPOINT = 19;

    private CBaseNpc m_owner;
    private CBaseAILoader m_baseAI;
    private List<CExtraEvent> m_extraList = new List<CExtraEvent>();
    private List<uint> m_skills = new List<uint>();
    private bool m_bProvoked;
    private float m_fNextSkillTime;
    private int m_waypointIndex;
    private bool m_bBorn;

    public CNpcAI(CBaseNpc owner)
    {
        m_owner = owner;
    }

    /// <summary>
    /// Index of the waypoint ("area_NN" trigger) the unit walks to next; 0 when it follows none.
    /// </summary>
    public int WaypointIndex
    {
        get { return m_waypointIndex; }
    }

    public float GuardRadius
    {
        get
        {
            if (m_baseAI != null && m_baseAI.GetGuideRadius() > 0f)
            {
                return m_baseAI.GetGuideRadius();
            }
            return m_owner is BaseBattlePlayer ? PLAYER_GUARD_RADIUS : DEFAULT_GUARD_RADIUS;
        }
    }

    /// <summary>
    /// Sets the AI: the base AI row, the extra AI rows, and the skills it may use. The skill map
    /// holds skill ids (with their upgrade info or null) and passive upgrades (skill-up ids with
    /// their info), which the unit wears.
    /// </summary>
    public void SetAI(uint baseAIID, List<uint> extraAI, Dictionary<uint, CSkillupInfo> skills)
    {
        m_baseAI = baseAIID != 0 ? SingletonObject<CStaticDownload<CBaseAILoader>>.GetInst().GetStaticInfo(baseAIID) : null;
        m_extraList.Clear();
        if (extraAI != null)
        {
            for (int i = 0; i < extraAI.Count; i++)
            {
                CExtraAILoader info = SingletonObject<CStaticDownload<CExtraAILoader>>.GetInst().GetStaticInfo(extraAI[i]);
                if (info != null)
                {
                    CExtraEvent e = new CExtraEvent();
                    e.info = info;
                    m_extraList.Add(e);
                }
            }
        }
        if (skills != null)
        {
            foreach (KeyValuePair<uint, CSkillupInfo> kvp in skills)
            {
                m_owner.AddSkill(kvp.Key, kvp.Value, 0);
            }
        }
        RefreshSkills();
        if (m_baseAI != null)
        {
            m_owner.CanMove = m_baseAI.IsCanMove();
            m_owner.CanTurn = m_baseAI.IscanTurn();
            if (m_baseAI.IsFollowWayPoint())
            {
                m_waypointIndex = 1;
            }
        }
        m_bProvoked = false;
        m_bBorn = false;
        m_fNextSkillTime = 0f;
    }

    /// <summary>
    /// The skills the unit knows, highest priority first.
    /// </summary>
    public void RefreshSkills()
    {
        m_skills.Clear();
        foreach (uint id in m_owner.GetSkillDict().Keys)
        {
            m_skills.Add(id);
        }
        m_skills.Sort((a, b) =>
        {
            CSkillLoader sa = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(a);
            CSkillLoader sb = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(b);
            int pa = sa != null ? sa.GetPriority() : 0;
            int pb = sb != null ? sb.GetPriority() : 0;
            return pb.CompareTo(pa);
        });
    }

    public void OnBeHit(CBaseNpc attacker, int damage)
    {
        m_bProvoked = true;
        if (attacker != null && m_owner.CurrTarget == null && m_owner.IsEnemy(attacker))
        {
            m_owner.CurrTarget = attacker;
        }
        CheckExtra(eExtraAICondition.Hp);
        CheckExtra(eExtraAICondition.TotalDamage);
    }

    public void OnDead()
    {
        CheckExtra(eExtraAICondition.Dead);
    }

    public void Update()
    {
        if (m_owner.IsDead() || m_owner.GetTransform() == null || m_owner.BattleScene == null)
        {
            return;
        }
        if (!m_bBorn)
        {
            m_bBorn = true;
            CheckExtra(eExtraAICondition.Born);
        }
        if (m_owner.IsStun() || m_owner.IsFrost() || m_owner.CheckNpcBehaviour() == eNpcBehaviour.None)
        {
            return;
        }

        if (m_waypointIndex > 0)
        {
            FollowWayPoint();
            return;
        }
        if (!m_owner.NotInAction())
        {
            return;
        }

        CBaseNpc target = m_owner.CurrTarget;
        if (target == null || target.IsDead() || !m_owner.IsEnemy(target))
        {
            target = FindTarget();
            m_owner.CurrTarget = target;
            if (target != null)
            {
                CheckExtra(eExtraAICondition.FindEnemy);
            }
        }
        if (target == null)
        {
            if (m_owner.IsMoving())
            {
                m_owner.StopMove();
            }
            return;
        }

        bool bAutoSkill = m_baseAI == null || m_baseAI.IsAutoUseSkill();
        if (bAutoSkill && TimerEx.CurTime >= m_fNextSkillTime)
        {
            for (int i = 0; i < m_skills.Count; i++)
            {
                if (TryUseSkill(m_skills[i], target))
                {
                    float interval = m_baseAI != null ? m_baseAI.SkillInterval() : 0f;
                    m_fNextSkillTime = TimerEx.CurTime + Mathf.Max(0f, interval);
                    return;
                }
            }
        }

        // nothing reaches: close in on the target
        if (m_owner.CanMove)
        {
            m_owner.SetDestPosition(target.GetPosition(), true);
        }
        else
        {
            m_owner.UpdateTurn(target.GetPosition() - m_owner.GetPosition(), true, false);
        }
    }

    private CBaseNpc FindTarget()
    {
        // a passive monster only fights whoever attacked it
        if (m_baseAI != null && m_baseAI.GetBehavior() == eMonsterNature.Passive && !m_bProvoked)
        {
            return null;
        }
        string tag = m_baseAI != null ? m_baseAI.DefaultTargetTag() : null;
        if (tag == "0")
        {
            tag = null;
        }
        CBaseNpc target = null;
        if (!string.IsNullOrEmpty(tag))
        {
            target = m_owner.BattleScene.GetNearestNpc(m_owner, eCheckNpcType.Emeny, GuardRadius, 360, false, true, tag);
        }
        if (target == null)
        {
            target = m_owner.BattleScene.GetNearestNpc(m_owner, eCheckNpcType.Emeny, GuardRadius, 360, false, true);
        }
        return target;
    }

    private bool TryUseSkill(uint skillID, CBaseNpc target)
    {
        CSkillLoader skill = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(skillID);
        if (skill == null || !m_owner.CanUseSkill(skill, false))
        {
            return false;
        }
        eNpcBehaviour behaviour = eNpcBehaviour.None;
        List<CBaseNpc> targets = m_owner.GetTargets(skillID, ref behaviour, eEffectRangeType.JudgeType);
        if (behaviour != eNpcBehaviour.Attack || !targets.Contains(target))
        {
            return false;
        }
        targets.Remove(target);
        targets.Insert(0, target);
        return m_owner.Command(eCommandType.UseSkill, new UseSkillCommandArg(skillID, targets)) == eCommandReply.YesSir;
    }

    private void FollowWayPoint()
    {
        if (m_waypointIndex > MAX_WAYPOINT)
        {
            m_waypointIndex = 0;
            m_owner.StopMove();
            return;
        }
        GameObject point = m_owner.BattleScene.FindTrigger("area_" + string.Format("{0:D2}", m_waypointIndex));
        if (point == null)
        {
            // the route ends at the first missing point
            m_waypointIndex = 0;
            m_owner.StopMove();
            return;
        }
        if (Common.Get2DVecter3Length(m_owner.GetPosition(), point.transform.position) <= 0.5f)
        {
            m_waypointIndex++;
            return;
        }
        if (m_owner.NotInAction())
        {
            m_owner.SetDestPosition(point.transform.position, false);
        }
    }

    /// <summary>
    /// Condition args: Hp — HP share in percent at or below which it fires; TotalDamage — damage
    /// taken; AppointSkillAttack — a skill id. Event args: a skill, buff or trigger id, a talk
    /// text id, or a distance to flee.
    /// </summary>
    private void CheckExtra(eExtraAICondition condition)
    {
        for (int i = 0; i < m_extraList.Count; i++)
        {
            CExtraEvent e = m_extraList[i];
            if ((eExtraAICondition)e.info.GetCondition() != condition)
            {
                continue;
            }
            if (e.state == eExtraEventState.Triggered && !e.info.IsRepeat())
            {
                continue;
            }
            float arg = MyConvert_Convert.ToSingle(e.info.GetArg());
            bool bMet = true;
            switch (condition)
            {
                case eExtraAICondition.Hp:
                    bMet = m_owner.GetMaxHp() > 0 && m_owner.GetHp() * 100f / m_owner.GetMaxHp() <= arg;
                    break;
                case eExtraAICondition.TotalDamage:
                    bMet = m_owner.GetMaxHp() - m_owner.GetHp() >= arg;
                    break;
            }
            if (!bMet)
            {
                continue;
            }
            e.state = eExtraEventState.Triggered;
            DoExtraEvent(e.info);
        }
    }

    private void DoExtraEvent(CExtraAILoader info)
    {
        string arg = info.GetEventArg();
        uint id = MyConvert_Convert.ToUInt32(arg);
        switch (info.GetEventType())
        {
            case eExtraAIEvent.UseSkill:
                m_owner.Command(eCommandType.UseSkill, new UseSkillCommandArg(id, null, true));
                break;
            case eExtraAIEvent.AddBuff:
                m_owner.AddBuff(id);
                break;
            case eExtraAIEvent.DelBuff:
                m_owner.DelBuff(id);
                break;
            case eExtraAIEvent.Trigger:
                SingletonObject<TriggerManager>.GetInst().ActiveTrigger(id);
                break;
            case eExtraAIEvent.Talk:
                {
                    string text = CGUITextLoader.GetText(id);
                    if (!string.IsNullOrEmpty(text) && !m_owner.BattleScene.IsSimulation)
                    {
                        SingletonObject<ChatBubbleMediator>.GetInst().AddChatBobble(text);
                    }
                }
                break;
            case eExtraAIEvent.Escape:
            case eExtraAIEvent.Scared:
                {
                    CBaseNpc target = m_owner.CurrTarget;
                    if (target != null && m_owner.CanMove)
                    {
                        Vector3 away = m_owner.GetPosition() - target.GetPosition();
                        away.y = 0f;
                        float distance = MyConvert_Convert.ToSingle(arg);
                        if (distance <= 0f)
                        {
                            distance = 5f;
                        }
                        if (away.sqrMagnitude > 0.0001f)
                        {
                            m_owner.SetDestPosition(m_owner.GetPosition() + away.normalized * distance, true);
                        }
                    }
                }
                break;
            default:
                MyLog.Log("extra AI event " + info.GetEventType() + " of " + info.GetKey() + " has no battle effect");
                break;
        }
    }
}
