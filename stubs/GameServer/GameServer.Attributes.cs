// Stand-in for the game's servers: the role's attributes (3018 C2GRespondAttrInfo), sent when it
// enters the game, when its worn equipment changes and when asked (3371 C2GRequestAttr). They are
// the job's row of the player table ("base~per level" for hp 4, mp 5, attack 6, defence 7, hit
// 8, dodge 9, crit 10, crit damage 11, move speed 13) plus the worn pieces' attributes, which each
// piece carries as the parts table lists them (column 7, "attribute~amount"). The fighting value
// weighs them as the client weighs a piece's (Common.CalPartsGS).
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class GameServer
    {
        private static readonly uint[,] AttributeColumns =
        {
            { (uint)EnumAttr.ATTR_HP, 4 }, { (uint)EnumAttr.ATTR_MP, 5 }, { (uint)EnumAttr.ATTR_ATTACK, 6 },
            { (uint)EnumAttr.ATTR_DEFENSE, 7 }, { (uint)EnumAttr.ATTR_HIT, 8 }, { (uint)EnumAttr.ATTR_DODGE, 9 },
            { (uint)EnumAttr.ATTR_CRIT, 10 }, { (uint)EnumAttr.ATTR_CRITHURT, 11 }, { (uint)EnumAttr.ATTR_SPEED, 13 },
        };

        private static readonly Dictionary<uint, double> FightWeights = new Dictionary<uint, double>
        {
            { (uint)EnumAttr.ATTR_HP, 0.8 }, { (uint)EnumAttr.ATTR_ATTACK, 1 }, { (uint)EnumAttr.ATTR_DEFENSE, 1 },
            { (uint)EnumAttr.ATTR_HIT, 4.8 }, { (uint)EnumAttr.ATTR_DODGE, 4.8 }, { (uint)EnumAttr.ATTR_CRIT, 6.7 },
        };

        // Gives an equipment slot the attributes of its piece (kind 1: a plain amount).
        private void SetPieceAttributes(PackItemInfo slot)
        {
            if (slot.uiItemId / 10000000 != 3) return;
            slot.uiBaseAtt.Clear();
            List<uint[]> pairs = Tables.Groups(m_tables.Row("parts", slot.uiItemId), 7);
            foreach (uint[] pair in pairs)
                if (pair.Length > 1) slot.uiBaseAtt.Add(new TrebleValue { v1 = 1, v2 = pair[0], v3 = pair[1] });
        }

        private C2GRespondAttrInfo AttributeInfo(Role role)
        {
            // Every attribute is sent, those the tables don't give as 0.
            Dictionary<uint, double> values = new Dictionary<uint, double>();
            for (uint key = 0; key < (uint)EnumAttr.ATTR_NUM; key++) values[key] = 0;
            string[] row = m_tables.Row("player", role.Job);
            for (int i = 0; i < AttributeColumns.GetLength(0); i++)
            {
                List<uint[]> cell = Tables.Groups(row, (int)AttributeColumns[i, 1]);
                values[AttributeColumns[i, 0]] = cell.Count == 0 ? 0 : cell[0][0] + (cell[0].Length > 1 ? cell[0][1] * role.Level : 0);
            }
            foreach (PackItemInfo worn in role.Items)
                if (worn.uiIndex < 1000)
                    foreach (TrebleValue a in worn.uiBaseAtt)
                        if (a.v1 == 1) values[a.v2] = (values.ContainsKey(a.v2) ? values[a.v2] : 0) + a.v3;
            C2GRespondAttrInfo info = new C2GRespondAttrInfo();
            double fight = 0;
            foreach (KeyValuePair<uint, double> v in values)
            {
                info.attrVec.Add(new CAttrValue { uiKey = v.Key, uiValue = v.Value });
                double weight;
                if (FightWeights.TryGetValue(v.Key, out weight)) fight += weight * v.Value;
            }
            info.fight = role.Fight = (uint)fight;
            return info;
        }

        private void SendAttributes(Connection c, Role role)
        {
            c.Send((ushort)ProCG.GAME_ASYN_ATTR_INFO, AttributeInfo(role));
        }

        // 3371 C2GRequestAttr -> 3018 with the attributes of the player asked for (the role's own
        // when the id is unknown).
        private void OnRequestAttributes(Connection c, BinaryReader br)
        {
            C2GRequestAttr req = new C2GRequestAttr();
            req.Read(br);
            Role role = c.Role;
            foreach (Account a in m_accounts.Values)
                if (a.FindRole(req.uiPlayerID) != null) role = a.FindRole(req.uiPlayerID);
            if (role != null) SendAttributes(c, role);
        }
    }
}
