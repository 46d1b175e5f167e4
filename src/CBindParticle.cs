/*
 * Attaches a loaded effect to a named bone under a given parent object and resets its local
 * position, rotation and scale to identity. It can also remove other instances of the same effect
 * key bound to that parent. Placement happens only in the load callback, after the base class has
 * run.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CBindParticle : CParticle
{
    private GameObject m_Parent;
    private bool m_bPushCongener;

    public CBindParticle(uint uiParticleIndex, uint uiParticleType, GameObject pParent, bool bPushCongener, bool bIgnorePause)
        : base(uiParticleIndex, uiParticleType, bIgnorePause, false)
    {
        m_Parent = pParent;
        m_bPushCongener = bPushCongener;
    }

    protected override void LoadParticleCompleted(GameObject o, params object[] args)
    {
        base.LoadParticleCompleted(o, args);

        if (null == o)
        {
            return;
        }

        if (null != m_Parent && null != m_ParticleObj)
        {
            string bindPointName = m_pParticleInfo.GetBindPoint();
            MyTrans.parent = Common.GetBone(m_Parent.transform, bindPointName);

            SetParticleSimulationSpace(false);
            MyTrans.localPosition = new Vector3(0, 0, 0);
            MyTrans.localRotation = Quaternion.identity;
            MyTrans.localScale = Vector3.one;
            SetParticleSimulationSpace(true);
            SetActive(o, true);
        }

        // With push-congener set, the manager is asked to remove effects sharing this key on the
        // same parent, and this runs even when the parent is null.
        if (m_bPushCongener)
        {
            SingletonObject<CParticleManager>.GetInst().DestroySameBindEffect(this, m_pParticleInfo.GetKey(), m_Parent);
        }
    }

    public GameObject Parent
    {
        get { return m_Parent; }
    }
}
