// Stand-in for the game's servers: the convoy (supplies, type 1, ships of the convoy table's rows
// 1-5) and reiki gathering (type 2, rows 6-10). A role holds a ship of each type (its row, from the
// first of its type), refreshed to the row's next one for the row's cost (column 6 "item~count");
// a started run sails the row's time (column 4, seconds) and is paid when it ends: the row's
// resources (column 8 "item~count$item~count", the first less what plunderers took: column 5 in
// ten-thousandths a plunder) pushed as 3022 5060, its tool award (column 9) as 3022 5061; the ship
// goes back to the first of its type. Other roles' sailing ships are listed to everyone; one may be
// plundered (3497) up to three times, the plundered role told (3499), as may the computer ships
// the client draws beside them (ids up to 2000, each the first ship of its type); each end and
// plunder is a log line (3500). The escort runs left a day are sent with the role (3015); an
// escort of a role in no union is an Escort battle (12011001-12011003) entered through 3016 for a
// run and the map row's vigor, and reported won (EnumBattleOper_Escort) for the row's award.
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint ConvoyId = 1, ReikiId = 6;                  // the ship of each type
        public uint ConvoyCount, ReikiCount;                    // runs started (10 a day)
        public uint ConvoyPlunderCount, ReikiPlunderCount;      // plunders won (10 a day)
        public readonly Dictionary<uint, ConvoyInfo> Runs = new Dictionary<uint, ConvoyInfo>();  // sailing, by type
        public readonly List<ConvoyLog> ConvoyLogs = new List<ConvoyLog>();
        public ushort EscortTimes = GameServer.EscortLimit;     // escort runs left (EscortMediator)
        public uint ConvoyDay;                                  // the day the counts are of
    }

    public partial class GameServer
    {
        private const uint ConvoyLimit = 10, PlunderedLimit = 3, ComputerShipMax = 2000;
        public const ushort EscortLimit = 3;
        // The kind of daily target (goal column 1) counted by escorts won.
        public const int AchieveEscortWon = 13;
        private System.Threading.Timer m_convoyTimer;
        private uint m_nextConvoyLog = 1;

        // A new day gives the day's runs and plunders back.
        private static void ConvoyDay(Role role)
        {
            if (role.ConvoyDay == DayNumber) return;
            role.ConvoyDay = DayNumber;
            role.ConvoyCount = role.ReikiCount = role.ConvoyPlunderCount = role.ReikiPlunderCount = 0;
            role.EscortTimes = EscortLimit;
        }

        // The role's values in 3015.
        private static void ConvoyAvatarInfo(Role role, G2CSendAvatarInfo info)
        {
            ConvoyDay(role);
            info.uiConvoyId = role.ConvoyId;
            info.uiReikiId = role.ReikiId;
            info.uiConvoyCount = role.ConvoyCount;
            info.uiReikiCount = role.ReikiCount;
            info.uiConvoyPlunderCount = role.ConvoyPlunderCount;
            info.uiReikiPlunderCount = role.ReikiPlunderCount;
            info.uiEscortTimes = role.EscortTimes;
        }

        // A run of the player ends in that many seconds (a test's call; players sail the table's time).
        public void EndRunIn(ulong playerId, EnumConvoyType type, uint seconds)
        {
            lock (m_lock)
            {
                Role role = FindPlayer(playerId);
                ConvoyInfo run;
                if (role != null && role.Runs.TryGetValue((uint)type, out run)) run.uiEndTime = Now + seconds;
            }
        }

        private Role FindPlayer(ulong playerId)
        {
            foreach (Account a in m_accounts.Values)
            {
                Role r = a.FindRole(playerId);
                if (r != null) return r;
            }
            return null;
        }

        // 3491 -> 3492: every role's sailing ship of the type, the asker's own among them.
        private void OnConvoyData(Connection c, BinaryReader br)
        {
            C2GGetConvoyData req = new C2GGetConvoyData();
            req.Read(br);
            G2CNotifyConvoyData ack = new G2CNotifyConvoyData();
            foreach (Account a in m_accounts.Values)
                foreach (Role r in a.Roles)
                {
                    ConvoyInfo run;
                    if (r.Runs.TryGetValue(req.uiType, out run)) ack.convoyInfoVec.Add(run);
                }
            c.Send((ushort)ProCG.GAME_NOTIFY_CONVOY_DATA, ack);
        }

        // 3493 -> 3494: 5040 the ship is the row's next (its cost taken, 3091 ConvoyId/ReikiId),
        // 5041 the best already, 5043 an unknown type, 1082 not enough gold, 5042 not enough of the
        // cost's item.
        private void OnConvoyRefresh(Connection c, BinaryReader br)
        {
            C2GConvoyRefresh req = new C2GConvoyRefresh();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            bool reiki = req.uiType == (uint)EnumConvoyType.EnumConvoyType_reiki;
            string[] row = m_tables.Row("convoy", reiki ? role.ReikiId : role.ConvoyId);
            List<uint[]> cost = Tables.Groups(row, 6);
            uint next = Tables.U(row, 7);
            G2CAckConvoyRefresh ack = new G2CAckConvoyRefresh();
            uint gold = role.Gold, diamond = role.Diamond, exp = role.Exp;
            List<PackItemInfo> changed = new List<PackItemInfo>();
            if (row == null || (!reiki && req.uiType != (uint)EnumConvoyType.EnumConvoyType_supplies)) ack.uiResult = (uint)EnumConvoy.EnumConvoyRefresh_ErrorType;
            else if (next == 0) ack.uiResult = (uint)EnumConvoy.EnumConvoyRefresh_HighestQuanlity;
            else if (cost.Count > 0 && !role.Take(cost[0][0], cost[0].Length > 1 ? cost[0][1] : 0, changed))
                ack.uiResult = cost[0][0] == GOLD ? (uint)EnumErrorType.EnumErrorType_GoldNotEnough : (uint)EnumConvoy.EnumConvoyRefresh_ItemNotEnough;
            else
            {
                if (reiki) role.ReikiId = next; else role.ConvoyId = next;
                SendChanges(c, role, gold, diamond, exp, changed);
                Update(c, reiki ? EnumUpdateAvatarType.UpdateAvatarType_ReikiId : EnumUpdateAvatarType.UpdateAvatarType_ConvoyId, next);
                ack.uiResult = (uint)EnumConvoy.EnumConvoyRefresh_Success;
            }
            c.Send((ushort)ProCG.GAME_ACK_CONVOY_REFRESH, ack);
            Write("connection " + c.Id + ": convoy refresh type " + req.uiType + " -> " + ack.uiResult + ", ship " + (reiki ? role.ReikiId : role.ConvoyId));
        }

        // 3495 -> 3496: 5046 the ship sails (the run's snapshot; 3091 the count), 5045 one of the
        // type already sails, 5044 the day's runs used.
        private void OnConvoyStart(Connection c, BinaryReader br)
        {
            C2GConvoyStart req = new C2GConvoyStart();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            ConvoyDay(role);
            bool reiki = req.uiType == (uint)EnumConvoyType.EnumConvoyType_reiki;
            G2CNotifyConvoyStart ack = new G2CNotifyConvoyStart();
            ack.convoyInfo.strPlayerName = string.Empty;
            if (role.Runs.ContainsKey(req.uiType)) ack.uiResult = (uint)EnumConvoy.EnumConvoyStart_Convoying;
            else if ((reiki ? role.ReikiCount : role.ConvoyCount) >= ConvoyLimit) ack.uiResult = (uint)EnumConvoy.EnumConvoyStart_CountLimit;
            else
            {
                uint ship = reiki ? role.ReikiId : role.ConvoyId;
                ConvoyInfo run = new ConvoyInfo();
                run.uiPlayerId = role.PlayerId;
                run.strPlayerName = role.Name ?? string.Empty;
                run.uiPlayerLv = (byte)role.Level;
                run.uiFightCapacity = role.Fight;
                run.uiConvoyId = (ushort)ship;
                run.uiEndTime = Now + Tables.U(m_tables.Row("convoy", ship), 4);
                role.Runs[req.uiType] = run;
                if (reiki) Update(c, EnumUpdateAvatarType.UpdateAvatarType_ReikiCount, ++role.ReikiCount);
                else Update(c, EnumUpdateAvatarType.UpdateAvatarType_ConvoyCount, ++role.ConvoyCount);
                ack.convoyInfo = run;
                ack.uiResult = (uint)EnumConvoy.EnumConvoyStart_Success;
                if (m_convoyTimer == null) m_convoyTimer = new System.Threading.Timer(s => { lock (m_lock) if (m_running) EndRuns(); }, null, 1000, 1000);
            }
            c.Send((ushort)ProCG.GAME_NOTIFY_CONVOY_START, ack);
            Write("connection " + c.Id + ": convoy start type " + req.uiType + " -> " + ack.uiResult);
        }

        // Each second: the runs whose time is up are paid.
        private void EndRuns()
        {
            foreach (Account a in m_accounts.Values)
                foreach (Role r in a.Roles)
                    foreach (uint type in new List<uint>(r.Runs.Keys))
                        if (r.Runs[type].uiEndTime <= Now) PayRun(r, type);
        }

        private void PayRun(Role role, uint type)
        {
            ConvoyInfo run = role.Runs[type];
            role.Runs.Remove(type);
            string[] row = m_tables.Row("convoy", run.uiConvoyId);
            List<uint[]> resources = Tables.Groups(row, 8), tool = Tables.Groups(row, 9);
            uint lost = Tables.U(row, 5) * run.uiplunderedCount;
            Connection c = ConnectionOf(role);
            uint gold = role.Gold, diamond = role.Diamond, exp = role.Exp;
            List<PackItemInfo> changed = new List<PackItemInfo>();
            C2GShowReward paid = new C2GShowReward { uiType = (uint)EnumShowReward.EnumShowReward_Convoy };
            paid.strParam = run.uiplunderedCount > 0 ? run.uiplunderedCount + "~" + lost : string.Empty;
            for (int i = 0; i < resources.Count && resources[i].Length > 1; i++)
            {
                uint count = resources[i][1];
                if (i == 0) count -= System.Math.Min(count, (uint)((ulong)count * role.Level * lost / 10000));
                paid.rewards.Add(new ShowReward { id = resources[i][0], count = count });
                role.Give(resources[i][0], count, changed);
            }
            C2GShowReward item = new C2GShowReward { uiType = (uint)EnumShowReward.EnumShowReward_ConvoyItem, strParam = string.Empty };
            if (tool.Count > 0 && tool[0].Length > 1)
            {
                item.rewards.Add(new ShowReward { id = tool[0][0], count = tool[0][1] });
                role.Give(tool[0][0], tool[0][1], changed);
            }
            bool reiki = type == (uint)EnumConvoyType.EnumConvoyType_reiki;
            if (reiki) role.ReikiId = 6; else role.ConvoyId = 1;
            AddConvoyLog(role, run, role, EnumConvoyLogType.EnumConvoyLogType_ConvoyFinish, paid.rewards);
            Write("player " + role.PlayerId + ": convoy type " + type + " ship " + run.uiConvoyId + " arrived, plundered " + run.uiplunderedCount + " time(s)");
            if (c == null) return;
            SendChanges(c, role, gold, diamond, exp, changed);
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_SHOW_REWARD, paid);
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_SHOW_REWARD, item);
            Update(c, reiki ? EnumUpdateAvatarType.UpdateAvatarType_ReikiId : EnumUpdateAvatarType.UpdateAvatarType_ConvoyId, reiki ? role.ReikiId : role.ConvoyId);
        }

        private void AddConvoyLog(Role owner, ConvoyInfo run, Role attacker, EnumConvoyLogType type, ShowRewardVec rewards)
        {
            ConvoyLog log = new ConvoyLog();
            log.uiID = m_nextConvoyLog++;
            log.uiAttackPid = attacker.PlayerId;
            log.strAttackName = attacker.Name ?? string.Empty;
            log.uiDefenderPid = run.uiPlayerId;
            log.strDefendeName = run.strPlayerName ?? string.Empty;
            log.uiConvoyId = run.uiConvoyId;
            log.uiType = (uint)type;
            log.uiTime = Now;
            log.vecReward.AddRange(rewards);
            owner.ConvoyLogs.Add(log);
        }

        // 3497 C2GConvoyPlunder (the plunder fight's outcome, challengeRst 1 won) -> 3498: 5061 (the
        // code the client reads for a plunder, as in its log) the fight stands: a won one gives the
        // winner the row's loss share of its first resource, the plundered role's run loses it and
        // 3499 tells it; 5050 the attacker's plunders used, 5048 no such run, 5049 its time over,
        // 5051 plundered three times already.
        private void OnConvoyPlunder(Connection c, BinaryReader br)
        {
            C2GConvoyPlunder req = new C2GConvoyPlunder();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            ConvoyDay(role);
            bool reiki = req.uiType == (uint)EnumConvoyType.EnumConvoyType_reiki;
            Role target = FindPlayer(req.uiPlayerId);
            ConvoyInfo run = null;
            if (target != null) target.Runs.TryGetValue(req.uiType, out run);
            // A computer ship (ids up to 2000) is drawn by the client as the first of its type.
            else if (req.uiPlayerId <= ComputerShipMax) run = new ConvoyInfo { uiPlayerId = req.uiPlayerId, uiConvoyId = (ushort)(reiki ? 6 : 1), uiEndTime = Now + 1, strPlayerName = string.Empty };
            G2CAckConvoyPlunder ack = new G2CAckConvoyPlunder();
            if ((reiki ? role.ReikiPlunderCount : role.ConvoyPlunderCount) >= ConvoyLimit) ack.uiResult = (uint)EnumConvoy.EnumConvoyPlunder_CountLimit;
            else if (run == null || target == role) ack.uiResult = (uint)EnumConvoy.EnumConvoyPlunder_ErrConvoy;
            else if (run.uiEndTime <= Now) ack.uiResult = (uint)EnumConvoy.EnumConvoyPlunder_TimeOver;
            else if (run.uiplunderedCount >= PlunderedLimit) ack.uiResult = (uint)EnumConvoy.EnumConvoyPlunder_Protect;
            else
            {
                ack.uiResult = (uint)EnumConvoyLogType.EnumConvoyLogType_Plunder;
                ShowRewardVec won = new ShowRewardVec();
                if (req.challengeRst == 1)
                {
                    string[] row = m_tables.Row("convoy", run.uiConvoyId);
                    List<uint[]> resources = Tables.Groups(row, 8);
                    run.uiplunderedCount++;
                    if (resources.Count > 0 && resources[0].Length > 1)
                    {
                        uint share = (uint)((ulong)resources[0][1] * (target ?? role).Level * Tables.U(row, 5) / 10000);
                        uint gold = role.Gold, diamond = role.Diamond, exp = role.Exp;
                        List<PackItemInfo> changed = new List<PackItemInfo>();
                        role.Give(resources[0][0], share, changed);
                        SendChanges(c, role, gold, diamond, exp, changed);
                        won.Add(new ShowReward { id = resources[0][0], count = share });
                    }
                    if (reiki) Update(c, EnumUpdateAvatarType.UpdateAvatarType_ReikiPlunderCount, ++role.ReikiPlunderCount);
                    else Update(c, EnumUpdateAvatarType.UpdateAvatarType_ConvoyPlunderCount, ++role.ConvoyPlunderCount);
                    Connection tc = target == null ? null : ConnectionOf(target);
                    if (tc != null) tc.Send((ushort)ProCG.GAME_ACK_CONVOY_PLUNDERED, new C2GConvoyPlundered { uiType = req.uiType, uiPlayerId = role.PlayerId });
                }
                AddConvoyLog(role, run, role, EnumConvoyLogType.EnumConvoyLogType_Plunder, won);
                if (target != null) AddConvoyLog(target, run, role, EnumConvoyLogType.EnumConvoyLogType_Plundered, won);
            }
            c.Send((ushort)ProCG.GAME_ACK_CONVOY_PLUNDER, ack);
            Write("connection " + c.Id + ": plunder player " + req.uiPlayerId + " type " + req.uiType + " won " + req.challengeRst + " -> " + ack.uiResult);
        }

        // 3500 -> 3501: the role's log lines of the type (its rows' range) after the id given.
        private void OnConvoyLog(Connection c, BinaryReader br)
        {
            C2GGetConvoyLog req = new C2GGetConvoyLog();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            bool reiki = req.uiType == (uint)EnumConvoyType.EnumConvoyType_reiki;
            G2CNotifyConvoyLog ack = new G2CNotifyConvoyLog();
            foreach (ConvoyLog log in role.ConvoyLogs)
                if (log.uiID > req.uiLastId && (log.uiConvoyId > 5) == reiki) ack.vecLog.Add(log);
            c.Send((ushort)ProCG.GAME_NOTIFY_CONVOY_LOG, ack);
        }

        // 3016 Enter an escort: 1121 no run left today (the code the client shows as no tries
        // left), 1112 not enough vigor (the map row's column 10); else a run and the vigor are
        // taken (3091 EscortTimes, CurVigor).
        private EnumBattleResult EnterEscort(Connection c, Role role, uint battleId)
        {
            string[] scene = Row("map", battleId);
            ConvoyDay(role);
            if (scene == null) return EnumBattleResult.EnumBattleResult_NOBATTLE;
            if (role.EscortTimes == 0) return EnumBattleResult.EnumBattleResult_NotEnoughTowerTimes;
            uint cost = Num(scene, 10);
            if (role.Vigor < cost) return EnumBattleResult.EnumBattleResult_NotEnoughVigor;
            role.Vigor -= (ushort)cost;
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_CurVigor, role.Vigor);
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_EscortTimes, --role.EscortTimes);
            role.BattleInstance = m_nextBattleInstance++;
            role.BattleId = battleId;
            return EnumBattleResult.EnumBattleResult_SUCCESS;
        }

        // 3016 EnumBattleOper_Escort, the escort won: the map row's award (column 13); the highest
        // escort cleared is kept for the union's daily reward; the escort counts for the daily target.
        private EnumBattleResult CompleteEscort(Connection c, Role role, C2GRequestOperBattle req)
        {
            if (role.BattleInstance == 0 || req.uiBattleInstanceID != role.BattleInstance || req.uiBattleID != role.BattleId)
                return EnumBattleResult.EnumBattleResult_EXCEPTION;
            role.BattleInstance = 0;
            List<uint[]> items = new List<uint[]>();
            Award(c, role, Pairs(Row("map", req.uiBattleID)[13]), items);
            SendItems(c, req.uiBattleID, items);
            role.EscortMax = System.Math.Max(role.EscortMax, req.uiBattleID);
            Count(c, role, AchieveEscortWon, 1);
            return EnumBattleResult.EnumBattleResult_SUCCESS;
        }
    }
}
