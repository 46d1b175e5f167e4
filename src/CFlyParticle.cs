/*
 * Base for launched effects. On load it places the effect at the source transform with the
 * configured yaw and offset, sets up a trigger box collider, and starts trails. It can also add a
 * frozen rigidbody whose trigger hits reach FlyCollision through CCollision. Speed grows linearly
 * from the start fly time, and Update destroys the effect once it has flown longer than the
 * maximum duration. Destory hides tagged flying parts and fades trails first, then finishes
 * destruction 0.3 seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 控制发射的特效飞行及碰撞
/// </summary>
public abstract class CFlyParticle : CParticle
{
    protected CSkillLoader m_pSkillInfo;
    protected bool m_bShow;
    protected Transform m_srcTrans;
    protected CParticleHitInfo m_hitResultInfo;
    protected float m_fFlySpeed;            // 飞行特效飞行速度
    protected float m_fAcceleratedSpeed;    // 飞行特效加速度
    protected float m_fStartFlyTime;    // 飞行特效开始飞行的时间
    private bool m_bRigidbody;
  
    protected TrailManange[] m_trails;
    /// <summary>
    /// 飞行特效最长时间（防止出现异常现象）
    /// </summary>
    protected float m_fMaxDuration = 10.0F;
    protected List<float> m_rangeArgs = new List<float>();

    public CFlyParticle(uint uiParticleIndex, uint uiParticleType, Transform srcTrans, bool bRigidBody, CParticleHitInfo hitResultInfo, bool isSimulation = false) :
                        
        base(uiParticleIndex, uiParticleType, isSimulation, false)
    {
        m_hitResultInfo = hitResultInfo;
        m_srcTrans = srcTrans;
        m_bRigidbody = bRigidBody;

        // The fly speed list holds the initial speed, then the acceleration.
        List<float> flySpeed = m_pParticleInfo.GetFlySpeed();
        m_rangeArgs = m_pParticleInfo.GetFlyArgs();
        m_fFlySpeed = flySpeed[0];
        m_fAcceleratedSpeed = flySpeed[1];
    }

    protected float TrueSpeed
    {
        get
        {
            // Example: speed 10 and acceleration 2, 1.5 seconds after the start, give a speed of
            // 13.
            float speed = m_fFlySpeed + m_fAcceleratedSpeed * (TimerEx.CurTime - m_fStartFlyTime);
            return speed;
        }
    }

    public override void Destory()
    {
        if (null == MyTrans)
        {
            return;
        }
        // Marking WaitToDelete first stops state-gated steering in subclasses such as
        // CChaseFlyParticle during the 0.3 second fade delay.
        m_state = eParticleState.WaitToDelete;

        Transform[] particleTrans = MyTrans.GetComponentsInChildren<Transform>();
        for (int i = 0, length = particleTrans.Length; i < length; ++i)
        {
            if (particleTrans[i].CompareTag("FlyingObject"))
            {
                particleTrans[i].gameObject.SetActive(false);
            }
        }

        if (null != m_trails)
        {
            for (int i = 0, length = m_trails.Length; i < length; i++)
            {
                m_trails[i].FadeOut();
            }
        }
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.3f, DelayDestory, new object[0]);
    }

    private void DelayDestory(params object[] args)
    {
        base.Destory();
    }

    protected override void LoadParticleCompleted(GameObject o, params object[] args)
    {
        base.LoadParticleCompleted(o, args);

        if (null == o)
        {
            return;
        }

        m_fStartFlyTime = TimerEx.CurTime;

        Transform ctrans = MyTrans;
        SetParticleSimulationSpace(false);
        ctrans.position = m_srcTrans.position;
        ctrans.forward = m_srcTrans.forward;

        ctrans.rotation = ctrans.rotation * Quaternion.Euler(new Vector3(0, m_pParticleInfo.GetOffsetAngel(), 0));
        //为追踪飞行元素压缩一下坐标系，避免挂接在角色身上，实现弧形轨迹时位置偏后。
        if (this is CChaseFlyParticle)
        {
            // The third range arg gates this clamp; below 180, the forward and side offsets are
            // capped at 0.3.
            if (m_rangeArgs[2] < 180)
            {
                m_offsetPos.x = Mathf.Min(m_offsetPos.x, 0.3f);
                m_offsetPos.z = Mathf.Min(m_offsetPos.z, 0.3f);
            }
        }
        // Offset x moves the effect forward, y moves it up, and z moves it left, since right is
        // negated.
        ctrans.position += ctrans.forward * m_offsetPos.x + ctrans.up * m_offsetPos.y + ctrans.right * -m_offsetPos.z;
        SetParticleSimulationSpace(true);

        SetActive(o, true);

        BoxCollider collider = o.GetComponentInChildren<BoxCollider>();
        if (null == collider)
        {
            if (!m_bSimulation)
            {
                MyLog.LogError("flyeffect " + m_pParticleInfo.GetKey() + " can't find boxcollider");
            }
            return;
        }

        collider.isTrigger = true;
        // Boxes shorter than 1 in local y become 2 tall, while x and z stay as authored.
        if (collider.size.y < 1)
            collider.size = new Vector3(collider.size.x, 2, collider.size.z);
        if (m_bRigidbody)
        {
            Rigidbody rigidbody = o.GetComponent<Rigidbody>();
            if (null == rigidbody)
            {
                rigidbody = o.AddComponent<Rigidbody>();
            }

            rigidbody.useGravity = false;
            rigidbody.isKinematic = false;
            // The rigidbody lets trigger events fire, while gravity off and FreezeAll keep physics
            // from moving it; movement comes from the transform.
            rigidbody.constraints = RigidbodyConstraints.FreezeAll; 


            Collider srcCollider = m_srcTrans.GetComponent<Collider>();
            // The source's own collider is excluded so the effect does not register its launcher.
            Common.IgnoreCollision(srcCollider, collider, true);

            CCollision cCollision = o.GetComponent<CCollision>();
            if (null == cCollision)
            {
                cCollision = o.AddComponent<CCollision>();
            }
            cCollision.enabled = true;
            cCollision.Callback = FlyCollision;
        }
        else
        {
            // Without a rigidbody the collider is turned off, so CCollision never fires and hits
            // must come from elsewhere, such as the hit callback in chase particles.
            collider.enabled = false;
        }
        m_trails = o.GetComponentsInChildren<TrailManange>(true);
        for (int i = 0, length = m_trails.Length; i < length;i++)
        {
            if (!m_trails[i].enabled)
            {
                m_trails[i].enabled = true;
            }
            // Trails with other start options are enabled but not started here.
            if (m_trails[i].StartOption == TrailManange.eStartOption.start_direct)
            {
                m_trails[i].StartTrail();
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if (TimerEx.CurTime - m_fStartFlyTime > m_fMaxDuration)
        {
            Destory();
            return;
        }
    }

    /// <summary>
    /// Empty by default; subclasses override it to react to hits relayed by CCollision.
    /// </summary>
    protected virtual void FlyCollision(Collider tagetCollider, Collider myCollider)
    {

    }

}
