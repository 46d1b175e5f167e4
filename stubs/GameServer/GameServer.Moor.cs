// Stand-in for the game's servers: the wasteland, a string of stages (scene table rows 13000001 on)
// each fought against another player's fighter, then its chest. A role holds its stage (avatar
// 3015: 0 before the first), whether it won it (1) or opened its chest too (2), and the day's
// restarts. A challenge (3424) of the role's stage, not yet won, takes the row's vigor and answers
// the opponent (3425): the server's other role nearest the stage's level, or a fighter made for the
// stage from the player table as the arena's are. The fight's end (3426) keeps a win; the chest
// (3427 -> 3428) gives the row's award (gold, experience) and one of its drops and moves the role
// to the next stage; a restart (3429 -> 3430) takes the role back to the first stage.
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint WildStage;        // the stage being played, 0 before the first
        public byte WildDone;         // 1 its fight won, 2 its chest opened too
        public uint WildFighting;     // the stage challenged and not yet finished
        public uint WildDay, WildRestarts;
    }

    public partial class GameServer
    {
        public const uint WildFirstStage = 13000001, WildRestartsADay = 1;
        // The kind of daily target (goal column 1) counted by wasteland stages won.
        public const int AchieveWildWon = 14;
        private const ulong WildFighterBase = 800000;

        private readonly Dictionary<uint, Role> m_wildFighters = new Dictionary<uint, Role>();

        private void RegisterMoor()
        {
            m_handlers[(ushort)ProCG.CLIENT_CHALLENGE_WILD_BATTLE] = OnChallengeWild;
            m_handlers[(ushort)ProCG.CLIENT_FINISH_WILD_BATTLE] = OnFinishWild;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_OPEN_WILD_BATTLE_BOX] = OnOpenWildBox;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_RESTART_WILD_BATTLE] = OnRestartWild;
        }

        private static void WildDayOf(Role role)
        {
            if (role.WildDay == DayNumber) return;
            role.WildDay = DayNumber;
            role.WildRestarts = WildRestartsADay;
        }

        // The wasteland's part of a role's avatar (3015).
        private static void MoorAvatarInfo(Role role, G2CSendAvatarInfo info)
        {
            WildDayOf(role);
            info.uiWildBattleID = role.WildStage;
            info.bIsFinishBattle = role.WildDone;
            info.uiRestartBattleTimes = (ushort)role.WildRestarts;
        }

        // The stage's opponent: the other role of the nearest level, else the stage's own fighter.
        private Role WildOpponent(Role role, uint stage)
        {
            uint level = Math.Max(1, Num(Row("map", stage), 8));
            Role best = null;
            foreach (Account a in m_accounts.Values)
                foreach (Role r in a.Roles)
                    if (r != role && (best == null || Math.Abs((int)r.Level - (int)level) < Math.Abs((int)best.Level - (int)level))) best = r;
            if (best != null) return best;
            Role f;
            if (m_wildFighters.TryGetValue(stage, out f)) return f;
            string[] name = Row("randomname", stage % 10);
            f = m_jobs.NewRole(0, WildFighterBase + stage % 1000, name != null ? name[1].Trim() + name[2].Trim() : "Raider", ArenaFighterJobs[stage % 4]);
            f.Level = (ushort)level;
            return m_wildFighters[stage] = f;
        }

        // 3424 C2GChallengeWildBattle -> 3425 G2CAckWildBattlePlayerData: 100 and the opponent, or
        // 106 no such stage, 103 a stage not reached, 105 one won, 102 the role's level below the
        // stage's, 101 not enough vigor.
        private void OnChallengeWild(Connection c, BinaryReader br)
        {
            C2GChallengeWildBattle req = new C2GChallengeWildBattle();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            string[] row = Row("map", req.uiBattleID);
            uint stage = role.WildStage == 0 ? WildFirstStage : role.WildStage;
            G2CAckWildBattlePlayerData ack = new G2CAckWildBattlePlayerData { szPlayerName = string.Empty };
            EnumEnterWildBattle result = EnumEnterWildBattle.EnumEnterWildBattle_Success;
            if (row == null || req.uiBattleID < WildFirstStage) result = EnumEnterWildBattle.EnumEnterWildBattle_BattleNotExist;
            else if (req.uiBattleID > stage) result = EnumEnterWildBattle.EnumEnterWildBattle_NotOpen;
            else if (req.uiBattleID < stage || role.WildDone != 0) result = EnumEnterWildBattle.EnumEnterWildBattle_AlreadyChllenged;
            else if (role.Level < Num(row, 8)) result = EnumEnterWildBattle.EnumEnterWildBattle_LevelNotEnough;
            else if (role.Vigor < Num(row, 10)) result = EnumEnterWildBattle.EnumEnterWildBattle_VigorNotEnough;
            else
            {
                role.Vigor -= (ushort)Num(row, 10);
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_CurVigor, role.Vigor);
                role.WildStage = stage;
                role.WildFighting = stage;
                Role r = WildOpponent(role, stage);
                ack.uiPlayerID = r.PlayerId;
                ack.szPlayerName = r.Name ?? string.Empty;
                ack.uiLevel = r.Level;
                ack.uiWeaponId = r.Weapon;
                ack.uiClothesId = r.Clothes;
                ack.uiPartnerId = r.PartnerId;
                ack.attrVec.AddRange(AttributeInfo(r).attrVec);
            }
            ack.uiResult = (ushort)result;
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_WILD_BATTLE_PLAYER_DATA, ack);
            Write("connection " + c.Id + ": wasteland stage " + req.uiBattleID + " -> " + ack.uiResult + (ack.uiPlayerID != 0 ? " against " + ack.szPlayerName : "") + " (vigor " + role.Vigor + ")");
        }

        // 3426 C2GFinishWildBattle (no answer): the stage challenged, won or lost.
        private void OnFinishWild(Connection c, BinaryReader br)
        {
            C2GFinishWildBattle req = new C2GFinishWildBattle();
            req.Read(br);
            Role role = c.Role;
            if (role == null || role.WildFighting == 0 || req.uiBattleID != role.WildFighting) return;
            role.WildFighting = 0;
            if (req.bSuccessed == 1)
            {
                role.WildDone = 1;
                Count(c, role, AchieveWildWon, 1);
            }
            Write("connection " + c.Id + ": wasteland stage " + req.uiBattleID + (req.bSuccessed == 1 ? " won" : " lost"));
        }

        // 3427 -> 3428 G2CAckOpenBattleBox: 200 with the chest of the stage won (its row's gold and
        // experience, the first of its drops), the role on the next stage; 201 before a win.
        private void OnOpenWildBox(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            G2CAckOpenBattleBox ack = new G2CAckOpenBattleBox();
            if (role.WildDone != 1)
                ack.uiResult = (ushort)EnumOpenBattleBox.EnumOpenBattleBox_NotFinishBattle;
            else
            {
                string[] row = Row("map", role.WildStage);
                List<uint[]> items = new List<uint[]>();
                List<uint[]> drops = Pairs(row[14]);
                if (drops.Count > 0) items.Add(new uint[] { drops[0][0], 1 });
                Award(c, role, Pairs(row[13]), items);
                foreach (uint[] i in Pairs(row[13])) if (i[0] == ExpItem) ack.uiExp = i[1];
                if (items.Count > 0)
                {
                    ack.sItemInfo.uiItemId = items[0][0];
                    ack.sItemInfo.uiItemType = (ushort)(items[0][0] / 10000000 == 3 ? EnumBoxItemType.BoxItemType_Equip : EnumBoxItemType.BoxItemType_Item);
                    SendItems(c, role.WildStage, items);
                }
                if (Row("map", role.WildStage + 1) != null) { role.WildStage++; role.WildDone = 0; }
                else role.WildDone = 2;
                ack.uiResult = (ushort)EnumOpenBattleBox.EnumOpenBattleBox_Success;
            }
            ack.uiWildBattleID = role.WildStage;
            ack.bIsFinishBattle = role.WildDone;
            c.Send((ushort)ProCG.GAME_ACK_OPEN_WILD_BATTLE_BOX, ack);
            Write("connection " + c.Id + ": wasteland chest -> " + ack.uiResult + ", stage " + role.WildStage + " (gold " + role.Gold + ", exp " + role.Exp + ")");
        }

        // 3429 -> 3430 G2CAckRestartBattle: 300 and the role back on the first stage, using one of
        // the day's restarts; 301 none left.
        private void OnRestartWild(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            WildDayOf(role);
            G2CAckRestartBattle ack = new G2CAckRestartBattle();
            if (role.WildRestarts == 0)
                ack.uiResult = (ushort)EnumRestartBattle.EnumRestartBattle_NotEnoughTimes;
            else
            {
                role.WildRestarts--;
                role.WildStage = WildFirstStage;
                role.WildDone = 0;
                role.WildFighting = 0;
                ack.uiResult = (ushort)EnumRestartBattle.EnumRestartBattle_Success;
            }
            ack.uiWildBattleID = role.WildStage;
            ack.bIsFinishBattle = role.WildDone;
            ack.uiRestartBattleTimes = (ushort)role.WildRestarts;
            c.Send((ushort)ProCG.GAME_ACK_RESTART_WILD_BATTLE, ack);
            Write("connection " + c.Id + ": wasteland restart -> " + ack.uiResult + " (" + role.WildRestarts + " left)");
        }
    }
}
