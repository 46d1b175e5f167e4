/*
 * Sends shop and gold purchase requests to the server and handles the two reply messages once
 * RegisteMessages has bound them to a client, refreshing whichever UI panels the purchase
 * concerns. Each item request records buyItemType, and BuyItem also records CurItem and CurNumber.
 * A successful item reply or gold reply then runs BuyItemCallBack, which switches on that stored
 * type. Only the last request's type is kept, so a second request sent before the first reply
 * changes how that reply is handled. The public mediator fields are refreshed, then cleared, by
 * the Vigor branch of the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Protocol;
using System.IO;
using XLua;

public enum eBuyItemType
{
    None,
    /// <summary>
    /// 战斗力
    /// </summary>
    Energy,
    /// <summary>
    /// 挑战量
    /// </summary>
    ChallengeVolume,
    /// <summary>
    /// 灵宠
    /// </summary>
    Pet,
    /// <summary>
    /// 坐骑
    /// </summary>
    Mount,
    /// <summary>
    /// 商店
    /// </summary>
    Shop,
    /// <summary>
    /// 金魔法商店
    /// </summary>
    Gold,
    /// <summary>
    /// 宝石
    /// </summary>
    Gems,
    /// <summary>
    /// 活力
    /// </summary>
    Vigor,

    /// <summary>
    /// 遗迹道具
    /// </summary>
    Relics,
    /// <summary>
    /// 道具
    /// </summary>
    Item,
}

[LuaCallCSharp]
[Hotfix]
public class ShopManager : SingletonObject<ShopManager>
{
    /// <summary>
    /// Each request is sent together with the ID of the reply it expects, and those reply IDs are
    /// the ones bound in RegisteMessages.
    /// </summary>
    const ushort MSG_C2G_REQ_BUY_ITEM = 3251;
    const ushort MSG_G2C_ACK_BUY_ITEM = 3252;
    const ushort MSG_C2G_REQ_BUY_GOLD = 3433;
    const ushort MSG_G2C_ACK_BUY_GOLD = 3434;

    const uint TEXT_BUY_SUCCESS = 9937016;
    const uint TEXT_BUYSILVER_NOT_ENOUGH = 9100139;
    const uint TEXT_BUY_NOT_ENOUGH = 9100056;

    /// <summary>
    /// Set by each item request and read by BuyItemCallBack when a reply arrives; the gold reply
    /// path does not set it.
    /// </summary>
    public eBuyItemType buyItemType;
    ushort m_buyGoldTimes = 0;

    public CommonMediator commonMediator;
    public CommonAssetsMediator assetsMediator;
    public BaseMediator baseMediator;

    public ushort buyGoldTimes
    {
        get
        {
            return m_buyGoldTimes;
        }
        set
        {
            m_buyGoldTimes = value;
        }
    }

    List<BuyGoldInfo> m_buyGoldInfoList = new List<BuyGoldInfo>();

    public List<BuyGoldInfo> buyGoldInfoList
    {
        get
        {
            return m_buyGoldInfoList;
        }
        set
        {
            m_buyGoldInfoList = value;
        }
    }

    /// <summary>
    /// Recorded only by BuyItem and reported through UM_Buy in the Shop branch of BuyItemCallBack.
    /// </summary>
    public string CurItem;
    public int CurNumber;

	private static PopFrameCallBack eo;

    /// <summary>
    /// 消息处理注册
    /// </summary>
    /// <param name="pClient"></param>
    public void RegisteMessages(Network.NetworkClient pClient)
    {
        //游戏商城处理
        pClient.AddOnMessageHandler(MSG_G2C_ACK_BUY_ITEM, OnG2CAckBuyItem, true);
        //金钱商城处理
        pClient.AddOnMessageHandler(MSG_G2C_ACK_BUY_GOLD, OnG2CAckBuyGold, true);
    }

    /// <summary>
    /// 金钱商城返回
    /// </summary>
    /// <param name="br"></param>
    void OnG2CAckBuyGold(BinaryReader br)
    {
        G2CAckBuyGold ack = new G2CAckBuyGold();
        ack.Read(br);

        // Only result 1050 changes any state; every other code is just logged.
        switch (ack.uiResult)
        {
        case 1050:
        {
            stPlayerInfo pPlayer = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
            
            // Starts from the player's stored purchase count and adds one per entry in the reply:
            // a stored 3 and a reply with 2 entries gives 5, which is written back to the player
            // info. The ushort casts wrap values above 65535.
            m_buyGoldTimes = (ushort)pPlayer.uiGoldBuyCount;
            m_buyGoldTimes += (ushort)ack.vecBuyGoldInfo.Count;
            pPlayer.uiGoldBuyCount = m_buyGoldTimes;
            SingletonObject<CPlayer>.GetInst().SetInfoBack(pPlayer);

            // The reply's list replaces the cached list outright and is what GoldShopMediator
            // displays.
            m_buyGoldInfoList = ack.vecBuyGoldInfo;

            // Switches on buyItemType from the last item request, which this handler leaves
            // unchanged.
            BuyItemCallBack();

            //  刷新UI
			SingletonObject<GoldShopMediator>.GetInst().ShowGoldItem(m_buyGoldInfoList);

            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(TEXT_BUY_SUCCESS), Color.green);
        }
        break;
        default:
            Debug.LogError("Error Code:" + Common.GetErrorString(ack.uiResult));
            break;
        }
    }

    /// <summary>
    /// 商城购买返回
    /// </summary>
    /// <param name="br"></param>
    void OnG2CAckBuyItem(BinaryReader br)
    {
        G2CAckBuyItem ack = new G2CAckBuyItem();
        ack.Read(br);

        // Only 2500 shows the success tip and runs BuyItemCallBack; the branches below skip it, so
        // the SetBuyActive(false) at its end runs only on success.
        if(ack.uiResult == 2500)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(TEXT_BUY_SUCCESS), Color.green);
            // Pet and Mount purchases made while their panel is open update that panel at once and
            // send another upgrade request.
            if (SingletonObject<SoulMediator>.GetInst().IsOpen && buyItemType == eBuyItemType.Mount)
            {
                SingletonObject<SoulMediator>.GetInst().SetValueImmediate();
                SingletonObject<SoulManager>.GetInst().SoulUpgradeReq();
            }

            if (SingletonObject<PetNewMediator>.GetInst().IsOpen && buyItemType == eBuyItemType.Pet)
            {
                SingletonObject<PetNewMediator>.GetInst().SetValueImmediate();
                SingletonObject<PetManager>.GetInst().SendPetUpgradeReq();
            }
            if (SingletonObject<SmeltMediator>.GetInst().IsOpen)
            {
                SingletonObject<SmeltMediator>.GetInst().Refresh();
            }
            BuyItemCallBack();
        }
        else if (ack.uiResult == 2501)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip("Item does not exist", Color.red);
        }
        else if (ack.uiResult == 1082)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(TEXT_BUYSILVER_NOT_ENOUGH), Color.red);
        }
        else if (ack.uiResult == 1073)
        {
            // Result 1073 also stops auto level-up on the pet and soul panels and shows a pop-up
            // whose callback opens the VIP panel and closes shop details.
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(TEXT_BUY_NOT_ENOUGH), Color.red);
			SingletonObject<PetNewMediator>.GetInst().CancleAutoLevelUp();
			SingletonObject<SoulMediator>.GetInst().CancleAutoLevelUp();
			SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText("是否跳转到充值页面",
				PopFrameType.shopingButton,
				new PopFrameCallBack(() =>
				{
					SingletonObject<VIPMediator>.GetInst().Open();
					SingletonObject<ShopDetailsMediator>.GetInst().Close(null);
				}));

            //钻石不足弹出跳转到vip面板
            return;
        }
        else
        {
            // Any other code is shown as the text that Common.GetErrorString returns.
            string errorStr = Common.GetErrorString(ack.uiResult);
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(errorStr, Color.red);
        }
    }

    /// <summary>
    /// 金钱商城请求
    /// </summary>
    /// <param name="ismulti"></param>
    public void OnC2GReqBuyGold(byte ismulti)
    {
        C2GReqBuyGold req = new C2GReqBuyGold();
        // ismulti is sent unchanged as the successive-buy flag.
        req.bSuccessiveBuy = ismulti;
        Network.NetworkClient.GetNetworkClient().SendMessage(MSG_C2G_REQ_BUY_GOLD, MSG_G2C_ACK_BUY_GOLD, req);
    }

    /// <summary>
    /// Sends itemNum unchanged for any type, None included, unlike OnC2GReqBuyItem; it also stores
    /// shopId and itemNum for the Shop branch's UM_Buy report.
    /// </summary>
    public void BuyItem(eBuyItemType buyType, uint shopId, ushort itemNum)
    {
        buyItemType = buyType;
        CShopLoader lItemInfoLoader = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(shopId);

        C2GReqBuyItem req = new C2GReqBuyItem();
        req.uiShopItemId = shopId;
        req.uiItemNum = itemNum;
        CurItem = shopId.ToString();
        CurNumber = itemNum;
        if (req != null)
        {
            Network.NetworkClient.GetNetworkClient().SendMessage(MSG_C2G_REQ_BUY_ITEM, MSG_G2C_ACK_BUY_ITEM, req);
        }
        else
        {
            MyLog.LogError("Request data is Null");
        }
    }

    /// <summary>
    /// 商城请求
    /// </summary>
    public void OnC2GReqBuyItem(eBuyItemType buyType, uint shopId, ushort itemNum)
    {
        // None is stored and the method returns without sending anything.
        this.buyItemType = buyType;
        if (buyItemType == eBuyItemType.None)
            return;
        C2GReqBuyItem req = new C2GReqBuyItem();

        uint itemShpod = shopId;
        uint itemNumber = 0;
        // The seven listed types send itemNum; Shop ignores itemNum and sends the shop table's
        // number for shopId; Gold and Item send 0. For example, Shop with itemNum 5 and a table
        // number of 1 sends 1.
        if (buyItemType == eBuyItemType.Pet 
            || buyItemType == eBuyItemType.Mount 
            || buyItemType == eBuyItemType.Relics
            || buyItemType == eBuyItemType.Vigor
            || buyItemType == eBuyItemType.Gems
            || buyItemType == eBuyItemType.Energy
            || buyItemType == eBuyItemType.ChallengeVolume)
            itemNumber = (uint)itemNum;
        else if(buyItemType == eBuyItemType.Shop)
        {
            CShopLoader lItemInfoLoader = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(shopId);
            itemNumber = (uint)lItemInfoLoader.number;
        }
        req.uiShopItemId = itemShpod;
        req.uiItemNum = itemNumber;

        if(req != null)
        {
            Network.NetworkClient.GetNetworkClient().SendMessage(MSG_C2G_REQ_BUY_ITEM, MSG_G2C_ACK_BUY_ITEM, req);
        }
        else
        {
            MyLog.LogError("Request data is Null");
        }
    }

    /// <summary>
    /// 请求页签数据
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<CShopLoader> GetShopGoodsList(int type)
    {
        // Collects every shop entry whose page equals type, in the dictionary's enumeration order;
        // a page with no entries yields an empty list.
        List<CShopLoader> list = new List<CShopLoader>();

        Dictionary<uint, CShopLoader> dict = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetDict();
        foreach (KeyValuePair<uint, CShopLoader> kv in dict)
        {
            if (kv.Value.page == type)
                list.Add(kv.Value);
        }

        return list;
    }

    int PriceSort(CShopLoader x, CShopLoader y)
    {
        // Orders by ascending price, in the form List.Sort accepts as a Comparison.
        return x.price.CompareTo(y.price);
    }

    /// <summary>
    /// 购买成功后执行
    /// </summary>
    void BuyItemCallBack()
    {
        switch (buyItemType)
        {
        case eBuyItemType.Energy:
        {
            // The emerge panel is used only when it is open and its panel is active; otherwise the
            // check panel receives the new energy.
            if (SingletonObject<WorldBossEmergeMediator>.GetInst().IsOpen && SingletonObject<WorldBossEmergeMediator>.GetInst().panel.IsActive())
                SingletonObject<WorldBossEmergeMediator>.GetInst().SetEnergy();
            else
                SingletonObject<WorldBossCheckMediator>.GetInst().SetEnergy();

            // Increments the player's count of energy purchases.
            SingletonObject<CPlayer>.GetInst().SetBuyEnergyCount++;
            SingletonObject<PopFrameMediator>.GetInst().RefreshBuyVigor();
        }
        break;
        case eBuyItemType.ChallengeVolume:
        {
            if (SingletonObject<WorldBossEmergeMediator>.GetInst().IsOpen)
                SingletonObject<WorldBossEmergeMediator>.GetInst().SetVolume();
            else
                SingletonObject<WorldBossCheckMediator>.GetInst().SetVolume();
        }
        break;
        // Pet and Mount need nothing here; their panels were already handled in OnG2CAckBuyItem.
        case eBuyItemType.Pet:
        case eBuyItemType.Mount:
        {

        }
        break;
        case eBuyItemType.Shop:
        {
            SingletonObject<ShopDetailsMediator>.GetInst().RefreshUI();
            SingletonObject<VIPMediator>.GetInst().RefreshUI();
            // Reports the purchase through UM_Buy only on Android with one of the two listed
            // platform types, using the values BuyItem stored; a request sent through
            // OnC2GReqBuyItem leaves the earlier values in place.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard)
                {
                    SingletonBehaviour<ExternalInterface>.GetInst().UM_Buy(CurItem, CurNumber, 0d);
                }
            }
        }
        break;
        case eBuyItemType.Gold:
        {
            SingletonObject<GoldShopMediator>.GetInst().RefreshUI();
        }
        break;
        case eBuyItemType.Gems:
        {
            SingletonObject<RelicsMediator>.GetInst().RefreshUI();
            SingletonObject<RelicsUpLevelMediator>.GetInst().RefreshUI();
            SingletonObject<RelicsUpLevelMediator>.GetInst().SetGem();
        }
        break;
        case eBuyItemType.Vigor:
        {
            // Writes the current player info back through SetInfoBack unchanged.
            stPlayerInfo pPlayer = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
            SingletonObject<CPlayer>.GetInst().SetInfoBack(pPlayer);

            SingletonObject<PopFrameMediator>.GetInst().RefreshBuyVigor();

            // Each mediator reference is refreshed once and then cleared, so it must be set again
            // for the next purchase to refresh it.
            if (commonMediator != null)
            {
                commonMediator.RefreshDiamond();

                commonMediator = null;
            }
            if (assetsMediator != null)
            {
                assetsMediator.RefreshDiamond();

                assetsMediator = null;
            }
            // baseMediator is not refreshed itself; it only gates the check of the four panels.
            // Each open panel refreshes its vigor, and the reference is cleared only if at least
            // one of them is open.
            if (baseMediator != null)
            {
                if (SingletonObject<BattlePVELevelMediator>.GetInst().IsOpen)
                {
                    baseMediator = null;
                    SingletonObject<BattlePVELevelMediator>.GetInst().RefreshVigor();
                }
                if (SingletonObject<WorldAreaMapMediator>.GetInst().IsOpen)
                {
                    baseMediator = null;
                    SingletonObject<WorldAreaMapMediator>.GetInst().RefreshVigor();
                }
                if (SingletonObject<MoorMediator>.GetInst().IsOpen)
                {
                    baseMediator = null;
                    SingletonObject<MoorMediator>.GetInst().RefreshVigor();
                }
                if(SingletonObject<EscortMediator>.GetInst().IsOpen)
                {
                    MyLog.Log("马上数字滚动刷新");
                    baseMediator = null;
                    SingletonObject<EscortMediator>.GetInst().RefreshVigor();
                }
            }
        }
        break;
        }
        // Runs after every branch, including types with no case such as Item and None.
        SingletonObject<ShopDetailsMediator>.GetInst().SetBuyActive(false);
    }
}
