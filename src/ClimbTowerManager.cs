/*
 * Requests go out through NetworkClient, and the answers come back to the handlers registered in
 * RegisteMessages. Those handlers update the shared lists and counts, then refresh the tower, shop
 * or exchange mediator only if it is open, so the data stays current even while closed. Rank pages
 * are merged by rank, and a flag set when the request is sent decides whether the answer restarts
 * the list. The exchange request stores its ID and count, so the answer, which carries only a
 * result, can add them to DuiHuanCount; the server notify replaces that table whole. Failed
 * answers show their error string as red tip text.
 */
using Network;
using Protocol;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// The endless tower: the player's top floor and rank, the server and friend rank lists (asked
/// for page by page), the fight for the next floor, sweeping and resetting the cleared floors,
/// the tower shop, and the exchange shop with its per-item counts.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ClimbTowerManager : SingletonObject<ClimbTowerManager>
{
    // Tower battles are 11000000 plus the floor.
    private const uint TOWER_BATTLE_BASE = 11000000;

    /// <summary>
    /// The highest cleared floor, updated by every server rank answer and used by ChallengeTower.
    /// </summary>
    public int SelfTowerLayer;
    /// <summary>
    /// Set from the answer's uiNum.
    /// </summary>
    public int SelfRankInAllServer;
    public List<TowerInfo> AllServerRankList = new List<TowerInfo>();
    public List<TowerInfo> FriendRankList = new List<TowerInfo>();
    // The server ranks received so far, by rank, so a page asked for twice is kept once.
    public Dictionary<uint, TowerInfo> m_dicAllServerRank = new Dictionary<uint, TowerInfo>();

    // The player's experience and level when the last tower fight began.
    public uint startBattleExp;
    public uint startBattleLevel;

    /// <summary>
    /// Replaced whole by each successful open, refresh or buy answer.
    /// </summary>
    public List<ShopElement> pvpShopList = new List<ShopElement>();
    public int pvpRefreshTimes;
    /// <summary>
    /// A one-shot callback run on a successful buy and cleared after any buy answer.
    /// </summary>
    public Action towerBuyFinished;

    // How many of each exchange-shop entry the player has taken.
    public Dictionary<uint, uint> DuiHuanCount = new Dictionary<uint, uint>();
    /// <summary>
    /// Stored by OnC2GDuihuan for DuihuanResult.
    /// </summary>
    private uint m_duihuanId;
    private uint m_duihuanNum;

    // Whether the rank answer awaited starts the list (the tower page opening) or adds a page.
    private bool m_bFirstServerPage;
    private bool m_bFirstFriendPage;

    public uint TowerWideTime
    {
        get { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiTowerWideTimes; }
    }

    public uint TowerResetCount
    {
        get { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiTowerResetCount; }
    }

    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_QUERY_TOWERRANK, QueryTowerRankResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_QUERY_FRIEND_TOWERRANK, QueryFriendTowerRankResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_WIDE_TOWER, WideTowerResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_RESET_TOWER, ResetTowerResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_OPEN_TOWERSHOP, OpenTowerShopResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_REFRESH_TOWERSHOP, RefreshTowerShopResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_BUY_TOWERSHOP_ITEM, BuyTowerShopResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_BUY_MERCENARY_ITEM, DuihuanResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIGY_MERCENARY_TIMES, MercenaryTimes, false);
    }

    /// <summary>
    /// Asks for the server ranks start to end; bFirst starts the list anew.
    /// </summary>
    public void OnC2GQueryTowerRank(ushort start, ushort end, bool bFirst)
    {
        // The flag is read when the answer arrives, so it follows the most recent request.
        m_bFirstServerPage = bFirst;
        C2GQueryTowerRank msg = new C2GQueryTowerRank();
        msg.uiStart = start;
        msg.uiEnd = end;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_QUERY_TOWERRANK, (ushort)ProCG.GAME_ACK_QUERY_TOWERRANK, msg);
    }

    public void OnC2GQueryFriendTowerRank(ushort start, ushort end, bool bFirst)
    {
        m_bFirstFriendPage = bFirst;
        C2GQueryFriendTowerRank msg = new C2GQueryFriendTowerRank();
        msg.uiStart = start;
        msg.uiEnd = end;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_QUERY_FRIEND_TOWERRANK, (ushort)ProCG.GAME_ACK_QUERY_FRIEND_TOWERRANK, msg);
    }

    /// <summary>
    /// Fights the floor above the highest cleared one.
    /// </summary>
    public void ChallengeTower()
    {
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        startBattleExp = player.GetPlayerInfo().uiExp;
        startBattleLevel = player.GetHomeAvatarInfo().uiPlayerLevel;
        // Cleared so that only this fight's drops are collected.
        SingletonObject<CDropObjectManager>.GetInst().towerAllDropList.Clear();
        // For example, with SelfTowerLayer at 25 the battle is 11000026.
        player.OperBattle(EnumBattleOper.EnumBattleOper_Enter, 0, TOWER_BATTLE_BASE + (uint)SelfTowerLayer + 1, 1, null);
    }

    /// <summary>
    /// Resets the cleared floors so they can be swept again.
    /// </summary>
    public void onRestTower()
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_RESET_TOWER, (ushort)ProCG.GAME_ACK_CLIENT_RESET_TOWER, new NullStruct());
    }

    public void OnC2GOpenTowerShop(ulong accountId)
    {
        C2GOpenTowerShop msg = new C2GOpenTowerShop();
        msg.uiPlayerid = accountId;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_OPEN_TOWERSHOP, (ushort)ProCG.GAME_ACK_OPEN_TOWERSHOP, msg);
    }

    public void OnC2GRefreshTowerShop(ulong accountId)
    {
        C2GRefreshTowerShop msg = new C2GRefreshTowerShop();
        msg.uiPlayerid = accountId;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_REFRESH_TOWERSHOP, (ushort)ProCG.GAME_ACK_REFRESH_TOWERSHOP, msg);
    }

    public void OnC2GBuyTowerShop(ulong accountId, ushort index, uint itemId, uint itemNum)
    {
        C2GBuyTowerShop msg = new C2GBuyTowerShop();
        msg.uiPlayerid = accountId;
        msg.uiIndex = index;
        msg.uiItemID = itemId;
        msg.uiItemNum = itemNum;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_BUY_TOWERSHOP_ITEM, (ushort)ProCG.GAME_ACK_BUY_TOWERSHOP_ITEM, msg);
    }

    /// <summary>
    /// Exchanges num of the shop entry (at least one) for its currency.
    /// </summary>
    public void OnC2GDuihuan(uint shopId, uint num)
    {
        m_duihuanId = shopId;
        // A count of zero is sent as one, and the same count is stored for the answer to add.
        m_duihuanNum = num == 0 ? 1 : num;
        C2GBuyMercenaryShop msg = new C2GBuyMercenaryShop();
        msg.uiId = shopId;
        msg.uiItemNum = m_duihuanNum;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_BUY_MERCENARY_ITEM, (ushort)ProCG.GAME_ACK_BUY_MERCENARY_ITEM, msg);
    }

    private static void ShowError(uint result)
    {
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(result), Color.red);
    }

    private void QueryTowerRankResult(BinaryReader br)
    {
        G2CQueryTowerRank msg = new G2CQueryTowerRank();
        msg.Read(br);
        if (msg.uiResult != 0)
        {
            ShowError(msg.uiResult);
            return;
        }
        // Rank and floor are updated by every page, not only the first.
        SelfRankInAllServer = (int)msg.uiNum;
        SelfTowerLayer = (int)msg.uiTower;
        // A first page clears both the list and the dictionary, so ranks from an earlier opening
        // are not kept.
        if (m_bFirstServerPage)
        {
            AllServerRankList.Clear();
            m_dicAllServerRank.Clear();
        }
        for (int i = 0; i < msg.infoList.Count; i++)
        {
            TowerInfo info = msg.infoList[i];
            // For example, pages 1 to 20 and then 11 to 30 add only ranks 21 to 30.
            if (!m_dicAllServerRank.ContainsKey(info.uiRank))
            {
                m_dicAllServerRank.Add(info.uiRank, info);
                AllServerRankList.Add(info);
            }
        }
        ClimbTowerMediator tower = SingletonObject<ClimbTowerMediator>.GetInst();
        // Data is kept even when the tower page is closed.
        if (!tower.IsOpen)
        {
            return;
        }
        // A first page loads the whole page; later pages only refresh the server rank list.
        if (m_bFirstServerPage)
        {
            tower.LoadData(AllServerRankList);
        }
        else
        {
            tower.LoadServerRank(AllServerRankList);
        }
    }

    private void QueryFriendTowerRankResult(BinaryReader br)
    {
        G2CQueryFriendTowerRank msg = new G2CQueryFriendTowerRank();
        msg.Read(br);
        if (msg.uiResult != 0)
        {
            ShowError(msg.uiResult);
            return;
        }
        if (m_bFirstFriendPage)
        {
            FriendRankList.Clear();
        }
        for (int i = 0; i < msg.infoList.Count; i++)
        {
            TowerInfo info = msg.infoList[i];
            // Friend pages are deduplicated by rank with a linear search instead of a dictionary.
            if (!FriendRankList.Exists(t => t.uiRank == info.uiRank))
            {
                FriendRankList.Add(info);
            }
        }
        ClimbTowerMediator tower = SingletonObject<ClimbTowerMediator>.GetInst();
        if (tower.IsOpen)
        {
            tower.LoadFriendRank(FriendRankList);
        }
    }

    private void WideTowerResult(BinaryReader br)
    {
        G2CAckWideTower msg = new G2CAckWideTower();
        msg.Read(br);
        // Each answer type has its own success value, so each compares with its own enum.
        if (msg.uiResult != (ushort)EnumWideTower.EnumWideTower_Success)
        {
            ShowError(msg.uiResult);
            return;
        }
        ClimbTowerMediator tower = SingletonObject<ClimbTowerMediator>.GetInst();
        if (tower.IsOpen)
        {
            // The reward list is passed as a copy of uiDataVec.
            tower.getServerTowerReword(new List<CBattleData>(msg.uiDataVec));
        }
    }

    private void ResetTowerResult(BinaryReader br)
    {
        G2CAckResetTower msg = new G2CAckResetTower();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumTowerErr.EnumTowerErr_Suc)
        {
            ShowError(msg.uiResult);
            return;
        }
        ClimbTowerMediator tower = SingletonObject<ClimbTowerMediator>.GetInst();
        if (tower.IsOpen)
        {
            tower.TowerResetSuccess();
        }
    }

    private void SetTowerShop(ShopElementList elements)
    {
        // A new list object replaces the old one, so earlier references keep the old goods.
        pvpShopList = new List<ShopElement>(elements);
    }

    private void OpenTowerShopResult(BinaryReader br)
    {
        G2COpenTowerShopResult msg = new G2COpenTowerShopResult();
        msg.Read(br);
        TowerShopResult(msg.uiResult, msg.uiTimes, msg.elements);
    }

    private void RefreshTowerShopResult(BinaryReader br)
    {
        G2CRefreshTowerShopResult msg = new G2CRefreshTowerShopResult();
        msg.Read(br);
        TowerShopResult(msg.uiResult, msg.uiTimes, msg.elements);
    }

    // Opening and refreshing the shop answer alike: the result, the refresh count and the goods.
    private void TowerShopResult(ushort result, ushort times, ShopElementList elements)
    {
        if (result != (ushort)EnumPvpShopErr.EnumPvpShopErr_Success)
        {
            ShowError(result);
            return;
        }
        pvpRefreshTimes = times;
        SetTowerShop(elements);
        // Unlike the other answers, this refreshes the shop mediator without checking whether it
        // is open.
        SingletonObject<ClimbTowerShopMediator>.GetInst().InitItem();
    }

    private void BuyTowerShopResult(BinaryReader br)
    {
        G2CBuyTowerShopResult msg = new G2CBuyTowerShopResult();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumPvpShopErr.EnumPvpShopErr_Success)
        {
            ShowError(msg.uiResult);
        }
        else
        {
            SetTowerShop(msg.elements);
            if (towerBuyFinished != null)
            {
                towerBuyFinished();
            }
        }
        // Cleared on failure as well, so every buy must set its callback again.
        towerBuyFinished = null;
    }

    private void DuihuanResult(BinaryReader br)
    {
        G2CErrorResult msg = new G2CErrorResult();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumErrorType.EnumErrorType_Success)
        {
            ShowError(msg.uiResult);
            return;
        }
        uint had;
        // A missing ID reads as 0; for example, a count of 2 already taken plus 3 exchanged gives
        // 5.
        DuiHuanCount.TryGetValue(m_duihuanId, out had);
        DuiHuanCount[m_duihuanId] = had + m_duihuanNum;
        ExchangeMediator exchange = SingletonObject<ExchangeMediator>.GetInst();
        if (exchange.IsOpen)
        {
            exchange.RefreshLeftTimes();
        }
    }

    private void MercenaryTimes(BinaryReader br)
    {
        G2CMercenaryTimes msg = new G2CMercenaryTimes();
        msg.Read(br);
        // The notify replaces the whole table, so an ID it leaves out reads as none taken.
        DuiHuanCount.Clear();
        for (int i = 0; i < msg.vecMercenaryTimes.Count; i++)
        {
            DuiHuanCount[msg.vecMercenaryTimes[i].first] = msg.vecMercenaryTimes[i].secend;
        }
    }
}
