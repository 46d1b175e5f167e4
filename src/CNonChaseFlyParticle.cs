using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A missile that flies straight, toward the given point or ahead of the caster (by the row's
/// toward type). It reports each unit it passes within its chase radius once (with its UID) and
/// ends at the point, where an explosion effect may follow; a penetrating missile flies on through
/// the point to its full range.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CNonChaseFlyParticle : CFlyParticle
{
    private Vector3 m_dstPosition;
    private Vector3 m_startPosition;
    private float m_flyDistance;
    private List<uint> m_hitList = new List<uint>();

    public CNonChaseFlyParticle(uint uiParticleIndex, uint uiParticleType, Transform srcTrans, Vector3 dstPosition, CParticleHitInfo hitInfo, bool isSimulation = false)
        : base(uiParticleIndex, uiParticleType, srcTrans, false, hitInfo, isSimulation)
    {
        m_dstPosition = dstPosition;
    }

    protected override void LoadParticleCompleted(GameObject o, params object[] args)
    {
        base.LoadParticleCompleted(o, args);
        if (o == null || MyTrans == null)
        {
            return;
        }
        m_startPosition = MyTrans.position;
        Vector3 toward = m_dstPosition - m_startPosition;
        toward.y = 0f;
        if (m_pParticleInfo.GetTowardType() == eNonChaseToward.TowardTarget && toward.sqrMagnitude > 0.0001f)
        {
            MyTrans.forward = toward.normalized;
        }
        m_flyDistance = toward.magnitude;
        // a penetrating missile flies its full range (first fly arg) whatever the point
        if (m_pParticleInfo.GetParticleSort() == eParticleType.NonChase_Penetration && m_rangeArgs.Count > 0 && m_rangeArgs[0] > m_flyDistance)
        {
            m_flyDistance = m_rangeArgs[0];
        }
        if (m_pParticleInfo.GetTowardType() == eNonChaseToward.TowardForward && m_rangeArgs.Count > 0 && m_rangeArgs[0] > 0f)
        {
            m_flyDistance = m_rangeArgs[0];
        }
    }

    public override void Update()
    {
        base.Update();
        if (m_state != eParticleState.Update || MyTrans == null)
        {
            return;
        }
        MyTrans.position += MyTrans.forward * TrueSpeed * TimerEx.DeltaTime;
        ReportHits();
        if (m_state != eParticleState.Update)
        {
            return;
        }
        Vector3 flown = MyTrans.position - m_startPosition;
        flown.y = 0f;
        if (flown.magnitude >= m_flyDistance)
        {
            uint explosion = m_pParticleInfo.GetExlposionID();
            if (explosion != 0 && !m_bSimulation)
            {
                SingletonObject<CParticleManager>.GetInst().CreateGroundEffect(explosion, MyTrans.position, MyTrans.rotation.eulerAngles);
            }
            Destory();
        }
    }

    private void ReportHits()
    {
        if (m_hitResultInfo == null || m_hitResultInfo.hitCallback == null)
        {
            return;
        }
        float radius = m_pParticleInfo.GetChaseRadius() > 0f ? m_pParticleInfo.GetChaseRadius() : 1f;
        BattleScene scene = SingletonObject<BattleScene>.GetInst();
        List<CBaseNpc> npcs = new List<CBaseNpc>(scene.GetNpcDict().Values);
        for (int i = 0; i < npcs.Count; i++)
        {
            CBaseNpc npc = npcs[i];
            if (npc.IsDead() || npc.GetTransform() == null || m_hitList.Contains(npc.Index))
            {
                continue;
            }
            if (m_srcTrans != null && npc.GetTransform() == m_srcTrans)
            {
                continue;
            }
            if (Common.Get2DVecter3Length(npc.GetPosition(), MyTrans.position) <= radius + npc.CharacterRadius)
            {
                m_hitList.Add(npc.Index);
                m_hitResultInfo.hitCallback(m_uiParticleIndex, npc.Index, m_hitResultInfo.skillLoaderKey, eChaseState.ChaseState);
                // an exploding or plain missile stops at the first unit it reaches
                if (m_pParticleInfo.GetParticleSort() != eParticleType.NonChase_Penetration)
                {
                    m_flyDistance = 0f;
                    return;
                }
            }
        }
    }

    public override void Destory()
    {
        base.Destory();
        m_hitList.Clear();
    }
}
