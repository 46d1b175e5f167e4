/*
 * Drives the VIP panel, which has three tabs: privileges, gift packs and diamond recharge.
 * AddEvent caches the widgets and builds the privilege and gift rows for level 0. Open then builds
 * eleven level entries and the platform-filtered diamond goods, fills the experience header and
 * centers the level list on the player's level. When centering ends, onCenterFinish picks the
 * entry nearest the center and rebuilds that level's rows through SetVIPItem. Close clears the
 * built lists and reopens the mediator that OpenDiamond closed, unless that mediator is an
 * ADsMediator.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix, LuaCallCSharp]
public class VIPMediator : CommonMediator
{
    /// <summary>
    /// Cached results of CPlayer.vipLevel. The level is the return value, while experience and the
    /// next-level amount come back through the ref arguments. Several methods refresh all three
    /// before reading them.
    /// </summary>
    private uint m_vipLevel = 0;
    private uint m_vipExp = 0;
    private uint m_vipNextExp = 0;
    #region
    private GameObject vipscroll;
    private GameObject vipfuncscroll;
    private GameObject chongzhiscroll;
    private GameObject libaoscroll;

    private CSprite m_libaolevel;
    private CSprite m_tequanlevel;
    private CSprite m_reachlevel;

    private CSprite m_toplevel;
    private CSprite m_toprightlevel;
    private CLabel m_tequanCount;
    private CLabel m_topCount;
    private CProgressBar m_topExpBar;

    private CButton closeButton;
    private CButton libaolingquButton;
    private CButton dachenglibaolingquButton;


    private CDynamicComponent vipListDynamic;
    private CDynamicComponent vipFuncListDynamic;
    private CDynamicComponent libaoDynamic;
    private CDynamicComponent chongzhiDynamic;


    private CCheckbox tequanTabButton;
    private CCheckbox libaoTabButton;
    private CCheckbox chongzhiTabButton;

    /// <summary>
    /// Text ids for the privilege rows, indexed by the same 0 to 6 slot that GetStuff reads. The
    /// seven entries must stay in step with its switch cases.
    /// </summary>
    uint[] m_vipstr = new uint[] { 9970001, 9970003, 9970004, 9970005, 9970006, 9970002 , 9970020 };
    #endregion
    /// <summary>
    /// Level entries built by Open. The list index equals the VIP level, and both the centering
    /// calls and onCenterFinish rely on this.
    /// </summary>
    List<CPanel> vipComponents = new List<CPanel>();
    /// <summary>
    /// Privilege rows of vipFuncListDynamic, rebuilt on every SetVIPItem call.
    /// </summary>
    List<CPanel> vipPanelComponents = new List<CPanel>();
    List<CPanel> chongzhiPanelComponents = new List<CPanel>();

    private CDynamicComponent vipDynamic;
    private UICenterOnChild mCenterScrollView;
    private UIScrollView scrollView;

    public VIPMediator() { }

    private CPlayer players;
    /// <summary>
    /// Mediator closed by OpenDiamond. Close reopens it and then forgets it.
    /// </summary>
    private BaseMediator lastMediator = null;

    /// <summary>
    /// open mediator from other com
    /// </summary>
    /// <param name="mediator"></param>
    public void OpenDiamond(BaseMediator mediator)
    {
        // Opening from itself would close this panel and record it as its own return target, so
        // the call is ignored.
        if (mediator == this)
            return;

        lastMediator = mediator;
        // For a ChoukaMediator, the shared singleton instance is recorded instead of the passed
        // object, so Close reopens the singleton.
        if(mediator is ChoukaMediator)
        {
            lastMediator = SingletonObject<ChoukaMediator>.GetInst();
        }
        Debug.Log(lastMediator.PanelName);
        lastMediator.Close();
        Open();
        // Open selects the privilege tab, so the recharge tab is set afterwards. Both the checkbox
        // and its handler are called so that the visible scroll areas switch.
        chongzhiTabButton.IsChecked = true;
        OnChongzhiTabChange(chongzhiTabButton, true);
    }

    public override void Open()
    {
        base.Open();
        players = SingletonObject<CPlayer>.GetInst();
        tequanTabButton.IsChecked = true;
        OnTeQuanTabChange(tequanTabButton, true);
        // Hooks the end of centering to onCenterFinish. This only happens when AddEvent found the
        // scroll view.
        if (scrollView != null)
        {
            mCenterScrollView.onFinished = onCenterFinish;
        }

        
        //add vip item
        for (int i = 0; i < 11; ++i)
        {
            CPanel vipitempanel = vipDynamic.AddItem("componet_vip", true);
            vipitempanel.ElementObj.name = "componet_vip" + i;
            (vipitempanel.GetElementBase("(Sprite)vipgridlevel") as CSprite).SetSprite("vip" + i, true);
            (vipitempanel.GetElementBase("(Sprite)vipgridlevel") as CSprite).LocalScale = new Vector3(1.2f, 1.2f, 0.0f);
            vipitempanel.LocalPosition = new Vector3(0.0f, -82 * i, 0.0f);
            vipComponents.Add(vipitempanel);
        }

        //add diamond item
        int diamonditemindex = 0;
        // Only goods on shop page 6 are shown, and the platform decides which of them appear.
        // MyCard builds keep pay ids containing mycard, Google builds keep ids containing cs, and
        // other builds keep all. The index counts only added goods, so the row has no gaps.
        foreach (KeyValuePair<uint, CShopLoader> rd in SingletonObject<global::CStaticDownload<CShopLoader>>.GetInst().GetDict())
        {
            if (rd.Value.page == 6)
            {
                switch (SingletonBehaviour<ClientMain>.GetInst().PlatformType)
                {
                    case eVersionPlatform.HaiwaiMyCard:
                        if (rd.Value.PayId.Contains("mycard"))
                        {
                            AddDiamondGood(rd.Value, diamonditemindex);
                            ++diamonditemindex;
                        }
                        break;
                    case eVersionPlatform.HaiwaiGoogle:
                        if (rd.Value.PayId.Contains("cs"))
                        {
                            AddDiamondGood(rd.Value, diamonditemindex);
                            ++diamonditemindex;
                        }
                        break;
                    default:
                        AddDiamondGood(rd.Value, diamonditemindex);
                        ++diamonditemindex;
                        break;
                }
            }
        }
        //add libao item
        vipPanelComponents.Clear();
        // Seven empty placeholder rows. SetVIPItem clears and replaces them the next time it runs,
        // for example from onCenterFinish.
        vipFuncListDynamic.ClearItem();
        for (int i = 0; i < 7; ++i)
        {
            CPanel vippanel = vipFuncListDynamic.AddItem("component_vipitem", true);
            vippanel.ElementObj.name = "componet_vipitem" + i;
            // Four items per line, 170 units apart across and 145 units down. For example, i = 5
            // gives (170, -145).
            vippanel.LocalPosition = new Vector3(170 * (i % 4), -145 * (i / 4), 0.0f);
            vipPanelComponents.Add(vippanel);
        }

        // The bar treats the next-level value as the amount still needed and fills exp / (exp +
        // needed). So 300 with 700 needed fills 0.3, and the label shows the needed amount divided
        // by 10, here 70.
        m_vipLevel = players.vipLevel(ref m_vipExp, ref m_vipNextExp);
        m_toplevel.SetSprite("vip" + m_vipLevel, false);
        m_toprightlevel.SetSprite("vip" + (m_vipLevel + 1), false);
        m_topCount.Text = (m_vipNextExp / 10).ToString();
        m_topExpBar.SetValue((float)m_vipExp / ((float)m_vipExp + (float)m_vipNextExp));

        // Because the list index is the level, level 3 centers on the entry named componet_vip3.
        if (m_vipLevel > 0)
        {
            vipDynamic.ElementObj.GetComponent<UICenterOnChild>().CenterOn(vipComponents[(int)m_vipLevel].ElementObj.transform);
        }
        else {
            vipDynamic.ElementObj.GetComponent<UICenterOnChild>().CenterOn(vipComponents[0].ElementObj.transform);
        }
        SetMeiribaoxiang();
        CheckVIPReach();
    }
    /// <summary>
    /// Repeats only Open's header update, without rebuilding any list.
    /// </summary>
    public void RefreshEXP()
    {
        m_vipLevel = SingletonObject<CPlayer>.GetInst().vipLevel(ref m_vipExp, ref m_vipNextExp);
        m_toplevel.SetSprite("vip" + m_vipLevel, false);
        m_toprightlevel.SetSprite("vip" + (m_vipLevel + 1), false);
        m_topCount.Text = (m_vipNextExp / 10).ToString();
        m_topExpBar.SetValue((float)m_vipExp / ((float)m_vipExp + (float)m_vipNextExp));
    }
    /// <summary>
    /// Builds one diamond good row at x = 250 * index. The row is named after its shop id because
    /// OnBuyDiamondButton parses the clicked button's parent name back into that id, so the buy
    /// button must stay a direct child of the row. The new mark and bonus text show only while the
    /// player has not recharged this product.
    /// </summary>
    void AddDiamondGood(CShopLoader loader, int index)
    {
        CPanel diamondgoodcomponent = chongzhiDynamic.AddItem("component_diamondgooditem", true);
        diamondgoodcomponent.ElementObj.name = loader.shopId.ToString();
        (diamondgoodcomponent.GetElementBase("(Label)diamondgoodtitle01") as CLabel).Text = loader.number.ToString();
        (diamondgoodcomponent.GetElementBase("(Sprite)diamondframe01") as CSprite).SetSprite(loader.Icon, false);
        (diamondgoodcomponent.GetElementBase("(Label)diamondgooddis02") as CLabel).Text = CGUITextLoader.GetTextS(9970007, loader.number);
        (diamondgoodcomponent.GetElementBase("(Sprite)diamondnew01") as CSprite).SetActive(!players.CheckRechargeByProductID(loader.GetKey()));
        (diamondgoodcomponent.GetElementBase("(Label)diamondgooddis02") as CLabel).SetActive(!players.CheckRechargeByProductID(loader.GetKey()));
        (diamondgoodcomponent.GetElementBase("(Label)diamondgooddis01") as CLabel).Text = CGUITextLoader.GetTextS(9970008, loader.number);
        (diamondgoodcomponent.GetElementBase("(Label)diamondgoodprice01") as CLabel).Text = CGUITextLoader.GetText(9999269) + loader.price.ToString();
        (diamondgoodcomponent.GetElementBase("(Button)diamondgoods01") as CButton).SetClickDelegate(OnBuyDiamondButton);
        diamondgoodcomponent.LocalPosition = new Vector3(250 * index, 0.0f, 0.0f);
        chongzhiPanelComponents.Add(diamondgoodcomponent);
    }
    /// <summary>
    /// The daily gift button stays disabled while the stored next reward time is still ahead of the
    /// current time. It is enabled once that time is reached.
    /// </summary>
    public void SetMeiribaoxiang()
    {
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiVipNextRewardTime > SingletonBehaviour<ClientMain>.GetInst().GetLongTime())
        {
            libaolingquButton.Enabled = false;
        }
        else
        {
            libaolingquButton.Enabled = true;
        }
    }
    /// <summary>
    /// When the reach reward can be claimed, the button is enabled with a fresh particle and the
    /// icon shows the reach level. Otherwise the button is disabled and the icon shows the player's
    /// next level.
    /// </summary>
    public void CheckVIPReach()
    {
        var stone = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().GetVIPReach();
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().CanGetVIPReach())
        {
            dachenglibaolingquButton.Enabled = true;
            // Releases any existing particle before creating the new one.
            dachenglibaolingquButton.ReleaceParticle(eObjectDestroyType.Memory);
            dachenglibaolingquButton.CreateParticle(10002309, onEffectLoadComplete, true);
            m_reachlevel.SetSprite("vip" + stone, true);
        }
        else{
            dachenglibaolingquButton.Enabled = false;
            m_vipLevel = SingletonObject<CPlayer>.GetInst().vipLevel(ref m_vipExp, ref m_vipNextExp);
            m_reachlevel.SetSprite("vip" + (m_vipLevel + 1), true);
        }
    }

    /// <summary>
    /// Runs when a button particle has loaded. Every child transform is moved to the local origin,
    /// the effect is doubled in size when args[0] is true, and the first child's render queue is
    /// set to 3500 and enabled. CheckVIPReach and AddCanOpenBaoXiangEffect pass true when creating
    /// particles; AddOpenBaoXiangEffect passes false.
    /// </summary>
    private void onEffectLoadComplete(params object[] args)
    {
       
        if (dachenglibaolingquButton.EffectObj != null)
        {
            Transform[] ts = dachenglibaolingquButton.EffectObj.EffectObj.GetComponentsInChildren<Transform>();
            for (int i = 0; i < ts.Length; ++i)
            {
                ts[i].localPosition = Vector3.zero;
            }
            if ((bool)args[0])
            {
                dachenglibaolingquButton.EffectObj.EffectObj.transform.localScale = new Vector3(2, 2, 1);
            }
            UIEffectRendererQueueManage renderQueue = dachenglibaolingquButton.EffectObj.EffectObj.transform.GetChild(0).GetComponent<UIEffectRendererQueueManage>();
            renderQueue.RendererQueue = 3500;
            renderQueue.enabled = true;
        }
    }

    /// <summary>
    /// Caches each widget by element path and wires the buttons and tab checkboxes. The scroll
    /// areas are the grandparents of each dynamic list, and these are what the tab handlers show
    /// and hide. It ends by building level 0's rows, so both lists have content before any
    /// centering.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        m_reachlevel = panel.GetElementBase("(Sprite)baoxianglevelicon") as CSprite;
        m_libaolevel= panel.GetElementBase("(Sprite)vipnextlevellibao") as CSprite;
        m_tequanlevel = panel.GetElementBase("(Sprite)vipnextleveltequan") as CSprite;
        m_toplevel = panel.GetElementBase("(Sprite)viplevel") as CSprite;
        m_toprightlevel = panel.GetElementBase("(Sprite)vipnextlevel") as CSprite;
        m_tequanCount = panel.GetElementBase("(Label)vipzuanshicounttequan") as CLabel;
        m_topCount = panel.GetElementBase("(Label)vipzuanshicount") as CLabel;

        closeButton = panel.GetElementBase("(Button)fanhui") as CButton;
        closeButton.SetClickDelegate(OnCloseButton);

        libaolingquButton = panel.GetElementBase("(Button)libaolingqu") as CButton;
        libaolingquButton.SetClickDelegate(OnLibaolingquButton);

        dachenglibaolingquButton = panel.GetElementBase("(Button)baoxiang") as CButton;
        dachenglibaolingquButton.SetClickDelegate(OnReachLibaolingquButton);

        chongzhiDynamic = panel.GetElementBase("(DynamicComponent)diamondgoodslist") as CDynamicComponent;
        libaoDynamic = panel.GetElementBase("(DynamicComponent)vipfunclistlibao") as CDynamicComponent;
        vipFuncListDynamic = panel.GetElementBase("(DynamicComponent)vipfunclist") as CDynamicComponent;
        vipListDynamic = panel.GetElementBase("(DynamicComponent)vipgrid") as CDynamicComponent;

        tequanTabButton = panel.GetElementBase("(Toggle)tequan") as CCheckbox;
        libaoTabButton = panel.GetElementBase("(Toggle)libao") as CCheckbox;
        chongzhiTabButton = panel.GetElementBase("(Toggle)chongzhi") as CCheckbox;
        tequanTabButton.SetStateChange(OnTeQuanTabChange);
        libaoTabButton.SetStateChange(OnLiBaoTabChange);
        chongzhiTabButton.SetStateChange(OnChongzhiTabChange);

        m_topExpBar = panel.GetElementBase("(ProgressBar)vipexp") as CProgressBar;

        // vipDynamic and vipListDynamic both refer to the vipgrid element. Open adds entries
        // through one and Close clears them through the other.
        vipDynamic = panel.GetElementBase("(DynamicComponent)vipgrid") as CDynamicComponent;

        vipscroll = vipDynamic.ElementObj.transform.parent.parent.gameObject;
        vipfuncscroll = vipFuncListDynamic.ElementObj.transform.parent.parent.gameObject;
        chongzhiscroll = chongzhiDynamic.ElementObj.transform.parent.parent.gameObject;
        libaoscroll = libaoDynamic.ElementObj.transform.parent.parent.gameObject;

        scrollView = vipListDynamic.ElementObj.transform.parent.GetComponent<UIScrollView>();
        mCenterScrollView = vipListDynamic.ElementObj.GetComponent<UICenterOnChild>();

        SetVIPItem(0);
    }
    /// <summary>
    /// Rebuilds the privilege and gift rows for one level. Only slots whose GetStuff value is above
    /// zero get a row, so a level with values in slots 0, 2 and 5 shows three rows. Each row's text
    /// comes from m_vipstr at that slot, formatted with the value.
    /// </summary>
    void SetVIPItem(uint level)
    {
        vipFuncListDynamic.ClearItem();
        vipPanelComponents.Clear();

        CVIPLoader loader = SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().GetStaticInfo(level);
        Dictionary<int, uint> vipitems = new Dictionary<int, uint>();
        for (int i = 0; i < 7; ++i)
        {
            uint num = GetStuff(loader, i);
            if (num > 0)
            {
                vipitems.Add(i, num);
            }
        }

        // Uses the same four-per-line layout as Open, one row per collected slot.
        for (int i = 0; i < vipitems.Count; ++i)
        {
            CPanel vippanel = vipFuncListDynamic.AddItem("component_vipitem", true);
            vippanel.ElementObj.name = "componet_vipitem" + i;
            vippanel.LocalPosition = new Vector3(170 * (i % 4), -145 * (i / 4), 0.0f);
            vipPanelComponents.Add(vippanel);
        }

        int index = 0;
        foreach (KeyValuePair<int, uint> kp in vipitems)
        {
            (vipPanelComponents[index].GetElementBase("(Label)goodtitle01") as CLabel).Text = CGUITextLoader.GetTextS(m_vipstr[kp.Key], kp.Value);
            (vipPanelComponents[index].GetElementBase("(Sprite)new01") as CSprite).SetActive(false);
            ++index;
        }

        //add libao
        libaoDynamic.ClearItem();
        // Each daily award entry is read as a pair. A reward component is built from element 1 and
        // then element 0, with the entry's position as its index.
        var list = new List<List<uint>>(loader.GetDailyAwardList());
        if (list != null)
        {
            for (int i = 0, length = list.Count; i < length; ++i)
            {
                new ChapterRewardComponent(libaoDynamic, i, list[i][1], list[i][0]);
            }
        }
    }


    /// <summary>
    /// Maps slots 0 to 6 onto fixed loader fields. Any other slot returns 0, which SetVIPItem
    /// treats as no row.
    /// </summary>
    uint GetStuff(CVIPLoader loader, int index)
    {
        switch (index)
        {
            case 0:
                {
                    return loader.tili;
                }
            case 1:
                {
                    return loader.hard;
                }
            case 2:
                {
                    return loader.emeng;
                }
            case 3:
                {
                    return (uint)loader.endlesstower;
                }
            case 4:
                {
                    return loader.buqian;
                }
            case 5:
                {
                    return loader.saodang;
                }
            case 6:
                {
                    return loader.jingjichang;
                }
            default:
                {
                    return 0;
                }
        }
    }
    /// <summary>
    /// Finds the level entry nearest the list center by the absolute gap between the entry's y plus
    /// the scroll view's y and 79, with ties going to the later entry. It then rebuilds the rows
    /// for that entry's level. The prefix componet_vip is 12 characters long, so Substring(12) on
    /// componet_vip4 gives 4. An empty list rebuilds nothing.
    /// </summary>
    private void onCenterFinish()
    {
        if (vipComponents == null || vipComponents.Count == 0)
        {
            return;
        }
        float minDis = float.MaxValue;
        CPanel newVip = new CPanel();
        for (int i = 0, count = vipComponents.Count; i < count; ++i)
        {
            Transform trans = vipComponents[i].ElementObj.transform;
            float dis = Mathf.Abs(trans.localPosition.y + scrollView.transform.localPosition.y - 79f);
            if (minDis >= dis)
            {
                minDis = dis;
                newVip = vipComponents[i];
            }
            else
            {
                minDis = dis;
            }

        }
        SetVIPItem(UInt32.Parse(newVip.ElementObj.name.Substring(12)));
        Debug.Log(newVip.ElementObj.name);
    }
    public override void Update()
    {
        base.Update();
    }
    /// <summary>
    /// Resets the scroll, image effects, particle and lists before base.Close, so the next Open
    /// rebuilds from empty lists. It then clears the UnityCallBackManager callbacks, the same
    /// manager that AddOpenBaoXiangEffect schedules on. Finally, the mediator recorded by
    /// OpenDiamond is reopened and forgotten, except an ADsMediator, which stays recorded.
    /// </summary>
    public override void Close(CButton source = null)
    {
        if(scrollView != null)
        {
            scrollView.ResetPosition();
        }
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();
        dachenglibaolingquButton.ReleaceParticle(eObjectDestroyType.Memory);
        libaoDynamic.ClearItem();
        chongzhiDynamic.ClearItem();
        vipListDynamic.ClearItem();
        vipComponents.Clear();
        chongzhiPanelComponents.Clear();
        base.Close(source);
        SingletonObject<UnityCallBackManager>.GetInst().ClearCallBack();
        if(lastMediator != null)
        {
            if (!(lastMediator is ADsMediator))
            {
                lastMediator.Open();
                lastMediator = null;
            }
        }
    }

    /// <summary>
    /// Privilege tab: refreshes the next-level preview and its amount, shows the level and
    /// privilege scroll areas and hides the others. Centering only happens once Open has built the
    /// level entries.
    /// </summary>
    void OnTeQuanTabChange(CCheckbox tabButton, bool state)
    {
        if (tabButton == null)
        {
            return;
        }
        if (state)
        {
            m_vipLevel = SingletonObject<CPlayer>.GetInst().vipLevel(ref m_vipExp, ref m_vipNextExp);
            m_tequanlevel.SetSprite("vip" + (m_vipLevel + 1), false);
            m_tequanCount.Text = (m_vipNextExp/10).ToString();
            vipscroll.SetActive(true);
            vipfuncscroll.SetActive(true);
            chongzhiscroll.SetActive(false);
            libaoscroll.SetActive(false);
            if (vipComponents.Count > 0)
            {
                if (m_vipLevel > 0)
                {
                    vipDynamic.ElementObj.GetComponent<UICenterOnChild>().CenterOn(vipComponents[(int)m_vipLevel].ElementObj.transform);
                }
                else
                {
                    vipDynamic.ElementObj.GetComponent<UICenterOnChild>().CenterOn(vipComponents[0].ElementObj.transform);
                }
            }
        }
    }
    /// <summary>
    /// Gift tab: shows the level list with the gift area and sets the current level sprite,
    /// centering the same way as the privilege tab.
    /// </summary>
    void OnLiBaoTabChange(CCheckbox tabButton, bool state)
    {
        if (tabButton == null)
        {
            return;
        }
        if (state)
        {
            m_vipLevel = SingletonObject<CPlayer>.GetInst().vipLevel(ref m_vipExp, ref m_vipNextExp);
            m_libaolevel.SetSprite("vip" + m_vipLevel, false);
            vipscroll.SetActive(true);
            vipfuncscroll.SetActive(false);
            chongzhiscroll.SetActive(false);
            libaoscroll.SetActive(true);
            if (vipComponents.Count > 0)
            {
                if (m_vipLevel > 0)
                {
                    vipDynamic.ElementObj.GetComponent<UICenterOnChild>().CenterOn(vipComponents[(int)m_vipLevel].ElementObj.transform);
                }
                else
                {
                    vipDynamic.ElementObj.GetComponent<UICenterOnChild>().CenterOn(vipComponents[0].ElementObj.transform);
                }
            }
        }
    }
    /// <summary>
    /// Recharge tab: shows only the diamond goods area. Unchecking any tab does nothing, because
    /// the newly checked tab sets visibility.
    /// </summary>
    void OnChongzhiTabChange(CCheckbox tabButton, bool state)
    {
        if (tabButton == null)
        {
            return;
        }
        if (state)
        {
            vipscroll.SetActive(false);
            vipfuncscroll.SetActive(false);
            chongzhiscroll.SetActive(true);
            libaoscroll.SetActive(false);
        }

    }

    /// <summary>
    /// Asks for confirmation with the price text, then buys according to the platform. MyCard
    /// passes the price as an integer amount and an order string playerId|shopId. Google passes the
    /// product's pay id and puid|shopId|price|playerId. Other platforms send a shop buy request
    /// through CheckCondition.
    /// </summary>
    void OnBuyDiamondButton(CButton button)
    {
        if (button == null)
        {
            return;
        }
        // The parent is the good row that AddDiamondGood named after its shop id.
        uint shopId = uint.Parse(button.ElementObj.transform.parent.name);
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(GetWarnTipStrByID(shopId), PopFrameType.okCancelButton, () =>
        {
                CShopLoader shopLoader = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(shopId);
            if (SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard)
            {
                string goodName = shopLoader.price.ToString();
                string pid = SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar().uiPlayerId.ToString();
                string goodId = pid + "|" + shopLoader.shopId;
                SingletonBehaviour<ExternalInterface>.GetInst().MyCardBuy("YOUR_MYCARD_GAME_ID", SingletonBehaviour<ClientMain>.GetInst().m_puid, int.Parse(goodName), goodId, "203.0.113.10");

            }
            else if (SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle)
            {
                string goodId = SingletonBehaviour<ClientMain>.GetInst().m_puid + "|" + shopId + "|" + shopLoader.price.ToString() + "|" + SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPlayerId.ToString();
                SingletonBehaviour<ExternalInterface>.GetInst().GoogleBuy(shopLoader.PayId, goodId);
            }
            else
            {
                CheckCondition(shopId);
            }
        });
    }
    /// <summary>
    /// Requests the purchase of the given shop good through ShopManager.
    /// </summary>
    public void CheckCondition(uint goodsid)
    {
        ShopManager manager = SingletonObject<ShopManager>.GetInst();
        manager.OnC2GReqBuyItem(eBuyItemType.Shop, goodsid, 0);
    }

    /// <summary>
    /// Builds the confirmation text from the price plus the currency unit text; for a price of 30
    /// and unit text U, costString is 30U. MyCard and Google builds format only that cost, while
    /// other builds also pass the count followed by the item name.
    /// </summary>
    string GetWarnTipStrByID(uint shopid)
    {
        CShopLoader loadShopData = SingletonObject<CStaticDownload<CShopLoader>>
                       .GetInst().GetStaticInfo(shopid);
        CItemLoader loaderItemData = SingletonObject<CStaticDownload<CItemLoader>>
                     .GetInst().GetStaticInfo(loadShopData.itemId);
        string itemName = loaderItemData.GetShowName();
        string cost = loadShopData.price.ToString();    //cost
        
        string unit = string.Empty; //unit
        unit = CGUITextLoader.GetText(9937011);

        string count = loadShopData.number.ToString();  //item number
        string prefix = int.Parse(cost).ToString();
        string costString = prefix + unit;
        string itemString = count + itemName;
        string warning;
        if (SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard)
        {
            warning = CGUITextLoader.GetTextS(9937018, costString);
        }
        else
        {
            warning = CGUITextLoader.GetTextS(9937018, costString, itemString);
        }
        return warning;
    }
    void OnCloseButton(CButton button)
    {
        if (button == null)
        {
            return;
        }
        Close();
    }
    /// <summary>
    /// Plays the open-chest particle, then schedules AddCanOpenBaoXiangEffect through the callback
    /// manager.
    /// </summary>
    public void AddOpenBaoXiangEffect()
    {
       
        dachenglibaolingquButton.ReleaceParticle(eObjectDestroyType.Memory);
        dachenglibaolingquButton.CreateParticle(10002310, onEffectLoadComplete, false);
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1, AddCanOpenBaoXiangEffect);
    }
    /// <summary>
    /// Replaces the particle, recreating the claimable effect only while a reach reward can still
    /// be claimed.
    /// </summary>
    public void AddCanOpenBaoXiangEffect(params object[] args)
    {
        dachenglibaolingquButton.ReleaceParticle(eObjectDestroyType.Memory);
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().CanGetVIPReach())
        {
            dachenglibaolingquButton.CreateParticle(10002309, onEffectLoadComplete, true);
        }
    }
    /// <summary>
    /// Sends the daily VIP gift request with no message body, together with the id of the expected
    /// reply.
    /// </summary>
    void OnLibaolingquButton(CButton button)
    {
        if (button == null)
        {
            return;
        }
        Network.NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)Protocol.MessageID.MSG_C2G_GET_GIFT_VIP, (ushort)Protocol.MessageID.MSG_G2C_GET_GIFT_VIP, null);

    }

    void OnReachLibaolingquButton(CButton button)
    {
        if (button == null)
        {
            return;
        }
        C2GGetVipReachReward message = new C2GGetVipReachReward();
        // With a reach level of 0 no request is sent; otherwise that level goes into the message.
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().GetVIPReach() == 0)
        {
            return;
        }
        message.uiVip = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().GetVIPReach();
        Network.NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)Protocol.MessageID.MSG_C2G_GET_VIP_REACH_REWARD, (ushort)Protocol.MessageID.MSG_G2C_GET_VIP_REACH_REWARD, message);
    }
}

/// <summary>
/// Fills one rank reward row with the rank, the first reward amount and its item icon, and an
/// optional second reward that is hidden when its item id is 0.
/// </summary>
[LuaCallCSharp, Hotfix]
public class AwardComponent
{
    public CPanel m_cpComponetPanel;
    CLabel m_clDiamondValue;
    CLabel m_clExpValue;
    CLabel m_clRankValue;
    CSprite m_csExpIcon;
    CSprite m_csDiamondIcon;
    public AwardComponent(CDynamicComponent parent)
    {
        m_cpComponetPanel = parent.AddItem("component_award_icon", true);
        m_clDiamondValue = m_cpComponetPanel.GetElementBase("(Label)diamondvalue") as CLabel;
        m_clExpValue = m_cpComponetPanel.GetElementBase("(Label)expvalue") as CLabel;
        m_clRankValue = m_cpComponetPanel.GetElementBase("(Label)rankvalue") as CLabel;
        m_csExpIcon = m_cpComponetPanel.GetElementBase("(Sprite)exp") as CSprite;
        m_csDiamondIcon = m_cpComponetPanel.GetElementBase("(Sprite)diamond") as CSprite;
    }

    public void init(stAwarDRank award)
    {
        m_clRankValue.Text = award.rank;
        m_clDiamondValue.Text = award.num1;
        if (award.itemid2 == 0)
        {
            m_clExpValue.SetActive(false);
            m_csExpIcon.SetActive(false);
        }
        else
        {
            m_clExpValue.Text = award.num2;
            CItemLoader itemloader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(award.itemid2);
            m_csExpIcon.SetSprite(itemloader.GetIcon(), false);
            // The second icon keeps its y and moves to a fixed x.
            m_csExpIcon.LocalPosition = new Vector3(186.76f, m_csExpIcon.LocalPosition.y);
        }
        CItemLoader itemloader3 = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(award.itemid1);
        m_csDiamondIcon.SetSprite(itemloader3.GetIcon(), false);
    }
}
