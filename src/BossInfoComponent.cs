/*
 * Builds and drives one world boss entry in a scrolling list. The constructor adds a
 * "component_boss_icon" item under the parent dynamic component and caches its labels, HP bar,
 * texture and info node. InitBossInfo then fills these from an stBossInfo and the static boss
 * table, and starts a countdown on the remaining-time label. When that countdown's callback runs,
 * the emerge mediator is asked to recenter its list. OnCheck reads back the stored boss info and
 * the bar's fill to choose between opening the check dialog and requesting the damage ranking.
 */
using XLua;
using UnityEngine;

/// <summary>
/// 世界BOSS信息列表词条
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class BossInfoComponent
{    
    private CButton m_cbCheck; //查看
    private CPanel m_cpComponetPanel;//自己的panel
    private UIPanel m_uipUiPanel;    
    private CountdownManager normalCountdown;
    private CLabel m_clBossLevelAndName;     //BOSS 等级和名称
    private CLabel m_clFinderName;           //发现者姓名
    private CLabel m_clRemindTime;           //剩余时间
    private CLabel m_clBossHp;               //BOSS血量
    private CLabel m_clBossLevel;            //BOSS等级
    private CUITexture m_cuitTextrue;        //BOSS形象
    private CProgressBar m_cpbBossHp;        //BOSShp
    private bool m_bIsBossEscape;            //boss跑了
    private bool m_bIsStartChallenge;        //boss战开始了 
    private stBossInfo m_stboPreBossInfo;    //boss信息
    private uint m_uiBossId;                 //boss的guid
    private uint m_uiBossIndex;              //boss表中的索引
    private GameObject m_goBossInfo;
    private int m_iDepth = -1;               //自己的深度
    private ulong m_NormalRemainTime;
    /// <summary>
    /// Created here and recreated in SetNormalTimes only if null; InitBossInfo hands it to the
    /// countdown manager.
    /// </summary>
    private Timer normalTimes = new Timer();
    /// <summary>
    /// Replaced by the boss info's own timer at the end of InitBossInfo, and GetBossTime returns
    /// whichever is current.
    /// </summary>
    private Timer m_tPreTimer = new Timer ();//自己的计时器
    public BossInfoComponent(CDynamicComponent parent)
    {
        m_cpComponetPanel = parent.AddItem("component_boss_icon", true);
        m_cbCheck = m_cpComponetPanel.GetElementBase("(Button)check") as CButton;
        m_cbCheck.SetClickDelegate(OnCheck);
        m_clBossLevelAndName = m_cpComponetPanel.GetElementBase("(Label)bosslevelandname") as CLabel;
        m_clFinderName = m_cpComponetPanel.GetElementBase("(Label)findername") as CLabel;
        m_clRemindTime = m_cpComponetPanel.GetElementBase("(Label)remindertime") as CLabel;
        m_clBossHp = m_cpComponetPanel.GetElementBase("(Label)damagevalue") as CLabel;
        m_clBossLevel = m_cpComponetPanel.GetElementBase("(Label)lv") as CLabel;
        m_cpbBossHp = m_cpComponetPanel.GetElementBase("(ProgressBar)bosshp") as CProgressBar;
        m_cuitTextrue = m_cpComponetPanel.GetElementBase("(Texture)bossmodel") as CUITexture;
        m_goBossInfo = m_cpComponetPanel.FindChild("info");

        m_bIsBossEscape = false;
        // Starts true; OnCheck sets it to false before passing it to the check mediator.
        m_bIsStartChallenge = true;

        //AddComponent<UIPanel>
        m_uipUiPanel = m_cpComponetPanel.ElementObj.GetComponent<UIPanel>();
        if (null == m_uipUiPanel)
        {
            m_uipUiPanel = m_cpComponetPanel.ElementObj.AddComponent<UIPanel>();
        }    

        // Same reuse-or-add pattern for the countdown component on the remaining-time label's
        // object.
        normalCountdown = m_clRemindTime.ElementObj.GetComponent<CountdownManager>();
        if (normalCountdown == null)
        {
            normalCountdown = m_clRemindTime.ElementObj.AddComponent<CountdownManager>();
        }
    }
    public void InitBossInfo(stBossInfo bossinfo,WorldBossScrollview mScrollView)
    {
        UIDragScrollView mUIScroll = null;

        if (m_cpComponetPanel != null)
        {
            // Attaching a UIDragScrollView bound to the given scroll view lets drags on this entry
            // move the list; this is skipped when the item panel is null.
            mUIScroll = m_cpComponetPanel.ElementObj.GetComponent<UIDragScrollView>();
            if (null == mUIScroll)
            {
                mUIScroll = m_cpComponetPanel.ElementObj.AddComponent<UIDragScrollView>();
            }  
            mUIScroll.scrollView = mScrollView;
        }
        

       

        //NormalCountDown
        m_NormalRemainTime = (ulong)bossinfo.time.GetLeftRealTime();
        // Clamping to 1800 keeps the unsigned subtraction below from wrapping: 600 seconds left
        // becomes 1800 and the timer gets 0, while 5000 left gives the timer 3200.
        if (m_NormalRemainTime < 1800)
        {
            m_NormalRemainTime = 1800;
        }
        // SetNormalTimes overwrites m_NormalRemainTime with the reduced value, so the countdown's
        // leftTimes and the label text below both use it, e.g. 3200 rather than 5000.
        SetNormalTimes(m_NormalRemainTime - 1800);
        normalCountdown.leftTimes = m_NormalRemainTime;
        normalCountdown.clabel = this.m_clRemindTime;
        normalCountdown.Start();
        normalCountdown.timer = normalTimes;
        // Subscribes NormalCountdown to the manager's dTimeToString delegate.
        normalCountdown.dTimeToString += NormalCountdown;
        this.m_stboPreBossInfo = bossinfo;

        m_uiBossId = bossinfo.uiBossGuid;
        m_uiBossIndex = bossinfo.uiBossIndex;
        // The static table row for this boss index supplies the name, class and max HP used below.
        CBossInfoLoader bossInfoLoader = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(bossinfo.uiBossIndex);
        // The level shown comes from the server info's stLevel, joined to the table name with two
        // spaces.
        m_clBossLevelAndName.Text = bossinfo.stLevel + "  " + bossInfoLoader.GetBossName();
        m_clBossLevel.Text = "Lv:" + bossInfoLoader.GetBossClass();
        m_clFinderName.Text =Common.SetPlayerName(bossinfo.szFindPlayerName) ;
        m_clRemindTime.Text = StrHelper.SecondTohms(m_NormalRemainTime);
        float uiBossRemainhp = bossinfo.uiBossRemainHp;
        if (uiBossRemainhp < 0)
        {
            uiBossRemainhp = 0;
        }
        // Bar fill is remaining HP over table max, e.g. 2500 of 10000 gives 0.25; OnCheck later
        // treats a fill of exactly 1.0 as an untouched boss.
        float bossMaxHp = (float)bossInfoLoader.GetBossHp();
        m_cpbBossHp.SetValue(uiBossRemainhp / bossMaxHp);
        m_clBossHp.Text = uiBossRemainhp + " /" + bossInfoLoader.GetBossHp();
        // After this line, GetBossTime returns the boss info's timer.
        m_tPreTimer = bossinfo.time;
    }

    public void RefreshTime()
    {
        // Advances the shared CountdownTimeManager singleton, not only this entry's countdown.
        SingletonObject<CountdownTimeManager>.GetInst().Update();
    }

    #region normalTimeCountdown
    /// <summary>
    /// Writes the value both to m_NormalRemainTime and to the timer, creating the timer first if it
    /// is null.
    /// </summary>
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
        // Countdown callback: shows a zeroed time and asks WorldBossEmergeMediator to recenter its
        // boss list.
        label.Text = "00:00:00";
        Sencond = 0;
        SingletonObject<WorldBossEmergeMediator>.GetInst().WorldBossInfoOnCenter();
    }
    #endregion
    /// <summary>
    /// 设置信息界面是否点击
    /// </summary>
    /// <param name="enable"></param>
    public void SetInfoAppear(bool enable)
    {
        // Calls SetActive only when the requested state differs from the current one.
        if (m_goBossInfo.activeSelf != enable)
        {
            m_goBossInfo.SetActive(enable);
        }
    }   
    public void LoadModel(BossLoading avatar, int index)
    {
        avatar.SetUITexture = m_cuitTextrue;
        // The avatar renders into this entry's texture at the texture's width-to-height ratio,
        // e.g. 512 by 256 gives 2.0.
        avatar.SetAspect((float)m_cuitTextrue.MyTexture.width / (float)m_cuitTextrue.MyTexture.height);
    }
    /// <summary>
    /// 设置自己的深度
    /// </summary>
    /// <param name="depth"></param>
    public void SetDepth(int depth)
    {
        // Caching the last depth lets repeated calls with the same value skip the UIPanel; the
        // initial -1 lets the first real depth through.
        if (m_iDepth == depth)
        {
            return;
        }
        m_iDepth = depth;
        m_uipUiPanel.depth = depth;
    }
    /// <summary>
    /// 点击查看
    /// </summary>
    /// <param name="button"></param>
    private void OnCheck(CButton button)
    {
        if (null == button)
        {
            return;
        }
        // Marks the boss as escaped when under 1800 of real time remain; this class never resets
        // the flag, so it stays set for later clicks.
        if (m_stboPreBossInfo.time.GetLeftRealTime() < 1800f)
        {
            m_bIsBossEscape = true;
        }
        // A fill of exactly 1.0 means remaining HP equals the table max. In that case the check
        // dialog is opened and set up in this order, and the emerge panel is hidden. Any other
        // fill requests the damage ranking for this boss's guid.
        if (m_cpbBossHp.GetValuePercent() == 1.0f)
        {
            SingletonObject<WorldBossCheckMediator>.GetInst().Open();
            SingletonObject<WorldBossCheckMediator>.GetInst().SetBossInfo(m_stboPreBossInfo);
            SingletonObject<WorldBossCheckMediator>.GetInst().InitResource(SingletonObject<WorldBossEmergeMediator>.GetInst().m_bIsS);
            // Cleared before SetModel and Init read it, so both receive false.
            m_bIsStartChallenge = false;
            SingletonObject<WorldBossCheckMediator>.GetInst().InitComponent();
            SingletonObject<WorldBossCheckMediator>.GetInst().SetModel(m_bIsBossEscape, m_bIsStartChallenge, true);
            SingletonObject<WorldBossCheckMediator>.GetInst().Init(m_bIsStartChallenge);
            SingletonObject<WorldBossEmergeMediator>.GetInst().panel.SetActive(false);
        }
        else
        {
            SingletonObject<WorldBossManager>.GetInst().AskDamageRank(m_stboPreBossInfo.uiBossGuid);
        }
    }
    public Vector3 GetlocalPosition()
    {
        return m_cpComponetPanel.LocalPosition;
    }
    public Transform GetTransform()
    {
        return m_cpComponetPanel.ElementObj.transform;
    }
    public Timer GetBossTime()
    {
        return m_tPreTimer;
    }
    public stBossInfo GetBossinfo()
    {
        return m_stboPreBossInfo;
    }
}
