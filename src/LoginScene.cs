/*
 * Drives the client's login flow as a state machine, from the login-server connection through
 * version check, server list, account or guest login, game-server login and role choice, up to
 * entering the game. Each ConnectState value maps to one registered CBaseConnectState, and
 * m_currState decides how connection events, retries and player operations are handled. Server
 * replies arrive through the handlers bound in RegisteMessages; each parses its message, updates
 * the shared fields and calls the next step. The fields read by these steps (server list, chosen
 * server, account id, role list, selected job) are kept across that chain. Once the role-selection
 * scene has loaded, it also builds the role models, cameras and rotation controls.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// Network steps are chained through EnterState, so most methods read m_currState to decide what a
/// connect, disconnect or reply means. Build the instance first, then call RegisteMessages before
/// any connection, so that replies reach the handlers below.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class LoginScene : CBaseScene
{
    //网络连接状态
    CBaseConnectState m_currState = null;
    //当前账号操作
    PlayerOperate CurrentOperate;
    //已注册状态状态字典
    Dictionary<ConnectState, CBaseConnectState> m_stateDict = new Dictionary<ConnectState, CBaseConnectState>();
    //连接次数
    private const byte RECONRCT_NUM = 3;
    //跳转状态职业
    private CharacterJob currentSelectJob = CharacterJob.shengwushi;
    //登录动画
    private List<LoginAvatar> roleArray = null;
    //登录场景
    private Transform chooseScene;
    //登录动画是否旋转
    private bool isRotate = false;
    //服务器列表数组
    private List<CServerAddressInfo> serverAddressList = new List<CServerAddressInfo>();
    //当前选择的服务器
    private CServerAddressInfo CurrentChooseServer;
    //角色列表数组
    private List<CCharacterInfo> avatarList = new List<CCharacterInfo>();
    //当前登录的职业
    private uint currentLoginJob = 0;
    //账户ID
    private ulong accountId = 0;
    //登录保存账号密码，账号密码被重新赋值，后下次重新登录才保存
    private string userName_;
    /// <summary>
    /// Set from the server's version-check reply and read by CheckVersion to choose between
    /// requesting the server list and showing the update notice.
    /// </summary>
    private VersionInfo mVersionInfo;
    /// <summary>
    /// Null means the saved password has not been read yet; LastPassWord fills it from the login
    /// file on first access.
    /// </summary>
    private string passWord_;
    /// <summary>
    /// Null means the saved server id has not been read yet; selectedServer fills it on first
    /// access and keeps it as a decimal string.
    /// </summary>
    private string selectedServer_;
    //连接尝试次数
    private byte connectNum = 0;
    /// <summary>
    /// Registers one handler object per ConnectState and starts in noLogin, so m_currState is set
    /// before execute or any network callback reads it.
    /// </summary>
    public LoginScene()
    {
        //创建网络状态
        RegisterState(new CNologin());
        RegisterState(new CConnectLoginserver());
        RegisterState(new CCheckVersion());
        RegisterState(new CRequestServerList());
        RegisterState(new CCheckLogin());
        RegisterState(new CConnectGameserver());
        RegisterState(new CChooseRole());
        RegisterState(new CEnterGame());
        RegisterState(new CReconnect());
        RegisterState(new CRelogin());
        EnterState(global::ConnectState.noLogin);
    }
    /// <summary>
    /// The key comes from the state object itself. If a state is registered twice, the first object
    /// is kept and later ones are ignored.
    /// </summary>
    private void RegisterState(global::CBaseConnectState pState)
    {
        ConnectState listenType = pState.GetState();
        if (!m_stateDict.ContainsKey(listenType))
        {
            m_stateDict.Add(listenType, pState);
        }
    }
    /// <summary>
    /// Re-entering the current state does nothing. A state with no registered handler leaves
    /// m_currState unchanged, so callers stay in their previous state.
    /// </summary>
    public void EnterState(ConnectState state)
    {
        if (m_currState != null && m_currState.GetState() == state) return;
        CBaseConnectState newState = null;
        m_stateDict.TryGetValue(state, out newState);
        if (newState != null)
        {
            m_currState = newState;
        }           
    }
    //操作处理
    public void execute(PlayerOperate operate)
    {
        // The current state object decides what the operation does; the meaning of one
        // PlayerOperate changes with the login step.
        m_currState.DoExecute(operate);
    }
    //注册网络监听
    public void RegisteMessages(Network.NetworkClient pClient)
    {
        // Transport events (connected, disconnected, failed, no response) go to handlers that read
        // m_currState to decide whether to continue the flow or retry.
        pClient.AddOnMessageHandler(Network.NetworkClient.MessageID_Connected, ConnectSuccess,false);  //连接成功
        pClient.AddOnMessageHandler(Network.NetworkClient.MessageID_Disconnect, Disconnect, false);    //断线
        pClient.AddOnMessageHandler(Network.NetworkClient.MessageID_ConnectFailed, ConnectFailed, false); //连接失败
        pClient.AddOnMessageHandler(Network.NetworkClient.MessageID_NoResponse, NoResponse, false); //未响应

        // Each id below is the reply id paired with a request sent elsewhere in this class, e.g.
        // SendMessage(1008, 1009) in RequestServerList is answered by RequestServerListResult.
        pClient.AddOnMessageHandler(1015, CheckVersionResult, true);   //客户端检查返回
        pClient.AddOnMessageHandler(1009, RequestServerListResult, true); //请求服务器列表返回
        pClient.AddOnMessageHandler(1004, PlayerLoginResult, true);       //账号登录返回
        pClient.AddOnMessageHandler(1011, GuestLoginResult, true);        //游客登录返回
        pClient.AddOnMessageHandler(1012, CheckAccoutResult, false);      //账号验证返回
        pClient.AddOnMessageHandler(3023, GameStartResult, false);        //游戏开启返回
        pClient.AddOnMessageHandler(3004, LoginGameServerResult, true);   //登录游戏服务器返回
        pClient.AddOnMessageHandler(3009, CreatNewRoleResult, false);     //创建新角色
        pClient.AddOnMessageHandler(3002, warnDisconnect, false);         //被服务器断线
        pClient.AddOnMessageHandler(3019, JoinGameResult, false);         //进入游戏返回

        pClient.AddOnMessageHandler(3242, ReconnectResult, true); //重连返回
        
    }
    //连接登录服务器
    public void ConnectLoginServer()
    {
        // When the player is being returned to the account screen, a connect request only resets
        // every state's execution marker and opens no connection.
        if (m_currState.GetState() == global::ConnectState.relogin)
        {
            foreach (KeyValuePair<ConnectState, CBaseConnectState> registerSate in m_stateDict)
            {
                registerSate.Value.ResetExecute();
            }
            return;
        }
        // connectNum counts attempts in the current retry cycle; DelayCheckConnect and
        // ConnectFailed compare it with RECONRCT_NUM.
        connectNum++;
        //现在状态
        EnterState(global::ConnectState.connectLoginServer);

        // The loading circle stays open until ConnectSuccess closes it or ConnectFailed closes it
        // after the last retry.
        SingletonObject<LoadingCircleMediator>.GetInst().Open();
        Network.NetworkClient.GetNetworkClient().Connect(ClientConfig.AccountIP, ClientConfig.AccountPort);
        // Three seconds later, DelayCheckConnect checks whether this attempt succeeded and may
        // start another one.
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(3f, DelayCheckConnect, null);
    }           
    //连接游戏服务器
    public void ConnectGameServer()
    {
        // getCurrentServer falls back to the first listed server, so this is null only before a
        // server list has arrived.
        CServerAddressInfo serverInfo = getCurrentServer();
        if (serverInfo == null)
        {
            MyLog.LogError("Error:the current game server is null");
            return;
        }
        connectNum++;
        EnterState(global::ConnectState.connectGameServer);
        SingletonObject<LoadingCircleMediator>.GetInst().Open();
        Network.NetworkClient.GetNetworkClient().Connect(serverInfo.szIp, serverInfo.uiPort);
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(3f, DelayCheckConnect, null);
    }
    //重连游戏服务器
    public void ReConnectGameServer()
    {
        // Same sequence as ConnectGameServer, but in the reconnect state, so ConnectSuccess sends
        // the reconnect request instead of a fresh login check.
        CServerAddressInfo serverInfo = getCurrentServer();
        if (serverInfo == null)
        {
            MyLog.LogError("Error:the current game server is null");
            return;
        }
        connectNum++;
        EnterState(global::ConnectState.reconnect);
        SingletonObject<LoadingCircleMediator>.GetInst().Open();
        Network.NetworkClient.GetNetworkClient().Connect(serverInfo.szIp, serverInfo.uiPort );
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(3f, DelayCheckConnect, null);
    }
    //延迟3s判断是否正常
    private void DelayCheckConnect(params object[] args)
    {
        // Retries stop at RECONRCT_NUM attempts. Example: the first ConnectLoginServer makes
        // connectNum 1, and the checks after 3s retry at 2 and then at 3. The check after that
        // sees 3 and returns, leaving the retry popup to ConnectFailed.
        if (connectNum >= RECONRCT_NUM) return;
        if(global::Network.NetworkClient.GetNetworkClient().State == global::Network.NetworkClient.EState.Connected)
        {
            // A connection that is up ends the retry cycle, so the next failure gets the full
            // number of attempts again.
            connectNum = 0;
            return;
        }
        // The retry repeats the connect method that matches the current step. In any other state
        // the counter is simply cleared.
        switch (m_currState.GetState())
        {
            case global::ConnectState.connectLoginServer:
                ConnectLoginServer();
                break;
            case global::ConnectState.connectGameServer:
                ConnectGameServer();
                break;
            case global::ConnectState.reconnect:
                ReConnectGameServer();
                break;
            default:
                connectNum = 0;
                break;
        }
    }
    //检查版本返回
    private void CheckVersionResult(global::System.IO.BinaryReader br)
    {
        Protocol.L2CCheckVersionResult msg = new Protocol.L2CCheckVersionResult();
        msg.Read(br);
        // Only 0 and 1 are accepted. Any other result is logged and the flow stops here in the
        // checkVersion state.
        if (msg.uiResult == 0)
        {
            mVersionInfo = global::VersionInfo.olderVersion;
        }
        else if (msg.uiResult == 1)
        {
            mVersionInfo = global::VersionInfo.lastestVersion;
        }
        else
        {
            global::MyLog.LogError("Error: version info from server is error");
            return;
        }
        CheckVersion();
    }
    //连接成功结果
    private void ConnectSuccess(global::System.IO.BinaryReader br)
    {
        // Closing the loading circle here pairs with the Open call in each connect method.
        SingletonObject<LoadingCircleMediator>.GetInst().Close(null);
        switch (m_currState.GetState())
        {
            case global::ConnectState.connectLoginServer:
                // On the login server, the flow continues with the version check and then the
                // server list.
                CheckVersion();
                break;
            case global::ConnectState.connectGameServer:
                Protocol.C2GLoginCheckInfo playerGameLogin = new Protocol.C2GLoginCheckInfo();
                playerGameLogin.uiAccountId = getAccountId();
                // Sends the account id to the game server; the 3004 reply is handled by
                // LoginGameServerResult, which loads the role list.
                Network.NetworkClient.GetNetworkClient().SendMessageNoResend((UInt16)3001, (UInt16)3004, playerGameLogin);
                break;
            case global::ConnectState.reconnect:
                global::Protocol.C2GDisconnectBack back = new global::Protocol.C2GDisconnectBack();
                back.uiAccountId = getAccountId();
                // Asks the game server to restore the session; the 3242 reply goes to
                // ReconnectResult.
                Network.NetworkClient.GetNetworkClient().SendMessage((UInt16)3241, (UInt16)3242, back);
                break;
        }
    }
    //断线重连
    private void Disconnect(global::System.IO.BinaryReader br)
    {
        // A disconnect starts a new retry cycle, so the counter is cleared before reconnecting.
        connectNum = 0;
        switch (m_currState.GetState())
        {
            // Any drop before the game-server step restarts from the login-server connection.
            case global::ConnectState.connectLoginServer:
            case global::ConnectState.checkVersion:
            case global::ConnectState.requestServerList:
            case global::ConnectState.checkLogin:
                ConnectLoginServer();
                break;
            case global::ConnectState.connectGameServer:
                ConnectGameServer();
                break;
            case global::ConnectState.chooseRole:
            // After a role has been chosen, the client reconnects to the same game server, except
            // during a battle that is not over, where the drop is ignored.
            case global::ConnectState.enterGame:
                //正在战局：不断线
                if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Battle &&
                    !SingletonObject<BattleScene>.GetInst().IsGameOver())
                    return;
                ReConnectGameServer();
                break;
        }
    }
    //连接失败：弹出继续连接与返回登录场景按钮
    private void ConnectFailed(global::System.IO.BinaryReader br)
    {
        // Failures before the last attempt are ignored here, because DelayCheckConnect retries
        // them. Only after RECONRCT_NUM attempts does the player get the retry-or-return popup.
        if (connectNum >= RECONRCT_NUM)
        {
            SingletonObject<LoadingCircleMediator>.GetInst().RealClose();
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(PopFrameType.reconnectButton, CGUITextLoader.GetText(9100003u),
            delegate (PopFrameMediator.ClickType mClickType)
            {
                // Whichever button is pressed, the attempt counter starts over.
                connectNum = 0;
                switch (mClickType)
                {
                    case PopFrameMediator.ClickType.clickOk:
                        // Continue retries the connection that matches the current step. Every
                        // state other than the two connect states goes through
                        // ReConnectGameServer.
                        if (m_currState.GetState() == global::ConnectState.connectLoginServer)
                        {
                            ConnectLoginServer();
                        }
                        else if (m_currState.GetState() == global::ConnectState.connectGameServer)
                        {
                            ConnectGameServer();
                        }
                        else
                        {
                            ReConnectGameServer();
                        }
                        break;
                    case PopFrameMediator.ClickType.clickCancel:
                        BackToAccountScene();
                        break;
                }
            });
        }
    }
    //未响应：弹出继续连接与返回登录场景按钮
    public void NoResponse(global::System.IO.BinaryReader br)
    {
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(PopFrameType.reconnectButton, CGUITextLoader.GetText(9100092u),
            delegate (PopFrameMediator.ClickType mClickType)
            {
                if (mClickType == PopFrameMediator.ClickType.clickCancel)
                {
                    BackToAccountScene();
                }
                else if (mClickType == PopFrameMediator.ClickType.clickOk)
                {
                    // Continue reuses the disconnect path, so the current state chooses which
                    // server to reconnect to.
                    Disconnect(null);
                }
            });
    }
    //重连消息返回
    private void ReconnectResult(global::System.IO.BinaryReader br)
    {
        Protocol.G2CDisconnectBackResult ret = new Protocol.G2CDisconnectBackResult();
        ret.Read(br);
        switch (ret.uiResult)
        {
            //成功
            case 1094:
                // After a successful reconnect, the flow goes back to the in-game state, and
                // messages that failed during the outage are sent again.
                EnterState(global::ConnectState.enterGame);
                Network.NetworkClient.GetNetworkClient().ResendFailMessage(); //成功后发送之前保存的消息
                break;
            //失败弹出重连/返回登录界面
            case 1095:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(PopFrameType.reconnectButton, CGUITextLoader.GetText(9100093u),
                delegate (PopFrameMediator.ClickType mClickType)
                {
                    if (mClickType == PopFrameMediator.ClickType.clickCancel)
                    {
                        BackToAccountScene();
                    }
                    else if (mClickType == PopFrameMediator.ClickType.clickOk)
                    {
                        ReConnectGameServer();
                    }
                });
                break;
            default:
                break;
        }
    }

    //返回登录界面
    public void BackToAccountScene()
    {
        // Pending network messages are dropped and the state becomes relogin, so a later
        // ConnectLoginServer only resets the states.
        Network.NetworkClient.GetNetworkClient().ClearMessage();
        EnterState(global::ConnectState.relogin);
        global::eGameState state = SingletonBehaviour<ClientMain>.GetInst().GetCurrentState();
        // Releases the scene that matches the game state being left. When already in the Login
        // state, it returns early and does not open the login UI again.
        switch (state)
        {
            case global::eGameState.Battle:
                SingletonObject<BattleScene>.GetInst().Release();
                SingletonObject<CBattleSceneLoading>.GetInst().BattleType = eBattleType.None;
                break;
            case global::eGameState.ChooseRole:
                SingletonObject<LoginScene>.GetInst().Release();
                break;
            case global::eGameState.Home:
            case global::eGameState.WorldMap2D:
                SingletonObject<HomeScene>.GetInst().Release();
                break;
            case global::eGameState.WorldMap:
                SingletonObject<WorldMapScene>.GetInst().Release();
                break;
            case eGameState.Login:
                return;
            case eGameState.ArenaUI:
                SingletonObject<ArenaUIScene>.GetInst().Release();
                break;
        }
        // The login panel is opened last, after the previous scene has been released.
        SingletonObject<LoginMediator>.GetInst().Open();
    }
    //检查版本
    public void CheckVersion()
    {
        mVersionInfo = global::VersionInfo.lastestVersion;
        EnterState(global::ConnectState.checkVersion);
        if (mVersionInfo == global::VersionInfo.noneVersion)
        {
            string versionName = ClientConfig.VERSION_NAME;
            if (versionName == null)
            {
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText("Error: failed to get version.",global::PopFrameType.singleOkButton);
                return;
            }
            else
            {
                char[] separator = new char[] { '.' };
                String[] version = versionName.Split(separator);
                // The version name must have exactly three dot-separated parts. Only the first two
                // are sent, as expansion id and main id. Example: a name of "2.5.9" sends 2 and 5.
                if (version.Length == 3)
                {
                    Protocol.C2LVersionId pVersionId = new Protocol.C2LVersionId();
                    pVersionId.ExpansionSetId = UInt16.Parse(version[0]);
                    pVersionId.MainId = UInt16.Parse(version[1]);
                    Network.NetworkClient.GetNetworkClient().SendMessageNoResend((UInt16)1014, (UInt16)1015, pVersionId);
                }
                else
                {
                    MyLog.LogError("Error: the version name is error " + versionName);
                    return;
                }
            }
        }
        else if (mVersionInfo == VersionInfo.lastestVersion)
        {
            // The latest version goes straight on to fetching the server list.
            RequestServerList();
        }
        else if (mVersionInfo == VersionInfo.olderVersion)
        {
            // An older client gets a notice and the flow stops in checkVersion.
            SingletonObject<PopFrameMediator>.GetInst().
                SetPopFrameText(CGUITextLoader.GetText(9100103u), PopFrameType.singleOkButton);
        }
    }
    //请求服务器列表
    public void RequestServerList()
    {
        EnterState(global::ConnectState.requestServerList);
        // The state changes even when no connection is up. In that case no request is sent and no
        // reply will move the flow on.
        if (Network.NetworkClient.GetNetworkClient().State == Network.NetworkClient.EState.Connected)
        {
            Protocol.C2LRequestGameList serverList = new Protocol.C2LRequestGameList();
            serverList.uiPlatID = 0;
            Network.NetworkClient.GetNetworkClient().SendMessage((UInt16)1008, (UInt16)1009, serverList);
        }
    }
    //检查游客登录
    public void GuestCheckLogin()
    {
        Protocol.C2LGuestLogin guestLogin = new Protocol.C2LGuestLogin();
        // Both properties fall back to the login file the first time they are read.
        String userName = lastUserName;
        String passWord = LastPassWord;

        if (userName == null || passWord == null)
        {
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100006u), PopFrameType.singleOkButton);
            MyLog.LogError("accout or password can not null");
            return;
        }
        else
        {
            //游客账号密码
            if (string.IsNullOrEmpty(userName))
            {
                userName = string.Empty;
                passWord = string.Empty;
            }
            else
            {
                if (string.IsNullOrEmpty(passWord))
                {
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100006u), PopFrameType.singleOkButton);
                    return;
                }
            }

            // Whitespace is trimmed from both values before they are sent, which matches the
            // checks above made on the untrimmed strings.
            userName = userName.Trim();
            passWord = passWord.Trim();

            // The login targets the chosen server, or the first listed one if none was chosen.
            guestLogin.uiServerId = getCurrentServer().uiServerId;
            guestLogin.szName = userName;
            guestLogin.szPassword = passWord;
            // The 1011 reply is handled by GuestLoginResult, which saves the returned credentials.
            Network.NetworkClient.GetNetworkClient().SendMessage((UInt16)1010, (UInt16)1011, guestLogin);
        }
    }
    //检查玩家账号登录
    public void PlayerCheckLogin()
    {
        Protocol.C2LAccountLogin accoutLogin = new Protocol.C2LAccountLogin();
        String userName = lastUserName;
        String passWord = LastPassWord;

        // Unlike GuestCheckLogin, no empty check is made; the saved values are trimmed and sent as
        // they are.
        userName = userName.Trim();
        passWord = passWord.Trim();

        accoutLogin.uiServerId = getCurrentServer().uiServerId;

        // The account is identified by the platform uid kept by ClientMain rather than by a name
        // and password.
        accoutLogin.szUuid = SingletonBehaviour<ClientMain>.GetInst().m_puid;
        //海外平台必须传

        if (SingletonObject<CGameConfig>.GetInst().GetPlatform() == Protocol.EnumPlatform.EnumPlatform_google ||
            SingletonObject<CGameConfig>.GetInst().GetPlatform() == Protocol.EnumPlatform.EnumPlatform_mycard)
        {
            // The platform id is set only for the google and mycard platforms; other platforms
            // keep the message's default.
            accoutLogin.uiPlatId = 32;
        }

        // The 1004 reply is handled by PlayerLoginResult.
        Network.NetworkClient.GetNetworkClient().SendMessage((UInt16)1003, (UInt16)1004, accoutLogin);
    }

    //外部接口获取信息，账号密码登录
    public void RequestGuestLogin()
    {
        // The loading circle stays locked until a login-result handler unlocks it.
        SingletonObject<LoadingCircleMediator>.GetInst().SetLock(true);
        // Saving the operation lets RequestServerListResult run it again once the server list
        // arrives and the state has become checkLogin.
        CurrentOperate = PlayerOperate.clickScreen;
        m_currState.DoExecute(PlayerOperate.clickScreen);
    }
    //请求游戏服务器返回
    private void RequestServerListResult(global::System.IO.BinaryReader br)
    {
        SingletonObject<LoadingCircleMediator>.GetInst().Close(null);
        Protocol.L2CAckGameList msg = new Protocol.L2CAckGameList();
        msg.Read(br);
        // An empty or missing list shows a notice and leaves the previous server list untouched.
        if (msg.gameServerList == null || msg.gameServerList.Count == 0)
        {
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100004u), PopFrameType.singleOkButton);
            return;
        }
        //按照id排序
        msg.gameServerList.Sort(delegate (Protocol.ServerAddressInfo a, Protocol.ServerAddressInfo b)
        {
            // Sorted ascending by id. The loop below walks the list backwards, so
            // serverAddressList ends up in descending id order and its first entry, the default
            // from getCurrentServer, has the highest id. Example: ids 3,1,2 become 1,2,3 and then
            // the list 3,2,1.
            return a.uiServerId.CompareTo(b.uiServerId);
        });
        if (serverAddressList.Count > 0)
        {
            serverAddressList.Clear();
        }
        String localServer = selectedServer;
        int iSize = msg.gameServerList.Count;
        List<uint> serverIdList = new List<uint>();
        for (int i = iSize-1; i >= 0; i--)
        {
            // Duplicate ids are logged and skipped; only the first one met in this backward walk
            // is kept.
            if (serverIdList.Contains(msg.gameServerList[i].uiServerId))
            {
                MyLog.LogError("Error:Have the same server id " + msg.gameServerList[i].uiServerId);
                continue;
            }
            else
            {
                CServerAddressInfo server = new CServerAddressInfo();
                server.szIp = msg.gameServerList[i].szIp;
                server.uiPort = msg.gameServerList[i].uiPort;
                server.uiServerId = msg.gameServerList[i].uiServerId;
                server.name = msg.gameServerList[i].szServerName;
                serverAddressList.Add(server);
                serverIdList.Add(msg.gameServerList[i].uiServerId);
                //选择默认服务器
                if (localServer != string.Empty && server.uiServerId == UInt32.Parse(localServer))
                {
                    CurrentChooseServer = server;
                }
            }
        }
        // After the UI refreshes, the flow enters checkLogin and runs the saved operation again,
        // so a login request made before the list arrived goes through now.
        SingletonObject<LoginMediator>.GetInst().ChangeLoginInfo();
        EnterState(global::ConnectState.checkLogin);
        m_currState.DoExecute(CurrentOperate);
    }

    //账号验证返回
    private void PlayerLoginResult(global::System.IO.BinaryReader br)
    {
        Protocol.L2CAccountLoginResult pLogin = new Protocol.L2CAccountLoginResult();
        pLogin.Read(br);
        // Unlocks the loading circle that RequestGuestLogin locked, whatever the result.
        SingletonObject<LoadingCircleMediator>.GetInst().SetLock(false);
        PopFrameMediator _f = SingletonObject<PopFrameMediator>.GetInst();
        switch (pLogin.uiResult)
        {
            case 1001:
                // The account id is stored before the state check, so getAccountId is up to date
                // even when the flow does not continue.
                accountId = pLogin.uiAccountId;
                // The reply is acted on only while still in checkLogin; a late reply after the
                // flow has moved on is ignored.
                if (m_currState.GetState() != global::ConnectState.checkLogin)
                    return;
                EnterState(global::ConnectState.connectGameServer);
                ConnectGameServer();
                break;
            case 1003:
                //没有账号   
                MobileTextStream.DeleteFile(UnityEngine.Application.persistentDataPath, "loginInfo.txt");
                _f.SetPopFrameText(CGUITextLoader.GetText(9100006u), PopFrameType.singleOkButton);
                break;
        }
    }
    //游客登录返回
    private void GuestLoginResult(global::System.IO.BinaryReader br)
    {
        Protocol.L2CGuestLoginResult pLogin = new Protocol.L2CGuestLoginResult();
        pLogin.Read(br);
        SingletonObject<LoadingCircleMediator>.GetInst().SetLock(false);
        PopFrameMediator _f = SingletonObject<PopFrameMediator>.GetInst();
        switch (pLogin.uiResult)
        {
            case 1001:
                // The guest credentials returned by the server are saved to the login file before
                // the game-server step.
                setAccoutLocalText(pLogin);
                if (m_currState.GetState() != global::ConnectState.checkLogin) return;
                EnterState(global::ConnectState.connectGameServer);
                ConnectGameServer();
                break;
            case 1003:
                //没有账号   
                MobileTextStream.DeleteFile(UnityEngine.Application.persistentDataPath, "loginInfo.txt");
                _f.SetPopFrameText(CGUITextLoader.GetText(9100006u), PopFrameType.singleOkButton);
                break;
        }
    }
    //检查账号验证
    private void CheckAccoutResult(global::System.IO.BinaryReader br)
    {
        //暂时没有数据内容
    }
    //游戏开启返回
    private void GameStartResult(global::System.IO.BinaryReader br)
    {
        Protocol.G2CLoginGameResult pGameCheck = new Protocol.G2CLoginGameResult();
        pGameCheck.Read(br);
        PopFrameMediator _f = global::SingletonObject<PopFrameMediator>.GetInst();
        switch (pGameCheck.uiResult)
        {
            // Only these two results show a message; other results are ignored.
            case 1096:
                _f.SetPopFrameText(CGUITextLoader.GetText(9100148u), PopFrameType.singleOkButton);
                break;
            case 1097:
                _f.SetPopFrameText(CGUITextLoader.GetText(9100149u), PopFrameType.singleOkButton);
                break;
        }
    }
    //登录游戏服务器返回
    private void LoginGameServerResult(global::System.IO.BinaryReader br)
    {
        Protocol.G2CQueryRoleResult serverList = new Protocol.G2CQueryRoleResult();
        serverList.Read(br);
        // Both success results lead to the same steps: rebuild the role list, enter chooseRole,
        // release the account scene and load the role-selection scene, whose LoadSceneCompleted
        // builds the avatars.
        switch (serverList.uiResult)
        {
            //角色查询返回--账户下无角色,进入选角界面
            case 1036:
                // For an account with no roles, a registration report is sent over HTTP first,
                // signed with an MD5 of the query fields.
                SingletonBehaviour<ClientMain>.GetInst().SendHttp("http://203.0.113.10/gat_data/interface.php?" + "c=registered" + "&appid=" + ClientConfig.AppKey + "&channel_name=" + ClientConfig.Qudao + "&account=" + SingletonBehaviour<ClientMain>.GetInst().m_puid + "&password=" + "&date=" + SingletonBehaviour<ClientMain>.GetInst().GetLongTime() + "&sign=" + SingletonBehaviour<ClientMain>.GetInst().GetMD5("appid=" + ClientConfig.AppKey + "&channel_name=" + ClientConfig.Qudao + "&account=" + SingletonBehaviour<ClientMain>.GetInst().m_puid + "&date" + SingletonBehaviour<ClientMain>.GetInst().GetLongTime() + "SIGN_KEY_PLACEHOLDER"));
                InitAvatarList(serverList);
                EnterState(global::ConnectState.chooseRole);
                SingletonObject<AccountScene>.GetInst().Release();
                global::SingletonObject<CLoginSceneLoading>.GetInst().EnterScene(10010001u, true);
                break;
            //角色查询返回--有角色，进入选角界面
            case 1035:
                InitAvatarList(serverList);
                EnterState(global::ConnectState.chooseRole);
                SingletonObject<AccountScene>.GetInst().Release();
                global::SingletonObject<CLoginSceneLoading>.GetInst().EnterScene(10010001u, true);
                break;
            //角色查询返回--查询失败
            case 1034:
                // A failed query leaves the state and the scene unchanged.
                break;
        }
    }
    //创建新角色
    private void CreatNewRoleResult(global::System.IO.BinaryReader br)
    {
        Protocol.G2CCreateRoleResult createRole = new Protocol.G2CCreateRoleResult();
        createRole.Read(br);
        PopFrameMediator _f = global::SingletonObject<PopFrameMediator>.GetInst();
        switch (createRole.uiResult)
        {
            //角色创建结果--成功
            case 1038:
                // A role whose job is already listed is logged and not added again, which keeps
                // one role per job.
                for (int i = 0, length = avatarList.Count; i < length; i++)
                {
                    if (avatarList[i].uiPlayerJob == createRole.sNewAvatarInfo.uiPlayerJob)
                    {
                        MyLog.LogError("Error : creat the same role job");
                        return;
                    }
                }
                // The new role is copied field by field into the list used by the selection scene
                // and by IsCreatJob.
                CCharacterInfo role = new CCharacterInfo();
                role.uiAccountId = createRole.sNewAvatarInfo.uiAccountId;
                role.uiClothesId = createRole.sNewAvatarInfo.uiClothesId;
                role.uiPlayerId = createRole.sNewAvatarInfo.uiPlayerId;
                role.uiPlayerJob = createRole.sNewAvatarInfo.uiPlayerJob;
                role.uiPlayerLevel = createRole.sNewAvatarInfo.uiPlayerLevel;
                role.uiWeaponId = createRole.sNewAvatarInfo.uiWeaponId;
                avatarList.Add(role);
                break;
            //角色创建结果--角色已存在
            case 1039:
                _f.SetPopFrameText(CGUITextLoader.GetText(9100013u), PopFrameType.singleOkButton);
                break;
            //角色创建结果--创建失败
            case 1037:
                _f.SetPopFrameText(CGUITextLoader.GetText(9100016u), PopFrameType.singleOkButton);
                break;
            //角色创建结果--已有巅峰角色
            case 1040:
                _f.SetPopFrameText(CGUITextLoader.GetText(9100017u), PopFrameType.singleOkButton);
                break;
        }
    }
    //被服务器断线
    private void warnDisconnect(global::System.IO.BinaryReader br)
    {
        // The connection is closed before the popup is shown, and confirming it returns to the
        // account screen.
        Protocol.C2GReloginByOtherConfirm pBackLogin = new Protocol.C2GReloginByOtherConfirm();
        pBackLogin.uiAccountId = getAccountId();
        Network.NetworkClient.GetNetworkClient().Close();
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100012u), PopFrameType.singleOkButton, delegate
        {
            BackToAccountScene();
        });
    }
    //进入游戏返回
    private void JoinGameResult(global::System.IO.BinaryReader br)
    {
        // Chapter state is checked before the login scene is released.
        global::CPlayer player = SingletonObject<CPlayer>.GetInst();
        player.CheckChapterState();
        this.Release();
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android, only the HaiwaiMyCard and HaiwaiGoogle platform types run the purchase
            // consume step with the player id.
            if (SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle)
            {
               SingletonBehaviour<ExternalInterface>.GetInst().GoogleConsume(player.GetPlayerInfo().uiPlayerId.ToString());
            }
        }
        //执行首次进入函数
        global::SingletonObject<HomeMainMediator>.GetInst().FirstOpen = true;
        EnterState(global::ConnectState.enterGame);
    }
    //请求进入游戏
    public void JoinGame( string strName)
    {
        // The avatar is the one whose job matches currentSelectJob, which the rotation methods
        // change.
        LoginAvatar avatar = GetCurrentAvatar();
        if (avatar == null)
        {
            global::MyLog.LogError("Error: the current avatar is null");
            return;
        }
        CCharacterInfo role = avatar.GetRoleInfo();
        if (role == null)
        {
            MyLog.LogError("Error : mLoginAvatar can not null");
            return;
        }
        // A job of 0 marks an invalid role, so no request is sent.
        if (role.uiPlayerJob == 0)
        {
            MyLog.LogError("Error : uiPlayerJob can not 0");
            return;
        }
        Protocol.C2GEnterGameInfo pEntry = new Protocol.C2GEnterGameInfo();
        pEntry.uiAccountId = role.uiAccountId;
        pEntry.uiPlayerId = role.uiPlayerId;
        pEntry.uiProfessionId = role.uiPlayerJob;
        pEntry.szUserName = strName;
        // The server answers with the 3019 message, which JoinGameResult handles.
        Network.NetworkClient.GetNetworkClient().SendMessage((UInt16)3010, pEntry);
        // clickBegin blocks further platform rotations, and currentLoginJob records which role is
        // being entered.
        CurrentOperate = PlayerOperate.clickBegin;
        currentLoginJob = role.uiPlayerJob;
    }
   
    //初始化角色列表
    private void InitAvatarList(Protocol.G2CQueryRoleResult msg)
    {
        // The list is rebuilt from scratch on every role query.
        if (avatarList.Count > 0)
        {
            avatarList.Clear();
        }
        List<uint> jobList = new List<uint>();
        for (int i = 0, length = msg.avatarList.Count; i < length; i++)
        {
            // At most one role per job is kept; later duplicates are logged and dropped.
            if (jobList.Contains(msg.avatarList[i].uiPlayerJob))
            {
                MyLog.LogError("Error:Have the same job id " + msg.avatarList[i].uiPlayerJob);
                continue;
            }               
            else
            {
                CCharacterInfo role = new CCharacterInfo();
                role.uiAccountId = msg.avatarList[i].uiAccountId;
                // Zero ids are logged but the role is still added.
                if (role.uiAccountId == 0)
                {
                    MyLog.LogError("Error : uiAccountId can not 0");
                }
                role.uiPlayerId = msg.avatarList[i].uiPlayerId;
                if (role.uiPlayerId == 0)
                {
                    MyLog.LogError("Error : uiPlayerId can not 0");
                }
                role.uiPlayerJob = msg.avatarList[i].uiPlayerJob;
                if (role.uiPlayerJob == 0)
                {
                    MyLog.LogError("Error : uiPlayerJob can not 0");
                }
                role.uiClothesId = msg.avatarList[i].uiClothesId;
                if (role.uiClothesId == 0)
                {
                    MyLog.LogError(msg.avatarList[i].uiAccountId +
                        "Error : uiClothesId can not 0" + msg.avatarList[i].uiPlayerId);
                }
                role.uiWeaponId = msg.avatarList[i].uiWeaponId;
                if (role.uiWeaponId == 0)
                {
                    MyLog.LogError("Error : uiWeaponId can not 0");
                }
                role.uiPlayerLevel = msg.avatarList[i].uiPlayerLevel;
                role.strPlayerName = msg.avatarList[i].strPlayerName;
                avatarList.Add(role);
                jobList.Add(msg.avatarList[i].uiPlayerJob);
                //储存上次登录角色
                if (msg.avatarList[i].uiPlayerJob == msg.uiLastLoginId)
                {
                    currentLoginJob = role.uiPlayerJob;
                }
            }
        }
    }
    //获取本地存储账号信息
    private string  getLocalText(byte index)
    {
        ArrayList arrayList = global::MobileTextStream.LoadFile(UnityEngine.Application.persistentDataPath, "loginInfo.txt");
        String textArray = null;
        string[] information = null;
        char[] separator = new char[] { '/' };
        if (arrayList != null && arrayList.Count > 0)
        {
            textArray = (String)arrayList[0];
            // Only the first line of the file is read. Without a '/', null is returned.
            if (textArray == null||!textArray.Contains("/")) return null;
            textArray.Replace(" ", string.Empty);
            information =textArray.Split(separator);
            // The line must have at least three '/'-separated parts: user, password and server id
            // in that order. Example: "abc/xyz/5" gives "5" for index 2.
            if (information.Length < 3) return null;
            return information[index];   
        }
        return null;
    }
    //存储账户密码
    private void setAccoutLocalText(Protocol.L2CGuestLoginResult msg)
    {
        userName_ = msg.szUser.ToString();
        passWord_ = msg.szPassword.ToString();
        accountId = msg.uiAccountId;
        // Writes the line in the user/password/serverId layout that getLocalText parses.
        global::MobileTextStream.CreateFile(UnityEngine.Application.persistentDataPath, "loginInfo.txt", userName_ + "/" + passWord_ + "/" + CurrentChooseServer.uiServerId);
    }
    //最后登录用户
    public string lastUserName
    {
        get
        {
            // Loaded once. A missing or empty value is cached as an empty string, so later reads
            // do not open the file again.
            if (userName_ == null)
            {
                String textArray =getLocalText(0);
                if (string.IsNullOrEmpty(textArray))
                {
                    userName_ = string.Empty;
                }
                else
                {
                    userName_ = textArray;
                }
            }
            return userName_;
        }
        set
        {
            // Null is ignored, so the cached value can only be replaced with a real string.
            if(value!=null)
                userName_ = value;
        }
    }
    //最后登录密码
    public string LastPassWord
    {
        get
        {
            // Same lazy load as lastUserName, using field 1 of the saved line.
            if (passWord_ == null)
            {
                String textArray = getLocalText(1);
                if (string.IsNullOrEmpty(textArray))
                {
                    passWord_ = string.Empty;
                }
                else
                {
                    passWord_ = textArray;
                }
            }
            return passWord_;
        }
        set
        {
            // Null is ignored; a null assignment keeps the current value.
            if(value!=null)
                passWord_ = value;
        }
    }
    //最后服务器
    public string selectedServer
    {
        get
        {
            // Field 2 of the saved line, the server id as a decimal string; empty means no saved
            // server.
            if (selectedServer_ == null)
            {
                String textArray = getLocalText(2);
                if (string.IsNullOrEmpty(textArray))
                {
                    selectedServer_ = string.Empty;
                }
                else
                {
                    selectedServer_ = textArray;
                }
            }
            return selectedServer_;
        }
        set
        {
            if(value!=null)
                selectedServer_ = value;
        }
    }

    //设置当前服务器
    public void SetCurrentServer(CServerAddressInfo current)
    {
        // A null argument is ignored, which keeps the current choice and the UI as they are.
        if (current != null)
        {
            CurrentChooseServer = current;
            SingletonObject<LoginMediator>.GetInst().ChangeLoginInfo();
        }
    }

    //读取当前服务器
    public CServerAddressInfo getCurrentServer()
    {
        // Returns null only while no server list is loaded. Otherwise the first entry, the highest
        // id, becomes the current choice if none was set.
        if (serverAddressList == null || serverAddressList.Count == 0)
            return null;
        if (CurrentChooseServer == null)
        {
            CurrentChooseServer = serverAddressList[0];
        }
        return CurrentChooseServer;
    }

    //读取上一次服务器
    public CServerAddressInfo getLastServer()
    {
        string localServer = selectedServer;
        for (int i = 0, length = serverAddressList.Count; i < length; i++)
        {
            // An empty saved id matches nothing, so null is returned.
            if (localServer != string.Empty &&
                serverAddressList[i].uiServerId == UInt32.Parse(localServer))
            {
                return serverAddressList[i];
            }
        }
        return null;
    }

    //读取服务器列表
    public List<CServerAddressInfo> getServerAddressList()
    {
        return serverAddressList;
    }

    //读取账号ID
    public ulong getAccountId()
    {
        return accountId;
    }
    //设置昵称
    public void RequestSetNickName(string nickName)
    {
        Protocol.C2GSetUserName pName = new Protocol.C2GSetUserName();
        pName.szUserName = nickName;
        // Sends the name request with reply id 3008; no handler for 3008 is bound in
        // RegisteMessages.
        Network.NetworkClient.GetNetworkClient().SendMessage((UInt16)3006, (UInt16)3008, pName);
    }
    //是否创建过同类职业
    public bool IsCreatJob(uint job)
    {
        // True if any listed role already has this job.
        for (int i = 0, length = avatarList.Count; i < length; i++)
        {
            if (job == avatarList[i].uiPlayerJob)
            {
                return true;
            }
        }
        return false;
    }
    //检查是否免费选择职业
    public bool IsCreatMaster()
    {
        // True if any listed role has reached level 40.
        for (int i = 0, length = avatarList.Count; i < length; i++)
        {
            if (avatarList[i].uiPlayerLevel >= 40)
            {
               return true;
            }
        }
        return false;
    }
    //获得当前登录的职业等级
    public CCharacterInfo  GetCurrentLoginAvatar()
    {
        // Looks up the role whose job equals currentLoginJob, as set from the last login or by
        // JoinGame. Logs and returns null when none matches.
        for (int i = 0, imax = avatarList.Count; i < imax; i++)
        {
            if (avatarList[i].uiPlayerJob == currentLoginJob)
                return avatarList[i];
        }
        UnityEngine.Debug.LogError("============Current Login Avatar is Null!============");
        return null;
    }
    public CharacterJob GetCurrentSelectJob()
    {
        return currentSelectJob;
    }
    //加载场景完成
    protected override void LoadSceneCompleted(GameObject o, params object[] args)
    {
        base.LoadSceneCompleted(o, args);
        o.transform.position = Vector3.zero;
        // Without the platform object, none of the role models or camera settings below are set
        // up.
        chooseScene = o.transform.Find("a_pingtai_01");
        if (chooseScene == null)
        {
            return;
        }
        Common.SetObjectAlllayer(chooseScene.gameObject, 10);
        chooseScene.transform.localRotation = Quaternion.Euler(Vector3.zero);
        // Avatars are rebuilt each time the scene loads, reusing the list when it already exists.
        if (roleArray == null)
        {
            roleArray = new List<LoginAvatar>();
        }
        else
        {
            roleArray.Clear();
        }
        Dictionary<uint, CPlayerConfig> baseConfig = SingletonObject<CStaticDownload<CPlayerConfig>>.GetInst().GetDict();
        LoginAvatar _loginAvatar = null;
        CCharacterInfo avatar = null;
        CPlayerConfig player = null;
        // Each entry in the player config gets one avatar. A job with no real role gets a
        // placeholder using the config's ShowEquip[1] as clothes and ShowEquip[0] as weapon.
        foreach (KeyValuePair<uint, CPlayerConfig> kvp in baseConfig)
        {
            player = SingletonObject<CStaticDownload<CPlayerConfig>>.GetInst().GetStaticInfo(kvp.Key);
            _loginAvatar = new LoginAvatar();
            for (int i = 0, length = avatarList.Count; i < length; i++)
            {
                if (avatarList[i].uiPlayerJob == kvp.Key)
                {
                    avatar = avatarList[i];
                    break;
                }
            }
            if (avatar == null)
            {
                avatar = new CCharacterInfo();
                avatar.uiAccountId = accountId;
                avatar.uiPlayerId = 0;
                avatar.uiPlayerJob = kvp.Key;
                avatar.uiPlayerLevel = 0;
                avatar.uiClothesId = player.ShowEquip[1];
                avatar.uiWeaponId = player.ShowEquip[0];
            }
            _loginAvatar.Creat(avatar, chooseScene);
            roleArray.Add(_loginAvatar);
            // Clearing it keeps a match from one job out of the next job's check.
            avatar = null;
        }
        // Turns the platform to face the last-login job and selects that job. When currentLoginJob
        // is 0, the platform keeps zero rotation and the previous selection.
        if (currentLoginJob != 0)
        {
            switch (currentLoginJob)
            {
                case 11000001:
                    currentSelectJob = CharacterJob.chiKe;
                    chooseScene.transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
                    break;
                case 11000003:
                    currentSelectJob = CharacterJob.faShi;
                    chooseScene.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                    break;
                case 11000004:
                    currentSelectJob = CharacterJob.zhaohuanshi;
                    chooseScene.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    break;
                default:
                    currentSelectJob = CharacterJob.shengwushi;
                    chooseScene.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    break;
            }
        }
        //添加拖动角色组件
        GameObject boxColliderObject = new GameObject();
        boxColliderObject.transform.parent = o.transform;
        boxColliderObject.name = "BoxCollider";
        boxColliderObject.transform.localPosition = Vector3.zero;
        boxColliderObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        boxColliderObject.transform.localScale = new Vector3(1f, 1f, 1f);
        // The collider gives drag input a fixed area on the scene root.
        BoxCollider collider = boxColliderObject.AddComponent<BoxCollider>();
        if (collider != null)
        {
            collider.isTrigger = false;
            collider.center = new Vector3(-7.84f, -2.06f, -2.5f);
            collider.size = new Vector3(4.8f, 1.92f, 1f);
        }

        CCamera loginCamera = SingletonObject<CCamera>.GetInst();
        Camera pLoginCamera = null;
        Transform tran = null;
        GameObject cameraObj = loginCamera.GetCameraObj();
        cameraObj.layer = 11;
        pLoginCamera = loginCamera.GetCamera();
        if (pLoginCamera != null)
        {
            // The login camera renders layers 9, 10 and 11, which the platform, scene camera and
            // lights below are assigned to.
            pLoginCamera.cullingMask = (1 << 9) | (1 << 10) | (1 << 11);
            Camera uiCamera = SingletonObject<SelectRoleMediator>.GetInst().MyCamera;

            Vector3 temp = uiCamera.transform.localPosition;
            // Measures on screen how wide 372 units to the right of the UI camera are, then
            // narrows the 3D camera's viewport by that width. Example: Screen.width 1920 and len
            // 480 give a width of 0.75.
            Vector3 temp2 = uiCamera.transform.localPosition + new Vector3(372, 0, 0);

            temp2 = uiCamera.WorldToScreenPoint(uiCamera.transform.TransformPoint(temp2));
            temp = uiCamera.WorldToScreenPoint(uiCamera.transform.TransformPoint(temp));

            float len = System.Math.Abs((temp2 - temp).x);

            pLoginCamera.rect = new Rect(0, 0, (Screen.width - len) / Screen.width, 1);
        }
        EasyTouch.SetEnabled(true);
        EasyTouch.SetEnable2FingersGesture(false);
        // The drag component is added only once, even when the scene loads again.
        EasyDragRole dragRole = chooseScene.gameObject.GetComponent<EasyDragRole>();
        if (dragRole == null)
        {
            chooseScene.gameObject.AddComponent<EasyDragRole>();
        }
        SingletonObject<CCamera>.GetInst().SetEasyTouch(pLoginCamera.gameObject);
        tran = o.transform.Find("Main Camera_changjing");
        if (tran != null)
        {
            pLoginCamera = tran.gameObject.GetComponent<Camera>();
            if (pLoginCamera != null)
            {
                pLoginCamera.gameObject.layer = 10;
                // The scene camera renders only layer 10.
                pLoginCamera.cullingMask = 1 << 10;
            }
        }
        tran = o.transform.Find("Plane");
        if (tran != null)
        {
            tran.localScale = new Vector3(2f, 1f, 1f);
            tran.gameObject.layer = 10;
        }
        tran = o.transform.Find("texiao");
        Common.SetObjectAlllayer(tran.gameObject, 10);
        //修改灯光
        Light[] lights = o.GetComponentsInChildren<Light>();
        for (int i = 0, length = lights.Length; i < length; i++)
        {
            // Directional lights affect only layer 11 and point lights only layer 10, which keeps
            // the two lighting setups apart.
            if (lights[i].type == UnityEngine.LightType.Directional)
            {
                lights[i].cullingMask = 1 << 11;
            }
            else if (lights[i].type == UnityEngine.LightType.Point)
            {
                lights[i].cullingMask = 1 << 10;
            }
        }
    }
    public override void Release()
    {
        // Releases every avatar before the base scene, then turns off touch input that
        // LoadSceneCompleted turned on.
        chooseScene = null;
        for (int i = 0, length = roleArray.Count; i < length; i++)
        {
            roleArray[i].Release(eObjectDestroyType.Memory);
        }
        roleArray.Clear();
        base.Release();
        EasyTouch.SetEnabled(false);
    }
    public override void Update()
    {
        base.Update();
        // Avatars are updated only after LoadSceneCompleted has created the list.
        if (roleArray == null) return;
        for (int i = 0, length = roleArray.Count; i < length; i++)
        {
            roleArray[i].Updata();
        }
    }
    //获取当前动画
    public LoginAvatar GetCurrentAvatar()
    {
        if (roleArray == null)
            return null;
        for (int i = 0, length = roleArray.Count; i < length; i++)
        {
            // Matches currentSelectJob, so the result changes as soon as a rotation starts, not
            // when it finishes.
            if (roleArray[i].GetLoginAvatarjob() == currentSelectJob)
                return roleArray[i];
        }
        return null;
    }
    //从家园回到登录界面:为防止延迟问题造成服务器同步问题
    //在此执行登录场景
    public void HomeBackToLogin()
    {
        isRotate = false;
        // The flow goes back to chooseRole with clickScreen, which lets the platform rotate again.
        EnterState(ConnectState.chooseRole);
        CurrentOperate = PlayerOperate.clickScreen;
        //根据角色信息更新等级武器信息
        stHomeAvatarInfo pInfo = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo();
        // Copies level, weapon and clothes from the home avatar into the matching role, so the
        // role is up to date before the scene rebuilds.
        for (int i = 0, length = avatarList.Count; i < length; i++)
        {
            if (pInfo.uiPlayerJob == avatarList[i].uiPlayerJob)
            {
                avatarList[i].uiPlayerLevel = pInfo.uiPlayerLevel;
                avatarList[i].uiWeaponId = pInfo.uiWeaponID;
                avatarList[i].uiClothesId = pInfo.uiClothesID;
                break;
            }
        }
        Protocol.C2GLoginCheckInfo pRequest = new Protocol.C2GLoginCheckInfo();

        pRequest.uiAccountId = getAccountId();
        // Sends the same login check as ConnectSuccess, so the 3004 reply goes through
        // LoginGameServerResult and the role-selection scene loads again.
        Network.NetworkClient.GetNetworkClient().SendMessageNoResend((UInt16)3001, (UInt16)3004, pRequest);
    }      
    public void TweenRotationLeft()
    {
        // Ignored while a rotation is running, while the nickname panel is open, or after JoinGame
        // has set clickBegin.
        if (isRotate || SingletonObject<NickNameMediator>.GetInst().IsOpen == true) return;
        if (CurrentOperate == PlayerOperate.clickBegin) return;
        isRotate = true;
        int index = (int)currentSelectJob;
        --index;
        // Jobs are treated as 1 to 4 and wrap around. Example: stepping left from 1 gives 0, which
        // wraps to 4.
        if (index < 1)
        {
            index = 4;
        }
        LoginAvatar preAvatar = GetCurrentAvatar();
        if (preAvatar != null)
        {
            // The previous avatar plays its return animation before the selection changes.
            preAvatar.EnterState(eloginActionState.degnlu_HuiWei);
        }
        currentSelectJob = ((CharacterJob)index);
        // The target is 90 degrees further around the Y axis. isRotate stays set for the 0.8
        // second tween until OnRotationComplete clears it.
        Vector3 rotation = chooseScene.localRotation.eulerAngles + new Vector3(0, 90f, 0);
        iTween.RotateTo(chooseScene.gameObject, iTween.Hash("rotation", chooseScene.localRotation * rotation,
            "time", 0.8f,
            "oncomplete", new OnCallBack(OnRotationComplete)));
        SingletonObject<SelectRoleMediator>.GetInst().RefreshAllAvatar();
    }
    public void TweenRotationRight()
    {
        if (isRotate || SingletonObject<NickNameMediator>.GetInst().IsOpen == true) return;
        if (CurrentOperate == PlayerOperate.clickBegin) return;
        isRotate = true;
        int index = (int)currentSelectJob;
        ++index;
        // Stepping right from 4 wraps to 1, the mirror of the left rotation.
        if (index > 4)
        {
            index = 1;
        }

        LoginAvatar preAvatar = GetCurrentAvatar();
        if (preAvatar != null)
        {
            preAvatar.EnterState(eloginActionState.degnlu_HuiWei);
        }

        currentSelectJob = ((CharacterJob)index);
        // Turns 90 degrees the other way around Y, with the same timing and completion callback as
        // the left rotation.
        Vector3 rotation = chooseScene.localRotation.eulerAngles - new Vector3(0, 90f, 0);
        iTween.RotateTo(chooseScene.gameObject, iTween.Hash("rotation", chooseScene.localRotation * rotation,
            "time", 0.8f,
            "oncomplete", new OnCallBack(OnRotationComplete)));
        SingletonObject<SelectRoleMediator>.GetInst().RefreshAllAvatar();
    }
    private void OnRotationComplete(params object[] args)
    {
        // Clears the rotation lock, then puts the newly selected avatar into its login pose.
        isRotate = false;
        if (roleArray == null)
            return;
        LoginAvatar currAvatar = GetCurrentAvatar();
        if (currAvatar != null)
        {
            currAvatar.EnterState(eloginActionState.dengLu_Pos);
        }
    }
}
