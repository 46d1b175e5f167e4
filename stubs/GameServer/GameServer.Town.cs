// Stand-in for the game's servers: the home town's other players and its chat. The players around a
// role (3092 -> 3064) are the other roles in the town on live connections, at the positions they
// reported (3066, 3068); city chat (3093) goes out as 3094 to every role in the town; a player's
// details (3095 -> 3096) come from the role the account plays, its attributes from the client's
// player table (player.unity3d: 4 hp, 6 attack, 7 defence, 8 hit, 9 dodge, 10 crit, 11 crit
// damage, 13 move speed; "base~growth" is base * growth^(level-1), as the battle reads it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Protocol;

namespace StandIn
{
    public partial class GameServer
    {
        // The chat input's limit (ChattingMediator.OnSubmit): longer texts are not passed on.
        private const int MaxChatBytes = 127;
        private Dictionary<uint, string[]> m_playerRows { get { return m_tables.Rows("player"); } }

        // The roles in the home town on a live connection, but the asking one's.
        private IEnumerable<Role> RolesInTown(Connection except)
        {
            foreach (Connection o in m_connections)
                if (o != except && o.Role != null && o.Role.InHome && o.Role != except.Role) yield return o.Role;
        }

        // 3092 -> 3064 AOIInfo: the other roles in the town; equipment as the piece number of its id
        // (HomeScene.SyncOtherPlayerPos builds 311J0W01 / 312J0C01 back from it).
        private void OnAroundPlayers(Connection c, BinaryReader br)
        {
            if (c.Role == null || !c.Role.InHome) return;
            AOIInfo ack = new AOIInfo();
            foreach (Role r in RolesInTown(c))
            {
                uint job = r.Job - 11000000;
                AOIBasic b = new AOIBasic();
                b.sAOIAvatarinfo.szPlayerName = r.Name ?? string.Empty;
                b.sAOIAvatarinfo.uiAccountID = r.AccountId;
                b.sAOIAvatarinfo.uiJob = (byte)job;
                b.sAOIAvatarinfo.uiLevel = (byte)Math.Min(255, (int)r.Level);
                b.sAOIAvatarinfo.uiWeaponID = (byte)((r.Weapon - 31100000 - job * 10000) / 100);
                b.sAOIAvatarinfo.uiClothesID = (byte)((r.Clothes - 31200000 - job * 10000) / 100);
                b.sCurPos.fPositionX = r.X;
                b.sCurPos.fPositionY = r.Y;
                b.sCurPos.fPositionZ = r.Z;
                ack.aoiInfoList.Add(b);
            }
            c.Send((ushort)ProCG.GAME_SEND_CLIENT_AOI_BROADCAST, ack);
        }

        // 3093 C2GReqPublicChat -> 3094 G2CSendPublicChat to every role in the town, the speaker's
        // own included; an empty text or one over the limit is dropped.
        private void OnPublicChat(Connection c, BinaryReader br)
        {
            C2GReqPublicChat req = new C2GReqPublicChat();
            req.Read(br);
            string text = req.szContent ?? string.Empty;
            int bytes = Encoding.UTF8.GetByteCount(text);
            if (c.Role == null || bytes == 0 || bytes > MaxChatBytes)
            {
                Write("connection " + c.Id + ": chat of " + bytes + " bytes dropped");
                return;
            }
            G2CSendPublicChat msg = new G2CSendPublicChat();
            msg.szPlayerName = c.Role.Name ?? string.Empty;
            msg.uiAccountID = c.Role.AccountId;
            msg.szContent = text;
            int n = 0;
            foreach (Connection o in m_connections)
                if (o.Role != null && o.Role.InHome) { o.Send((ushort)ProCG.GAME_SEND_CLIENT_PUBLIC_CHAT, msg); n++; }
            Write("connection " + c.Id + ": \"" + msg.szPlayerName + "\" says \"" + text + "\" to " + n + " role(s)");
        }

        // 3095 C2GReqOtherDetailInfo -> 3096 G2CSendOtherDetailInfo: the role the account plays, or
        // isOnline 0 when no connection plays it.
        private void OnOtherDetailInfo(Connection c, BinaryReader br)
        {
            C2GReqOtherDetailInfo req = new C2GReqOtherDetailInfo();
            req.Read(br);
            G2CSendOtherDetailInfo ack = new G2CSendOtherDetailInfo();
            Role r = null;
            foreach (Connection o in m_connections)
                if (o.Role != null && o.Role.AccountId == req.uiAccountID) r = o.Role;
            if (r != null)
            {
                ack.isOnline = 1;
                ack.uiLevel = r.Level;
                ack.uiJobId = r.Job;
                ack.uiWeaponId = r.Weapon;
                ack.uiClothesId = r.Clothes;
                ack.uiCurExp = r.Exp;
                ack.uiHp = Attr(r, 4);
                ack.uiAttack = Attr(r, 6);
                ack.uiDefense = Attr(r, 7);
                ack.uiHit = Attr(r, 8);
                ack.uiDodge = Attr(r, 9);
                ack.uiCrit = Attr(r, 10);
                ack.uiCritHurt = Attr(r, 11);
                ack.uiSpeed = Attr(r, 13);
            }
            c.Send((ushort)ProCG.GAME_SEND_OTHER_PLAYER_DETAIL_INFO, ack);
            Write("connection " + c.Id + ": details of account " + req.uiAccountID + " -> " + (r != null ? "\"" + r.Name + "\"" : "offline"));
        }

        private uint Attr(Role r, int col)
        {
            string[] row;
            if (!m_playerRows.TryGetValue(r.Job, out row) || col >= row.Length) return 0;
            string[] v = row[col].Split('~');
            double value, growth;
            if (!double.TryParse(v[0], out value)) return 0;
            if (v.Length > 1 && double.TryParse(v[1], out growth) && growth > 0) value *= Math.Pow(growth, Math.Max(0, r.Level - 1));
            return (uint)value;
        }
    }
}
