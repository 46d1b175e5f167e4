// Stand-in for the game's servers: the role's skills, from the skill upgrade table (CSkillUpLoader:
// 2 next row, 3 job code, 8 role level needed "base~per level", 9 cost "item~base~per level$...").
// A skill is learned from its row x00 and then kept under the row of its level (x01, x02, ...);
// learning and each level up cost the row's gold and materials at the skill's level. The client
// has no way to put a skill on the battle's bar: the role's active (type 2) skills are carried in
// the bar's slots 1-4 in the order of their rows, the others at 0 (3082, sent when the role enters
// the game and when a skill changes). A new role knows its job's active skills its level allows, as
// the teaching battle's guide points at the bar's first skill.
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        // The role's skills: the row each is at, and its level.
        public readonly Dictionary<uint, uint> Skills = new Dictionary<uint, uint>();
    }

    public partial class GameServer
    {
        // 3078 C2GRequestSkillLearn -> 3079 G2CSkillLearnResult (the skill's new row, level 1).
        private void OnLearnSkill(Connection c, BinaryReader br)
        {
            C2GRequestSkillLearn req = new C2GRequestSkillLearn();
            req.Read(br);
            if (c.Role == null) return;
            G2CSkillLearnResult ack = new G2CSkillLearnResult();
            bool known = false;
            foreach (uint id in c.Role.Skills.Keys) known |= id >= req.uiSkillID && id <= req.uiSkillID + 40;
            ack.uiResult = known ? (ushort)EnumSkillResult.EnumSkillResult_FAIL : SkillStep(c, req.uiSkillID, 0, out ack.uiSkillID);
            ack.uiSkillLVL = ack.uiResult == (ushort)EnumSkillResult.EnumSkillResult_SUCCESS ? 1u : 0u;
            c.Send((ushort)ProCG.GAME_ACK_LEARN_SKILL, ack);
            if (ack.uiResult == (ushort)EnumSkillResult.EnumSkillResult_SUCCESS) SendSkills(c, c.Role);
            Write("connection " + c.Id + ": learn skill " + req.uiSkillID + " -> " + ack.uiResult);
        }

        // 3076 C2GRequestSkillLevelUp -> 3077 G2CSkillLevelUpResult (the skill's next row and level).
        private void OnSkillLevelUp(Connection c, BinaryReader br)
        {
            C2GRequestSkillLevelUp req = new C2GRequestSkillLevelUp();
            req.Read(br);
            if (c.Role == null) return;
            G2CSkillLevelUpResult ack = new G2CSkillLevelUpResult();
            uint level;
            if (!c.Role.Skills.TryGetValue(req.uiSkillID, out level)) ack.uiResult = (ushort)EnumSkillResult.EnumSkillResult_PlayerNotHaveThisSkill;
            else ack.uiResult = SkillStep(c, req.uiSkillID, level, out ack.uiSkillID);
            ack.uiSkillLVL = level + 1;
            c.Send((ushort)ProCG.GAME_ACK_SKILL_LEVELUP, ack);
            if (ack.uiResult == (ushort)EnumSkillResult.EnumSkillResult_SUCCESS) SendSkills(c, c.Role);
            Write("connection " + c.Id + ": level up skill " + req.uiSkillID + " -> " + ack.uiResult);
        }

        // Moves the skill at row id and level to its next row, for the row's cost at that level:
        // 1086 done, 1089 no such row for the role's job, 1090 no next row, 1091 the role's level
        // too low, 1092 not enough gold, 1087 not enough materials.
        private ushort SkillStep(Connection c, uint id, uint level, out uint next)
        {
            Role role = c.Role;
            string[] row = m_tables.Row("skillup", id);
            next = Tables.U(row, 2);
            List<uint[]> cost = Tables.Groups(row, 9);
            if (row == null || !ForJob(row, role)) return (ushort)EnumSkillResult.EnumSkillResult_PlayerNotHaveThisSkill;
            if (next == 0) return (ushort)EnumSkillResult.EnumSkillResult_MaxLvl;
            if (role.Level < NeedLevel(row, level)) return (ushort)EnumSkillResult.EnumSkillResult_PlayerLvlLimit;
            foreach (uint[] m in cost)
            {
                uint n = m.Length > 2 ? m[1] + m[2] * level : 0;
                if ((m[0] == GOLD ? role.Gold : role.Count(m[0])) < n)
                    return (ushort)(m[0] == GOLD ? EnumSkillResult.EnumSkillResult_NotEnoughMoney : EnumSkillResult.EnumSkillResult_FAIL);
            }
            uint g = role.Gold, d = role.Diamond, e = role.Exp;
            List<PackItemInfo> changed = new List<PackItemInfo>();
            foreach (uint[] m in cost) if (m.Length > 2) role.Take(m[0], m[1] + m[2] * level, changed);
            role.Skills.Remove(id);
            role.Skills[next] = level + 1;
            SendChanges(c, role, g, d, e, changed);
            return (ushort)EnumSkillResult.EnumSkillResult_SUCCESS;
        }

        // 3082 G2CSkillInfoResult: each skill's row and level, the active ones in the bar's slots.
        private void SendSkills(Connection c, Role role)
        {
            G2CSkillInfoResult msg = new G2CSkillInfoResult();
            msg.uiAccountId = role.AccountId;
            List<uint> rows = new List<uint>(role.Skills.Keys);
            rows.Sort();
            ushort slot = 0;
            foreach (uint id in rows)
            {
                bool active = Tables.U(m_tables.Row("skillup", id), 4) == 2 && slot < 4;
                msg.skillDataVec.Add(new CSkillValue { uiSkillID = id, uiLvl = (ushort)role.Skills[id], uiPos = active ? ++slot : (ushort)0 });
            }
            c.Send((ushort)ProCG.GAME_SEND_CLIENT_SKILL, msg);
        }

        // A new role's first skills: its job's active rows (x00) whose level need it meets, at level 1.
        private void GiveStartingSkills(Role role)
        {
            foreach (KeyValuePair<uint, string[]> row in m_tables.Rows("skillup"))
                if (row.Key % 100 == 0 && Tables.U(row.Value, 4) == 2 && ForJob(row.Value, role)
                    && Tables.U(row.Value, 2) != 0 && NeedLevel(row.Value, 0) <= role.Level)
                    role.Skills[Tables.U(row.Value, 2)] = 1;
        }

        // Whether the row is of the role's job (job code 9: every job).
        private static bool ForJob(string[] row, Role role)
        {
            uint job = Tables.U(row, 3);
            return job == 9 || job == SkillJobCode(role.Job);
        }

        // The role level the row needs at the skill's level ("base~per level"; 0 without it).
        private static uint NeedLevel(string[] row, uint level)
        {
            List<uint[]> need = Tables.Groups(row, 8);
            return need.Count > 0 && need[0].Length > 1 ? need[0][0] + need[0][1] * level : 0;
        }

        // The job code of the skill table (CSkillUpLoader.GetAllSkillByJob).
        private static uint SkillJobCode(uint job)
        {
            switch (job)
            {
                case 11000001: return 1;
                case 11000004: return 2;
                case 11000003: return 3;
                case 11000002: return 4;
            }
            return 0;
        }
    }
}
