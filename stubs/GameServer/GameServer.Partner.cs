// Stand-in for the game's servers: the roles' partners, and the client's tables that partners, the
// tavern, the pet and the soul are answered from (partner, item, pet, soul, skillup). Partner
// cards and shards lie in the partner bag (slots 5000+), pet food in 3000+, soul food in 4000+,
// other items in the material bag (2000+). A partner is activated with its card or enough of its
// shards (partner columns 9 and 10, "item~count"); deployed (3249) it is the role's served
// partner; star-up takes its cards and gold (column 39 per star, "card~n$gold~n"); quality-up
// (contracts) takes the chosen items for their exp (item column 9), a level every level * base
// (column 7) up to the level cap (column 6); skill-up moves a passive skill to its next row of the
// skillup table (column 2) for the items it needs (column 9).
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public readonly List<PartnerMsgInfo> Partners = new List<PartnerMsgInfo>();
        public uint ServedPartner;

        public PartnerMsgInfo FindPartner(uint id)
        {
            return Partners.Find(p => p.uiPartnerId == id);
        }
    }

    public partial class GameServer
    {
        private const ushort PARTNER_DEPLOYED = 2400;

        private void RegisterPartnerHandlers()
        {
            m_handlers[3131] = OnActivatePartner;
            m_handlers[3249] = OnDeployPartner;
            m_handlers[3137] = OnStarUpPartner;
            m_handlers[3139] = OnQualityUpPartner;
            m_handlers[3141] = OnSkillUpPartner;
            RegisterTavernHandlers();
            RegisterPetHandlers();
        }

        private IEnumerable<KeyValuePair<uint, string[]>> Rows(string table)
        {
            return m_tables.Rows(table);
        }

        // A cell split by '$' then '~' ("61000001~1$1~5000" -> [[61000001,1],[1,5000]]).
        private static List<uint[]> Pairs(string[] row, int col)
        {
            List<uint[]> pairs = new List<uint[]>();
            if (row == null || col >= row.Length) return pairs;
            foreach (string part in row[col].Split('$'))
            {
                string[] nums = part.Split('~');
                uint a, b = 0;
                if (!uint.TryParse(nums[0].Trim(), out a)) continue;
                if (nums.Length > 1) uint.TryParse(nums[1].Trim(), out b);
                pairs.Add(new[] { a, b });
            }
            return pairs;
        }

        // The bag an item goes to: partner cards and shards, pet food, soul food, else materials.
        private ushort BagOf(uint itemId)
        {
            foreach (KeyValuePair<uint, string[]> p in Rows("partner"))
                foreach (int col in new[] { 9, 10 })
                    foreach (uint[] pair in Pairs(p.Value, col))
                        if (pair[0] == itemId) return (ushort)EnumItemBagRange.EnumItemBagRange_PartnerBegin;
            foreach (KeyValuePair<uint, string[]> p in Rows("pet"))
                foreach (uint[] pair in Pairs(p.Value, 6))
                    if (pair[0] == itemId) return (ushort)EnumItemBagRange.EnumItemBagRange_PetConsumeBegin;
            foreach (KeyValuePair<uint, string[]> p in Rows("soul"))
                foreach (uint[] pair in Pairs(p.Value, 6))
                    if (pair[0] == itemId) return (ushort)EnumItemBagRange.EnumItemBagRange_MountsConsumeBegin;
            return (ushort)EnumItemBagRange.EnumItemBagRange_MaterialBegin;
        }

        private static uint CountOf(Role role, uint itemId)
        {
            uint n = 0;
            foreach (PackItemInfo i in role.Items)
                if (i.uiItemId == itemId && i.uiIndex >= 1000) n += i.uiItemNum;
            return n;
        }

        // Puts items in the role's pack (on its stack, else the bag's first free slot); the slot changed.
        private PackItemInfo PutInPack(Role role, uint itemId, uint count)
        {
            PackItemInfo stack = role.Items.Find(i => i.uiItemId == itemId && i.uiIndex >= 1000);
            if (stack == null)
            {
                ushort slot = BagOf(itemId);
                while (role.Items.Exists(i => i.uiIndex == slot)) slot++;
                stack = new PackItemInfo { uiIndex = slot, uiItemId = itemId };
                role.Items.Add(stack);
            }
            stack.uiItemNum += count;
            return Copy(stack);
        }

        // Takes items from the role's pack; the slots changed (emptied ones with count 0).
        private static List<PackItemInfo> TakeFromPack(Role role, uint itemId, uint count)
        {
            List<PackItemInfo> changed = new List<PackItemInfo>();
            foreach (PackItemInfo i in role.Items.FindAll(i => i.uiItemId == itemId && i.uiIndex >= 1000))
            {
                if (count == 0) break;
                uint take = Math.Min(count, i.uiItemNum);
                i.uiItemNum -= take;
                count -= take;
                if (i.uiItemNum == 0) role.Items.Remove(i);
                changed.Add(Copy(i));
            }
            return changed;
        }

        private static PackItemInfo Copy(PackItemInfo i)
        {
            return new PackItemInfo { uiIndex = i.uiIndex, uiItemId = i.uiItemNum == 0 ? 0 : i.uiItemId, uiItemNum = i.uiItemNum };
        }

        private static void SendPackChanges(Connection c, List<PackItemInfo> changed)
        {
            if (changed.Count == 0) return;
            G2CNotifyAddItem msg = new G2CNotifyAddItem();
            msg.sItemInfoVec.AddRange(changed);
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_ADD_ITEM, msg);
        }

        // Gold spent, and told to the client; false when the role has too little.
        private static bool SpendGold(Connection c, Role role, uint gold)
        {
            if (role.Gold < gold) return false;
            role.Gold -= gold;
            if (gold > 0) Update(c, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold);
            return true;
        }

        // What the client is sent of the role's partners, pet and soul on entering the game.
        private void SendCompanions(Connection c, Role role)
        {
            G2CPartnerInfo partners = new G2CPartnerInfo();
            partners.vecPartnerList.AddRange(role.Partners);
            c.Send(3143, partners);
            c.Send(3255, PartnerCollection(role));
            SendPetInfo(c, role);
            SendSoulInfo(c, role);
            SendSkins(c, role);
            RenewFreeDraws(c, role);
            SendFreeDraws(c, role);
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_ServedPartnerId, role.ServedPartner);
        }

        // One bit a partner the role has, at its album index (partner column 24).
        private G2CUpdatePartnerCollection PartnerCollection(Role role)
        {
            G2CUpdatePartnerCollection msg = new G2CUpdatePartnerCollection();
            int bytes = 1;
            foreach (KeyValuePair<uint, string[]> p in Rows("partner")) bytes = Math.Max(bytes, (int)QuestCol(p.Value, 24) / 8 + 1);
            sbyte[] bits = new sbyte[bytes];
            foreach (PartnerMsgInfo p in role.Partners)
            {
                uint index = QuestCol(Row("partner", p.uiPartnerId), 24);
                bits[index / 8] |= (sbyte)(1 << (int)(index % 8));
            }
            foreach (sbyte b in bits) msg.aPartnerCollection.Add(new ByteType { bByteValue = b });
            return msg;
        }

        // 3131 C2GReqRecruitPartner -> 3132: 2116 already had, 2103 no such partner, 2105 neither
        // its card nor enough shards; else the card (or the shards) taken, 3144 and 3255, 2100.
        private void OnActivatePartner(Connection c, BinaryReader br)
        {
            C2GReqRecruitPartner req = new C2GReqRecruitPartner();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            string[] row = Row("partner", req.uiPartnerId);
            G2CAckRecruitPartner ack = new G2CAckRecruitPartner();
            List<uint[]> card = Pairs(row, 9), shards = Pairs(row, 10);
            uint[] cost = null;
            if (row == null) ack.uiResult = (ushort)EnumPartnerErr.PartnerErr_PartnerNotExist;
            else if (role.FindPartner(req.uiPartnerId) != null) ack.uiResult = (ushort)EnumPartnerErr.PartnerErr_PartnerAlreadyOwn;
            else
            {
                if (card.Count > 0 && CountOf(role, card[0][0]) >= Math.Max(1u, card[0][1])) cost = card[0];
                else if (shards.Count > 0 && CountOf(role, shards[0][0]) >= Math.Max(1u, shards[0][1])) cost = shards[0];
                ack.uiResult = (ushort)(cost == null ? EnumPartnerErr.PartnerErr_SummonMaterialNotEnough : EnumPartnerErr.PartnerErr_Success);
            }
            if (cost != null)
            {
                SendPackChanges(c, TakeFromPack(role, cost[0], Math.Max(1u, cost[1])));
                PartnerMsgInfo p = new PartnerMsgInfo { uiPartnerId = req.uiPartnerId, uiPartnerLv = 1, uiStar = 0 };
                // Its passive skills (column 23, "level~skill$...") at their first row.
                foreach (uint[] skill in Pairs(row, 23)) p.passiveSkillList.Add(new PetPassiveSkill { uiSkillId = skill[1] });
                role.Partners.Add(p);
                c.Send(3144, new G2CAddNewPartner { uiPartnerId = req.uiPartnerId });
                c.Send(3255, PartnerCollection(role));
            }
            c.Send(3132, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " activates partner " + req.uiPartnerId + " -> " + ack.uiResult);
        }

        // 3249 C2GSelectServedPartnerId (the partner's id, 0 to rest) -> 3250: 2103 for a partner the
        // role doesn't have; else 2400 and the served partner (UpdateAvatarType_ServedPartnerId).
        private void OnDeployPartner(Connection c, BinaryReader br)
        {
            C2GSelectServedPartnerId req = new C2GSelectServedPartnerId();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            G2CSelectServedPartnerIdResult ack = new G2CSelectServedPartnerIdResult();
            if (req.uiPackIndex != 0 && role.FindPartner(req.uiPackIndex) == null)
                ack.uiResult = (ushort)EnumPartnerErr.PartnerErr_PartnerNotExist;
            else
            {
                role.ServedPartner = req.uiPackIndex;
                ack.uiResult = PARTNER_DEPLOYED;
                ack.uiSelectPartnerId = role.ServedPartner;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_ServedPartnerId, role.ServedPartner);
            }
            c.Send(3250, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " deploys partner " + req.uiPackIndex + " -> " + ack.uiResult);
        }

        // 3137 C2GStarUpPartner -> 3138: 2103 not had, 2108 no further star, 2109 too few cards,
        // 2106 too little gold; else the cost taken, the star up (3145), 2100.
        private void OnStarUpPartner(Connection c, BinaryReader br)
        {
            C2GStarUpPartner req = new C2GStarUpPartner();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            PartnerMsgInfo p = role.FindPartner(req.uiPartnerId);
            string[] row = Row("partner", req.uiPartnerId);
            string[] stars = row != null && row.Length > 39 ? row[39].Split('*') : new string[0];
            G2CStarUpPartnerResult ack = new G2CStarUpPartnerResult();
            List<uint[]> cost = p != null && p.uiStar < stars.Length ? Pairs(new[] { stars[p.uiStar] }, 0) : null;
            List<uint[]> card = Pairs(row, 9);
            if (p == null) ack.uiResult = (uint)EnumPartnerErr.PartnerErr_PartnerNotExist;
            else if (cost == null || cost.Count < 2 || card.Count == 0 || p.uiStar >= QuestCol(row, 38)) ack.uiResult = (uint)EnumPartnerErr.PartnerErr_CanNotStarUp;
            else if (CountOf(role, card[0][0]) < cost[0][1]) ack.uiResult = (uint)EnumPartnerErr.PartnerErr_StarUpMaterialNotEnough;
            else if (!SpendGold(c, role, cost[1][1])) ack.uiResult = (uint)EnumPartnerErr.PartnerErr_MoneyNotEnough;
            else
            {
                SendPackChanges(c, TakeFromPack(role, card[0][0], cost[0][1]));
                p.uiStar++;
                c.Send(3145, new G2CUpdatePartner { sPartnerInfo = p });
                ack.uiResult = (uint)EnumPartnerErr.PartnerErr_Success;
            }
            c.Send(3138, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " stars up partner " + req.uiPartnerId + " -> " + ack.uiResult);
        }

        // 3139 C2GQualityUpPartner (the contract items chosen) -> 3140: 2103 not had, 2118 at its
        // level cap, 2117 an item that gives no exp, 2119 more than the role has; else the items
        // taken, their exp added level by level (3145), 2100.
        private void OnQualityUpPartner(Connection c, BinaryReader br)
        {
            C2GQualityUpPartner req = new C2GQualityUpPartner();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            PartnerMsgInfo p = role.FindPartner(req.uiPartnerId);
            string[] row = Row("partner", req.uiPartnerId);
            G2CQualityUpPartnerResult ack = new G2CQualityUpPartnerResult();
            uint exp = 0;
            ack.uiResult = (uint)EnumPartnerErr.PartnerErr_Success;
            if (p == null) ack.uiResult = (uint)EnumPartnerErr.PartnerErr_PartnerNotExist;
            else if (p.uiPartnerLv >= QuestCol(row, 6)) ack.uiResult = (uint)EnumPartnerErr.PartnerErr_PartnerLevelLimit;
            else
                foreach (ItemPair item in req.itemList)
                {
                    uint each = QuestCol(Row("item", item.id), 9);
                    if (each == 0 || item.count == 0) ack.uiResult = (uint)EnumPartnerErr.PartnerErr_LevelUpItemError;
                    else if (CountOf(role, item.id) < item.count) ack.uiResult = (uint)EnumPartnerErr.PartnerErr_ItemNotEnough;
                    exp += each * item.count;
                }
            if (ack.uiResult == (uint)EnumPartnerErr.PartnerErr_Success && exp == 0) ack.uiResult = (uint)EnumPartnerErr.PartnerErr_LevelUpItemError;
            if (ack.uiResult == (uint)EnumPartnerErr.PartnerErr_Success)
            {
                List<PackItemInfo> changed = new List<PackItemInfo>();
                foreach (ItemPair item in req.itemList) changed.AddRange(TakeFromPack(role, item.id, item.count));
                SendPackChanges(c, changed);
                uint cap = QuestCol(row, 6), perLevel = Math.Max(1u, QuestCol(row, 7));
                p.uiPartnerExp += exp;
                while (p.uiPartnerLv < cap && p.uiPartnerExp >= p.uiPartnerLv * perLevel)
                {
                    p.uiPartnerExp -= p.uiPartnerLv * perLevel;
                    p.uiPartnerLv++;
                }
                c.Send(3145, new G2CUpdatePartner { sPartnerInfo = p });
            }
            c.Send(3140, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " levels partner " + req.uiPartnerId + " -> " + ack.uiResult + (p != null ? ", level " + p.uiPartnerLv : ""));
        }

        // 3141 C2GSkillUpPartner -> 3142: 2103 not had, 2112 a skill it hasn't, 2113 at its last
        // level, 2111 too few of the items it needs; else the items taken, the next row (3145), 2100.
        private void OnSkillUpPartner(Connection c, BinaryReader br)
        {
            C2GSkillUpPartner req = new C2GSkillUpPartner();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            PartnerMsgInfo p = role.FindPartner(req.uiPartnerId);
            G2CSkillUpPartnerResult ack = new G2CSkillUpPartnerResult();
            ack.uiSkillId = req.uiSkillId;
            if (p == null) ack.uiResult = (uint)EnumPartnerErr.PartnerErr_PartnerNotExist;
            else
            {
                PetPassiveSkill skill = p.passiveSkillList.Find(s => s.uiSkillId == req.uiSkillId);
                ack.uiResult = skill == null ? (uint)EnumPartnerErr.PartnerErr_SkillNotExist
                    : SkillUp(c, role, skill, (uint)EnumPartnerErr.PartnerErr_Success, (uint)EnumPartnerErr.PartnerErr_PartnerSkillMaxLevel, (uint)EnumPartnerErr.PartnerErr_QualityUpMaterialNotEnough);
                if (skill != null) ack.uiNextSkillId = skill.uiSkillId;
                if (ack.uiResult == (uint)EnumPartnerErr.PartnerErr_Success) c.Send(3145, new G2CUpdatePartner { sPartnerInfo = p });
            }
            c.Send(3142, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " skills up partner " + req.uiPartnerId + " skill " + req.uiSkillId + " -> " + ack.uiResult);
        }

        // A passive skill (a skillup row) moved to its next row for the items the row needs: ok,
        // or maxed (no next row), or short of items.
        private uint SkillUp(Connection c, Role role, PetPassiveSkill skill, uint ok, uint maxed, uint shortOf)
        {
            string[] row = Row("skillup", skill.uiSkillId);
            uint next = QuestCol(row, 2);
            if (row == null || next == 0 || Row("skillup", next) == null) return maxed;
            List<uint[]> need = Pairs(row, 9);
            foreach (uint[] n in need)
                if (CountOf(role, n[0]) < n[1]) return shortOf;
            List<PackItemInfo> changed = new List<PackItemInfo>();
            foreach (uint[] n in need) changed.AddRange(TakeFromPack(role, n[0], n[1]));
            SendPackChanges(c, changed);
            skill.uiSkillId = next;
            skill.uiSkillLv++;
            return ok;
        }
    }
}
