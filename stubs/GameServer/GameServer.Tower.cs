// Stand-in for the game's servers: the endless tower. A role's top layer (TowerTop, the highest
// layer cleared) is set by the tower's battles: a climb enters the layer above it (3016 Enter
// 11000000 + layer, refused 1106 otherwise) and reports each layer won on the way up (3016
// TowerReport of the climb's battle), which clears the next layer and gives its award (column 13). A day gives one sweep
// (avatar value 28): a sweep (3325) of the cleared layers gives each layer's award (column 13 of the
// scene table's row 11000000 + layer, "item~count$..."); a reset (3327) gives the sweep back, as
// many times a day as the VIP table's column 5 allows (avatar value 27 counts them). The ranks
// (3321, 3323) list the roles by top layer. The tower shop (3397-3402) sells the pubshop rows of
// types 201-300 (column 5 "currency~price"), TowerShopSize at a time; a refresh shows the next
// ones for tower coins (10 for each of the day's first three, then 50 for every three).
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint TowerTop;
        public uint TowerDay, TowerSweeps, TowerResets, TowerShopRefreshes;
    }

    public partial class GameServer
    {
        public const uint TowerBattleBase = 11000000, TowerCoin = 41900106;
        // The kind of achievement (achieve column 1, eTargetGotoType.GotoTower) counted by the top
        // layer: the tower's chests.
        public const int AchieveTowerLayer = 2;
        public const int TowerShopSize = 6;

        private void TowerDayOf(Role role)
        {
            if (role.TowerDay == DayNumber) return;
            role.TowerDay = DayNumber;
            role.TowerSweeps = 1;
            role.TowerResets = 0;
            role.TowerShopRefreshes = 0;
        }

        // The roles with a cleared layer, the highest first.
        private List<Role> TowerBoard(Func<Role, bool> keep)
        {
            List<Role> board = new List<Role>();
            foreach (Role r in AllRoles()) if (r.TowerTop > 0 && keep(r)) board.Add(r);
            board.Sort((a, b) => a.TowerTop != b.TowerTop ? b.TowerTop.CompareTo(a.TowerTop) : a.PlayerId.CompareTo(b.PlayerId));
            return board;
        }

        private G2CQueryTowerRank TowerRank(Role me, List<Role> board, ushort start, ushort end)
        {
            G2CQueryTowerRank ack = new G2CQueryTowerRank { uiStart = start, uiEnd = end, uiNum = (uint)(board.IndexOf(me) + 1), uiTower = me.TowerTop };
            for (int i = Math.Max(1, (int)start); i <= end && i <= board.Count; i++)
                ack.infoList.Add(new TowerInfo { uiRank = (uint)i, sName = board[i - 1].Name ?? string.Empty, uiNum = board[i - 1].TowerTop, uiPlayerid = board[i - 1].PlayerId });
            return ack;
        }

        // 3321 -> 3322 and 3323 -> 3324: the ranks asked of the server's board, or of the role and
        // its friends; the role's own place and top layer.
        private void OnTowerRank(Connection c, BinaryReader br)
        {
            C2GQueryTowerRank req = new C2GQueryTowerRank();
            req.Read(br);
            if (c.Role == null) return;
            TowerDayOf(c.Role);
            c.Send((ushort)ProCG.GAME_ACK_QUERY_TOWERRANK, TowerRank(c.Role, TowerBoard(r => true), req.uiStart, req.uiEnd));
        }

        private void OnFriendTowerRank(Connection c, BinaryReader br)
        {
            C2GQueryFriendTowerRank req = new C2GQueryFriendTowerRank();
            req.Read(br);
            Role me = c.Role;
            if (me == null) return;
            G2CQueryTowerRank rank = TowerRank(me, TowerBoard(r => r == me || me.Friends.Contains(r.PlayerId)), req.uiStart, req.uiEnd);
            G2CQueryFriendTowerRank ack = new G2CQueryFriendTowerRank();
            ack.infoList.AddRange(rank.infoList);
            c.Send((ushort)ProCG.GAME_ACK_QUERY_FRIEND_TOWERRANK, ack);
        }

        // A climb begins on the layer above the top one cleared.
        private EnumBattleResult EnterTower(Role role, uint battleId)
        {
            TowerDayOf(role);
            if (battleId != TowerBattleBase + role.TowerTop + 1 || Row("map", battleId) == null) return EnumBattleResult.EnumBattleResult_NOBATTLE;
            role.BattleInstance = m_nextBattleInstance++;
            role.BattleId = battleId;
            return EnumBattleResult.EnumBattleResult_SUCCESS;
        }

        // A layer of the climb won: the next layer is cleared and its award given.
        private EnumBattleResult TowerReport(Connection c, Role role, C2GRequestOperBattle req)
        {
            string[] layer = Row("map", TowerBattleBase + role.TowerTop + 1);
            if (role.BattleInstance == 0 || req.uiBattleInstanceID != role.BattleInstance || layer == null) return EnumBattleResult.EnumBattleResult_EXCEPTION;
            role.TowerTop++;
            Award(c, role, Pairs(layer[13]), new List<uint[]>());
            Write("connection " + c.Id + ": player " + role.PlayerId + " clears tower layer " + role.TowerTop);
            return EnumBattleResult.EnumBattleResult_SUCCESS;
        }

        // 3325 -> 3326: 5000 and each cleared layer's award (layer, item, number), the sweep spent;
        // 5002 nothing cleared, 5001 no sweep left.
        private void OnSweepTower(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            TowerDayOf(role);
            G2CAckWideTower ack = new G2CAckWideTower();
            if (role.TowerTop == 0) ack.uiResult = (ushort)EnumWideTower.EnumWideTower_AyerNotPass;
            else if (role.TowerSweeps == 0) ack.uiResult = (ushort)EnumWideTower.EnumWideTower_NotEnoughTimes;
            else
            {
                List<uint[]> awards = new List<uint[]>();
                for (uint layer = 1; layer <= role.TowerTop; layer++)
                    foreach (uint[] g in Tables.Groups(m_tables.Row("map", TowerBattleBase + layer), 13))
                        if (g.Length > 1) { awards.Add(g); ack.uiDataVec.Add(new CBattleData { uiKey = layer, uiValue = g[0], uiValue1 = g[1] }); }
                role.TowerSweeps--;
                GiveGroups(c, role, awards);
                SetAttr(c, role, EnumUpdateAvatarType.UpdateAvatarType_TowerWideTimes, role.TowerSweeps);
                ack.uiResult = (ushort)EnumWideTower.EnumWideTower_Success;
            }
            ack.uiWideCount = (ushort)role.TowerTop;
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_WIDE_TOWER, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " sweeps the tower to layer " + role.TowerTop + " -> " + ack.uiResult);
        }

        // 3327 -> 3328: 2610 and the sweep given back; 227 nothing cleared, 226 the VIP level's
        // resets of the day used.
        private void OnResetTower(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            TowerDayOf(role);
            G2CAckResetTower ack = new G2CAckResetTower();
            if (role.TowerTop == 0) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_TowerNotNeedReset;
            else if (role.TowerResets >= Tables.U(m_tables.Row("vip", VipLevel(role)), 5)) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_TowerResetCountLimit;
            else
            {
                role.TowerResets++;
                role.TowerSweeps = 1;
                SetAttr(c, role, EnumUpdateAvatarType.UpdateAvatarType_TowerResetCount, role.TowerResets);
                SetAttr(c, role, EnumUpdateAvatarType.UpdateAvatarType_TowerWideTimes, role.TowerSweeps);
                ack.uiResult = (ushort)EnumTowerErr.EnumTowerErr_Suc;
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_RESET_TOWER, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " resets the tower -> " + ack.uiResult);
        }

        // The tower shop's goods on show after that many refreshes.
        private ShopElementList TowerGoods(uint refreshes)
        {
            ShopElementList all = new ShopElementList();
            foreach (KeyValuePair<uint, string[]> row in m_tables.Rows("pubshop"))
            {
                uint type = Tables.U(row.Value, 1);
                List<uint[]> price = Tables.Groups(row.Value, 5);
                if (type <= 200 || type > 300 || price.Count == 0 || price[0].Length < 2) continue;
                all.Add(new ShopElement { uiIndex = (ushort)row.Key, uiItemID = Tables.U(row.Value, 2), uiItemNum = Tables.U(row.Value, 4), uiConsumeItemID = price[0][0], uiPrice = price[0][1] });
            }
            ShopElementList shown = new ShopElementList();
            for (int i = 0; i < Math.Min(TowerShopSize, all.Count); i++) shown.Add(all[(int)((refreshes * TowerShopSize + i) % all.Count)]);
            return shown;
        }

        // 3397 -> 3398: the goods on show and the day's refreshes.
        private void OnOpenTowerShop(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            TowerDayOf(role);
            c.Send((ushort)ProCG.GAME_ACK_OPEN_TOWERSHOP, new G2COpenTowerShopResult { uiResult = (ushort)EnumPvpShopErr.EnumPvpShopErr_Success, uiTimes = (ushort)role.TowerShopRefreshes, elements = TowerGoods(role.TowerShopRefreshes) });
        }

        // 3399 -> 3400: the next goods for tower coins; 2302 not enough coins.
        private void OnRefreshTowerShop(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            TowerDayOf(role);
            uint next = role.TowerShopRefreshes + 1, cost = next <= 3 ? 10 : 50 * ((next + 2) / 3);
            uint gold = role.Gold, diamond = role.Diamond, exp = role.Exp;
            List<PackItemInfo> changed = new List<PackItemInfo>();
            G2CRefreshTowerShopResult ack = new G2CRefreshTowerShopResult { uiResult = (ushort)EnumPvpShopErr.EnumPvpShopErr_NotEnoughItem };
            if (role.Take(TowerCoin, cost, changed))
            {
                role.TowerShopRefreshes = next;
                SendChanges(c, role, gold, diamond, exp, changed);
                ack.uiResult = (ushort)EnumPvpShopErr.EnumPvpShopErr_Success;
            }
            ack.uiTimes = (ushort)role.TowerShopRefreshes;
            ack.elements = TowerGoods(role.TowerShopRefreshes);
            c.Send((ushort)ProCG.GAME_ACK_REFRESH_TOWERSHOP, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " refreshes the tower shop for " + cost + " -> " + ack.uiResult);
        }

        // 3401 -> 3402: 2300 bought, 2301 not on show, 2302 not enough of the currency.
        private void OnBuyTowerShop(Connection c, BinaryReader br)
        {
            C2GBuyTowerShop req = new C2GBuyTowerShop();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            TowerDayOf(role);
            G2CBuyTowerShopResult ack = new G2CBuyTowerShopResult { elements = TowerGoods(role.TowerShopRefreshes) };
            ShopElement e = ack.elements.Find(g => g.uiIndex == req.uiIndex && g.uiItemID == req.uiItemID);
            ack.uiResult = (ushort)(e == null ? EnumPvpShopErr.EnumPvpShopErr_NotHaveThisItem : Pay(c, role, e.uiConsumeItemID, e.uiPrice, e.uiItemID, e.uiItemNum) ? EnumPvpShopErr.EnumPvpShopErr_Success : EnumPvpShopErr.EnumPvpShopErr_NotEnoughItem);
            c.Send((ushort)ProCG.GAME_ACK_BUY_TOWERSHOP_ITEM, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " buys tower goods " + req.uiIndex + " -> " + ack.uiResult);
        }
    }
}
