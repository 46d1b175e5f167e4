// Stand-in for the game's servers: the smithy's work on the role's equipment and items.
// Strengthening (3161) turns the worn piece into the equip table's next piece (column 8) for the
// cost its row lists (column 11: gold, then materials), from the row's level limit (column 12).
// Synthesis (3384) makes items from the synthesis table's materials (column 3) and gold (column 4),
// each run succeeding at the row's rate (column 5, in 1/10000). Melting (3163) takes bag equipment
// and gives what the parts table lists for each piece (column 15, the smelt currency).
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class GameServer
    {
        private readonly Random m_random = new Random();

        // 3161 C2GReqStrengthenEquip -> the gold, materials and piece changed (3091, 3045), then 3162
        // G2CStrengthenEquipResult with the piece: 0 done, 1 no
        // next piece, 2 the role's level too low, 3 nothing worn there, 7 not enough materials, 8
        // not enough gold.
        private void OnStrengthenEquip(Connection c, BinaryReader br)
        {
            C2GReqStrengthenEquip req = new C2GReqStrengthenEquip();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            G2CStrengthenEquipResult ack = new G2CStrengthenEquipResult();
            PackItemInfo worn = req.uiEquipPos < 1000 ? role.Slot(req.uiEquipPos) : null;
            string[] row = worn == null ? null : m_tables.Row("equip", worn.uiItemId);
            List<uint[]> cost = Tables.Groups(row, 11);
            uint gold = cost.Count > 0 && cost[0].Length > 1 ? cost[0][1] : 0;
            if (worn == null || row == null) ack.uiResult = 3;
            else if (Tables.U(row, 8) == 0) ack.uiResult = 1;
            else if (Tables.U(row, 12) > role.Level) ack.uiResult = 2;
            else if (role.Gold < gold) ack.uiResult = 8;
            else if (cost.Exists(m => cost.IndexOf(m) > 0 && m.Length > 1 && role.Count(m[0]) < m[1])) ack.uiResult = 7;
            else
            {
                uint before = role.Gold;
                List<PackItemInfo> changed = new List<PackItemInfo>();
                role.Gold -= gold;
                for (int i = 1; i < cost.Count; i++) if (cost[i].Length > 1) role.Take(cost[i][0], cost[i][1], changed);
                worn.uiItemId = Tables.U(row, 8);
                SetPieceAttributes(worn);
                changed.Add(worn);
                if (worn.uiIndex == 0) role.Weapon = worn.uiItemId;
                if (worn.uiIndex == 1) role.Clothes = worn.uiItemId;
                SendChanges(c, role, before, role.Diamond, role.Exp, changed);
                ack.uiResult = 0;
            }
            if (worn != null) ack.sItemInfo = worn;
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_STRENGTHEN_EQUIP, ack);
            if (ack.uiResult == 0) SendAttributes(c, role);
            Write("connection " + c.Id + ": strengthen slot " + req.uiEquipPos + " -> " + ack.uiResult + (worn != null ? " (" + worn.uiItemId + ", gold " + role.Gold + ")" : ""));
        }

        // 3384 C2GReqSynthesis -> the wealth and slots changed, then 3385 G2CErrorResult: 0 made,
        // 231 every run failed (the materials are spent), 101 not enough materials (with the
        // diamond flag, the missing ones are made up at the row's diamond price, column 6, a run),
        // 222 not enough gold, 221 not enough diamonds, 2 no such recipe.
        private void OnSynthesis(Connection c, BinaryReader br)
        {
            C2GReqSynthesis req = new C2GReqSynthesis();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            string[] row = m_tables.Row("synthesis", req.uiId);
            List<uint[]> output = Tables.Groups(row, 2), needs = Tables.Groups(row, 3), coin = Tables.Groups(row, 4), diamonds = Tables.Groups(row, 6);
            uint runs = req.uiCount;
            uint gold = coin.Count > 0 && coin[0].Length > 1 ? coin[0][1] * runs : 0;
            uint diamond = diamonds.Count > 0 && diamonds[0].Length > 1 ? diamonds[0][1] * runs : 0;
            bool shortOf = needs.Exists(m => m.Length > 1 && role.Count(m[0]) < m[1] * runs);
            G2CErrorResult ack = new G2CErrorResult();
            if (row == null || output.Count == 0 || output[0].Length < 2 || runs == 0) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_NoPlayerData;
            else if (shortOf && req.uiDiamond == 0) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_FragmentNotEnought;
            else if (role.Gold < gold) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_GoldNotEnough;
            else if (shortOf && role.Diamond < diamond) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_DiamondNotEnough;
            else
            {
                uint g = role.Gold, d = role.Diamond, e = role.Exp;
                List<PackItemInfo> changed = new List<PackItemInfo>();
                role.Gold -= gold;
                if (shortOf) role.Diamond -= diamond;
                foreach (uint[] m in needs)
                    if (m.Length > 1) role.Take(m[0], Math.Min(m[1] * runs, role.Count(m[0])), changed);
                uint made = 0;
                for (uint i = 0; i < runs; i++) if ((uint)m_random.Next(10000) < Tables.U(row, 5)) made++;
                role.Give(output[0][0], output[0][1] * made, changed);
                SendChanges(c, role, g, d, e, changed);
                ack.uiResult = (ushort)(made > 0 ? EnumErrorType.EnumErrorType_Success : EnumErrorType.EnumErrorType_SynthesisFailed);
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_SYNTHESIS_RESULT, ack);
            Write("connection " + c.Id + ": synthesis " + req.uiId + " x" + runs + " -> " + ack.uiResult);
        }

        // 3163 C2GReqSmeltEquip -> the smelt currency given (3045), then 3164 G2CErrorResult 0 (the
        // client takes the pieces out of its bag itself). Refused: 1074 a worn piece, 200 a slot
        // that holds no equipment.
        private void OnSmeltEquip(Connection c, BinaryReader br)
        {
            C2GReqSmeltEquip req = new C2GReqSmeltEquip();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            G2CErrorResult ack = new G2CErrorResult();
            List<PackItemInfo> pieces = new List<PackItemInfo>();
            foreach (ushort index in req.itemIndexVec)
            {
                PackItemInfo slot = role.Slot(index);
                if (index < 1000) ack.uiResult = (ushort)EnumItemErr.ItemErr_EquipOnCanNotSmelt;
                else if (slot == null || index >= 2000 || m_tables.Row("parts", slot.uiItemId) == null || pieces.Contains(slot)) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_ItemNotEnough;
                else pieces.Add(slot);
            }
            if (ack.uiResult == 0 && pieces.Count > 0)
            {
                uint g = role.Gold, d = role.Diamond, e = role.Exp;
                List<PackItemInfo> changed = new List<PackItemInfo>();
                foreach (PackItemInfo slot in pieces)
                {
                    role.TakeFrom(slot, slot.uiItemNum, null);
                    foreach (uint[] give in Tables.Groups(m_tables.Row("parts", slot.uiItemId), 15))
                        if (give.Length > 1) role.Give(give[0], give[1], changed);
                }
                SendChanges(c, role, g, d, e, changed);
            }
            else if (pieces.Count == 0 && ack.uiResult == 0) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_ItemNotEnough;
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_SMELT_EQUIP, ack);
            Write("connection " + c.Id + ": melt " + req.itemIndexVec.Count + " piece(s) -> " + ack.uiResult);
        }
    }
}
