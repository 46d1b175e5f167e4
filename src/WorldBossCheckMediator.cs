/*
 * Drives the world boss check panel: it binds the panel's widgets and buttons, then fills boss
 * name, level, finder, health and a countdown from a stBossInfo. It shows either a damage ranking
 * list or a reward table per rank. InitComponent reads the boss stored by SetBossInfo and the flag
 * set by InitResource, so both must run before it. Init then fills one grid, and SetModel picks
 * which parts are visible. The flags m_bIsS and m_bIsHome later decide which resource is checked
 * on challenge and where return and close lead. Regest releases the model and empties the grids
 * and reward list on timeout, return and close.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossCheckMediator : BaseMediator
{
    #region LabelControl
    private CLabel m_clBossLevelAndName = null;

    private CLabel m_clFinderName = null;

    private CLabel m_clRemindTime = null;

    private CLabel m_clBossHp = null;

    /// <summary>
    /// Shows the player's own amount of the chosen resource (energy or challenge item count);
    /// m_clResourceValue shows the boss's vigor cost instead.
    /// </summary>
    private CLabel m_ResourceValue = null;

    private CLabel m_clBossLevel = null;

    private List<DamageRankComponent> m_drcDamageRankList = null;

    private CDynamicComponent m_cdcDamageRankInfo = null;

    private CDynamicComponent m_cdcAwardInfo = null;

    private GameObject m_goEscape = null;

    private GameObject m_goDamageRankAward = null;

    private GameObject m_goDamageRank = null;

    private GameObject m_goStartChallenge = null;

    private GameObject m_goCloseButton = null;

    private CProgressBar m_cpbBossHp = null;

    private CButton m_cbReturn = null;

    private CButton m_cbClose = null;

    private CButton m_cbStartchallenge = null;

    private CButton m_cbAddVigor = null;

    private CSprite m_csResourceIcon = null;

    private CUITexture m_cuitTextrue = null;

    private BossLoading m_blBossloading = null;

    private CountdownManager normalCountdown = null;

    private Timer normalTimes = null;

    /// <summary>
    /// Seconds handed to the countdown; SetBossInfo first stores the raw remaining time here, then
    /// SetNormalTimes overwrites it with that time less 30 minutes.
    /// </summary>
    private ulong m_NormalRemainTime = 0;

    /// <summary>
    /// Boss shown by the panel, stored by SetBossInfo and read by Update, InitComponent and
    /// OnStartChallenge.
    /// </summary>
    private stBossInfo m_stbiBossInfo;

    /// <summary>
    /// Reward rows built by InitComponent and drawn by Init(false); rows are only appended, so
    /// Regest clears the list before another build.
    /// </summary>
    private List<stAwarDRank> awardranklist = new List<stAwarDRank>();

    private CLabel m_clResourceValue = null;

    private UIScrollView m_uisvScroview = null;

    /// <summary>
    /// True in the home flow; decides whether return and close go back to the emerge or home panels
    /// or leave the battle.
    /// </summary>
    private bool m_bIsHome = true;
    #endregion

    #region Function
    protected override void AddEvent()
    {
        m_cdcDamageRankInfo = panel.GetElementBase("(DynamicComponent)attactorranklist") as CDynamicComponent;
        m_cdcAwardInfo = panel.GetElementBase("(DynamicComponent)damagerankawardlist") as CDynamicComponent;
        m_clBossLevelAndName = panel.GetElementBase("(Label)bosslevelandname") as CLabel;
        m_clFinderName = panel.GetElementBase("(Label)findername") as CLabel;
        m_clRemindTime = panel.GetElementBase("(Label)remindertime") as CLabel;
        m_clBossHp = panel.GetElementBase("(Label)damagevalue") as CLabel;
        m_ResourceValue = panel.GetElementBase("(Label)huoli") as CLabel;
        m_clResourceValue = panel.GetElementBase("(Label)wastenum") as CLabel;
        m_clBossLevel = panel.GetElementBase("(Label)bosslevel") as CLabel;
        m_csResourceIcon = panel.GetElementBase("(Sprite)huoliicon") as CSprite;
        m_goEscape = panel.FindChild("right/(Button)startchallenge/escape");
        m_goDamageRankAward = panel.FindChild("right/damagerankaward");
        m_goDamageRank = panel.FindChild("right/attactrank");
        m_goStartChallenge = panel.FindChild("right/(Button)startchallenge/startchallenge");
        m_goCloseButton = panel.FindChild("topright");

        m_cpbBossHp = panel.GetElementBase("(ProgressBar)bosshp") as CProgressBar;
        m_cuitTextrue = panel.GetElementBase("(Texture)bossavatar") as CUITexture;

        // Return starts on OnReturnButton; SetModel may switch it to OnCLose.
        m_cbReturn = panel.GetElementBase("(Button)return") as CButton;
        m_cbReturn.SetClickDelegate(OnReturnButton);
        m_cbClose = panel.GetElementBase("(Button)fanhui") as CButton;
        m_cbClose.SetClickDelegate(OnCLose);
        m_cbStartchallenge = panel.GetElementBase("(Button)startchallenge") as CButton;
        m_cbStartchallenge.SetClickDelegate(OnStartChallenge);

        // Its click handler is set later by InitResource, which depends on the resource kind.
        m_cbAddVigor = panel.GetElementBase("(Button)jiahuoli") as CButton;

        // Reuses the countdown component on the time label or adds one, so binding again does not
        // stack components.
        normalCountdown = m_clRemindTime.ElementObj.GetComponent<CountdownManager>();
        if (normalCountdown == null)
        {
            normalCountdown = m_clRemindTime.ElementObj.AddComponent<CountdownManager>();
        }

        // Totals every stack of the challenge item; a null list leaves m_uiSSVolume at its
        // previous value.
        List<Protocol.PackItemInfo> pkItemList = SingletonObject<ItemManager>.GetInst().GetNormalItemList();
        uint uiHasHnum = 0;
        if (pkItemList != null)
        {
            for (int i = 0, icount = pkItemList.Count; i < icount; ++i)
            {
                if (pkItemList[i].uiItemId == DEFINE.ITEM_CHALLENGEVOLUME)
                {
                    uiHasHnum += pkItemList[i].uiItemNum;
                }
            }
            m_uiSSVolume = uiHasHnum;
        }
    }

    public override void Update()
    {
        base.Update();
        // No boss has been set yet, so there is nothing to time.
        if (m_stbiBossInfo.time == null) return;
        // When the boss time runs out the panel tears itself down, and in the home flow the emerge
        // panel is shown again.
        if (m_stbiBossInfo.time.GetLeftRealTime() == 0)
        {
            Regest();
            Close();
            if (m_bIsHome)
            {
                SingletonObject<WorldBossEmergeMediator>.GetInst().panel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// True selects energy as the cost and the first award table; false selects the challenge item
    /// and the second table.
    /// </summary>
    bool m_bIsS = false;
    public void InitResource(bool isS)
    {
        m_bIsS = isS;
        if (isS)
        {
            m_cbAddVigor.SetClickDelegate(AddVigor);
            m_csResourceIcon.SetSprite("resource_enargy");
            SetEnergy();
        }
        else
        {
            m_cbAddVigor.SetClickDelegate(AddSuperVigor);
            m_csResourceIcon.SetSprite("resource_exp");
            SetVolume();
        }
    }

    /// <summary>
    /// Builds eleven reward rows: ranks from award table ids 1 to 10, then a trailing row titled by
    /// a text id. num1 is boss class times 20 (30 when m_bIsS is false) times a multiplier of 5,
    /// 4.5, 4, 3.5, 3 for ids 1 to 5, 2.8 down to 2.0 in steps of 0.2 for ids 6 to 10, and 1 for
    /// the trailing row. For class 3 with m_bIsS true, id 1 gives 3*20*5 = 300, id 5 gives 180 and
    /// the trailing row 60.
    /// </summary>
    public void InitComponent()
    {
        List<List<uint>> awardList = new List<List<uint>>();
        stAwarDRank tempInfo = new stAwarDRank();
        tempInfo.itemid1 = 41900101;
        // Needs the boss stored by SetBossInfo; a missing entry stops before any row is added.
        CBossInfoLoader info = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(m_stbiBossInfo.uiBossIndex);
        if (info == null)
        {
            MyLog.LogError("加载读表器CBossInfoLoader失败");
            return;
        }
        for (int i = 1; i <= 10; i++)
        {
            CAwardLoader awardInfo = SingletonObject<CStaticDownload<CAwardLoader>>.GetInst().GetStaticInfo((uint)i);
            // Stopping here keeps the rows already appended.
            if (awardInfo == null)
            {
                MyLog.LogError("加载读表器CAwardLoader失败");
                return;
            }
            if (m_bIsS) {
                awardList = awardInfo.GetSbossAward();
                if (i < 6)
                    tempInfo.num1 = (info.GetBossClass() * 20 * (5 - (i - 1) * 0.5)).ToString();
                else
                    tempInfo.num1 = (info.GetBossClass() * 20 * (2 + (10 - i) * 0.2)).ToString();
            }
            else {
                awardList = awardInfo.GetSSbossAward();
                if (i < 6)
                    tempInfo.num1 = (info.GetBossClass() * 30 * (5 - (i - 1) * 0.5)).ToString();
                else
                    tempInfo.num1 = (info.GetBossClass() * 30 * (2 + (10 - i) * 0.2)).ToString();
            }

            if (awardList == null)
            {
                MyLog.LogError("读表失败");
                return;
            }

            // Only the first item of the chosen award list is used, as itemid2 with its count.
            tempInfo.rank = awardInfo.GetAwardRankvalue().ToString();
            tempInfo.itemid2 = awardList[0][0];
            tempInfo.num2 = awardList[0][1].ToString();
            awardranklist.Add(tempInfo);

        }
        tempInfo.rank = CGUITextLoader.GetText(9999219);
        if (m_bIsS) {
            tempInfo.num1 = (info.GetBossClass() * 20 * 1).ToString();
        }
        else {
            tempInfo.num1 = (info.GetBossClass() * 30 * 1).ToString();
        }
        // The trailing row carries no second item.
        tempInfo.itemid2 = 0;
        tempInfo.num2 = null;
        awardranklist.Add(tempInfo);
    }

    /// <summary>
    /// Fills one grid: true draws the damage ranking held by WorldBossManager, numbering ranks from
    /// 1; false draws the rows InitComponent built. Each branch clears its grid first so a redraw
    /// does not stack rows.
    /// </summary>
    public void Init(bool isdamagerank)
    {
        if (isdamagerank)
        {
            WorldBossManager WBM = SingletonObject<WorldBossManager>.GetInst();
            m_cdcDamageRankInfo.ClearItem();
            for (int i = 0; i < WBM.m_stdrDamageRank.Count; i++)
            {
                DamageRankComponent drcTemp = new DamageRankComponent(m_cdcDamageRankInfo);
                drcTemp.Init(WBM.m_stdrDamageRank[i],i+1);
            }
            if (m_cdcDamageRankInfo != null)
            {
                // The rank grid's scroll view always replaces the cached one, while the award
                // branch only fills it when it is still unset.
                m_uisvScroview = m_cdcDamageRankInfo.ElementObj.GetComponent<UIScrollView>();
            }
            m_cdcDamageRankInfo.CDynamicUIGrid.onReposition = OnRepositionFinish;
            m_cdcDamageRankInfo.RepositionNow();
        }
        else
        {
            m_cdcAwardInfo.ClearItem();
            for (int i = 0; i < awardranklist.Count; i++)
            {
                MyLog.LogError(awardranklist.Count);
                // If the panel is open but its object hidden, it is shown and the loading circle
                // dropped before rows are added; with no rows this does not run.
                if (!panel.ElementObj.activeSelf && IsOpen)
                {
                    panel.SetActive(true);
                    if (SingletonObject<LoadingCircleMediator>.GetInst().IsOpen)
                    {
                        SingletonObject<LoadingCircleMediator>.GetInst().Close();
                    }
                }

                AwardComponent acTemp = new AwardComponent(m_cdcAwardInfo);
                acTemp.init(awardranklist[i]);
            }
            if (m_uisvScroview == null && m_cdcAwardInfo != null)
            {
                m_uisvScroview = m_cdcAwardInfo.ElementObj.GetComponent<UIScrollView>();
            }
            m_cdcAwardInfo.RepositionNow();
            m_cdcAwardInfo.CDynamicUIGrid.onReposition = OnRepositionFinish;
        }
    }

    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// /设置打开窗口时要显示的UI信息
    /// </summary>
    public void SetBossInfo(stBossInfo bossinfo)
    {
        if (bossinfo.uiBossRemainHp < 0)
        {
            bossinfo.uiBossRemainHp = 0;
        }
        m_stbiBossInfo = bossinfo;

        //Boss名称
        CBossInfoLoader Bossinfo = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(bossinfo.uiBossIndex);
        if (Bossinfo == null)
        {
            MyLog.LogError("加载读表器CBossInfoLoader失败");
            return;
        }
        m_clBossLevelAndName.Text = Bossinfo.GetBossLevel() + "  " + Bossinfo.GetBossName() ;
        //BossLevel
        m_clBossLevel.Text = "Lv:" + Bossinfo.GetBossClass();

        //发现者
        m_clFinderName.Text = Common.SetPlayerName(bossinfo.szFindPlayerName);

        float curHp = bossinfo.uiBossRemainHp;
        if (curHp < 0) curHp = 0;
        float allHp = Bossinfo.GetBossHp();
        m_cpbBossHp.SetValue(curHp / allHp);
        m_clBossHp.Text = curHp + " /" + Bossinfo.GetBossHp();

        LoadModel(bossinfo.uiBossIndex);

        // Remaining time is floored at 30 minutes and the label shows only the part above that
        // floor: 2400 s left shows 600 s, and anything at or under 1800 s shows zero.
        m_NormalRemainTime = (ulong)bossinfo.time.GetLeftRealTime();
        if (m_NormalRemainTime < 30 * 60)
        {
            m_NormalRemainTime = 30*60;
        }
        m_clRemindTime.Text = StrHelper.SecondTohms(m_NormalRemainTime - 30 * 60);
        // SetNormalTimes also overwrites m_NormalRemainTime, so the countdown receives the reduced
        // value (600 in the example), not the raw time.
        SetNormalTimes(m_NormalRemainTime - 30 * 60);
        normalCountdown.leftTimes = m_NormalRemainTime;
        normalCountdown.clabel = m_clRemindTime;
        normalCountdown.Start();
        normalCountdown.timer = normalTimes;
        normalCountdown.dTimeToString += this.NormalCountdown;

        // Shows the boss's vigor cost, separate from the player's amount in m_ResourceValue.
        m_clResourceValue.Text = bossinfo.uiVigor.ToString();
    }

    /// <summary>
    /// Steps the shared countdown manager only while the panel is open.
    /// </summary>
    public void RefreshTime()
    {
        if (isOpen)
        {
            SingletonObject<CountdownTimeManager>.GetInst().Update();
        }
    }

    /// <summary>
    /// Creates the timer once and reuses it on later calls.
    /// </summary>
    private void SetNormalTimes(ulong time)
    {
        if (normalTimes == null)
        {
            normalTimes = new Timer();
        }

        m_NormalRemainTime = time;
        normalTimes.SetDateTimer(time);
    }

    /// <summary>
    /// Handler attached in SetBossInfo; it forces the label to zero and switches the button area to
    /// the escaped look like SetModel's escape branch, leaving the rank and reward panels
    /// unchanged.
    /// </summary>
    private void NormalCountdown(CLabel label, double Sencond, CountdownManager manger)
    {
        label.Text = "00:00:00";

        Sencond = 0;
        if (!m_goEscape.activeSelf)
        {
            m_goEscape.SetActive(true);
        }
        if (m_goStartChallenge.activeSelf)
        {
            m_goStartChallenge.SetActive(false);
            m_cbStartchallenge.Enabled = false;
        }
    }

    /// <summary>
    /// Creates a new boss model away from the view at x = 1000 and renders it into the avatar
    /// texture; the aspect comes from that texture, so 512 by 256 gives 2. Regest releases it.
    /// </summary>
    public void LoadModel(uint id)
    {
        m_blBossloading = new BossLoading(false);
        m_blBossloading.Init();
        m_blBossloading.SetPosition(new Vector3(1000, 0, 0));
        m_blBossloading.CreateBossWithBG(id);
        m_blBossloading.SetUITexture = m_cuitTextrue;
        m_blBossloading.SetAspect((float)m_cuitTextrue.MyTexture.width / (float)m_cuitTextrue.MyTexture.height);
    }

    /// <summary>
    /// Picks one of three layouts, with isstart taking priority over isbossescape: started shows
    /// damage rank and start and hides close; escaped shows the escape marker and reward table and
    /// disables start; otherwise reward table, start and close show. Each toggle checks the current
    /// state so only changes are applied.
    /// </summary>
    public void SetModel(bool isbossescape,bool isstart = false,bool ishome = false)
    {
        m_bIsHome = ishome;
        if (isstart)
        {
            if (m_goDamageRankAward.activeSelf)
            {
                m_goDamageRankAward.SetActive(false);
            }
            if (!m_goDamageRank.activeSelf)
            {
                m_goDamageRank.SetActive(true);
            }
            if (!m_goStartChallenge.activeSelf)
            {
                m_goStartChallenge.SetActive(true);
                m_cbStartchallenge.Enabled = true;
            }
            if (m_goEscape.activeSelf)
            {
                m_goEscape.SetActive(false);
            }
            if (m_goCloseButton.activeSelf)
            {
                m_goCloseButton.SetActive(false);
            }
        }
        else if (isbossescape)
        {
            if (!m_goEscape.activeSelf)
            {
                m_goEscape.SetActive(true);
            }
            if (m_goStartChallenge.activeSelf)
            {
                m_goStartChallenge.SetActive(false);
                m_cbStartchallenge.Enabled = false;
            }
            if (m_goDamageRank.activeSelf)
            {
                m_goDamageRank.SetActive(false);
            }
            if (!m_goDamageRankAward.activeSelf)
            {
                m_goDamageRankAward.SetActive(true);
            }
            if (!m_goCloseButton.activeSelf)
            {
                m_goCloseButton.SetActive(true);
            }
        }
        else
        {
            if (m_goDamageRank.activeSelf)
            {
                m_goDamageRank.SetActive(false);
            }
            if (!m_goDamageRankAward.activeSelf)
            {
                m_goDamageRankAward.SetActive(true);
            }
            if (!m_goStartChallenge.activeSelf)
            {
                m_goStartChallenge.SetActive(true);
                m_cbStartchallenge.Enabled = true;
            }
            if (m_goEscape.activeSelf)
            {
                m_goEscape.SetActive(false);
            }
            if (!m_goCloseButton.activeSelf)
            {
                m_goCloseButton.SetActive(true);
            }
        }

        // The return button follows the flow: home goes through OnReturnButton, otherwise it acts
        // like close.
        if (!ishome)
        {
            m_cbReturn.SetClickDelegate(OnCLose);
        }
        else
        {
            m_cbReturn.SetClickDelegate(OnReturnButton);
        }
    }

    /// <summary>
    /// Releases the boss model and empties both grids and the reward list so the next InitComponent
    /// does not append to old rows.
    /// </summary>
    public void Regest()
    {
        if (m_blBossloading != null)
        {
            m_blBossloading.Release(eObjectDestroyType.Memory);
            m_blBossloading = null;
        }
        if (m_cdcDamageRankInfo != null)
        {
            m_cdcDamageRankInfo.ClearItem();
        }
        if (m_cdcAwardInfo != null)
        {
            m_cdcAwardInfo.ClearItem();
        }
        if (awardranklist != null)
        {
            awardranklist.Clear();
        }
    }

    void AddVigor(CButton button)
    {
        if (button == null)
        {
            return;
        }

        CPlayer player = SingletonObject<CPlayer>.GetInst();
        // Price rises by 100 every two purchases: count 0 gives 0 + 100 = 100, count 1 gives 100,
        // count 2 gives 100 + 100 = 200, count 3 gives 200.
        int price = (player.GetPlayerInfo().uiSBossVigorCount + 1) / 2 * 100;
        if ((player.GetPlayerInfo().uiSBossVigorCount + 1) % 2 > 0)
        {
            price += 100;
        }
        string txt = CGUITextLoader.GetTextS(9960008, new object[] { price });
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(txt, PopFrameType.okCancelButton, this.OnBuyVigor);
    }

    /// <summary>
    /// Runs only when the prompt's OK is chosen.
    /// </summary>
    void OnBuyVigor()
    {
        SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.Energy, 85000001, 120);
    }

    void AddSuperVigor(CButton button)
    {
        if (button == null)
        {
            return;
        }
        SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.ChallengeVolume, 84000012, 1);
    }

    /// <summary>
    /// Called after a grid repositions; resets whichever scroll view Init cached.
    /// </summary>
    void OnRepositionFinish()
    {
        m_uisvScroview.ResetPosition();
    }

    /// <summary>
    /// Challenge item count cached by AddEvent and SetVolume; OnStartChallenge reads it without
    /// recounting.
    /// </summary>
    uint m_uiSSVolume = 0;
    /// <summary>
    /// Checks the selected resource before a challenge. When energy is short, the buy prompt is
    /// shown. When no challenge item is held, a red tip is shown. Only when the check passes is the
    /// boss info handed to the emerge mediator and the fight asked for.
    /// </summary>
    void OnStartChallenge(CButton button)
    {
        if (button == null)
        {
            return;
        }
        if (m_bIsS) {
            // Compares the player's energy with the boss's cost and, when short, offers a purchase
            // priced as in AddVigor.
            if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiSBossVigor < m_stbiBossInfo.uiVigor) {

                CPlayer player = SingletonObject<CPlayer>.GetInst();
                int price = (player.GetPlayerInfo().uiSBossVigorCount + 1) / 2 * 100;
                if ((player.GetPlayerInfo().uiSBossVigorCount + 1) % 2 > 0) {
                    price += 100;
                }
                string txt = CGUITextLoader.GetTextS(9960008, new object[] { price });
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(txt, PopFrameType.okCancelButton, this.OnBuyVigor);

                return;
            }
        }
        else {
            if (m_uiSSVolume < 1) {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9960003), Color.red);
                return;
            }
        }
        // With the check passed, the emerge mediator keeps this boss and the start request goes to
        // the manager.
        WorldBossEmergeMediator WBEM = SingletonObject<WorldBossEmergeMediator>.GetInst();
        WBEM.BossInfo = m_stbiBossInfo;
        SingletonObject<WorldBossManager>.GetInst().AskStartChallenge(m_stbiBossInfo);
    }

    public void SetEnergy()
    {
        m_ResourceValue.Text = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiSBossVigor.ToString();
    }

    /// <summary>
    /// Recounts the challenge item into m_uiSSVolume and shows it; a null item list shows the last
    /// cached count.
    /// </summary>
    public void SetVolume()
    {
        List<Protocol.PackItemInfo> pkItemList = SingletonObject<ItemManager>.GetInst().GetNormalItemList();
        uint uiHasHnum = 0;
        if (pkItemList != null)
        {
            for (int i = 0, icount = pkItemList.Count; i < icount; ++i)
            {
                if (pkItemList[i].uiItemId == DEFINE.ITEM_CHALLENGEVOLUME)
                {
                    uiHasHnum += pkItemList[i].uiItemNum;
                }
            }
            m_uiSSVolume = uiHasHnum;
        }
        m_ResourceValue.Text = m_uiSSVolume.ToString();
    }

    /// <summary>
    /// In the home flow, reshows the emerge panel only if it is still open and refreshes its
    /// resource display to match m_bIsS; otherwise clears the battle flag.
    /// </summary>
    void OnReturnButton(CButton button)
    {
        WorldBossEmergeMediator WBEM = SingletonObject<WorldBossEmergeMediator>.GetInst();
        if (button == null)
        {
            return;
        }
        Regest();
        Close();
        if (m_bIsHome)
        {
            if (WBEM.IsOpen)
            {
                WBEM.panel.SetActive(true);
                if (m_bIsS) {
                    WBEM.SetEnergy();
                }
                else {
                    WBEM.SetVolume();
                }
            }
        }
        else
        {
            SingletonObject<WorldBossManager>.GetInst().m_bBattleBoss = false;
        }
    }

    /// <summary>
    /// The home flow closes the emerge panel and opens the home main panel; otherwise every battle
    /// is left. Both paths clear m_bBattledBoss before this panel closes.
    /// </summary>
    void OnCLose(CButton button)
    {
        if (button == null)
        {
            return;
        }
        Regest();
        if (m_bIsHome)
        {
            SingletonObject<WorldBossEmergeMediator>.GetInst().Close();

            SingletonObject<HomeMainMediator>.GetInst().Open();
        }
        else
        {
            SingletonObject<WorldBossManager>.GetInst().m_bBattleBoss = false;
            SingletonObject<CPlayer>.GetInst().ExitAllBattle();
        }
        SingletonObject<WorldBossManager>.GetInst().m_bBattledBoss = false;
        Close();
    }
    #endregion
}
