// Stand-in for the game's servers: achievements and daily targets. The server counts what a role
// does by kind (its level, battles won, purchases) against the client's own tables: achieve
// (CAchieveLoader: 1 kind, 2 count, 6 diamonds, 7 gold) and goal (CEverydayTargetLoader: 1 kind,
// 2 count, 6 diamonds, 7 gold), a target counting today only. An entry is 0 under way, 1 reached
// (pushed 3305/3306 when it gets there) and 2 claimed.
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public readonly Dictionary<int, uint> Counts = new Dictionary<int, uint>();
        public readonly Dictionary<int, uint> TodayCounts = new Dictionary<int, uint>();
        public uint CountDay;
        public readonly HashSet<uint> AchieveClaimed = new HashSet<uint>();
        public readonly HashSet<uint> GoalClaimed = new HashSet<uint>();   // cleared each day
    }

    public partial class GameServer
    {
        // Kinds of count (achieve/goal column 1).
        public const int AchieveLevel = 10;
        public const int AchieveBattleWon = 11;
        public const int AchieveBuy = 12;

        private static void CheckDay(Role role)
        {
            if (role.CountDay == DayNumber) return;
            role.CountDay = DayNumber;
            role.TodayCounts.Clear();
            role.GoalClaimed.Clear();
        }

        private static uint CountOf(Role role, int kind, bool today)
        {
            if (kind == AchieveLevel) return role.Level;
            if (kind == AchieveTowerLayer) return role.TowerTop;
            uint n;
            (today ? role.TodayCounts : role.Counts).TryGetValue(kind, out n);
            return n;
        }

        private byte Flag(Role role, string table, uint id)
        {
            string[] row = Row(table, id);
            bool goal = table == "goal";
            if ((goal ? role.GoalClaimed : role.AchieveClaimed).Contains(id)) return 2;
            return (byte)(CountOf(role, int.Parse(row[1]), goal) >= uint.Parse(row[2]) ? 1 : 0);
        }

        // Counts what a role did (a battle won, a purchase), pushing what it makes reached.
        internal void Count(Connection c, Role role, int kind, uint times)
        {
            CheckDay(role);
            Dictionary<string, List<uint>> before = Reached(role);
            uint n;
            role.Counts.TryGetValue(kind, out n);
            role.Counts[kind] = n + times;
            role.TodayCounts.TryGetValue(kind, out n);
            role.TodayCounts[kind] = n + times;
            if (c == null) return;
            SendAchieveList(c, role);
            foreach (uint id in Reached(role)["achieve"])
                if (!before["achieve"].Contains(id)) c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_REACH_ACHIEVE, new G2CNotifyReachAchieve { uiAchieveID = id });
            foreach (uint id in Reached(role)["goal"])
                if (!before["goal"].Contains(id)) c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_REACH_GOAL, new G2CNotifyReachGoal { uiGoalID = id });
        }

        // A battle won by the role, counted by the battle's handler on its connection.
        private void CountBattleWon(Connection c, Role role)
        {
            Count(c, role, AchieveBattleWon, 1);
        }

        private Dictionary<string, List<uint>> Reached(Role role)
        {
            Dictionary<string, List<uint>> reached = new Dictionary<string, List<uint>>();
            foreach (string table in new[] { "achieve", "goal" })
            {
                reached[table] = new List<uint>();
                foreach (uint id in Keys(table))
                    if (Flag(role, table, id) == 1) reached[table].Add(id);
            }
            return reached;
        }

        private IEnumerable<uint> Keys(string table)
        {
            return m_tables.Rows(table).Keys;
        }

        private Achieve Entry(Role role, string table, uint id)
        {
            string[] row = Row(table, id);
            int kind = int.Parse(row[1]);
            uint count = CountOf(role, kind, table == "goal");
            return new Achieve { uiAchieveID = id, uiType = (byte)kind, uiFlag = Flag(role, table, id), uiParam = (ushort)System.Math.Min(count, uint.Parse(row[2])) };
        }

        // 3301 -> 3302 G2CSendAchieveList (also sent on entering the game), then 3308 the count.
        private void SendAchieveList(Connection c, Role role)
        {
            CheckDay(role);
            G2CSendAchieveList list = new G2CSendAchieveList();
            foreach (uint id in Keys("achieve")) list.achieveList.Add(Entry(role, "achieve", id));
            foreach (uint id in Keys("goal")) list.goalList.Add(Entry(role, "goal", id));
            c.Send((ushort)ProCG.GAME_SEND_ACHIEVE_LIST, list);
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_ACHIEVE_NUM, new G2CNotifyAchieveNum { uiAchieveNum = (byte)list.achieveList.Count });
        }

        private void OnAchieveList(Connection c, BinaryReader br)
        {
            if (c.Role != null) SendAchieveList(c, c.Role);
        }

        // 3303 C2GReqGetAchieveAward / 3307 C2GrequestGoalAward -> 3304: the reward of a reached
        // entry; 701 unknown, 702 not reached, 703 claimed before.
        private void OnGetAchieveAward(Connection c, BinaryReader br)
        {
            C2GReqGetAchieveAward req = new C2GReqGetAchieveAward();
            req.Read(br);
            Claim(c, "achieve", req.uiAchieveID);
        }

        // A target is named by its kind (each target of the goal table has its own).
        private void OnGetGoalAward(Connection c, BinaryReader br)
        {
            C2GrequestGoalAward req = new C2GrequestGoalAward();
            req.Read(br);
            uint id = 0;
            foreach (uint key in Keys("goal"))
                if (Row("goal", key)[1] == req.uiGoalType.ToString()) id = key;
            Claim(c, "goal", id);
        }

        private void Claim(Connection c, string table, uint id)
        {
            Role role = c.Role;
            if (role == null) return;
            CheckDay(role);
            G2CAckGetAchieveAward ack = new G2CAckGetAchieveAward();
            string[] row = Row(table, id);
            byte flag = row == null ? (byte)0 : Flag(role, table, id);
            if (row == null) ack.uiResult = (ushort)EnumAchieveAward.EnumAchieveAward_IDError;
            else if (flag == 0) ack.uiResult = (ushort)EnumAchieveAward.EnumAchieveAward_NoReach;
            else if (flag == 2) ack.uiResult = (ushort)EnumAchieveAward.EnumAchieveAward_AlreadyDelivery;
            else
            {
                (table == "goal" ? role.GoalClaimed : role.AchieveClaimed).Add(id);
                Give(c, role, DiamondItem, uint.Parse(row[6]));
                Give(c, role, GoldItem, uint.Parse(row[7]));
                ack.uiResult = (ushort)EnumAchieveAward.EnumAchieveAward_Success;
            }
            c.Send((ushort)ProCG.GAME_ACK_GET_ACHIEVE_AWARD, ack);
            Write("connection " + c.Id + ": " + table + " " + id + " reward -> " + ack.uiResult);
        }

        // Everything the reward jobs send when a role enters the game.
        private void SendRewardState(Connection c, Role role)
        {
            SendRechargeState(c, role);
            SendSignState(c, role);
            SendAchieveList(c, role);
        }

        // The reward jobs' part of a role's avatar (3015).
        private static void RewardAvatarInfo(Role role, G2CSendAvatarInfo info)
        {
            info.uiVipExp = role.VipExp;
            info.uiVipReachReward = role.VipReach;
            info.uiVipNextDailyRewardTime = role.VipNextDaily;
            info.uiGoldBuyCount = role.GoldBuyCount;
            info.uiSevenSignCount = (uint)role.SevenClaimed.Count;
            info.uiTrapMonthSignCount = role.TrapSignCount;
        }
    }
}
