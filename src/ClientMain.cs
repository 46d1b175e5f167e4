using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ClientMain : SingletonBehaviour<ClientMain> {
    private const float EXIT_TIME = 2f; //点两次退出按钮的时间差

    // 游戏模式选择
    public eGameMode GameMode;
    // 平台选择
    public eVersionPlatform PlatformType;

    public int TestSceneID = 10010003;
    public byte PlayerLevel = 1;
    public eJobType TestJob = eJobType.Assassin;
    public int PartnerID = 12020302;
    public int MountID = 13000101;
    public int PetID = 14000101;
    public List<int> TestSkillID = new List<int>();

    private eGameState m_eCurrentState;

    public static int GameGuardkey1 = 0;
    public static int GameGuardkey2 = 0;
    bool m_copyDone;
    bool m_updateDone;
    bool m_initDone;

    public static bool IsSupportShadowRunTime = false;

    public bool m_useShadow = false;

    private CopyProgress m_copyProgress = new CopyProgress();
    private CopyProgress m_updateProgress = new CopyProgress();
    private List<AssetPackDownloadTaskMonitor> m_updateTasks = new List<AssetPackDownloadTaskMonitor>();

    private bool m_bshowTips = false;                                       //tips的显示
    private Int32 m_clickBackTimes = 0;                             //back键点击计数
    private float m_startClickTime = 0f;                            //记录开始点击back的时间
    private float m_endClickTime = 0f;                              //记录结束点击back的时间
    private bool m_bPressExit = false;

    private uint m_servertime = 0;
    private double m_servertimeD = 0;

    AndroidJavaObject jo;
    string m_consumeSku = "1";

    public string m_puid;

    public uint GetLongTime()
    {
        DateTime d = new DateTime(1970, 1, 1);
        DateTime t = DateTime.Now;
        TimeSpan s = t - d;
        TimeZone zone = TimeZone.CurrentTimeZone;
        TimeSpan span = zone.GetUtcOffset(t);
        s = s - span;
        return (uint)(s.TotalSeconds - m_servertimeD);
    }

    //获取保持成长的时间
    public uint GetGrowthReduceTime()
    {
        DateTime d = new DateTime(1970, 1, 1);
        DateTime t = DateTime.Now;

        if(t.Hour < 5)
        {
            t = new DateTime(t.Year, t.Month, t.Day, 5, 0, 0);
        }
        else
        {
            t = t.AddDays(1);
            t = new DateTime(t.Year, t.Month, t.Day, 5, 0, 0);
        }
        TimeSpan s = t - d;
        TimeZone zone = TimeZone.CurrentTimeZone;
        TimeSpan span = zone.GetUtcOffset(t);
        s = s - span;
        return (uint)(s.TotalSeconds - m_servertimeD);
    }

    public void SetServerTime(uint servertime)
    {
        m_servertime = servertime;
        DateTime d = new DateTime(1970, 1, 1);
        DateTime t = DateTime.Now;

        TimeSpan s = t - d;

        TimeZone zone = TimeZone.CurrentTimeZone;
        TimeSpan span = zone.GetUtcOffset(t);
        s = s - span;
        m_servertimeD = s.TotalSeconds - m_servertime;
    }

    private string Decode(string src) {
        byte[] srcBytes = MyConvert_Convert.StringToByteArray(src, "UTF-8");
        int length = srcBytes.Length;
        byte[] destBytes = new byte[length];
        destBytes[length - 1] = srcBytes[0];
        for (int i = 1; i < length; i++) {
            destBytes[i - 1] = (byte)(srcBytes[i] ^ 843);
        }
        return MyConvert_Convert.ByteArrayToString(destBytes, "UTF-8");
    }

    // Use this for initialization
    void Start() {
        ExternalInterface externalInterface = gameObject.AddComponent<ExternalInterface>();
        externalInterface.GetVersionName(); //获取游戏版本号

        switch (Application.platform) {
            // 独立平台
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
                {
                    ClientConfig.PLATFORM_MODE = ePlatformMode.PlatformMode_SELF; //设置独立平台环境
                    ClientConfig.FORMAL_VERSION = false;

                    break;
                }
            // 手机平台
            case RuntimePlatform.Android:
#if UNITY_ANDROID
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    ClientConfig.PLATFORM_MODE = ePlatformMode.PlatformMode_SELF; //设置独立平台环境
                    ClientConfig.FORMAL_VERSION = true;
                }
#endif
                break;
            case RuntimePlatform.IPhonePlayer:
                {
                    ClientConfig.FORMAL_VERSION = true;
                }
                break;
        }

        // 使用系统当前时间，初始化随机数种子，避免相同的随机数重复
        UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
        // 离开应用，不休眠。因为windows设备会被休眠
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // 随机数key1
        GameGuardkey1 = UnityEngine.Random.Range(100, 500);
        // 随机数key2
        GameGuardkey2 = UnityEngine.Random.Range(100000, 1000000);

        // 资源器初始化
        SingletonObject<ResourceManager>.GetInst().Init();
        // UI管理器初始化
        SingletonObject<UIManager>.GetInst().Init();
        // 网络层初始化
        Network.NetworkClient.GetNetworkClient().Init();
        Network.PVPNetworkClient.GetNetworkClient().Init();
        // 消息处理工厂初始化
        SingletonObject<MessageHandlerFactory>.GetInst().Init();
        // 客户端基础工厂初始化
        BaseFactory.Init();
        // 游戏配置初始化
        SingletonObject<CGameConfig>.GetInst().Init();
        // 音乐初始化
        SingletonObject<CMusicManager>.GetInst().Init(this.transform.gameObject);

        // 相机初始化
        SingletonObject<CCamera>.GetInst().Init();
        // 状态数据初始化
        stStateData.Init();

        // 剧情初始化
        SingletonObject<CStoryManage>.GetInst().Init();

        // 场景载入时，挂在的脚本隐藏，而游戏进程需要，只能挂在主入口，设置回调
        // 跳转场景时，不销毁当前挂载脚本
        DontDestroyOnLoad(gameObject);

        //设置碰撞层过滤属性
        IgnoreLayerCollision();

        //设置全局重力
        Physics.gravity = DEFINE.UNITY_SYSTEM_GRAVITY;

        SingletonObject<JiankangyouxiMediator>.GetInst().Open();
    }

    public IEnumerator UpdateLoadInfo() {
        while (true) {
            LoadHelp.Update();
            yield return new WaitForSeconds(0.02f);
        }
    }

    public void CheckUpdate() {
        if (ClientConfig.FORMAL_VERSION) {
            SingletonObject<CAssetPackManager>.GetInst().Init();
            if (!m_copyDone) {
                if (!m_updateDone)
                    StartCoroutine(SingletonObject<CAssetPackManager>.GetInst().UpdateResPack(m_updateProgress));
                m_copyDone = true;
            }
        } else {
            m_copyDone = true;
            m_updateDone = true;
        }
    }

    public void SetServerID(string serverid) {
        MyLog.Log("  ______________________________________________________SetServerID : " + serverid);
        ClientConfig.ServerID = serverid;
    }

    public void SetResourceIP(string ip) {
        MyLog.Log("SetResourceIP : " + ip);
        ClientConfig.ResourceIP = ip;
    }

    public void SetAccountIP(string ip) {
        MyLog.Log(" SetAccountIP : " + ip);
        ClientConfig.AccountIP = ip;
    }

    public void SetAccountPort(int Port) {
        ClientConfig.AccountPort = Port;
    }

    public void CallHtmlFunction(string functionName, string args) {
        switch (Application.platform) {
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                MyLog.Log(" WebPlayer call : " + functionName + " , args : " + args);
                Application.ExternalCall(functionName, args);
                break;
        }
    }

    public void QuitGame() {
        switch (Application.platform) {
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                Application.Quit();
                break;
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                Application.ExternalCall("RefreshWebPlayer", string.Empty);
                break;
        }
    }

    public void AddDownLoadError(string s) {
        if (ClientConfig.DEBUG_MODE) {
            MyLog.LogError(s);
        }
    }

    // 设置当前游戏状态
    public void SetGameState(eGameState state) {
        m_eCurrentState = state;

        SingletonObject<UIManager>.GetInst().CloseAllWnd();

        // 界面跳转时，卸载当前预加载的场景
        if (state != eGameState.LOADING) {
            SingletonObject<CLoadingManager>.GetInst().Release();
        }

        Common.TimeScale = 1.0f;

        switch (m_eCurrentState) {
            case eGameState.LOADING:
                {
                    if (m_count > 0) {
                        SingletonObject<LoadingMediator>.GetInst().Open();
                    } else {
                        SingletonObject<JiankangyouxiMediator>.GetInst().Open();
                    }
                }
                break;
            case eGameState.Login: {
                    Debug.Log(TimerEx.CurTime);
                    m_count++;
                    if (GameMode == eGameMode.Test) {
                        SingletonObject<CBattleSceneLoading>.GetInst().EnterScene((uint)TestSceneID, true);
                    } else {
                        Handheld.PlayFullScreenMovie("op.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);

                        SingletonObject<LoginMediator>.GetInst().Open();

                        SingletonObject<LoginScene>.GetInst().ConnectLoginServer();
                    }
                }
                break;
            case eGameState.ChooseRole: {
                    SingletonObject<SelectRoleMediator>.GetInst().Open();
                }
                break;
            case eGameState.Home: {
                    SingletonObject<SystemAwardMediator>.GetInst().Open();
                    SingletonObject<ChatBubbleMediator>.GetInst().Open();
                    SingletonObject<HomeMainMediator>.GetInst().Open();
                    SingletonObject<HomeAvatarNameMediator>.GetInst().Open();
                    SingletonObject<NpcMediator>.GetInst().Open();
                    SingletonObject<CPlayer>.GetInst().UpdateAvatarInfoComponent();
                    SingletonObject<CHomeNpc>.GetInst().UpdateHomeNpcNameComponent();
                    if (SingletonObject<ConvoyManager>.GetInst().CurrentType == Protocol.EnumConvoyType.EnumConvoyType_reiki)
                    {
                        SingletonObject<ConvoyManager>.GetInst().getConvoyInfo(Protocol.EnumConvoyType.EnumConvoyType_reiki, false);
                        SingletonObject<CaijiMediator>.GetInst().Open();
                    }
                }
                break;
            case eGameState.WorldMap: {
                    BattlePVELevelMediator battlePVELevelMediator = SingletonObject<BattlePVELevelMediator>.GetInst();
                    battlePVELevelMediator.TweenOpen(battlePVELevelMediator.tweenType);
                }
                break;
            case eGameState.Battle: {
                    // 初始化流程
                    CPlayer pPlayer = SingletonObject<CPlayer>.GetInst();
                    uint curChapter = pPlayer.GetCurChapter();
                    if (curChapter == 0) {
                        SingletonObject<WorldDescMediator>.GetInst().Open();
                    } else {
                        SingletonObject<FlywordMediator>.GetInst().Open();
                        SingletonObject<TriggerManager>.GetInst().StartBattle();
                        SingletonBehaviour<ClientMain>.GetInst().EnterStory();
                    }
                }
                break;
            case eGameState.ArenaUI: {
                    SingletonObject<ArenaMediator>.GetInst().Open();
                }
                break;
            case eGameState.Convoy: {
                SingletonObject<ConvoyMediator>.GetInst().Open();
                }
                break;
            case eGameState.Union:
                SingletonObject<UnionMediator>.GetInst().Open();
                break;
            case eGameState.WorldMap2D:
                SingletonObject<WorldAreaMapMediator>.GetInst().WorldPanelReset();
                SingletonObject<WorldAreaMapMediator>.GetInst().Open();
                break;
            // 不存在状态
            default: {
                    return;
                }
        }
    }

    public void SDKLogin() {
        try {
            jo.Call("InitFanSDK");
        } catch {
        }
    }

    public void GetPuid(string puid) {
        m_puid = puid;
        SingletonObject<LoginMediator>.GetInst().SetStartButtonActive(true);
    }

    public void RefreshDemond(string args) {
        string[] strs = args.Split(new string[] { "exa*mple*sep*ara*tor" }, StringSplitOptions.None);
        if (strs.Length > 2) {
            string[] cost = strs[2].Split(new char[] {'|'});
            SingletonBehaviour<ExternalInterface>.GetInst().UM_Pay(double.Parse(cost[cost.Length-2]), (double)1, 1);
        }

        string localHash = "";
        localHash = SHA256(strs[3] + SingletonObject<CGameConfig>.GetInst().GoogleSecret);
        m_consumeSku = strs[4];
        SendHttp2("http://203.0.113.10/sdkNotify/google.php?purchase_data=" + strs[0] + "&data_signature=" + strs[1] + "&hash=" + localHash, (s) =>
        {
            SingletonBehaviour<ExternalInterface>.GetInst().callMyJavaMethod("GoogleConsumeAll", s);
        }, m_consumeSku);
    }

    public void RefreshDamond(string a) {
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip("test");
    }

    public static string SHA256(string str) {
        byte[] SHA256Data = System.Text.Encoding.UTF8.GetBytes(str);
        SHA256Managed Sha256 = new SHA256Managed();
        byte[] by = Sha256.ComputeHash(SHA256Data);
        return System.BitConverter.ToString(by).Replace("-", string.Empty).ToLower();
    }

    void EnterBattle(params object[] args) {
        // The opening story is over: the player's taps move and attack again.
        Avatar.m_OffHandelClick = false;
        SingletonObject<ChatBubbleMediator>.GetInst().Open();
        if (SingletonObject<CBattleSceneLoading>.GetInst().BattleType == eBattleType.Arena)
        {
            SingletonObject<ArenaResultMediator>.GetInst().Open();
        }
        else if(SingletonObject<CBattleSceneLoading>.GetInst().BattleType == eBattleType.Plunder)
        {
            SingletonObject<ArenaResultMediator>.GetInst().Open();
        }
        else
        {
            SingletonObject<HpFrameMediator>.GetInst().Open();
            SingletonObject<BattleInfoMediator>.GetInst().Open();

            if (SingletonObject<CBattleSceneLoading>.GetInst().BattleType == eBattleType.ClimbTower)
            {
                SingletonObject<ClimbTowerCountdown>.GetInst().Open();
            }
        }

        SingletonObject<BattleScene>.GetInst().InitProcess();
        SingletonBehaviour<ClientMain>.GetInst().EnterNewBieGuide();
    }

    void IgnoreLayerCollision() {
        //帮助体与狩猎对象的碰撞
        Physics.IgnoreLayerCollision(27, 12, true);
        //帮助体与移动障碍的碰撞
        Physics.IgnoreLayerCollision(27, 11, true);
        //帮助体与角色碰撞
        Physics.IgnoreLayerCollision(27, 15, true);
        //帮助体与技能的碰撞
        Physics.IgnoreLayerCollision(27, 23, true);

        //怪与角色碰撞
        Physics.IgnoreLayerCollision(15, 13, true);
        Physics.IgnoreLayerCollision(15, 17, true);

        Physics.IgnoreLayerCollision(9, 9, true);
        Physics.IgnoreLayerCollision(9, 15, true);
    }

    public void EnterNewBieGuide() {
        uint GuidID = SingletonObject<BattleScene>.GetInst().GetSceneLoader().guideID;
        uint chapterid = SingletonObject<BattleScene>.GetInst().GetSceneLoader().GetKey();
        uint state = SingletonObject<CPlayer>.GetInst().GetCurBattleInfo(chapterid);
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiCurChapter == 0) {
            SingletonObject<CPlayer>.GetInst().SetGuideStep(0);         //新手引导步骤
            SingletonObject<SkillBarMediator>.GetInst().SetSkillActiveInGuide(false);
        } else {
            SingletonObject<SkillBarMediator>.GetInst().SetSkillActiveInGuide(true);
        }

        if (GuidID == 0 || state > 0) {
            return;
        }

        CGuidLoader pGuidLoader = SingletonObject<CStaticDownload<CGuidLoader>>.GetInst().GetStaticInfo(GuidID);

        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiCurChapter == 0) {
            if (SingletonObject<NewBieGuidManager>.GetInst().CheckTriggerGuideByID()) {
                SingletonObject<NewBieGuidManager>.GetInst().InitNewBieGuid();
            }
        } else {
            if (SingletonObject<NewBieGuidManager>.GetInst().CheckTriggerGuideByID()) {
                SingletonObject<NewBieGuidManager>.GetInst().SetNGUILayerEventActive(false);
            }
        }
    }

    public void EnterStory() {
        uint BattleText = SingletonObject<BattleScene>.GetInst().GetSceneLoader().fightBeginText;
        uint chapterid = SingletonObject<BattleScene>.GetInst().GetSceneLoader().GetKey();
        uint state = SingletonObject<CPlayer>.GetInst().GetCurBattleInfo(chapterid);
        if (BattleText == 0 || state > 0) {
            this.EnterBattle();
        } else {
            Avatar.m_OffHandelClick = true;
            GameObject obj;
            SingletonObject<WeatherCommon>.GetInst().CreateCameraFadeObject(out obj, PrimitiveType.Quad);
            if (obj != null) {
                SingletonObject<WeatherCommon>.GetInst().AlphaFadeTo(obj, 0, 1, false, DelayFadeOut, obj, BattleText);
            }
        }
    }

    void DelayFadeOut(params object[] args) {
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, FadeScreenOut, args[0]);
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.3f, StartStory, args[1]);
    }

    void FadeScreenOut(params object[] args) {
        GameObject obj = args[0] as GameObject;
        SingletonObject<WeatherCommon>.GetInst().AlphaFadeTo(obj, 0.01f, 0, false, Complete, obj);
    }

    void StartStory(params object[] args) {
        uint storyid = (uint)args[0];
        SingletonObject<CStoryManage>.GetInst().SetInitStoryEffect(storyid, EnterBattle);
    }

    void Complete(params object[] args) {
        GameObject obj = args[0] as GameObject;
        if (obj != null) {
            GameObject.Destroy(obj);
        }
    }

    // 获取游戏状态
    public eGameState GetCurrentState() {
        return m_eCurrentState;
    }

    public void SendHttp(string url) {
        StartCoroutine(SendGet(url));
    }

    public string GetMD5(string msg) {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] data = Encoding.UTF8.GetBytes(msg);//将字符编码为一个字节序列  
        byte[] sData = md5.ComputeHash(data, 0, data.Length);//计算data字节数组的哈希值  
        md5.Clear();

        string destString = string.Empty;
        for (int i = 0; i < sData.Length; i++) {
            destString += Convert.ToString(sData[i], 16).PadLeft(2, '0');
        }
        destString = destString.PadLeft(32, '0');
        return destString;
    }

    IEnumerator SendGet(string _url) {
        WWW getData = new WWW(_url);
        yield return getData;

        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            Debug.Log(getData.text);//收到数据
        }
    }

    public void SendHttp2(string url, Action<string> act = null, string orderId = null) {
        StartCoroutine(SendGet2(url, act, orderId));
    }

    IEnumerator SendGet2(string _url, Action<string> act = null, string orderId = null) {
        WWW getData = new WWW(_url);
        yield return getData;

        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            Debug.Log(getData.text);//收到数据
            if (act != null) {
                act(orderId);
            }
        }
    }
    private GameObject tempgo;

    public void TweenValueTo(GameObject go, float from, float to) {
        tempgo = go;
        iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "easetype", iTween.EaseType.linear, "onupdate", "ChangeValue", "time", 0.3f));
    }

    public void TweenValueTo(GameObject go, float from, float to, float time) {
        tempgo = go;
        iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "easetype", iTween.EaseType.linear, "onupdate", "changevalue", "time", time, "oncomplete", "onComplete"));
    }

    public void LevelUpTweenValueTo(GameObject go, float from, float to) {
        tempgo = go;
        iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "easetype", iTween.EaseType.linear, "onupdate", "LevelUpChangeValue", "time", 0.3f));
    }

    //保持成长倒计时动画
    public void GrowthTweenValueTo(GameObject go, float from, float to, float time) {
        tempgo = go;
        iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "easetype", iTween.EaseType.linear, "onupdate", "GrowthChangeValue", "time", time, "oncomplete", "GrowthComplete"));
    }

    //进度条动画进度条动画
    void GrowthChangeValue(float f) {
        if (tempgo != null) {
            f = f - Mathf.Floor(f);
            tempgo.GetComponent<UIProgressBar>().value = f;
        }
    }

    void ChangeValue(float f) {
        if (tempgo != null) {
            f = f - Mathf.Floor(f);
            tempgo.GetComponent<UISprite>().fillAmount = f;
        }
    }

    void LevelUpChangeValue(float f) {
        if (tempgo != null) {
            f = f - Mathf.Floor(f);
            tempgo.GetComponent<UISlider>().value = f;
        }
    }

    void onComplete() {
        SingletonObject<ConvoyManager>.GetInst().getConvoyInfo(Protocol.EnumConvoyType.EnumConvoyType_supplies, false);
        iTween.Stop();
    }

    void GrowthComplete() {
        //保持成长结束
        
    }

    public void StopTween() {
        iTween.Stop(gameObject, "value");
    }

    void changevalue(float f) {
        tempgo.GetComponent<UISlider>().value = f;
    }

    bool m_beginDownload = false;
    public void BeginDownload() {
        m_beginDownload = true;
        CAssetPackManager.BeginDownload = m_beginDownload;
    }

    void Update() {
        TimerEx.UpdateTimeFrame();
        
        if (!m_copyDone) {
            if (m_copyProgress.totalCount > 0) {
                SingletonObject<JiankangyouxiMediator>.GetInst().FirstOpen(m_copyProgress.doneCount, m_copyProgress.totalCount);
                if (m_copyProgress.doneCount >= m_copyProgress.totalCount) {
                    m_copyDone = true;
                    PlayerPrefs.SetInt("resources_copied", 1);
                    StartCoroutine(SingletonObject<CAssetPackManager>.GetInst().UpdateResPack(m_updateProgress));
                } else if (m_copyProgress.failedCount > 0) {
                    m_copyDone = false;
                    Debug.LogError("Extract faided ,exit game");
                    this.QuitGame();
                }
            }
        } else {
            if(!m_updateDone) {
                if(m_updateProgress.downNew) {
                    SingletonObject<JiankangyouxiMediator>.GetInst().NewPack();
                }
                if (m_updateProgress.totalCount > 0 && !m_beginDownload) {
                    SingletonObject<JiankangyouxiMediator>.GetInst().ShowUpdate();
                }
                if(m_beginDownload) {
                    SingletonObject<JiankangyouxiMediator>.GetInst().UpdateResource(m_updateProgress.doneCount, m_updateProgress.totalCount);
                }
                if(m_updateProgress.finish)
                    m_updateDone = true;
            } else {
                if(!m_initDone) {
                    SingletonObject<ResourceManager>.GetInst().StartDownLoad();
                    StartCoroutine("UpdateLoadInfo");
                    m_initDone = true;               
                } else {
                    Network.NetworkClient.GetNetworkClient().UpdateRead();
                    Network.NetworkClient.GetNetworkClient().UpdateSend();
                    SingletonObject<TouchEffect2>.GetInst().ForUpdate();

                    if (!SingletonObject<CGameConfig>.GetInst().Pause) {

                        SingletonObject<UIManager>.GetInst().Update();
                        SingletonObject<CLoadingManager>.GetInst().Update();
                        SingletonObject<CMusicManager>.GetInst().Update();
                        SingletonObject<CParticleManager>.GetInst().Update();
                        SingletonObject<RenderAvatarMgr>.GetInst().Update();
                        SingletonObject<UnityCallBackManager>.GetInst().Update();

                        // 当前游戏状态
                        switch (m_eCurrentState) {
                            case eGameState.Battle: {
                                    SingletonObject<BattleScene>.GetInst().Update();
                                    SingletonObject<BattleGuide>.GetInst().Update();
                                    SingletonObject<CCamera>.GetInst().Update();
                                } break;

                            case eGameState.ChooseRole: {
                                    SingletonObject<LoginScene>.GetInst().Update();
                                } break;

                            case eGameState.Home: {
                                    // 场景相关
                                    SingletonObject<HomeScene>.GetInst().Update();
                                    SingletonObject<CCamera>.GetInst().Update();
                                } break;
                            case eGameState.Union:
                                SingletonObject<UnionScene>.GetInst().Update();
                                break;
                        }
                    }

                    SingletonObject<CStoryManage>.GetInst().Update();

                    if (Input.GetKeyDown(KeyCode.Escape)) {
                        if (m_bshowTips) {
                            if (m_clickBackTimes == 0) {
                                m_startClickTime = Time.realtimeSinceStartup;
                                m_clickBackTimes = 1;
                                SingletonBehaviour<ExternalInterface>.GetInst().callJavaMethod("showExitGameTips");
                            } else if (m_clickBackTimes == 1) {
                                m_clickBackTimes = 2;
                                m_endClickTime = Time.realtimeSinceStartup;
                            }
                        } else {
                            m_bPressExit = true;
                            SingletonBehaviour<ExternalInterface>.GetInst().callJavaMethod("showExitGameDia");
                        }

                        if (m_clickBackTimes != 0) {
                            if ((Time.realtimeSinceStartup - m_startClickTime) > EXIT_TIME) {
                                m_clickBackTimes = 0;
                                m_startClickTime = 0;
                                m_endClickTime = 0;
                            }
                            else if ((m_endClickTime - m_startClickTime) <= EXIT_TIME) {
                                if (m_clickBackTimes == 2) {
                                    m_clickBackTimes = 0;
                                    m_startClickTime = 0;
                                    m_endClickTime = 0;
                                    Application.Quit();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    void LateUpdate() {
        SingletonObject<UIManager>.GetInst().LateUpdate();
    }

    public void OnApplicationQuit() {
        Network.NetworkClient.GetNetworkClient().Close();
        this.StopAllCoroutines();
        GCAutoCollect.Collect();
    }


    void OnApplicationPause( bool pauseStatus ) {
        //pauseStatus = true
        //游戏不在前台
        if (pauseStatus) {
            if (m_bPressExit) {
                m_bPressExit = !m_bPressExit;
            } else {
                if (GetCurrentState() == eGameState.Battle) {
                    if (!SingletonObject<BattleScene>.GetInst().IsGameOver()) {
                        // 如果剧情正在播放
                        if (CBaseStory.IsInGameStory)
                        {
                            // 不弹出暂停界面
                            return;
                        }

                        SingletonObject<NewBieGuidManager>.GetInst().SetNGUILayerEventActive(true);
                        SingletonObject<PauseGameMediator>.GetInst().Open();
                        SingletonObject<CGameConfig>.GetInst().Pause = true;
                    }
                }
            }
        }
    }

    int m_count;

    public void SimArenaFignt(eBattleType eType) {
        StartCoroutine(SingletonObject<BattleScene>.GetInst().SimArenaFignt(eType));
    }

    private Dictionary<string, int> currMemoryObjects = new Dictionary<string, int>();
    private Dictionary<string, int> lastMemoryObjects = new Dictionary<string, int>();
}
