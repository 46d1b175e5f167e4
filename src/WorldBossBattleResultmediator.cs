/*
 * Shows the result screen after a world boss fight. AddEvent caches the boss widgets, reward
 * labels and countdown component, and wires the continue button to Close. SetBossInfo opens the
 * panel on first use, fills the damage line, name, level, finder and HP, starts a boss preview,
 * and begins the same clamped countdown used by the list entry. Init fills the reward amounts from
 * WorldBossManager's battle info. Close then either leaves all battles or tears down the battle
 * scene and returns home, depending on the manager's battled flag.
 */
using System;
using UnityEngine;
/// <summary>
/// 世界Boss战斗结果界面
/// </summary>
public class WorldBossBattleResultMediator : BaseMediator
{
    private CLabel m_clBossLevelAndName;//boss等级与姓名
    private CLabel m_clFinderName;//发现者名字
    private CLabel m_clRemindTime;//提醒时间
    private CLabel m_clBossHp;//boss的血量
    private CLabel m_clWin;//胜利条件
    private CLabel m_clDamage;//boss受伤值
    private CLabel m_clExpValue;//经验值
    private CLabel m_clGoldValue;//金钱数量
    private CLabel m_clBossLevel;//boss等级
    private CSprite m_csIcon;//未启用的经验图片
    private CButton m_cbClose;//关闭按钮   进入家园
    private CProgressBar m_cpbBossHp;//boss血条
    private CUITexture m_cuitTextrue;//boss形象
    private BossLoading m_blBossloading;//boss的预加载
    private CountdownManager normalCountdown;
    private Timer normalTimes;//计时器
    private ulong m_NormalRemainTime;//剩余时间
    private stBossInfo m_stbiBossInfo;
    protected override void AddEvent()
    {
        base.AddEvent();
        m_clBossLevelAndName = panel.GetElementBase("(Label)bosslevelandname") as CLabel;
        m_clFinderName = panel.GetElementBase("(Label)findername") as CLabel;
        m_clRemindTime = panel.GetElementBase("(Label)remindertime") as CLabel;
        m_clBossHp = panel.GetElementBase("(Label)damagevalue") as CLabel;
        m_clBossLevel = panel.GetElementBase("(Label)bosslevel") as CLabel;
        m_cpbBossHp = panel.GetElementBase("(ProgressBar)bosshp") as CProgressBar;
        m_cuitTextrue = panel.GetElementBase("(Texture)bossavatar") as CUITexture;

        // Reuses a CountdownManager already on the time label's object or adds one.
        normalCountdown = m_clRemindTime.ElementObj.GetComponent<CountdownManager>();
        if (normalCountdown == null)
        {
            normalCountdown = m_clRemindTime.ElementObj.AddComponent<CountdownManager>();
        }

        m_clWin = panel.GetElementBase("(Label)resultdefult") as CLabel;
        m_clDamage = panel.GetElementBase("(Label)damagedvaluereminder") as CLabel;
        m_clExpValue = panel.GetElementBase("(Label)resultexpvalue") as CLabel;
        m_clGoldValue = panel.GetElementBase("(Label)resultmoneyvalue") as CLabel;
        m_csIcon = panel.GetElementBase("(Sprite)resultexp") as CSprite;
        m_cbClose = panel.GetElementBase("(Button)continiu") as CButton;
        // Close is overridden below, so this button runs the exit logic after base.Close.
        m_cbClose.SetClickDelegate(Close);
    }
    public override void Open()
    {
        base.Open();
    }
    /// <summary>
    /// 初始化战斗结果界面经验金钱数据
    /// </summary>
    public void Init()
    {
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        WorldBossManager manager = SingletonObject<WorldBossManager>.GetInst();
        // Returns before touching any label when no player instance exists.
        if (player == null)
        {
            return;
        }
        
        m_clExpValue.Text = manager.m_stbbBattleinfo.uiexp.ToString();
        // The experience text is written, but its label and icon are hidden, so only the gold
        // amount is visible.
        m_clExpValue.SetActive(false);
        m_csIcon.SetActive(false);
        m_clGoldValue.Text = manager.m_stbbBattleinfo.uiGold.ToString();
    }
    /// <summary>
    /// 初始化boss相关信息，包括计时器
    /// </summary>
    /// <param name="bossinfo"></param>
    public void SetBossInfo(stBossInfo bossinfo)
    {
        // Opens the panel while isFirstOpen is set, before any widget below is written.
        if (isFirstOpen)
        {
            Open();
        }
        CBossInfoLoader bossInfoLoader = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(bossinfo.uiBossIndex);
        // The damage line's leading text id depends on whether the table's boss level equals "s";
        // both variants put the damage number before text 9960007.
        if (bossInfoLoader.GetBossLevel().Equals("s"))
        {
            m_clDamage.Text = CGUITextLoader.GetText(9960005) + SingletonObject<WorldBossManager>.GetInst().m_stbbBattleinfo.uidamage.ToString() + CGUITextLoader.GetText(9960007);
        }
        else
        {
            m_clDamage.Text = CGUITextLoader.GetText(9960006) + SingletonObject<WorldBossManager>.GetInst().m_stbbBattleinfo.uidamage.ToString() + CGUITextLoader.GetText(9960007);
        }
        m_stbiBossInfo = bossinfo;
        CBossInfoLoader bossInfoLoade = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(bossinfo.uiBossIndex);
        // Here the name line uses the table's GetBossLevel, where the list entry uses the server's
        // stLevel.
        m_clBossLevelAndName.Text = bossInfoLoade.GetBossLevel() + "  " + bossInfoLoade.GetBossName();
        m_clBossLevel.Text = "Lv:" + bossInfoLoade.GetBossClass();
        m_clFinderName.Text = Common.SetPlayerName(bossinfo.szFindPlayerName);
        float uiBossRemainhp = bossinfo.uiBossRemainHp;
        if (uiBossRemainhp < 0)
        {
            uiBossRemainhp = 0;
        }
        float bossMaxHp = (float)bossInfoLoade.GetBossHp();
        // Same remaining-over-max fill as the list entry, e.g. 7500 of 10000 gives 0.75.
        m_cpbBossHp.SetValue(uiBossRemainhp / bossMaxHp);
        m_clBossHp.Text = uiBossRemainhp + " /" + bossInfoLoade.GetBossHp();
        LoadModel(bossinfo.uiBossIndex);
        //NormalCountDown
        m_NormalRemainTime = (ulong)bossinfo.time.GetLeftRealTime();
        // The clamp keeps the subtraction non-negative: 4000 left yields 2200 for both the timer
        // and the countdown, and anything under 1800 yields 0.
        if (m_NormalRemainTime < 1800)
        {
            m_NormalRemainTime = 1800;
        }
        SetNormalTimes(m_NormalRemainTime - 1800);
        normalCountdown.leftTimes = m_NormalRemainTime;
        normalCountdown.clabel = this.m_clRemindTime;
        normalCountdown.Start();
        normalCountdown.timer = normalTimes;
        // In this screen the callback only zeroes the label and does not recenter any list.
        normalCountdown.dTimeToString += NormalCountdown;       
    }
    #region normalTimeCountdown
    void SetNormalTimes(ulong time)
    {
        if (normalTimes == null)
        {
            normalTimes = new Timer();
        }
        m_NormalRemainTime = time;
        normalTimes.SetDateTimer(time);
    }

    void NormalCountdown(CLabel label, double Sencond, CountdownManager manger)
    {
        label.Text = "00:00:00";
        Sencond = 0;
    }
    #endregion
    /// <summary>
    /// 加载模型
    /// </summary>
    /// <param name="id"></param>
    public void LoadModel(uint id)
    {
        //加载该模型
        m_blBossloading = new BossLoading(false);
        // Each call creates a new BossLoading placed at x 1000, builds the boss with its
        // background for the given index, and renders it into the avatar texture at that texture's
        // width-to-height ratio.
        m_blBossloading.Init();
        m_blBossloading.SetPosition(new Vector3(1000, 0, 0));
        m_blBossloading.CreateBossWithBG(id);
        m_blBossloading.SetUITexture = m_cuitTextrue;
        m_blBossloading.SetAspect(m_cuitTextrue.MyTexture.width / (float)m_cuitTextrue.MyTexture.height);
    }
    public override void Close(CButton source = null)
    {
        base.Close(source);
        // After base.Close, m_bBattledBoss chooses the exit: either ExitAllBattle, or releasing
        // BattleScene and then calling InitHome in that order.
        if (SingletonObject<WorldBossManager>.GetInst().m_bBattledBoss)
        {
            SingletonObject<CPlayer>.GetInst().ExitAllBattle();
        }
        else
        {
            SingletonObject<BattleScene>.GetInst().Release();
            SingletonObject<CPlayer>.GetInst().InitHome();
        }
    }
}
