// Stand-in for the game's servers: the world bosses. A boss of the client's boss table (1 name, 2
// health, 3 tier "s" or "ss", 4 class, 5 the energy a fight costs) is found by a role (FindBoss:
// the server's input line "boss INDEX NAME"): the finder is told (3351) and has it, and so do the
// roles it invites (3357 -> 3358); a role entering the game is told (3351) of each live boss it
// has; each role's list is 3359 -> 3360. A fight (3352 -> 3353) costs
// an "s" boss's energy or one challenge ticket of an "ss" boss; its finish (3354 -> 3355) takes the
// damage the role reports from the boss's health, adds it to the role's damage, gives the class's
// gold, and offers the role's friends who lack the boss as helpers (3356) first; the fight that
// kills the boss is told so (2704, its damage rank), every role that has it hears it die (3362),
// and each role that hurt it is mailed its rank's award (PayBossAwards).
// The damage rank (3363 -> 3364) is the roles' damage, highest first. A boss lives 90 minutes; the
// client counts its last 30 as escaped, and so does the server.
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint BossVigor = 10;   // the world boss energy (the client's uiSBossVigor)
        public uint BossFight;        // the boss of the fight entered and not yet finished
    }

    public class WorldBoss
    {
        public uint Guid;
        public uint Index;            // the boss table row
        public string Finder;
        public int Hp;
        public DateTime Ends;
        public readonly List<ulong> Holders = new List<ulong>();                       // roles that have it
        public readonly Dictionary<ulong, uint> Damage = new Dictionary<ulong, uint>();   // per role
    }

    public partial class GameServer
    {
        const uint ChallengeTicket = 41900109, BossEnergy = 41900110;
        const int BossLife = 5400, BossEscape = 1800;

        private readonly List<WorldBoss> m_bosses = new List<WorldBoss>();
        private uint m_nextBossGuid = 1;

        private void RegisterBossHandlers()
        {
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_QUERY_BOSS_INFO] = OnBossList;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_FIGHT_BOSS] = OnFightBoss;
            m_handlers[(ushort)ProCG.CLIENT_NOTIFY_GAME_FINISH_BOSS_FIGHT] = OnFinishBossFight;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_INVITE_PLAYER_FIGHT_BOSS] = OnInviteBossHelpers;
            m_handlers[(ushort)ProCG.CLIENT_REQ_GAME_BOSS_DAMAGE_RANK] = OnBossDamageRank;
        }

        // A boss of that table row found by the named role; null when there is no such row or role.
        public WorldBoss FindBoss(uint index, string finderName)
        {
            lock (m_lock)
            {
                string[] row = m_tables.Row("boss", index);
                Role finder = null;
                foreach (Role r in AllRoles()) if (r.Name == finderName) finder = r;
                if (row == null || finder == null) return null;
                WorldBoss boss = new WorldBoss { Guid = m_nextBossGuid++, Index = index, Finder = finder.Name, Hp = (int)Tables.U(row, 2), Ends = DateTime.UtcNow.AddSeconds(BossLife) };
                boss.Holders.Add(finder.PlayerId);
                m_bosses.Add(boss);
                Connection c = ConnectionOf(finder);
                if (c != null)
                {
                    Update(c, EnumUpdateAvatarType.UpdateAvatarType_BossVigor, finder.BossVigor);
                    G2CNotifyFindBoss push = new G2CNotifyFindBoss();
                    push.bBattle = (byte)(finder.BattleInstance != 0 ? 1 : 0);
                    push.sBossInfo = Info(boss);
                    c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_APPEAR_BOSS, push);
                }
                Write("boss " + boss.Guid + " (" + row[1] + ", " + boss.Hp + " hp) found by " + finder.Name);
                return boss;
            }
        }

        // The live bosses (health left, not escaped).
        public List<WorldBoss> GetBosses()
        {
            lock (m_lock) return m_bosses.FindAll(b => b.Hp > 0 && Left(b) > BossEscape);
        }

        private static int Left(WorldBoss b) { return Math.Max(0, (int)(b.Ends - DateTime.UtcNow).TotalSeconds); }

        private BossInfo Info(WorldBoss b)
        {
            return new BossInfo { uiBossGuid = b.Guid, szFindPlayerName = b.Finder, uiBossIndex = b.Index, uiBossRemainTime = (uint)Left(b),
                uiBossRemainHp = b.Hp, uiVigor = (ushort)Tables.U(m_tables.Row("boss", b.Index), 5) };
        }

        // 3351 for each live boss the role has, as when it was found.
        private void SendBosses(Connection c, Role role)
        {
            foreach (WorldBoss b in GetBosses()) if (b.Holders.Contains(role.PlayerId)) c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_APPEAR_BOSS, new G2CNotifyFindBoss { sBossInfo = Info(b) });
        }

        // 3359 -> the energy, then 3360 the live bosses the role has.
        private void OnBossList(Connection c, BinaryReader br)
        {
            Role role = c.Role;
            if (role == null) return;
            Update(c, EnumUpdateAvatarType.UpdateAvatarType_BossVigor, role.BossVigor);
            G2CSendBossInfo ack = new G2CSendBossInfo();
            foreach (WorldBoss b in GetBosses()) if (b.Holders.Contains(role.PlayerId)) ack.aBossList.Add(Info(b));
            c.Send((ushort)ProCG.GAME_SEND_CLIEND_BOSS_INFO, ack);
        }

        // 3352 C2GReqFightBoss -> 3353: 2701 no such boss (or escaped), 2706 killed, 2703 not the
        // role's, 2702 too little energy (or no ticket); 2700 takes the cost and opens the fight.
        private void OnFightBoss(Connection c, BinaryReader br)
        {
            C2GReqFightBoss req = new C2GReqFightBoss();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            WorldBoss boss = m_bosses.Find(b => b.Guid == req.uiBossGuid);
            string[] row = boss == null ? null : m_tables.Row("boss", boss.Index);
            bool ss = row != null && row[3].Trim() != "s";
            uint cost = Tables.U(row, 5);
            List<PackItemInfo> changed = new List<PackItemInfo>();
            BossErr result;
            if (boss == null || row == null || (boss.Hp > 0 && Left(boss) <= BossEscape)) result = BossErr.BossErr_BossNotExist;
            else if (boss.Hp <= 0) result = BossErr.BossErr_AlreadyKilled;
            else if (!boss.Holders.Contains(role.PlayerId)) result = BossErr.BossErr_PlayerNotHasTheBoss;
            else if (ss ? !role.Take(ChallengeTicket, 1, changed) : role.BossVigor < cost) result = BossErr.BossErr_VigorNotEnough;
            else
            {
                result = BossErr.BossErr_Success;
                if (ss) SendChanges(c, role, role.Gold, role.Diamond, role.Exp, changed);
                else role.BossVigor -= cost;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_BossVigor, role.BossVigor);
                role.BossFight = boss.Guid;
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_FIGHT_BOSS_RESULT, new C2GAckFightBossResult { uiResult = (ushort)result });
            Write("connection " + c.Id + ": fight boss " + req.uiBossGuid + " -> " + (int)result + " (boss energy " + role.BossVigor + ")");
        }

        // 3354 C2GNotifyFinishBossFight -> (3356 helpers) 3355: the damage of the fight entered.
        private void OnFinishBossFight(Connection c, BinaryReader br)
        {
            C2GNotifyFinishBossFight req = new C2GNotifyFinishBossFight();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            WorldBoss boss = m_bosses.Find(b => b.Guid == req.uiBossGuid);
            G2CAckFinishBossFight ack = new G2CAckFinishBossFight();
            ack.uiResult = (ushort)BossErr.BossErr_BossNotExist;
            if (boss != null && role.BossFight == boss.Guid && boss.Hp > 0)
            {
                role.BossFight = 0;
                uint damage = Math.Min(req.uiFightDamage, (uint)boss.Hp);
                uint before;
                boss.Damage.TryGetValue(role.PlayerId, out before);
                boss.Damage[role.PlayerId] = before + damage;
                boss.Hp -= (int)damage;
                ack.uiGold = Tables.U(m_tables.Row("boss", boss.Index), 4) * 20;
                role.Gold += ack.uiGold;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_GoldCoin, role.Gold);
                ack.uiDamage = boss.Damage[role.PlayerId];
                ack.uiResult = (ushort)BossErr.BossErr_Success;
                if (boss.Hp <= 0)
                {
                    ack.uiResult = (ushort)BossErr.BossErr_KillBoss;
                    ack.uiRank = (ushort)(Ranked(boss).FindIndex(p => p.Key == role.PlayerId) + 1);
                    foreach (ulong id in boss.Holders)
                    {
                        Role r = FindRoleById(id);
                        Connection h = r == null ? null : ConnectionOf(r);
                        if (h != null) h.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_BOSS_DIE, new G2CNotifyBossDie { uiBossGuid = boss.Guid });
                    }
                    PayBossAwards(boss);
                }
                else
                {
                    G2CPullPlayerFightBoss helpers = new G2CPullPlayerFightBoss();
                    foreach (ulong id in role.Friends)
                    {
                        Role f = FindRoleById(id);
                        if (f != null && !boss.Holders.Contains(id))
                            helpers.vecProperPlayer.Add(new PlayerBriefInfo { uiPlayerId = f.PlayerId, szPlayerName = f.Name, uiLevel = f.Level, uiFightPoints = f.Fight, bFriend = 1 });
                    }
                    c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_PULL_PLAYER_FIGHT_BOSS, helpers);
                }
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_FINISH_BOSS_FIGHT, ack);
            Write("connection " + c.Id + ": boss " + req.uiBossGuid + " fight done, damage " + req.uiFightDamage + " -> " + ack.uiResult
                + (boss != null ? " (boss hp " + boss.Hp + ")" : ""));
        }

        private static List<KeyValuePair<ulong, uint>> Ranked(WorldBoss boss)
        {
            List<KeyValuePair<ulong, uint>> list = new List<KeyValuePair<ulong, uint>>(boss.Damage);
            list.Sort((a, b) => b.Value.CompareTo(a.Value));
            return list;
        }

        // A dead boss's rank awards, mailed (MailType_BossAward) to each role that hurt it as
        // WorldBossCheckMediator lists them: the award row whose rank section holds the role's rank
        // (the one past the rows: "Others") gives gold of the boss's class times 20 for an "s" boss
        // or 30 for an "ss" one, times 5 down by 0.5 for rows 1-5, 2.8 down by 0.2 for rows 6-10, 1
        // for the others, and the row's S or SS world boss award (column 8 or 9).
        private void PayBossAwards(WorldBoss boss)
        {
            string[] row = m_tables.Row("boss", boss.Index);
            bool ss = row[3].Trim() != "s";
            List<KeyValuePair<ulong, uint>> ranked = Ranked(boss);
            for (int rank = 1; rank <= ranked.Count; rank++)
            {
                Role r = FindRoleById(ranked[rank - 1].Key);
                if (r == null) continue;
                string[] award = ArenaAward((uint)rank);
                int n = (int)Tables.U(award, 0);
                double times = award == null ? 1 : n < 6 ? 5 - (n - 1) * 0.5 : 2 + (10 - n) * 0.2;
                uint gold = (uint)Math.Round(Tables.U(row, 4) * (ss ? 30 : 20) * times);
                MailMsgInfo mail = SendMailTo(r, (ushort)MailType.MailType_BossAward, ServerName, row[1].Trim(), "Damage rank " + rank + ": " + gold + " gold.");
                mail.uiMoney = gold;
                foreach (uint[] g in Tables.Groups(award, ss ? 9 : 8))
                    if (g.Length > 1) { mail.bHasItems = 1; mail.vecItem.Add(new MailItemInfo { uiItemId = g[0], uiItemNum = g[1] }); }
                PushMail(r, mail);
                Write("boss " + boss.Guid + ": " + r.Name + " ranks " + rank + ", mailed " + gold + " gold and " + mail.vecItem.Count + " item(s)");
            }
        }

        // 3357: the invited roles get the boss (3358 to those online).
        private void OnInviteBossHelpers(Connection c, BinaryReader br)
        {
            C2GInvitePlayerFightBoss req = new C2GInvitePlayerFightBoss();
            req.Read(br);
            WorldBoss boss = m_bosses.Find(b => b.Guid == req.uiBossGuid);
            if (c.Role == null || boss == null || !boss.Holders.Contains(c.Role.PlayerId)) return;
            foreach (UInt64Type id in req.vecInvitePlayer)
            {
                Role r = FindRoleById(id.uiInt64Value);
                if (r == null || boss.Holders.Contains(r.PlayerId)) continue;
                boss.Holders.Add(r.PlayerId);
                Connection h = ConnectionOf(r);
                if (h != null) h.Send((ushort)ProCG.GAME_NOTIGY_CLIENT_INVITE_FIGHT_BOSS, new G2CInviteFightBoss { sBossInfo = Info(boss) });
                Write("connection " + c.Id + ": " + r.Name + " invited to boss " + boss.Guid);
            }
        }

        // 3363 -> 3364: the roles' damage to the boss, highest first (result 0 for no such boss).
        private void OnBossDamageRank(Connection c, BinaryReader br)
        {
            C2GReqBossDamageRank req = new C2GReqBossDamageRank();
            req.Read(br);
            WorldBoss boss = m_bosses.Find(b => b.Guid == req.uiBossGuid);
            G2CAckBossDamageRank ack = new G2CAckBossDamageRank();
            ack.uiBossGuid = req.uiBossGuid;
            if (boss != null)
            {
                ack.bResult = 1;
                foreach (KeyValuePair<ulong, uint> p in Ranked(boss))
                {
                    Role r = FindRoleById(p.Key);
                    if (r != null) ack.vecRankInfo.Add(new PlayerBossRankInfo { szPlayerName = r.Name, uiLevel = r.Level, uiFightPoints = r.Fight, uiDamage = p.Value });
                }
            }
            c.Send((ushort)ProCG.GAME_ACK_CLEINT_BOSS_DAMAGE_RANK, ack);
        }
    }
}
