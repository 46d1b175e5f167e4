// Stand-in for the game's servers: unions. A role makes a union (3603; 500 gold, a name no other
// union has, not in a union, not within the hour after leaving one), others apply (3612; three
// applications at most, withdrawn after 15 minutes) and an officer agrees (3622) or refuses
// (3620); the union holds its members and their duties, its funds and level (the union table: 0
// level, 1 funds to the next level, 2 the functions open, 3 members at most), its manifesto,
// auto-approve limits and techs (the skill-up table's job 7 rows: 2 next row, 8 union level needed
// "base~step", 9 cost "kind~amount" taken from the funds). Members donate (3634: gold or diamonds
// for contribution, ten a day), sign in (3646) and take wages (3648) once a day, and the daily
// magic tower and escort rewards (3650, 3652) of the floors or escorts the role has cleared (its
// highest, set by the battle). Every change goes out to the members on line (3605, 3610/3611,
// 3614/3615, 3618/3619, 3626, 3629, 3638, 3645), with a notice line in the union chat (3655 from
// account 0, "type|name|duty"), where members also speak (3654). The union's goods of the points
// shop are bought with contribution (3403).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public byte UnionId;             // 0: in no union
        public uint LeaveUnionTime;      // when the role last left a union
        public uint Contribution;        // contribution the role holds (earned by donations)
        public byte ContributionCount;   // donations today
        public uint TodayContribution;   // contribution earned today
        public uint UnionSign;           // today's union deeds: EnumIsDo bits (sign, wages, tower, escort, worship)
        public uint MagicTowerMax;       // the highest magic tower floor cleared, its scene id (set by the battle)
        public uint EscortMax;           // the highest escort cleared, its scene id (set by the battle)
        public uint UnionDay;            // the day the daily counts belong to
        public readonly Dictionary<uint, uint> Bought = new Dictionary<uint, uint>();   // shop row -> bought
    }

    public class UnionMember
    {
        public Role Role;
        public byte Duty;
        public uint Contribution;        // all the role has given to this union
    }

    public class Union
    {
        public byte Id;
        public string Name;
        public byte Level = 1;
        public uint Funds;
        public string Manifesto = string.Empty;
        public readonly UnionAutoData Auto = new UnionAutoData();
        public readonly List<UnionMember> Members = new List<UnionMember>();
        public readonly Dictionary<Role, uint> Applicants = new Dictionary<Role, uint>();   // role -> time applied
        public readonly Dictionary<uint, uint> Techs = new Dictionary<uint, uint>();       // first row -> row reached

        public UnionMember Find(ulong playerId)
        {
            return Members.Find(m => m.Role.PlayerId == playerId);
        }
    }

    public partial class GameServer
    {
        public const uint CreateUnionGold = 500;
        private const int MaxUnionApplications = 3;
        private const int MaxDonations = 10;
        private const uint LeaveWait = 3600;
        private const uint WithdrawWait = 900;
        private readonly List<Union> m_unions = new List<Union>();
        private Dictionary<uint, string[]> m_unionLevels { get { return m_tables.Rows("union"); } }
        private Dictionary<uint, string[]> m_techRows { get { return m_tables.Rows("skillup"); } }
        private Dictionary<uint, string[]> m_sceneRows { get { return m_tables.Rows("map"); } }
        private Dictionary<uint, string[]> m_shopRows { get { return m_tables.Rows("pubshop"); } }
        private byte m_nextUnionId = 1;

        private void RegisterUnion()
        {
            Handle(ProCG.CLIENT_REQUEST_GET_UNION_DATA, OnUnionData);
            Handle(ProCG.CLIENT_REQUEST_CTEATE_UNION, OnCreateUnion);
            Handle(ProCG.CLIENT_REQUEST_GET_UNION_LIST, OnUnionList);
            Handle(ProCG.CLIENT_REQUEST_GET_UNION_MEMBER_LIST, OnUnionMembers);
            Handle(ProCG.CLIENT_REQUEST_APPLY_UNION, OnApplyUnion);
            Handle(ProCG.CLIENT_REQUEST_CANCEL_APPLY_UNION, OnCancelApply);
            Handle(ProCG.CLIENT_REQUEST_REFUSE_APPLY_UNION, (c, br) => OnAnswerApply(c, br, false));
            Handle(ProCG.CLIENT_REQUEST_AGREE_APPLY_UNION, (c, br) => OnAnswerApply(c, br, true));
            Handle(ProCG.CLIENT_REQUEST_SET_AUTO_LIMIT, OnAutoLimit);
            Handle(ProCG.CLIENT_REQUEST_MODIFY_MANIFESTO, OnManifesto);
            Handle(ProCG.CLIENT_REQUEST_MODIFY_DUTY, OnDuty);
            Handle(ProCG.CLIENT_REQUEST_EXIT_UNION, OnQuitUnion);
            Handle(ProCG.CLIENT_REQUEST_UNION_DONOR, OnDonate);
            Handle(ProCG.CLIENT_REQUEST_UNION_KICK, OnKick);
            Handle(ProCG.CLIENT_REQUEST_GET_PLAYER_UNION_APPLY, OnPlayerApplyList);
            Handle(ProCG.CLIENT_REQUEST_GET_UNION_APPLY, OnUnionApplyList);
            Handle(ProCG.CLIENT_REQUEST_LEVELUP_TECH, OnTech);
            Handle(ProCG.CLIENT_REQUEST_UNION_SIGN, OnSign);
            Handle(ProCG.CLIENT_REQUEST_GET_UNION_WAGES, OnWages);
            Handle(ProCG.CLIENT_REQUEST_GET_MAGIC_TOWER_REWARD, (c, br) => OnDailyReward(c, EnumIsDo.EnumIsDo_MagicTower));
            Handle(ProCG.CLIENT_REQUEST_GET_ESCORT_REWARD, (c, br) => OnDailyReward(c, EnumIsDo.EnumIsDo_Escort));
            Handle(ProCG.CLIENT_REQUEST_UNION_CHAT, OnUnionChat);
        }

        private void Handle(ProCG id, Handler h) { m_handlers[(ushort)id] = h; }

        // A copy of the unions held, for inspection.
        public List<Union> GetUnions()
        {
            lock (m_lock) return new List<Union>(m_unions);
        }


        private uint LevelCol(byte level, int col)
        {
            string[] row;
            uint v;
            return m_unionLevels.TryGetValue(level, out row) && col < row.Length && uint.TryParse(row[col], out v) ? v : 0;
        }

        // The role's avatar fields of its union (3015).
        private static void UnionAvatar(Role role, G2CSendAvatarInfo info)
        {
            NewDay(role);
            info.uiUnionId = role.UnionId;
            info.uiLeaveUnionTime = role.LeaveUnionTime;
            info.uiContribution = role.Contribution;
            info.uiContributionCount = role.ContributionCount;
            info.uiTodayContribution = role.TodayContribution;
            info.uiUnionSign = role.UnionSign;
            info.uiMagicTowerMax = role.MagicTowerMax;
            UnionBattleDay(role);
            info.uiMagicTowerCount = (byte)role.MagicTowerCount;
            info.uiEscortMax = role.EscortMax;
        }

        private static void NewDay(Role role)
        {
            uint today = DayNumber;
            if (role.UnionDay == today) return;
            role.UnionDay = today;
            role.ContributionCount = 0;
            role.TodayContribution = 0;
            role.UnionSign = 0;
        }

        private Union UnionOf(Role role)
        {
            return role == null || role.UnionId == 0 ? null : m_unions.Find(u => u.Id == role.UnionId);
        }

        private IEnumerable<Connection> Online(Role role)
        {
            foreach (Connection o in m_connections)
                if (o.Role == role) yield return o;
        }

        private void SendTo(Role role, ProCG id, CBaseMsg msg)
        {
            foreach (Connection o in Online(role)) o.Send((ushort)id, msg);
        }

        private void SendToMembers(Union u, ProCG id, CBaseMsg msg)
        {
            foreach (UnionMember m in u.Members) SendTo(m.Role, id, msg);
        }

        private void Update(Role role, EnumUpdateAvatarType type, uint value)
        {
            foreach (Connection o in Online(role)) Update(o, type, value);
        }

        private static void Result(Connection c, ProCG id, EnumErrorType result)
        {
            G2CErrorResult r = new G2CErrorResult();
            r.uiResult = (ushort)result;
            c.Send((ushort)id, r);
        }

        private UnionData Data(Union u)
        {
            UnionData d = new UnionData();
            d.uiId = u.Id;
            d.uiLv = u.Level;
            d.uiMemberNum = (byte)u.Members.Count;
            d.sUnionAutoData = u.Auto;
            d.uiContribution = u.Funds;
            d.strName = u.Name;
            d.strManifesto = u.Manifesto;
            d.strChairmanName = Holder(u, EnumUnionDuty.EnumUnionDuty_Chairman);
            d.strViceChairmanName = Holder(u, EnumUnionDuty.EnumUnionDuty_ViceChairman);
            d.strRightLeadName = Holder(u, EnumUnionDuty.EnumUnionDuty_RightLead);
            d.strLeftLeadName = Holder(u, EnumUnionDuty.EnumUnionDuty_LeftLead);
            return d;
        }

        private static string Holder(Union u, EnumUnionDuty duty)
        {
            UnionMember m = u.Members.Find(x => x.Duty == (byte)duty);
            return m == null ? string.Empty : m.Role.Name;
        }

        private UnionMemberData MemberData(UnionMember m)
        {
            UnionMemberData d = new UnionMemberData();
            d.uiPlayerId = m.Role.PlayerId;
            d.uiJob = m.Role.Job;
            d.strName = m.Role.Name;
            d.uiDuty = m.Duty;
            d.uiLv = (byte)Math.Min(255, (int)m.Role.Level);
            d.uiFight = Attr(m.Role, 6);
            d.uiContribution = m.Contribution;
            return d;
        }

        private G2CNotifyUnionMemberDataChanged Members(Union u)
        {
            G2CNotifyUnionMemberDataChanged msg = new G2CNotifyUnionMemberDataChanged();
            foreach (UnionMember m in u.Members) msg.sUnionMemberDataVec.Add(MemberData(m));
            return msg;
        }

        private G2CNotifyUnionApplyChanged Applicants(Union u)
        {
            G2CNotifyUnionApplyChanged msg = new G2CNotifyUnionApplyChanged();
            foreach (Role r in u.Applicants.Keys)
                msg.sUnionApplyDataVec.Add(new UnionApplyData { uiPlayerId = r.PlayerId, uiJob = r.Job, strName = r.Name, uiLv = (byte)Math.Min(255, (int)r.Level), uiFight = Attr(r, 6) });
            return msg;
        }

        private G2CNotifyPlayerUnionApplyChanged Applications(Role role)
        {
            G2CNotifyPlayerUnionApplyChanged msg = new G2CNotifyPlayerUnionApplyChanged();
            foreach (Union u in m_unions)
            {
                uint time;
                if (u.Applicants.TryGetValue(role, out time)) msg.sPlayerUnionApplyDataVec.Add(new PlayerUnionApplyData { uiUid = u.Id, uiTime = time });
            }
            return msg;
        }

        private G2CNotifyTechChanged Techs(Union u)
        {
            G2CNotifyTechChanged msg = new G2CNotifyTechChanged();
            foreach (uint row in u.Techs.Values) msg.sPetPassiveSkillList.Add(new PetPassiveSkill { uiSkillId = row, uiSkillLv = TechCol(row, 6) });
            return msg;
        }

        // The whole union to every member: roster first (the hall reads the own member's entry).
        private void PushUnion(Union u)
        {
            SendToMembers(u, ProCG.GAME_NOTIFY_UNION_MEMBER_LIST, Members(u));
            SendToMembers(u, ProCG.GAME_NOTIFY_UNION_DATA_CHANGED, new G2CNotifyUnionDataChanged { sUnionData = Data(u) });
        }

        // A notice line in the union chat: "type|name|duty".
        private void Notice(Union u, EnumUnionNoticeType type, Role role, byte duty = 0)
        {
            G2CSendPublicChat msg = new G2CSendPublicChat();
            msg.szPlayerName = string.Empty;
            msg.szContent = (int)type + "|" + role.Name + "|" + duty;
            SendToMembers(u, ProCG.GAME_NOTIFY_UNION_CHAT, msg);
        }

        private static bool Officer(UnionMember m)
        {
            return m != null && m.Duty != (byte)EnumUnionDuty.EnumUnionDuty_Member && m.Duty != (byte)EnumUnionDuty.EnumUnionDuty_RightLead;
        }

        private static bool Leader(UnionMember m)
        {
            return m != null && (m.Duty == (byte)EnumUnionDuty.EnumUnionDuty_Chairman || m.Duty == (byte)EnumUnionDuty.EnumUnionDuty_ViceChairman);
        }

        // 3601 -> the roster (3610), the union (3605), its techs (3645), then 3602.
        private void OnUnionData(Connection c, BinaryReader br)
        {
            Union u = UnionOf(c.Role);
            if (u != null)
            {
                c.Send((ushort)ProCG.GAME_NOTIFY_UNION_MEMBER_LIST, Members(u));
                c.Send((ushort)ProCG.GAME_NOTIFY_UNION_DATA_CHANGED, new G2CNotifyUnionDataChanged { sUnionData = Data(u) });
                c.Send((ushort)ProCG.GAME_NOTIFY_TECH_CHANGED, Techs(u));
            }
            Result(c, ProCG.GAME_ACK_GET_UNION_DATA_RESULT, u != null ? EnumErrorType.EnumErrorType_Success : EnumErrorType.EnumErrorType_NotAtUnion);
        }

        // 3603 C2GCreateUnion -> 3604: the role leads a new union of that name, for 1000 gold.
        private void OnCreateUnion(Connection c, BinaryReader br)
        {
            C2GCreateUnion req = new C2GCreateUnion();
            req.Read(br);
            Role role = c.Role;
            string name = (req.strName ?? string.Empty).Trim();
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (role == null) return;
            if (role.UnionId != 0) result = EnumErrorType.EnumErrorType_AtUnion;
            else if (Now - role.LeaveUnionTime < LeaveWait) result = EnumErrorType.EnumErrorType_ApplyTimeWait;
            else if (name.Length == 0 || Encoding.UTF8.GetByteCount(name) > 21) result = EnumErrorType.EnumErrorType_StringBad;
            else if (m_unions.Exists(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase))) result = EnumErrorType.EnumErrorType_NameRepeat;
            else if (role.Gold < CreateUnionGold) result = EnumErrorType.EnumErrorType_GoldNotEnough;
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                Union u = new Union { Id = m_nextUnionId++, Name = name };
                m_unions.Add(u);
                role.Gold -= CreateUnionGold;
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold);
                Join(u, role, EnumUnionDuty.EnumUnionDuty_Chairman);
            }
            Result(c, ProCG.GAME_ACK_CTEATE_UNION_RESULT, result);
            Write("connection " + c.Id + ": create union \"" + name + "\" -> " + result);
        }

        // The role becomes a member: its applications end, the union's members hear of it.
        private void Join(Union u, Role role, EnumUnionDuty duty)
        {
            foreach (Union other in m_unions)
            {
                if (!other.Applicants.Remove(role)) continue;
                SendTo(role, ProCG.GAME_NOTIFY_DEL_PLAYER_UNION_APPLY, new G2CNotifyDelPlayerApplyUnion { uiUnionId = other.Id });
                G2CNotifyDelApplyUnion del = new G2CNotifyDelApplyUnion();
                del.sPlayerIdVec.Add(role.PlayerId);
                SendToMembers(other, ProCG.GAME_NOTIFY_DEL_UNION_APPLY, del);
            }
            UnionMember m = new UnionMember { Role = role, Duty = (byte)duty };
            u.Members.Add(m);
            role.UnionId = u.Id;
            G2CNotifyUnionMemberDataChanged added = new G2CNotifyUnionMemberDataChanged();
            added.sUnionMemberDataVec.Add(MemberData(m));
            SendToMembers(u, ProCG.GAME_NOTIFY_UNION_MEMBER_CHANGED, added);
            PushUnion(u);
            Update(role, EnumUpdateAvatarType.UpdateAvatarType_AtUnion, u.Id);
            Notice(u, EnumUnionNoticeType.EnumUnionNoticeType_Enter, role);
        }

        // 3606 -> 3607 every union.
        private void OnUnionList(Connection c, BinaryReader br)
        {
            G2CGetUnionListResult ack = new G2CGetUnionListResult();
            foreach (Union u in m_unions) ack.sUnionDataVec.Add(Data(u));
            c.Send((ushort)ProCG.GAME_ACK_GET_UNION_LIST_RESULT, ack);
        }

        // 3608 -> the roster (3610), then 3609.
        private void OnUnionMembers(Connection c, BinaryReader br)
        {
            Union u = UnionOf(c.Role);
            if (u != null) c.Send((ushort)ProCG.GAME_NOTIFY_UNION_MEMBER_LIST, Members(u));
            Result(c, ProCG.GAME_ACK_GET_UNION_MEMBER_LIST_RESULT, u != null ? EnumErrorType.EnumErrorType_Success : EnumErrorType.EnumErrorType_NotAtUnion);
        }

        // 3612 C2GApplyUnion -> 3613: an application the officers see (3614), or at once a member
        // where the union approves by itself and the role meets its limits.
        private void OnApplyUnion(Connection c, BinaryReader br)
        {
            C2GApplyUnion req = new C2GApplyUnion();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            Union u = m_unions.Find(x => x.Id == req.uiUnionId);
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (role.UnionId != 0) result = EnumErrorType.EnumErrorType_AtUnion;
            else if (u == null) result = EnumErrorType.EnumErrorType_NotExitUnion;
            else if (Now - role.LeaveUnionTime < LeaveWait) result = EnumErrorType.EnumErrorType_ApplyTimeWait;
            else if (u.Members.Count >= Math.Max(1u, LevelCol(u.Level, 3))) result = EnumErrorType.EnumErrorType_UnionMemberLimit;
            else if (!u.Applicants.ContainsKey(role) && Applications(role).sPlayerUnionApplyDataVec.Count >= MaxUnionApplications) result = EnumErrorType.EnumErrorType_PlayerUnionApplyLimit;
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                if (u.Auto.uiAutoAgree == 1 && role.Level >= u.Auto.uiLimitLv && Attr(role, 6) >= u.Auto.uiLimitFight && u.Auto.uiLimitVip == 0)
                {
                    Join(u, role, EnumUnionDuty.EnumUnionDuty_Member);
                }
                else
                {
                    u.Applicants[role] = Now;
                    c.Send((ushort)ProCG.GAME_NOTIFY_PLAYER_UNION_APPLY_CHANGED, Applications(role));
                    SendToMembers(u, ProCG.GAME_NOTIFY_UNION_APPLY_CHANGED, Applicants(u));
                }
            }
            Result(c, ProCG.GAME_ACK_APPLY_UNION_RESULT, result);
            Write("connection " + c.Id + ": \"" + role.Name + "\" applies to union " + req.uiUnionId + " -> " + result);
        }

        // 3616 -> 3617: the role's application withdrawn (3619 to it, 3618 to the union), 15 minutes
        // after it was made at the earliest.
        private void OnCancelApply(Connection c, BinaryReader br)
        {
            C2GApplyUnion req = new C2GApplyUnion();
            req.Read(br);
            Union u = m_unions.Find(x => x.Id == req.uiUnionId);
            uint time = 0;
            bool had = c.Role != null && u != null && u.Applicants.TryGetValue(c.Role, out time);
            bool early = had && Now - time < WithdrawWait;
            if (had && !early)
            {
                u.Applicants.Remove(c.Role);
                c.Send((ushort)ProCG.GAME_NOTIFY_DEL_PLAYER_UNION_APPLY, new G2CNotifyDelPlayerApplyUnion { uiUnionId = u.Id });
                G2CNotifyDelApplyUnion del = new G2CNotifyDelApplyUnion();
                del.sPlayerIdVec.Add(c.Role.PlayerId);
                SendToMembers(u, ProCG.GAME_NOTIFY_DEL_UNION_APPLY, del);
            }
            EnumErrorType result = !had ? EnumErrorType.EnumErrorType_NoApplyUnion : early ? EnumErrorType.EnumErrorType_ApplyTimeWait : EnumErrorType.EnumErrorType_Success;
            Result(c, ProCG.GAME_ACK_CANCEL_APPLY_UNION_RESULT, result);
            Write("connection " + c.Id + ": withdraw from union " + req.uiUnionId + " -> " + result);
        }

        // 3622 / 3620 C2GUnionPlayerBat -> 3623 / 3621: an officer takes in or turns away applicants.
        private void OnAnswerApply(Connection c, BinaryReader br, bool agree)
        {
            C2GUnionPlayerBat req = new C2GUnionPlayerBat();
            req.Read(br);
            Union u = UnionOf(c.Role);
            ProCG ack = agree ? ProCG.GAME_ACK_AGREE_APPLY_UNION_RESULT : ProCG.GAME_ACK_REFUSE_APPLY_UNION_RESULT;
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (u == null) result = EnumErrorType.EnumErrorType_NotAtUnion;
            else if (!Officer(u.Find(c.Role.PlayerId))) result = EnumErrorType.EnumErrorType_DutyLimit;
            else
            {
                foreach (ulong id in req.sPlayerIdVec)
                {
                    Role r = null;
                    foreach (Role a in u.Applicants.Keys) if (a.PlayerId == id) r = a;
                    if (r == null) continue;
                    if (agree && u.Members.Count >= Math.Max(1u, LevelCol(u.Level, 3)))
                    {
                        result = EnumErrorType.EnumErrorType_UnionMemberLimit;
                        break;
                    }
                    if (agree)
                    {
                        Join(u, r, EnumUnionDuty.EnumUnionDuty_Member);
                        continue;
                    }
                    u.Applicants.Remove(r);
                    SendTo(r, ProCG.GAME_NOTIFY_DEL_PLAYER_UNION_APPLY, new G2CNotifyDelPlayerApplyUnion { uiUnionId = u.Id });
                    G2CNotifyDelApplyUnion del = new G2CNotifyDelApplyUnion();
                    del.sPlayerIdVec.Add(id);
                    SendToMembers(u, ProCG.GAME_NOTIFY_DEL_UNION_APPLY, del);
                }
            }
            Result(c, ack, result);
            Write("connection " + c.Id + ": " + (agree ? "agree" : "refuse") + " " + req.sPlayerIdVec.Count + " applicant(s) -> " + result);
        }

        // 3624 C2GSetAutoLimit -> 3625, the limits to the members (3626).
        private void OnAutoLimit(Connection c, BinaryReader br)
        {
            C2GSetAutoLimit req = new C2GSetAutoLimit();
            req.Read(br);
            Union u = UnionOf(c.Role);
            EnumErrorType result = u == null ? EnumErrorType.EnumErrorType_NotAtUnion
                : !Officer(u.Find(c.Role.PlayerId)) ? EnumErrorType.EnumErrorType_DutyLimit : EnumErrorType.EnumErrorType_Success;
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                u.Auto.uiAutoAgree = req.sUnionAutoData.uiAutoAgree;
                u.Auto.uiLimitLv = req.sUnionAutoData.uiLimitLv;
                u.Auto.uiLimitVip = req.sUnionAutoData.uiLimitVip;
                u.Auto.uiLimitFight = req.sUnionAutoData.uiLimitFight;
                SendToMembers(u, ProCG.GAME_NOTIFY_AUTO_DATA, u.Auto);
            }
            Result(c, ProCG.GAME_ACK_SET_AUTO_LIMIT_RESULT, result);
        }

        // 3627 (the text in a C2GCreateUnion) -> 3628; the leaders only; the members hear it (3629).
        private void OnManifesto(Connection c, BinaryReader br)
        {
            C2GCreateUnion req = new C2GCreateUnion();
            req.Read(br);
            Union u = UnionOf(c.Role);
            string text = req.strName ?? string.Empty;
            EnumErrorType result = u == null ? EnumErrorType.EnumErrorType_NotAtUnion
                : !Leader(u.Find(c.Role.PlayerId)) ? EnumErrorType.EnumErrorType_DutyLimit
                : text.Trim().Length == 0 ? EnumErrorType.EnumErrorType_StringBad : EnumErrorType.EnumErrorType_Success;
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                u.Manifesto = text;
                SendToMembers(u, ProCG.GAME_NOTIFY_MANIFESTO_CHANGED, new G2CNotifyManifestoChanged { strManifesto = text });
            }
            Result(c, ProCG.GAME_ACK_MODIFY_MANIFESTO_RESULT, result);
        }

        // 3630 C2GModifyDuty -> 3631: the chairman names the vice chairman, the two of them the
        // leads and plain members; whoever held that office becomes a plain member.
        private void OnDuty(Connection c, BinaryReader br)
        {
            C2GModifyDuty req = new C2GModifyDuty();
            req.Read(br);
            Union u = UnionOf(c.Role);
            UnionMember me = u == null ? null : u.Find(c.Role.PlayerId);
            UnionMember target = u == null ? null : u.Find(req.uiPid);
            bool vice = req.uiDuty == (byte)EnumUnionDuty.EnumUnionDuty_ViceChairman;
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (u == null || target == null) result = EnumErrorType.EnumErrorType_NotAtUnion;
            else if (!Leader(me) || (vice && me.Duty != (byte)EnumUnionDuty.EnumUnionDuty_Chairman) || target.Duty >= me.Duty
                     || req.uiDuty >= me.Duty || !Enum.IsDefined(typeof(EnumUnionDuty), (int)req.uiDuty)) result = EnumErrorType.EnumErrorType_DutyLimit;
            else if (target.Duty == req.uiDuty) result = EnumErrorType.EnumErrorType_AlreadyDuty;
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                if (req.uiDuty != (byte)EnumUnionDuty.EnumUnionDuty_Member)
                    foreach (UnionMember m in u.Members)
                        if (m.Duty == req.uiDuty) m.Duty = (byte)EnumUnionDuty.EnumUnionDuty_Member;
                target.Duty = req.uiDuty;
                PushUnion(u);
                if (req.uiDuty == (byte)EnumUnionDuty.EnumUnionDuty_Member) Notice(u, EnumUnionNoticeType.EnumUnionNoticeType_Recall, target.Role);
                else Notice(u, EnumUnionNoticeType.EnumUnionNoticeType_Appointed, target.Role, req.uiDuty);
            }
            Result(c, ProCG.GAME_ACK_MODIFY_DUTY_RESULT, result);
            Write("connection " + c.Id + ": duty " + req.uiDuty + " for player " + req.uiPid + " -> " + result);
        }

        // 3632 -> 3633: the role leaves (its leave time starts the hour's wait); a chairman's office
        // goes to the highest member left, and the last member's leaving ends the union.
        private void OnQuitUnion(Connection c, BinaryReader br)
        {
            Union u = UnionOf(c.Role);
            if (u != null) Leave(u, u.Find(c.Role.PlayerId), EnumUnionNoticeType.EnumUnionNoticeType_Exit);
            Result(c, ProCG.GAME_ACK_EXIT_UNION_RESULT, u != null ? EnumErrorType.EnumErrorType_Success : EnumErrorType.EnumErrorType_NotAtUnion);
            Write("connection " + c.Id + ": leave union -> " + (u != null ? "left " + u.Name : "in no union"));
        }

        private void Leave(Union u, UnionMember m, EnumUnionNoticeType how)
        {
            Notice(u, how, m.Role);
            u.Members.Remove(m);
            m.Role.UnionId = 0;
            m.Role.LeaveUnionTime = Now;
            Update(m.Role, EnumUpdateAvatarType.UpdateAvatarType_LeaveUnionTime, m.Role.LeaveUnionTime);
            Update(m.Role, EnumUpdateAvatarType.UpdateAvatarType_AtUnion, 0);
            SendTo(m.Role, ProCG.GAME_NOTIFY_DEl_MEMBER, new G2CNotifyDelMember { uiPlayerId = m.Role.PlayerId });
            if (u.Members.Count == 0)
            {
                m_unions.Remove(u);
                return;
            }
            if (m.Duty == (byte)EnumUnionDuty.EnumUnionDuty_Chairman)
            {
                UnionMember next = u.Members[0];
                foreach (UnionMember x in u.Members) if (x.Duty > next.Duty) next = x;
                next.Duty = (byte)EnumUnionDuty.EnumUnionDuty_Chairman;
                Notice(u, EnumUnionNoticeType.EnumUnionNoticeType_Successor, next.Role);
            }
            SendToMembers(u, ProCG.GAME_NOTIFY_DEl_MEMBER, new G2CNotifyDelMember { uiPlayerId = m.Role.PlayerId });
            PushUnion(u);
        }

        // 3636 C2GUnionKick -> 3637: an officer puts out a member of a lower duty.
        private void OnKick(Connection c, BinaryReader br)
        {
            C2GUnionKick req = new C2GUnionKick();
            req.Read(br);
            Union u = UnionOf(c.Role);
            UnionMember me = u == null ? null : u.Find(c.Role.PlayerId);
            UnionMember target = u == null ? null : u.Find(req.uiPlayerId);
            EnumErrorType result = u == null || target == null ? EnumErrorType.EnumErrorType_NotAtUnion
                : me.Duty == (byte)EnumUnionDuty.EnumUnionDuty_Member || target.Duty >= me.Duty ? EnumErrorType.EnumErrorType_DutyLimit
                : EnumErrorType.EnumErrorType_Success;
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                Leave(u, target, EnumUnionNoticeType.EnumUnionNoticeType_Kick);
                target.Role.LeaveUnionTime = 0;
                Update(target.Role, EnumUpdateAvatarType.UpdateAvatarType_LeaveUnionTime, 0);
            }
            Result(c, ProCG.GAME_ACK_UNION_KICK_RESULT, result);
            Write("connection " + c.Id + ": put out player " + req.uiPlayerId + " -> " + result);
        }

        // 3634 C2GUnionDonor -> 3635: 1 gives 100 gold for 10 contribution, 2 gives 10 diamonds for
        // 100; ten a day. The union's funds grow by as much and fill its levels.
        private void OnDonate(Connection c, BinaryReader br)
        {
            C2GUnionDonor req = new C2GUnionDonor();
            req.Read(br);
            Role role = c.Role;
            Union u = UnionOf(role);
            bool gold = req.uiType == 1;
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (u == null) result = EnumErrorType.EnumErrorType_NotAtUnion;
            else
            {
                NewDay(role);
                if (role.ContributionCount >= MaxDonations) result = EnumErrorType.EnumErrorType_GoldDonorLimit;
                else if (gold ? role.Gold < 100 : role.Diamond < 10) result = gold ? EnumErrorType.EnumErrorType_GoldNotEnough : EnumErrorType.EnumErrorType_DiamondNotEnough;
            }
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                uint gain = gold ? 10u : 100u;
                if (gold) role.Gold -= 100; else role.Diamond -= 10;
                role.ContributionCount++;
                role.Contribution += gain;
                role.TodayContribution += gain;
                u.Find(role.PlayerId).Contribution += gain;
                u.Funds += gain;
                uint need;
                while ((need = LevelCol(u.Level, 1)) > 0 && u.Funds >= need && m_unionLevels.ContainsKey((uint)u.Level + 1))
                {
                    u.Funds -= need;
                    u.Level++;
                }
                if (gold) Update(role, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold);
                else Update(role, EnumUpdateAvatarType.UpdateAvatarType_Diamond, role.Diamond);
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_ContributionCount, role.ContributionCount);
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_Contribution, role.Contribution);
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_TodayContribution, role.TodayContribution);
                PushUnion(u);
            }
            Result(c, ProCG.GAME_ACK_UNION_DONOR_RESULT, result);
            Write("connection " + c.Id + ": donate " + (gold ? "gold" : "diamonds") + " -> " + result + (u != null ? ", union funds " + u.Funds + " level " + u.Level : ""));
        }

        // 3639 -> the role's applications (3615), then 3640.
        private void OnPlayerApplyList(Connection c, BinaryReader br)
        {
            if (c.Role == null) return;
            c.Send((ushort)ProCG.GAME_NOTIFY_PLAYER_UNION_APPLY_CHANGED, Applications(c.Role));
            Result(c, ProCG.GAME_ACK_GET_PLAYER_UNION_APPLY_RESULT, EnumErrorType.EnumErrorType_Success);
        }

        // 3641 -> the union's applicants (3614), then 3642.
        private void OnUnionApplyList(Connection c, BinaryReader br)
        {
            Union u = UnionOf(c.Role);
            if (u != null) c.Send((ushort)ProCG.GAME_NOTIFY_UNION_APPLY_CHANGED, Applicants(u));
            Result(c, ProCG.GAME_ACK_GET_UNION_APPLY_RESULT, u != null ? EnumErrorType.EnumErrorType_Success : EnumErrorType.EnumErrorType_NotAtUnion);
        }

        private uint TechCol(uint row, int col)
        {
            string[] cols;
            if (!m_techRows.TryGetValue(row, out cols) || col >= cols.Length) return 0;
            string[] v = cols[col].Split('~', '$');
            uint a;
            return uint.TryParse(v[0], out a) ? a : 0;
        }

        private uint TechCost(uint row)
        {
            string[] cols;
            if (!m_techRows.TryGetValue(row, out cols) || cols.Length <= 9) return 0;
            string[] v = cols[9].Split('$')[0].Split('~');
            uint a;
            return v.Length > 1 && uint.TryParse(v[1], out a) ? a : 0;
        }

        // 3643 C2GLevelupTech -> 3644: the leaders raise a tech one row, paid from the union's
        // funds; the tech's first row is learnt first. The techs go to the members (3645).
        private void OnTech(Connection c, BinaryReader br)
        {
            C2GLevelupTech req = new C2GLevelupTech();
            req.Read(br);
            Union u = UnionOf(c.Role);
            uint first = req.uiSkillId / 100 * 100;
            uint had = 0;
            bool learnt = u != null && u.Techs.TryGetValue(first, out had);
            uint row = learnt ? had : first;
            uint next = learnt ? TechCol(row, 2) : row;
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (u == null) result = EnumErrorType.EnumErrorType_NotAtUnion;
            else if (!Leader(u.Find(c.Role.PlayerId))) result = EnumErrorType.EnumErrorType_DutyLimit;
            else if (!m_techRows.ContainsKey(req.uiSkillId) || TechCol(first, 3) != 7 || req.uiSkillId != row) result = EnumErrorType.EnumErrorType_SkillNotExist;
            else if (next == 0) result = EnumErrorType.EnumErrorType_SkillMax;
            else if (LevelCol(u.Level, 2) < (uint)EnumUnionFunc.EnumUnionFunc_Tech || u.Level < TechCol(next, 8)) result = EnumErrorType.EnumErrorType_UnionLvLimit;
            else if (u.Funds < TechCost(row)) result = EnumErrorType.EnumErrorType_ItemNotEnough;
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                u.Funds -= TechCost(row);
                u.Techs[first] = next;
                SendToMembers(u, ProCG.GAME_NOTIFY_TECH_CHANGED, Techs(u));
                PushUnion(u);
            }
            Result(c, ProCG.GAME_ACK_LEVELUP_TECH_RESULT, result);
            Write("connection " + c.Id + ": tech " + req.uiSkillId + " -> " + result + (u != null ? ", funds " + u.Funds : ""));
        }

        // 3646 -> 3647: once a day, 10 contribution to the role and the union.
        private void OnSign(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            Union u = UnionOf(role);
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (u == null) result = EnumErrorType.EnumErrorType_NotAtUnion;
            else
            {
                NewDay(role);
                if ((role.UnionSign & (uint)EnumIsDo.EnumIsDo_Sign) != 0) result = EnumErrorType.EnumErrorType_Signed;
            }
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                role.UnionSign |= (uint)EnumIsDo.EnumIsDo_Sign;
                role.Contribution += 10;
                u.Find(role.PlayerId).Contribution += 10;
                u.Funds += 10;
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_UnionSign, role.UnionSign);
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_Contribution, role.Contribution);
                PushUnion(u);
            }
            Result(c, ProCG.GAME_ACK_UNION_SIGN_RESULT, result);
            Write("connection " + c.Id + ": union sign-in -> " + result);
        }

        // 3648 -> 3649: once a day, 100 gold a union level, where the union's level opens wages.
        private void OnWages(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            Union u = UnionOf(role);
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (u == null) result = EnumErrorType.EnumErrorType_NotAtUnion;
            else
            {
                NewDay(role);
                if ((role.UnionSign & (uint)EnumIsDo.EnumIsDo_Wages) != 0) result = EnumErrorType.EnumErrorType_Wagesed;
                else if (LevelCol(u.Level, 2) < (uint)EnumUnionFunc.EnumUnionFunc_Wages) result = EnumErrorType.EnumErrorType_UnionLvLimit;
            }
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                role.UnionSign |= (uint)EnumIsDo.EnumIsDo_Wages;
                role.Gold += 100u * u.Level;
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold);
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_UnionSign, role.UnionSign);
            }
            Result(c, ProCG.GAME_ACK_GET_UNION_WAGES_RESULT, result);
            Write("connection " + c.Id + ": union wages -> " + result);
        }

        // 3650 / 3652 -> 3651 / 3653: once a day, the daily rewards (map table column 22, "item~count"
        // groups, taken as gold) of the magic tower floors (16xxxxxx) or escorts (12xxxxxx) up to
        // the highest the role has cleared; refused before any was cleared.
        private void OnDailyReward(Connection c, EnumIsDo what)
        {
            Role role = c.Role;
            Union u = UnionOf(role);
            bool tower = what == EnumIsDo.EnumIsDo_MagicTower;
            ProCG ack = tower ? ProCG.GAME_ACK_GET_MAGIC_TOWER_REWARD_RESULT : ProCG.GAME_ACK_GET_ESCORT_REWARD_RESULT;
            uint max = role == null ? 0 : tower ? role.MagicTowerMax : role.EscortMax;
            uint kind = tower ? (uint)UNIONEVENT.UNIONEVENT_MAGICTOWER : (uint)UNIONEVENT.UNIONEVENT_APERATE;
            uint gold = 0;
            foreach (KeyValuePair<uint, string[]> row in m_sceneRows)
            {
                if (row.Key / 1000000 != kind || row.Key > max || row.Value.Length <= 22) continue;
                foreach (string award in row.Value[22].Split('$'))
                {
                    string[] v = award.Split('~');
                    uint n;
                    if (v.Length > 1 && uint.TryParse(v[1], out n)) gold += n;
                }
            }
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (u == null) result = EnumErrorType.EnumErrorType_NotAtUnion;
            else
            {
                NewDay(role);
                if (gold == 0) result = tower ? EnumErrorType.EnumErrorType_NotPassMagicTower : EnumErrorType.EnumErrorType_NotPassEscort;
                else if ((role.UnionSign & (uint)what) != 0) result = tower ? EnumErrorType.EnumErrorType_MagicTowered : EnumErrorType.EnumErrorType_Escorted;
            }
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                role.UnionSign |= (uint)what;
                role.Gold += gold;
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold);
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_UnionSign, role.UnionSign);
            }
            Result(c, ack, result);
            Write("connection " + c.Id + ": " + (tower ? "magic tower" : "escort") + " reward -> " + result + ", " + gold + " gold");
        }

        // 3654 (a C2GReqPublicChat) -> 3655 to every member of the speaker's union.
        private void OnUnionChat(Connection c, BinaryReader br)
        {
            C2GReqPublicChat req = new C2GReqPublicChat();
            req.Read(br);
            Union u = UnionOf(c.Role);
            string text = req.szContent ?? string.Empty;
            int bytes = Encoding.UTF8.GetByteCount(text);
            if (u == null || bytes == 0 || bytes > MaxChatBytes) return;
            G2CSendPublicChat msg = new G2CSendPublicChat();
            msg.szPlayerName = c.Role.Name ?? string.Empty;
            msg.uiAccountID = c.Role.AccountId;
            msg.szContent = text;
            SendToMembers(u, ProCG.GAME_NOTIFY_UNION_CHAT, msg);
            Write("connection " + c.Id + ": \"" + msg.szPlayerName + "\" says \"" + text + "\" to union " + u.Name);
        }

        // 3403 C2GBuyMercenaryShop of a union row -> 3404: goods of the points shop (pubshop: 1 type, 2 item, 4
        // count, 5 "currency~price", 6 buys at most) for their points; the union's goods (types
        // 201-299) for contribution, the only points this server holds of a role. The goods go to
        // the material bag (3045).
        private void OnUnionExchange(Connection c, Role role, C2GBuyMercenaryShop req)
        {
            string[] row;
            uint type = 0, item = 0, count = 0, price = 0, most = 0, had;
            if (m_shopRows.TryGetValue(req.uiId, out row) && row.Length > 6)
            {
                uint.TryParse(row[1], out type);
                uint.TryParse(row[2], out item);
                uint.TryParse(row[4], out count);
                string[] p = row[5].Split('~');
                if (p.Length > 1) uint.TryParse(p[1], out price);
                uint.TryParse(row[6], out most);
            }
            role.Bought.TryGetValue(req.uiId, out had);
            uint num = Math.Max(1u, req.uiItemNum);
            EnumErrorType result = EnumErrorType.EnumErrorType_Success;
            if (item == 0) result = EnumErrorType.EnumErrorType_ShopDataError;
            else if (type > 200 && type < 300 && role.UnionId == 0) result = EnumErrorType.EnumErrorType_NotAtUnion;
            else if (most != 0 && had + num > most) result = EnumErrorType.EnumErrorType_MercenaryTimesLimit;
            else if (!(type > 200 && type < 300) || role.Contribution < price * num) result = EnumErrorType.EnumErrorType_ItemNotEnough;
            if (result == EnumErrorType.EnumErrorType_Success)
            {
                role.Contribution -= price * num;
                role.Bought[req.uiId] = had + num;
                PackItemInfo slot = role.Items.Find(x => x.uiItemId == item && x.uiIndex >= 2000 && x.uiIndex < 3000);
                if (slot == null)
                {
                    ushort index = 2000;
                    while (role.Items.Exists(x => x.uiIndex == index)) index++;
                    slot = new PackItemInfo { uiIndex = index, uiItemId = item };
                    role.Items.Add(slot);
                }
                slot.uiItemNum += count * num;
                G2CNotifyAddItem add = new G2CNotifyAddItem();
                add.sItemInfoVec.Add(slot);
                c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_ADD_ITEM, add);
                Update(role, EnumUpdateAvatarType.UpdateAvatarType_Contribution, role.Contribution);
            }
            Result(c, ProCG.GAME_ACK_BUY_MERCENARY_ITEM, result);
            Write("connection " + c.Id + ": exchange " + num + " of shop row " + req.uiId + " -> " + result);
        }
    }
}
