// Stand-in for the game's servers: the role's pet and soul (the soul on the mounts protocol). Each
// stands at a row of its table (pet / soul: 6 the food a level-up takes, "item~count"; 7 the next
// row; 22 (pet) or 20 (soul) the exp that row needs), starting at the table's first row. A level-up
// (3102/3103, 3152/3153) takes the food (the client buys what is missing through the shop) and adds
// its exp (item column 9, else 1 a piece); the exp needed moves it to its next row, with nothing
// further at the last. Passive skills (3104/3105, 3154/3155) move to their next skillup row for the
// items it needs. Skins (3534/3535, 3536/3537): the role's own (the first pet and soul skins, pushed
// with 3538), one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    // A pet or a soul as the role has it.
    public class Companion
    {
        public uint Id;          // its row of the pet or soul table
        public uint Exp;
        public uint Skin;
        public readonly PetPassiveSkillList Skills = new PetPassiveSkillList();
    }

    public partial class Role
    {
        public Companion Pet;
        public Companion Soul;
        public readonly List<uint> Skins = new List<uint>();
    }

    public partial class GameServer
    {
        // The first skins and passive skills of the client's pet and soul screens.
        private const uint PET_SKIN = 11200001, SOUL_SKIN = 11100001;
        private static readonly uint[] PET_SKILLS = { 902100, 902200, 902300 }, SOUL_SKILLS = { 901100, 901200, 901300 };

        private void RegisterPetHandlers()
        {
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_UPGRADE_PET] = (c, br) => OnCompanionUp(c, true);
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_UPGRADE_MOUNTS] = (c, br) => OnCompanionUp(c, false);
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_UPGRADE_PET_PASSIVE_SKILL] = (c, br) => OnCompanionSkillUp(c, br, true);
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_UPGRADE_MOUNTS_PASSIVE_SKILL] = (c, br) => OnCompanionSkillUp(c, br, false);
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_CHANGE_PET_SKIN] = (c, br) => OnChangeSkin(c, br, true);
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_CHANGE_MOUNT_SKIN] = (c, br) => OnChangeSkin(c, br, false);
        }

        private Companion CompanionOf(Role role, bool pet)
        {
            Companion comp = pet ? role.Pet : role.Soul;
            if (comp != null) return comp;
            comp = new Companion { Skin = pet ? PET_SKIN : SOUL_SKIN };
            foreach (KeyValuePair<uint, string[]> r in Rows(pet ? "pet" : "soul"))
                if (comp.Id == 0 || r.Key < comp.Id) comp.Id = r.Key;
            foreach (uint skill in pet ? PET_SKILLS : SOUL_SKILLS)
                if (Row("skillup", skill) != null) comp.Skills.Add(new PetPassiveSkill { uiSkillId = skill });
            if (!role.Skins.Contains(comp.Skin)) role.Skins.Add(comp.Skin);
            if (pet) role.Pet = comp; else role.Soul = comp;
            return comp;
        }

        private void SendPetInfo(Connection c, Role role)
        {
            Companion pet = CompanionOf(role, true);
            G2CSendPetInfo info = new G2CSendPetInfo { uiPetID = pet.Id, uiPetExp = pet.Exp, uiPetSkinID = pet.Skin };
            info.uiPassiveSkill.AddRange(pet.Skills);
            c.Send((ushort)ProCG.GAME_SEND_CLIENT_PETINFO, info);
        }

        private void SendSoulInfo(Connection c, Role role)
        {
            Companion soul = CompanionOf(role, false);
            G2CSendMountsInfo info = new G2CSendMountsInfo { uiMountsID = soul.Id, uiMountsExp = soul.Exp, uiMountsSkin = soul.Skin };
            info.uiPassiveSkill.AddRange(soul.Skills);
            c.Send((ushort)ProCG.GAME_SEND_CLIENT_MOUNTSINFO, info);
        }

        private static void SendSkins(Connection c, Role role)
        {
            G2CNotifySkinDataChanged msg = new G2CNotifySkinDataChanged();
            foreach (uint skin in role.Skins) msg.skinVec.Add(new UInt32Type { uiInt32Value = skin });
            c.Send((ushort)ProCG.GAME_NOTIFY_SKIN_DATA_CHANGEED, msg);
        }

        // 3102 / 3152 (no body) -> 3103 G2CUpgradePetResult / 3153 G2CUpgradeMountsResult: 4 at the
        // last row, 3 too little food; else the food taken, the exp added (3101 / 3151 first), 0.
        private void OnCompanionUp(Connection c, bool pet)
        {
            Role role = c.Role;
            if (role == null) return;
            Companion comp = CompanionOf(role, pet);
            string[] row = Row(pet ? "pet" : "soul", comp.Id);
            uint need = QuestCol(row, pet ? 22 : 20), next = QuestCol(row, 7);
            List<uint[]> food = Pairs(row, 6);
            ushort result;
            if (row == null) result = (ushort)EnumUpgradePetResult.EnumUpgradePetResult_NoPlayer;
            else if (food.Count == 0 || (next == 0 && comp.Exp >= need)) result = (ushort)EnumUpgradePetResult.EnumInsertPetData_LevelLimilt;
            else if (CountOf(role, food[0][0]) < food[0][1]) result = (ushort)EnumUpgradePetResult.EnumUpgradePetResult_NotEnought;
            else
            {
                result = (ushort)EnumUpgradePetResult.EnumUpgradePetResult_Success;
                SendPackChanges(c, TakeFromPack(role, food[0][0], food[0][1]));
                comp.Exp += Math.Max(1u, QuestCol(Row("item", food[0][0]), 9)) * food[0][1];
                if (next != 0 && Row(pet ? "pet" : "soul", next) != null && comp.Exp >= need)
                {
                    comp.Exp -= need;
                    comp.Id = next;
                }
                else if (next == 0) comp.Exp = Math.Min(comp.Exp, need);
                if (pet) SendPetInfo(c, role); else SendSoulInfo(c, role);
            }
            if (pet) c.Send((ushort)ProCG.GAME_ACK_CLIENT_UPGRADE_PET, new G2CUpgradePetResult { uiResult = result });
            else c.Send((ushort)ProCG.GAME_ACK_CLIENT_UPGRADE_MOUNTS, new G2CUpgradeMountsResult { uiResult = result });
            Write("connection " + c.Id + ": player " + role.PlayerId + " levels " + (pet ? "pet" : "soul") + " -> " + result + ", now " + comp.Id + " exp " + comp.Exp);
        }

        // 3104 / 3154 (the skill) -> 3105 / 3155: 5021 a skill it hasn't, 5023 at its last row, 5022
        // too few items; else the items taken, the skill's next row (3101 / 3151 after), 5020.
        private void OnCompanionSkillUp(Connection c, BinaryReader br, bool pet)
        {
            C2GUpgradePetPassiveSkill req = new C2GUpgradePetPassiveSkill();
            C2GUpgradeMountsPassiveSkill soulReq = new C2GUpgradeMountsPassiveSkill();
            if (pet) req.Read(br); else { soulReq.Read(br); req.uiPassiveSkillID = soulReq.uiPassiveSkillID; }
            Role role = c.Role;
            if (role == null) return;
            Companion comp = CompanionOf(role, pet);
            PetPassiveSkill skill = comp.Skills.Find(s => s.uiSkillId == req.uiPassiveSkillID);
            ushort result = skill == null ? (ushort)EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_SkillErr
                : (ushort)SkillUp(c, role, skill, (uint)EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_Success,
                    (uint)EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_MaxLv, (uint)EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_NotEnoughBook);
            if (pet) c.Send((ushort)ProCG.GAME_ACK_CLIENT_UPGRADE_PET_PASSIVE_SKILL, new G2CUpgradePetPassiveSkillResult { uiResult = result });
            else c.Send((ushort)ProCG.GAME_ACK_CLIENT_UPGRADE_MOUNTS_PASSIVE_SKILL, new G2CUpgradeMountsPassiveSkillResult { uiResult = result });
            if (result == (ushort)EnumUpgradePassiveSkill.EnumUpgradePassiveSkill_Success)
            {
                if (pet) SendPetInfo(c, role); else SendSoulInfo(c, role);
            }
            Write("connection " + c.Id + ": player " + role.PlayerId + " skills up " + (pet ? "pet" : "soul") + " skill " + req.uiPassiveSkillID + " -> " + result);
        }

        // 3534 / 3536 C2GChangeSkin -> 3535 / 3537 G2CErrorResult: NoThisSkin for a skin the role
        // hasn't, SkinTypeErr for the other's skin; else worn (3101 / 3151 first), 0.
        private void OnChangeSkin(Connection c, BinaryReader br, bool pet)
        {
            C2GChangeSkin req = new C2GChangeSkin();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            Companion comp = CompanionOf(role, pet);
            G2CErrorResult ack = new G2CErrorResult();
            if (!role.Skins.Contains(req.uiSkinId)) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_NoThisSkin;
            else if ((req.uiSkinId >= PET_SKIN) != pet) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_SkinTypeErr;
            else
            {
                comp.Skin = req.uiSkinId;
                if (pet) SendPetInfo(c, role); else SendSoulInfo(c, role);
            }
            c.Send(pet ? (ushort)ProCG.GAME_ACK_CHANGE_PET_SKIN_RESULT : (ushort)ProCG.GAME_ACK_CHANGE_MOUNT_SKIN_RESULT, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " changes " + (pet ? "pet" : "soul") + " skin to " + req.uiSkinId + " -> " + ack.uiResult);
        }
    }
}
