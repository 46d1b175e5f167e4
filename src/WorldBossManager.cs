/*
 * Keeps the client's list of world bosses, split by the level string from the static boss table
 * into an "s" list and a list for every other level, and drives the boss panels from server
 * replies. The public request methods send messages whose reply ids match the handlers bound in
 * RegisteMessages. Those handlers rebuild or patch the two lists, the helper list and the damage
 * ranking, then open mediators. A challenge runs in order: AskStartChallenge stores the chosen
 * boss, the 3353 reply loads the battle map, CompleteBossBattle reports the damage, and the 3355
 * reply shows the results. The BossEmerge and SSBossEmerge properties pass flag changes on to the
 * home screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class WorldBossManager : SingletonObject<WorldBossManager> {
    /// <summary>
    /// Bosses whose static level is "s". The find and boss-list handlers add only entries with HP
    /// above zero, and the invite handler adds nothing once five are held.
    /// </summary>
    public List<stBossInfo> m_stbiBossInfoList;

    /// <summary>
    /// Bosses of any other level; every path that adds an entry here first forces its uiVigor to 1.
    /// </summary>
    public List<stBossInfo> m_stbiSSBossInfoList;

    /// <summary>
    /// Players offered as helpers, cleared and rebuilt on each 3356 message.
    /// </summary>
    public List<stHelperInfo> m_stpbiHelperList;

    /// <summary>
    /// Damage ranking for the boss in the last 3364 reply; rows with zero damage are left out.
    /// </summary>
    public List<stDamageRank> m_stdrDamageRank;

    public stBossBattleResult m_stbbBattleinfo;

    /// <summary>
    /// Holds the shortest remaining time among the "s" bosses; it is set by Calculatelesstime or
    /// Calculatebosstime(true) and read by GetSBossTime.
    /// </summary>
    private Timer m_tSLeastTimer;

    /// <summary>
    /// Holds the shortest remaining time among the other bosses; it is set by Calculatelesstime or
    /// Calculatebosstime(false) and read by GetSSBossTime.
    /// </summary>
    private Timer m_tSSLeastTimer;

    /// <summary>
    /// Boss the player asked to fight. AskStartChallenge sets it, and it is read when the fight
    /// reply loads the map, when CompleteBossBattle reports damage, and when the result panel
    /// opens.
    /// </summary>
    public stBossInfo m_stbfChallengeBossinfo;

    /// <summary>
    /// Last boss announced by a find notice or an invite notice, whether or not it was added to a
    /// list.
    /// </summary>
    public stBossInfo m_stbfPreBossinfo;

    /// <summary>
    /// Damage dealt in the current fight; CompleteBossBattle sends it, copies it into
    /// m_stbbBattleinfo and resets it to zero.
    /// </summary>
    public int m_uiDamage;

    public bool m_bIsWon;

    private bool m_bossEmerge;

    private bool m_SSBossEmerge;

    /// <summary>
    /// Starts true. ResultSOSForBoss sets it to match the list it last added to, and the boss-list
    /// reply passes it to the emerge panel.
    /// </summary>
    public bool m_bIsS;

    /// <summary>
    /// Set when a find notice adds an "s" boss; cleared once m_isNewicon drops back to zero as
    /// death notices arrive.
    /// </summary>
    public bool m_bisnew;

    public bool m_bissnew;

    public bool m_bBattleBoss;

    public bool m_bBattledBoss;

    /// <summary>
    /// When true, the boss-list reply (3360) opens the emerge panel and closes the home screen.
    /// </summary>
    public bool m_bAsk;

    /// <summary>
    /// Set when a find notice arrives during a fight. The next successful fight reply then releases
    /// BattleScene instead of HomeScene before it loads the boss map, and clears the flag.
    /// </summary>
    private bool m_bBossExist;

    /// <summary>
    /// Set when a helper list with at least one player arrives; ResultCompleteBossBattle uses it
    /// once to open the helper panel, then clears it.
    /// </summary>
    private bool m_bIsOpenhelper;

    /// <summary>
    /// Count of "s" bosses added by find notices and not yet removed by death notices.
    /// </summary>
    private int m_isNewicon;

    /// <summary>
    /// Count of other-level bosses added by find notices and not yet removed by death notices.
    /// </summary>
    private int m_issNewicon;

    /// <summary>
    /// True when a find or invite notice arrived but the check panel was not shown at once.
    /// </summary>
    public bool m_bOpenTip;

    /// <summary>
    /// Every list, timer and boss record is created here, so the handlers can use them before any
    /// message arrives; m_bIsS starts on the "s" side.
    /// </summary>
    public WorldBossManager() {
        this.m_stbiBossInfoList = new List<stBossInfo>();
        this.m_stbiSSBossInfoList = new List<stBossInfo>();
        this.m_stpbiHelperList = new List<stHelperInfo>();
        this.m_stdrDamageRank = new List<stDamageRank>();
        this.m_stbbBattleinfo = new stBossBattleResult();
        this.m_tSLeastTimer = new Timer();
        this.m_tSSLeastTimer = new Timer();
        this.m_stbfChallengeBossinfo = new stBossInfo();
        this.m_stbfPreBossinfo = new stBossInfo();
        this.m_bIsS = true;
    }

    /// <summary>
    /// Binds each incoming message id to its handler. The reply ids 3353, 3355, 3360 and 3364 are
    /// the second arguments that the request methods below pass to SendMessage.
    /// </summary>
    public void RegisteMessages(Network.NetworkClient pClient) {
        pClient.AddOnMessageHandler(3351, new Network.OnMessageDelegate(this.ResultBossEmergeInfo), false);
        pClient.AddOnMessageHandler(3353, new Network.OnMessageDelegate(this.ResultAskBossResult), true);
        pClient.AddOnMessageHandler(3355, new Network.OnMessageDelegate(this.ResultCompleteBossBattle), true);
        pClient.AddOnMessageHandler(3356, new Network.OnMessageDelegate(this.ResultHelper), false);
        pClient.AddOnMessageHandler(3358, new Network.OnMessageDelegate(this.ResultSOSForBoss), false);
        pClient.AddOnMessageHandler(3360, new Network.OnMessageDelegate(this.ResultCheckBossInfo), false);
        pClient.AddOnMessageHandler(3362, new Network.OnMessageDelegate(this.ResultBossdie), false);
        pClient.AddOnMessageHandler(3364, new Network.OnMessageDelegate(this.ResultDamageRank), true);
    }

    /// <summary>
    /// Handles a boss find notice. It builds a record from the packet plus the static level, and
    /// adds it to the matching list when its HP is above zero. It then shows the check panel at
    /// once, leaves it pending, or marks the boss as found during a fight.
    /// </summary>
    private void ResultBossEmergeInfo(BinaryReader br) {
        CBossInfoLoader cbossInfoLoader = new CBossInfoLoader();
        Protocol.G2CNotifyFindBoss g2CNotifyFindBoss = new Protocol.G2CNotifyFindBoss();
        stBossInfo item = new stBossInfo();
        WorldBossEmergeMediator instance = SingletonObject<WorldBossEmergeMediator>.GetInst();
        WorldBossCheckMediator instance2 = SingletonObject<WorldBossCheckMediator>.GetInst();
        g2CNotifyFindBoss.Read(br);
        item.uiBossGuid = g2CNotifyFindBoss.sBossInfo.uiBossGuid;
        item.szFindPlayerName = g2CNotifyFindBoss.sBossInfo.szFindPlayerName;
        MyLog.LogError(g2CNotifyFindBoss.sBossInfo.szFindPlayerName);
        item.uiBossIndex = g2CNotifyFindBoss.sBossInfo.uiBossIndex;
        item.uiBossRemainHp = g2CNotifyFindBoss.sBossInfo.uiBossRemainHp;
        item.uiVigor = g2CNotifyFindBoss.sBossInfo.uiVigor;
        cbossInfoLoader = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(item.uiBossIndex);
        item.stLevel = cbossInfoLoader.GetBossLevel();
        item.time = new Timer();
        // The remaining time from the packet starts this record's own countdown, which the time
        // and removal methods read later.
        item.time.SetDateTimer((float)g2CNotifyFindBoss.sBossInfo.uiBossRemainTime);
        int num = 0;
        int num2 = 0;
        // Example: an "s" boss with 500 HP goes into m_stbiBossInfoList and raises m_isNewicon.
        // One with 0 HP stays out of every list but is still stored as m_stbfPreBossinfo below.
        if (item.stLevel.Equals("s")) {
            instance.m_bIsS = true;
            if (item.uiBossRemainHp > 0) {
                this.m_stbiBossInfoList.Add(item);
                this.m_isNewicon++;
                num++;
            }
        }
        else {
            instance.m_bIsS = false;
            if (item.uiBossRemainHp > 0) {
                item.uiVigor = 1;
                this.m_stbiSSBossInfoList.Add(item);
                this.m_issNewicon++;
                num2++;
            }
        }
        // A bBattle of zero means no fight is running. The check panel opens now if the home
        // screen is open; otherwise m_bOpenTip is left true.
        if (g2CNotifyFindBoss.bBattle == 0) {
            if (this.m_stbiBossInfoList.Count != 0 && num != 0) {
                instance.m_bIsS = true;
                this.BossEmerge = true;
                this.m_bisnew = true;
            }
            if (this.m_stbiSSBossInfoList.Count != 0 && num2 != 0) {
                instance.m_bIsS = false;
                this.SSBossEmerge = false;
                this.m_bissnew = true;
            }
            this.m_stbfPreBossinfo = item;
            this.m_bOpenTip = true;
            if (SingletonObject<HomeMainMediator>.GetInst().IsOpen) {
                instance2.Open();
                instance2.SetBossInfo(item);
                instance2.SetModel(false, false, true);
                instance2.InitResource(instance.m_bIsS);
                instance2.InitComponent();
                instance2.Init(false);
                this.m_bOpenTip = false;
            }
        }
        else {
            // During a fight no panel opens. The flags below record that a boss turned up, and
            // m_bBossExist changes which scene ResultAskBossResult releases.
            this.m_stbfPreBossinfo = item;
            if (this.m_stbiBossInfoList.Count != 0 && num != 0) {
                this.BossEmerge = true;
                this.m_bisnew = true;
            }
            if (this.m_stbiSSBossInfoList.Count != 0 && num2 != 0) {
                this.SSBossEmerge = false;
                this.m_bissnew = true;
            }
            this.m_bBattleBoss = true;
            this.m_bBattledBoss = true;
            this.m_bBossExist = true;
        }
    }

    /// <summary>
    /// Reply to CompleteBossBattle: it stores the gold and opens the result panel for the
    /// challenged boss. It also opens the damage award panel when uiResult is 2704, and the helper
    /// panel once if a helper list is pending.
    /// </summary>
    private void ResultCompleteBossBattle(BinaryReader br) {
        Protocol.G2CAckFinishBossFight g2CAckFinishBossFight = new Protocol.G2CAckFinishBossFight();
        WorldBossBattleResultMediator instance = SingletonObject<WorldBossBattleResultMediator>.GetInst();
        DamageRankAwardMediator instance2 = SingletonObject<DamageRankAwardMediator>.GetInst();
        BossHelperMediator instance3 = SingletonObject<BossHelperMediator>.GetInst();
        g2CAckFinishBossFight.Read(br);
        this.m_stbbBattleinfo.uiGold = g2CAckFinishBossFight.uiGold;
        instance.Open();
        instance.SetBossInfo(this.m_stbfChallengeBossinfo);
        instance.Init();
        if (g2CAckFinishBossFight.uiResult == 2704) {
            instance2.Open();
            instance2.Init(g2CAckFinishBossFight.uiDamage, g2CAckFinishBossFight.uiRank);
        }
        if (this.m_bIsOpenhelper) {
            this.m_bIsOpenhelper = false;
            instance3.Open();
            instance3.Init();
        }
    }

    /// <summary>
    /// Reply to AskStartChallenge. Codes 2706, 2702 and 2701 are only logged. Code 2700 releases
    /// the current scene, closes the boss panels and loads the map of m_stbfChallengeBossinfo as a
    /// GlobalBoss battle.
    /// </summary>
    private void ResultAskBossResult(BinaryReader br) {
        Protocol.C2GAckFightBossResult c2GAckFightBossResult = new Protocol.C2GAckFightBossResult();
        WorldBossEmergeMediator instance = SingletonObject<WorldBossEmergeMediator>.GetInst();
        WorldBossCheckMediator instance2 = SingletonObject<WorldBossCheckMediator>.GetInst();
        CBattleSceneLoading instance3 = SingletonObject<CBattleSceneLoading>.GetInst();
        c2GAckFightBossResult.Read(br);
        if (c2GAckFightBossResult.uiResult == 2706) {
            MyLog.LogError("boss早就死了");
        }
        else if (c2GAckFightBossResult.uiResult == 2702) {
            MyLog.LogError("BossErr_VigorNotEnough");
        }
        else if (c2GAckFightBossResult.uiResult == 2700) {
            // With no boss found during a fight, the home scene is the one released here;
            // otherwise BattleScene is released below and the flag is cleared.
            if (!this.m_bBossExist) {
                SingletonObject<HomeScene>.GetInst().Release();
            }
            if (instance.IsOpen) {
                instance.Release();
                instance.Close(null);
            }
            if (instance2.IsOpen) {
                instance2.Close(null);
                instance2.Regest();
            }
            instance3.BattleType = eBattleType.GlobalBoss;
            // The stored challenge boss supplies the map id, so AskStartChallenge must have run
            // before this reply arrives.
            CBossInfoLoader staticInfo = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(this.m_stbfChallengeBossinfo.uiBossIndex);
            if (this.m_bBossExist) {
                SingletonObject<BattleScene>.GetInst().Release();
                this.m_bBossExist = false;
            }
            instance3.EnterScene(staticInfo.GetMapId(), true);
        }
        else if (c2GAckFightBossResult.uiResult == 2701) {
            MyLog.LogError("BossErr_BossNotExist");
        }
    }

    /// <summary>
    /// Rebuilds the helper list from the server's candidates; an empty reply leaves the list empty
    /// and does not set m_bIsOpenhelper.
    /// </summary>
    private void ResultHelper(BinaryReader br) {
        this.m_stpbiHelperList.Clear();
        Protocol.G2CPullPlayerFightBoss g2CPullPlayerFightBoss = new Protocol.G2CPullPlayerFightBoss();
        stHelperInfo item = new stHelperInfo();
        g2CPullPlayerFightBoss.Read(br);
        for (int i = 0; i < g2CPullPlayerFightBoss.vecProperPlayer.Count; i++) {
            if (g2CPullPlayerFightBoss.vecProperPlayer[i].bFriend == 0) {
                item.isfriend = false;
            }
            else {
                item.isfriend = true;
            }
            item.szPlayerName = Common.SetPlayerName(g2CPullPlayerFightBoss.vecProperPlayer[i].szPlayerName);
            item.uiFightPoints = g2CPullPlayerFightBoss.vecProperPlayer[i].uiFightPoints;
            // Built from the last decimal digit of the player id: id 12345 gives 5 + 11000000 =
            // 11000005.
            item.uijobid = (uint)(g2CPullPlayerFightBoss.vecProperPlayer[i].uiPlayerId % 10UL) + 11000000U;
            item.uiLevel = g2CPullPlayerFightBoss.vecProperPlayer[i].uiLevel;
            item.uiplayerid = g2CPullPlayerFightBoss.vecProperPlayer[i].uiPlayerId;
            this.m_stpbiHelperList.Add(item);
        }
        if (g2CPullPlayerFightBoss.vecProperPlayer.Count == 0) {
            return;
        }
        this.m_bIsOpenhelper = true;
    }

    /// <summary>
    /// Handles an invite to fight a boss. It builds the record and stores it as m_stbfPreBossinfo,
    /// then adds it to its list. If that list already holds five entries, the method returns and no
    /// flag changes.
    /// </summary>
    private void ResultSOSForBoss(BinaryReader br) {
        Protocol.G2CInviteFightBoss g2CInviteFightBoss = new Protocol.G2CInviteFightBoss();
        g2CInviteFightBoss.Read(br);
        stBossInfo stBossInfo = new stBossInfo();
        stBossInfo.szFindPlayerName = g2CInviteFightBoss.sBossInfo.szFindPlayerName;
        stBossInfo.uiBossGuid = g2CInviteFightBoss.sBossInfo.uiBossGuid;
        stBossInfo.uiBossIndex = g2CInviteFightBoss.sBossInfo.uiBossIndex;
        stBossInfo.uiBossRemainHp = g2CInviteFightBoss.sBossInfo.uiBossRemainHp;
        CBossInfoLoader staticInfo = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(stBossInfo.uiBossIndex);
        stBossInfo.stLevel = staticInfo.GetBossLevel();
        stBossInfo.time = new Timer();
        stBossInfo.time.SetDateTimer((float)g2CInviteFightBoss.sBossInfo.uiBossRemainTime);
        stBossInfo.uiVigor = g2CInviteFightBoss.sBossInfo.uiVigor;
        this.m_stbfPreBossinfo = stBossInfo;
        int num = 0;
        int num2 = 0;
        // Unlike the find notice, HP is not checked here, and m_bIsS is set on this manager rather
        // than on the emerge panel.
        if (stBossInfo.stLevel.Equals("s")) {
            if (this.m_stbiBossInfoList.Count == 5) {
                return;
            }
            this.m_stbiBossInfoList.Add(stBossInfo);
            num++;
        }
        else {
            if (this.m_stbiSSBossInfoList.Count == 5) {
                return;
            }
            stBossInfo.uiVigor = 1;
            this.m_stbiSSBossInfoList.Add(stBossInfo);
            num2++;
        }
        if (this.m_stbiBossInfoList.Count != 0 && num != 0) {
            this.m_bIsS = true;
            this.BossEmerge = true;
            this.m_bOpenTip = true;
        }
        if (this.m_stbiSSBossInfoList.Count != 0 && num2 != 0) {
            this.m_bIsS = false;
            this.SSBossEmerge = false;
            this.m_bOpenTip = true;
        }
    }

    /// <summary>
    /// Reply to RequerBossInfo: it clears both lists and refills them from the full server list,
    /// keeping only bosses with HP above zero. Every path leaves both emerge flags false.
    /// </summary>
    private void ResultCheckBossInfo(BinaryReader br) {
        this.m_stbiBossInfoList.Clear();
        this.m_stbiSSBossInfoList.Clear();
        CBossInfoLoader cbossInfoLoader = new CBossInfoLoader();
        Protocol.G2CSendBossInfo g2CSendBossInfo = new Protocol.G2CSendBossInfo();
        stBossInfo stBossInfo = new stBossInfo();
        WorldBossEmergeMediator instance = SingletonObject<WorldBossEmergeMediator>.GetInst();
        g2CSendBossInfo.Read(br);
        for (int i = 0; i < g2CSendBossInfo.aBossList.Count; i++) {
            stBossInfo.szFindPlayerName = g2CSendBossInfo.aBossList[i].szFindPlayerName;
            stBossInfo.uiBossGuid = g2CSendBossInfo.aBossList[i].uiBossGuid;
            stBossInfo.uiBossIndex = g2CSendBossInfo.aBossList[i].uiBossIndex;
            stBossInfo.uiBossRemainHp = g2CSendBossInfo.aBossList[i].uiBossRemainHp;
            stBossInfo.time = new Timer();
            stBossInfo.time.SetDateTimer((float)g2CSendBossInfo.aBossList[i].uiBossRemainTime);
            stBossInfo.uiVigor = g2CSendBossInfo.aBossList[i].uiVigor;
            stBossInfo.time.SetDateTimer((float)g2CSendBossInfo.aBossList[i].uiBossRemainTime);
            cbossInfoLoader = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(stBossInfo.uiBossIndex);
            stBossInfo.stLevel = cbossInfoLoader.GetBossLevel();
            if (stBossInfo.stLevel.Equals("s")) {
                if (stBossInfo.uiBossRemainHp > 0) {
                    this.m_stbiBossInfoList.Add(stBossInfo);
                }
            }
            else if (stBossInfo.uiBossRemainHp > 0) {
                stBossInfo.uiVigor = 1;
                this.m_stbiSSBossInfoList.Add(stBossInfo);
            }
            if (this.m_stbiBossInfoList.Count != 0) {
                this.BossEmerge = false;
            }
            else {
                this.BossEmerge = false;
            }
            if (this.m_stbiSSBossInfoList.Count != 0) {
                this.SSBossEmerge = false;
            }
            else {
                this.SSBossEmerge = false;
            }
        }
        // An empty list skips the loop, so the flags are cleared here as well.
        if (g2CSendBossInfo.aBossList.Count <= 0) {
            this.BossEmerge = false;
            this.SSBossEmerge = false;
        }
        // The emerge panel opens with the current m_bIsS side and the home screen is closed.
        if (this.m_bAsk) {
            instance.Open();
            instance.Init(this.m_bIsS);
            SingletonObject<HomeMainMediator>.GetInst().Close(null);
        }
    }

    /// <summary>
    /// Removes the boss with the given guid from whichever list holds it and lowers that list's
    /// new-boss count. It clears the new flag when the count reaches zero and the emerge flag when
    /// the list is empty.
    /// </summary>
    private void ResultBossdie(BinaryReader br) {
        Protocol.G2CNotifyBossDie g2CNotifyBossDie = new Protocol.G2CNotifyBossDie();
        g2CNotifyBossDie.Read(br);
        for (int i = 0; i < this.m_stbiBossInfoList.Count; i++) {
            if (this.m_stbiBossInfoList[i].uiBossGuid == g2CNotifyBossDie.uiBossGuid) {
                this.m_stbiBossInfoList.Remove(this.m_stbiBossInfoList[i]);
                this.m_isNewicon--;
                if (this.m_isNewicon == 0) {
                    this.m_bisnew = false;
                }
                if (this.m_stbiBossInfoList.Count == 0) {
                    this.BossEmerge = false;
                }
            }
        }
        for (int j = 0; j < this.m_stbiSSBossInfoList.Count; j++) {
            if (this.m_stbiSSBossInfoList[j].uiBossGuid == g2CNotifyBossDie.uiBossGuid) {
                this.m_stbiSSBossInfoList.Remove(this.m_stbiSSBossInfoList[j]);
                this.m_issNewicon--;
                if (this.m_issNewicon == 0) {
                    this.m_bissnew = false;
                }
                if (this.m_stbiSSBossInfoList.Count == 0) {
                    this.SSBossEmerge = false;
                }
            }
        }
    }

    /// <summary>
    /// Reply to AskDamageRank: it looks up the boss by guid in the "s" list, then in the other
    /// list, so a match in the second list wins. It then fills the ranking and opens the check
    /// panel.
    /// </summary>
    private void ResultDamageRank(BinaryReader br) {
        this.m_stdrDamageRank.Clear();
        Protocol.G2CAckBossDamageRank g2CAckBossDamageRank = new Protocol.G2CAckBossDamageRank();
        stDamageRank item = new stDamageRank();
        stBossInfo stBossInfo = new stBossInfo();
        float num = 0f;
        bool flag = false;
        bool flag2 = false;
        WorldBossEmergeMediator instance = SingletonObject<WorldBossEmergeMediator>.GetInst();
        WorldBossCheckMediator instance2 = SingletonObject<WorldBossCheckMediator>.GetInst();
        g2CAckBossDamageRank.Read(br);
        for (int i = 0; i < this.m_stbiBossInfoList.Count; i++) {
            if (g2CAckBossDamageRank.uiBossGuid == this.m_stbiBossInfoList[i].uiBossGuid) {
                stBossInfo = this.m_stbiBossInfoList[i];
            }
        }
        for (int j = 0; j < this.m_stbiSSBossInfoList.Count; j++) {
            if (g2CAckBossDamageRank.uiBossGuid == this.m_stbiSSBossInfoList[j].uiBossGuid) {
                stBossInfo = this.m_stbiSSBossInfoList[j];
            }
        }
        num = stBossInfo.uiBossRemainHp;
        CBossInfoLoader staticInfo = SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().GetStaticInfo(stBossInfo.uiBossIndex);
        float r = (float)staticInfo.GetBossHp();
        // flag2 is true when the remaining HP differs from the static maximum, for example 700 of
        // 1000 HP; the check panel receives it in both SetModel and Init.
        if (num == r) {
            flag2 = false;
        }
        else {
            flag2 = true;
        }
        // flag is true when the boss countdown shows less than 1800 left.
        if (stBossInfo.time.GetLeftTime() < 1800f) {
            flag = true;
        }
        else {
            flag = false;
        }
        if (stBossInfo.stLevel == null) {
            MyLog.LogError("返回boss不存在");
            return;
        }
        // A row is added only when bResult is non-zero and that row's damage is non-zero.
        if (g2CAckBossDamageRank.bResult != 0) {
            for (int k = 0; k < g2CAckBossDamageRank.vecRankInfo.Count; k++) {
                item.name = g2CAckBossDamageRank.vecRankInfo[k].szPlayerName;
                item.damage = g2CAckBossDamageRank.vecRankInfo[k].uiDamage.ToString();
                item.gsvalue = g2CAckBossDamageRank.vecRankInfo[k].uiFightPoints.ToString();
                item.level = g2CAckBossDamageRank.vecRankInfo[k].uiLevel.ToString();
                if (g2CAckBossDamageRank.vecRankInfo[k].uiDamage != 0u) {
                    this.m_stdrDamageRank.Add(item);
                }
            }
        }
        instance2.Open();
        instance2.SetBossInfo(stBossInfo);
        instance2.InitResource(instance.m_bIsS);
        instance2.SetModel(flag, flag2, true);
        instance2.Init(flag2);
        // The emerge panel is hidden while the check panel is shown.
        instance.panel.SetActive(false);
    }

    /// <summary>
    /// Sends 3363 with the boss guid; the reply comes back as 3364 and is handled by
    /// ResultDamageRank.
    /// </summary>
    public void AskDamageRank(uint bossid) {
        Protocol.C2GReqBossDamageRank c2GReqBossDamageRank = new Protocol.C2GReqBossDamageRank();
        c2GReqBossDamageRank.uiBossGuid = bossid;
        Network.NetworkClient.GetNetworkClient().SendMessage(3363, 3364, c2GReqBossDamageRank);
    }

    /// <summary>
    /// The boss is stored before the request goes out because the 3353 reply reads it to choose the
    /// map.
    /// </summary>
    public void AskStartChallenge(stBossInfo bossinfo) {
        Protocol.C2GReqFightBoss c2GReqFightBoss = new Protocol.C2GReqFightBoss();
        c2GReqFightBoss.uiBossGuid = bossinfo.uiBossGuid;
        this.m_stbfChallengeBossinfo = bossinfo;
        Network.NetworkClient.GetNetworkClient().SendMessage(3352, 3353, c2GReqFightBoss);
    }

    /// <summary>
    /// Reports the fight for m_stbfChallengeBossinfo. It subtracts m_uiDamage from the stored HP,
    /// sends the damage as an unsigned value, copies it into m_stbbBattleinfo and resets it, so the
    /// next fight starts from 0.
    /// </summary>
    public void CompleteBossBattle(bool iswon) {
        this.m_bIsWon = iswon;
        Protocol.C2GNotifyFinishBossFight c2GNotifyFinishBossFight = new Protocol.C2GNotifyFinishBossFight();
        c2GNotifyFinishBossFight.uiBossGuid = this.m_stbfChallengeBossinfo.uiBossGuid;
        // If the damage is larger than the stored HP, the result goes below zero.
        this.m_stbfChallengeBossinfo.uiBossRemainHp -= this.m_uiDamage;
        c2GNotifyFinishBossFight.uiFightDamage = (uint)this.m_uiDamage;
        this.m_stbbBattleinfo.uidamage = this.m_uiDamage;
        this.m_uiDamage = 0;
        Network.NetworkClient.GetNetworkClient().SendMessage(3354, 3355, c2GNotifyFinishBossFight);
    }

    /// <summary>
    /// Sends one invite message that lists every given player id for the boss; no reply id is
    /// passed.
    /// </summary>
    public void InviteHelper(List<ulong> playerid, uint bossid) {
        Protocol.C2GInvitePlayerFightBoss c2GInvitePlayerFightBoss = new Protocol.C2GInvitePlayerFightBoss();
        Protocol.UInt64Type uInt64Type = new Protocol.UInt64Type();
        c2GInvitePlayerFightBoss.uiBossGuid = bossid;
        for (int i = 0; i < playerid.Count; i++) {
            uInt64Type.uiInt64Value = playerid[i];
            c2GInvitePlayerFightBoss.vecInvitePlayer.Add(uInt64Type);
        }
        Network.NetworkClient.GetNetworkClient().SendMessage(3357, c2GInvitePlayerFightBoss);
    }

    /// <summary>
    /// Asks for the full boss list with an empty body; ResultCheckBossInfo handles the reply and
    /// rebuilds both lists.
    /// </summary>
    public void RequerBossInfo() {
        Protocol.NullStruct nullStruct = new Protocol.NullStruct();
        Network.NetworkClient.GetNetworkClient().SendMessage(3359, 3360, nullStruct);
    }

    /// <summary>
    /// Sets each shortest-time timer to the smallest remaining time in its list; for example, 300,
    /// 45 and 120 sort to 45. An empty list leaves its timer unchanged, and with both lists empty
    /// nothing runs.
    /// </summary>
    public void Calculatelesstime() {
        if (this.m_stbiBossInfoList.Count == 0 && this.m_stbiSSBossInfoList.Count == 0) {
            return;
        }
        List<float> list = new List<float>();
        for (int i = 0; i < this.m_stbiBossInfoList.Count; i++) {
            list.Add(this.m_stbiBossInfoList[i].time.GetLeftRealTime());
        }
        if (list.Count != 0) {
            list.Sort((float a, float b) => a.CompareTo(b));
            this.m_tSLeastTimer.SetDateTimer(list[0]);
            list.Clear();
        }
        for (int j = 0; j < this.m_stbiSSBossInfoList.Count; j++) {
            list.Add(this.m_stbiSSBossInfoList[j].time.GetLeftRealTime());
        }
        if (list.Count != 0) {
            list.Sort((float a, float b) => a.CompareTo(b));
            this.m_tSSLeastTimer.SetDateTimer(list[0]);
            list.Clear();
        }
    }

    /// <summary>
    /// Works like Calculatelesstime for one list only: isS true updates the "s" timer, false
    /// updates the other timer.
    /// </summary>
    public void Calculatebosstime(bool isS) {
        List<float> list = new List<float>();
        if (isS) {
            for (int i = 0; i < this.m_stbiBossInfoList.Count; i++) {
                list.Add(this.m_stbiBossInfoList[i].time.GetLeftRealTime());
            }
            if (list.Count != 0) {
                list.Sort((float a, float b) => a.CompareTo(b));
                this.m_tSLeastTimer.SetDateTimer(list[0]);
                list.Clear();
            }
        }
        else {
            for (int j = 0; j < this.m_stbiSSBossInfoList.Count; j++) {
                list.Add(this.m_stbiSSBossInfoList[j].time.GetLeftRealTime());
            }
            if (list.Count != 0) {
                list.Sort((float a, float b) => a.CompareTo(b));
                this.m_tSSLeastTimer.SetDateTimer(list[0]);
                list.Clear();
            }
        }
    }

    /// <summary>
    /// Drops "s" bosses whose countdown reads exactly zero, then clears BossEmerge when none
    /// remain.
    /// </summary>
    public void CalculateRemoveItem() {
        for (int i = 0; i < this.m_stbiBossInfoList.Count; i++) {
            if (this.m_stbiBossInfoList[i].time.GetLeftRealTime() == 0f) {
                this.m_stbiBossInfoList.Remove(this.m_stbiBossInfoList[i]);
            }
        }
        if (this.m_stbiBossInfoList.Count == 0) {
            this.BossEmerge = false;
        }
    }

    /// <summary>
    /// Drops other-level bosses whose countdown reads exactly zero, then clears SSBossEmerge when
    /// none remain.
    /// </summary>
    public void CalculateRemoveSSItem() {
        for (int i = 0; i < this.m_stbiSSBossInfoList.Count; i++) {
            if (this.m_stbiSSBossInfoList[i].time.GetLeftRealTime() == 0f) {
                this.m_stbiSSBossInfoList.Remove(this.m_stbiSSBossInfoList[i]);
            }
        }
        if (this.m_stbiSSBossInfoList.Count == 0) {
            this.SSBossEmerge = false;
        }
    }

    /// <summary>
    /// Remaining time of the soonest-ending "s" boss, as set by the last time calculation.
    /// </summary>
    public float GetSBossTime() {
        return this.m_tSLeastTimer.GetLeftRealTime();
    }

    public float GetSSBossTime() {
        return this.m_tSSLeastTimer.GetLeftRealTime();
    }

    /// <summary>
    /// The setter tells HomeMainMediator only when the value changes, so setting the same value
    /// again makes no call.
    /// </summary>
    public bool BossEmerge {
        get {
            return this.m_bossEmerge;
        }
        set {
            if (this.m_bossEmerge != value) {
                SingletonObject<HomeMainMediator>.GetInst().BossEmerge(value);
            }
            this.m_bossEmerge = value;
        }
    }

    /// <summary>
    /// Gives the same change-only notice as BossEmerge, through HomeMainMediator.SSBossEmerge.
    /// </summary>
    public bool SSBossEmerge {
        get {
            return this.m_SSBossEmerge;
        }
        set {
            if (this.m_SSBossEmerge != value) {
                SingletonObject<HomeMainMediator>.GetInst().SSBossEmerge(value);
            }
            this.m_SSBossEmerge = value;
        }
    }
}
