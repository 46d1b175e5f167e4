// Stand-in for the game's servers: friends between the server's roles. A request (3444) waits on
// the other role's side (pushed 3446, sent again on entering the game, 3459) until it agrees (3447:
// both get the new friend, 3449) or refuses (3450). Friends can be deleted (3454, the other side
// told by 3456) and given vigor once a day (3457, or 3111 by phone number): the gift arrives as a
// mail. Phone binding: a code is made and written to the server's log, where a phone would get it
// by SMS (3281); confirming it (3283) binds the phone (3024) and mails the binding reward. The
// contacts a bound phone uploads (3285) put their owners first among the suggested players.
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public readonly List<ulong> Friends = new List<ulong>();
        public readonly List<ulong> Applicants = new List<ulong>();    // roles whose request waits here
        public readonly List<ulong> VigorGivenTo = new List<ulong>();  // friends given vigor on VigorDay
        public uint VigorDay;
        public ulong Phone;                                            // bound phone number, 0 if none
        public string PendingPhone;
        public uint AuthCode;
        public readonly List<ulong> Contacts = new List<ulong>();      // numbers of the uploaded contacts
    }

    public partial class GameServer
    {
        public const int MaxFriends = 100;       // FriendWindowMediator shows "n/100"
        public const int FriendsPerPage = 10;
        public const int RecommendCount = 5;
        public const int MaxSearchName = 12;     // the longest name NickNameMediator takes
        public const uint BindPhoneDiamonds = 500;  // the reward FriendWindowMediator's binding form shows
        // Vigor a friend's gift carries.
        public uint FriendVigorGift { get; set; } = 2;
        private readonly Random m_codes = new Random();

        private static uint DayNumber { get { return (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalDays; } }

        private static FriendInfoBrief Brief(Role r, Role of)
        {
            FriendInfoBrief b = new FriendInfoBrief();
            b.uiPlayerId = r.PlayerId;
            b.strName = r.Name ?? string.Empty;
            b.uiFight = r.Fight;
            b.uiJob = r.Job;
            b.uiLv = r.Level;
            b.uiGive = (byte)(of != null && of.VigorDay == DayNumber && of.VigorGivenTo.Contains(r.PlayerId) ? 1 : 0);
            return b;
        }

        private void PushFriends(Role to, List<Role> friends)
        {
            Connection c = OnlineConnection(to);
            if (c == null) return;
            G2CNotifyNewFriend msg = new G2CNotifyNewFriend();
            foreach (Role f in friends) msg.vecFriendInfo.Add(Brief(f, to));
            c.Send((ushort)ProCG.GAME_NOTIFY_NEW_FRIEND, msg);
        }

        private List<Role> Roles(List<ulong> ids)
        {
            List<Role> list = new List<Role>();
            foreach (ulong id in ids) { Role r = FindRoleById(id); if (r != null) list.Add(r); }
            return list;
        }

        // On entering the game: the bound phone (3024), the friends (3449), the waiting requests (3459).
        private void EnterGameFriends(Connection c, Role role)
        {
            c.Send((ushort)ProCG.GAME_ACK_PHONE_NUM, new G2CAckPhoneNum { uiPhoneNum = role.Phone });
            PushFriends(role, Roles(role.Friends));
            G2CNotifyApplyFriends applies = new G2CNotifyApplyFriends();
            foreach (Role r in Roles(role.Applicants)) applies.vecFriendInfo.Add(Brief(r, null));
            c.Send((ushort)ProCG.GAME_NOTIFY_APPLY_FRIENDS, applies);
        }

        // 3109 C2GReqFriendInfo -> 3110: a page of the friends, FriendsPerPage a page.
        private void OnFriendInfo(Connection c, BinaryReader br)
        {
            C2GReqFriendInfo req = new C2GReqFriendInfo();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            List<Role> friends = Roles(role.Friends);
            G2CAckQueryFriendInfo ack = new G2CAckQueryFriendInfo();
            ack.uiTotal = (ushort)Math.Max(1, (friends.Count + FriendsPerPage - 1) / FriendsPerPage);
            ack.uiCurrent = (ushort)Math.Min(req.uiPageNum, ack.uiTotal - 1);
            ack.uiPhoneNum = role.Phone;
            foreach (Role f in friends.GetRange(ack.uiCurrent * FriendsPerPage, Math.Min(FriendsPerPage, friends.Count - ack.uiCurrent * FriendsPerPage)))
            {
                FriendInfo info = new FriendInfo();
                info.uiPhoneNum = f.Phone;
                info.uiPlayerID = f.PlayerId;
                info.uiFightValue = f.Fight;
                info.scPlayerName = f.Name ?? string.Empty;
                info.uiLevel = f.Level;
                info.todayGiveVigor = Brief(f, role).uiGive;
                ack.sAvatarList.Add(info);
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_QUERY_FRIEND_INFO_RESULT, ack);
        }

        // 3444 C2GReqApplyFriend -> 3445 (0, or 204 no such player, 208 oneself, 206 already
        // friends, 207 one's friends full, 205 the other's full, 209 asked already); the other
        // role gets the request (3446).
        private void OnApplyFriend(Connection c, BinaryReader br)
        {
            C2GReqApplyFriend req = new C2GReqApplyFriend();
            req.Read(br);
            Role me = c.Role;
            if (me == null) return;
            Role to = FindRoleById(req.uiPlayerId);
            EnumErrorType result = to == null ? EnumErrorType.EnumErrorType_NotExitPlayer
                : to == me ? EnumErrorType.EnumErrorType_FriendSelf
                : me.Friends.Contains(to.PlayerId) ? EnumErrorType.EnumErrorType_AlreadyFriend
                : me.Friends.Count >= MaxFriends ? EnumErrorType.EnumErrorType_OtherFullFriend
                : to.Friends.Count >= MaxFriends ? EnumErrorType.EnumErrorType_FullFriend
                : to.Applicants.Contains(me.PlayerId) ? EnumErrorType.EnumErrorType_ApplyRepeat
                : 0;
            if (result == 0)
            {
                to.Applicants.Add(me.PlayerId);
                Connection other = OnlineConnection(to);
                if (other != null) other.Send((ushort)ProCG.GAME_NOTIFY_APPLY_FRIEND, new G2CNotifyApplyFriend { stFriendInfo = Brief(me, null) });
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_APPLY_FRIEND_RESULT, new G2CAckApplyFriend { uiResult = (uint)result });
            Write("connection " + c.Id + ": player " + me.PlayerId + " asks player " + req.uiPlayerId + " to be friends -> " + (uint)result);
        }

        // 3447 C2GReqAgreeAddFriend -> 3448, one result a request (0, or 210 no such request, 206,
        // 207, 205); both sides get the new friend (3449).
        private void OnAgreeFriend(Connection c, BinaryReader br)
        {
            C2GReqAgreeAddFriend req = new C2GReqAgreeAddFriend();
            req.Read(br);
            Role me = c.Role;
            if (me == null) return;
            G2CAckAgreeAddFriend ack = new G2CAckAgreeAddFriend();
            List<Role> added = new List<Role>();
            foreach (Int64Type id in req.vecPlayerId)
            {
                Role from = FindRoleById(id.uiValue);
                EnumErrorType result = from == null || !me.Applicants.Contains(id.uiValue) ? EnumErrorType.EnumErrorType_ApplyExpired
                    : me.Friends.Contains(from.PlayerId) ? EnumErrorType.EnumErrorType_AlreadyFriend
                    : me.Friends.Count >= MaxFriends ? EnumErrorType.EnumErrorType_OtherFullFriend
                    : from.Friends.Count >= MaxFriends ? EnumErrorType.EnumErrorType_FullFriend
                    : 0;
                me.Applicants.Remove(id.uiValue);
                if (result == 0)
                {
                    me.Friends.Add(from.PlayerId);
                    from.Friends.Add(me.PlayerId);
                    from.Applicants.Remove(me.PlayerId);
                    added.Add(from);
                    PushFriends(from, new List<Role> { me });
                }
                ack.vecResult.Add(new IntType { uiIntValue = (uint)result });
                Write("connection " + c.Id + ": player " + me.PlayerId + " agrees to player " + id.uiValue + " -> " + (uint)result);
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_AGREE_ADD_FRIEND_RESULT, ack);
            if (added.Count > 0) PushFriends(me, added);
        }

        // 3450 C2GReqRefuseFriend -> 3451 0: the requests are dropped.
        private void OnRefuseFriend(Connection c, BinaryReader br)
        {
            C2GReqRefuseFriend req = new C2GReqRefuseFriend();
            req.Read(br);
            if (c.Role == null) return;
            foreach (Int64Type id in req.vecPlayerId) c.Role.Applicants.Remove(id.uiValue);
            c.Send((ushort)ProCG.GAME_ACK_REFUSE_FRIEND, new G2CAckRefuseFriend());
            Write("connection " + c.Id + ": player " + c.Role.PlayerId + " refuses " + req.vecPlayerId.Count + " request(s)");
        }

        // 3452 -> 3453: up to RecommendCount roles that are neither oneself nor friends, the owners
        // of one's uploaded contacts first.
        private void OnRecommendFriends(Connection c, BinaryReader br)
        {
            Role me = c.Role;
            if (me == null) return;
            List<Role> others = new List<Role>();
            foreach (Role r in AllRoles())
                if (r != me && !string.IsNullOrEmpty(r.Name) && !me.Friends.Contains(r.PlayerId)) others.Add(r);
            others.Sort((a, b) => (me.Contacts.Contains(b.Phone) && b.Phone != 0).CompareTo(me.Contacts.Contains(a.Phone) && a.Phone != 0));
            G2CAckRecommendFriend ack = new G2CAckRecommendFriend();
            foreach (Role r in others.GetRange(0, Math.Min(RecommendCount, others.Count))) ack.vecFriendInfo.Add(Brief(r, null));
            c.Send((ushort)ProCG.GAME_ACK_RECOMMEND_FRIEND, ack);
        }

        // 3460 C2GReqSearchFriend -> 3461: the other roles whose name holds the text (213 for an
        // empty text, 214 for one longer than a name).
        private void OnSearchFriend(Connection c, BinaryReader br)
        {
            C2GReqSearchFriend req = new C2GReqSearchFriend();
            req.Read(br);
            if (c.Role == null) return;
            string text = (req.strName ?? string.Empty).Trim();
            G2CAckSearchFriend ack = new G2CAckSearchFriend();
            if (text.Length == 0) ack.uiResult = (uint)EnumErrorType.EnumErrorType_SearchNullString;
            else if (text.Length > MaxSearchName) ack.uiResult = (uint)EnumErrorType.EnumErrorType_SearchTooLong;
            else
                foreach (Role r in AllRoles())
                    if (r != c.Role && r.Name != null && r.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) ack.vecFriendInfo.Add(Brief(r, c.Role));
            c.Send((ushort)ProCG.GAME_ACK_SEARCH_FRIEND, ack);
            Write("connection " + c.Id + ": search \"" + text + "\" -> " + ack.uiResult + ", " + ack.vecFriendInfo.Count + " found");
        }

        // 3454 C2GReqDeleteFriend -> 3455 (0, or 211 when none of them is a friend); each deleted
        // friend is told (3456).
        private void OnDeleteFriend(Connection c, BinaryReader br)
        {
            C2GReqDeleteFriend req = new C2GReqDeleteFriend();
            req.Read(br);
            Role me = c.Role;
            if (me == null) return;
            int deleted = 0;
            foreach (Int64Type id in req.vecPlayerId)
            {
                if (!me.Friends.Remove(id.uiValue)) continue;
                deleted++;
                Role other = FindRoleById(id.uiValue);
                if (other == null) continue;
                other.Friends.Remove(me.PlayerId);
                Connection oc = OnlineConnection(other);
                if (oc == null) continue;
                G2CNotifyDeleteFriend told = new G2CNotifyDeleteFriend();
                told.vecPlayerId.Add(new Int64Type { uiValue = me.PlayerId });
                oc.Send((ushort)ProCG.GAME_NOTIFY_DELETE_FRIEND, told);
            }
            uint result = deleted > 0 ? 0 : (uint)EnumErrorType.EnumErrorType_NotFriend;
            c.Send((ushort)ProCG.GAME_ACK_DELETE_FRIEND, new G2CAckDeleteFriend { uiResult = result });
            Write("connection " + c.Id + ": player " + me.PlayerId + " deletes " + deleted + " friend(s) -> " + result);
        }

        // Gives a friend vigor, one gift a friend a day, arriving as a vigor mail; false (given: the
        // gift was made today) when refused.
        private bool GiveVigor(Role me, Role to, out bool given)
        {
            if (me.VigorDay != DayNumber) { me.VigorDay = DayNumber; me.VigorGivenTo.Clear(); }
            given = to != null && me.VigorGivenTo.Contains(to.PlayerId);
            if (to == null || !me.Friends.Contains(to.PlayerId) || given) return false;
            me.VigorGivenTo.Add(to.PlayerId);
            MailMsgInfo mail = SendMailTo(to, (ushort)MailType.MailType_GiveVigor, me.Name, string.Empty, string.Empty);
            mail.uiVigor = FriendVigorGift;
            PushMail(to, mail);
            return true;
        }

        // 3457 C2GReqGiveVigor -> 3458 (0, 211 not a friend, 212 given today).
        private void OnGiveVigor(Connection c, BinaryReader br)
        {
            C2GReqGiveVigor req = new C2GReqGiveVigor();
            req.Read(br);
            if (c.Role == null) return;
            bool given;
            uint result = GiveVigor(c.Role, FindRoleById(req.uiPlayerId), out given) ? 0
                : (uint)(given ? EnumErrorType.EnumErrorType_VigorGived : EnumErrorType.EnumErrorType_NotFriend);
            c.Send((ushort)ProCG.GAME_ACK_GIVE_VIGOR, new G2CAckGiveVigor { uiResult = result });
            Write("connection " + c.Id + ": player " + c.Role.PlayerId + " gives vigor to player " + req.uiPlayerId + " -> " + result);
        }

        // 3111 C2GGiveFriendVigor (the friend by phone number) -> 3112 (300, 302 not a friend,
        // 303 given today, 304 oneself).
        private void OnGiveFriendVigorByPhone(Connection c, BinaryReader br)
        {
            C2GGiveFriendVigor req = new C2GGiveFriendVigor();
            req.Read(br);
            if (c.Role == null) return;
            Role to = null;
            foreach (Role r in AllRoles()) if (req.uiFriendPhone != 0 && r.Phone == req.uiFriendPhone) to = r;
            bool given;
            EnumGiveVigorResult result = to == c.Role ? EnumGiveVigorResult.EnumGiveVigorResult_IsSelf
                : GiveVigor(c.Role, to, out given) ? EnumGiveVigorResult.EnumGiveVigorResult_Success
                : given ? EnumGiveVigorResult.EnumGiveVigorResult_InCDTime : EnumGiveVigorResult.EnumGiveVigorResult_NotFriend;
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_GIVE_FRIEND_VIGOR_RESULT, new G2CGiveFriendVigorResult { uiResult = (ushort)result });
        }

        // 3281 C2GReqAuthCode -> 3282: a new six-digit code for the phone, "sent by SMS" (written to
        // the log): 1, or 2 when a phone is bound already.
        private void OnAuthCode(Connection c, BinaryReader br)
        {
            C2GReqAuthCode req = new C2GReqAuthCode();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            EnumAuthCode result = EnumAuthCode.EnumAuthCode_ReBind;
            if (role.Phone == 0)
            {
                role.PendingPhone = (req.szPhone ?? string.Empty).Trim();
                role.AuthCode = (uint)m_codes.Next(100000, 1000000);
                result = EnumAuthCode.EnumAuthCode_Success;
                Write("SMS to " + role.PendingPhone + ": your code is " + role.AuthCode);
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_AUTH_CODE_RESULT, new G2CAuthCodeResult { uiResult = (ushort)result });
        }

        // 3283 C2GConfirmAuthCode -> 3024 (the bound phone) and 3284 0; 1 a wrong code, 2 no code
        // asked for, 3 bound already. Binding mails its reward.
        private void OnConfirmAuthCode(Connection c, BinaryReader br)
        {
            C2GConfirmAuthCode req = new C2GConfirmAuthCode();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            ulong phone;
            EnumConfirmAuthCode result = role.Phone != 0 ? EnumConfirmAuthCode.EnumConfirmAuthCode_AlreadyBind
                : role.AuthCode == 0 || !ulong.TryParse(role.PendingPhone, out phone) ? EnumConfirmAuthCode.EnumConfirmAuthCode_Timeout
                : req.uiAuthCode != role.AuthCode ? EnumConfirmAuthCode.EnumConfirmAuthCode_Error
                : EnumConfirmAuthCode.EnumConfirmAuthCode_Success;
            if (result == EnumConfirmAuthCode.EnumConfirmAuthCode_Success)
            {
                role.Phone = ulong.Parse(role.PendingPhone);
                role.AuthCode = 0;
                c.Send((ushort)ProCG.GAME_ACK_PHONE_NUM, new G2CAckPhoneNum { uiPhoneNum = role.Phone });
                MailMsgInfo reward = SendMailTo(role, (ushort)MailType.MailType_BindPhone, ServerName, "Phone bound", string.Empty);
                reward.uiDiamond = BindPhoneDiamonds;
                PushMail(role, reward);
            }
            c.Send((ushort)ProCG.GAME_ACK_CONFIRM_AUTH_CODE, new G2CConfirmAuthCodeResult { uiResult = (ushort)result });
            Write("connection " + c.Id + ": player " + role.PlayerId + " confirms code " + req.uiAuthCode + " -> " + result);
        }

        // 3285 C2GUploadingAdrlst -> 3286 (0, 1 no phone bound, 2 an empty list): the contacts' numbers.
        private void OnUploadContacts(Connection c, BinaryReader br)
        {
            C2GUploadingAdrlst req = new C2GUploadingAdrlst();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            EnumUploading result = role.Phone == 0 ? EnumUploading.EnumUploading_NotBind
                : req.infoList.Count == 0 ? EnumUploading.EnumUploading_Empty : EnumUploading.EnumUploading_Success;
            if (result == EnumUploading.EnumUploading_Success)
                foreach (AddressBookInfo a in req.infoList) if (!role.Contacts.Contains(a.uiPhoneNumber)) role.Contacts.Add(a.uiPhoneNumber);
            c.Send((ushort)ProCG.GAME_ACK_UPLOADING_ADDRESS_LIST, new G2CUploadingAdrlstResult { uiResult = (ushort)result });
            Write("connection " + c.Id + ": player " + role.PlayerId + " uploads " + req.infoList.Count + " contact(s) -> " + result);
        }
    }
}
