// Stand-in for the game's servers: the union's battles, the magic tower (map rows 16xxxxxx) and
// the escort (rows 12xxxxxx, as the union's escort window lists them: the escort window's three and
// the goddess's; a role in no union fights the escort window's three as escort runs). A member of
// a union enters a floor or escort (3016 Enter) when the role's level reaches its (column 8), the
// one below it is cleared and a try of the day is left (the VIP row's column 11
// for the tower, 12 for the escort); the try is counted. The escort's blessing (the Enter's battle
// type) costs 30000 gold for the second tier, 20 diamonds for the third; a member hired as helper
// (the Enter's friend) costs gold the first time that day (10000, and 2000 for each level of his
// above the role's level less five), then 20 diamonds and 10 more each time, as the helper list
// shows them (3656), and fights beside the role (3545). The won battle's report
// (3016 MagicTower or Escort) raises the highest floor or escort cleared, which the windows and
// the daily rewards read, and gives its award (column 13).
using System;
using System.Collections.Generic;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint MagicTowerCount;     // magic tower tries today
        public uint UnionEscortCount;    // union escort tries today
        public uint UnionBattleDay;      // the day the tries and hires belong to
        public readonly Dictionary<ulong, byte> Hires = new Dictionary<ulong, byte>();   // helper -> hires today
    }

    public partial class GameServer
    {
        private static bool IsUnionBattle(uint battleId)
        {
            return battleId / 1000000 == (uint)UNIONEVENT.UNIONEVENT_MAGICTOWER || IsUnionEscort(battleId);
        }

        private static bool IsUnionEscort(uint battleId)
        {
            return battleId / 1000000 == (uint)UNIONEVENT.UNIONEVENT_APERATE;
        }

        private static void UnionBattleDay(Role role)
        {
            uint today = DayNumber;
            if (role.UnionBattleDay == today) return;
            role.UnionBattleDay = today;
            role.MagicTowerCount = 0;
            role.UnionEscortCount = 0;
            role.Hires.Clear();
        }

        // Enter and the won battle's report of a union battle; Exit as any battle's.
        private void UnionBattle(Connection c, Role role, C2GRequestOperBattle req, C2GRespondOperBattle ack)
        {
            UnionBattleDay(role);
            switch ((EnumBattleOper)req.uiOperType)
            {
                case EnumBattleOper.EnumBattleOper_Enter:
                case EnumBattleOper.EnumBattleOper_Restart:
                    ack.uiResultCode = (uint)EnterUnionBattle(c, role, req.uiBattleID, req.uiBattleType, req.uiFriendID);
                    ack.uiBattleInstanceID = role.BattleInstance;
                    break;
                case EnumBattleOper.EnumBattleOper_MagicTower:
                case EnumBattleOper.EnumBattleOper_Escort:
                    if (role.BattleInstance == 0 || req.uiBattleInstanceID != role.BattleInstance || req.uiBattleID != role.BattleId)
                        ack.uiResultCode = (uint)EnumBattleResult.EnumBattleResult_EXCEPTION;
                    else
                        UnionBattleWon(c, role, req.uiBattleID);
                    ack.uiBattleInstanceID = req.uiBattleInstanceID;
                    break;
                case EnumBattleOper.EnumBattleOper_Exit:
                    role.BattleInstance = 0;
                    break;
                default:
                    ack.uiResultCode = (uint)EnumBattleResult.EnumBattleResult_NoDefineOper;
                    break;
            }
        }

        private EnumBattleResult EnterUnionBattle(Connection c, Role role, uint battleId, uint blessing, ulong helperId)
        {
            string[] scene = Row("map", battleId);
            Union u = UnionOf(role);
            if (scene == null || u == null) return EnumBattleResult.EnumBattleResult_NOBATTLE;
            bool escort = IsUnionEscort(battleId);
            uint below = 0;
            foreach (uint key in m_sceneRows.Keys)
                if (IsUnionBattle(key) && IsUnionEscort(key) == escort && key < battleId) below = Math.Max(below, key);
            if (role.Level < Num(scene, 8) || below > (escort ? role.EscortMax : role.MagicTowerMax)) return EnumBattleResult.EnumBattleResult_NotOpen;
            uint tries = escort ? role.UnionEscortCount : role.MagicTowerCount;
            if (tries >= Num(Row("vip", VipLevel(role)), escort ? 12 : 11)) return EnumBattleResult.EnumBattleResult_NotEnoughTowerTimes;
            UnionMember helper = helperId == 0 ? null : u.Find(helperId);
            if (helperId != 0 && (!escort || helper == null || helper.Role == role)) return EnumBattleResult.EnumBattleResult_ParamError;
            byte hires = 0;
            if (helper != null) role.Hires.TryGetValue(helperId, out hires);
            uint gold = (blessing == 2 ? 30000u : 0) + (helper != null && hires == 0 ? (uint)Math.Max(0, helper.Role.Level - role.Level + 5) * 2000u + 10000 : 0u);
            uint diamonds = (blessing == 3 ? 20u : 0) + (helper != null && hires > 0 ? (hires - 1u) * 10 + 20 : 0u);
            if (escort && (role.Gold < gold || role.Diamond < diamonds)) return EnumBattleResult.EnumBattleResult_ItemNotEnough;
            if (escort)
            {
                // kept here only: the client's count (uiEscortNum) is the escort window's runs left
                role.UnionEscortCount++;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold -= gold);
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_Diamond, role.Diamond -= diamonds);
                if (helper != null) Hire(c, role, helper.Role);
            }
            else
            {
                role.MagicTowerCount++;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_MagicTowerCount, role.MagicTowerCount);
            }
            role.BattleInstance = m_nextBattleInstance++;
            role.BattleId = battleId;
            return EnumBattleResult.EnumBattleResult_SUCCESS;
        }

        // 3656 the role's hires of the day, and 3545 the helper who fights beside it.
        private void Hire(Connection c, Role role, Role helper)
        {
            byte hires;
            role.Hires.TryGetValue(helper.PlayerId, out hires);
            role.Hires[helper.PlayerId] = (byte)(hires + 1);
            G2CNotifyEscortAssistChanged list = new G2CNotifyEscortAssistChanged();
            foreach (var h in role.Hires) list.sAssistDataVec.Add(new EscortAssistData { uiPlayerId = h.Key, uiCount = h.Value });
            c.Send((ushort)ProCG.GAME_NOTIFY_ESCORT_ASSIST_CHANGED, list);
            G2CNotifyAssistFriend info = new G2CNotifyAssistFriend { uiName = helper.Name, uiLv = helper.Level, uiJob = helper.Job, uiEquipID = helper.Clothes, uiWeaponID = helper.Weapon };
            info.attrValueVec.AddRange(AttributeInfo(helper).attrVec);
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_ASSIST_FRIEND, info);
        }

        private void UnionBattleWon(Connection c, Role role, uint battleId)
        {
            role.BattleInstance = 0;
            bool escort = IsUnionEscort(battleId);
            if (battleId > (escort ? role.EscortMax : role.MagicTowerMax))
            {
                if (escort) role.EscortMax = battleId; else role.MagicTowerMax = battleId;
                Update(c, escort ? EnumUpdateAvatarType.UpdateAvatarType_EscortMax : EnumUpdateAvatarType.UpdateAvatarType_MagicTowerMax, battleId);
            }
            var items = new List<uint[]>();
            Award(c, role, Pairs(Row("map", battleId)[13]), items);
            SendItems(c, battleId, items);
            if (escort) Count(c, role, AchieveEscortWon, 1);
        }
    }
}
