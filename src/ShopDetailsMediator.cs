/*
 * Runs a shop window with five tabbed goods lists and a purchase panel. Open closes any parent
 * windows, blurs the camera behind the window and builds every list: UpdateShop packs the valid
 * shop ids of one page type into rows of four and builds a ShopItemComponent for each row.
 * SetBuyInfo fills and shows the purchase panel, and the add and decrease buttons change the count
 * between 1 and what the player's diamonds can pay for. Close undoes the blur, reopens and
 * refreshes the parents, fires the callbacks, refreshes the registered currency displays and
 * clears all per-opening state. The elements bound in AddEvent must exist before Open or
 * SetBuyInfo use them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商城界面
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class ShopDetailsMediator : CommonMediator {
    /// <summary>
    /// Close invokes this callback and then sets the field to null, so one assignment fires at most
    /// once.
    /// </summary>
    public delegate void OnBuyFinished();
    /// <summary>
    /// Close invokes this after onBuyFinished but does not reset it, so it stays set for later
    /// closes.
    /// </summary>
    public delegate void ComMediatorClose();

    /// <summary>
    /// The UpdateShop parameter with the same name hides this field inside that method.
    /// </summary>
    public eShopKind pShopKind;
    //钻石商城购买界面跳转回钻石商城
    public CommonMediator pParentMdediator = null;
    /// <summary>
    /// Handled like pParentMdediator, except that Close does not reopen it when its panel is named
    /// "panel_ui_shop" or "panel_ui_shopgold".
    /// </summary>
    public CommonAssetsMediator parentMdediator = null;
    private ShopManager m_shopManager = null;
    //主角
    private CDynamicComponent m_cdynGoodsComponent = null;
    //装备
    private CDynamicComponent m_cdynEquipComponent = null;
    //魔灵
    private CDynamicComponent m_cdynMoLingComponent = null;
    //伙伴
    private CDynamicComponent m_cdynPetComponent = null;
    //资源
    private CDynamicComponent m_cdynResourceComponent = null;
    public List<GameObject> pShopItemList = new List<GameObject>();
    //标题
    public CLabel m_labTitle = null;
    //钻石数量
    public CLabel m_labDiamond = null;
    //背景滚动条
    private UIScrollView m_scrollView = null;
    private Bounds mBounds;
    private Camera uiCamera;
    /// <summary>
    /// RepositionFinished sets these to the first and last items of the goods list. They keep their
    /// old values when that list is empty.
    /// </summary>
    private Transform element1Tf;
    private Transform element2Tf;
    private List<CPanel> mShopItemList;

    public OnBuyFinished onBuyFinished = null;
    public ComMediatorClose onComMediatorClose = null;

    //监听事件
    protected override void AddEvent() {
        // The base class binds its own elements first. A UIWidget is added to the panel root only
        // when it has none, so repeated calls don't stack components.
        base.AddEvent();
        if (null == panel.ElementObj.GetComponent<UIWidget>()) {
            panel.ElementObj.AddComponent<UIWidget>();
        }
        m_cdynGoodsComponent = panel.GetElementBase("(DynamicComponent)goodslist") as CDynamicComponent;
        m_cdynEquipComponent = panel.GetElementBase("(DynamicComponent)equiplist") as CDynamicComponent;
        m_cdynMoLingComponent = panel.GetElementBase("(DynamicComponent)molinglist") as CDynamicComponent;
        m_cdynPetComponent = panel.GetElementBase("(DynamicComponent)petlist") as CDynamicComponent;
        m_cdynResourceComponent = panel.GetElementBase("(DynamicComponent)resourcelist") as CDynamicComponent;
        //主角
        m_cbxZhuJue = panel.GetElementBase("(Toggle)zhujue") as CCheckbox;
        m_cbxZhuJue.SetClickDelegate(new CheckboxClickDelegate(OnZhuJueClick));
        //装备
        m_cbxEquip = panel.GetElementBase("(Toggle)equip") as CCheckbox;
        m_cbxEquip.SetClickDelegate(new CheckboxClickDelegate(OnEquipClick));
        //魔灵
        m_cbxMoLing = panel.GetElementBase("(Toggle)moling") as CCheckbox;
        m_cbxMoLing.SetClickDelegate(new CheckboxClickDelegate(OnMoLingClick));
        //宠物
        m_cbxPet = panel.GetElementBase("(Toggle)pet") as CCheckbox;
        m_cbxPet.SetClickDelegate(new CheckboxClickDelegate(OnPetClick));
        //资源
        m_cbxResource = panel.GetElementBase("(Toggle)resource") as CCheckbox;
        m_cbxResource.SetClickDelegate(new CheckboxClickDelegate(OnResourceClick));
        m_labDiamond = panel.GetElementBase("(Label)zuanshi") as CLabel;
        // The scroll view is the parent of the goods list, and every tab click resets this one
        // view.
        m_scrollView = m_cdynGoodsComponent.ElementObj.transform.parent.gameObject.GetComponent<UIScrollView>();

        m_messageObj = panel.FindChild("center/messagepanel");
        // The purchase panel starts hidden. msg_OK gets its click handler only from SetBuyInfo, so
        // it does nothing until that method has run.
        m_messageObj.SetActive(false);
        msg_OK = panel.GetElementBase("(Button)msg_ok") as CButton;

        msg_Cancel = panel.GetElementBase("(Button)msg_cancel") as CButton;
        msg_Cancel.SetClickDelegate(new ClickDelegate(Cancel));
        //增加减少数量
        m_btnAddNumber = panel.GetElementBase("(Button)addnumber") as CButton;
        m_btnAddNumber.SetClickDelegate(new ClickDelegate(AddNumber));
        m_btnAddNumber.SetDurationPressDelegate(new DurationPressDelegate(OnHoldAddNumber));
        // IntervalTime starts at 0.3 on both buttons. OnHoldAddNumber changes it as the count
        // grows, while the decrease button keeps 0.3.
        m_btnAddNumber.IntervalTime = 0.3f;
        m_btnAddNumber.PressTime = 0.2f;
        m_btnDecreaseNumber = panel.GetElementBase("(Button)decreasenumber") as CButton;
        m_btnDecreaseNumber.SetClickDelegate(new ClickDelegate(DecreaseNumber));
        m_btnDecreaseNumber.SetDurationPressDelegate(new DurationPressDelegate(OnHoldDecreaseNumber));
        m_btnDecreaseNumber.IntervalTime = 0.3f;
        m_btnDecreaseNumber.PressTime = 0.2f;

        m_spBuyItemIcon = panel.GetElementBase("(Sprite)buyitemicon") as CSprite;
        m_lbPrice = panel.GetElementBase("(Label)diamond") as CLabel;
        m_lbTotalPrice = panel.GetElementBase("(Label)totalprice") as CLabel;
        m_labBuyItemName = panel.GetElementBase("(Label)buyitemname") as CLabel;
        m_labNumber = panel.GetElementBase("(Label)itemnumber") as CLabel;
        m_btnCloseBuyPanel = panel.GetElementBase("(Button)exit") as CButton;
        m_lbText = panel.GetElementBase("(Label)msg_text") as CLabel;

        // The camera is found by its hierarchy path. Open applies the blur to it, and Close turns
        // the effect off.
        imageCamera = GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>();
    }

    public override void Open() {
        // Parent windows are closed before base.Open, so the shop shows alone. Close reopens them.
        if (pParentMdediator != null && pParentMdediator.IsOpen) {
            pParentMdediator.Close();
        }
        if (parentMdediator != null && parentMdediator.IsOpen) {
            parentMdediator.Close();
        }

        base.Open();
        SetValue();
        // Fast blur on imageCamera, undone in Close by CloseEffect and Release.
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera, eImageEffect.FastBlur, 8);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3f, 0.25f);
        // The manager has to be assigned before InitPanel, because UpdateShop reads every goods
        // list from it.
        m_shopManager = SingletonObject<ShopManager>.GetInst();
        InitPanel();
    }

    public override void Close(CButton source = null) {
        // The blur is removed before the window closes. The goods list is then cleared to free its
        // items.
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();
        base.Close(source);
        ReleaseComponent();
        // The check against this keeps a shop window that is its own parent from reopening itself
        // as it closes.
        if (pParentMdediator != null && pParentMdediator != this) {
            RefreshUIByMediator(pParentMdediator);
            if (!pParentMdediator.IsOpen) {
                pParentMdediator.Open();
            }
        }
        // Example: if the parent's panel is "panel_ui_shopgold", the field is set to null and
        // nothing is reopened. If it is "panel_ui_shop", the block is skipped. Any other panel
        // name is refreshed and reopened when closed.
        if (null != parentMdediator && parentMdediator.panel.ElementName != "panel_ui_shop")
        {
            if (parentMdediator.panel.ElementName == "panel_ui_shopgold")
            {
                parentMdediator = null;
            }
            if (null != parentMdediator)
            {
                RefreshUIByMediator(parentMdediator);
                if (!parentMdediator.IsOpen)
                {
                    parentMdediator.Open();
                }
            }
        }
        // Callbacks run after the parents are back, so they see those windows open.
        if (onBuyFinished != null) {
            onBuyFinished();
        }

        if (onComMediatorClose != null) {
            onComMediatorClose();
        }
        // Both currency lists are refreshed and then emptied, so a registration lasts for one
        // opening only. onBuyFinished is cleared, but onComMediatorClose is not.
        RefreshUIResource();
        CommonMediators.Clear();
        pParentMdediator = null;
        parentMdediator = null;
        onBuyFinished = null;
        UpdateUIResource();
        CommonAssetMediators.Clear();
    }

    //--------购买功能----------//

    CSprite m_spBuyItemIcon = null;
    CLabel m_lbText = null;
    CLabel m_lbPrice = null;
    CLabel m_lbTotalPrice = null;
    CLabel m_labNumber = null;
    CLabel m_labBuyItemName = null;
    CButton m_btnCloseBuyPanel = null;
    /// <summary>
    /// Shows the purchase panel with a count of 1, so the total starts equal to the unit price.
    /// priceText must parse as an int, because the add and decrease buttons multiply it.
    /// clickDelegate becomes the OK button's handler for this purchase.
    /// </summary>
    public void SetBuyInfo(string icon, string itemName, string priceText, string desText, ClickDelegate clickDelegate) {
        m_messageObj.SetActive(true);
        m_spBuyItemIcon.SetSprite(icon);
        m_labNumber.Text = "1";
        m_lbPrice.Text = priceText;
        m_lbText.Text = desText;
        m_labBuyItemName.Text = itemName;

        m_lbTotalPrice.Text = priceText;
        msg_OK.SetClickDelegate(clickDelegate);
    }

    public void SetBuyActive(bool bActive) {
        if(null != m_messageObj) {
            m_messageObj.SetActive(bActive);
        }
    }

    public ushort GetBuyNumber() {
        // The count is 1 or more, because DecreaseNumber stops at 1. ushort.Parse throws an
        // OverflowException above 65535.
        return ushort.Parse(m_labNumber.Text);
    }

    Camera imageCamera;

    /// <summary>
    /// 初始化背包
    /// </summary>
    private void InitPanel() {
        // All five lists are rebuilt on every opening from the same item template. The shared
        // scroll view is then reset to the start.
        UpdateShop(m_cdynGoodsComponent, ePageType.ZhuJue, "component_shopitem");
        UpdateShop(m_cdynEquipComponent, ePageType.Equip, "component_shopitem");
        UpdateShop(m_cdynMoLingComponent, ePageType.MoLing, "component_shopitem");
        UpdateShop(m_cdynPetComponent, ePageType.Pet, "component_shopitem");
        UpdateShop(m_cdynResourceComponent, ePageType.Resource, "component_shopitem");
        m_scrollView.ResetPosition();
    }

    //每种类型的List商品列表
    List<CShopLoader> m_shopLoaderList = new List<CShopLoader>();

    /// <summary>
    /// Clears the component first, so a page type of Null leaves it empty. Otherwise it takes that
    /// page's goods from the shop manager, sorts them by GetKey in ascending order and builds rows
    /// of four ids.
    /// </summary>
    private void UpdateShop(CDynamicComponent cdComponent, ePageType pShopKind, string itemName) {
        cdComponent.ClearItem();
        if (pShopKind == ePageType.Null) {
            return;
        }
        m_shopLoaderList = m_shopManager.GetShopGoodsList((int)pShopKind);
        m_shopLoaderList.Sort((CShopLoader a, CShopLoader b) => { return a.GetKey().CompareTo(b.GetKey()); });
        if (m_shopLoaderList != null) {
            int nShopItems = m_shopLoaderList.Count;
            List<uint> itemid = new List<uint>();
            // Entries with shopId 0 are skipped. Example: ten valid ids make two full rows of
            // four, then one row of the last two ids padded with two zeros, for three
            // ShopItemComponents.
            for (int i = 0; i < nShopItems; ++i) {
                if (m_shopLoaderList[i].shopId == 0) {
                    continue;
                }
                itemid.Add(m_shopLoaderList[i].shopId);
                if (itemid.Count == 4) {
                    ShopItemComponent t = new ShopItemComponent(this, cdComponent, itemid, itemName);
                    itemid.Clear();
                }
            }
            if (itemid.Count > 0) {
                // Zero fills the empty slots, so every ShopItemComponent gets exactly four ids.
                int bItem = 4 - itemid.Count;
                for (int i = 0; i < bItem; i++) {
                    itemid.Add(0);
                }
                ShopItemComponent t = new ShopItemComponent(this, cdComponent, itemid, itemName);
            }
            if (cdComponent != null) {
                cdComponent.RepositionNow();
                // After the layout is requested, RepositionFinished is hooked to the grid's
                // onReposition.
                cdComponent.CDynamicUIGrid.onReposition += RepositionFinished;
            }
        }
    }

    private void RepositionFinished() {
        // Reads the goods list only, whichever of the five grids fired the event.
        mShopItemList = new List<CPanel>(m_cdynGoodsComponent.GetList());
        if (mShopItemList != null && mShopItemList.Count > 0) {
            element1Tf = mShopItemList[0].ElementObj.transform;
            element2Tf = mShopItemList[mShopItemList.Count - 1].ElementObj.transform;
        }
    }

    /// <summary>
    /// Clears the goods list, refreshes both parent windows if they are set, then rebuilds all five
    /// lists.
    /// </summary>
    public void ReInitPanel() {
        ReleaseComponent();
        RefreshUIByMediator(pParentMdediator);
        RefreshUIByMediator(parentMdediator);
        InitPanel();
    }

    //拖动限制
    private void OneDragFinish() {
    }

    /// <summary>
    /// 当前商店选项卡
    /// </summary>
    public CDynamicComponent CdynGoodsComponent {
        get {
            // Returns the bound goods list, or null before AddEvent has bound it.
            if (m_cdynGoodsComponent != null) {
                return m_cdynGoodsComponent;
            }
            return null;
        }
    }

    //背包内存优化
    private void ReleaseComponent() {
        // Only the goods list is cleared here. The other four are cleared by UpdateShop the next
        // time the lists are built.
        if (CdynGoodsComponent != null) {
            CdynGoodsComponent.ClearItem();
        }
    }

    public void RefreshUIByMediator(CommonMediator mdeiator) {
        if (mdeiator != null) {
            mdeiator.RefreshUI();
        }
    }

    public void RefreshUIByMediator(CommonAssetsMediator mdeiator) {
        if (mdeiator != null) {
            mdeiator.RefreshUI();
        }
    }
    //--------处理货币显示--------//
    //处理购买货币显示界面
    public void RefreshUIResource() {
        if(null != CommonMediators) {
            // Refreshes every registered window and skips null entries. Close calls this just
            // before emptying the list.
            for(int a = CommonMediators.Count, i = 0; i < a; ++i) {
                if (null != CommonMediators[i]) {
                    CommonMediators[i].RefreshUI();
                }
            }
        }
    }
    //处理从哪个界面进入的货币显示界面
    public void UpdateUIResource() {
        if(null != CommonAssetMediators) {
            // Same pass over the asset-display list. Close calls this after the parents are
            // reopened and then empties the list.
            for(int a = CommonAssetMediators.Count, i = 0; i < a; ++i) {
                if (null != CommonAssetMediators[i]) {
                    CommonAssetMediators[i].RefreshUI();
                }
            }
        }
    }
    //--------处理货币显示完成--------//
    //--------购买功能完成----------//

    //处理选项卡点击
    //主角
    CCheckbox m_cbxZhuJue = null;
    private void OnZhuJueClick(CCheckbox source) {
        // Each of the five tab handlers only sends the shared scroll view back to its start.
        m_scrollView.ResetPosition();
    }
    //装备
    CCheckbox m_cbxEquip = null;
    private void OnEquipClick(CCheckbox source) {
        m_scrollView.ResetPosition();
    }
    //魔灵
    CCheckbox m_cbxMoLing = null;
    private void OnMoLingClick(CCheckbox source) {
        m_scrollView.ResetPosition();
    }
    //伙伴
    CCheckbox m_cbxPet = null;
    private void OnPetClick(CCheckbox source) {
        m_scrollView.ResetPosition();
    }
    //资源
    CCheckbox m_cbxResource = null;
    private void OnResourceClick(CCheckbox source) {
        m_scrollView.ResetPosition();
    }

    //购买界面

    GameObject m_messageObj = null;

    CButton msg_OK;
    CButton msg_Cancel;

    private void Cancel(CButton source) {
        // Hides the purchase panel without changing the count labels. SetBuyInfo resets them the
        // next time it runs.
        m_messageObj.SetActive(false);
    }


    CButton m_btnAddNumber;
    CButton m_btnDecreaseNumber;
    private void AddNumber(CButton source) {
        uint myDiamond = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiDiamond;
        int num = int.Parse(m_labNumber.Text);
        num++;
        // The count goes up only if the new total is affordable. Example: price 30, 100 diamonds
        // and count 3 gives 4 × 30 = 120 > 100, so a red tip is shown and the labels keep 3 and
        // 90.
        if (num * int.Parse(m_lbPrice.Text) > myDiamond) {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999181), Color.red);
            return;
        }
        m_labNumber.Text = num.ToString();
        m_lbTotalPrice.Text = (num * int.Parse(m_lbPrice.Text)).ToString();
    }

    private void OnHoldAddNumber(CButton source, bool pressed) {
        uint myDiamond = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiDiamond;
        int num = int.Parse(m_labNumber.Text);
        num++;
        // The next count sets the repeat interval: below 20 it is 0.3, from 20 to 49 it is 0.1,
        // and from 50 on it is 0.05. The interval is set before the affordability check, so it
        // changes even when the step is refused.
        if (num < 20) {
            m_btnAddNumber.IntervalTime = 0.3f;
        } else if (num < 50) {
            m_btnAddNumber.IntervalTime = 0.1f;
        } else {
            m_btnAddNumber.IntervalTime = 0.05f;
        }
        if (num * int.Parse(m_lbPrice.Text) > myDiamond) {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999181), Color.red);
            return;
        }
        m_labNumber.Text = num.ToString();
        m_lbTotalPrice.Text = (num * int.Parse(m_lbPrice.Text)).ToString();
    }

    private void DecreaseNumber(CButton source) {
        int num = int.Parse(m_labNumber.Text);
        // 1 is the floor. Decreasing never needs a diamond check, because the total only falls.
        if (num == 1) {
            return;
        }
        num--;
        m_labNumber.Text = num.ToString();
        m_lbTotalPrice.Text = (num * int.Parse(m_lbPrice.Text)).ToString();
    }

    private void OnHoldDecreaseNumber(CButton source, bool pressed) {
        int num = int.Parse(m_labNumber.Text);
        if (num == 1) {
            return;
        }
        num--;
        m_labNumber.Text = num.ToString();
        m_lbTotalPrice.Text = (num * int.Parse(m_lbPrice.Text)).ToString();
    }

    //返回购物界面
    private void CloseBuyPanel(CButton source) {
        m_messageObj.SetActive(false);
    }

    //--------充值-----------------//
    CButton chongzhiButton;

    /// <summary>
    /// Windows showing currency, refreshed by Close and then emptied. Callers add them for each
    /// opening.
    /// </summary>
    public List<CommonMediator> CommonMediators = new List<CommonMediator>();
    public List<CommonAssetsMediator> CommonAssetMediators = new List<CommonAssetsMediator>();
}
