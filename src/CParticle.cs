using UnityEngine;

/// <summary>
/// One effect (effect table row) in the effect manager. It waits its delay, loads its model,
/// lets the kind of effect place it (LoadParticleCompleted), lives its last time (0 or less:
/// until it is destroyed) and is then handed back to the manager for release.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CParticle
{
    protected uint m_uiParticleIndex;
    protected CParticleLoader m_pParticleInfo;
    protected eParticleState m_state = eParticleState.Wait;
    protected CObject m_ParticleObj;
    protected Vector3 m_offsetPos;
    protected float m_fLastTime;
    protected bool m_bSimulation;
    protected bool m_bIgnorePause;

    private Transform m_myTrans;
    private float m_fDelayLeft;
    private float m_fLiveTime;
    private bool m_bPause;

    /// <summary>
    /// bSimulation: the effect belongs to a simulated fight (it runs the same, but a model missing
    /// what the effect needs is no error). bIgnorePause: the effect keeps running while the game
    /// is paused.
    /// </summary>
    public CParticle(uint uiParticleIndex, uint uiParticleType, bool bSimulation, bool bIgnorePause)
    {
        m_uiParticleIndex = uiParticleIndex;
        m_bSimulation = bSimulation;
        m_bIgnorePause = bIgnorePause;
        m_pParticleInfo = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(uiParticleType);
        if (m_pParticleInfo != null)
        {
            m_offsetPos = m_pParticleInfo.GetOffset();
            m_fLastTime = m_pParticleInfo.GetLastTime();
            m_fDelayLeft = m_pParticleInfo.GetDelayTime();
        }
    }

    public Transform MyTrans
    {
        get { return m_myTrans; }
    }

    public eParticleState State
    {
        get { return m_state; }
    }

    public uint GetParticleIndex()
    {
        return m_uiParticleIndex;
    }

    public CParticleLoader GetParticleInfo()
    {
        return m_pParticleInfo;
    }

    public virtual void Update()
    {
        if (m_bPause || m_pParticleInfo == null)
        {
            return;
        }
        float dt = m_pParticleInfo.GetAffectedByTimeScale() ? TimerEx.DeltaTime : Timer.GetTimeForDateTime(TimerEx.DeltaTime);
        switch (m_state)
        {
            case eParticleState.Wait:
                m_fDelayLeft -= dt;
                if (m_fDelayLeft <= 0f)
                {
                    Load();
                }
                break;
            case eParticleState.Update:
                m_fLiveTime += dt;
                if (m_fLastTime > 0f && m_fLiveTime >= m_fLastTime)
                {
                    Destory();
                }
                break;
        }
    }

    private void Load()
    {
        m_state = eParticleState.Create;
        m_ParticleObj = new CObject(m_pParticleInfo.GetPath());
        m_ParticleObj.Layer = DEFINE.EFFECT_LAYER;
        m_ParticleObj.Name = m_pParticleInfo.GetKey().ToString();
        m_ParticleObj.CallBack = new ObjectCallback(this.LoadParticleCompleted);
        m_ParticleObj.IsMemoryFactory = true;
        m_ParticleObj.ObjectType = eObjectType.Particle;
        m_ParticleObj.LoadObject();
    }

    /// <summary>
    /// The model is in: the effect starts living, hidden until its kind has placed it.
    /// </summary>
    protected virtual void LoadParticleCompleted(GameObject o, params object[] args)
    {
        if (o == null)
        {
            Destory();
            return;
        }
        if (m_state == eParticleState.WaitToDelete)
        {
            // destroyed while loading
            o.SetActive(false);
            return;
        }
        m_myTrans = o.transform;
        Vector2 scale = m_pParticleInfo.GetScale();
        if (scale.x > 0f)
        {
            m_myTrans.localScale = new Vector3(scale.x, scale.y > 0f ? scale.y : scale.x, scale.x);
        }
        o.SetActive(false);
        m_fLiveTime = 0f;
        m_state = eParticleState.Update;
    }

    /// <summary>
    /// Shows or hides the effect; parts that start late start their wait again.
    /// </summary>
    protected void SetActive(GameObject o, bool active)
    {
        if (o == null)
        {
            return;
        }
        AnimationDelay[] delays = o.GetComponentsInChildren<AnimationDelay>();
        for (int i = 0; i < delays.Length; i++)
        {
            delays[i].ResetTime();
        }
        o.SetActive(active);
    }

    /// <summary>
    /// Stops (false) or resumes (true) emitting, so moving the effect draws no trail.
    /// </summary>
    protected void SetParticleSimulationSpace(bool bEmit)
    {
        if (m_myTrans == null)
        {
            return;
        }
        ParticleSystem[] systems = m_myTrans.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i].enableEmission = bEmit;
        }
    }

    /// <summary>
    /// Ends the effect: the manager releases it on its next update.
    /// </summary>
    public virtual void Destory()
    {
        m_state = eParticleState.WaitToDelete;
        SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_uiParticleIndex);
    }

    public void Pause(bool bPause)
    {
        if (m_bIgnorePause)
        {
            return;
        }
        m_bPause = bPause;
    }

    public virtual void Release(eObjectDestroyType type)
    {
        m_state = eParticleState.WaitToDelete;
        if (m_ParticleObj != null)
        {
            m_ParticleObj.DestroyGameObject(type);
            m_ParticleObj = null;
        }
        m_myTrans = null;
    }
}
