/*
 * Runs the gold-for-diamonds purchase panel. AddEvent binds the buttons and labels and hides the
 * sub-panels. OpenBuyGoldCoin opens the panel on behalf of another mediator. InitBuyInfo derives
 * the per-buy diamond price, the gold yield and the bulk size from the player's gold-buy count and
 * level. The single and bulk buttons check the diamond total and send a request through
 * ShopManager, and ShowGoldItem then recomputes prices from the new count and fires
 * onBuyGoldFinish. Close clears the list, refreshes the mediator that opened the panel and drops
 * the callback, so onBuyGoldFinish has to be set again after each opening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XLua;
using Protocol;

[ LuaCallCSharp,Hotfix]
public class GoldShopMediator : CommonAssetsMediator
{
    /// <summary>
    /// Callback type for onBuyGoldFinish, which OnRefreshBuyFinish invokes.
    /// </summary>
    public delegate void OnBuyGoldFinish();
    //全屏按钮
    CButton m_btnFullScreen;
    //购买按钮
    CButton m_btnSingleBuyGold;
    //购买多倍
    CButton m_btnMultiBuyGold;
    //关闭界面
    CButton m_btnCloseBuyGold;
    CButton m_btnCancle;
    CButton m_btnOK;
    //消耗钻石
    CLabel m_labCurrentCostDima;
    //消耗金币
    CLabel m_labCurrentCostGold;
    //当前多倍
    CLabel m_labCurrentMutli;
    //批量购买之后的
    CLabel m_labMutliGold;
    //批量购买所需的钻石
    CLabel m_labMutiDiamond;
    //金币购买的列表
    CDynamicComponent m_cdynamicGoldList;
    //暴击倍数
    int m_mutliTimes;

    GameObject m_objGold;
    GameObject m_objMuliGoldList;
    GameObject m_objGoldBuyInfo;
    GameObject m_objGoldMulity;

    /// <summary>
    /// Shared ShopManager instance fetched in AddEvent; it sends the buy requests and holds the
    /// purchase history list that OnBuyMuliGold checks.
    /// </summary>
    ShopManager m_shopManager;
    //基本
    int m_gold;
    /// <summary>
    /// InitBuyInfo sets the diamond price of one buy together with its gold yield, and the bulk
    /// totals multiply both by m_mutliTimes.
    /// </summary>
    int m_diamond;
    /// <summary>
    /// Mediator that opened the panel; Close calls its SetValueImmediate and then clears it, and
    /// RefreshGold calls its SetGoldValue.
    /// </summary>
    CommonAssetsMediator m_currentMediator;
    /// <summary>
    /// 当前商城从哪里购买的
    /// </summary>
    BaseMediator m_currentBaseMediator;
    public CDynamicComponent cdynamicGoldList
    {
        get { return m_cdynamicGoldList; }
        set { m_cdynamicGoldList = value; }
    }
    public int mutliTimes
    {
        get { return m_mutliTimes; }
        set { m_mutliTimes = value; }
    }
    public BaseMediator currentBaseMediator
    {
        get { return m_currentBaseMediator; }
    }
    /// <summary>
    /// Invoked on every ShowGoldItem and reset to null by Close.
    /// </summary>
    public OnBuyGoldFinish onBuyGoldFinish;
    /// <summary>
    /// Looks up each control by its element name and wires the clicks; the gold panel, history list
    /// and bulk-confirm group all start hidden until OnOpenBuyGold or a buy button shows them.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        m_shopManager = SingletonObject<ShopManager>.GetInst();
        m_btnFullScreen = panel.GetElementBase("(Button)fullscreen") as CButton;
        m_btnFullScreen.SetClickDelegate(Close);
        m_btnFullScreen.SetFullScreenButton();
        m_btnSingleBuyGold = panel.GetElementBase("(Button)single") as CButton;
        m_btnSingleBuyGold.SetClickDelegate(OnBuySingleGold);
        m_btnMultiBuyGold = panel.GetElementBase("(Button)multiple") as CButton;
        m_btnMultiBuyGold.SetClickDelegate(OnBuyMuliGold);
        m_btnCloseBuyGold = panel.GetElementBase("(Button)close") as CButton;
        m_btnCloseBuyGold.SetClickDelegate(Close);
        m_labCurrentCostDima = panel.GetElementBase("(Label)diamonnum") as CLabel;
        m_labCurrentCostGold = panel.GetElementBase("(Label)goldnumber") as CLabel;
        m_cdynamicGoldList = panel.GetElementBase("(DynamicComponent)golditem") as CDynamicComponent;
        m_objGold = panel.ElementObj.transform.FindChild("center/gold").gameObject;
        m_objMuliGoldList = m_objGold.transform.FindChild("goldackinfo").gameObject;
        m_objGoldMulity = m_objGold.transform.FindChild("multibuy").gameObject;
        m_btnOK = panel.GetElementBase("(Button)ok") as CButton;
        m_btnCancle = panel.GetElementBase("(Button)cancle") as CButton;

        m_labCurrentMutli = panel.GetElementBase("(Label)mutlinumber") as CLabel;
        m_labMutliGold = panel.GetElementBase("(Label)costgoldnumber") as CLabel;
        m_labMutiDiamond = panel.GetElementBase("(Label)costdiamnumber") as CLabel;

        m_btnOK.SetClickDelegate(OnBuyGoldByMutli);
        m_btnCancle.SetClickDelegate(OnCloseMutli);

        m_objGoldMulity.SetActive(false);
        m_objGold.SetActive(false);
        m_objMuliGoldList.SetActive(false);
    }

    void InitBuyInfo()
    {
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        ushort time = player.GetPlayerInfo().uiGoldBuyCount;
        uint level = player.GetHomeAvatarInfo().uiPlayerLevel;
        //初始化一次金币购买信息
        if (time == 0)
        {
            time = 0;
        }
        else if (time > 0 && time <= 30)
        {
            time--;
        }
        else
        {
            time = 30;
            m_mutliTimes = 20;
        }
        // The index is count minus one for counts 1 to 30, 0 for a count of 0, and 30 above that,
        // the same index GetMutliTimes uses, so the price and the bulk size come from the same
        // tier.
        m_diamond = ShopDataTable.Diamond[time];
        //购买多倍上限.
        m_mutliTimes = GetMutliTimes();
        // Each level multiplies the yield by 1.021, and each 10 diamonds of price adds 5 percent;
        // at level 0 with a price of 200 this gives 800 * 1 * (1 + 1) = 1600 gold.
        m_gold = (int)((800) * Mathf.Pow(1.021f, level) * (1 + 0.05f * m_diamond / 10));
        m_labCurrentCostDima.Text = m_diamond.ToString();
        m_labCurrentCostGold.Text = m_gold.ToString();
        m_labCurrentMutli.Text = m_mutliTimes.ToString();
    }
    /// <summary>
    /// Bulk size is the number of buys left at the current price tier. Example: count 3 gives
    /// index 2, Diamond[2] = 20, whose tier ends at 6, so 6 - 2 = 4. Count 30 gives 12, and above
    /// 30 gives 20.
    /// </summary>
    int GetMutliTimes()
    {
        int mutliTimes =0;
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        ushort time = player.GetPlayerInfo().uiGoldBuyCount;
        int diamondbuy = 0;
        ShopDataTable data = new ShopDataTable();
        // Below 30 the tier is that of InitBuyInfo's index (count - 1, at least 0), the tier of
        // m_diamond.
        int index = time == 0 ? 0 : time - 1;
        // Past 30 buys the price stays at the last entry, Diamond[30], and the bulk size is fixed.
        if (time > 30)
        {
            time = 30;
            mutliTimes = 20;
            diamondbuy = ShopDataTable.Diamond[time];
        }
        else
        {
            diamondbuy = ShopDataTable.Diamond[index];
            foreach (var item in data.diamondMultiTimes)
            {
                if (item.Key == diamondbuy)
                {
                    if (time == 30)
                    {
                        mutliTimes = 12;
                    }
                    else
                    {
                        mutliTimes = item.Value - index;
                    }
                }
            }
        }
        // Falls back to a bulk size of 1 when no table entry set one.
        if (mutliTimes==0)
        {
            mutliTimes = 1;
        }
        return mutliTimes;
    }
    /// <summary>
    /// Refreshes the inherited asset values and shows a red tip each time the panel opens.
    /// </summary>
    public override void Open()
    {
        base.Open();
        SetValueImmediate();
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999169), Color.red);
    }
    /// <summary>
    /// Opens the panel and computes fresh prices before recording the caller mediators, and points
    /// ShopDetailsMediator's purchase-finished callback at onCloseBuyDiamond.
    /// </summary>
    public void OpenBuyGoldCoin(CommonAssetsMediator mediator,BaseMediator basemediator = null)
    {
        Open();
        OnOpenBuyGold();
        m_currentMediator = mediator;
        m_currentBaseMediator = basemediator;
        SingletonObject<ShopDetailsMediator>.GetInst().onBuyFinished = onCloseBuyDiamond;
    }
    public void RefreshGold()
    {
        m_currentMediator.SetGoldValue();
    }
    //关闭充值钻石的界面...如果隶属主界面则刷新主界面
    void onCloseBuyDiamond()
    {
        // The home panel is reopened only when this shop was opened from it, and the reference is
        // then cleared so this happens once.
        if (m_currentBaseMediator!=null && m_currentBaseMediator.PanelName== SingletonObject<HomeMainMediator>.GetInst().PanelName)
        {
            SingletonObject<HomeMainMediator>.GetInst().Open();
            m_currentBaseMediator = null;
        }
    }
    //打开金币购买界面
    public void OnOpenBuyGold()
    {
        // Shows the main gold panel with the history list and the bulk-confirm group hidden, then
        // recalculates prices.
        m_objGold.SetActive(true);
        m_objMuliGoldList.SetActive(false);
        m_objGoldMulity.SetActive(false);
        InitBuyInfo();
    }
    //购买多倍
    void OnBuyMuliGold(CButton source=null)
    {
        m_objGold.SetActive(true);
        // The history list shows only when ShopManager has recorded earlier gold buys.
        if (m_shopManager.buyGoldInfoList.Count >0)
        {
            m_objMuliGoldList.SetActive(true);
        }
        else
        {
            m_objMuliGoldList.SetActive(false);
        }
        m_objGoldMulity.SetActive(true);
        m_labCurrentMutli.Text = m_mutliTimes.ToString();
        // Totals use the values InitBuyInfo last set; a price of 20 with a bulk size of 4 shows 80
        // diamonds.
        m_labMutiDiamond.Text = (m_diamond * m_mutliTimes).ToString();
        m_labMutliGold.Text = (m_gold * m_mutliTimes).ToString();
    }
    //关闭购买多倍
    void OnCloseMutli(CButton source=null)
    {
        m_objGold.SetActive(true);
        if (m_objMuliGoldList.activeSelf)
        {
            m_objMuliGoldList.SetActive(true);
        }
        else
        {
            m_objMuliGoldList.SetActive(false);
        }
        // Hides only the bulk-confirm group; the gold panel stays open.
        m_objGoldMulity.SetActive(false);
    }
    //批量购买金币
    void OnBuyGoldByMutli(CButton source=null)
    {
        // Checks the full bulk cost, price times bulk size, before sending; the request itself
        // carries only the buy type.
        if (CheckDiamond(m_diamond * m_mutliTimes))
        {
            m_shopManager.OnC2GReqBuyGold(eBuyGoldType.Mutli);
        }
    }
    //单倍购买金币
    void OnBuySingleGold(CButton source=null)
    {
        if (CheckDiamond(m_diamond))
        {
            m_shopManager.OnC2GReqBuyGold(eBuyGoldType.Single);
        }
    }
    //当前购买完成在购买时调用
    public void OnRefreshBuyFinish()
    {
        if (onBuyGoldFinish!=null)
        {
            onBuyGoldFinish();
        }
    }
    public override void Close(CButton source = null)
    {
        // The list's parent holds the scroll view; resetting it and clearing the items before the
        // base close leaves the list empty and scrolled to the top for the next opening.
        UIScrollView scroll = m_cdynamicGoldList.ElementObj.transform.parent.GetComponent<UIScrollView>();
        scroll.ResetPosition();
        m_objGold.SetActive(false);
        m_cdynamicGoldList.ClearItem();
        // The opener is refreshed with the new balances and then forgotten, so RefreshGold needs
        // OpenBuyGoldCoin to have run again.
        if (m_currentMediator!=null)
        {
            m_currentMediator.SetValueImmediate();
            m_currentMediator = null;
        }
        onBuyGoldFinish = null;
        base.Close(source);
    }
    //关闭金币购买
    void CloseBuyGold(CButton source = null)
    {
        m_objGold.SetActive(false);
        m_cdynamicGoldList.ClearItem();
        // Unlike Close, this skips the scroll reset, the opener refresh and the callback reset.
        base.Close(null);
    }
    //初始化列表
    public void ShowGoldItem(List<BuyGoldInfo> m_buyGoldInfoList)
    {
        // Fires the finish callback first, then rereads the buy count through InitBuyInfo so the
        // labels show the next buy's price and bulk size.
        OnRefreshBuyFinish();
        InitBuyInfo();
        m_objGold.SetActive(true);
        m_labCurrentMutli.Text = m_mutliTimes.ToString();
        m_labMutiDiamond.Text = (m_diamond * m_mutliTimes).ToString();
        m_labMutliGold.Text = (m_gold*m_mutliTimes).ToString();
        m_objMuliGoldList.SetActive(true);
        if (m_buyGoldInfoList!=null)
        {
            for (int i = 0,iChildCount = m_buyGoldInfoList.Count;  i < iChildCount; i++)
            {

            }
        }
        // Repositions the list after the history panel has been shown.
        m_cdynamicGoldList.RepositionNow(true);
    }
}
