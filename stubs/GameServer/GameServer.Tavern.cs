// Stand-in for the game's servers: the tavern's draws (3376/3377 one card, 3378/3379 ten). The
// normal box costs 5000 gold (50000 for ten), the advanced one 50 diamonds (480 for ten), as the
// client shows; a role has 10 free normal draws and 1 free advanced draw a day, counted as used
// (UpdateAvatarType 20 and 22) until the free timer (21, the next day) starts them again. Each card
// is drawn with the server's own random numbers from the partner table: a partner (the reward is
// the partner's id, the role gets its card, column 9) or some of a partner's shards (column 10),
// and from the normal box sometimes the food of the pet or the soul (their tables' column 6); the
// advanced box gives partners more often and more shards. What was drawn goes on the role and
// is shown as a reward (C2GShowReward 5063 normal, 5065 advanced, 5064 and 5066 for ten).
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint RaffleNormalUsed;      // free normal draws used since the free timer
        public uint RaffleSeniorUsed;      // free advanced draws used since the free timer
        public uint RaffleNextFreeTime;    // when the free draws start again
    }

    public partial class GameServer
    {
        private const uint NORMAL_FREE = 10, SENIOR_FREE = 1;
        private const uint NORMAL_GOLD = 5000, NORMAL_TEN_GOLD = 50000, SENIOR_DIAMOND = 50, SENIOR_TEN_DIAMOND = 480;
        private static readonly uint[] REWARD_CODES = { 5063, 5065, 5064, 5066 };


        private void RegisterTavernHandlers()
        {
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_OPEN_BOX] = OnOpenBox;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_TEN_BOX] = OnTenBox;
        }

        // The free timer: past it, the day's free draws start again.
        private static void RenewFreeDraws(Connection c, Role role)
        {
            if (Now < role.RaffleNextFreeTime) return;
            role.RaffleNormalUsed = role.RaffleSeniorUsed = 0;
            role.RaffleNextFreeTime = (Now / 86400 + 1) * 86400;
            SendFreeDraws(c, role);
        }

        private static void SendFreeDraws(Connection c, Role role)
        {
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_RaffleNormalFreeCount, role.RaffleNormalUsed);
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_RaffleNormalNextFreeTime, role.RaffleNextFreeTime);
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_RaffleSeniorFreeCount, role.RaffleSeniorUsed);
        }

        // Takes a draw's price (gold for the normal box, diamonds for the advanced); 0 or the refusal.
        private static ushort PayDraw(Connection c, Role role, bool senior, uint price)
        {
            if (!senior)
                return SpendGold(c, role, price) ? (ushort)EnumErrorType.EnumErrorType_Success : (ushort)EnumErrorType.EnumErrorType_GoldNotEnough;
            if (role.Diamond < price) return (ushort)EnumErrorType.EnumErrorType_DiamondNotEnough;
            role.Diamond -= price;
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_Diamond, role.Diamond);
            return (ushort)EnumErrorType.EnumErrorType_Success;
        }

        // One card: a partner (its card to the role), some of its shards, or (normal box) pet or soul food.
        private ShowReward DrawCard(Role role, bool senior, List<PackItemInfo> changed)
        {
            List<string[]> partners = new List<string[]>();
            foreach (KeyValuePair<uint, string[]> p in Rows("partner")) partners.Add(p.Value);
            if (partners.Count == 0) return null;
            string[] row = partners[m_random.Next(partners.Count)];
            List<uint[]> card = Pairs(row, 9), shards = Pairs(row, 10);
            ShowReward reward = new ShowReward();
            List<uint> food = new List<uint>();
            foreach (string table in new[] { "pet", "soul" })
                foreach (KeyValuePair<uint, string[]> r in Rows(table))
                    foreach (uint[] pair in Pairs(r.Value, 6))
                        if (!food.Contains(pair[0])) food.Add(pair[0]);
            if (!senior && food.Count > 0 && m_random.Next(3) == 0)
            {
                reward.id = food[m_random.Next(food.Count)];
                reward.count = (uint)m_random.Next(2, 5);
                changed.Add(PutInPack(role, reward.id, reward.count));
            }
            else if (card.Count > 0 && m_random.Next(100) < (senior ? 30 : 5))
            {
                reward.id = QuestCol(row, 0);
                reward.count = 1;
                changed.Add(PutInPack(role, card[0][0], 1));
            }
            else if (shards.Count > 0)
            {
                reward.id = shards[0][0];
                reward.count = (uint)(senior ? m_random.Next(3, 6) : m_random.Next(1, 4));
                changed.Add(PutInPack(role, reward.id, reward.count));
            }
            else return null;
            return reward;
        }

        private void ShowDraw(Connection c, int box, List<ShowReward> rewards)
        {
            C2GShowReward show = new C2GShowReward();
            show.uiType = REWARD_CODES[box];
            show.rewards.AddRange(rewards);
            show.strParam = string.Empty;
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_SHOW_REWARD, show);
        }

        // 3376 C2GReqOpenBox (0 normal, 1 advanced; free asked) -> 3377 G2COpenBoxResult: free while the
        // day's free draws last, else the price (222 gold, 221 diamonds short); then the card shown.
        private void OnOpenBox(Connection c, BinaryReader br)
        {
            C2GReqOpenBox req = new C2GReqOpenBox();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            RenewFreeDraws(c, role);
            bool senior = req.uiBoxType == (ushort)EnumBoxType.BoxType_GreatBox;
            G2COpenBoxResult ack = new G2COpenBoxResult();
            bool free = senior ? role.RaffleSeniorUsed < SENIOR_FREE : role.RaffleNormalUsed < NORMAL_FREE;
            if (req.uiBoxType > (ushort)EnumBoxType.BoxType_GreatBox) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_ClientParamError;
            else if (free)
            {
                if (senior) role.RaffleSeniorUsed++; else role.RaffleNormalUsed++;
                SendFreeDraws(c, role);
            }
            else ack.uiResult = PayDraw(c, role, senior, senior ? SENIOR_DIAMOND : NORMAL_GOLD);
            List<PackItemInfo> changed = new List<PackItemInfo>();
            ShowReward reward = ack.uiResult == 0 ? DrawCard(role, senior, changed) : null;
            ack.sBoxInfo.uiBoxType = req.uiBoxType;
            if (reward != null)
            {
                ack.sBoxItemInfo.uiItemType = Row("partner", reward.id) != null ? (ushort)EnumBoxItemType.BoxItemType_Partner : (ushort)EnumBoxItemType.BoxItemType_Item;
                ack.sBoxItemInfo.uiItemId = reward.id;
                ack.ItemInfo = changed[0];
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_OPEN_BOX, ack);
            if (reward != null) ShowDraw(c, req.uiBoxType, new List<ShowReward> { reward });
            Write("connection " + c.Id + ": player " + role.PlayerId + " draws box " + req.uiBoxType + (free ? " free" : "") + " -> " + ack.uiResult + (reward != null ? ", " + reward.id + " x" + reward.count : ""));
        }

        // 3378 C2GReqTenBox (2 normal, 3 advanced) -> 3379 G2CAckTenBoxResult: the price of ten, then
        // ten cards shown.
        private void OnTenBox(Connection c, BinaryReader br)
        {
            C2GReqTenBox req = new C2GReqTenBox();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            bool senior = req.uiOpenBoxType == (ushort)EnumBoxType.BoxType_GreatTenBox;
            G2CAckTenBoxResult ack = new G2CAckTenBoxResult();
            if (req.uiOpenBoxType != (ushort)EnumBoxType.BoxType_NormalTenBox && !senior) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_ClientParamError;
            else ack.uiResult = PayDraw(c, role, senior, senior ? SENIOR_TEN_DIAMOND : NORMAL_TEN_GOLD);
            List<ShowReward> rewards = new List<ShowReward>();
            List<PackItemInfo> changed = new List<PackItemInfo>();
            for (int i = 0; ack.uiResult == 0 && i < 10; i++)
            {
                ShowReward reward = DrawCard(role, senior, changed);
                if (reward != null) rewards.Add(reward);
            }
            ack.ItemInfoVec.AddRange(changed);
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_TEN_BOX_RESULT, ack);
            if (rewards.Count > 0) ShowDraw(c, req.uiOpenBoxType, rewards);
            Write("connection " + c.Id + ": player " + role.PlayerId + " draws ten from box " + req.uiOpenBoxType + " -> " + ack.uiResult + ", " + rewards.Count + " cards");
        }
    }
}
