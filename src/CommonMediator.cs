/*
 * Base for panels that share a gold and diamond header with add-currency and return buttons.
 * AddEvent binds those widgets and makes sure each currency label carries a UIScrollNumber, and
 * Open then fills both labels at once from the player singleton. SetValue is the animated refresh,
 * used by RefreshDiamond and by RefreshUI for the shop panel. The Check methods compare a price
 * with the last fetched player info and, when funds are short, raise a popup whose confirm leads
 * into OpenShopDetailsMediator. That method either shows the vigor purchase prompt or opens or
 * switches the shop details panel.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CommonMediator : BaseMediator
{
    protected CLabel goldValue;                     //金币值
    protected CButton addGoldButton;                //加金币按钮
    protected CLabel diamondValue;                  //钻石值
    protected CButton addDiamondButton;             //加钻石按钮
    protected CSprite leftSprite;                   //左边图标
    protected CSprite rightSprite;                  //右边图标
    protected CButton returnButton;                 //返回按钮                    

    protected CPlayer player = null;
    /// <summary>
    /// Refreshed only by SetValue and SetValueImmediate; the Check methods and vigor pricing read
    /// this field, so they see balances as of the last refresh.
    /// </summary>
    protected stPlayerInfo playerInfo;
    protected stHomeAvatarInfo avatarInfo;
    protected UIScrollNumber DiamondUiScroll;
    protected UIScrollNumber GoldCoinUiScroll;
    /// <summary>
    /// Gold amount recorded on the first large-gold refresh after opening, or on return. Later
    /// large-gold refreshes compare against it to decide whether to recolor the gold label.
    /// </summary>
    private uint mAgentNumber;
    /// <summary>
    /// Set by Open so that the first large-gold SetValue records the baseline instead of
    /// recoloring.
    /// </summary>
    private bool isOpenWinNow = false;
    /// <summary>
    /// Mediator passed to the shop by the last call made while the shop was closed. It is reused as
    /// the shop's parent and as ShopManager's target while the shop stays open.
    /// </summary>
    private CommonMediator curMediator;

    protected CommonMediator()
    {
    }

    public override void Open()
    {
        base.Open();
        isOpenWinNow = true;
        SetValueImmediate();
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

    /// <summary>
    /// The labels are used without null checks, so AddEvent must have bound them before this runs.
    /// </summary>
    public void SetValueImmediate()
    {
        player = SingletonObject<CPlayer>.GetInst();
        if (player != null)
        {
            avatarInfo = player.GetHomeAvatarInfo();
            playerInfo = player.GetPlayerInfo();
            goldValue.Text = StrHelper.ToNumber(playerInfo.uiGoldCoin);
            diamondValue.Text = StrHelper.ToNumber(playerInfo.uiDiamond);
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();

        goldValue = panel.GetElementBase("(Label)jinbi") as CLabel;
        // An existing UIScrollNumber is reused, so repeated AddEvent calls do not stack
        // components.
        GoldCoinUiScroll = goldValue.ElementObj.GetComponent<UIScrollNumber>();
        if (GoldCoinUiScroll == null)
        {
            GoldCoinUiScroll = goldValue.ElementObj.AddComponent<UIScrollNumber>();
        }
        diamondValue = panel.GetElementBase("(Label)zuanshi") as CLabel;
        DiamondUiScroll = diamondValue.ElementObj.GetComponent<UIScrollNumber>();
        if (DiamondUiScroll == null)
        {
            DiamondUiScroll = diamondValue.ElementObj.AddComponent<UIScrollNumber>();
        }
        addGoldButton = panel.GetElementBase("(Button)jiajinbi") as CButton;
        addGoldButton.SetClickDelegate(OnAddGoldClick);

        addDiamondButton = panel.GetElementBase("(Button)jiazuanshi") as CButton;
        addDiamondButton.SetClickDelegate(OnAddDiamondClick);
        returnButton = panel.GetElementBase("(Button)fanhui") as CButton;
        returnButton.SetClickDelegate(OnReturnClick);
        // Placeholder text until Open fills in the real values.
        goldValue.Text = "0";
        diamondValue.Text = "0";
    }

    protected virtual void SetValue()
    {
        player = SingletonObject<CPlayer>.GetInst();
        if (player == null)
        {
            return;
        }
        avatarInfo = player.GetHomeAvatarInfo();
        playerInfo = player.GetPlayerInfo();
        if (goldValue != null)
        {
            // Amounts below 10,000,000 scroll to the new value; larger amounts are written as
            // formatted text.
            if (playerInfo.uiGoldCoin < 10000000)
            {
                GoldCoinUiScroll.StartScroll(playerInfo.uiGoldCoin);
            }
            else
            {
                // Opening with 12,000,000 gold records that amount. A later refresh at 11,500,000
                // recolors the label; a refresh back at 12,000,000 does not.
                if (isOpenWinNow)
                {
                    isOpenWinNow = false;
                    mAgentNumber = playerInfo.uiGoldCoin;
                }
                else if (mAgentNumber != playerInfo.uiGoldCoin)
                {
                    SingletonObject<UIManager>.GetInst().SetLabelColorTo(goldValue);
                }
                goldValue.Text = StrHelper.ToNumber(playerInfo.uiGoldCoin);
            }
        }
        if (diamondValue != null)
        {
            if (playerInfo.uiDiamond < 10000000)
            {
                DiamondUiScroll.StartScroll(playerInfo.uiDiamond);
            }
            else
            {
                // Unlike gold, a large diamond amount recolors the label on every refresh.
                SingletonObject<UIManager>.GetInst().SetLabelColorTo(diamondValue);
                diamondValue.Text = StrHelper.ToNumber(playerInfo.uiDiamond);
            }
        }
    }

    /// <summary>
    /// Writes the plain count, without the StrHelper formatting that the refresh paths use.
    /// </summary>
    protected virtual void SetGold(uint gold)
    {
        if (gold <= 0)
        {
            gold = 0;
        }
        goldValue.Text = gold.ToString();
    }

    protected virtual void SetDiamond(uint diamond)
    {
        if (diamond <= 0)
        {
            diamond = 0;
        }
        diamondValue.Text = diamond.ToString();
    }

    public virtual void CloseHomeBasePanel()
    {
        if (SingletonObject<HomeMainMediator>.GetInst().IsOpen)
        {
            SingletonObject<HomeMainMediator>.GetInst().Close(null);
        }
    }

    public virtual void OpenHomeBasePanel()
    {
        if (!SingletonObject<HomeMainMediator>.GetInst().IsOpen)
        {
            SingletonObject<HomeMainMediator>.GetInst().Open();
        }
    }

    public virtual void RefreshUI()
    {
        // Only the shop panel animates its values; every other panel snaps to the new values.
        if (PanelName == "panel_ui_shop")
        {
            SetValue();
        }
        else
        {
            SetValueImmediate();
        }
    }
    public void RefreshDiamond()
    {
        SetValue();
    }
    #region 按钮响应

    protected virtual void OnAddPowerClick(CButton button)
    {
        if (button == null)
        {
            return;
        }

        OpenShopDetailsMediator(this, eShopKind.Vigor);
    }

    protected virtual void OnAddGoldClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
    }

    protected virtual void OnAddDiamondClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
        SingletonObject<VIPMediator>.GetInst().OpenDiamond(this);
    }

    /// <summary>
    /// A call without a button, including one using the default, is ignored, so a close from code
    /// must pass a button.
    /// </summary>
    protected virtual void OnReturnClick(CButton button = null)
    {
        if (button == null)
        {
            return;
        }
        // Stores the current gold as the baseline before the panel closes.
        mAgentNumber = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGoldCoin;
        Close();
    }

    #endregion

    protected void OpenShopDetailsMediator(CommonMediator mdediator, eShopKind kind)
    {
        ShopDetailsMediator mediator = SingletonObject<ShopDetailsMediator>.GetInst();
        // The mediator is added on every call, whether or not the shop is open.
        mediator.CommonMediators.Add(mdediator);
        if (!mediator.isOpen)
        {
            curMediator = mdediator;
        }
        if (kind == eShopKind.Vigor)
        {
            // The price rises by 5 for each vigor purchase made today and caps at 50: 3 purchases
            // give 25, and 8 or more give 50.
            int boughtCount = playerInfo.uiTodayBuyVigorCount;
            int buyPrice = (10 + boughtCount * 5);
            if (buyPrice > 50)
            {
                buyPrice = 50;
            }
            string text = CGUITextLoader.GetTextS(9937012, buyPrice.ToString());
            // OnBuyVigor runs only when the popup is confirmed, and it recomputes the price from
            // playerInfo at that moment.
            SingletonObject<ShopManager>.GetInst().commonMediator = curMediator;
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(text, PopFrameType.buyVigor, OnBuyVigor);
            return;
        }
        else
        {
            // Opening the shop closes this panel first and hands curMediator to the shop as its
            // parent.
            if (!mediator.IsOpen)
            {
                Close();
                mediator.pShopKind = kind;
                mediator.pParentMdediator = curMediator;
                mediator.Open();
            }
            else
            {
                // Asking for the kind already shown does nothing; a different kind is switched in
                // place and the panel is rebuilt.
                if (mediator.pShopKind != kind)
                {
                    mediator.pShopKind = kind;
                }
                else
                {
                    return;
                }
                mediator.ReInitPanel();
            }
        }
    }

    void OnBuyVigor()
    {
        int boughtCount = playerInfo.uiTodayBuyVigorCount;
        int buyPrice = (10 + boughtCount * 5);
        if (buyPrice > 50)
        {
            buyPrice = 50;
        }
        // When diamonds are short, CheckDiamond has already shown its own popup and the request is
        // not sent.
        if (!CheckDiamond(buyPrice))
        {
            return;
        }
        SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.Vigor, 82000001, 120);
    }

    public bool CheckDiamond(int price)
    {
        MyLog.Log("check diamond");
        // A price equal to the balance passes; only a higher price fails. Confirming the popup
        // leads to the diamond shop through OnBuyDiamond.
        if (price > playerInfo.uiDiamond)
        {
            SingletonObject<UIManager>.GetInst().SetLabelColorTo(diamondValue);
            string text = CGUITextLoader.GetText(9937014);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(text, PopFrameType.shopingButton, OnBuyDiamond);
            return false;
        }
        return true;
    }

    public bool CheckGoldCoin(int price)
    {
        if (price > playerInfo.uiGoldCoin)
        {
            SingletonObject<UIManager>.GetInst().SetLabelColorTo(goldValue);
            string text = CGUITextLoader.GetText(9937015);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(text, PopFrameType.shopingButton, OnBuyGoldCoin);
            return false;
        }
        return true;
    }

    /// <summary>
    /// With showpopbox false this is a silent balance test, with no recolor and no popup.
    /// </summary>
    public bool CheckGoldCoin(int price, bool showpopbox)
    {
        if (showpopbox)
        {
            return CheckGoldCoin(price);
        }
        else
        {
            if (price > playerInfo.uiGoldCoin)
            {
                return false;
            }
            return true;
        }
    }

    public bool CheckVigor(int costvigor)
    {
        // Confirming this popup goes through onBuyVigor, which then shows the vigor price prompt
        // as a second step.
        if (costvigor > playerInfo.uiCurVigor)
        {
            string text = CGUITextLoader.GetText(9937017);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(text, PopFrameType.okCancelButton, onBuyVigor);
            return false;
        }
        return true;
    }
    private void onBuyVigor()
    {
        OpenShopDetailsMediator(this, eShopKind.Vigor);
    }
    private void OnBuyGoldCoin()
    {
    }
    private void OnBuyDiamond()
    {
        OpenShopDetailsMediator(this, eShopKind.Diamond);
    }

    /// <summary>
    /// Takes the same route as OnBuyDiamond but can be called from outside the class.
    /// </summary>
    public void OnBuyPetFoodDiamond()
    {
        OpenShopDetailsMediator(this, eShopKind.Diamond);
    }


}
