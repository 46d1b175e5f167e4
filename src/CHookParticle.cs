/*
 * Attaches a loaded effect to a bind-point bone of the parent when one is given and resets its
 * local transform. It then initialises a CHook component on its child named hook, adding the
 * component when absent.
 */
using UnityEngine;


[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CHookParticle : CParticle
{
    private GameObject m_Parent;

    public CHookParticle(uint uiParticleIndex, uint uiParticleType, GameObject pParent)
        : base(uiParticleIndex,uiParticleType,false,false)
    {
        m_Parent = pParent;
    }

    protected override void LoadParticleCompleted(GameObject o, params object[] args)
    {
        base.LoadParticleCompleted(o, args);

        if (null == o)
        {
            return;
        }

        if (null != m_Parent)
        {
            string bindPointName = m_pParticleInfo.GetBindPoint();
            MyTrans.parent = Common.GetBone(m_Parent.transform, bindPointName);
        }

        // Unlike CBindParticle, this reset runs even when there is no parent.
        SetParticleSimulationSpace(false);
        MyTrans.localPosition = new Vector3(0, 0, 0);
        MyTrans.localRotation = Quaternion.identity;
        MyTrans.localScale = new Vector3(1, 1, 1);
        SetParticleSimulationSpace(true);
        SetActive(o, true);

        Transform hookTrans = Common.GetBone(MyTrans,"hook");
        if (null != hookTrans)
        {
            CHook hook = hookTrans.GetComponent<CHook>();
            if(null == hook)
            {
                hook = hookTrans.gameObject.AddComponent<CHook>();
            }
            hook.Init();
            m_fLastTime = -1.0F;
        }
        else
        {
            // A missing hook bone only logs an error, and the effect stays active.
            Debug.LogError(" error ! HookParticle id : " + m_pParticleInfo.GetKey() + " can not find [hook] transform !");
        }
    }

}
