// Stand-in for the game's servers: a role's recharge and VIP state, VIP gifts, gold bought with
// diamonds, and the pay-activity rewards. VIP exp comes from recharge only; a recharge with real
// money is never granted by a client's message (MarkPaid is the owner's call, as a payment
// platform's notice would be). Rewards are the "item~count$item~count" lists of the client's own
// tables (vip, sign, achieve, goal), read from the assets folder: the gold and diamond items add to
// the role's wealth, any other item goes to the material bag (2000 on).
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint VipExp;              // ten per diamond recharged
        public uint VipReach;            // bit (level - 1) set: that level's gift claimed
        public uint VipNextDaily;        // time after which the daily VIP chest can be opened
        public ushort GoldBuyCount;      // gold bought with diamonds today
        public readonly List<RechargeData> Recharges = new List<RechargeData>();
        public readonly HashSet<uint> ActivityClaimed = new HashSet<uint>();
    }

    public partial class GameServer
    {
        public const uint GoldItem = 41900101;
        public const uint DiamondItem = 41900102;

        private string[] Row(string table, uint key)
        {
            return m_tables.Row(table, key);
        }

        // The VIP level of an exp: the highest row whose recharge amount (column 1) is reached.
        private uint VipLevel(Role role)
        {
            uint level = 0;
            for (uint i = 0; Row("vip", i) != null; i++)
                if (role.VipExp >= uint.Parse(Row("vip", i)[1])) level = i;
            return level;
        }

        // Marks a recharge paid for a role (a payment's notice; no client message does this): the
        // diamonds are added, the VIP exp rises and the recharge record is pushed (3543).
        public void MarkPaid(ulong playerId, uint productId, uint diamonds)
        {
            lock (m_lock)
            {
                Role role = null;
                foreach (Account a in m_accounts.Values) role = role ?? a.FindRole(playerId);
                if (role == null) return;
                RechargeData data = new RechargeData { uiPayFee = diamonds, uiCount = 1, uiProductId = productId, uiTime = Now };
                role.Recharges.Add(data);
                role.VipExp += diamonds * 10;
                Connection c = ConnectionOf(role);
                Give(c, role, DiamondItem, diamonds);
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_VipExp, role.VipExp);
                G2CNotifyRechargeDataChanged push = new G2CNotifyRechargeDataChanged();
                push.sRechargeDataVec.Add(data);
                if (c != null) c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_RECHARGE_CHANGED, push);
                SendActivityState(c, role);
                Write("player " + playerId + " recharge " + productId + " paid: " + diamonds + " diamonds, VIP exp " + role.VipExp);
            }
        }

        private Connection ConnectionOf(Role role)
        {
            return m_connections.Find(x => x.Role == role);
        }

        // 3091 G2CUpdateAvatarInfo: one of the role's values changed (nothing for a role offline).
        private static void Update(Connection c, EnumUpdateAvatarType type, uint value)
        {
            if (c == null) return;
            G2CUpdateAvatarInfo msg = new G2CUpdateAvatarInfo();
            msg.uiType = (ushort)type;
            msg.uiValue = value;
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_UPDATE_AVATAR_INFO, msg);
        }

        // Gives a reward list "item~count$item~count".
        private void GiveList(Connection c, Role role, string list)
        {
            foreach (string pair in (list ?? string.Empty).Split('$'))
            {
                string[] p = pair.Split('~');
                uint item, count;
                if (p.Length == 2 && uint.TryParse(p[0], out item) && uint.TryParse(p[1], out count)) Give(c, role, item, count);
            }
        }

        private void Give(Connection c, Role role, uint item, uint count)
        {
            if (item == GoldItem)
            {
                role.Gold += count;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold);
                return;
            }
            if (item == DiamondItem)
            {
                role.Diamond += count;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_Diamond, role.Diamond);
                return;
            }
            PackItemInfo slot = role.Items.Find(i => i.uiIndex >= 2000 && i.uiIndex < 3000 && i.uiItemId == item);
            if (slot == null)
            {
                ushort index = 2000;
                while (role.Items.Exists(i => i.uiIndex == index)) index++;
                slot = new PackItemInfo { uiIndex = index, uiItemId = item };
                role.Items.Add(slot);
            }
            slot.uiItemNum += count;
            G2CNotifyAddItem add = new G2CNotifyAddItem();
            add.sItemInfoVec.Add(slot);
            if (c != null) c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_ADD_ITEM, add);
        }

        private static void Ack(Connection c, ProCG id, uint result)
        {
            G2CErrorResult ack = new G2CErrorResult();
            ack.uiResult = (ushort)result;
            c.Send((ushort)id, ack);
        }

        // 3380 C2GGetVipReachReward -> 3381: the level gift (vip column 8) of a level reached and not
        // yet claimed; 229 below the level, 228 claimed before.
        private void OnVipReachReward(Connection c, BinaryReader br)
        {
            C2GGetVipReachReward req = new C2GGetVipReachReward();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            uint bit = req.uiVip == 0 ? 0 : 1u << (int)(req.uiVip - 1);
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (req.uiVip == 0 || Row("vip", req.uiVip) == null || VipLevel(role) < req.uiVip) result = EnumErrorType.EnumErrorType_VipLvLimit;
            else if ((role.VipReach & bit) != 0) result = EnumErrorType.EnumErrorType_AlreadyGetVipReachReward;
            else
            {
                role.VipReach |= bit;
                GiveList(c, role, Row("vip", req.uiVip)[8]);
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_VipReachReward, role.VipReach);
            }
            Ack(c, ProCG.GAME_ACK_CLIENT_GET_VIP_REACH_REWARD, (uint)result);
            Write("connection " + c.Id + ": VIP " + req.uiVip + " gift -> " + (uint)result);
        }

        // 3382 -> 3383: the daily chest of the role's level (vip column 9), once a day, from VIP 1.
        private void OnVipDailyReward(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            uint level = VipLevel(role);
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (level == 0) result = EnumErrorType.EnumErrorType_VipLvLimit;
            else if (role.VipNextDaily > Now) result = EnumErrorType.EnumErrorType_AlreadyGetVipDailyReward;
            else
            {
                role.VipNextDaily = (Now / 86400 + 1) * 86400;
                GiveList(c, role, Row("vip", level)[9]);
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_VipNextDailyRewardTime, role.VipNextDaily);
            }
            Ack(c, ProCG.GAME_ACK_CLIENT_GET_VIP_DAILY_REWARD, (uint)result);
            Write("connection " + c.Id + ": VIP daily chest -> " + (uint)result);
        }

        // 3433 C2GReqBuyGold -> 3434 G2CAckBuyGold: one purchase, or the run of purchases left at
        // today's price; 1050 with the gold of each, or 221 without the diamonds for all of them.
        private void OnBuyGold(Connection c, BinaryReader br)
        {
            C2GReqBuyGold req = new C2GReqBuyGold();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            int[] prices = ShopDataTable.Diamond;
            int n = role.GoldBuyCount;
            int price = prices[n == 0 ? 0 : Math.Min(n - 1, prices.Length - 1)];
            int times = 1;
            if (req.bSuccessiveBuy != 0)
            {
                // The run left at the price of the next purchase (GoldShopMediator.GetMutliTimes).
                int index = n == 0 ? 0 : n - 1, end = index;
                while (end < prices.Length && prices[end] == price) end++;
                times = n > 30 ? 20 : n == 30 ? 12 : Math.Max(1, end - index);
            }
            G2CAckBuyGold ack = new G2CAckBuyGold();
            if (role.Diamond < price * times)
            {
                ack.uiResult = (ushort)EnumErrorType.EnumErrorType_DiamondNotEnough;
            }
            else
            {
                // The diamond price and the gold of a purchase by today's count, as the client's
                // GoldShopMediator.InitBuyInfo shows them.
                uint gold = (uint)(800 * UnityEngine.Mathf.Pow(1.021f, role.Level) * (1 + 0.05f * price / 10));
                role.Diamond -= (uint)(price * times);
                for (int i = 0; i < times; i++) ack.vecBuyGoldInfo.Add(new BuyGoldInfo { uiGoldCount = gold, fMultiple = 1 });
                role.GoldBuyCount += (ushort)times;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_Diamond, role.Diamond);
                Give(c, role, GoldItem, gold * (uint)times);
                Count(c, role, AchieveBuy, (uint)times);
                ack.uiResult = (ushort)EnumItemErr.ItemErr_Success;
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_BUY_GOLD_RESULT, ack);
            Write("connection " + c.Id + ": buy gold x" + times + " for " + price * times + " diamonds -> " + ack.uiResult);
        }

        // The pay activities' counts: 101 the diamonds the role has recharged.
        public const uint TaskRecharged = 101;

        private static uint Recharged(Role role)
        {
            uint sum = 0;
            foreach (RechargeData r in role.Recharges) sum += r.uiPayFee;
            return sum;
        }

        // 3386 C2GReqGetActivityReward -> 3387: the reward of a pay activity (tempactivitiebase: 1
        // group, 2 "count~needed", 3 rewards; 121 the first recharge) once its count is reached,
        // once; 234 before, 235 claimed before. A key up to 100 is an activity tier (OnHuodongReward).
        private void OnActivityReward(Connection c, BinaryReader br)
        {
            C2GReqGetActivityReward req = new C2GReqGetActivityReward();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            if (req.uiActBaseId <= HuodongLastId) { OnHuodongReward(c, role, req.uiActBaseId); return; }
            string[] row = Row("tempactivitiebase", req.uiActBaseId);
            string[] need = row == null ? null : row[2].Split('~');
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (need == null || uint.Parse(need[0]) != TaskRecharged || Recharged(role) < uint.Parse(need[1])) result = EnumErrorType.EnumErrorType_CheckConditionFaided;
            else if (!role.ActivityClaimed.Add(req.uiActBaseId)) result = EnumErrorType.EnumErrorType_GetRewardTimesLimit;
            else
            {
                GiveList(c, role, row[3]);
                SendActivityState(c, role);
            }
            Ack(c, ProCG.GAME_ACK_CLIENT_GET_ACTIVITY_REWAED_RESULT, (uint)result);
            Write("connection " + c.Id + ": activity " + req.uiActBaseId + " reward -> " + (uint)result);
        }

        // 3542: the pay activities with the times each was claimed, and the recharge count; the
        // activity tiers with theirs (AddHuodongState).
        private void SendActivityState(Connection c, Role role)
        {
            if (c == null) return;
            G2CNotifyActivityDataChange push = new G2CNotifyActivityDataChange();
            push.taskDataVec.Add(new TaskData { uiId = TaskRecharged, uiCount = Recharged(role) });
            foreach (uint id in Keys("tempactivitiebase"))
                push.actDataVec.Add(new ActivityData { uiId = id, uiGetTimes = role.ActivityClaimed.Contains(id) ? 1u : 0u, uiInitTime = m_openTime });
            AddHuodongState(push, role);
            c.Send((ushort)ProCG.GAME_NOTIGY_ACTIVITY_DATA_CHANGE, push);
        }

        // What the role enters the game with besides its avatar: its recharge records (3543).
        private void SendRechargeState(Connection c, Role role)
        {
            G2CNotifyRechargeDataChanged push = new G2CNotifyRechargeDataChanged();
            push.sRechargeDataVec.AddRange(role.Recharges);
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_RECHARGE_CHANGED, push);
            SendActivityState(c, role);
        }
    }
}
