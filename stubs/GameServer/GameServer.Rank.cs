// Stand-in for the game's servers: the rankings of the server's roles (3372: power, level, soul,
// pet, partner), a ranked role's details (3421) and worship (3657), once a day: the day's worship
// is the EnumIsDo_Worship bit of the role's daily flags (uiUnionSign, 3091 type 41), which the
// client reads to turn its worship button off.
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint Fight;           // fight value (power), as the role's attributes (3018) last gave it
        public uint SoulId { get { return Soul != null ? Soul.Id : 0; } }
        public uint PetId { get { return Pet != null ? Pet.Id : 0; } }
        public uint PartnerId { get { return ServedPartner; } }
    }

    public partial class GameServer
    {
        public const int RankListSize = 50;    // RankMediator shows a rank up to 50

        // The board of a type (eRankType order: power, level, soul, pet, partner), best first; a
        // soul, pet or partner board lists only the roles that have one.
        private List<Role> RankBoard(uint type)
        {
            List<Role> board = new List<Role>();
            foreach (Role r in AllRoles())
                if (!string.IsNullOrEmpty(r.Name) && (type < 2 || (type == 2 ? r.SoulId : type == 3 ? r.PetId : r.PartnerId) != 0)) board.Add(r);
            Comparison<Role> byLevel = (a, b) => a.Level != b.Level ? b.Level.CompareTo(a.Level) : b.Exp != a.Exp ? b.Exp.CompareTo(a.Exp) : a.PlayerId.CompareTo(b.PlayerId);
            if (type == 0) board.Sort((a, b) => a.Fight != b.Fight ? b.Fight.CompareTo(a.Fight) : byLevel(a, b));
            else if (type == 4) board.Sort((a, b) => { int d = PartnerFight(b).CompareTo(PartnerFight(a)); return d != 0 ? d : byLevel(a, b); });
            else board.Sort(byLevel);
            return board;
        }

        // The served partner's power as the client rates it (PartnerManager.GetPartnerGS): the nine
        // "base~growth" attributes of its row (columns 11-19) at its level.
        private uint PartnerFight(Role r)
        {
            PartnerMsgInfo p = r.FindPartner(r.ServedPartner);
            string[] row = Row("partner", r.ServedPartner);
            uint fight = 0;
            for (int col = 11; p != null && row != null && col <= 19 && col < row.Length; col++)
            {
                string[] v = row[col].Split('~');
                float value, growth;
                if (v.Length > 1 && float.TryParse(v[0], out value) && float.TryParse(v[1], out growth))
                    fight += (uint)(value * (float)Math.Pow(growth, p.uiPartnerLv - 1));
            }
            return fight;
        }

        // 3372 C2GReqAllRankList (uiStart: the board) -> 3373: the first RankListSize of the board
        // and the asking role's place in it (0 when not on it).
        private void OnRankList(Connection c, BinaryReader br)
        {
            C2GReqAllRankList req = new C2GReqAllRankList();
            req.Read(br);
            if (c.Role == null) return;
            List<Role> board = RankBoard(req.uiStart);
            G2CAckAllRankList ack = new G2CAckAllRankList();
            ack.uiSelfRank = (uint)(board.IndexOf(c.Role) + 1);
            foreach (Role r in board.GetRange(0, Math.Min(RankListSize, board.Count)))
            {
                stRankBriefData d = new stRankBriefData();
                d.uiPlayerId = r.PlayerId;
                d.uiFightPower = r.Fight;
                d.uiLevel = r.Level;
                d.szName = r.Name;
                d.uiMountId = r.SoulId;
                d.uiPetId = r.PetId;
                d.uiPartnerId = r.PartnerId;
                d.uiPartnerFight = PartnerFight(r);
                // The piece of the worn clothes and weapon (31xJ0P01 -> P), as RankManager builds the ids back.
                d.uiClothesId = (byte)(r.Clothes / 100 % 100);
                d.uiWeaponId = (byte)(r.Weapon / 100 % 100);
                ack.sRankList.Add(d);
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_ALL_RANKLIST_RESULT, ack);
            Write("connection " + c.Id + ": rank board " + req.uiStart + " -> " + ack.sRankList.Count + " role(s), own place " + ack.uiSelfRank);
        }

        // 3421 C2GReqPlayerRankInfo -> 3422: the ranked role's experience and worn pieces (result 1
        // for a role not on this server).
        private void OnRankPlayerInfo(Connection c, BinaryReader br)
        {
            C2GReqPlayerRankInfo req = new C2GReqPlayerRankInfo();
            req.Read(br);
            Role r = FindRoleById(req.uiPlayerId);
            G2CAckPlayerRankInfo ack = new G2CAckPlayerRankInfo();
            ack.uiPlayerId = req.uiPlayerId;
            ack.uiResult = (byte)(r == null ? 1 : 0);
            if (r != null)
            {
                ack.uiExp = r.Exp;
                ack.uiClothesId = r.Clothes;
                ack.uiWeaponId = r.Weapon;
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_PALYER_RANK_INFO, ack);
        }

        // 3657 C2GReqWorship -> 3658 G2CErrorResult: 0 and the day's flag set (3091), 336 when the
        // role worshipped today already, 204 for no such role.
        private void OnWorship(Connection c, BinaryReader br)
        {
            C2GReqWorship req = new C2GReqWorship();
            req.Read(br);
            Role me = c.Role;
            if (me == null) return;
            G2CErrorResult ack = new G2CErrorResult();
            NewDay(me);
            if (FindRoleById(req.uiPid) == null) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_NotExitPlayer;
            else if ((me.UnionSign & (uint)EnumIsDo.EnumIsDo_Worship) != 0) ack.uiResult = (ushort)EnumErrorType.EnumErrorType_Worshiped;
            else
            {
                me.UnionSign |= (uint)EnumIsDo.EnumIsDo_Worship;
                SetAttr(c, me, EnumUpdateAvatarType.UpdateAvatarType_UnionSign, me.UnionSign);
            }
            c.Send((ushort)ProCG.GAME_ACK_WORSHIP_RESULT, ack);
            Write("connection " + c.Id + ": player " + me.PlayerId + " worships player " + req.uiPid + " -> " + ack.uiResult);
        }
    }
}
