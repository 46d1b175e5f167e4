/*
 * Drives a material fade on a monster's skinned renderer instead of showing a separate object. The
 * constructor swaps the monster onto a configured material with _Percent at 1, and StartPlay waits
 * the configured delay. PlayEffect then switches to the Update state, where Update lowers _Percent
 * toward 0 each frame. EffectEnd restores the monster's material and queues the particle for
 * destruction. Any missing piece sends it to SetLeave, which queues destruction and marks it
 * WaitToDelete.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CChangeMaterialParticle : CParticle
{
    private CBaseNpc m_pNpc;
    private Animation m_animation = new Animation();
    private SkinnedMeshRenderer m_smr;
    private Material m_material;
    private float m_animationTime;
    private float m_delayTime;
    private uint m_particleID;
    private float m_speed;
    private float m_curFloat;//为0时候 是最新状态

    public CChangeMaterialParticle(uint uiParticleIndex, uint uiParticleType, CBaseNpc pNpc)
        : base(uiParticleIndex, uiParticleType, false, false)
    {
        m_pNpc = pNpc;
        m_particleID = uiParticleType;
        CreateMaterial();
    }

    public override void Update()
    {
        if (m_pParticleInfo == null || m_pNpc == null)
        {
            SetLeave();
            return;
        }
        if (m_state == eParticleState.Update)
        {
            if (m_smr == null || m_material == null)
            {
                SetLeave();
                return;
            }

            // The speed from StartPlay makes _Percent reach 0 after the origin time. With a time
            // of 2 and a starting value of 1, speed is 0.5, so after one second the value is 0.5;
            // Clamp01 keeps it from going negative.
            m_curFloat -= TimerEx.DeltaTime * m_speed;
            m_curFloat = Mathf.Clamp01(m_curFloat);

            if (m_material.HasProperty("_Percent"))
            {
                m_material.SetFloat("_Percent", m_curFloat);
            }
        }
    }

    private void CreateMaterial()
    {
        m_smr = m_pNpc.SkinnedRenderer;

        if (m_smr == null)
        {
            SetLeave();
            return;
        }
        m_material = DynamicShader.GetMaterials(m_pParticleInfo.GetPath());

        if (m_material != null && m_material.HasProperty("_Percent"))
        {
            m_material.SetFloat("_Percent", 1);
            m_curFloat = 1;

            ((Monster)m_pNpc).ChangeToMaterial(m_material);

            // Reassigned to the renderer's material after the swap, so later _Percent writes act
            // on what the renderer draws.
            m_material = m_smr.material;
        }
        else
        {
            SetLeave();
            return;
        }
    }

    public void StartPlay()
    {
        if (m_material == null || m_state == eParticleState.WaitToDelete)
        {
            SetLeave();
            return;
        }
        m_animationTime = m_pParticleInfo.GetOriginTime();
        m_delayTime = m_pParticleInfo.GetDelayTime();
        if (m_material.HasProperty("_Percent"))
        {
            m_speed = m_curFloat / m_animationTime;
        }
        else
        {
            SetLeave();
            return;
        }
        // PlayEffect runs after the configured delay, and EffectEnd after a further origin time.
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(m_delayTime, PlayEffect, null);
    }

    private void PlayEffect(params object[] args)
    {
        m_state = eParticleState.Update;
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(m_animationTime, EffectEnd, null);
    }

    private void EffectEnd(params object[] args)
    {
        if (m_material != null && m_pNpc != null)
        {
            ((Monster)m_pNpc).RestoreChangeMaterialParticleMaterial();
        }
        SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_uiParticleIndex);
    }

    private void SetLeave()
    {
        SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_uiParticleIndex);
        m_state = eParticleState.WaitToDelete;
    }

}
