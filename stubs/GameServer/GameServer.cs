// Stand-in for the game's servers: one process on this machine that plays the login server and the
// game server on one port (the client connects to the login server, then to the address the server
// list gives, which is this one). It keeps accounts, roles and their state in memory and answers
// each request from what it holds and what the request says. Login ids are 1xxx, game ids 3xxx, so
// one dispatch table serves both. Ids it doesn't handle are logged and ignored; no message of the
// client buys with real money (that goes through the platform SDKs), so nothing here grants a
// purchase.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Protocol;

namespace StandIn
{
    public partial class GameServer
    {
        private delegate void Handler(Connection c, BinaryReader br);

        private readonly string m_host;
        private readonly object m_lock = new object();
        private readonly Dictionary<ushort, Handler> m_handlers = new Dictionary<ushort, Handler>();
        private readonly List<Connection> m_connections = new List<Connection>();
        private readonly Dictionary<ulong, Account> m_accounts = new Dictionary<ulong, Account>();
        private readonly Dictionary<string, Account> m_byUser = new Dictionary<string, Account>(StringComparer.Ordinal);
        private readonly Dictionary<string, Account> m_byUuid = new Dictionary<string, Account>(StringComparer.Ordinal);
        private readonly HashSet<ushort> m_ignoredLogged = new HashSet<ushort>();
        private readonly JobTable m_jobs = new JobTable();
        private TcpListener m_listener;
        private Thread m_acceptThread;
        private volatile bool m_running;
        private int m_nextConnectionId;
        private ulong m_nextAccountId = 100001;
        private ulong m_nextPlayerId = 200001;
        private readonly uint m_openTime;

        public GameServer(string host, int port)
        {
            m_host = string.IsNullOrEmpty(host) ? "127.0.0.1" : host;
            Port = port;
            ServerId = 1;
            ServerName = "Local";
            NewRoleChapter = 1;
            NewRoleQuest = 1;
            Log = Console.WriteLine;
            m_openTime = Now;

            m_handlers[(ushort)ProCL.CLIENT_REQUEST_LOGIN_GAME_LIST] = OnRequestGameList;
            m_handlers[(ushort)ProCL.CLIENT_REQUEST_LOGIN_GUEST] = OnGuestLogin;
            m_handlers[(ushort)ProCL.CLIENT_REQUEST_LOGIN_ACCOUNT] = OnAccountLogin;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_LOGIN_CHECK] = OnLoginCheck;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_ENTER_GAME] = OnEnterGame;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_BACK_TO_SELECT] = OnBackToSelect;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GUIDE_STEP] = OnGuideStep;
            m_handlers[(ushort)ProCG.CLIENT_NOTIFY_GAME_CLEAR_TEACHCHAPTER] = OnClearTeachChapter;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_ENTER_HOME] = OnEnterHome;
            m_handlers[(ushort)ProCG.CLIENT_ASYN_GAME_POSITION] = OnHomePosition;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_ASYN_AROUND_PLAYER] = OnAroundPlayers;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GET_NOTICE] = OnGetNotice;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_PUBLIC_CHAT] = OnPublicChat;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_OTHER_PLAYER_DETAIL_INFO] = OnOtherDetailInfo;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_DISCONNECTBACK] = OnDisconnectBack;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_DELIVERY_QUEST] = OnDeliveryQuest;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GET_VIP_REACH_REWARD] = OnVipReachReward;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GET_VIP_DAILY_REWARD] = OnVipDailyReward;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_BUY_GOLD] = OnBuyGold;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GET_ACTIVITY_REWAED] = OnActivityReward;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_SEVEN_DAYS_SIGN] = OnSevenDaysSign;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_MONTH_SIGN] = OnMonthSign;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_MONTH_TRAP_SIGN] = OnMonthTrapSign;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GIFT_CODE] = OnGiftCode;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_ACHIEVE_LIST] = OnAchieveList;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GET_ACHIEVE_AWARD] = OnGetAchieveAward;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GET_GOAL_AWARD] = OnGetGoalAward;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_USE_ITEM] = OnUseItem;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_SELL_ITEM] = OnSellItem;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_BUY_ITEM] = OnBuyVigorOrItem;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_STRENGTHEN_EQUIP] = OnStrengthenEquip;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_SYNTHESIS] = OnSynthesis;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_SMELT_EQUIP] = OnSmeltEquip;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_LEARN_SKILL] = OnLearnSkill;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_SKILL_LEVELUP] = OnSkillLevelUp;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_ATTR_INFO] = OnRequestAttributes;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_UPGRADE_RELICE] = OnUpgradeGem;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_MAIL_LIST] = OnMailList;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_READ_MAIL] = OnReadMail;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_READ_ALL_MAILS] = OnReadAllMails;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_SEND_MAIL] = OnSendMail;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_QUERY_FRIEND_INFO] = OnFriendInfo;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_GIVE_FRIEND_VIGOR] = OnGiveFriendVigorByPhone;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_APPLY_FRIEND] = OnApplyFriend;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_AGREE_ADD_FRIEND] = OnAgreeFriend;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_REFUSE_FRIEND] = OnRefuseFriend;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GET_RECOMMEND_FRIEND] = OnRecommendFriends;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_DELETE_FRIEND] = OnDeleteFriend;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GIVE_VIGOR] = OnGiveVigor;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_SEARCH_FRIEND] = OnSearchFriend;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_BIND_PHONE_AUTH_CODE] = OnAuthCode;
            m_handlers[(ushort)ProCG.CLIENT_CONFIRM_AUTH_CODE] = OnConfirmAuthCode;
            m_handlers[(ushort)ProCG.CLIENT_UPLOADING_ADDRESS_LIST] = OnUploadContacts;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_ALL_RANKLIST] = OnRankList;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GAME_PALYER_RANK_INFO] = OnRankPlayerInfo;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_WORSHIP] = OnWorship;
            RegisterPartnerHandlers();
            RegisterUnion();
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GET_CONVOY_DATA] = OnConvoyData;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_CONVOY_REFRESH] = OnConvoyRefresh;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_CONVOY_START] = OnConvoyStart;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_CONVOY_PLUNDER] = OnConvoyPlunder;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_GET_CONVOY_LOG] = OnConvoyLog;
            m_handlers[(ushort)ProCG.C2G_OPEN_ARENA] = OnOpenArena;
            m_handlers[(ushort)ProCG.CLIENT_QUERY_ARENAATTRINFO] = OnQueryArenaFighter;
            m_handlers[(ushort)ProCG.C2G_REPORT_CHALLENGE] = OnReportChallenge;
            m_handlers[(ushort)ProCG.C2G_CLEAR_CHALLENGE_CD] = OnClearArenaCd;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_ADD_ARENA_TIMES] = OnAddArenaTries;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_ARENA_RANK] = OnArenaRank;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_ARENA_LOG] = OnArenaLog;
            m_handlers[(ushort)ProCG.CLIENT_QUERY_GET_ARENA_REWARD] = OnArenaReward;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_OPEN_PVPSHOP] = OnOpenPvpShop;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_REFRESH_PVPSHOP] = OnRefreshPvpShop;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_BUY_PVPSHOP_ITEM] = OnBuyPvpShop;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_BUY_MERCENARY_ITEM] = OnExchange;
            m_handlers[(ushort)ProCG.CLIENT_QUERY_TOWERRANK] = OnTowerRank;
            m_handlers[(ushort)ProCG.CLIENT_QUERY_FRIEND_TOWERRANK] = OnFriendTowerRank;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_WIDE_TOWER] = OnSweepTower;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_RESET_TOWER] = OnResetTower;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_OPEN_TOWERSHOP] = OnOpenTowerShop;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_REFRESH_TOWERSHOP] = OnRefreshTowerShop;
            m_handlers[(ushort)ProCG.CLIENT_REQUEST_BUY_TOWERSHOP_ITEM] = OnBuyTowerShop;
            RegisterBattleHandlers();
            RegisterBossHandlers();
            RegisterMoor();
        }

        // The port given, or after Start the port bound (a free one when 0 was given).
        public int Port { get; private set; }
        public uint ServerId { get; set; }
        public string ServerName { get; set; }
        // Chapter a new role starts at; 0 sends the client to the teaching battle first.
        public ushort NewRoleChapter { get; set; }
        // Quest a new role starts at (an id of the client's quest table).
        public uint NewRoleQuest { get; set; }
        // The system notice answered to 3291 (title defaults to the server name).
        public string NoticeTitle { get; set; }
        public string NoticeText { get; set; }
        // Where the server's log lines go (Console by default; null for none).
        public Action<string> Log { get; set; }

        // Takes new roles' starting values from <assetsPath>/resources/staticdata/playerconfig.unity3d
        // (their attributes from player.unity3d, the quests from the quest table, the PVE levels'
        // tables); false (built-in values) when the table isn't there.
        public bool LoadPlayerConfig(string assetsPath)
        {
            lock (m_lock)
            {
                LoadQuests(assetsPath);
                m_tables.AssetsPath = assetsPath;
                return m_jobs.LoadFromAssets(assetsPath);
            }
        }

        public void Start()
        {
            if (m_running) return;
            IPAddress address;
            if (!IPAddress.TryParse(m_host, out address))
            {
                address = Array.Find(Dns.GetHostAddresses(m_host), a => a.AddressFamily == AddressFamily.InterNetwork)
                          ?? IPAddress.Loopback;
            }
            m_listener = new TcpListener(address, Port);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            m_running = true;
            m_acceptThread = new Thread(AcceptLoop);
            m_acceptThread.IsBackground = true;
            m_acceptThread.Name = "GameServer accept";
            m_acceptThread.Start();
            Write("listening on " + m_host + ":" + Port + " (server " + ServerId + " \"" + ServerName + "\")");
        }

        public void Stop()
        {
            if (!m_running) return;
            m_running = false;
            try { m_listener.Stop(); } catch (Exception) { }
            if (m_acceptThread != null) m_acceptThread.Join(2000);
            List<Connection> open;
            lock (m_lock) open = new List<Connection>(m_connections);
            foreach (Connection c in open) c.Close();
            foreach (Connection c in open) c.Join(2000);
            Write("stopped");
        }

        // Closes every client connection and keeps what it holds, as a dropped network does.
        public void DropConnections()
        {
            List<Connection> open;
            lock (m_lock) open = new List<Connection>(m_connections);
            foreach (Connection c in open) c.Close();
            Write("dropped " + open.Count + " connection(s)");
        }

        // A copy of the accounts held (their roles included), for inspection.
        public List<Account> GetAccounts()
        {
            lock (m_lock) return new List<Account>(m_accounts.Values);
        }

        private void AcceptLoop()
        {
            while (m_running)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    if (!m_running) return;
                    continue;
                }
                Connection c;
                lock (m_lock)
                {
                    c = new Connection(this, client, ++m_nextConnectionId);
                    m_connections.Add(c);
                }
                Write("connection " + c.Id + " from " + client.Client.RemoteEndPoint);
                c.Start();
            }
        }

        internal void Closed(Connection c)
        {
            lock (m_lock) m_connections.Remove(c);
            Write("connection " + c.Id + " closed");
        }

        internal void Write(string line)
        {
            Action<string> log = Log;
            if (log != null) log("[GameServer] " + line);
        }

        internal void Dispatch(Connection c, ushort id, BinaryReader br, int length)
        {
            Handler handler;
            if (m_handlers.TryGetValue(id, out handler))
            {
                try
                {
                    lock (m_lock) handler(c, br);
                }
                catch (EndOfStreamException)
                {
                    Write("connection " + c.Id + ": message " + id + " (" + IdName(id) + ") too short (" + length + " bytes), ignored");
                }
                return;
            }
            lock (m_lock)
            {
                // Logged once per id, so periodic messages don't flood the log.
                if (!m_ignoredLogged.Add(id)) return;
            }
            Write("connection " + c.Id + ": ignored message " + id + " (" + IdName(id) + ", " + length + " bytes)");
        }

        private static string IdName(ushort id)
        {
            if (Enum.IsDefined(typeof(ProCL), (int)id)) return ((ProCL)id).ToString();
            if (Enum.IsDefined(typeof(ProCG), (int)id)) return ((ProCG)id).ToString();
            return "unknown";
        }

        private static uint Now
        {
            get { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        // The address the server list gives for this server.
        private string PublicHost
        {
            get
            {
                IPAddress a;
                if (IPAddress.TryParse(m_host, out a) && (a.Equals(IPAddress.Any) || a.Equals(IPAddress.IPv6Any))) return "127.0.0.1";
                return m_host;
            }
        }

        // ---- login server ----

        // 1008 C2LRequestGameList -> 1009 L2CAckGameList: this server, at its own address.
        private void OnRequestGameList(Connection c, BinaryReader br)
        {
            C2LRequestGameList req = new C2LRequestGameList();
            req.Read(br);
            L2CAckGameList ack = new L2CAckGameList();
            ServerAddressInfo info = new ServerAddressInfo();
            info.szIp = PublicHost;
            info.uiPort = (ushort)Port;
            info.uiServerId = ServerId;
            info.szServerName = ServerName ?? string.Empty;
            ack.gameServerList.Add(info);
            c.Send((ushort)ProCL.LOGIN_ACK_CLIENT_GAME_LIST, ack);
            Write("connection " + c.Id + ": server list (platform " + req.uiPlatID + ")");
        }

        // 1010 C2LGuestLogin -> 1011 L2CGuestLoginResult. Empty name: a new guest account. A known
        // name: that account if the password matches, else PwdWrong (1003, the code LoginScene
        // handles: it forgets the saved login and says so). An unknown name: a new account under it.
        private void OnGuestLogin(Connection c, BinaryReader br)
        {
            C2LGuestLogin req = new C2LGuestLogin();
            req.Read(br);
            string name = (req.szName ?? string.Empty).Trim();
            string pwd = (req.szPassword ?? string.Empty).Trim();
            L2CGuestLoginResult ack = new L2CGuestLoginResult();
            ack.szUser = string.Empty;
            ack.szPassword = string.Empty;
            ack.szSign = string.Empty;
            ack.uiTime = Now;
            Account acc = null;
            if (req.uiServerId != ServerId)
            {
                ack.uiResult = (short)EnumLoginResult.EnumLoginResult_NotFindGameServer;
            }
            else if (name.Length == 0)
            {
                acc = NewAccount(null, null);
            }
            else if (m_byUser.TryGetValue(name, out acc))
            {
                if (acc.Password != pwd)
                {
                    acc = null;
                    ack.uiResult = (short)EnumLoginResult.EnumLoginResult_PwdWrong;
                }
            }
            else
            {
                acc = NewAccount(name, pwd.Length > 0 ? pwd : null);
            }
            if (acc != null)
            {
                ack.uiResult = (short)EnumLoginResult.EnumLoginResult_Succeed;
                ack.uiAccountId = acc.Id;
                ack.szUser = acc.User;
                ack.szPassword = acc.Password;
                ack.szSign = acc.Sign;
            }
            c.Send((ushort)ProCL.LOGIN_ACK_CLIENT_GUEST, ack);
            Write("connection " + c.Id + ": guest login \"" + name + "\" -> " + ack.uiResult + (acc != null ? " account " + acc.Id + " user " + acc.User : ""));
        }

        // 1003 C2LAccountLogin -> 1004 L2CAccountLoginResult: the account of the platform uuid, made
        // on its first login; an empty uuid gets PwdWrong (1003).
        private void OnAccountLogin(Connection c, BinaryReader br)
        {
            C2LAccountLogin req = new C2LAccountLogin();
            req.Read(br);
            string uuid = (req.szUuid ?? string.Empty).Trim();
            L2CAccountLoginResult ack = new L2CAccountLoginResult();
            Account acc = null;
            if (req.uiServerId != ServerId)
            {
                ack.uiResult = (short)EnumLoginResult.EnumLoginResult_NotFindGameServer;
            }
            else if (uuid.Length == 0)
            {
                ack.uiResult = (short)EnumLoginResult.EnumLoginResult_PwdWrong;
            }
            else
            {
                if (!m_byUuid.TryGetValue(uuid, out acc))
                {
                    acc = NewAccount(null, null);
                    acc.Uuid = uuid;
                    m_byUuid[uuid] = acc;
                }
                ack.uiResult = (short)EnumLoginResult.EnumLoginResult_Succeed;
                ack.uiAccountId = acc.Id;
            }
            c.Send((ushort)ProCL.LOGIN_ACK_CLIENT_ACCOUNT, ack);
            Write("connection " + c.Id + ": account login platform " + req.uiPlatId + " uuid \"" + uuid + "\" -> " + ack.uiResult + (acc != null ? " account " + acc.Id : ""));
        }

        private Account NewAccount(string user, string password)
        {
            Account acc = new Account();
            acc.Id = m_nextAccountId++;
            if (user == null)
            {
                user = "guest" + acc.Id;
                while (m_byUser.ContainsKey(user)) user = "guest" + acc.Id + "_" + m_byUser.Count;
            }
            acc.User = user;
            acc.Password = password ?? Guid.NewGuid().ToString("N").Substring(0, 8);
            acc.Sign = Guid.NewGuid().ToString("N");
            m_accounts[acc.Id] = acc;
            m_byUser[user] = acc;
            return acc;
        }

        private Account FindAccount(ulong id)
        {
            Account acc;
            m_accounts.TryGetValue(id, out acc);
            return acc;
        }

        // ---- game server ----

        // 3001 C2GLoginCheckInfo -> 3004 G2CQueryRoleResult: the account's roles (1035), none (1036),
        // or 1034 for an account this server doesn't know.
        private void OnLoginCheck(Connection c, BinaryReader br)
        {
            C2GLoginCheckInfo req = new C2GLoginCheckInfo();
            req.Read(br);
            G2CQueryRoleResult ack = new G2CQueryRoleResult();
            Account acc = FindAccount(req.uiAccountId);
            if (acc == null)
            {
                ack.uiResult = (ushort)EnumLoginResult.EnumRoleCheckResult_Exception;
            }
            else
            {
                c.Account = acc;
                c.Role = null;
                ack.uiResult = (ushort)(acc.Roles.Count > 0 ? EnumLoginResult.EnumRoleCheckResult_Exist : EnumLoginResult.EnumRoleCheckResult_None);
                ack.uiLastLoginId = acc.LastLoginJob;
                foreach (Role role in acc.Roles) ack.avatarList.Add(role.ToAvatar());
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_CHECK, ack);
            Write("connection " + c.Id + ": login check account " + req.uiAccountId + " -> " + ack.uiResult + ", " + ack.avatarList.Count + " role(s)");
        }

        // 3010 C2GEnterGameInfo. Player id 0 creates a role of the job and name given: 3009
        // G2CCreateRoleResult 1038 with it, or 1037 (empty name, unknown job), 1039 (name taken),
        // 1041 (the account has a role of that job). Then the role enters: 3015 G2CSendAvatarInfo,
        // 3063 its items, 3026 G2CNotifyServerTime, 3019 (the game can start), then its phone, friends and
        // unread mail (EnterGameSocial). An account that didn't check in on
        // this connection gets 3023 PwdExpired; an unknown player id 3009 1037.
        private void OnEnterGame(Connection c, BinaryReader br)
        {
            C2GEnterGameInfo req = new C2GEnterGameInfo();
            req.Read(br);
            Account acc = c.Account;
            if (acc == null || acc.Id != req.uiAccountId)
            {
                G2CLoginGameResult fail = new G2CLoginGameResult();
                fail.uiResult = (uint)EnumLoginResult.EnumLoginResult_PwdExpired;
                c.Send((ushort)ProCG.GAME_ACK_PLAYER_LOGIN, fail);
                Write("connection " + c.Id + ": enter game for account " + req.uiAccountId + " not checked in here -> " + fail.uiResult);
                return;
            }
            Role role;
            if (req.uiPlayerId == 0)
            {
                string name = (req.szUserName ?? string.Empty).Trim();
                G2CCreateRoleResult created = new G2CCreateRoleResult();
                role = null;
                if (name.Length == 0 || !m_jobs.IsJob(req.uiProfessionId))
                    created.uiResult = (ushort)EnumLoginResult.EnumCreateRoleResult_Exception;
                else if (NameTaken(name))
                    created.uiResult = (ushort)EnumLoginResult.EnumCreateRoleResult_BeOccupied;
                else if (acc.FindRoleByJob(req.uiProfessionId) != null)
                    created.uiResult = (ushort)EnumLoginResult.EnumCreateRoleResult_JobAlreadyExist;
                else
                {
                    // A player id ends in its job's digit: RankManager reads the job back from it.
                    role = m_jobs.NewRole(acc.Id, m_nextPlayerId++ * 10 + req.uiProfessionId % 10, name, req.uiProfessionId);
                    role.Wear(role.Weapon, role.Clothes);
                    GiveStartingItems(role);
                    GiveStartingSkills(role);
                    role.Chapter = NewRoleChapter;
                    // a role that skips the teaching battle has the new player's guides behind it
                    if (NewRoleChapter != 0) role.GuideStep = (uint)eGuideType.Partner;
                    role.QuestId = NewRoleQuest;
                    acc.Roles.Add(role);
                    created.uiResult = (ushort)EnumLoginResult.EnumCreateRoleResult_Success;
                }
                if (role != null)
                {
                    created.sNewAvatarInfo = role.ToAvatar();
                }
                else
                {
                    created.sNewAvatarInfo.uiAccountId = acc.Id;
                    created.sNewAvatarInfo.uiPlayerJob = req.uiProfessionId;
                    created.sNewAvatarInfo.strPlayerName = name;
                }
                c.Send((ushort)ProCG.GAME_ACK_CLIENT_CREATE_ROLE, created);
                Write("connection " + c.Id + ": create role \"" + name + "\" job " + req.uiProfessionId + " -> " + created.uiResult + (role != null ? " player " + role.PlayerId : ""));
                if (role == null) return;
            }
            else
            {
                role = acc.FindRole(req.uiPlayerId);
                if (role == null)
                {
                    G2CCreateRoleResult fail = new G2CCreateRoleResult();
                    fail.uiResult = (ushort)EnumLoginResult.EnumCreateRoleResult_Exception;
                    fail.sNewAvatarInfo.uiAccountId = acc.Id;
                    fail.sNewAvatarInfo.uiPlayerId = req.uiPlayerId;
                    fail.sNewAvatarInfo.uiPlayerJob = req.uiProfessionId;
                    fail.sNewAvatarInfo.strPlayerName = string.Empty;
                    c.Send((ushort)ProCG.GAME_ACK_CLIENT_CREATE_ROLE, fail);
                    Write("connection " + c.Id + ": enter game with unknown player " + req.uiPlayerId + " of account " + acc.Id + " -> " + fail.uiResult);
                    return;
                }
            }
            c.Role = role;
            role.InHome = false;
            acc.CurrentRole = role;
            acc.LastLoginJob = role.Job;
            c.Send((ushort)ProCG.GAME_SEND_CLIENT_AVATAR_INFO, AvatarInfo(role));
            c.Send((ushort)ProCG.GAME_SEND_CLIENT_ITEMINFO, ItemInfo(role));
            SendRewardState(c, role);
            SendAttributes(c, role);
            SendRelics(c, role);
            SendCompanions(c, role);
            SendSkills(c, role);
            G2CNotifyServerTime time = new G2CNotifyServerTime();
            time.uiTime = Now;
            time.uiOpenServerTime = m_openTime;
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_SERVER_TIME, time);
            SendPveState(c, role);
            c.Send((ushort)ProCG.GAME_NOTIFY_CLIENT_SEND_OVER, null);
            EnterGameSocial(c, role);
            SendBosses(c, role);
            Write("connection " + c.Id + ": player " + role.PlayerId + " \"" + role.Name + "\" entered the game (level " + role.Level + ", chapter " + role.Chapter + ")");
        }

        private bool NameTaken(string name)
        {
            foreach (Account a in m_accounts.Values)
                foreach (Role r in a.Roles)
                    if (string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        private static G2CSendAvatarInfo AvatarInfo(Role role)
        {
            G2CSendAvatarInfo info = new G2CSendAvatarInfo();
            info.uiAccountId = role.AccountId;
            info.uiPlayerId = role.PlayerId;
            info.szPlayerName = role.Name ?? string.Empty;
            info.uiPlayerLevel = role.Level;
            info.uiMaxVigor = role.MaxVigor;
            info.uiCurVigor = role.Vigor;
            info.uiPlayerJob = role.Job;
            info.uiGoldCoin = role.Gold;
            info.uiDiamond = role.Diamond;
            info.uiExp = role.Exp;
            info.uiCurChapter = role.Chapter;
            info.uiGuideStep = role.GuideStep;
            info.uiCurQuestID = role.QuestId;
            info.IsFinishQuest = role.QuestState;
            RewardAvatarInfo(role, info);
            UnionAvatar(role, info);
            ConvoyAvatarInfo(role, info);
            MoorAvatarInfo(role, info);
            PointsAvatarInfo(role, info);
            info.uiTowerWideTimes = role.TowerDay == DayNumber ? role.TowerSweeps : 1;
            info.uiTowerResetCount = role.TowerDay == DayNumber ? role.TowerResets : 0;
            return info;
        }

        // 3012 (back to role select): the connection leaves its role; the client checks in again.
        private void OnBackToSelect(Connection c, BinaryReader br)
        {
            if (c.Role != null) c.Role.InHome = false;
            c.Role = null;
        }

        // 3066 C2GEnterHome -> 3067 G2CEnterHomeResult 4000 (4002 for a role without a name).
        private void OnEnterHome(Connection c, BinaryReader br)
        {
            C2GEnterHome req = new C2GEnterHome();
            req.Read(br);
            Role role = c.Role;
            if (role == null)
            {
                Write("connection " + c.Id + ": enter home without a role in the game, ignored");
                return;
            }
            SetPosition(role, req.sPosition);
            role.InHome = true;
            G2CEnterHomeResult ack = new G2CEnterHomeResult();
            ack.uiResult = (ushort)(string.IsNullOrEmpty(role.Name) ? EnumEnterHomeResult.EnumEnterHomeResult_NoName : EnumEnterHomeResult.EnumEnterHomeResult_Success);
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_ENTER_HOME_RESULT, ack);
            Write("connection " + c.Id + ": player " + role.PlayerId + " entered the home town at (" + role.X + ", " + role.Y + ", " + role.Z + ") -> " + ack.uiResult);
        }

        // 3068 C2GClientAsynPos (every second in the home town): the role's position; no reply.
        private void OnHomePosition(Connection c, BinaryReader br)
        {
            C2GClientAsynPos req = new C2GClientAsynPos();
            req.Read(br);
            if (c.Role != null) SetPosition(c.Role, req.sPosition);
        }

        private static void SetPosition(Role role, POSITION p)
        {
            role.X = p.fPositionX;
            role.Y = p.fPositionY;
            role.Z = p.fPositionZ;
        }

        // 3291 (sent once the home town is entered, waits for its answer) -> 3292 G2CNoticeResult 0
        // with the server's notice.
        private void OnGetNotice(Connection c, BinaryReader br)
        {
            G2CNoticeResult ack = new G2CNoticeResult();
            ack.uiResult = 0;
            ack.noticeData.title = NoticeTitle ?? ServerName ?? string.Empty;
            ack.noticeData.comment = NoticeText ?? ("Welcome to " + (ServerName ?? "the server") + ".");
            ack.noticeData.begin = m_openTime;
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_NOTICE_RESULT, ack);
        }

        // 3241 C2GDisconnectBack -> 3242 G2CDisconnectBackResult: 1094 for a known account (the
        // connection takes up its account and the role that was in the game), else 1095.
        private void OnDisconnectBack(Connection c, BinaryReader br)
        {
            C2GDisconnectBack req = new C2GDisconnectBack();
            req.Read(br);
            Account acc = FindAccount(req.uiAccountId);
            G2CDisconnectBackResult ack = new G2CDisconnectBackResult();
            if (acc == null)
            {
                ack.uiResult = (ushort)EnumLoginResult.EnumDisconnectBack_TimeOut;
            }
            else
            {
                c.Account = acc;
                c.Role = acc.CurrentRole;
                ack.uiResult = (ushort)EnumLoginResult.EnumDisconnectBack_Success;
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_DISCONNECTBACK_RESULT, ack);
            Write("connection " + c.Id + ": reconnect account " + req.uiAccountId + " -> " + ack.uiResult);
        }
    }
}
