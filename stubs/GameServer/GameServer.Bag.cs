// Stand-in for the game's servers: the role's bag. Items are kept in the role's pack slots (bag 1
// from slot 1000 for equipment, ids 3xxxxxxx, one piece a slot; bag 6 from 6000 for the relics'
// gems, 44xxxxxx; bag 2 from 2000 for the other items; one stack an id); gold (41900101),
// diamonds (41900102) and experience (41900104) are the role's own values. A new role starts with
// a few items of the item table. Using an item (3046) gives what its script argument lists (item
// table column 9, "item~count$..."); selling one (3253) pays its sell price (column 12 of the item
// table, 14 of the parts table).
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        // How many of the item the role has in its bags (worn equipment left out).
        public uint Count(uint itemId)
        {
            uint n = 0;
            foreach (PackItemInfo p in Items)
                if (p.uiIndex >= 1000 && p.uiItemId == itemId) n += p.uiItemNum;
            return n;
        }

        public PackItemInfo Slot(ushort index)
        {
            return Items.Find(p => p.uiIndex == index);
        }

        // Adds count of the item; the slots changed are added to changed.
        public void Give(uint itemId, uint count, List<PackItemInfo> changed)
        {
            if (count == 0) return;
            switch (itemId)
            {
                case GameServer.GOLD: Gold += count; return;
                case GameServer.DIAMOND: Diamond += count; return;
                case GameServer.EXP: Exp += count; return;
            }
            bool equip = itemId / 10000000 == 3;
            ushort bag = BagOf(itemId);
            for (uint i = 0; i < (equip ? count : 1); i++)
            {
                PackItemInfo slot = equip ? null : Items.Find(p => p.uiIndex >= bag && p.uiItemId == itemId);
                if (slot == null)
                {
                    ushort index = bag;
                    while (Slot(index) != null) index++;
                    slot = new PackItemInfo { uiIndex = index, uiItemId = itemId };
                    Items.Add(slot);
                }
                slot.uiItemNum += equip ? 1 : count;
                Changed(changed, slot);
            }
        }

        // The first slot of the item's bag: equipment (3xxxxxxx) 1000, relic gems (44xxxxxx) 6000,
        // the other items 2000.
        public static ushort BagOf(uint itemId)
        {
            return (ushort)(itemId / 10000000 == 3 ? 1000 : itemId / 1000000 == 44 ? 6000 : 2000);
        }

        // Takes count of the item from the slots that hold it; false (nothing taken) without enough.
        public bool Take(uint itemId, uint count, List<PackItemInfo> changed)
        {
            switch (itemId)
            {
                case GameServer.GOLD: if (Gold < count) return false; Gold -= count; return true;
                case GameServer.DIAMOND: if (Diamond < count) return false; Diamond -= count; return true;
            }
            if (Count(itemId) < count) return false;
            foreach (PackItemInfo slot in Items.FindAll(p => p.uiIndex >= 1000 && p.uiItemId == itemId))
            {
                if (count == 0) break;
                uint n = System.Math.Min(count, slot.uiItemNum);
                TakeFrom(slot, n, changed);
                count -= n;
            }
            return true;
        }

        // Takes n from the slot (an emptied slot is reported with number 0 and leaves the pack).
        public void TakeFrom(PackItemInfo slot, uint n, List<PackItemInfo> changed)
        {
            slot.uiItemNum -= n;
            if (slot.uiItemNum == 0) Items.Remove(slot);
            Changed(changed, slot);
        }

        private static void Changed(List<PackItemInfo> changed, PackItemInfo slot)
        {
            if (changed != null && !changed.Contains(slot)) changed.Add(slot);
        }
    }

    public partial class GameServer
    {
        public const uint GOLD = 41900101, DIAMOND = 41900102, EXP = 41900104;

        // The items a new role starts with: item id and number.
        public static readonly uint[,] StartingItems =
        {
            { 42000001, 3 }, { 42000002, 1 }, { 48000001, 6 }, { 31900101, 1 }, { 31900201, 1 },
        };

        private readonly Tables m_tables = new Tables();

        private void GiveStartingItems(Role role)
        {
            for (int i = 0; i < StartingItems.GetLength(0); i++) role.Give(StartingItems[i, 0], StartingItems[i, 1], null);
            foreach (PackItemInfo slot in role.Items) SetPieceAttributes(slot);
        }

        // Reports what changed for the role: its gold, diamonds and experience as they were before
        // (3091 G2CUpdateAvatarInfo for each that moved), then the slots changed (3045).
        private void SendChanges(Connection c, Role role, uint gold, uint diamond, uint exp, List<PackItemInfo> slots)
        {
            if (role.Gold != gold) Update(c, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold);
            if (role.Diamond != diamond) Update(c, EnumUpdateAvatarType.UpdateAvatarType_Diamond, role.Diamond);
            if (role.Exp != exp) Update(c, EnumUpdateAvatarType.UpdateAvatarType_Exp, role.Exp);
            if (slots == null || slots.Count == 0) return;
            foreach (PackItemInfo slot in slots) SetPieceAttributes(slot);
            SendPoints(c, role, slots);
            G2CNotifyAddItem add = new G2CNotifyAddItem();
            add.sItemInfoVec.AddRange(slots);
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_ADD_ITEM, add);
        }


        // 3046 C2GReqUseItem -> what the item gives, then 3047 G2CUseItemResult 1050 (the client
        // takes the number used from the slot itself). Refused: 1054 no such slot, 1066 fewer
        // than asked, 1059 an item that can't be used, 1063 the role's level below the item's.
        private void OnUseItem(Connection c, BinaryReader br)
        {
            C2GReqUseItem req = new C2GReqUseItem();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            PackItemInfo slot = role.Slot(req.uiPackIndex);
            string[] row = slot == null ? null : m_tables.Row("item", slot.uiItemId);
            G2CUseItemResult ack = new G2CUseItemResult();
            ack.uiIndex = req.uiPackIndex;
            if (slot == null || slot.uiIndex < 1000) ack.uiResult = (ushort)EnumItemErr.ItemErr_ItemNotFind;
            else if (req.uiCount == 0 || slot.uiItemNum < req.uiCount) ack.uiResult = (ushort)EnumItemErr.ItemErr_ItemNotEnough;
            else if (row == null || Tables.U(row, 7) == 0) ack.uiResult = (ushort)EnumItemErr.ItemErr_ErrUseType;
            else if (Tables.U(row, 3) > role.Level) ack.uiResult = (ushort)EnumItemErr.ItemErr_LevelNotEnough;
            else
            {
                uint gold = role.Gold, diamond = role.Diamond, exp = role.Exp;
                List<PackItemInfo> changed = new List<PackItemInfo>();
                role.TakeFrom(slot, req.uiCount, null);
                foreach (uint[] give in Tables.Groups(row, 9))
                    if (give.Length > 1) role.Give(give[0], give[1] * req.uiCount, changed);
                changed.Remove(slot);
                SendChanges(c, role, gold, diamond, exp, changed);
                ack.uiResult = (ushort)EnumItemErr.ItemErr_Success;
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_USE_ITEM_RESULT, ack);
            Write("connection " + c.Id + ": use " + req.uiCount + " at slot " + req.uiPackIndex + " -> " + ack.uiResult);
        }

        // 3253 C2GReqSellItem -> the gold (3091), then 3254 G2CErrorResult 0 (the client takes the
        // number sold from the slot itself). Refused: 200 no such slot or fewer than asked, 232 an
        // item without a sell price.
        private void OnSellItem(Connection c, BinaryReader br)
        {
            C2GReqSellItem req = new C2GReqSellItem();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            PackItemInfo slot = req.uiPackIndex > ushort.MaxValue ? null : role.Slot((ushort)req.uiPackIndex);
            G2CErrorResult ack = new G2CErrorResult();
            uint price = slot == null ? 0 : SellPrice(slot.uiItemId);
            if (slot == null || slot.uiIndex < 1000 || req.uiCount == 0 || slot.uiItemNum < req.uiCount) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_ItemNotEnough;
            else if (price == 0) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_CanNotSell;
            else
            {
                uint gold = role.Gold;
                role.TakeFrom(slot, req.uiCount, null);
                role.Gold += price * req.uiCount;
                SendChanges(c, role, gold, role.Diamond, role.Exp, null);
                ack.uiResult = (ushort)EnumErrorType.EnumErrorType_Success;
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_SELL_ITEM_RESULT, ack);
            Write("connection " + c.Id + ": sell " + req.uiCount + " at slot " + req.uiPackIndex + " -> " + ack.uiResult + " (gold " + role.Gold + ")");
        }

        private uint SellPrice(uint itemId)
        {
            return itemId / 10000000 == 3 ? Tables.U(m_tables.Row("parts", itemId), 14) : Tables.U(m_tables.Row("item", itemId), 12);
        }
    }
}
