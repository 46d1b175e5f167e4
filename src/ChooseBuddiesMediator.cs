/*
 * Drives a screen that lists partners under five star tabs (N, R, S, SR, SSR for stars 1 to 5),
 * shows one partner's name, power digits and 3D model, and sends activate or ChuZhan requests. A
 * caller sets the selection type through SelectPartner, which opens the screen. Open builds
 * per-star key lists from the static partner table, cuts them into four-slot BuddiesGrounp rows
 * and shows the first entry. Tab handlers call ShowCurBuddyInfo, which swaps the avatar and the
 * action buttons. ChuZhanScucces and ActiveSuccess apply results, and Close clears the rows and
 * lists before handing control back to the screen the selection type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XLua;

/// <summary>游匣上阵界面
[Hotfix(HotfixFlag.Stateless)]
class ChooseBuddiesMediator : BaseMediator
{
    // 星级按钮
    CCheckbox m_cbxN;
    CCheckbox m_cbxR;
    CCheckbox m_cbxS;
    CCheckbox m_cbxSR;
    CCheckbox m_cbxSSR;
    /// <summary>
    /// One marker per star tab. SetChuzhanIcon shows at most one, on the tab whose list holds
    /// partnerManager.fightId.
    /// </summary>
    CSprite[] m_spChuZhan = new CSprite[5];
    /// <summary>
    /// Scroll containers for the five star tabs. Each one receives that star's BuddiesGrounp rows
    /// and is emptied by Close.
    /// </summary>
    CDynamicComponent m_budddyComponent_N;
    CDynamicComponent m_budddyComponent_R;
    CDynamicComponent m_budddyComponent_S;
    CDynamicComponent m_budddyComponent_SR;
    CDynamicComponent m_budddyComponent_SSR;
    UIScrollView m_scrollView;

    CLabel m_labBuddyName;
    CLabel m_labBuddyLevel;

    /// <summary>
    /// Six digit sprites for the power value, filled right-aligned by SetUiPartnerFight.
    /// </summary>
    CSprite[] GSsprite = new CSprite[6];
    CButton m_btnFullClose;
    CButton m_btnChuZhan;
    CButton m_btnRest;
    CButton m_btnActive;
    CButton m_btnClose;

    /// <summary>
    /// Partner currently shown. onChuZhanClick and onActiveClick send its BuddyKey, so it must be
    /// non-null when they run.
    /// </summary>
    BuddiesComponent curComponent;

    /// <summary>
    /// Avatar loader for the shown partner. InitPartnerAvatar replaces it, and releaseAvarta frees
    /// it before each new one and in CloseWindow.
    /// </summary>
    BuddiesLoading mAvataLoad;
    CUITexture m_modelTexture;

    /// <summary>
    /// Slots per row. AddBuddyByStar pads a short final row with key 0 up to this count.
    /// </summary>
    int CountEachLine = 4;

    /// <summary>
    /// Five key lists indexed by star minus one. CreateTuJian rebuilds them on each Open, and Close
    /// clears them.
    /// </summary>
    List<uint>[] m_PartnerList;
    /// <summary>
    /// All rows of all five tabs, in star order from 1 to 5. The index array records where each
    /// star's rows start.
    /// </summary>
    List<BuddiesGrounp> m_buddiesGrounpList = new List<BuddiesGrounp>();
    Camera imageCamera;
    PartnerManager partnerManager;

    /// <summary>
    /// Set by SelectPartner before Open. Open, CreateTuJian, CloseWindow and Close all branch on
    /// it.
    /// </summary>
    private eSelectParnterType m_selectType;

    public eSelectParnterType selectType
    {
        get { return m_selectType; }
    }

    /// <summary>
    /// Binds panel elements by name and hooks up handlers. The three action buttons, the
    /// full-screen close button and the markers start hidden until Open or ShowCurBuddyInfo shows
    /// them.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        m_cbxN = panel.GetElementBase("(Toggle)n") as CCheckbox;
        m_cbxN.SetClickDelegate(onCBXClick_N);
        m_cbxR = panel.GetElementBase("(Toggle)r") as CCheckbox;
        m_cbxR.SetClickDelegate(onCBXClick_R);
        m_cbxS = panel.GetElementBase("(Toggle)s") as CCheckbox;
        m_cbxS.SetClickDelegate(onCBXClick_S);
        m_cbxSR = panel.GetElementBase("(Toggle)sr") as CCheckbox;
        m_cbxSR.SetClickDelegate(onCBXClick_SR);
        m_cbxSSR = panel.GetElementBase("(Toggle)ssr") as CCheckbox;
        m_cbxSSR.SetClickDelegate(onCBXClick_SSR);

        m_budddyComponent_N = panel.GetElementBase("(DynamicComponent)buddy_n") as CDynamicComponent;
        m_budddyComponent_R = panel.GetElementBase("(DynamicComponent)buddy_r") as CDynamicComponent;
        m_budddyComponent_S = panel.GetElementBase("(DynamicComponent)buddy_s") as CDynamicComponent;
        m_budddyComponent_SR = panel.GetElementBase("(DynamicComponent)buddy_sr") as CDynamicComponent;
        m_budddyComponent_SSR = panel.GetElementBase("(DynamicComponent)buddy_ssr") as CDynamicComponent;

        m_scrollView = panel.FindChild("center/Panel").GetComponent<UIScrollView>();
        m_labBuddyName = panel.GetElementBase("(Label)buddyname") as CLabel;
        m_labBuddyLevel = panel.GetElementBase("(Label)buddylevel") as CLabel;

        m_btnRest = panel.GetElementBase("(Button)rest") as CButton;
        m_btnRest.SetClickDelegate(OnRestClick);
        m_btnRest.SetActive(false);
        m_btnChuZhan = panel.GetElementBase("(Button)chuzhan") as CButton;
        m_btnChuZhan.SetClickDelegate(onChuZhanClick);
        m_btnChuZhan.SetActive(false);
        m_btnActive = panel.GetElementBase("(Button)active") as CButton;
        m_btnActive.SetClickDelegate(onActiveClick);
        m_btnActive.SetActive(false);
        m_btnFullClose = panel.GetElementBase("(Button)fullscreen") as CButton;
        m_btnFullClose.SetFullScreenButton();
        m_btnFullClose.SetClickDelegate(CloseWindow);
        m_btnFullClose.SetActive(false);

        m_modelTexture = panel.GetElementBase("(Texture)avatar") as CUITexture;

        for (int i = 0; i < 5; i++)
        {
            // Marker names run from 01 to 05, matching stars 1 to 5.
            m_spChuZhan[i] = panel.GetElementBase("(Sprite)chuzhanzhong_0" + (i+1).ToString()) as CSprite;
            m_spChuZhan[i].SetActive(false);
        }

        for (int i = 0; i < 6; i++)
        {
            // Digit sprites num1 to num6, from left to right.
            GSsprite[i] = panel.GetElementBase("(Sprite)num"+ (i + 1).ToString()) as CSprite;
        }

        m_btnClose = panel.GetElementBase("(Button)close") as CButton;
        m_btnClose.SetClickDelegate(CloseWindow);

        partnerManager = SingletonObject<PartnerManager>.GetInst();
    }

    /// <summary>
    /// Hands the guide system the activate button and its handler, in the pair form that
    /// EnterBattleGuide takes.
    /// </summary>
    public KeyValuePair<GameObject, ClickDelegate>  GetActiveKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>( m_btnActive.ElementObj ,onActiveClick);
    }


    public KeyValuePair<GameObject, ClickDelegate> GetChuZhanKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(m_btnChuZhan.ElementObj, onChuZhanClick);
    }


    /// <summary>
    /// Hides all six digit sprites, then shows the value's digits right-aligned. For 1234 the
    /// string has length 4, so max is 2: slots 2 to 5 show number_power_1 to number_power_4 and
    /// slots 0 and 1 stay hidden. A value of 0 lights only the last slot.
    /// </summary>
    private void SetUiPartnerFight(int fightValue)
    {
        string stringValue = fightValue.ToString();
        int max = 6 - stringValue.Length ;
        for ( int i = 0 ; i < 6 ; ++ i )
        {
            GSsprite[i].SetActive(false) ;
        }       

        for ( int i = max ; i < max + stringValue.Length ; ++ i )
        {
            GSsprite[i].SetActive(true);
            GSsprite[i].SetSprite("number_power_" + stringValue[i - max], false);
        }       
    }

    /// <summary>
    /// Stores the type and opens the screen if it is closed. When the screen is already open, only
    /// the type changes, and the lists built for the earlier type stay until the next Open.
    /// </summary>
    public void SelectPartner(eSelectParnterType type)
    {
        m_selectType = type;
        if (!isOpen)
        {
            Open();
        }
    }
    
  

    /// <summary>
    /// Finds the camera by the given path, adds a FastBlur image effect to it and sets the blur
    /// parameters. Only the Arena case calls it.
    /// </summary>
    void OpenEffect(string cameraname = "UIRoot(2D)(1)/UICamera")
    {
        imageCamera = GameObject.Find(cameraname).GetComponent<Camera>();
        SingletonObject<ImageEffectManager>.GetInst().
        CreateImageEffect(imageCamera,
                            eImageEffect.FastBlur,
                            8);
        SingletonObject< ImageEffectManager>.GetInst().
        SetFastBlurParam(1,
                          3.0f, 0.25f);
    }

    /// <summary>
    /// The order matters. The lists are built, then refreshed, then the first entry is shown. The
    /// first entry is taken from group 0, or the empty state is shown when no group exists.
    /// </summary>
    public override void Open()
    {
        base.Open();
        // Arena blurs the UI camera and shows the full-screen close button. PVE shows that button
        // without blur. Other types change nothing here.
        switch (m_selectType)
        {
            case eSelectParnterType.Arena:
                OpenEffect();
                m_btnFullClose.SetActive(true);
                break;
            case eSelectParnterType.Boos:
                break;
            case eSelectParnterType.Escort:
                break;
            case eSelectParnterType.Moor:
                break;
            case eSelectParnterType.Tower:
                break;
            case eSelectParnterType.Home:
                break;
            case eSelectParnterType.PVE:
                m_btnFullClose.SetActive(true);
                break;
        }
        
     
        CreateTuJian();
        RefreshTuJian();
        ShowCurBuddyInfo(m_buddiesGrounpList.Count > 0 ? m_buddiesGrounpList[0].itemList[0] : null);
        SetChuzhanIcon();
        // The screen starts on the N tab.
        m_cbxN.IsChecked = true;
        // During the JiuGuan guide, the next step points at the SSR tab and its handler.
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            SingletonObject<BattleGuideManager>.GetInst().
            EnterBattleGuide(new KeyValuePair<GameObject, CheckboxClickDelegate>(m_cbxSSR.ElementObj, onCBXClick_SSR),
                               this,
                               false,
                               false,
                               1);
        }
    }
    
    /// <summary>
    /// Handler for both close buttons. It undoes per-type state, releases the avatar, then calls
    /// Close, which restores the calling screen. During JiuGuan it also moves the guide to the
    /// TeamInfoCommonMediator target and marks the guide Finish, so this step runs only once.
    /// </summary>
    void CloseWindow(CButton source)        
    {    
        switch(m_selectType)
        {
            case eSelectParnterType.Arena:
                m_btnFullClose.SetActive(false);
                break;
            case eSelectParnterType.Boos:
                break;
            case eSelectParnterType.Escort:
                break;
            case eSelectParnterType.Moor:
                break;
            case eSelectParnterType.Tower:
                break;
            case eSelectParnterType.Home:
                // Home shows the team board and the top objects again.
                SingletonObject<BuddiesTeamMediator>.GetInst().HideMainBorad(true);
                SingletonObject<TeamInfoCommonMediator>.GetInst().SetTopObjActive(true);
                break;
            case eSelectParnterType.PVE:
                m_btnFullClose.SetActive(false);
                 break;
        }
        // Done here because Close itself does not release the avatar.
        releaseAvarta();
        Close();
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.7f, 1.2f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f));
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<TeamInfoCommonMediator>.GetInst().GetKeyValue(),
                                                                            SingletonObject<TeamInfoCommonMediator>.GetInst(),
                                                                            false, 
                                                                            false, 
                                                                            3);
            SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
        }
    }

    /// <summary>
    /// Builds a new loader on each call and renders the partner into m_modelTexture. The aspect is
    /// texture width over height, so a 512 by 1024 texture gives 0.5. ShowCurBuddyInfo releases the
    /// previous loader before calling this.
    /// </summary>
    public void InitPartnerAvatar(uint partnerId)
    {
        mAvataLoad = new BuddiesLoading(true, false);
        mAvataLoad.Init();
        mAvataLoad.SetPosition(new Vector3(100, 100, 0));
        mAvataLoad.Depth = 31;
        mAvataLoad.GetCamera.transform.localPosition = new Vector3(-4.15f, -1.85f, 3.5f);
        mAvataLoad.CreatePartner(partnerId , 0 , 190 , 357);
        mAvataLoad.SetAspect((float)(m_modelTexture.MyTexture.width / (float)m_modelTexture.MyTexture.height));
        mAvataLoad.SetUITexture = m_modelTexture;
    }
    /// <summary>
    /// Clears the rows and cached lists, then returns to the screen the type came from. Arena
    /// reopens ArenaReadyMediator if needed, Home makes BuddiesTeamMediator reload its info and
    /// avatar, and PVE opens and shows BattlePrewarChoseMediator. It needs m_PartnerList from
    /// CreateTuJian, so Close must follow an Open.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);

        //释放界面组件 
        m_budddyComponent_N.ClearItem();
        m_budddyComponent_R.ClearItem();
        m_budddyComponent_S.ClearItem();
        m_budddyComponent_SR.ClearItem();
        m_budddyComponent_SSR.ClearItem();
        // 释放缓存列表
        for (int select = 0; select < 5; ++select)
        {
            m_PartnerList[select].Clear();
        }

        switch(m_selectType)
        {
            case eSelectParnterType.Arena:
                if (!SingletonObject<ArenaReadyMediator>.GetInst().IsOpen)
                {
                    SingletonObject<ArenaReadyMediator>.GetInst().Open();
                }
                break;
            case eSelectParnterType.Boos:
                break;
            case eSelectParnterType.Escort:
                break;
            case eSelectParnterType.Moor:
                break;
            case eSelectParnterType.Tower:
                break;
            case eSelectParnterType.Home:
                SingletonObject<BuddiesTeamMediator>.GetInst().SetBuddyInfo();
                SingletonObject<BuddiesTeamMediator>.GetInst().releaseAvarta();
                SingletonObject<BuddiesTeamMediator>.GetInst().InitPartnerAvatar();
                break;
            case eSelectParnterType.PVE:
                if (!SingletonObject<BattlePrewarChoseMediator>.GetInst().IsOpen)
                {
                    SingletonObject<BattlePrewarChoseMediator>.GetInst().Open();
                }
                SingletonObject<BattlePrewarChoseMediator>.GetInst().Show(true);
                break;

        }
        
    }

    /// <summary>
    /// Sorts static partner keys into five lists by star, with star 1 going to list 0. Arena and
    /// PVE keep only partners that partnerManager has info for, Home keeps every partner in the
    /// table, and other types keep none, which leaves every tab empty.
    /// </summary>
    private void CreateTuJian()
    {
        // 使用静态数据库
        Dictionary<uint, CPartnerLoader> dict = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetDict();
        m_PartnerList = new List<uint>[] { new List<uint>(), new List<uint>(), new List<uint>(), new List<uint>(), new List<uint>() };
        foreach (KeyValuePair<uint, CPartnerLoader> item in dict)
        {
            // 使用静态数据
            switch (m_selectType)
            {
                case eSelectParnterType.Arena:
                    if (partnerManager.GetPartnerInfo(item.Key) != null)
                    {
                        m_PartnerList[item.Value.star - 1].Add(item.Key);
                    }
                    break;
                case eSelectParnterType.Boos:
                    break;
                case eSelectParnterType.Escort:
                    break;
                case eSelectParnterType.Moor:
                    break;
                case eSelectParnterType.Tower:
                    break;
                case eSelectParnterType.Home:
                    m_PartnerList[item.Value.star - 1].Add(item.Key);
                    break;
                case eSelectParnterType.PVE:
                    if (partnerManager.GetPartnerInfo(item.Key) != null)
                    {
                        m_PartnerList[item.Value.star - 1].Add(item.Key);
                    }
                    break;
            }
        }
        // 遍历界面，刷新列表
        m_buddiesGrounpList.Clear();
        AddBuddyByStar(m_budddyComponent_N, m_PartnerList[0], 1);
        AddBuddyByStar(m_budddyComponent_R, m_PartnerList[1], 2);
        AddBuddyByStar(m_budddyComponent_S, m_PartnerList[2], 3);
        AddBuddyByStar(m_budddyComponent_SR, m_PartnerList[3], 4);
        AddBuddyByStar(m_budddyComponent_SSR, m_PartnerList[4], 5);
    }

    /// <summary>
    /// Hides all markers, then lights the one for the first tab whose list holds fightId and stops,
    /// so at most one marker shows.
    /// </summary>
    private void SetChuzhanIcon()
    {
        foreach(var item in m_spChuZhan)
        {
            item.SetActive(false);
        }
        for (int i = 0; i < 5; ++i)
        {
            foreach (uint key in m_PartnerList[i])
            {
                if (partnerManager.fightId == key)
                {
                    m_spChuZhan[i].SetActive(true);
                    
                    return;
                }
            }
        }
    }
    
      
    /// <summary>
    /// Lets each row redraw its items. Called after the fight or active state changes.
    /// </summary>
    private void RefreshTuJian()
    {
        foreach (BuddiesGrounp grounp in m_buddiesGrounpList)
        {
            grounp.Refresh();
        }
    }
    // 界面显示
    public void ShowCurBuddyInfo(BuddiesComponent compnent)
    {
        releaseAvarta();
        curComponent = compnent;
        // 空列表 
        if (compnent == null)
        {
            m_labBuddyName.Text = string.Empty;
            SetUiPartnerFight(0);
            m_btnActive.SetActive(false);
            m_btnChuZhan.SetActive(false);
            m_btnRest.SetActive(false);
            return;
        }
        compnent.SetCheckBoxState();
        // 使用静态数据
        CPartnerLoader partner_info = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(curComponent.BuddyKey);
        m_labBuddyName.Text = partner_info.name;

        int gsValue = SingletonObject<PartnerManager>.GetInst().GetPartnerGS(curComponent.BuddyKey);
        SetUiPartnerFight(gsValue);
        // A partner that is not active shows the activate button, an active one not fighting shows
        // ChuZhan, and a fighting one shows rest.
        SetButtonActive(!curComponent.isActive, !curComponent.isFight);
        InitPartnerAvatar(curComponent.BuddyKey);
    }

    private void releaseAvarta()
    {
        
        if (mAvataLoad != null)
        {
            mAvataLoad.Release(eObjectDestroyType.Memory);
        }
    }

    /// <summary>
    /// Shows at most one of the three buttons, in priority order: activate, then ChuZhan, then
    /// rest.
    /// </summary>
    private void SetButtonActive(bool bActive, bool bChuZhan)
    {
        m_btnActive.SetActive(false);
        m_btnChuZhan.SetActive(false);
        m_btnRest.SetActive(false);
        if (bActive)
        {
            m_btnActive.SetActive(true);
        }
        else if (bChuZhan)
        {
            m_btnChuZhan.SetActive(true);
        }
        else
        {
            m_btnRest.SetActive(true);
        }
    }

    /// <summary>
    /// Position of each star's first row in m_buddiesGrounpList, or -1 when that star has no
    /// partners. The tab handlers read it.
    /// </summary>
    int[] index = new int[5];
    
    /// <summary>
    /// Cuts the keys into rows of CountEachLine and pads the last row with key 0. Seven keys give a
    /// row of four and a row of three plus one 0. This star's index becomes the row count from just
    /// before its first row is added.
    /// </summary>
    private void AddBuddyByStar(CDynamicComponent dyComponent, List<uint> keyList, int star)
    {
        List<uint> lineItem = new List<uint>();
        if (keyList.Count == 0)
        {
            index[star - 1] = -1;
            return;
        }
        else
            index[star - 1] = m_buddiesGrounpList.Count;
        for (int i = 0; i < keyList.Count; ++i)
        {
            lineItem.Add(keyList[i]);
            if (lineItem.Count == CountEachLine)
            {
                BuddiesGrounp grounp = new BuddiesGrounp(this, dyComponent, lineItem, star, "component_buddy");
                m_buddiesGrounpList.Add(grounp);
                lineItem.Clear();
            }
        }
        if (lineItem.Count > 0)
        {
            for (int t = CountEachLine - lineItem.Count, j = 0; j < t; ++j)
            {
                lineItem.Add(0);
            }
            BuddiesGrounp grounp = new BuddiesGrounp(this, dyComponent, lineItem, star, "component_buddy");
            m_buddiesGrounpList.Add(grounp);
            lineItem.Clear();
        }
    }

    /// <summary>
    /// Each tab handler resets the scroll, then shows the first item of its star's first row, or
    /// the empty state when the index is -1.
    /// </summary>
    private void onCBXClick_N(CCheckbox source)
    {
        m_scrollView.ResetPosition();
        if (index[0] == -1)
        {
            ShowCurBuddyInfo(null);
            return;
        }
        ShowCurBuddyInfo(m_buddiesGrounpList[index[0]].itemList[0]);
    }

    private void onCBXClick_R(CCheckbox source)
    {
        m_scrollView.ResetPosition();
        if (index[1] == -1)
        {
            ShowCurBuddyInfo(null);
            return;
        }
        ShowCurBuddyInfo(m_buddiesGrounpList[index[1]].itemList[0]);
    }

    private void onCBXClick_S(CCheckbox source)
    {
        m_scrollView.ResetPosition();
        if (index[2] == -1)
        {
            ShowCurBuddyInfo(null);
            return;
        }
        ShowCurBuddyInfo(m_buddiesGrounpList[index[2]].itemList[0]);
    }

    private void onCBXClick_SR(CCheckbox source)
    {
        m_scrollView.ResetPosition();
        if (index[3] == -1)
        {
            ShowCurBuddyInfo(null);
            return;
        }
        ShowCurBuddyInfo(m_buddiesGrounpList[index[3]].itemList[0]);
    }

    /// <summary>
    /// Besides the usual tab behaviour, advances the JiuGuan guide to the first SSR item, read
    /// through index[4].
    /// </summary>
    private void onCBXClick_SSR(CCheckbox source)
    {
        m_scrollView.ResetPosition();
        if (index[4] == -1)
        {
            ShowCurBuddyInfo(null);
        }
        else
        {
            ShowCurBuddyInfo(m_buddiesGrounpList[index[4]].itemList[0]);
        }

        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0.0f, -2.0f, 0.0f), new Vector3(2.1f, 3.5f, 1.0f), new Vector3(0.0f, 0.0f, 90.0f));
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(m_buddiesGrounpList[index[4]].itemList[0].GetKeyValue(),
                                                                           this, 
                                                                           false, 
                                                                           false, 
                                                                           1);
        }
    }

    /// <summary>
    /// Sends id 0, which ChuZhanScucces treats as clearing the fight partner.
    /// </summary>
    private void OnRestClick(CButton source)
    {
        partnerManager.OnC2GChuZhanPartner(0);
    }

    /// <summary>
    /// Sends the shown partner's key, so it needs curComponent to be set.
    /// </summary>
    private void onChuZhanClick(CButton source = null)
    {
        partnerManager.OnC2GChuZhanPartner(curComponent.BuddyKey);
    }

    private void onActiveClick(CButton source = null)
    {

        partnerManager.OnC2GActivePartner(curComponent.BuddyKey);
    }

    /// <summary>
    /// Applies a ChuZhan result. Id 0 clears fightId and offers ChuZhan again, and any other id
    /// becomes fightId and offers rest. The markers and rows then redraw, and during JiuGuan the
    /// guide points at the close button.
    /// </summary>
    public void ChuZhanScucces(uint selectedId)
    {
        if (selectedId == 0)
        {
            SetButtonActive(false, true);
            partnerManager.fightId = 0;
        }
        else
        {
            SetButtonActive(false, false);
            partnerManager.fightId = selectedId;
        }
      
        SetChuzhanIcon();
        RefreshTuJian();
        m_scrollView.ResetPosition();

        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.7f, 1.2f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f));
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnClose.ElementObj, CloseWindow),
                                                                            this,
                                                                            false, 
                                                                            false, 
                                                                            3);
        }
    }
    /// <summary>
    /// After activation the shown partner is active but not fighting, so only the ChuZhan button
    /// shows, and the guide then points at it.
    /// </summary>
    public void ActiveSuccess()
    {
        RefreshTuJian();
        SetButtonActive(false, true);

        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            
            SingletonObject<BattleGuideManager>.GetInst().
            EnterBattleGuide(GetChuZhanKeyValue(),
                               this,
                               false,
                               false,
                               1);
        }
    }

    
}
