// Stand-in for the game's servers: the arena. Every rank is held by a role of this server or, when
// no role holds it, by a computer fighter the server makes for that rank as ArenaNpcManager picks
// one (the job by the rank's last digit, a name of the randomname table), a role of no account:
// so the client asks for its fighter (3226) as for a player's. A role enters at the first free
// rank from ArenaEntryRank on, with ArenaTries tries a day. The client works a fight out itself and reports it (3215): a
// try is spent, a cool-down starts, and a win over a better rank swaps the two ranks; both sides
// get a line in their log (3223). Yesterday's rank (the rank held when the day began) earns the
// award table's row for it once a day (3228). Buying a try (3219) costs ArenaTryPrice diamonds, as
// many a day as the VIP table's column 10 allows; clearing the cool-down (3217) costs
// ArenaClearCdPrice diamonds from VIP 2 up. The PVP shop (3391-3396) sells the pubshop rows of types
// 101-200 (column 5 "currency~price") and the same rows are exchanged through 3403.
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint ArenaRank;           // 0 until the role first opens the arena
        public uint ArenaYesRank;        // the rank held when the day began
        public uint ArenaDay;            // the day the daily counts were last renewed
        public uint ArenaTries, ArenaBuys;
        public uint ArenaCdEnd;          // time the cool-down ends
        public uint ArenaRewardDay;      // the day yesterday's rank reward was claimed
        public readonly List<CArenaLogInfo> ArenaLog = new List<CArenaLogInfo>();
        public readonly Dictionary<uint, uint> Exchanged = new Dictionary<uint, uint>();   // pubshop row -> number taken
    }

    public partial class GameServer
    {
        public const uint ArenaEntryRank = 50, ArenaTries = 5, ArenaCooldown = 600, ArenaTryPrice = 20, ArenaClearCdPrice = 5;
        // ArenaMediator shows ten opponent cards and reads ten.
        public const uint ArenaOpponents = 10;
        public const ulong ArenaFighterBase = 900000;
        public const uint PvpCurrency = 41900105;

        private readonly Dictionary<uint, Role> m_arenaRanks = new Dictionary<uint, Role>();

        // The role's arena place, made on first use, with its daily counts renewed.
        private void ArenaDayOf(Role role)
        {
            if (role.ArenaRank == 0)
            {
                uint rank = ArenaEntryRank;
                while (m_arenaRanks.ContainsKey(rank)) rank++;
                role.ArenaRank = rank;
                m_arenaRanks[rank] = role;
            }
            if (role.ArenaDay == DayNumber) return;
            role.ArenaDay = DayNumber;
            role.ArenaYesRank = role.ArenaRank;
            role.ArenaTries = ArenaTries;
            role.ArenaBuys = 0;
        }

        private static readonly uint[] ArenaFighterJobs = { 11000001, 11000002, 11000003, 11000002 };

        // The role or computer fighter at that rank; a computer one is made when first needed.
        private Role ArenaHolder(uint rank)
        {
            Role r;
            if (m_arenaRanks.TryGetValue(rank, out r)) return r;
            Dictionary<uint, string[]> names = m_tables.Rows("randomname");
            string[] first, second;
            names.TryGetValue(rank / 10 % (uint)Math.Max(1, names.Count), out first);
            names.TryGetValue(rank % (uint)Math.Max(1, names.Count), out second);
            string name = first != null && second != null ? first[1].Trim() + second[2].Trim() : "Fighter" + rank;
            r = m_jobs.NewRole(0, ArenaFighterBase + rank, name, ArenaFighterJobs[rank % 10 % 4]);
            r.Level = (ushort)Math.Max(1, 60 - (int)rank);
            r.ArenaRank = rank;
            return m_arenaRanks[rank] = r;
        }

        private uint ArenaCdLeft(Role role) { return role.ArenaCdEnd > Now ? role.ArenaCdEnd - Now : 0; }

        private CArenaBasicInfo ArenaInfo(uint rank)
        {
            Role r = ArenaHolder(rank);
            CArenaBasicInfo info = new CArenaBasicInfo { uiNum = rank };
            info.uiAccountID = r.AccountId;
            info.uiPlayerID = r.PlayerId;
            info.uiName = r.Name ?? string.Empty;
            info.uiLvl = r.Level;
            info.uiJob = r.Job;
            info.uiFightCapacity = AttributeInfo(r).fight;
            info.uiEquipID = r.Clothes;
            info.uiWeaponID = r.Weapon;
            info.uiPartnerID = r.PartnerId;
            return info;
        }

        // 3211 -> 3212: the role's rank, yesterday's, tries, cool-down, buys, whether a reward waits,
        // and the ArenaOpponents ranks just above (the best ones when the role is among them).
        private void OnOpenArena(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            ArenaDayOf(role);
            G2CChallengeInfoResult ack = new G2CChallengeInfoResult();
            ack.uiNum = (ushort)role.ArenaRank;
            ack.uiYesNum = (ushort)role.ArenaYesRank;
            ack.uiChallengeTimes = (ushort)role.ArenaTries;
            ack.uiCD = ArenaCdLeft(role);
            ack.uiBuyTimes = (ushort)role.ArenaBuys;
            ack.isGetAward = (ushort)(role.ArenaRewardDay != DayNumber && ArenaAward(role.ArenaYesRank) != null ? 1 : 0);
            for (uint rank = role.ArenaRank - Math.Min(role.ArenaRank - 1, ArenaOpponents), n = 0; n < ArenaOpponents; rank++)
                if (rank != role.ArenaRank) { ack.otherInfoList.Add(ArenaInfo(rank)); n++; }
            c.Send((ushort)ProCG.G2C_OPEN_ARENA_RESULT, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " opens the arena at rank " + role.ArenaRank + ", " + role.ArenaTries + " tries");
        }

        // 3226 -> 3227: the fighter of the role holding that rank (its attributes and looks).
        private void OnQueryArenaFighter(Connection c, BinaryReader br)
        {
            C2GQueryRoleAttr req = new C2GQueryRoleAttr();
            req.Read(br);
            Role r = FindRoleById(req.uiOtherPlayerID) ?? (req.uiOtherPlayerID > ArenaFighterBase ? ArenaHolder((uint)(req.uiOtherPlayerID - ArenaFighterBase)) : null);
            if (c.Role == null || r == null || r.PlayerId != req.uiOtherPlayerID) return;
            G2CACKQueryRoleAttr ack = new G2CACKQueryRoleAttr();
            PVPFightPlayerInfo p = ack.sPlayerInfo;
            p.uiOtherPlayerID = r.PlayerId;
            p.uiLv = r.Level;
            p.uiName = r.Name ?? string.Empty;
            p.uiJob = r.Job;
            p.uiEquipID = r.Clothes;
            p.uiWeaponID = r.Weapon;
            p.attrVec.AddRange(AttributeInfo(r).attrVec);
            c.Send((ushort)ProCG.GAME_ACK_QUERY_ARENAATTRINFO_RESULT, ack);
        }

        // 3215 C2GReportChallenge (the opponent's id, its rank, won) -> 3216:
        // 0 and the new rank, tries and cool-down; 2 no try left, 3 cool-down running, 4 the rank
        // asked is no longer that opponent's.
        private void OnReportChallenge(Connection c, BinaryReader br)
        {
            C2GReportChallenge req = new C2GReportChallenge();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            ArenaDayOf(role);
            Role enemy = req.uiNum == 0 ? null : ArenaHolder(req.uiNum);
            G2CReportChallengeResult ack = new G2CReportChallengeResult();
            if (role.ArenaTries == 0) ack.uiResult = 2;
            else if (ArenaCdLeft(role) > 0) ack.uiResult = 3;
            else if (enemy == null || enemy.PlayerId != req.uiPlayerID || enemy == role) ack.uiResult = 4;
            else
            {
                role.ArenaTries--;
                role.ArenaCdEnd = Now + ArenaCooldown;
                uint mine = role.ArenaRank, theirs = req.uiNum;
                if (req.uiIsSuc == 1 && theirs < mine)
                {
                    m_arenaRanks[theirs] = role;
                    role.ArenaRank = theirs;
                    enemy.ArenaRank = mine;
                    m_arenaRanks[mine] = enemy;
                }
                // The log holds the ranks before the fight (ArenaBattleFieldComponent tells a swap by them).
                CArenaLogInfo log = new CArenaLogInfo
                {
                    challengerid = role.PlayerId, challengername = role.Name ?? string.Empty, challengernum = mine,
                    bechallengerid = enemy.PlayerId, bechallengername = enemy.Name ?? string.Empty, bechallengernum = theirs,
                    challengeRst = req.uiIsSuc, uiTime = Now,
                };
                role.ArenaLog.Insert(0, log);
                enemy.ArenaLog.Insert(0, log);
            }
            ack.uiNum = (ushort)role.ArenaRank;
            ack.uiChallengeTimes = (ushort)role.ArenaTries;
            ack.uiCD = ArenaCdLeft(role);
            c.Send((ushort)ProCG.G2C_REPORT_CHALLENGE_RESULT, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " reports " + (req.uiIsSuc == 1 ? "a win" : "a loss") + " against rank " + req.uiNum + " -> " + ack.uiResult + ", rank " + role.ArenaRank + ", " + role.ArenaTries + " tries");
        }

        // 3217 -> 3218: 0 and the cool-down cleared for ArenaClearCdPrice diamonds; 1 below VIP 2,
        // 221 not enough diamonds.
        private void OnClearArenaCd(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            G2CACKClearCD ack = new G2CACKClearCD();
            uint diamond = role.Diamond;
            if (VipLevel(role) < 2) ack.uiRst = 1;
            else if (!role.Take(DIAMOND, ArenaClearCdPrice, null)) ack.uiRst = (uint)EnumErrorType.EnumErrorType_DiamondNotEnough;
            else role.ArenaCdEnd = 0;
            SendChanges(c, role, role.Gold, diamond, role.Exp, null);
            c.Send((ushort)ProCG.G2C_ACK_CLEAR_CHALLENGE_CD, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " clears the arena cool-down -> " + ack.uiRst);
        }

        // 3219 -> 3220: 0 and one more try for ArenaTryPrice diamonds; 229 when the VIP level's buys
        // of the day are used, 221 not enough diamonds.
        private void OnAddArenaTries(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            ArenaDayOf(role);
            G2CAddArenaTimes ack = new G2CAddArenaTimes();
            uint diamond = role.Diamond;
            if (role.ArenaBuys >= Tables.U(m_tables.Row("vip", VipLevel(role)), 10)) ack.uiResult = (uint)EnumErrorType.EnumErrorType_VipLvLimit;
            else if (!role.Take(DIAMOND, ArenaTryPrice, null)) ack.uiResult = (uint)EnumErrorType.EnumErrorType_DiamondNotEnough;
            else { role.ArenaTries++; role.ArenaBuys++; }
            SendChanges(c, role, role.Gold, diamond, role.Exp, null);
            c.Send((ushort)ProCG.GAME_ACK_ADD_ARENA_TIMES, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " buys an arena try -> " + ack.uiResult + ", " + role.ArenaTries + " tries");
        }

        // 3221 -> 3222: the ranks asked for (the client asks 1 to 10).
        private void OnArenaRank(Connection c, BinaryReader br)
        {
            C2GRequestArenaRank req = new C2GRequestArenaRank();
            req.Read(br);
            if (c.Role == null) return;
            G2CACKArenaRank ack = new G2CACKArenaRank { uiStart = req.uiStart, uiEnd = req.uiEnd, uiNum = c.Role.ArenaRank };
            for (uint rank = Math.Max(1, req.uiStart); rank <= Math.Min(req.uiEnd, req.uiStart + 50); rank++) ack.rankList.Add(ArenaInfo(rank));
            c.Send((ushort)ProCG.GAME_ACK_ARENA_RANK, ack);
        }

        // 3223 -> 3224: the role's fights, the latest first.
        private void OnArenaLog(Connection c, BinaryReader br)
        {
            if (c.Role == null) return;
            G2CACKArenaLog ack = new G2CACKArenaLog();
            ack.logList.AddRange(c.Role.ArenaLog);
            c.Send((ushort)ProCG.GAME_ACK_ARENA_LOG, ack);
        }

        // The award table's row whose rank range (column 1 "from~to") holds the rank.
        private string[] ArenaAward(uint rank)
        {
            foreach (string[] row in m_tables.Rows("award").Values)
            {
                List<uint[]> range = Tables.Groups(row, 1);
                if (range.Count > 0 && range[0].Length > 1 && range[0][0] <= rank && rank <= range[0][1]) return row;
            }
            return null;
        }

        // 3228 -> 3229 G2CErrorResult: 0 and yesterday's rank's award (column 2) given; 235 claimed
        // today already, 219 no award for that rank.
        private void OnArenaReward(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            ArenaDayOf(role);
            string[] row = ArenaAward(role.ArenaYesRank);
            uint result = 0;
            if (role.ArenaRewardDay == DayNumber) result = (uint)EnumErrorType.EnumErrorType_GetRewardTimesLimit;
            else if (row == null) result = (uint)EnumErrorType.EnumErrorType_ConfigError;
            else { role.ArenaRewardDay = DayNumber; GiveGroups(c, role, Tables.Groups(row, 2)); }
            Ack(c, ProCG.GAME_ACK_GET_ARENA_REWARD, result);
            Write("connection " + c.Id + ": player " + role.PlayerId + " claims the reward of rank " + role.ArenaYesRank + " -> " + result);
        }

        // Gives "item~count" groups, the changes sent.
        private void GiveGroups(Connection c, Role role, List<uint[]> groups)
        {
            uint gold = role.Gold, diamond = role.Diamond, exp = role.Exp;
            List<PackItemInfo> changed = new List<PackItemInfo>();
            foreach (uint[] g in groups) if (g.Length > 1) role.Give(g[0], g[1], changed);
            SendChanges(c, role, gold, diamond, exp, changed);
        }

        // The PVP shop's goods: the pubshop rows of types 101-200 (2 item, 4 number, 5 currency~price).
        private ShopElementList PvpGoods()
        {
            ShopElementList goods = new ShopElementList();
            foreach (KeyValuePair<uint, string[]> row in m_tables.Rows("pubshop"))
            {
                uint type = Tables.U(row.Value, 1);
                List<uint[]> price = Tables.Groups(row.Value, 5);
                if (type <= 100 || type > 200 || price.Count == 0 || price[0].Length < 2) continue;
                goods.Add(new ShopElement { uiIndex = (ushort)row.Key, uiItemID = Tables.U(row.Value, 2), uiItemNum = Tables.U(row.Value, 4), uiConsumeItemID = price[0][0], uiPrice = price[0][1] });
            }
            return goods;
        }

        // 3391 -> 3392 and 3393 -> 3394: the goods (refreshing gives the same rows).
        private void OnOpenPvpShop(Connection c, BinaryReader br)
        {
            c.Send((ushort)ProCG.GAME_ACK_OPEN_PVPSHOP, new G2COpenPvpShopResult { uiResult = (ushort)EnumPvpShopErr.EnumPvpShopErr_Success, elements = PvpGoods() });
        }

        private void OnRefreshPvpShop(Connection c, BinaryReader br)
        {
            c.Send((ushort)ProCG.GAME_ACK_REFRESH_PVPSHOP, new G2CRefreshPvpShopResult { uiResult = (ushort)EnumPvpShopErr.EnumPvpShopErr_Success, elements = PvpGoods() });
        }

        // 3395 C2GBuyPvpShop (row, item, number) -> 3396: 2300 bought, 2301 no such goods, 2304 not
        // enough of the currency.
        private void OnBuyPvpShop(Connection c, BinaryReader br)
        {
            C2GBuyPvpShop req = new C2GBuyPvpShop();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            G2CBuyPvpShopResult ack = new G2CBuyPvpShopResult { elements = PvpGoods() };
            ShopElement e = ack.elements.Find(g => g.uiIndex == req.uiIndex && g.uiItemID == req.uiItemID);
            ack.uiResult = (ushort)(e == null ? EnumPvpShopErr.EnumPvpShopErr_NotHaveThisItem : Pay(c, role, e.uiConsumeItemID, e.uiPrice, e.uiItemID, e.uiItemNum) ? EnumPvpShopErr.EnumPvpShopErr_Success : EnumPvpShopErr.EnumPvpShopErr_NotEnoughHonor);
            c.Send((ushort)ProCG.GAME_ACK_BUY_PVPSHOP_ITEM, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " buys PVP goods " + req.uiIndex + " -> " + ack.uiResult);
        }

        // Takes price of the currency and gives number of the item; false (nothing changed) without enough.
        private bool Pay(Connection c, Role role, uint currency, uint price, uint item, uint number)
        {
            uint gold = role.Gold, diamond = role.Diamond, exp = role.Exp;
            List<PackItemInfo> changed = new List<PackItemInfo>();
            if (!role.Take(currency, price, changed)) return false;
            role.Give(item, number, changed);
            SendChanges(c, role, gold, diamond, exp, changed);
            return true;
        }

        // 3403 C2GBuyMercenaryShop (pubshop row, number) -> 3404 G2CErrorResult (a union row: see
        // OnUnionExchange): 0 exchanged; 201
        // no such row, 202 below the row's level (column 3), 203 more than the row's most (column
        // 6, 0 for no limit), 200 not enough of the currency.
        private void OnExchange(Connection c, BinaryReader br)
        {
            C2GBuyMercenaryShop req = new C2GBuyMercenaryShop();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            string[] row = m_tables.Row("pubshop", req.uiId);
            if (Tables.U(row, 1) > 200 && Tables.U(row, 1) < 300)
            {
                OnUnionExchange(c, role, req);
                return;
            }
            List<uint[]> price = Tables.Groups(row, 5);
            uint had, most = Tables.U(row, 6), n = Math.Max(1, req.uiItemNum);
            role.Exchanged.TryGetValue(req.uiId, out had);
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (row == null || price.Count == 0 || price[0].Length < 2) result = EnumErrorType.EnumErrorType_MercenaryShopErrorId;
            else if (role.Level < Tables.U(row, 3)) result = EnumErrorType.EnumErrorType_MercenaryShopLvLimit;
            else if (most != 0 && had + n > most) result = EnumErrorType.EnumErrorType_MercenaryTimesLimit;
            else if (!Pay(c, role, price[0][0], price[0][1] * n, Tables.U(row, 2), Math.Max(1, Tables.U(row, 4)) * n)) result = EnumErrorType.EnumErrorType_ItemNotEnough;
            else role.Exchanged[req.uiId] = had + n;
            Ack(c, ProCG.GAME_ACK_BUY_MERCENARY_ITEM, (uint)result);
            Write("connection " + c.Id + ": player " + role.PlayerId + " exchanges " + n + " of row " + req.uiId + " -> " + (uint)result);
        }
    }
}
