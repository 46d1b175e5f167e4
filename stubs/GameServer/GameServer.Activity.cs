// Stand-in for the game's servers: the activity dungeons. An activity (activities row: 3 its days,
// 4 the days between) opens with the server and runs its days; each tier (activitiebase row, key
// up to 100: 1 its activity, 2 "count~needed", 3 the level it needs, 4 the times it is claimed
// (0 any), 5 its rewards, 8 its battle map) is claimed once its count is reached. A count is an
// activity battle (15xxxxxx) won, counted under the map's id, or a count of the achievements'
// kinds (11 battles won). The state is pushed with the pay activities' (3388).
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public readonly Dictionary<uint, uint> HuodongClaims = new Dictionary<uint, uint>();   // tier -> times claimed
    }

    public partial class GameServer
    {
        public const uint HuodongLastId = 100;

        // The time the client counts an activity's end back from (ActivityData.uiInitTime).
        private uint HuodongInitTime(string[] tier)
        {
            string[] activity = Row("activities", Num(tier, 1));
            return m_openTime + (Num(activity, 3) + Num(activity, 4)) * 86400;
        }

        private bool HuodongOpen(string[] tier)
        {
            string[] activity = Row("activities", Num(tier, 1));
            return activity != null && Now <= m_openTime + Num(activity, 3) * 86400;
        }

        // The activity tiers with the times claimed, and their counts (for SendActivityState).
        private void AddHuodongState(G2CNotifyActivityDataChange push, Role role)
        {
            var tasks = new HashSet<uint>();
            foreach (var pair in m_tables.Rows("activitiebase"))
            {
                if (pair.Key > HuodongLastId) continue;
                uint claimed;
                role.HuodongClaims.TryGetValue(pair.Key, out claimed);
                push.actDataVec.Add(new ActivityData { uiId = pair.Key, uiGetTimes = claimed, uiInitTime = HuodongInitTime(pair.Value) });
                uint task = Pairs(pair.Value[2]).Count > 0 ? Pairs(pair.Value[2])[0][0] : 0;
                if (tasks.Add(task)) push.taskDataVec.Add(new TaskData { uiId = task, uiCount = CountOf(role, (int)task, false) });
            }
        }

        // The tier whose battle is that map, or null.
        private string[] HuodongOfMap(uint map)
        {
            foreach (var pair in m_tables.Rows("activitiebase"))
                if (pair.Key <= HuodongLastId && Num(pair.Value, 8) == map) return pair.Value;
            return null;
        }

        // 3016 Enter of an activity map: NotOpenTime when its activity is over, NotOpen below its
        // level, NotEnoughVigor; else the vigor is taken.
        private EnumBattleResult EnterActivity(Connection c, Role role, string[] tier, uint map)
        {
            if (!HuodongOpen(tier)) return EnumBattleResult.EnumBattleResult_NotOpenTime;
            if (role.Level < Num(tier, 3)) return EnumBattleResult.EnumBattleResult_NotOpen;
            uint cost = Num(Row("map", map), 10);
            if (role.Vigor < cost) return EnumBattleResult.EnumBattleResult_NotEnoughVigor;
            role.Vigor -= (ushort)cost;
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_CurVigor, role.Vigor);
            role.BattleInstance = m_nextBattleInstance++;
            role.BattleId = map;
            return EnumBattleResult.EnumBattleResult_SUCCESS;
        }

        // The activity battle won: the map's award, counted under its id.
        private void CompleteActivity(Connection c, Role role, uint map)
        {
            role.BattleInstance = 0;
            Award(c, role, Pairs(Row("map", map)[13]), new List<uint[]>());
            Count(c, role, (int)map, 1);
            SendActivityState(c, role);
        }

        // 3386 for a tier (key up to 100) -> 3387: its rewards; 234 its activity over, the role's
        // level below it or its count not reached, 235 claimed its times.
        private void OnHuodongReward(Connection c, Role role, uint id)
        {
            string[] tier = Row("activitiebase", id);
            List<uint[]> need = tier == null ? null : Pairs(tier[2]);
            uint claimed;
            role.HuodongClaims.TryGetValue(id, out claimed);
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (need == null || need.Count == 0 || !HuodongOpen(tier) || role.Level < Num(tier, 3) || CountOf(role, (int)need[0][0], false) < need[0][1])
                result = EnumErrorType.EnumErrorType_CheckConditionFaided;
            else if (Num(tier, 4) != 0 && claimed >= Num(tier, 4))
                result = EnumErrorType.EnumErrorType_GetRewardTimesLimit;
            else
            {
                role.HuodongClaims[id] = claimed + 1;
                GiveList(c, role, tier[5]);
                SendActivityState(c, role);
            }
            Ack(c, ProCG.GAME_ACK_CLIENT_GET_ACTIVITY_REWAED_RESULT, (uint)result);
            Write("connection " + c.Id + ": activity tier " + id + " reward -> " + (uint)result + " (gold " + role.Gold + ")");
        }
    }
}
