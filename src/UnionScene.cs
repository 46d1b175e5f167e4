/*
 * Spawns one home NPC avatar once the scene model loads and plays actions on it between idle
 * spells. LoadSceneCompleted keeps the scene object and creates the avatar before the base
 * completion runs, and CreateHomeNpc arms a random 5 to 10 second timer. Each Update steps the
 * avatar's animator and, in the Union game state, starts Writing or UnionMoving when the timer has
 * expired and the avatar is idle; the finish callback returns it to Idle and rearms the timer.
 * Release frees the avatar before the base scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using XLua;

[LuaCallCSharp]
[Hotfix]
/// <summary>
/// 场景数据,是从地图信息中解析的.
/// 是各个单位所在的地图数据
/// </summary>
public class UnionScene : CBaseScene
{
    /// <summary>
    /// NPC模型加载器
    /// </summary>
    private CHomeNPCLoader m_homeNpcLoader;

    /// <summary>
    /// NPC
    /// </summary>
    private CHomeBaseNpc m_Npc;

    public HomeNpcAvatar homeNpcAvatar;
    /// <summary>
    /// 工会场景对象
    /// </summary>
    private GameObject sceneobj;
    private GameObject go_diyilie;
    private GameObject go_dierlie;
    private GameObject go_disanlie;
    private GameObject go_playerlie;

    protected GameObject m_myObj;
    protected uint m_myParticleIndex;
    protected List<GameObject> m_otherObjs = new List<GameObject>();
    protected List<uint> m_otherParticleIndexList = new List<uint>();

    /// <summary>
    /// 计时器
    /// </summary>
    private float m_animatorMinTime = 5.0f;
    /// <summary>
    /// Bounds in seconds for the random delay between actions; Random.Range with floats can return
    /// either bound.
    /// </summary>
    private float m_animatorMaxTime = 10.0f;

    #region 构造函数
    public override void Init(uint uiSceneID)
    {
        base.Init(uiSceneID);
    }
    #endregion

    protected override void LoadSceneCompleted(UnityEngine.GameObject o, params object[] args)
    {
        sceneobj = o;
        CreateHomeNpc();
        base.LoadSceneCompleted(o, args);
    }

    /// <summary>
    /// 创造 家园 NPC
    /// </summary>
    public void CreateHomeNpc()
    {
        m_homeNpcLoader = SingletonObject<CStaticDownload<CHomeNPCLoader>>.GetInst().GetStaticInfo(15000002);
        homeNpcAvatar = new HomeNpcAvatar(m_homeNpcLoader);
        homeNpcAvatar.InitAvatar(m_homeNpcLoader.GetKey(), new Vector3(2.461f, 0.018f, -2.414f), Vector3.one, new Vector3(0.0f, 313.7051f, 0.0f));

        InitTimeTick();
        
    }

    /// <summary>
    /// 初始化时间
    /// </summary>
    private void InitTimeTick()
    {
        float tick = UnityEngine.Random.Range(m_animatorMinTime, m_animatorMaxTime);//生成一个随机数
        homeNpcAvatar.animationTimer.SetTimer(tick);
    }

    /// <summary>
    /// 更新npc动画
    /// </summary>
    private void UpdateNpcAnimation()
    {
        // Each guard exits quietly, so the NPC only acts while the game is in the Union state and
        // its object exists and is active.
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() != eGameState.Union)
        {
            return;
        }

        if (homeNpcAvatar == null)
        {
            return;
        }

        if (homeNpcAvatar.npcAnimator == null)
        {
            return;
        }

        if (homeNpcAvatar.gameObject == null)
        {
            return;
        }

        if (!homeNpcAvatar.gameObject.activeSelf)
        {
            return;
        }

        if (homeNpcAvatar.animationTimer.IsExpired(true) && homeNpcAvatar.animationState == eActionState.Idle)
        {
            // Random.Range(0, 100) returns 0 to 99, so both actions are equally likely: 42 gives
            // Writing, 43 gives UnionMoving.
            if (UnityEngine.Random.Range(0, 100) % 2 == 0)
            {
                homeNpcAvatar.animationState = eActionState.Writing;
            }
            else
            {
                homeNpcAvatar.animationState = eActionState.UnionMoving;
            }

            string actionName = stStateData.GetActionName(homeNpcAvatar.animationState);
            // Carries the animator, the state to return to, the timer and the avatar to the
            // callback, in the order onPlayActionFinished unpacks them.
            object[] param = { homeNpcAvatar.npcAnimator, eActionState.Idle, homeNpcAvatar.animationTimer, homeNpcAvatar };
            homeNpcAvatar.npcAnimator.PlayAction(actionName, 1f, false, new PlayOnceFinised(onPlayActionFinished), param);
        }
    }

    /// <summary>
    /// 播放npc动作后的回调
    /// </summary>
    /// <param name="parms"></param>
    private void onPlayActionFinished(object[] parms)
    {
        CAnimator animator = (CAnimator)parms[0];
        // The boxed eActionState is unboxed through its underlying int before conversion.
        eActionState idleState = (eActionState)(int)parms[1];
        Timer timer = (Timer)parms[2];
        CHomeBaseNpc npc = (CHomeBaseNpc)parms[3];

        // If the avatar was deactivated meanwhile, its state is left as the action state and the
        // timer is not rearmed.
        if (npc.transform.gameObject.activeSelf == false)
        {
            return;
        }

        npc.animationState = eActionState.Idle;
        animator.PlayAction(stStateData.GetActionName(idleState), 1f, false);

        float tick = UnityEngine.Random.Range(m_animatorMinTime, m_animatorMaxTime);
        timer.SetTimer(tick);
    }

    /// <summary>
    /// Update调用的方法
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (homeNpcAvatar == null)
        {
            return;
        }

        if (homeNpcAvatar.npcAnimator == null)
        {
            return;
        }

        // The animator is stepped every frame before the action check.
        homeNpcAvatar.npcAnimator.Update();
        //npc动画
        UpdateNpcAnimation();
    }

    /// <summary>
    /// 离开场景
    /// </summary>
    public override void Release()
    {
        if (homeNpcAvatar != null)
        {
            homeNpcAvatar.Release();
        }
        base.Release();
    }
}
