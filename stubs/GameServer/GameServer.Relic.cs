// Stand-in for the game's servers: the role's relics. Every relic of the relic table is the role's,
// its three gem holes at level 1; they are sent when the role enters the game (3181). Gems fed to a
// hole (3182) each add the experience the hole's gem list gives them (columns 6, 9, 12:
// "gem~experience$..."), one level at a time against the hole's levels (columns 5, 8, 11:
// "level~experience to the next~tech$..."), up to level 5, as RelicsUpLevelMediator counts them.
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        // The role's relics: relic id, then its holes by type (0, 1, 2).
        public readonly Dictionary<uint, List<stGemHole>> Relics = new Dictionary<uint, List<stGemHole>>();
    }

    public partial class GameServer
    {
        private const ushort RELIC_TOP_LEVEL = 5;

        private Dictionary<uint, List<stGemHole>> RelicsOf(Role role)
        {
            foreach (uint id in m_tables.Rows("relice").Keys)
            {
                if (role.Relics.ContainsKey(id)) continue;
                List<stGemHole> holes = new List<stGemHole>();
                for (ushort type = 0; type < 3; type++) holes.Add(new stGemHole { uiType = type, uiLevel = 1 });
                role.Relics[id] = holes;
            }
            return role.Relics;
        }

        private void SendRelics(Connection c, Role role)
        {
            G2CSendReliceInfo info = new G2CSendReliceInfo();
            foreach (KeyValuePair<uint, List<stGemHole>> relic in RelicsOf(role))
            {
                stReliceInfo r = new stReliceInfo { uiReliceId = relic.Key, bActiveAttr = ActiveAttr(relic.Value) };
                r.sGemHoleList.AddRange(relic.Value);
                info.sReliceList.Add(r);
            }
            c.Send((ushort)ProCG.GAME_SEND_CLIENT_RELICE_INFO, info);
        }

        // The relic's own attribute is active once every hole is at the top level.
        private static byte ActiveAttr(List<stGemHole> holes)
        {
            return (byte)(holes.TrueForAll(h => h.uiLevel >= RELIC_TOP_LEVEL) ? 1 : 0);
        }

        // 3182 C2GReqUpgradeGem -> 3183 G2CUpgradeGemResult 2300 with the hole and the gem stacks
        // as they are now. Refused: 2303 no such relic, 2304 no such hole, 2306 the hole at the top
        // level, 2305 a gem the hole doesn't take, 1066 fewer gems than sent.
        private void OnUpgradeGem(Connection c, BinaryReader br)
        {
            C2GReqUpgradeGem req = new C2GReqUpgradeGem();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            G2CUpgradeGemResult ack = new G2CUpgradeGemResult();
            ack.uiReliceId = req.uiReliceId;
            List<stGemHole> holes;
            string[] row = m_tables.Row("relice", req.uiReliceId);
            RelicsOf(role).TryGetValue(req.uiReliceId, out holes);
            stGemHole hole = holes == null ? null : holes.Find(h => h.uiType == req.uiGemHoleType);
            List<uint[]> levels = Tables.Groups(row, 5 + 3 * req.uiGemHoleType), gems = Tables.Groups(row, 6 + 3 * req.uiGemHoleType);
            if (holes == null || row == null) ack.uiResult = (ushort)EnumReliceErr.ReliceErr_ReliceNotExist;
            else if (hole == null) ack.uiResult = (ushort)EnumReliceErr.ReliceErr_GemHoleNotExist;
            else if (hole.uiLevel >= RELIC_TOP_LEVEL) ack.uiResult = (ushort)EnumReliceErr.ReliceErr_TopLevel;
            else if (req.sGemConsumeList.Exists(g => !gems.Exists(m => m[0] == g.uiGemId && m.Length > 1))) ack.uiResult = (ushort)EnumReliceErr.ReliceErr_NotSuitForHole;
            else if (req.sGemConsumeList.Exists(g => role.Count(g.uiGemId) < g.uiNum)) ack.uiResult = (ushort)EnumItemErr.ItemErr_ItemNotEnough;
            else
            {
                List<PackItemInfo> changed = new List<PackItemInfo>();
                foreach (stGemConsumeInfo g in req.sGemConsumeList)
                {
                    uint used = 0, experience = gems.Find(m => m[0] == g.uiGemId)[1];
                    for (; used < g.uiNum && hole.uiLevel < RELIC_TOP_LEVEL; used++)
                    {
                        hole.uiCurExp += experience;
                        uint[] level = levels.Find(l => l[0] == hole.uiLevel);
                        if (level != null && level.Length > 1 && hole.uiCurExp >= level[1])
                        {
                            hole.uiCurExp -= level[1];
                            hole.uiLevel++;
                        }
                    }
                    role.Take(g.uiGemId, used, changed);
                }
                ack.uiResult = (ushort)EnumReliceErr.ReliceErr_Success;
                ack.sGemHoleInfo = hole;
                ack.bActiveAttr = ActiveAttr(holes);
                ack.sPackItemList.AddRange(changed);
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_UPGRADE_RELICE_RESULT, ack);
            Write("connection " + c.Id + ": feed relic " + req.uiReliceId + " hole " + req.uiGemHoleType + " -> " + ack.uiResult + (hole != null ? " (level " + hole.uiLevel + ", exp " + hole.uiCurExp + ")" : ""));
        }
    }
}
