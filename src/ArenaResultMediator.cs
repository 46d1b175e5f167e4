/*
 * Drives the end-of-battle result panel for arena and plunder fights, from a pre-fight countdown
 * through a win or loss banner to leaving the battle scene. Open caches the singletons, fills in
 * both fighters' icons and names through Init, and shows the start state. Update then ticks a
 * three-step countdown, starts the slide-in and fade-out intro, and hides the intro once its
 * alpha, scale and position tweens have all reported finishing. ShowArenaResult or
 * ShowPlunderResult later picks the result state, which pops a banner and, when its scale tween
 * ends, starts a five-second timer. Either that timer expiring or a full-screen tap after the
 * banner has finished calls Close, which resets flags and tweens and loads the next scene;
 * AddEvent must run before all of this, since every method uses the references it caches.
 */
using UnityEngine;
using System;
using XLua;

/// <summary>
/// 类名：竞技场结果面板
/// 模块描述：竞技场结果界面
/// </summary>
[Hotfix(HotfixFlag.Stateless),LuaCallCSharp]
public class ArenaResultMediator : BaseMediator
{
    /// <summary>
    /// The value kept in showType decides whether a full-screen tap may close the panel: Start
    /// ignores taps, while the four result values allow it once the banner animation has finished.
    /// Success, NormalSuccess and RankUp all show the same victory group in SetObjActive.
    /// </summary>
    enum eShowType
    {
        /// <summary>
        /// 开始
        /// </summary>
        Start,

        /// <summary>
        /// 失败
        /// </summary>
        Faild,

        /// <summary>
        /// 成功
        /// </summary>
        Success,

        /// <summary>
        /// 胜利但无变化
        /// </summary>
        NormalSuccess,

        /// <summary>
        /// 排名上升
        /// </summary>
        RankUp
    }

    /// <summary>
    /// 排名上升向量
    /// </summary>
    private Vector3[] m_rankUpVecs = new Vector3[] {new Vector3(-1.5f,-168.36f,0f),
                                                new Vector3(-15.5f,-168.36f,0f),
                                                new Vector3(-30.2f,-168.36f,0f),
                                                new Vector3(-45.2f,-168.36f,0f),
                                                new Vector3(-60f,-168.36f,0f),
    };

    /// <summary>
    /// 当前排名向量
    /// </summary>
    private Vector3[] m_currentRankVecs = new Vector3[] {new Vector3(41.2f,0f,0f),
                                                new Vector3(30.15f,0f,0f),
                                                new Vector3(19.39f,0f,0f),
                                                new Vector3(6.2f,0f,0f),
                                                new Vector3(-4.6f,0f,0f),
    };

    /// <summary>
    /// 历史排名向量
    /// </summary>
    private Vector3[] m_HistroyRankVecs = new Vector3[] {new Vector3(96.1f,0f,0f),
                                                new Vector3(90.6f,0f,0f),
                                                new Vector3(77.3f,0f,0f),
                                                new Vector3(67.3f,0f,0f),
                                                new Vector3(48.4f,0f,0f),
    };

    /// <summary>
    /// 移动动画持续时间
    /// </summary>
    private float moveTime = 0.5f;

    /// <summary>
    /// 透明动画持续时间
    /// </summary>
    private float alphaTime = 1f;

    /// <summary>
    /// 倒计时秒数
    /// </summary>
    private int time = 3;

    /// <summary>
    /// 展示类型
    /// </summary>
    private eShowType showType;

    /// <summary>
    /// 是否领取历史奖励
    /// </summary>
    public bool isGetAward = false;

    /// <summary>
    /// 当前排名
    /// </summary>
    private uint curRank = 0;

    /// <summary>
    /// 之前排名
    /// </summary>
    private uint beforeRank = 0;

    /// <summary>
    /// 奖励数量
    /// </summary>
    private uint awardNum = 0;

    /// <summary>
    /// 排名变化
    /// </summary>
    private uint rankUp = 0;

    /// <summary>
    /// 竞技场管理
    /// </summary>
    private ArenaManager arenaManager;

    /// <summary>
    /// 游戏结束效果完成
    /// </summary>
    private bool m_bGameOverFinish = false;

    /// <summary>
    /// 开始动画播放完成
    /// </summary>
    public bool m_bAnimFinished = false;

    /// <summary>
    /// 失败对象
    /// </summary>
	private GameObject m_failObj = null;

    /// <summary>
    /// 胜利对象
    /// </summary>
	private GameObject m_sucObj = null;

    /// <summary>
    /// 开始对象
    /// </summary>
    private GameObject m_startObj = null;
    
    /// <summary>
    /// 历史奖励活跃
    /// </summary>
    private GameObject m_historyObj = null;

    /// <summary>
    /// 第几名增加长按钮
    /// </summary>
    private GameObject m_rankUpObj = null;

    /// <summary>
    /// 全屏按钮
    /// </summary>
    private CButton m_btnFullScreen = null;

    /// <summary>
    /// 当前显示排名
    /// </summary>
    private CSprite[] m_sprCurrentRanks;

    /// <summary>
    /// 显示当前排名组件
    /// </summary>
    private UIGrid m_currentGrid;

    /// <summary>
    /// 第几名增加长提示
    /// </summary>
    private CLabel m_labRankUpTip;

    /// <summary>
    /// 历史排名图标
    /// </summary>
    private CSprite[] m_sprHistoryRanks = null;

    /// <summary>
    /// 显示历史排名组件
    /// </summary>
    private UIGrid m_historyGrid;

    /// <summary>
    /// 显示奖励数值
    /// </summary>
    private CLabel m_labAwardNum;

    /// <summary>
    /// 加杯是否完成
    /// </summary>
    private bool m_bCupMoveFinish = false;

    /// <summary>
    /// 加杯图标
    /// </summary>
    private CSprite m_sprCup;

    /// <summary>
    /// 排名信息
    /// </summary>
    private GameObject m_rankinfoObj;

    /// <summary>
    /// 变大是否完成
    /// </summary>
    private bool m_bRankUpScaleFinish = false;

    /// <summary>
    /// 排名动画
    /// </summary>
    private GameObject m_rankObj;

    /// <summary>
    /// 排名上升信息
    /// </summary>
    private GameObject m_rankupinfoObj;

    /// <summary>
    /// 第几名状态
    /// </summary>
    private CSprite[] m_sprCurRanks;

    /// <summary>
    /// 第几名状态组件
    /// </summary>
    private UIGrid m_curRankUpGrid;

    /// <summary>
    /// 第几名排名提示
    /// </summary>
    private CLabel m_labRankAdd;

    /// <summary>
    /// 玩家头像
    /// </summary>
    private CSprite m_sprSelfIcon;

    /// <summary>
    /// 对手头像
    /// </summary>
    private CSprite m_sprEnemyIcon;

    /// <summary>
    /// 自己名称
    /// </summary>
    private CLabel m_labSelfName;

    /// <summary>
    /// 对手名称
    /// </summary>
    private CLabel m_labEnemyName;

    /// <summary>
    /// 自己血量
    /// </summary>
    private CProgressBar m_avatarHp;

    /// <summary>
    /// 对手血量
    /// </summary>
    private CProgressBar m_enemyHp;

    /// <summary>
    /// 准备图标
    /// </summary>
    private CSprite m_sprStart = null;

    /// <summary>
    /// 剑
    /// </summary>
    private CSprite m_sprSword = null;

    /// <summary>
    /// 位移控制器
    /// </summary>
    private UITweenControl<TweenPosition> m_positionContorl = null;

    /// <summary>
    /// 透明控制器
    /// </summary>
    private UITweenControl<TweenAlpha> m_alphaContorl = null;

    /// <summary>
    /// 缩放控制器
    /// </summary>
    private UITweenControl<TweenScale> m_scaleContorl = null;

    /// <summary>
    /// 回调id
    /// </summary>
    private uint m_callbackIndex = 0;

    /// <summary>
    /// 主角
    /// </summary>
    private CPlayer m_cplayer;

    /// <summary>
    /// 缩放开始
    /// </summary>
    private bool m_bstartScale = false;

    /// <summary>
    /// 透明开始
    /// </summary>
    private bool m_bstartAlpha = false;

    /// <summary>
    /// 开始分步
    /// </summary>
    private bool m_bstartCount = false;

    /// <summary>
    /// 翅膀
    /// </summary>
    private CSprite m_sprChiBang = null;

    /// <summary>
    /// 将碑
    /// </summary>
    private CSprite m_sprJiangBei = null;

    /// <summary>
    /// 自己头像对象
    /// </summary>
    private Avatar pAvatar;

    /// <summary>
    /// 对手头像对象
    /// </summary>
    private EnemyAvatar pEnemyAvatar;

    /// <summary>
    /// 胜利（或失败）文字
    /// </summary>
    private CSprite m_spriRankUp = null;

    /// <summary>
    /// 胜利（或失败）翅膀
    /// </summary>
    private CSprite m_sprChiBang2 = null;

    /// <summary>
    /// 胜利倒计时
    /// </summary>
    private CLabel m_labVictoryTimer = null;

    /// <summary>
    /// 失败倒计时
    /// </summary>
    private CLabel m_labFailedTimer = null;

    /// <summary>
    /// 计时器
    /// </summary>
    private Timer m_timer = null;

    /// <summary>
    /// 显示时间
    /// </summary>
    private CSprite m_sprTime;

    /// <summary>
    /// 记录时间
    /// </summary>
    private float m_time = 0f;

    /// <summary>
    /// 粒子特效
    /// </summary>
    private uint particleID = 0;

    /// <summary>
    /// UI粒子加载脚本
    /// </summary>
    private CUIEffectLoading effectLoad = null;

    protected override void AddEvent()
    {
        base.AddEvent();
        // Group objects are found by path under the panel root, and each one is switched on or off
        // as a whole by SetObjActive.
        m_failObj = panel.ElementObj.transform.FindChild("center/faild").gameObject;
        m_sucObj = panel.ElementObj.transform.FindChild("center/victory").gameObject;
        m_historyObj = panel.ElementObj.transform.FindChild("center/historyaward").gameObject;
        m_startObj = panel.ElementObj.transform.FindChild("center/startanimation").gameObject;
        m_rankUpObj = panel.ElementObj.transform.FindChild("center/rankadd").gameObject;
        m_btnFullScreen = panel.GetElementBase("(Button)resultbg") as CButton;
        // Every tap on the full-screen button goes to OnFullScreenClick, which decides from
        // showType and m_bGameOverFinish whether to close.
        m_btnFullScreen.SetFullScreenButton();
        m_btnFullScreen.SetClickDelegate(OnFullScreenClick);
        m_sprStart = panel.GetElementBase("(Sprite)start") as CSprite;
        m_sprSword = panel.GetElementBase("(Sprite)jian") as CSprite;
        m_sprChiBang = panel.GetElementBase("(Sprite)chibang1") as CSprite;
        m_sprJiangBei = panel.GetElementBase("(Sprite)jianbei") as CSprite;
        m_labSelfName = panel.GetElementBase("(Label)name") as CLabel;
        m_labEnemyName = panel.GetElementBase("(Label)enemyname") as CLabel;
        m_avatarHp = panel.GetElementBase("(ProgressBar)avatarblood") as CProgressBar;
        m_enemyHp = panel.GetElementBase("(ProgressBar)enemyblood") as CProgressBar;
        m_sprSelfIcon = panel.GetElementBase("(Sprite)selfheadicon") as CSprite;
        m_sprEnemyIcon = panel.GetElementBase("(Sprite)enemyheadicon") as CSprite;
        m_spriRankUp = panel.GetElementBase("(Sprite)victory") as CSprite;
        m_sprChiBang2 = panel.GetElementBase("(Sprite)wingright") as CSprite;
        m_labVictoryTimer = panel.GetElementBase("(Label)victory") as CLabel;
        m_labFailedTimer = panel.GetElementBase("(Label)failedtimer") as CLabel;
        m_sprTime = panel.GetElementBase("(Sprite)time") as CSprite;
        // The countdown sprite starts on the third digit image, matching time = 3, so the first
        // tick in Update changes it to combo_2.
        m_sprTime.SetSprite("combo_3");
        m_sprTime.SetActive(true);

        // Each rank row has six digit slots, and a rank's decimal digits fill them from slot 0
        // onward, so ranks of up to six digits can be laid out.
        m_sprCurrentRanks = new CSprite[6];
        m_sprHistoryRanks = new CSprite[6];
        m_sprCurRanks = new CSprite[6];

        for (int i = 0; i < 6; i++)
        {
            m_sprCurrentRanks[i] = panel.GetElementBase("(Sprite)rank_" + i) as CSprite;
            m_sprHistoryRanks[i] = panel.GetElementBase("(Sprite)historyrank_" + i) as CSprite;
            m_sprCurRanks[i] = panel.GetElementBase("(Sprite)rankup_" + i) as CSprite;
            // The UIGrid is taken from slot 0's parent; CalcHistoryResult and CalcRankUpState
            // reposition that grid after switching digits on or off.
            if (i == 0)
            {
                m_currentGrid = m_sprCurrentRanks[i].ElementObj.transform.parent.GetComponent<UIGrid>();
                m_historyGrid = m_sprHistoryRanks[i].ElementObj.transform.parent.GetComponent<UIGrid>();
                m_curRankUpGrid = m_sprCurRanks[i].ElementObj.transform.parent.GetComponent<UIGrid>();
            }
        }

        m_labRankUpTip = panel.GetElementBase("(Label)rank") as CLabel;
        m_labAwardNum = panel.GetElementBase("(Label)number") as CLabel;
        m_labRankAdd = panel.GetElementBase("(Label)rankadd") as CLabel;

        m_sprCup = panel.GetElementBase("(Sprite)jianbei") as CSprite;

        // These children sit under the history and rank-up groups, so those groups must be found
        // first.
        m_rankinfoObj = m_historyObj.transform.FindChild("rankinfo").gameObject;
        m_rankObj = m_rankUpObj.transform.FindChild("rankanimtion").gameObject;
        m_rankupinfoObj = m_rankUpObj.transform.FindChild("rankinfo").gameObject;

        // The three tween controllers are shared by the intro and the result banner; the code
        // calls RemoveEventDelegate before each reuse, so a finish callback from one sequence
        // stays out of the next.
        m_positionContorl = panel.GetTweenPosition();
        m_alphaContorl = panel.GetTweenAlpha();
        m_scaleContorl = panel.GetTweenScale();
    }

    /// <summary>
    /// 全屏按钮
    /// </summary>
    /// <param name="source"></param>
    private void OnFullScreenClick(CButton source = null)
    {
        // Only result states can close, and only after onGameOverFinished has set
        // m_bGameOverFinish, so earlier taps and any tap during Start do nothing. Close is passed
        // null because a non-null source makes Close return without closing.
        switch (showType)
        {
            case eShowType.Faild:
            case eShowType.Success:
            case eShowType.NormalSuccess:
            case eShowType.RankUp:
                if (m_bGameOverFinish)
                {
                    Close(null);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // The player's own icon and name come from the home avatar info of the CPlayer singleton.
        m_cplayer = SingletonObject<CPlayer>.GetInst();
        Common.SetPlayerIcon(m_cplayer.GetHomeAvatarInfo().uiPlayerJob, m_sprSelfIcon);
        // The enemy's data source depends on the battle type: plunder takes the job from
        // ArenaManager and the name from ConvoyManager, while arena takes both from
        // ArenaReadyMediator's enemy data. Any other type leaves the enemy icon and name as they
        // were.
        if (CBattleSceneLoading.GetInst().BattleType == eBattleType.Plunder)
        {
            Common.SetPlayerIcon(ArenaManager.GetInst().arenaAvatarInfo.uiJob, m_sprEnemyIcon);
            m_labEnemyName.Text = Common.SetPlayerName(ConvoyManager.GetInst().enemyAvatarInfo.szPlayerName);
        }
        else if (CBattleSceneLoading.GetInst().BattleType == eBattleType.Arena)
        {
            Common.SetPlayerIcon(SingletonObject<ArenaReadyMediator>.GetInst().enemyInfoData.uiJob, m_sprEnemyIcon);
            m_labEnemyName.Text = Common.SetPlayerName(SingletonObject<ArenaReadyMediator>.GetInst().enemyInfoData.uiName);
        }
        m_labSelfName.Text = Common.SetPlayerName(m_cplayer.GetHomeAvatarInfo().szPlayerName);
        // Restarts the countdown: the sprite goes back to combo_3, the first tick is due one
        // second from now, and m_bstartCount is cleared so the intro cannot start early.
        m_sprTime.SetSprite("combo_3");
        m_time = TimerEx.CurTime + 1;
        m_bstartCount = false;
    }

    /// <summary>
    /// 设置自己血量前的显示
    /// </summary>
    /// <param name="curselfHp"></param>
    /// <param name="maxselfHp"></param>
    public void SetHPValue(int curselfHp, int maxselfHp)
    {
        // Multiplying by 1.0f before dividing makes this a float division, so 750 of 1000 gives
        // 0.75 rather than integer 0. The bar is only set if AddEvent found it.
        float value = curselfHp * 1.0f / maxselfHp * 1.0f;

        if (m_avatarHp != null)
        {
            m_avatarHp.SetValue(value);
        }
    }

    /// <summary>
    /// 设置敌人血量前的显示
    /// </summary>
    /// <param name="curenemyHp"></param>
    /// <param name="maxenemyHp"></param>
    public void SetEnemyHpValue(int curenemyHp, int maxenemyHp)
    {
        // Same ratio as SetHPValue, applied to the enemy's bar.
        float value = curenemyHp * 1.0f / maxenemyHp * 1.0f;

        if (m_enemyHp != null)
        {
            m_enemyHp.SetValue(value);
        }
    }

    public override void Open()
    {
        base.Open();
        pAvatar = Avatar.GetInst();
        pEnemyAvatar = EnemyAvatar.GetInst();
        Init();
        // arenaManager is first assigned here, which is why ShowArenaResult opens the panel before
        // reading it.
        arenaManager = ArenaManager.GetInst();
        // Every opening begins in the Start state, with the countdown armed by Init.
        SetObjActive(eShowType.Start);
    }

    public override void Close(CButton source = null)
    {
        // Only calls with no button source close the panel; both callers in this class,
        // OnFullScreenClick and the timer in Update, pass none.
        if (source != null)
        {
            return;
        }
        base.Close(source);
        // Clearing m_timer stops the auto-close check in Update. ReSetAnimation returns the start
        // and sword sprites to the pose PlayTweenAnim begins from, so the next intro starts the
        // same way.
        m_timer = null;
        ReSetAnimation();
        // The flags go back to false so the next opening waits for fresh animation callbacks and
        // blocks taps until its own banner has finished.
        m_bAnimFinished = false;
        m_bCupMoveFinish = false;
        m_bRankUpScaleFinish = false;
        m_bGameOverFinish = false;
        // Detaches any finish callbacks still attached from this run, so none of them fires after
        // the panel is closed.
        m_positionContorl.RemoveEventDelegate();
        m_scaleContorl.RemoveEventDelegate();
        m_alphaContorl.RemoveEventDelegate();
        // After the battle scene is released, the next scene is chosen by battle type: arena
        // battles go through CArenaUILoading, supply convoys through CConvoyLoading, and
        // everything else through CHomeLoading.
        SingletonObject<BattleScene>.GetInst().Release();
        if (CBattleSceneLoading.GetInst().BattleType == eBattleType.Arena)
        {
            CArenaUILoading.GetInst().EnterScene(10010005, true);
        }
        else if (ConvoyManager.GetInst().CurrentType == Protocol.EnumConvoyType.EnumConvoyType_supplies)
        {
            CConvoyLoading.GetInst().EnterScene(10010015, true);
        }
        else
        {
            CHomeLoading.GetInst().EnterScene(10010000, true);
        }
        // Releases the panel's own particle loader and any particles held by the four effect
        // sprites.
        ReleaceParticle(eObjectDestroyType.Memory);
        m_sprChiBang.ReleaceParticle(eObjectDestroyType.Memory);
        m_sprJiangBei.ReleaceParticle(eObjectDestroyType.Memory);
        m_spriRankUp.ReleaceParticle(eObjectDestroyType.Memory);
        m_sprChiBang2.ReleaceParticle(eObjectDestroyType.Memory);
        
    }

    /// <summary>
    /// 设置对象显示状态
    /// </summary>
    /// <param name="type"></param>
    private void SetObjActive(eShowType type)
    {
        // showType is stored first so OnFullScreenClick sees the new state even before the banner
        // tween ends.
        showType = type;
        switch (type)
        {
            case eShowType.Start:
                {
                    // Start hides every result group and the full-screen button, so nothing can be
                    // tapped closed during the countdown and intro; the timer labels stay hidden
                    // until onGameOverFinished.
                    m_failObj.SetActive(false);
                    m_sucObj.SetActive(false);
                    m_historyObj.SetActive(false);
                    m_startObj.SetActive(true);
                    m_sprTime.SetActive(true);
                    m_rankUpObj.SetActive(false);
                    m_btnFullScreen.SetActive(false);
                    m_labVictoryTimer.SetActive(false);
                    m_labFailedTimer.SetActive(false);
                }
                break;
            case eShowType.Success:
            case eShowType.NormalSuccess:
            case eShowType.RankUp:
                {
                    // All NPCs are paused while the result shows; onAlphaFinished is the only
                    // place in this class that unpauses them.
                    SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);
                    m_failObj.SetActive(false);
                    m_sucObj.SetActive(true);
                    m_historyObj.SetActive(false);
                    m_startObj.SetActive(false);
                    m_rankUpObj.SetActive(false);
                    m_btnFullScreen.SetActive(true);
                    
                    // Loads the victory particle under the victory group; see CreateParticle for
                    // when an existing loader blocks this.
                    CreateParticle(10001501, m_sucObj);
                    
                    // The banner scales from zero to 0.8 over 0.3 seconds, and its finish callback
                    // onGameOverFinished allows closing and starts the auto-close timer.
                    m_scaleContorl.RemoveEventDelegate();
                    //胜利提示
                    m_scaleContorl.Begin(m_sucObj, Vector3.zero, new Vector3(0.8f, 0.8f, 0.8f), 0.3f, 0f, AnimationCurveTool.CurveBaseType.AddCurve,
                        UITweener.Method.Linear, UITweener.Style.Once, 0);
                    m_scaleContorl.SetFinishCallBack(onGameOverFinished, true);
                }
                break;
            case eShowType.Faild:
                {
                    // Same sequence as the win branch, but with the fail group and the fail
                    // particle.
                    SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);
                    m_failObj.SetActive(true);
                    CreateParticle(10001502, m_failObj);
                    m_sucObj.SetActive(false);
                    m_historyObj.SetActive(false);
                    m_startObj.SetActive(false);
                    m_rankUpObj.SetActive(false);
                    m_btnFullScreen.SetActive(true);
                    m_scaleContorl.RemoveEventDelegate();
                    //失败提示
                    m_scaleContorl.Begin(m_failObj, Vector3.zero, new Vector3(0.8f, 0.8f, 0.8f), 0.3f, 0f, AnimationCurveTool.CurveBaseType.AddCurve,
                        UITweener.Method.Linear, UITweener.Style.Once, 0);
                    m_scaleContorl.SetFinishCallBack(onGameOverFinished, true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// UI粒子加载
    /// </summary>
    /// <param name="id"></param>
    /// <param name="parent"></param>
    public void CreateParticle(uint id, GameObject parent)
    {
        // An id of 0 is still stored in particleID, but nothing is loaded.
        particleID = id;

        if (particleID == 0)
        {
            return;
        }

        // Only one loader exists at a time. A new one is built with the given id and parent. An
        // existing loader that is loading or loaded is left alone, so a different id passed now is
        // not shown until ReleaceParticle clears it. Otherwise LoadUIEffect runs again on the
        // existing loader, which keeps the id and parent it was built with.
        if (effectLoad == null)
        {
            effectLoad = new CUIEffectLoading(particleID, parent);
            effectLoad.LoadUIEffect();
        }
        else
        {
            if (effectLoad.EffectStage == CUIEffectLoading.EffectType.LoadIng || effectLoad.EffectStage == CUIEffectLoading.EffectType.LoadComplete)
            {
                return;
            }
            else
            {
                effectLoad.LoadUIEffect();
            }
        }
    }

    /// <summary>
    /// UI粒子释放
    /// </summary>
    /// <param name="destroyType"></param>
    public void ReleaceParticle(eObjectDestroyType destroyType = eObjectDestroyType.Memory)
    {
        if (effectLoad != null)
        {
            // A loader already in the UnLoad stage is returned from without being set to null, so
            // a later CreateParticle reuses it.
            if (effectLoad.EffectStage == CUIEffectLoading.EffectType.UnLoad)
            {
                return;
            }

            effectLoad.Release(destroyType);
            effectLoad = null;
        }
    }

    /// <summary>
    /// 创建粒子回调
    /// </summary>
    /// <param name="args"></param>
    void onCreatCallBack(params object[] args)
    {
        // args[0] is taken as the sprite whose effect was just created; anything that is not a
        // CSprite is ignored.
        CSprite mSprite = args[0] as CSprite;

        if (mSprite != null)
        {
            // The render queue component is added if the effect object lacks one, so the settings
            // below always have a target.
            UIEffectRendererQueueManage manage = mSprite.EffectObj.EffectObj.GetComponent<UIEffectRendererQueueManage>();

            if (manage == null)
            {
                manage = mSprite.EffectObj.EffectObj.AddComponent<UIEffectRendererQueueManage>();
            }

            // Each known sprite gets its own local offset and render queue. Higher Unity render
            // queues draw later, so the m_spriRankUp effect at 3100 draws after the wing and cup
            // effects at 3004 to 3014. Any other sprite only has the component enabled.
            if (mSprite == m_sprChiBang)
            {
                mSprite.EffectObj.EffectObj.transform.localPosition = new Vector3(0, -206.3f, 0);
                manage.RendererQueue = 3005;
            }
            else if (mSprite == m_sprJiangBei)
            {
                mSprite.EffectObj.EffectObj.transform.localPosition = new Vector3(0, -160.71f, 0);
                manage.RendererQueue = 3014;
            }
            else if (mSprite == m_sprChiBang2)
            {
                mSprite.EffectObj.EffectObj.transform.localPosition = new Vector3(0, -209.3f, 0);
                manage.RendererQueue = 3004;
            }
            else if (mSprite == m_spriRankUp)
            {
                mSprite.EffectObj.EffectObj.transform.localPosition = new Vector3(0, -110f, 0);
                manage.RendererQueue = 3100;
            }

            manage.enabled = true;
        }
    }

    /// <summary>
    /// 动画完毕回调
    /// </summary>
    private void onGameOverFinished()
    {
        // Marks the banner as finished so a tap may close the panel, shows both countdown labels,
        // and starts a five-second timer that Update reads every frame.
        m_bGameOverFinish = true;
        m_labVictoryTimer.SetActive(true);
        m_labFailedTimer.SetActive(true);
        m_timer = new Timer();
        m_timer.SetTimer(5f);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    private void PlayTweenAnim()
    {
        // Runs at most once per opening, because m_bAnimFinished stays true after the intro until
        // Close clears it. The sword slides in from x = 1000 and the start sprite from x = -1000
        // to the centre over moveTime (0.5 s).
        if (!m_bAnimFinished && m_positionContorl != null)
        {
            m_positionContorl.RemoveEventDelegate();
            m_positionContorl.Begin(m_sprSword.ElementObj, new Vector3(1000, 0, 0), Vector3.zero, 
                moveTime, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0);
            m_positionContorl.Begin(m_sprStart.ElementObj, new Vector3(-1000, 0, 0), 
                Vector3.zero, moveTime, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0);
            

            // The next step is scheduled by a 1.0-second callback rather than by the move tween's
            // finish, so the sprites rest at the centre for about half a second after the
            // 0.5-second slide. The index is kept so onMoveFinished can remove the callback.
            m_callbackIndex = UnityCallBackManager.GetInst().AddCallBack(1.0f, onMoveFinished);
        }
    }

    /// <summary>
    /// 移动完成回调
    /// </summary>
    /// <param name="args"></param>
    private void onMoveFinished(params object[] args)
    {
        // Removes the scheduled callback by its stored index before starting the exit tweens.
        m_positionContorl.RemoveEventDelegate();
        UnityCallBackManager.GetInst().RemoveCallBack(m_callbackIndex);

        if (m_alphaContorl != null)
        {
            m_alphaContorl.RemoveEventDelegate();
            // Three sets of tweens run over alphaTime: both sprites fade from alpha 1 to 0, grow
            // from scale 1 to 3, and move apart (the sword to x = 500, the start sprite to x =
            // -500). Each set's finish callback raises one flag, and Update hides the intro group
            // only when all three are raised.
            m_alphaContorl.Begin(m_sprStart.ElementObj, new Color(1f, 1f, 1f, 1f),
                new Color(1f, 1f, 1f, 0f), alphaTime, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0);
            m_alphaContorl.Begin(m_sprSword.ElementObj, new Color(1f, 1f, 1f, 1f),
                new Color(1f, 1f, 1f, 0f), alphaTime, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0);
            m_alphaContorl.SetFinishCallBack(onAlphaFinished, true);

            m_scaleContorl.RemoveEventDelegate();
            m_scaleContorl.Begin(m_sprStart.ElementObj, Vector3.one, new Vector3(3, 3, 3), 
                alphaTime, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0);
            m_scaleContorl.Begin(m_sprSword.ElementObj, Vector3.one, new Vector3(3, 3, 3),
                alphaTime, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0);
            m_scaleContorl.SetFinishCallBack(onScaleFinished, true);

            m_positionContorl.RemoveEventDelegate();
            m_positionContorl.Begin(m_sprSword.ElementObj, Vector3.zero, new Vector3(500, 0, 0),
                alphaTime, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0);
            m_positionContorl.Begin(m_sprStart.ElementObj, Vector3.zero, new Vector3(-500, 0, 0), 
                alphaTime, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0);
            m_positionContorl.SetFinishCallBack(onPositionFinished, true);
            
        }
    }

    /// <summary>
    /// 位移动画完成回调
    /// </summary>
    private void onPositionFinished()
    {
        // Read together with the scale and alpha flags in Update.
        m_bstartAlpha = true;
    }

    /// <summary>
    /// 缩放动画完成回调
    /// </summary>
    private void onScaleFinished()
    {
        // Read together with the position and alpha flags in Update.
        m_bstartScale = true;
    }

    /// <summary>
    /// 重置动画
    /// </summary>
    private void ReSetAnimation()
    {
        // These poses match the start values used by PlayTweenAnim: start sprite at x = -1000,
        // sword at x = 1000, both opaque and at scale 1.
        m_sprStart.ElementObj.transform.localPosition = new Vector3(-1000, 0, 0);
        m_sprStart.SetAlpha(1f);
        m_sprSword.ElementObj.transform.localPosition = new Vector3(1000, 0, 0);
        m_sprSword.SetAlpha(1f);
        m_sprStart.ElementObj.transform.localScale = Vector3.one;
        m_sprSword.ElementObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 透明动画播放完成
    /// </summary>
    private void onAlphaFinished()
    {
        // Marks the intro as done, which also keeps PlayTweenAnim from running again until Close;
        // it resumes the NPCs and detaches the alpha callback.
        m_bAnimFinished = true;
        SingletonObject<BattleScene>.GetInst().PauseAllNpc(false);
        m_alphaContorl.RemoveEventDelegate();
}

    public override void Update()
    {
        base.Update();
        // m_time holds when the next tick is due, and 0 means the countdown is stopped. Trace:
        // Init shows combo_3; the first tick sets time to 2 and shows combo_2, the second shows
        // combo_1, and the third reaches 0, which hides the sprite, stops ticking, resets time to
        // 3 for the next opening and raises m_bstartCount.
        if (TimerEx.CurTime > m_time && m_time != 0)
        {
            time--;
            m_time = TimerEx.CurTime + 1;

            if (time == 0)
            {
                m_sprTime.SetActive(false);
                m_time = 0;
                time = 3;
                m_bstartCount = true;
            }
            else
            {
                m_sprTime.SetSprite("combo_" + time);
            }
        }

        // The flag is consumed in the same frame, so PlayTweenAnim is requested once per
        // countdown.
        if (m_bstartCount == true)
        {
            m_bstartCount = false;
            PlayTweenAnim();
        }

        // Hides the intro group once the fade, scale and move have all ended. The scale and
        // position flags are cleared for the next intro, while m_bAnimFinished stays true until
        // Close.
        if (m_bstartScale == true && m_bstartAlpha == true && m_bAnimFinished == true)
        {
            m_bstartScale = false;
            m_bstartAlpha = false;
            m_startObj.SetActive(false);
        }

        if (m_timer != null)
        {
            // The remaining time is rounded up, so 4.2 seconds left shows 5, followed by the text
            // from CGUITextLoader.
            m_labVictoryTimer.Text = Mathf.CeilToInt(m_timer.GetLeftTime()) + CGUITextLoader.GetText(9999062);
            m_labFailedTimer.Text = Mathf.CeilToInt(m_timer.GetLeftTime()) + CGUITextLoader.GetText(9999062);
            // On expiry, Close with no source closes the panel even if the player never tapped.
            if (m_timer.IsExpired() == true)
            {
                Close();
            }
        }
    }

    /// <summary>
    /// 掠夺结果
    /// </summary>
    public void ShowPlunderResult()
    {
        // challengeRst equal to 1 counts as a win and any other value as a loss. Plunder wins
        // always use NormalSuccess, so no rank rows are filled, and this method does not open the
        // panel itself.
        if (ArenaManager.GetInst().challengeRst == 1)
        {
            SetObjActive(eShowType.NormalSuccess);
        }
        else
        {
            SetObjActive(eShowType.Faild);
        }
    }

    /// <summary>
    /// 竞技场结果
    /// </summary>
    public void ShowArenaResult()
    {
        // Opening here also resets the panel to Start and restarts the countdown, and the result
        // state set below replaces Start straight away.
        if (isOpen == false)
        {
            Open();
        }
        // challengeRst equal to 0 is a loss, and any other value is treated as a win.
        if (arenaManager.challengeRst == 0)
        {
            SetObjActive(eShowType.Faild);
        }
        else
        {
            Debug.Log("before" + arenaManager.playerBeforeRank);
            Debug.Log("ranking" + arenaManager.playerRanking);
            // A lower number is a better rank, so before > current means the player moved up: 120
            // before and 85 now gives Success plus CalcHistoryResult. An equal or worse rank shows
            // NormalSuccess and leaves curRank and beforeRank unchanged.
            if (arenaManager.playerBeforeRank > arenaManager.playerRanking)
            {
                curRank = arenaManager.playerRanking;
                beforeRank = arenaManager.playerBeforeRank;
                SetObjActive(eShowType.Success);
                CalcHistoryResult();
            }
            else
            {
                SetObjActive(eShowType.NormalSuccess);
            }
        }
    }

    /// <summary>
    /// 计算历史排名
    /// </summary>
    private void CalcHistoryResult()
    {
        // Runs only while isGetAward is true on a win; the class never sets it true, only clears
        // it at the end, so the rows are filled once for each time it is raised.
        if (isGetAward == true && arenaManager.challengeRst == 1)
        {
            // The history row shows historyRank when it is non-zero and the current ranking
            // otherwise, replacing the beforeRank stored by ShowArenaResult.
            if (arenaManager.historyRank != 0)
            {
                beforeRank = arenaManager.historyRank;
            }
            else
            {
                beforeRank = arenaManager.playerRanking;
            }

            string currentNum = beforeRank.ToString();
            string currentNum1 = curRank.ToString();

            // All six slots in both rows are hidden first, so digits left over from a longer
            // earlier number cannot remain.
            for (int i = 0; i < 6; i++)
            {
                m_sprCurrentRanks[i].SetActive(false);
                m_sprHistoryRanks[i].SetActive(false);
            }

            // Digit i goes to slot i as "combo_" plus that character; 85 puts combo_8 in slot 0
            // and combo_5 in slot 1.
            for (int i = 0,length = currentNum.Length; i < length; i++)
            {
                m_sprHistoryRanks[i].SetActive(true);
                m_sprHistoryRanks[i].SetSprite("combo_" + currentNum[i]);
            }

            for (int j = 0, length = currentNum1.Length; j < length; j++)
            {
                m_sprCurrentRanks[j].SetActive(true);
                m_sprCurrentRanks[j].SetSprite("combo_" + currentNum1[j]);
            }
            // The grids are laid out again after the switching, and each row is then moved by its
            // digit count.
            m_currentGrid.Reposition();
            m_historyGrid.Reposition();

            SetRankPosition(currentNum1.Length, m_currentGrid.transform.gameObject, m_currentRankVecs);
            SetRankPosition(currentNum.Length, m_historyGrid.transform.gameObject, m_HistroyRankVecs);

            // This uint subtraction stays positive because ShowArenaResult only calls here when
            // playerBeforeRank > playerRanking. It uses playerBeforeRank, not the possibly
            // replaced beforeRank, so 120 to 85 gives 35, shown as "35)".
            rankUp = arenaManager.playerBeforeRank - curRank;
            m_labRankUpTip.Text = rankUp.ToString() + ")";
            awardNum = arenaManager.newAward;
            m_labAwardNum.Text = awardNum.ToString();
            isGetAward = false;
        }
    }

    /// <summary>
    /// 设置排名位置
    /// </summary>
    private void SetRankPosition(int lenght,GameObject obj, Vector3[] vecs)
    {
        // The table index is the digit count minus one, capped at the last entry: two digits use
        // index 1, and six digits use index 4 of the five-entry tables. A uint's ToString always
        // has at least one character, so these callers never produce index -1.
        obj.transform.localPosition = vecs[Mathf.Min(lenght, vecs.Length) - 1];
    }

    /// <summary>
    /// 计算第几名动画
    /// </summary>
    private void CalcRankUpState()
    {
        // Lays out the rank-up row the same way as CalcHistoryResult and shows the rankUp value it
        // computed; three digits place the row at m_rankUpVecs[2], (-30.2, -168.36, 0).
        string currentNum = curRank.ToString();

        for (int j = 0; j < 6; j++)
        {
            m_sprCurRanks[j].SetActive(false);
        }

        for (int j = 0, length = currentNum.Length; j < length; j++)
        {
            m_sprCurRanks[j].SetActive(true);
            m_sprCurRanks[j].SetSprite("combo_" + currentNum[j]);
        }

        m_curRankUpGrid.Reposition();

        SetRankPosition(currentNum.Length, m_curRankUpGrid.transform.gameObject, m_rankUpVecs);
        m_labRankAdd.Text = rankUp.ToString();
    }
}
