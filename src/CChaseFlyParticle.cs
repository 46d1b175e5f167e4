/*
 * A flying effect that either flies straight while reporting to the hit callback (check state) or
 * homes in on a target transform along a curved path (chase state). The ChaseState and
 * DestinationTrans setters choose the mode and the target. On each arrival within 0.5 units, the
 * callback receives the target's UID parsed from its name. UpdatePopUpInfo retargets the particle
 * from its current position, and CheckPopUp reports whether another bounce is allowed, destroying
 * the particle otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CChaseFlyParticle : CFlyParticle
{
    private Vector3 m_srcPosition;
    private Vector3 m_offsetDesposition;
    private Transform m_dstTrans;
    private eChaseState m_chaseState;
    private float m_HAngle;
    private float m_VAngle;
    private int m_countlimit;
    private int m_count;
    private float m_radius;
    private List<Transform> m_dstTransList = new List<Transform>();

    public CChaseFlyParticle(uint uiParticleIndex, uint uiParticleType, Transform scrTrans,
                                CParticleHitInfo hitInfo, bool isSimulation = false) :
                                base(uiParticleIndex, uiParticleType, scrTrans, false, hitInfo, isSimulation)
    {
        m_srcPosition = scrTrans.position;
        m_chaseState = eChaseState.CheckState;
        // The orbit list supplies the horizontal and vertical deviation angles, and the range args
        // supply the hit count limit and a radius.
        List<float> offsetAngel = m_pParticleInfo.GetFlyOrbitList();

        m_HAngle = offsetAngel[0];
        m_VAngle = offsetAngel[1];
        m_countlimit = (int)m_rangeArgs[0];
        m_radius = m_rangeArgs[1];
        m_count = 0;
    }

    public void UpdatePopUpInfo(Transform dstTrans)
    {
        // The count rises before the check, so with a limit of 3 the third call destroys the
        // particle instead of retargeting it.
        m_count++;
        if (null == dstTrans || m_count >= m_countlimit)
        {
            Destory();
            return;
        }
        // Resetting the start time restarts acceleration in TrueSpeed and the base class's
        // maximum-duration timer, and the current position becomes the new source for the approach
        // ratio.
        m_fStartFlyTime = TimerEx.CurTime;
        m_srcPosition = MyTrans.position;
        m_dstTrans = dstTrans;
    }

    public bool ContainNpc(Transform targetTrans)
    {
        for (int i = 0, max = m_dstTransList.Count; i < max; i++)
        {
            if (m_dstTransList[i].Equals(targetTrans))
                return true;
        }
        return false;
    }

    public bool CheckPopUp()
    {
        // A limit of zero or less never allows flight.
        bool bCanFly = (m_countlimit > 0 && m_count < m_countlimit);
        if (false == bCanFly)
        {
            Destory();
        }
        return bCanFly;
    }

    private bool CheckChaseRange()
    {
        return true;
    }

    public eChaseState ChaseState
    {
        get { return m_chaseState; }
        set 
        {
            m_chaseState = value;
            // Switching state also restarts the speed ramp and the duration timer.
            m_fStartFlyTime = TimerEx.CurTime;
        }
    }

    public Transform DestinationTrans
    {
        set
        {
            m_dstTrans = value;
            SkinnedMeshRenderer[] skinMeshRenderers = m_dstTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (skinMeshRenderers.Length > 0)
            {
                //u3d坐标0.0这个点在物体的中心，因此简单加上高度的一半来计算骨骼的位置。
                m_offsetDesposition = new Vector3(0, skinMeshRenderers[0].bounds.size.y / 2.0F, 0);
            }
            else
            {
                //没有骨骼的物体，默认坐标0的位置就是中心位置。
                m_offsetDesposition = Vector3.zero;
            }
        }
    }

    public override void Destory()
    {
        base.Destory();
        m_dstTransList.Clear();
    }

    public override void Update()
    {
        base.Update();
        if (m_state != eParticleState.Update)
        {
            return;
        }

        if (null == MyTrans)
        {
            Destory();
            return;
        }
        switch (m_chaseState)
        {
            case eChaseState.CheckState:
                //随机飞
                MyTrans.position += MyTrans.forward * TrueSpeed * TimerEx.DeltaTime;
                //一旦参数配置与实际场上怪物不符，有可能报错，故这里拆开写。
                if (null != m_hitResultInfo && null != m_hitResultInfo.hitCallback)
                {
                    m_hitResultInfo.hitCallback(this.m_uiParticleIndex, 0, m_hitResultInfo.skillLoaderKey, eChaseState.CheckState);
                }
                break;
            case eChaseState.ChaseState:
                //追踪
                if (null == m_dstTrans)
                {
                    Destory();
                    return;
                }
                float disToDst = Vector3.Distance(MyTrans.position, m_dstTrans.position + m_offsetDesposition);
                float disToSrc = Vector3.Distance(m_srcPosition, m_dstTrans.position + m_offsetDesposition);
                // This is the remaining distance divided by the source-to-target distance, capped
                // at 1, so the deviation shrinks as the particle nears the target.
                float ratio = Mathf.Min(1, disToDst / disToSrc);
                MyTrans.LookAt(m_dstTrans.position + m_offsetDesposition);
                float vDelta = ratio * m_VAngle;
                float hDelta = ratio * m_HAngle;

                // Example: ratio 0.5 with a vertical angle of -20 and a horizontal angle of 60
                // gives pitch 10 (clamped to 0..30) and yaw -30 (clamped to ±45), applied on top
                // of facing the target.
                MyTrans.rotation = MyTrans.rotation * Quaternion.Euler(Mathf.Clamp(-vDelta, 0, 30),
                                            Mathf.Clamp(-hDelta, -45, 45), 0);

                //方向已指向m_dstTrans，这里向不停的去修正追踪的方向，实现螺旋线。
                //向前飞行
                MyTrans.position += MyTrans.forward * TrueSpeed * TimerEx.DeltaTime;
                float endDis = Vector3.Distance(MyTrans.position, m_dstTrans.position + m_offsetDesposition);
                // Arrival means being within 0.5 units of the aimed point. An inactive target, or
                // a name that is not a uint UID, destroys the particle instead of reporting a hit.
                if (endDis <= 0.5f)
                {
                    if (null != m_hitResultInfo && null != m_hitResultInfo.hitCallback)
                    {
                        if (!m_dstTrans.gameObject.activeInHierarchy)
                        {
                            Destory();
                            return;
                        }

                        uint UID = 0;
                        if (!uint.TryParse(m_dstTrans.name, out UID))
                        {
                            Destory();
                            return;
                        }

                        m_hitResultInfo.hitCallback(this.m_uiParticleIndex, UID, m_hitResultInfo.skillLoaderKey, eChaseState.ChaseState);
                        // Hit targets are recorded so ContainNpc can report them. Nothing here
                        // changes the state or target, so what happens next depends on the
                        // callback.
                        m_dstTransList.Add(m_dstTrans);
                    }
                    else
                        Destory();
                }
                break;
        }

    }
}
