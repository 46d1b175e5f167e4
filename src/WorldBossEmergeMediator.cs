/*
 * Drives a world boss screen that shows either the S or the SS boss list as a horizontal carousel
 * and lets the player start a challenge against the boss nearest the center. AddEvent looks up the
 * widgets, attaches a WorldBossScrollview whose scroll callback is WorldBossInfoOnCenter, and
 * counts challenge-volume items. Init(isS) fills the dynamic grid with one BossInfoComponent and
 * one BossLoading model per boss; the grid's reposition callback then centers the first card and
 * sets m_bIsInit, after which Update polls the WorldBossManager countdowns. WorldBossInfoOnCenter
 * picks m_bicBossInfoPanel, which feeds the cost label, the challenge button state and
 * OnStartChallenge. Release frees grid items and models on the close paths.
 */
using System;
using System.Collections.Generic;
using Protocol;
using UnityEngine;

//世界boss登场mediator
public class WorldBossEmergeMediator : BaseMediator
{
    private CButton m_cbAddVigor;
    private CButton m_cbClose;
    private CButton m_cbStartChallenge;
    private CSprite m_csResourceIcon; //资源图标
    private CLabel m_ResourceValue; //资源的数量
    private CLabel m_PanelName;        //面板名称
    private CLabel m_clResourceValue;  //当前boss消耗的体力
    private CDynamicComponent m_cdcBossInfo; //Boss动态组件
    private WorldBossScrollview m_ssvScroView; //当前scrollview的控制脚本
    private UIPanel m_uipPanel;        //模型面板
    private BossInfoComponent m_bicBossInfoPanel; //Boss信息面板
    private UICenterOnChild m_csvMyScrollCenter; //居中脚本
    private Transform m_tTran;         //Bossinfo的transform
    private float m_fComponentPositionX; //只取Xlocal值
    private float m_fComponetScale;      //当前boss缩放系数
    /// <summary>
    /// Reset to float.MaxValue at the start of each centering pass, then holds the previous card's
    /// distance rather than the smallest distance seen.
    /// </summary>
    private float m_fLastTf = float.MaxValue;  //去判断是否最靠近中间
    private Vector3 m_vLocalScale = new Vector3();    //BossInfo的大小
    private BossLoading[] m_blBossavatorList; //bosscomponent
    public bool m_bIsS = true; //判断当前页面打开的是S还是SS
    /// <summary>
    /// When true, the next grid reposition skips centering the first boss and clears the flag.
    /// </summary>
    public bool m_bIsCheck;   //判断是否进行过刷新boss
    private float m_fEscapeTime; //autostartchallenge倒计时
    /// <summary>
    /// Set by Init and never cleared here, so once both modes have been shown Update polls both;
    /// the update methods use m_bIsS to decide which mode may rebuild or close the screen.
    /// </summary>
    private bool m_bStartSUpdate; //开始update
    private bool m_bStartSSUpdate; //开始update
    public bool m_bIsInit;        //判断是否已经initui
    private GameObject m_goEscapeButton; //倒计时时等待的button
    private GameObject m_goStartChallgeButton; //开始挑战button
    /// <summary>
    /// Sum of the counts of every ITEM_CHALLENGEVOLUME stack; an SS challenge needs at least 1.
    /// </summary>
    private uint m_uiSSVolume; //SS的数量
    public stBossInfo BossInfo = new stBossInfo();   //当前位于中间的boss

    public List<BossInfoComponent> m_BossInfoPanelList = new List<BossInfoComponent>(); //bossinfo列表

    //Add event
    protected override void AddEvent()
    {
        base.AddEvent();

        m_cbClose = panel.GetElementBase("(Button)fanhui") as CButton;
        m_cbClose.SetClickDelegate(OnClose);

        m_cbStartChallenge = panel.GetElementBase("(Button)startchallenge") as CButton;
        m_cbStartChallenge.SetClickDelegate(OnStartChallenge);

        m_cbAddVigor = panel.GetElementBase("(Button)jiajinbi") as CButton;
        m_csResourceIcon = panel.GetElementBase("(Sprite)jinbiicon") as CSprite;
        m_ResourceValue = panel.GetElementBase("(Label)jinbi") as CLabel;
        m_PanelName = panel.GetElementBase("(Label)jiemianming") as CLabel;
        m_clResourceValue = panel.GetElementBase("(Label)vagornum") as CLabel;
        m_cdcBossInfo = panel.GetElementBase("(DynamicComponent)bosslist") as CDynamicComponent;

        // If this child is missing, m_uipPanel and m_ssvScroView stay null and later centering
        // passes cannot run.
        GameObject goMovePanel = panel.FindChild("center/presentboss");
        m_goEscapeButton = panel.FindChild("center/(Button)startchallenge/escape");
        m_goStartChallgeButton = panel.FindChild("center/(Button)startchallenge/startchallenge");

        if (null != goMovePanel)
        {
            m_uipPanel = goMovePanel.GetComponent<UIPanel>();
            if (null != m_uipPanel)
            {
                // One above the panel depth, so the boss models draw over the screen.
                m_uipPanel.depth = panel.Depth + 1;
            }

            m_ssvScroView = goMovePanel.GetComponent<WorldBossScrollview>();
            if (null == m_ssvScroView)
            {
                m_ssvScroView = goMovePanel.AddComponent<WorldBossScrollview>();
            }
            m_ssvScroView.mMovePanelCallBack = WorldBossInfoOnCenter;
        }

        if (m_cdcBossInfo != null)
        {
            m_csvMyScrollCenter = m_cdcBossInfo.ElementObj.GetComponent<UICenterOnChild>();
            if (null == m_csvMyScrollCenter)
            {
                m_csvMyScrollCenter = m_cdcBossInfo.ElementObj.AddComponent<UICenterOnChild>();
            }
            m_csvMyScrollCenter.enabled = true;
        }

        // If the item list is null, m_uiSSVolume keeps its earlier value.
        List<PackItemInfo> normalItemList = SingletonObject<ItemManager>.GetInst().GetNormalItemList();
        uint uiNum = 0;
        if (normalItemList != null)
        {
            for (int index = 0, max = normalItemList.Count; index < max; index++)
            {
                if (normalItemList[index].uiItemId == DEFINE.ITEM_CHALLENGEVOLUME)
                {
                    uiNum += normalItemList[index].uiItemNum;
                }
            }
            m_uiSSVolume = uiNum;
        }

        // Stays false until OnGridReposition runs after Init, which keeps Update from polling
        // countdowns early.
        m_bIsInit = false;
    }

    //世界boss的movepanel滑动判断，判断当前boss是否在中间
    public void WorldBossInfoOnCenter()
    {
        // Returning here keeps m_bicBossInfoPanel from being read when there are no cards.
        if (m_BossInfoPanelList == null || m_BossInfoPanelList.Count == 0)
        {
            return;
        }
        m_fLastTf = float.MaxValue;
        int i = 0;
        int max = m_BossInfoPanelList.Count;
        // Depth starts count levels above the panel; a card no farther than the one before it gets
        // ++, a farther one gets --, so depth climbs toward the center card and falls after it.
        int ndepth = m_uipPanel.depth + max;
        for (; i < max; i++)
        {
            m_tTran = m_BossInfoPanelList[i].GetTransform();
            // Card offset from the panel origin once the scroll offset is added, taken as an
            // absolute value.
            m_fComponentPositionX = Mathf.Abs(m_ssvScroView.transform.localPosition.x + m_tTran.localPosition.x);
            // Scale is 1 - distance/2200: a distance of 0 gives 1.0, 110 gives 0.95 and 220 gives
            // 0.9.
            m_fComponetScale = 1 - m_fComponentPositionX/220*0.1f; //之前他们规定的系数
            m_vLocalScale.x = m_fComponetScale;
            m_vLocalScale.y = m_fComponetScale;
            m_tTran.localScale = m_vLocalScale;

            // Compares with the previous card only; for cards laid out by x the distance shrinks
            // and then grows, so the last card taking this branch is the nearest one.
            if (m_fLastTf >= m_fComponentPositionX)  //判断最小的一个
            {
                m_BossInfoPanelList[i].SetDepth(++ndepth);
                m_fLastTf = m_fComponentPositionX;
                m_bicBossInfoPanel = m_BossInfoPanelList[i];
            }
            else
            {
                m_BossInfoPanelList[i].SetDepth(--ndepth);
                m_fLastTf = m_fComponentPositionX;
            }

            // Scale above 0.93 means a distance under 154, so only cards close to the center show
            // their info.
            if (m_fComponetScale > 0.93)
            {
                m_BossInfoPanelList[i].SetInfoAppear(true);
            }
            else
            {
                m_BossInfoPanelList[i].SetInfoAppear(false);
            }
        }
        // Shows the energy cost of the selected boss.
        m_clResourceValue.Text = m_bicBossInfoPanel.GetBossinfo().uiVigor.ToString();
        // With 1800 or less left on the selected boss's timer, the escape countdown replaces the
        // start button and challenging is disabled.
        if (m_bicBossInfoPanel.GetBossTime().GetLeftRealTime() <= 1800)
        {
            m_goEscapeButton.SetActive(true);
            m_goStartChallgeButton.SetActive(false);
            m_cbStartChallenge.Enabled = false;
        }
        else
        {
            m_goEscapeButton.SetActive(false);
            m_goStartChallgeButton.SetActive(true);
            m_cbStartChallenge.Enabled = true;
        }
    }


    public override void Open()
    {
        base.Open();
        // Clears the manager's battled flag each time the screen opens.
        SingletonObject<WorldBossManager>.GetInst().m_bBattledBoss = false;
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
        // Models are released after the base close, whichever path called Close.
        Release();
    }

    //World Boss Update
    private void WorldSBossUpdate()
    {
        if (SingletonObject<WorldBossManager>.GetInst().m_stbiBossInfoList.Count != 0)  //S
        {
            m_fEscapeTime = SingletonObject<WorldBossManager>.GetInst().GetSBossTime();
            // Only an exact zero counts; the expired S boss is removed and a tip is shown.
            if (m_fEscapeTime == 0)
            {
                SingletonObject<WorldBossManager>.GetInst().CalculateRemoveItem();
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999220),Color.red);
                // The S carousel is only rebuilt while S is the mode on display; otherwise only its
                // countdown is set again.
                if (m_bIsS)
                {
                    Init(true);
                }
                else
                {
                    SingletonObject<WorldBossManager>.GetInst().Calculatebosstime(true);
                }
            }
        }
        else
        {
            // An empty S list closes the screen only while S is displayed; in SS mode it is
            // ignored.
            if (m_bIsS)
            {
                Close();
                return;
            }
        }
    }

    private void WorldSSBossUpdate()
    {
        if (SingletonObject<WorldBossManager>.GetInst().m_stbiSSBossInfoList.Count != 0) //SS
        {
            m_fEscapeTime = SingletonObject<WorldBossManager>.GetInst().GetSSBossTime();
            // Mirrors the S case for the SS list and its own countdown.
            if (m_fEscapeTime == 0)
            {
                SingletonObject<WorldBossManager>.GetInst().CalculateRemoveSSItem();
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999220), Color.red);
                // The SS carousel is only rebuilt while SS is the mode on display; otherwise only its
                // countdown is set again.
                if (!m_bIsS)
                {
                    Init(false);
                }
                else
                {
                    SingletonObject<WorldBossManager>.GetInst().Calculatebosstime(false);
                }
            }
        }
        else
        {
            // An empty SS list closes the screen only while SS is displayed.
            if (!m_bIsS)
            {
                Close();
                return;
            }
        }
    }
    //具体的update操作
    public override void Update()
    {
        // Nothing is polled until the first grid reposition has set m_bIsInit.
        if (m_bIsInit)
        {
            if (m_bStartSUpdate)
            {
                WorldSBossUpdate();
            }

            if (m_bStartSSUpdate)
            {
                WorldSSBossUpdate();
            }
        }
        base.Update();
    }
    
    /// <summary>
    /// Repeats the AddEvent tally so the label reflects the current item count.
    /// </summary>
    public void SetVolume()
    {
        List<PackItemInfo> normalItemList = SingletonObject<ItemManager>.GetInst().GetNormalItemList();
        uint uiNum = 0;
        if (normalItemList != null)
        {
            for (int index = 0, max = normalItemList.Count; index < max; index++)
            {
                if (normalItemList[index].uiItemId == DEFINE.ITEM_CHALLENGEVOLUME)
                {
                    uiNum += normalItemList[index].uiItemNum;
                }
            }
            m_uiSSVolume = uiNum;
        }
        m_ResourceValue.Text = m_uiSSVolume.ToString();
    }

    public void SetEnergy()
    {
        stPlayerInfo pi = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        // In S mode the resource label shows the player's S boss energy.
        m_ResourceValue.Text = pi.uiSBossVigor.ToString();
    }

    public void Init(bool isS)
    {
        m_bIsS = isS;
        // Old grid items and the card list are cleared before the list for the chosen mode is
        // rebuilt.
        m_cdcBossInfo.ClearItem();
        m_BossInfoPanelList.Clear();
        List<stBossInfo> list = null ;
        if (isS)
        {
            list = SingletonObject<WorldBossManager>.GetInst().m_stbiBossInfoList;
            m_PanelName.Text = CGUITextLoader.GetText(9960001);
            SingletonObject<WorldBossManager>.GetInst().Calculatebosstime(isS);
            m_bStartSUpdate = true;
            // The add button is rewired per mode: energy purchase with confirmation for S, direct
            // volume purchase for SS.
            m_cbAddVigor.SetClickDelegate(AddVigor);
            m_csResourceIcon.SetSprite("resource_enargy");
            SetEnergy();
        }
        else
        {
            list = SingletonObject<WorldBossManager>.GetInst().m_stbiSSBossInfoList;
            m_PanelName.Text = CGUITextLoader.GetText(9960002);
            SingletonObject<WorldBossManager>.GetInst().Calculatebosstime(isS);
            m_bStartSSUpdate = true;
            m_cbAddVigor.SetClickDelegate(AddSuperVigor);
            m_csResourceIcon.SetSprite("resource_exp");
            SetVolume();
        }
        //初始化boss模型
        m_blBossavatorList = new BossLoading[list.Count];
        //初始化界面
        for (int i = 0, max = list.Count; i < max; ++i)
        {
            BossInfoComponent cmp = new BossInfoComponent(m_cdcBossInfo);
            cmp.InitBossInfo(list[i],m_ssvScroView);
            m_blBossavatorList[i] = new BossLoading(false);
            m_blBossavatorList[i].Init();
            // Models sit 1000 units apart on x (1000, 2000, ...), so they do not overlap.
            m_blBossavatorList[i].SetPosition(new Vector3(1000*(i + 1), 0, 0));
            m_blBossavatorList[i].CreateBossWithBG(list[i].uiBossIndex);
            cmp.LoadModel(m_blBossavatorList[i],i);
            m_BossInfoPanelList.Add(cmp);
        }
        // Setup finishes in OnGridReposition, which runs once the grid has laid out the new cards.
        m_cdcBossInfo.CDynamicUIGrid.onReposition = OnGridReposition;
        m_cdcBossInfo.RepositionNow(true);
    }

    //设置启用按钮
    public void Control(bool enable)
    {
        // Shows or hides the challenge button, unlike the Enabled toggle in WorldBossInfoOnCenter.
        m_cbStartChallenge.SetActive(enable);
    }

    private void AddVigor(CButton button)
    {
        if (button == null)
            return;
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        // Price rises by 100 every two purchases: counts 0 and 1 cost 100, counts 2 and 3 cost
        // 200, count 4 costs 300.
        int price = ((player.GetPlayerInfo().uiSBossVigorCount+1)/2)*100;
        if (((player.GetPlayerInfo().uiSBossVigorCount+1)%2)>0)
        {
            price += 100;
        }
        string content = CGUITextLoader.GetTextS(9960008,price);
        // OnBuyVigor runs only if the player confirms.
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(content,PopFrameType.okCancelButton,OnBuyVigor);
    }

    private void OnBuyVigor()
    {
        // Sends a fixed item id and amount to the shop for an energy purchase.
        SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.Energy, 85000001, 120);
    }

    private void AddSuperVigor(CButton button)
    {
        if (button == null)
            return;
        // Buys one challenge volume at once, with no confirmation prompt.
        SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.ChallengeVolume, 84000012, 1);
    }

    private void OnGridReposition()
    {
        // Centering is re-enabled and card scales recomputed before the first card is centered.
        m_csvMyScrollCenter.enabled = true;
        WorldBossInfoOnCenter();
        if (!m_bIsCheck)
        {
            CenterFirst();
        }
        else
        {
            m_bIsCheck = false;
        }
        m_bIsInit = true;
    }
    //居中头个boss
    private void CenterFirst()
    {
        BossInfoComponent component = null ;
        // With no bosses the screen closes and home opens; component stays null, so nothing is
        // centered.
        if (m_BossInfoPanelList.Count == 0)
        {
            Release();
            base.Close(null);
            SingletonObject<HomeMainMediator>.GetInst().Open();
        }
        if (component == null && m_BossInfoPanelList.Count != 0)
        {
            component = m_BossInfoPanelList[0];
        }
        if (component!= null)
        {
            m_csvMyScrollCenter.CenterOn(component.GetTransform());
        }
    }

    private void OnClose(CButton button)
    {
        // A null button is ignored; otherwise models are freed before returning to the home
        // screen.
        if (button == null)
            return;
        Release();
        base.Close(null);
        SingletonObject<HomeMainMediator>.GetInst().Open();
    }

    //释放boss模型
    public void Release()
    {
        if (m_cdcBossInfo != null)
        {
            m_cdcBossInfo.ClearItem();
        }

        if (m_blBossavatorList != null)
        {
            for (int i = 0, max = m_blBossavatorList.Length; i < max; i++)
            {
                if (m_blBossavatorList[i] != null)
                {
                    // Slots are nulled so a second Release skips them.
                    m_blBossavatorList[i].Release(eObjectDestroyType.Memory);
                    m_blBossavatorList[i] = null;
                }
            }
        }
    }
    //开始挑战
    private void OnStartChallenge(CButton button)
    {
        if (button == null)
            return;

        if (m_bIsS)
        {
            // Too little energy shows the same purchase prompt and price as AddVigor instead of
            // challenging.
            if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiSBossVigor < m_bicBossInfoPanel.GetBossinfo().uiVigor)
            {
                CPlayer player = SingletonObject<CPlayer>.GetInst();
                int price = ((player.GetPlayerInfo().uiSBossVigorCount + 1) / 2) * 100;
                if (((player.GetPlayerInfo().uiSBossVigorCount + 1) % 2) > 0)
                {
                    price += 100;
                }
                string content = CGUITextLoader.GetTextS(9960008, price);
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(content, PopFrameType.okCancelButton, OnBuyVigor);
                return;
            }
        }
        else
        {
            // m_uiSSVolume is refreshed only by AddEvent and SetVolume, so this check uses the
            // last count taken.
            if (m_uiSSVolume < 1)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9960003), Color.red);     
                return;
            }
        }
        if (m_bicBossInfoPanel != null)
        {
            // The centered boss is copied into the public BossInfo before the challenge request is
            // sent.
            BossInfo = m_bicBossInfoPanel.GetBossinfo();
            SingletonObject<WorldBossManager>.GetInst().AskStartChallenge(BossInfo);
        }
    }
}
