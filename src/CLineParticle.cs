using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A line effect (chain lightning): it stretches from its source to a target, reports the target
/// hit, then jumps on to the next target of its list, up to the list's count of jumps, and ends.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CLineParticle : CParticle
{
    private const float JumpTime = 0.2f;

    private Transform m_srcTrans;
    private Transform m_targetTrans;
    private stLineInfo m_lineInfo;
    private CParticleHitInfo m_hitInfo;
    private int m_jumps;
    private float m_fJumpLeft;

    public CLineParticle(uint uiParticleIndex, uint uiParticleType, Transform srcTrans, Transform targetTrans, stLineInfo lineInfo, CParticleHitInfo hitInfo, bool bIgnorePause, bool isSimulation)
        : base(uiParticleIndex, uiParticleType, isSimulation, bIgnorePause)
    {
        m_srcTrans = srcTrans;
        m_targetTrans = targetTrans;
        m_lineInfo = lineInfo;
        m_hitInfo = hitInfo;
    }

    protected override void LoadParticleCompleted(GameObject o, params object[] args)
    {
        base.LoadParticleCompleted(o, args);
        if (o == null || MyTrans == null)
        {
            return;
        }
        m_jumps = 0;
        if (!Stretch())
        {
            Destory();
            return;
        }
        SetActive(o, true);
        Report();
        m_fJumpLeft = JumpTime;
    }

    public override void Update()
    {
        base.Update();
        if (m_state != eParticleState.Update || MyTrans == null)
        {
            return;
        }
        m_fJumpLeft -= TimerEx.DeltaTime;
        if (m_fJumpLeft > 0f)
        {
            Stretch();
            return;
        }
        m_fJumpLeft = JumpTime;
        m_jumps++;
        List<Transform> next = m_lineInfo.targetlist;
        if (next == null || m_jumps > m_lineInfo.count || m_jumps > next.Count || next[m_jumps - 1] == null)
        {
            Destory();
            return;
        }
        m_srcTrans = m_targetTrans;
        m_targetTrans = next[m_jumps - 1];
        if (!Stretch())
        {
            Destory();
            return;
        }
        Report();
    }

    /// <summary>
    /// Lays the line from the source to the target: placed at the source, facing the target,
    /// as long as the gap.
    /// </summary>
    private bool Stretch()
    {
        if (m_srcTrans == null || m_targetTrans == null)
        {
            return false;
        }
        SetParticleSimulationSpace(false);
        MyTrans.position = m_srcTrans.position + Vector3.up * m_offsetPos.y;
        Vector3 end = m_targetTrans.position + Vector3.up * m_offsetPos.y;
        MyTrans.LookAt(end);
        Vector3 scale = MyTrans.localScale;
        MyTrans.localScale = new Vector3(scale.x, scale.y, Mathf.Max(0.01f, Vector3.Distance(MyTrans.position, end)));
        SetParticleSimulationSpace(true);
        return true;
    }

    private void Report()
    {
        uint uid;
        if (m_hitInfo != null && m_hitInfo.hitCallback != null && m_targetTrans != null && uint.TryParse(m_targetTrans.name, out uid))
        {
            m_hitInfo.hitCallback(m_uiParticleIndex, uid, m_hitInfo.skillLoaderKey, eChaseState.ChaseState);
        }
    }
}
