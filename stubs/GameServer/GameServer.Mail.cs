// Stand-in for the game's servers: each role's mail box. Mail is made by the game's events: a
// welcome mail with a gift (gold pouches, 42000001) when a new role first comes
// in, the binding reward once a phone is bound (GameServer.Friends.cs), a friend's vigor gift, a
// letter sent through 3266. Opening a mail (3263) marks it read and gives what it carries, once:
// a second claim is refused (2511 MailErr_ReqMailFail).
using System;
using System.Collections.Generic;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public readonly List<MailMsgInfo> Mails = new List<MailMsgInfo>();
        public bool WelcomeMailSent;
    }

    public partial class GameServer
    {
        // Gold pouch, a bag item that gives gold when used: two come with the welcome mail.
        public const uint WelcomeGiftItem = 42000001;
        public const uint MailKeepSeconds = 30 * 24 * 3600;
        private ulong m_nextMailId = 1;

        // Puts a mail into the role's box and, when its player is on, pushes it (3265).
        private MailMsgInfo SendMailTo(Role to, ushort type, string sender, string title, string body)
        {
            MailMsgInfo mail = new MailMsgInfo();
            mail.uiMailId = m_nextMailId++;
            mail.uiReceiverId = to.PlayerId;
            mail.uiMailType = type;
            mail.uiStatus = (ushort)MailStatus.MailStatus_Init;
            mail.szSenderName = sender ?? string.Empty;
            mail.szTitle = title ?? string.Empty;
            mail.szBody = body ?? string.Empty;
            mail.uiDeliverTime = Now;
            mail.uiExpireTime = Now + MailKeepSeconds;
            mail.uiExpireRemainTime = MailKeepSeconds;
            to.Mails.Add(mail);
            return mail;
        }

        private void PushMail(Role to, MailMsgInfo mail)
        {
            Connection c = OnlineConnection(to);
            if (c == null) return;
            G2CAddNewMail push = new G2CAddNewMail();
            push.sMail = mail;
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_NEW_MAIL, push);
        }

        // The connection that plays the role now, or null.
        private Connection OnlineConnection(Role role)
        {
            return m_connections.Find(x => x.Role == role);
        }

        private IEnumerable<Role> AllRoles()
        {
            foreach (Account a in m_accounts.Values)
                foreach (Role r in a.Roles) yield return r;
        }

        private Role FindRoleById(ulong playerId)
        {
            foreach (Role r in AllRoles()) if (r.PlayerId == playerId) return r;
            return null;
        }

        private static bool IsFriendMail(ushort type)
        {
            return type == (ushort)MailType.MailType_Friend || type == (ushort)MailType.MailType_GiveVigor || type == (ushort)MailType.MailType_AssistBattle;
        }

        // What a role gets on coming into the game: a new role's welcome mail, its friends, requests
        // and phone (GameServer.Friends.cs), then the unread count (3269) that makes the client ask
        // for its mail.
        private void EnterGameSocial(Connection c, Role role)
        {
            if (!role.WelcomeMailSent)
            {
                role.WelcomeMailSent = true;
                MailMsgInfo welcome = SendMailTo(role, (ushort)MailType.MailType_SysItem, ServerName, "Welcome", "A gift for your first steps.");
                welcome.bHasItems = 1;
                welcome.vecItem.Add(new MailItemInfo { uiItemId = WelcomeGiftItem, uiItemNum = 2 });
            }
            EnterGameFriends(c, role);
            G2CNotifyUnReadMail unread = new G2CNotifyUnReadMail();
            foreach (MailMsgInfo m in role.Mails)
            {
                if (m.uiStatus != (ushort)MailStatus.MailStatus_Init) continue;
                if (IsFriendMail(m.uiMailType)) unread.uiUnreadFriendMail++;
                else unread.uiUnreadSysMail++;
            }
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_HAS_UNREAD_MAIL, unread);
        }

        // 3261 -> 3262 G2CAckMailList: the role's box.
        private void OnMailList(Connection c, System.IO.BinaryReader br)
        {
            if (c.Role == null) return;
            G2CAckMailList ack = new G2CAckMailList();
            ack.uiResult = (ushort)EnumMailErr.MailErr_Success;
            ack.vecMailList.AddRange(c.Role.Mails);
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_MAIL_LIST, ack);
        }

        // 3263 C2GReqReadMail -> 3264 G2CAckReadMail: the mail is read and what it carries is given
        // (money, diamonds, vigor, items into the pack); a vigor or help gift is used up. 2512 for a
        // mail not in the box, 2511 for one already claimed.
        private void OnReadMail(Connection c, System.IO.BinaryReader br)
        {
            C2GReqReadMail req = new C2GReqReadMail();
            req.Read(br);
            if (c.Role == null) return;
            G2CAckReadMail ack = new G2CAckReadMail();
            ack.uiMailId = req.uiMailId;
            ack.uiResult = ReadMail(c, c.Role, req.uiMailId, ack.vecBoxItemInfo);
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_READ_MAIL_RESULT, ack);
            Write("connection " + c.Id + ": player " + c.Role.PlayerId + " opens mail " + req.uiMailId + " -> " + ack.uiResult);
        }

        private ushort ReadMail(Connection c, Role role, ulong mailId, BoxItemList given)
        {
            MailMsgInfo mail = role.Mails.Find(m => m.uiMailId == mailId);
            if (mail == null) return (ushort)EnumMailErr.MailErr_MailNotExist;
            if (mail.uiExpireTime <= Now)
            {
                role.Mails.Remove(mail);
                return (ushort)EnumMailErr.MailErr_MailExpire;
            }
            bool carries = mail.uiMoney > 0 || mail.uiDiamond > 0 || mail.uiVigor > 0 || mail.vecItem.Count > 0;
            // A read mail keeps what it carried, as claimed.
            if (mail.uiStatus != (ushort)MailStatus.MailStatus_Init) return (ushort)(carries ? EnumMailErr.MailErr_ReqMailFail : EnumMailErr.MailErr_Success);
            mail.uiStatus = (ushort)MailStatus.MailStatus_Read;
            if (mail.uiMoney > 0) SetAttr(c, role, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold += mail.uiMoney);
            if (mail.uiDiamond > 0) SetAttr(c, role, EnumUpdateAvatarType.UpdateAvatarType_Diamond, role.Diamond += mail.uiDiamond);
            if (mail.uiVigor > 0)
            {
                role.Vigor = (ushort)Math.Min(ushort.MaxValue - 1u, role.Vigor + mail.uiVigor);
                SetAttr(c, role, EnumUpdateAvatarType.UpdateAvatarType_CurVigor, role.Vigor);
            }
            if (mail.vecItem.Count > 0)
            {
                G2CNotifyAddItem added = new G2CNotifyAddItem();
                foreach (MailItemInfo item in mail.vecItem)
                {
                    added.sItemInfoVec.Add(AddToPack(role, item.uiItemId, item.uiItemNum));
                    given.Add(new stBoxItemInfo { uiItemId = item.uiItemId });
                }
                c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_ADD_ITEM, added);
            }
            if (mail.uiMailType == (ushort)MailType.MailType_GiveVigor || mail.uiMailType == (ushort)MailType.MailType_AssistBattle) role.Mails.Remove(mail);
            return (ushort)EnumMailErr.MailErr_Success;
        }

        // Adds to the slot that holds the item already, else to the first free slot of its bag
        // (equipment 31xxxxxx in the equipment bag, anything else in the material bag); the slot.
        private static PackItemInfo AddToPack(Role role, uint itemId, uint num)
        {
            ushort begin = (ushort)(itemId / 1000000 == 31 ? EnumItemBagRange.EnumItemBagRange_EquipBagBegin : EnumItemBagRange.EnumItemBagRange_MaterialBegin);
            PackItemInfo slot = role.Items.Find(i => i.uiItemId == itemId && i.uiIndex / 1000 == begin / 1000);
            if (slot == null)
            {
                ushort index = begin;
                while (role.Items.Exists(i => i.uiIndex == index)) index++;
                slot = new PackItemInfo { uiIndex = index, uiItemId = itemId };
                role.Items.Add(slot);
            }
            slot.uiItemNum += num;
            return slot;
        }

        // 3091 G2CUpdateAvatarInfo to the role's client, if on.
        private void SetAttr(Connection c, Role role, EnumUpdateAvatarType type, uint value)
        {
            if (c == null) c = OnlineConnection(role);
            if (c == null) return;
            G2CUpdateAvatarInfo msg = new G2CUpdateAvatarInfo();
            msg.uiType = (ushort)type;
            msg.uiValue = value;
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_UPDATE_AVATAR_INFO, msg);
        }

        // 3267 C2GReqReadAllMails -> 3268: every unread mail of the kind (friend or system) is read.
        private void OnReadAllMails(Connection c, System.IO.BinaryReader br)
        {
            C2GReqReadAllMails req = new C2GReqReadAllMails();
            req.Read(br);
            if (c.Role == null) return;
            bool friend = IsFriendMail(req.uiMailType);
            foreach (MailMsgInfo m in c.Role.Mails.FindAll(m => m.uiStatus == (ushort)MailStatus.MailStatus_Init && IsFriendMail(m.uiMailType) == friend))
                ReadMail(c, c.Role, m.uiMailId, new BoxItemList());
            G2CAckReadAllMails ack = new G2CAckReadAllMails();
            ack.uiResult = (ushort)EnumMailErr.MailErr_Success;
            ack.uiMailType = req.uiMailType;
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_READ_ALL_MAILS_RESULT, ack);
        }

        // 3266 C2GReqSendMail: a letter to a friend (receiver id, title, body; nothing attached),
        // put into the friend's box and pushed. No answer; a receiver who is no friend gets nothing.
        private void OnSendMail(Connection c, System.IO.BinaryReader br)
        {
            C2GReqSendMail req = new C2GReqSendMail();
            req.Read(br);
            Role to = FindRoleById(req.sMail.uiReceiverId);
            if (c.Role == null || to == null || !c.Role.Friends.Contains(to.PlayerId)) return;
            PushMail(to, SendMailTo(to, (ushort)MailType.MailType_Friend, c.Role.Name, req.sMail.szTitle, req.sMail.szBody));
            Write("connection " + c.Id + ": player " + c.Role.PlayerId + " mails player " + to.PlayerId);
        }
    }
}
