/*
 * Shows the player's vigor, gold and diamond totals on a panel's resource bar, and sends both
 * shortfalls and the bar's add buttons into purchase flows. AddEvent binds the labels and buttons
 * and makes sure each value label carries a UIScrollNumber. Open and FirstOpen then write the
 * values instantly, while SetValue animates later changes through those scrollers, and RefreshUI
 * picks between the two depending on which shop windows are open. The Check methods compare a
 * price with the cached playerInfo and raise the matching purchase popup on a shortfall, which
 * leads back into OpenShopDetailsMediator, GoldShopMediator or VIPMediator.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CommonAssetsMediator : BaseMediator {

    CButton     addPowerButton;
    CButton     addGoldButton;
    CButton     addDiamondButton;

    CLabel      powerValue;
    CLabel      goldValue;
    CLabel      diamondValue;

    /// <summary>
    /// Cached snapshots refreshed by SetValue, SetValueImmediate, CheckDiamond and the one-argument
    /// CheckGoldCoin. CheckVigor, the two-argument CheckGoldCoin with showpopbox false, and the
    /// vigor price calculations read whatever was cached last.
    /// </summary>
    protected CPlayer                  player;
    protected stPlayerInfo             playerInfo;
    protected stHomeAvatarInfo         avatarInfo;
    protected UIScrollNumber           VigorUiScroll;
    protected UIScrollNumber           DiamondUiScroll;
    protected UIScrollNumber           GoldCoinUiScroll;
    /// <summary>
    /// Gold total captured on the first SetValue after Open when gold is at or above 10000000.
    /// Later animated refreshes compare against it to decide whether to recolor the gold label.
    /// </summary>
    private uint mAgentNumber = 0;
    /// <summary>
    /// Set by Open and cleared only in SetValue's large-gold branch, so it stays true for as long
    /// as gold remains under 10000000.
    /// </summary>
    private bool isOpenWinNow = false;
    /// <summary>
    /// Mediator handed to the shop as its parent. It is only assigned when the shop details window
    /// was closed at the time of the request.
    /// </summary>
    private CommonAssetsMediator curMediator = null;

    public CommonAssetsMediator() : base() {
       
    }

    public override void Open() {
        base.Open();
        // Set before the instant write so that the next animated SetValue treats its gold value as
        // the baseline rather than as a change.
        isOpenWinNow = true;
        SetValueImmediate();
    }

    protected override void AddEvent() {
        base.AddEvent();
        addPowerButton      = panel.GetElementBase("(Button)powerresouce") as CButton;
        addGoldButton       = panel.GetElementBase("(Button)goldresouce") as CButton;
        addDiamondButton    = panel.GetElementBase("(Button)diamondresouce") as CButton;

        powerValue          = panel.GetElementBase("(Label)pwoervalue") as CLabel;
        goldValue           = panel.GetElementBase("(Label)goldvalue") as CLabel;
        diamondValue        = panel.GetElementBase("(Label)diamondvalue") as CLabel;

        // Each value label needs a UIScrollNumber for SetValue's animated path. An existing one is
        // reused, and a new one is added only when none is found.
        GoldCoinUiScroll    = goldValue.ElementObj.GetComponent<UIScrollNumber>();

        if (GoldCoinUiScroll == null) {
            GoldCoinUiScroll = goldValue.ElementObj.AddComponent<UIScrollNumber>();
        }

        DiamondUiScroll     = diamondValue.ElementObj.GetComponent<UIScrollNumber>();
        if (DiamondUiScroll == null) {
            DiamondUiScroll = diamondValue.ElementObj.AddComponent<UIScrollNumber>();
        }

        VigorUiScroll       = powerValue.ElementObj.GetComponent<UIScrollNumber>();

        if (VigorUiScroll == null) {
            VigorUiScroll = powerValue.ElementObj.AddComponent<UIScrollNumber>();
        }

        addPowerButton.SetClickDelegate(OnAddPowerClick);
        addGoldButton.SetClickDelegate(OnAddGoldClick);
        addDiamondButton.SetClickDelegate(OnAddDiamondClick);
        // Placeholder text, shown until SetValueImmediate runs on open.
        powerValue.Text         = "0/0";
        goldValue.Text          = "0";
        diamondValue.Text       = "0";
    }

    protected override void FirstOpen() {
        base.FirstOpen();
        SetValueImmediate();
    }

    public override void Close(CButton source = null) {
        base.Close(source);
    }

    /// <summary>
    /// The shop panel always uses the animated SetValue. While GoldShopMediator is open, one of
    /// three things happens: if its parent mediator has HomeMainMediator's panel name, the home bar
    /// animates and this bar updates instantly; with any other non-null parent nothing is
    /// refreshed; with no parent the gold shop refreshes its own gold. In every other case the
    /// values are written instantly.
    /// </summary>
    public virtual void RefreshUI() {
        if (PanelName == "panel_ui_shop") {
            SetValue();
            return;
        }
        if (SingletonObject<GoldShopMediator>.GetInst().IsOpen) {
            if (SingletonObject<GoldShopMediator>.GetInst().currentBaseMediator != null) {
                if (SingletonObject<GoldShopMediator>.GetInst().currentBaseMediator.PanelName == SingletonObject<HomeMainMediator>.GetInst().PanelName) {
                    SingletonObject<HomeMainMediator>.GetInst().SetValue();
                    SetValueImmediate();
                }
            }
            else {
                SingletonObject<GoldShopMediator>.GetInst().RefreshGold();
            }
            return;
        }
        SetValueImmediate();
    }

    /// <summary>
    /// Values under 10000000 animate through the scroller, and larger ones are written as
    /// StrHelper.ToNumber text. Example: 9999999 gold scrolls, while 10000000 gold is set as text.
    /// </summary>
    protected virtual void SetValue() {
        player                  = SingletonObject<CPlayer>.GetInst();
        if (player == null) {
            return;
        }
        avatarInfo              = player.GetHomeAvatarInfo();
        playerInfo              = player.GetPlayerInfo();
       
        if (goldValue != null) {
            if (playerInfo.uiGoldCoin < 10000000) {
                GoldCoinUiScroll.StartScroll(playerInfo.uiGoldCoin);
            }
            else {
                // The first large value after Open becomes the baseline. A later, different large
                // value recolors the label through UIManager.SetLabelColorTo.
                if (isOpenWinNow) {
                    isOpenWinNow = false;
                    mAgentNumber = playerInfo.uiGoldCoin;
                }
                else {
                    if (mAgentNumber != playerInfo.uiGoldCoin) {
                        SingletonObject<UIManager>.GetInst().SetLabelColorTo(goldValue);
                    }
                }
                goldValue.Text = StrHelper.ToNumber(playerInfo.uiGoldCoin);
            }
        }
        if (diamondValue != null) {
            if (playerInfo.uiDiamond < 10000000) {
                DiamondUiScroll.StartScroll(playerInfo.uiDiamond);
            }
            else {
                diamondValue.Text = StrHelper.ToNumber(playerInfo.uiDiamond);
            }
        }
        if (powerValue != null) {
            // Both current and maximum vigor must be below ushort.MaxValue (65535) to use the
            // two-value scroll. Otherwise the label is recolored and set to "current/max" text.
            if (playerInfo.uiCurVigor < ushort.MaxValue && playerInfo.uiMaxVigor < ushort.MaxValue) {
                VigorUiScroll.StartScroll(playerInfo.uiCurVigor, playerInfo.uiMaxVigor);
            }
            else {
                SingletonObject<UIManager>.GetInst().SetLabelColorTo(powerValue);
                powerValue.Text = StrHelper.ToNumber(playerInfo.uiCurVigor) + "/" + StrHelper.ToNumber(playerInfo.uiMaxVigor);
            }
        }
    }

    public void SetGoldValue() {
        SetValue();
    }

    /// <summary>
    /// Writes all three labels at once with no animation, using the "current/max" form for vigor.
    /// Labels that are still null are skipped.
    /// </summary>
    public void SetValueImmediate() {
        player = SingletonObject<CPlayer>.GetInst();
        if (player != null) {
            avatarInfo = player.GetHomeAvatarInfo();
            playerInfo = player.GetPlayerInfo();

            if (powerValue != null) {
                powerValue.Text = StrHelper.ToNumber(playerInfo.uiCurVigor) + "/" + StrHelper.ToNumber(playerInfo.uiMaxVigor);
            }
            if (goldValue != null) {
                goldValue.Text = StrHelper.ToNumber(playerInfo.uiGoldCoin);
            }
            if (diamondValue != null) {
                diamondValue.Text = StrHelper.ToNumber(playerInfo.uiDiamond);
            }
        }
    }

    /// <summary>
    /// Registers the caller with ShopDetailsMediator on every call. Vigor never opens the shop
    /// window: it shows a confirm popup priced at 10 plus 5 per vigor purchase today, capped at 50,
    /// so 3 purchases cost 25 and 9 purchases give 55, capped to 50. OnBuyVigor runs on confirm.
    /// Any other kind closes this bar and opens the shop on that kind, or switches an already open
    /// shop to it and reinitializes; asking for the kind already shown does nothing.
    /// </summary>
    private void OpenShopDetailsMediator(CommonAssetsMediator mdediator, eShopKind kind) {
        ShopDetailsMediator shopmdediator = SingletonObject<ShopDetailsMediator>.GetInst();
        shopmdediator.CommonAssetMediators.Add(mdediator);
        if (!shopmdediator.IsOpen) {
            curMediator = mdediator;
        }
        if (kind == eShopKind.Vigor) {
            int HistoryCnt      = playerInfo.uiTodayBuyVigorCount;
            int priceNumber     = 10 + HistoryCnt * 5;
            if (priceNumber > 50) {
                priceNumber = 50;
            }
            string showText     = CGUITextLoader.GetTextS(9937012, new object[] { priceNumber.ToString() });
            // ShopManager receives curMediator, which is only updated when the shop was closed at
            // the time of a call.
            SingletonObject<ShopManager>.GetInst().assetsMediator = curMediator;
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(showText, PopFrameType.buyVigor, OnBuyVigor);
        }
        else {
            if (!shopmdediator.IsOpen) {
                // The bar closes before the shop window opens with curMediator as its parent.
                Close();
                shopmdediator.pShopKind         = kind;
                shopmdediator.parentMdediator   = curMediator;
                shopmdediator.Open();
            }
            else {
                if (shopmdediator.pShopKind != kind) {
                    shopmdediator.pShopKind     = kind;
                }
                else {
                    return;
                }
                shopmdediator.parentMdediator   = mdediator;
                shopmdediator.ReInitPanel();
            }
        }
    }

    /// <summary>
    /// Recomputes the same capped price from the cached playerInfo. CheckDiamond then reloads
    /// player data before the purchase request goes through ShopManager, and a shortfall stops here
    /// with the diamond popup.
    /// </summary>
    private void OnBuyVigor() {
        int HistoryCnt = playerInfo.uiTodayBuyVigorCount;
        int priceNumber = 10 + HistoryCnt * 5;
        if (priceNumber > 50) {
            priceNumber = 50;
        }
        if(!CheckDiamond(priceNumber)) {
            return;
        }
        SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.Vigor, 82000001, 120);
    }

    /// <summary>
    /// Reloads playerInfo from CPlayer before comparing, so a price equal to the balance passes. On
    /// a shortfall the diamond label is recolored, a shopping popup offers OnBuyDiamond, and false
    /// is returned.
    /// </summary>
    public bool CheckDiamond(int price) {
        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        if (price > playerInfo.uiDiamond) {
            SingletonObject<UIManager>.GetInst().SetLabelColorTo(diamondValue);
            string str      = CGUITextLoader.GetText(9937014);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(str, PopFrameType.shopingButton, OnBuyDiamond);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reloads playerInfo and shows only a red HUD tip on a shortfall; no purchase popup is raised.
    /// </summary>
    public virtual bool CheckGoldCoin(int price) {
        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        if (price > playerInfo.uiGoldCoin) {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999144), Color.red);
            return false;
        }
        return true;
    }

    /// <summary>
    /// With showpopbox false the comparison uses the cached playerInfo without reloading it, and
    /// nothing is shown.
    /// </summary>
    public bool CheckGoldCoin(int price, bool showpopbox) {
        if (showpopbox) {
            return CheckGoldCoin(price);
        }
        else {
            if (price > playerInfo.uiGoldCoin) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Compares against the cached vigor. On a shortfall an ok/cancel popup offers onBuyVigor,
    /// which leads on to the vigor price popup.
    /// </summary>
    public bool CheckVigor(int costvigor) {
        if (costvigor > playerInfo.uiCurVigor) {
            string str = CGUITextLoader.GetText(9937017);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(str, PopFrameType.okCancelButton, onBuyVigor);
            return false;
        }
        return true;
    }
    /// <summary>
    /// 购买体力
    /// </summary>
    private void onBuyVigor() {
        OpenShopDetailsMediator(this, eShopKind.Vigor);
    }
    /// <summary>
    /// 购买金币
    /// </summary>
    private void OnBuyGoldCoin() {
        SingletonObject<GoldShopMediator>.GetInst().OpenBuyGoldCoin(this);
    }
    /// <summary>
    /// 购买钻石
    /// </summary>
    private void OnBuyDiamond() {
        SingletonObject<VIPMediator>.GetInst().OpenDiamond(this);
    }

    public void RefreshDiamond() {
        SetValue();
    }

    /// <summary>
    /// Each click handler ignores calls with no source button, and otherwise opens its purchase
    /// flow with this bar as the caller.
    /// </summary>
    protected virtual void OnAddPowerClick(CButton button) {
        if (button == null) {
            return;
        }
        OpenShopDetailsMediator(this, eShopKind.Vigor);
    }

    protected virtual void OnAddGoldClick(CButton button) {
        if (button == null) {
            return;
        }
        SingletonObject<GoldShopMediator>.GetInst().OpenBuyGoldCoin(this);
    }

    protected virtual void OnAddDiamondClick(CButton button) {
        if (button == null) {
            return;
        }
        SingletonObject<VIPMediator>.GetInst().OpenDiamond(this);
    }

    /// <summary>
    /// Writes the plain decimal number, with no StrHelper.ToNumber formatting and no animation.
    /// </summary>
    protected virtual void SetGold(uint gold) {
        if (gold <= 0) {
            gold = 0;
        }
        goldValue.Text = gold.ToString();
    }

    protected virtual void SetDiamond(uint diamond) {
        if (diamond <= 0) {
            diamond = 0;
        }
        diamondValue.Text = diamond.ToString();
    }
}
