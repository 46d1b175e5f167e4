/*
 * Drives one shop slot inside a row panel. The constructor binds the slot's controls by numbered
 * element names, fills in the price, icon and name from the shop and item tables, and tags the row
 * with its shop id. Clicking the slot checks the diamond balance and hands the item's details to
 * ShopDetailsMediator, with BuyItems as the confirm action. BuyItems asks for confirmation in a
 * pop frame, and BuyItem then sends the purchase with the quantity chosen there. The kind-based
 * path through BuyGoods and CheckCondition requests diamond goods directly and, for the other
 * kinds, opens a top-up prompt when the price exceeds the diamond balance.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp,Hotfix]
public class GoodsComponent
{
    ShopDetailsMediator mShopDetailsMediator;
    eShopKind mShopKind;
    //物品的图标
    CButton m_btnBuy;
    CButton m_btnItem;
    //物品的本金
    CLabel m_labPrice;
    CLabel m_labItemName;
    CSprite m_sprBigIcon;
    CItemLoader m_loader;
    uint goodId;
    /// <summary>
    /// The index is appended after a 0, so slot 1 binds "(Button)buy01", "(Label)coinnumber01" and
    /// so on; a goodid of 0 hides the item button, but the buy button stays wired.
    /// </summary>
    public GoodsComponent(CPanel panel,ShopDetailsMediator mediator,int index,uint goodid,eShopKind kind = eShopKind.None)
    {
        mShopKind = kind;
        mShopDetailsMediator = mediator;
        //物品的信息
        m_btnBuy = panel.GetElementBase("(Button)buy0" + index.ToString()) as CButton;
        m_btnItem= panel.GetElementBase("(Button)Item0" + index.ToString()) as CButton;
        m_labPrice = panel.GetElementBase("(Label)coinnumber0" + index.ToString()) as CLabel;
        m_labItemName = panel.GetElementBase("(Label)goodtitle0" + index.ToString()) as CLabel;
        m_sprBigIcon = panel.GetElementBase("(Sprite)goodicon0" + index.ToString()) as CSprite;

        m_btnBuy.SetClickDelegate(OnBuyGoods);
        m_btnItem.SetClickDelegate(OnBuyGoods);
        this.InitGoodInfo(goodid);
        if (goodid == 0)
        {
            m_btnItem.SetActive(false);
        }
        // Every slot adds the row's panel object to pShopItemList and reuses a single ShopIDMemory
        // on it, so that component ends up holding the id of the last slot built.
        mShopDetailsMediator.pShopItemList.Add(panel.ElementObj);
        ShopIDMemory id=  panel.ElementObj.GetComponent<ShopIDMemory>();
        if (id==null)
        {
            id = panel.ElementObj.AddComponent<ShopIDMemory>();
        }
        id.ShopId = goodid;
        goodId = goodid;
    }
    /// <summary>
    /// 初始化物品信息
    /// </summary>
    /// <param name="shopid"></param>
    void InitGoodInfo(uint shopid)
    {
        // When the shop or item entry is missing, the labels and icon keep their previous contents
        // and m_loader stays unset.
        CShopLoader loader = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(shopid);
        if (loader !=null)
        {
            m_labPrice.Text = loader.price.ToString();
            CItemLoader item = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(loader.itemId);
            if (item !=null)
            {
                m_loader = item;
                m_sprBigIcon.SetSprite(item.GetIcon());
                m_labItemName.Text = item.GetShowName();
            }
        }
    }
    /// <summary>
    /// 根据shopid来更新
    /// </summary>
    /// <param name="shopid"></param>
    void InitDataByShopID(uint shopid,eShopKind kind)
    {
        CShopLoader loader = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(shopid);
        if (loader != null)
        {
            m_labPrice.Text = loader.price.ToString();
            CItemLoader item = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(loader.itemId);
            if (item != null)
            {
            }
        }
    }

    void OnBuyGoods(CButton source=null)
    {
        if (source==null)
        {
            return;
        }
        // The price is read back from the label that InitGoodInfo wrote; a price equal to the
        // balance passes.
        if (!CheckDiamondEnough(uint.Parse(m_labPrice.Text)))
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999178),Color.red);
            return;
        }
        // Because BuyItems is passed as the confirm action, the purchase goes out only after both
        // the details view and the pop frame are confirmed.
        SingletonObject<ShopDetailsMediator>.GetInst().SetBuyInfo(m_loader.GetIcon(), m_labItemName.Text,
            m_labPrice.Text, CGUITextLoader.GetText(m_loader.GetDescribeID()),
            BuyItems);
    }
    void BuyItems(CButton source)
    {
        uint id = goodId;
        if (id!=0)
        {
            // A goodId of 0 does nothing; otherwise confirming the pop frame calls BuyItem.
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(GetWarnTipStrByID(id), PopFrameType.okCancelButton, () => { this.BuyItem(); });
        }
    }
    void BuyItem()
    {
        // The quantity is read from ShopDetailsMediator at the moment of confirmation.
        SingletonObject<ShopManager>.GetInst().BuyItem(eBuyItemType.Shop, goodId, SingletonObject<ShopDetailsMediator>.GetInst().GetBuyNumber());
    }
    bool CheckDiamondEnough(uint price)
    {
        uint diamond = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiDiamond;
        if (price > diamond)
        {
            return false;
        }
        return true;
    }
    void BuyGoods(CButton source)
    {
        uint shopid = goodId;
        if (shopid != 0 && mShopKind!=eShopKind.None)
        {
            // Diamond and vigor goods need a pop-frame confirmation before CheckCondition,
            // gold-coin goods go straight to it, and other kinds do nothing.
            if (mShopKind == eShopKind.Diamond ||
                mShopKind==eShopKind.Vigor)
            {
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(GetWarnTipStrByID(shopid), PopFrameType.okCancelButton, () => { this.CheckCondition(shopid); });
            }
            else if (mShopKind == eShopKind.GoldCoin )
            {
                CheckCondition(shopid);
            }
        }
    }
    string GetWarnTipStrByID(uint shopid)
    {
        CShopLoader loader = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(shopid);
        CItemLoader itemloader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(loader.itemId);
        string name = itemloader.GetShowName();
        string price= loader.price.ToString();
        string type = string.Empty;
        // Kind None leaves the currency text empty; ShopItemComponent builds slots without a kind,
        // so their tips carry none.
        if (mShopKind == eShopKind.None)
        {

        }
        else if (mShopKind == eShopKind.Diamond)
        {
            type = CGUITextLoader.GetText(9937011);
        }
        else if (mShopKind == eShopKind.GoldCoin || mShopKind == eShopKind.Vigor)
        {
            type = CGUITextLoader.GetText(9937010);
        }
        string num = SingletonObject<ShopDetailsMediator>.GetInst().GetBuyNumber().ToString();
        // The cost is unit price times quantity, so a price of 50 and a quantity of 3 give "150"
        // followed by the currency text.
        string cost = (int.Parse(price) * int.Parse(num)).ToString();
        string costtype = cost + type;
        string buyInfo = num + CGUITextLoader.GetText(9999179) + name;
        return CGUITextLoader.GetTextS(9937009,costtype,buyInfo);
    }
    void CheckCondition(uint goodsid)
    {
        ShopManager manager = SingletonObject<ShopManager>.GetInst();
        if (mShopKind == eShopKind.None)
        {
            return;
        }
        else if (mShopKind == eShopKind.Diamond)
        {
            MyLog.Log("打开充值SDK.");
            // Diamond goods are requested with a count of 0.
            manager.OnC2GReqBuyItem(eBuyItemType.Shop, goodsid, 0);
        }
        else
        {
            SingletonObject<UIManager>.GetInst().SetLabelColorTo(mShopDetailsMediator.m_labDiamond);
            //获取钻石的情况...如果钻石不足则提示前往购买
            CShopLoader loader = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(goodsid);
            int price = loader.price;
            uint diamond = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiDiamond;
            // Only a shortfall has an effect here; the prompt's shopping button leads to
            // OnBuyDiamond.
            if (price > diamond)
            {
                string message = CGUITextLoader.GetText(9937014);
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(message, PopFrameType.shopingButton, this.OnBuyDiamond);
            }
        }
    }
    //购买钻石...
    void OnBuyDiamond()
    {
        // Opens the shop on the diamond kind, or switches an already open shop to it and rebuilds
        // the panel.
        ShopDetailsMediator mediator = SingletonObject<ShopDetailsMediator>.GetInst();
        //如果界面没有打开.正常打开
        if (!mediator.IsOpen)
        {
            mediator.pShopKind = eShopKind.Diamond;
            mediator.Open();
        }
        else
        {
            if (mediator.pShopKind!=eShopKind.Diamond)
            {
                mediator.pShopKind = eShopKind.Diamond;
            }
            mediator.ReInitPanel();
        }
    }
}
