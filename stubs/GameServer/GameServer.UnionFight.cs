// Stand-in for the game's servers: the union's magic tower battles (map rows 16xxxxxx). A member
// of a union enters a floor (3016 Enter) when the role's level reaches the floor's (column 8), the
// floor below it is cleared and a try of the day is left (the VIP row's column 11); the try is
// counted. The won floor's report (3016 MagicTower) raises the highest floor cleared, which the
// windows and the daily reward read, and gives the floor's award (column 13).
using System;
using System.Collections.Generic;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint MagicTowerCount;     // magic tower tries today
        public uint UnionBattleDay;      // the day the tries belong to
    }

    public partial class GameServer
    {
        private static bool IsUnionBattle(uint battleId)
        {
            return battleId / 1000000 == (uint)UNIONEVENT.UNIONEVENT_MAGICTOWER;
        }

        private static void UnionBattleDay(Role role)
        {
            uint today = Now / 86400;
            if (role.UnionBattleDay == today) return;
            role.UnionBattleDay = today;
            role.MagicTowerCount = 0;
        }

        // Enter and the won floor's report of a union battle; the other operations as any battle's.
        private void UnionBattle(Connection c, Role role, C2GRequestOperBattle req, C2GRespondOperBattle ack)
        {
            UnionBattleDay(role);
            switch ((EnumBattleOper)req.uiOperType)
            {
                case EnumBattleOper.EnumBattleOper_Enter:
                case EnumBattleOper.EnumBattleOper_Restart:
                    ack.uiResultCode = (uint)EnterMagicTower(c, role, req.uiBattleID);
                    ack.uiBattleInstanceID = role.BattleInstance;
                    break;
                case EnumBattleOper.EnumBattleOper_MagicTower:
                    if (role.BattleInstance == 0 || req.uiBattleInstanceID != role.BattleInstance || req.uiBattleID != role.BattleId)
                        ack.uiResultCode = (uint)EnumBattleResult.EnumBattleResult_EXCEPTION;
                    else
                        MagicTowerWon(c, role, req.uiBattleID);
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

        private EnumBattleResult EnterMagicTower(Connection c, Role role, uint battleId)
        {
            string[] scene = Row("map", battleId);
            if (scene == null || UnionOf(role) == null) return EnumBattleResult.EnumBattleResult_NOBATTLE;
            uint below = 0;
            foreach (uint key in m_sceneRows.Keys)
                if (IsUnionBattle(key) && key < battleId) below = Math.Max(below, key);
            if (role.Level < Num(scene, 8) || below > role.MagicTowerMax) return EnumBattleResult.EnumBattleResult_NotOpen;
            if (role.MagicTowerCount >= Num(Row("vip", VipLevel(role)), 11)) return EnumBattleResult.EnumBattleResult_NotEnoughTowerTimes;
            role.MagicTowerCount++;
            SendUpdate(c, EnumUpdateAvatarType.UpdateAvatarType_MagicTowerCount, role.MagicTowerCount);
            role.BattleInstance = m_nextBattleInstance++;
            role.BattleId = battleId;
            return EnumBattleResult.EnumBattleResult_SUCCESS;
        }

        private void MagicTowerWon(Connection c, Role role, uint battleId)
        {
            role.BattleInstance = 0;
            if (battleId > role.MagicTowerMax)
            {
                role.MagicTowerMax = battleId;
                SendUpdate(c, EnumUpdateAvatarType.UpdateAvatarType_MagicTowerMax, role.MagicTowerMax);
            }
            var items = new List<uint[]>();
            Award(c, role, Pairs(Row("map", battleId)[13]), items);
            SendItems(c, battleId, items);
        }
    }
}
