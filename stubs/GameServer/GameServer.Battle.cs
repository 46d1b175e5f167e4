// Stand-in for the game's servers: the PVE chapters. A level is entered for its vigor (3016 Enter
// -> 3017), its report (CompleteReport) gets the reward of the level's row in the scene table
// (gold, experience with level-ups, the drops the row names) and its stars, kept per level as the
// client reads them (3062: 3 star bits per difficulty, the tries above bit 9); clearing a level
// opens those of its unlock list, and the next chapter with them. The chapter's star chests
// (3546) open once a third, two thirds, all of the chapter's stars are won; a level won with three
// stars can be swept (3431) for its vigor, a sweep ticket a round where the role's VIP row asks for
// tickets, and its reward. Items won go to the bag. Levels, chests, VIP rows and levels-up come
// from the client's own tables (battlepve, map, chapterawards, vip, levelup).
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        // Per pve level (battlepve key): the star bits and tries as 3062 carries them.
        public readonly Dictionary<uint, uint> Levels = new Dictionary<uint, uint>();
        // Per chapter: the star chests opened (bit 0, 1, 2).
        public readonly Dictionary<uint, byte> ChapterChests = new Dictionary<uint, byte>();
        public uint BattleInstance;   // the battle entered and not yet reported, 0 for none
        public uint BattleId;         // its scene id
    }

    public partial class GameServer
    {
        const uint ExpItem = 41900104, SweepTicket = 41900107;
        const int StarBits = 3, TryBits = 7;

        private uint m_nextBattleInstance = 1;

        private void RegisterBattleHandlers()
        {
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_BATTLE_OPER] = OnOperBattle;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GET_CHANPTER_BOX] = OnChapterChest;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_WIDE_BATTLE] = OnSweep;
        }

        private static uint Num(string[] row, int col)
        {
            uint v;
            return row != null && col < row.Length && uint.TryParse(row[col], out v) ? v : 0;
        }

        // "a~b$c~d" -> [[a, b], [c, d]]
        private static List<uint[]> Pairs(string cell)
        {
            var list = new List<uint[]>();
            foreach (string part in (cell ?? "").Split('$'))
            {
                string[] p = part.Split('~');
                uint a, b = 1;
                if (uint.TryParse(p[0], out a) && a != 0 && (p.Length < 2 || uint.TryParse(p[1], out b))) list.Add(new[] { a, b });
            }
            return list;
        }

        // The pve level of a battle (scene) id entered with a battle type (1 normal, 2 hard, 3 hell)
        // and its difficulty (0 normal, 1 hard, 2 hell).
        private string[] PveOf(uint battleId, uint battleType, out int difficulty)
        {
            difficulty = (int)battleType - 1;
            foreach (string[] row in m_tables.Rows("battlepve").Values)
                if (Num(row, (int)battleType) == battleId) return row;
            return null;
        }

        // The first level is open to all; any other once a cleared level unlocks it.
        private bool IsOpen(Role role, uint pve)
        {
            if (pve == FirstLevel()) return true;
            foreach (var pair in role.Levels)
                if ((pair.Value & 0x1ff) != 0 && Pairs(Row("battlepve", pair.Key)[4]).Exists(p => p[0] == pve)) return true;
            return false;
        }

        private uint FirstLevel()
        {
            uint first = uint.MaxValue;
            foreach (var pair in m_tables.Rows("battlepve"))
                if (Num(pair.Value, 6) > 0) first = Math.Min(first, pair.Key);
            return first;
        }

        private static int Stars(uint value, int difficulty) { return CountBits((value >> (StarBits * difficulty)) & 7); }

        private static int CountBits(uint v) { int n = 0; for (; v != 0; v >>= 1) n += (int)(v & 1); return n; }

        // 3016 C2GRequestOperBattle -> 3017 C2GRespondOperBattle.
        private void OnOperBattle(Connection c, BinaryReader br)
        {
            C2GRequestOperBattle req = new C2GRequestOperBattle();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            C2GRespondOperBattle ack = new C2GRespondOperBattle();
            ack.uiOperType = req.uiOperType;
            ack.uiBattleID = req.uiBattleID;
            ack.uiResultCode = (uint)EnumBattleResult.EnumBattleResult_SUCCESS;
            if (IsUnionBattle(req.uiBattleID) && UnionOf(role) != null) UnionBattle(c, role, req, ack);
            else switch ((EnumBattleOper)req.uiOperType)
            {
                case EnumBattleOper.EnumBattleOper_Enter:
                case EnumBattleOper.EnumBattleOper_Restart:
                    ack.uiResultCode = (uint)(req.uiBattleID > TowerBattleBase && req.uiBattleID < 12011001 ? EnterTower(role, req.uiBattleID) : EnterBattle(c, role, req.uiBattleID, req.uiBattleType, req.uiFriendID));
                    ack.uiBattleInstanceID = role.BattleInstance;
                    break;
                case EnumBattleOper.EnumBattleOper_CompleteReport:
                case EnumBattleOper.EnumBattleOper_Activity:
                    if (role.BattleInstance == 0 || req.uiBattleInstanceID != role.BattleInstance || req.uiBattleID != role.BattleId)
                        ack.uiResultCode = (uint)EnumBattleResult.EnumBattleResult_EXCEPTION;
                    else if (HuodongOfMap(req.uiBattleID) != null)
                        CompleteActivity(c, role, req.uiBattleID);
                    else
                        CompleteBattle(c, role, req);
                    ack.uiBattleInstanceID = req.uiBattleInstanceID;
                    break;
                case EnumBattleOper.EnumBattleOper_TowerReport:
                    ack.uiResultCode = (uint)TowerReport(c, role, req);
                    ack.uiBattleInstanceID = req.uiBattleInstanceID;
                    break;
                case EnumBattleOper.EnumBattleOper_Escort:
                    ack.uiResultCode = (uint)CompleteEscort(c, role, req);
                    break;
                case EnumBattleOper.EnumBattleOper_Exit:
                    // a lost or abandoned battle: its vigor is spent, nothing is won
                    role.BattleInstance = 0;
                    break;
                default:
                    ack.uiResultCode = (uint)EnumBattleResult.EnumBattleResult_NoDefineOper;
                    break;
            }
            c.Send((ushort)ProCG.GAME_ACK_REQUEST_BATTLE_OPER, ack);
            Write("connection " + c.Id + ": battle " + (EnumBattleOper)req.uiOperType + " " + req.uiBattleID + " stars " + req.uiStart + " -> " + ack.uiResultCode
                + " (vigor " + role.Vigor + ", gold " + role.Gold + ", level " + role.Level + ", exp " + role.Exp + ")");
        }

        // A friend chosen as helper must be the role's friend; the friend's fighter (3545) goes
        // with the level.
        private EnumBattleResult EnterBattle(Connection c, Role role, uint battleId, uint battleType, ulong friendId)
        {
            string[] tier = HuodongOfMap(battleId);
            if (tier != null) return EnterActivity(c, role, tier, battleId);
            if (battleId / 1000 == 12011) return EnterEscort(c, role, battleId);
            string[] scene = Row("map", battleId);
            int difficulty;
            string[] pve = PveOf(battleId, battleType, out difficulty);
            if (scene == null || pve == null) return EnumBattleResult.EnumBattleResult_NOBATTLE;
            if (!IsOpen(role, Num(pve, 0))) return EnumBattleResult.EnumBattleResult_NotOpen;
            if (friendId != 0 && !role.Friends.Contains(friendId)) return EnumBattleResult.EnumBattleResult_NotFriend;
            uint cost = Num(scene, 10);
            if (role.Vigor < cost) return EnumBattleResult.EnumBattleResult_NotEnoughVigor;
            if (friendId != 0) SendHelper(c, FindRoleById(friendId));
            role.Vigor -= (ushort)cost;
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_CurVigor, role.Vigor);
            role.BattleInstance = m_nextBattleInstance++;
            role.BattleId = battleId;
            return EnumBattleResult.EnumBattleResult_SUCCESS;
        }

        // 3545 G2CNotifyAssistFriend: the helper's looks, its pet and soul, its attributes.
        private void SendHelper(Connection c, Role friend)
        {
            G2CNotifyAssistFriend msg = new G2CNotifyAssistFriend { uiName = friend.Name ?? string.Empty, uiLv = friend.Level, uiJob = friend.Job,
                uiEquipID = friend.Clothes, uiWeaponID = friend.Weapon };
            if (friend.Pet != null) { msg.uiOutPetID = friend.Pet.Id; msg.uiPetModelID = friend.Pet.Skin; }
            if (friend.Soul != null) { msg.uiOutMountID = friend.Soul.Id; msg.uiMountModelID = friend.Soul.Skin; }
            msg.attrValueVec.AddRange(AttributeInfo(friend).attrVec);
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_ASSIST_FRIEND, msg);
        }

        // The won battle: its stars (no more than the level's targets), its reward and its drops
        // (only those its row names, one of each), the levels and chapter it opens.
        private void CompleteBattle(Connection c, Role role, C2GRequestOperBattle req)
        {
            role.BattleInstance = 0;
            string[] scene = Row("map", req.uiBattleID);
            int difficulty;
            uint pve = Num(PveOf(req.uiBattleID, req.uiBattleType, out difficulty), 0);
            int stars = Math.Min(req.uiStart, Pairs(scene[28]).Count);
            uint value;
            role.Levels.TryGetValue(pve, out value);
            uint bits = (value & 0x1ff) | (uint)(((1 << stars) - 1) << (StarBits * difficulty));
            uint tries = (value >> 9) + (1u << (TryBits * difficulty));
            role.Levels[pve] = bits | (tries << 9);

            List<uint> dropList = Pairs(scene[14]).ConvertAll(p => p[0]);
            var items = new List<uint[]>();
            foreach (CBattleData d in req.uiDataVec)
                if (dropList.Remove((uint)d.uiKey)) items.Add(new uint[] { (uint)d.uiKey, 1 });
            Award(c, role, Pairs(scene[13]), items);
            SendItems(c, req.uiBattleID, items);
            FinishStageQuest(c, role, req.uiBattleID);
            CountBattleWon(c, role);

            // the chapter of the levels this one opens
            foreach (uint[] next in Pairs(Row("battlepve", pve)[4]))
            {
                uint chapter = Num(Row("battlepve", next[0]), 6);
                if (chapter > role.Chapter)
                {
                    role.Chapter = (ushort)chapter;
                    Update(c, EnumUpdateAvatarType.UpdateAvatarType_CurChapter, role.Chapter);
                }
            }
            SendLevels(c, role);
        }

        // Gold, diamonds and experience (with its levels-up) of an award list; the other entries
        // are items, added to the given list; all of it is the role's, the items in its bag.
        private void Award(Connection c, Role role, List<uint[]> award, List<uint[]> items)
        {
            var slots = new List<PackItemInfo>();
            uint level = role.Level;
            foreach (uint[] a in award)
            {
                if (a[0] == GoldItem) role.Gold += a[1];
                else if (a[0] == DiamondItem) role.Diamond += a[1];
                else if (a[0] == ExpItem) role.Exp += a[1];
                else items.Add(a);
            }
            for (uint need; (need = Num(Row("levelup", role.Level), 1)) > 0 && role.Exp >= need; role.Level++)
                role.Exp -= need;
            foreach (uint[] i in items) role.Give(i[0], i[1], slots);
            SendChanges(c, role, role.Gold, role.Diamond, role.Exp, slots);
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold);
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_Diamond, role.Diamond);
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_Exp, role.Exp);
            if (role.Level == level) return;
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_Level, role.Level);
            SendAttributes(c, role);
        }


        private static void SendItems(Connection c, uint battleId, List<uint[]> items)
        {
            G2CNotifyBattleAwardItem msg = new G2CNotifyBattleAwardItem();
            msg.uiBattleMapID = battleId;
            foreach (uint[] i in items) msg.sItemInfoVec.Add(new PackItemInfo { uiItemId = i[0], uiItemNum = i[1] });
            c.Send((ushort)ProCG.GAME_SEND_CLIENT_AWARDITEMS, msg);
        }

        // When the role enters the game: its attributes, the levels it won and the chests it opened.
        private void SendPveState(Connection c, Role role)
        {
            SendAttributes(c, role);
            SendLevels(c, role);
        }

        // 3062 the levels won and 3548 the chests opened, as they change.
        private void SendLevels(Connection c, Role role)
        {
            G2CBattleInfo info = new G2CBattleInfo();
            info.uiAccountID = role.AccountId;
            var keys = new List<uint>(role.Levels.Keys);
            keys.Sort();   // the client takes the last as the furthest level
            foreach (uint k in keys) info.battleInfoVec.Add(new CKeyValue { uiKey = k, uiValue = role.Levels[k] });
            c.Send((ushort)ProCG.GAME_SEND_CLIENT_BATTLEINFO, info);

            G2CNotifyChanpterBoxChanged chests = new G2CNotifyChanpterBoxChanged();
            uint chapters = 1;
            foreach (string[] row in m_tables.Rows("battlepve").Values) chapters = Math.Max(chapters, Num(row, 6));
            for (uint ch = 0; ch <= chapters; ch++)
            {
                byte opened;
                role.ChapterChests.TryGetValue(ch, out opened);
                chests.sChapterData.Add(opened);
            }
            c.Send((ushort)ProCG.GAME_NOTIFY_CHANPTER_BOX_CHANGED, chests);
        }

        // The stars won in a chapter and the most it has (9 a level).
        private int ChapterStars(Role role, uint chapter, out int all)
        {
            int stars = 0;
            all = 0;
            foreach (var pair in m_tables.Rows("battlepve"))
            {
                if (Num(pair.Value, 6) != chapter) continue;
                all += 9;
                uint value;
                if (role.Levels.TryGetValue(pair.Key, out value)) stars += CountBits(value & 0x1ff);
            }
            return stars;
        }

        // 3546 C2GGetChanpterBox (chapter, chest 1..3) -> 3547 G2CErrorResult: chest n opens with n
        // thirds of the chapter's stars (234 before), once (235 after); its reward is the
        // chapterawards row's column n.
        private void OnChapterChest(Connection c, BinaryReader br)
        {
            C2GGetChanpterBox req = new C2GGetChanpterBox();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            G2CErrorResult ack = new G2CErrorResult();
            int all, stars = ChapterStars(role, req.uiChapter, out all);
            string[] row = Row("chapterawards", req.uiChapter);
            byte opened;
            role.ChapterChests.TryGetValue(req.uiChapter, out opened);
            int bit = 1 << (req.uiIndex - 1);
            if (row == null || req.uiIndex < 1 || req.uiIndex > 3 || all == 0)
                ack.uiResult = (ushort)EnumErrorType.EnumErrorType_ClientParamError;
            else if ((opened & bit) != 0)
                ack.uiResult = (ushort)EnumErrorType.EnumErrorType_GetRewardTimesLimit;
            else if (stars * 3 < all * req.uiIndex)
                ack.uiResult = (ushort)EnumErrorType.EnumErrorType_CheckConditionFaided;
            else
            {
                role.ChapterChests[req.uiChapter] = (byte)(opened | bit);
                Award(c, role, Pairs(row[req.uiIndex]), new List<uint[]>());
                SendLevels(c, role);
            }
            c.Send((ushort)ProCG.GAME_ACK_CHANGE_GET_CHANPTER_BOX_RESULT, ack);
            Write("connection " + c.Id + ": chapter " + req.uiChapter + " chest " + req.uiIndex + " with " + stars + "/" + all + " stars -> " + ack.uiResult);
        }

        // 3431 C2GRequestWideBattle (level, times) -> 3432 G2CACKWideBattle: a level won with three
        // stars on its difficulty is swept for its vigor each time, and a sweep ticket each time
        // where the role's VIP row has no free sweeps (column saodang 0), with its reward each time
        // (in DataVec: the round, the item, its count); else NotOpen, NotEnoughVigor or
        // NotEnoughWide (tickets).
        private void OnSweep(Connection c, BinaryReader br)
        {
            C2GRequestWideBattle req = new C2GRequestWideBattle();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            G2CACKWideBattle ack = new G2CACKWideBattle();
            ack.uiBattleID = req.uiBattleID;
            ack.uiBattleType = req.uiBattleType;
            ack.uiWideType = req.uiWideType;
            int difficulty;
            string[] pve = PveOf(req.uiBattleID, req.uiBattleType, out difficulty);
            string[] scene = Row("map", req.uiBattleID);
            uint value = 0, times = Math.Max(1u, req.uiWideType);
            uint tickets = Num(Row("vip", VipLevel(role)), 7) == 0 ? times : 0;
            var slots = new List<PackItemInfo>();
            if (pve != null) role.Levels.TryGetValue(Num(pve, 0), out value);
            if (scene == null || Stars(value, difficulty) < 3)
                ack.uiRst = (uint)EnumBattleResult.EnumBattleResult_NotOpen;
            else if (role.Vigor < Num(scene, 10) * times)
                ack.uiRst = (uint)EnumBattleResult.EnumBattleResult_NotEnoughVigor;
            else if (role.Count(SweepTicket) < tickets)
                ack.uiRst = (uint)EnumBattleResult.EnumBattleResult_NotEnoughWide;
            else
            {
                ack.uiRst = (uint)EnumBattleResult.EnumBattleResult_SUCCESS;
                role.Take(SweepTicket, tickets, slots);
                SendChanges(c, role, role.Gold, role.Diamond, role.Exp, slots);
                role.Vigor -= (ushort)(Num(scene, 10) * times);
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_CurVigor, role.Vigor);
                var award = new List<uint[]>();
                for (uint t = 1; t <= times; t++)
                    foreach (uint[] a in Pairs(scene[13]))
                    {
                        award.Add(a);
                        ack.DataVec.Add(new CBattleData { uiKey = t, uiValue = a[0], uiValue1 = a[1] });
                    }
                Award(c, role, award, new List<uint[]>());
            }
            c.Send((ushort)ProCG.GAME_ACK_WIDE_BATTLE, ack);
            Write("connection " + c.Id + ": sweep " + req.uiBattleID + " x" + times + " -> " + ack.uiRst + " (vigor " + role.Vigor + ", tickets " + role.Count(SweepTicket) + ")");
        }
    }
}
