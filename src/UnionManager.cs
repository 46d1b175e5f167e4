/*
 * Keeps the client-side cache of guild state and drives the guild UI mediators from server
 * messages. The cache holds the current guild, the player's own member entry, the member and
 * applicant tables, this player's pending applications, guild technologies and escort-assist data.
 * Each public Request method sends one client message along with the reply type it expects.
 * RegisteMassage must run on a NetworkClient first, so that those replies and the server's push
 * notifications reach the private handlers. Most reply handlers read only an error code and then
 * hand the UI the cached tables, which separate notifications fill, so a refresh shows whatever
 * the latest notification stored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Network;
using Protocol;

/// <summary>
/// Reached through SingletonObject&lt;UnionManager&gt;, the same accessor this class uses for every
/// mediator it updates.
/// </summary>
public class UnionManager : SingletonObject<UnionManager>
{
    /// <summary>
    /// Replaced whole by each union-data notification and null until the first one arrives;
    /// ReturnAutoApplyChanged checks for null before patching it.
    /// </summary>
    private UnionData m_CurrentUnionData;
    /// <summary>
    /// Set only when a full member-list notification contains the local player's id; otherwise it
    /// keeps its previous value, and no handler here clears it.
    /// </summary>
    private UnionMemberData m_MyUnionData;
    /// <summary>
    /// These public escort fields are not assigned anywhere in this class.
    /// </summary>
    public int SkillUseTimes ;//剩余次数; 护送技能
    public uint EscortSkillID;
    public int CostCoin; //押送一次预计消耗的金币；
    public int CostDiamond;//押送一次预计消耗的钻石
    public UInt64 HelpPartnerId;
    private List<UnionData> m_UnionDataList = new List<UnionData>();                    //公会列表数据
    /// <summary>
    /// Keyed by applicant player id; ReturnUnionApplyChanged rebuilds it and
    /// ReturnDelUnionApplyChanged removes entries from it.
    /// </summary>
    private Dictionary<UInt64, UnionApplyData> m_ApplyUnionDataDic = new Dictionary<UInt64, UnionApplyData>();                 //公会申请成员数据Dictionary
    /// <summary>
    /// Keyed by player id; full member notifications rebuild it, add-member notifications merge
    /// into it, and delete notifications remove single entries.
    /// </summary>
    private Dictionary<UInt64, UnionMemberData> m_MemberUnionDataDic = new Dictionary<UInt64, UnionMemberData>();               //公会索引成员数据Dictionary
    /// <summary>
    /// The key is the guild id narrowed to byte and the value is the uiTime from the notification;
    /// GetAppliedUnion must be queried with the same byte key.
    /// </summary>
    private Dictionary<byte, uint> m_PlayerUnionApplyDataList = new Dictionary<byte, uint>();             //玩家申请工会数据
    /// <summary>
    /// Keyed by the assisting player's id; GetEscortDataChangeResult inserts or overwrites entries,
    /// and this class never removes any.
    /// </summary>
    private Dictionary<UInt64, EscortAssistData> m_escortDataDic = new Dictionary<ulong, EscortAssistData>();

    /// <summary>
    /// Replaced whole by tech notifications or by the TechList setter; GetContainsTechID scans it.
    /// </summary>
    private List<PetPassiveSkill> m_TechList = new List<PetPassiveSkill>();                              //工会科技数据

    /// <summary>
    /// Filled field by field by GetAssistFriendResult each time a help-friend notification arrives.
    /// </summary>
    private stHelpFriendInfo m_helpFriendData;

    public UnionManager()
    {
        
    }

    public UnionData CurrentUnionData
    {
        get { return m_CurrentUnionData; }
    }

    public UnionMemberData MyUnionData
    {
        get { return m_MyUnionData; }
    }
    /// <summary>
    /// These getters return the live collections rather than copies, so callers can change the
    /// cache, and mediators handed these references see later updates.
    /// </summary>
    public Dictionary<UInt64, UnionApplyData> ApplyUnionDataDic
    {
        get { return m_ApplyUnionDataDic; }
    }
    public Dictionary<UInt64, UnionMemberData> MemberUnionDataDic
    {
        get { return m_MemberUnionDataDic; }
    }
    public Dictionary<byte, uint> PlayerUnionApplyDataList
    {
        get { return m_PlayerUnionApplyDataList; }
    }

    public Dictionary<UInt64, EscortAssistData> EscortDataDic
    {
        get { return m_escortDataDic; }
    }

    public List<UnionData> UnionDataList
    {
        get { return m_UnionDataList; }
    }


    public List<PetPassiveSkill> TechList
    {
        get { return m_TechList; }
        // Swaps in a new list reference; the next tech notification replaces it again.
        set { m_TechList = value; }
    }

    public stHelpFriendInfo HelpFriendData
    {
        get { return m_helpFriendData; }
        set { m_helpFriendData = value; }
    }

    /// <summary>
    /// Must be called before any reply can be dispatched to this class. Every result reply is
    /// registered with true as the third argument and every push notification with false, a pattern
    /// to follow when adding a message. Both member-change notification types use the same message
    /// class, but one handler rebuilds the table while the other merges into it.
    /// </summary>
    public void RegisteMassage(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_GET_UNION_DATA_RESULT, ReturnGetUnionDataResult, true);            //请求公会数据
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_CREATE_UNION_RESULT, ReturnCreatUnionResult, true);               //请求创建公会
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_GET_UNION_LIST_RESULT, ReturnGetUnionList, true);                  //请求公会列表
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_UNION_DATA_CHANGED, ReturnUnionDataChange, false);          //公会数据更改通知
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_GET_UNION_MEMBER_LIST_RESULT, ReturnMemberList, true);             //请求公会成员列表
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_UNION_MEMBER_DATA_CHANGED, ReturnMemberListChanged, false);   //公会成员数据更新通知
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_ADD_MEMBER, ReturnMemberChanged, false);   //公会成员数据更新通知
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_APPLY_UNION_RESULT, ReturnJoinUnionResult, true);    //申请加入公会

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_UNION_APPLY_CHANGED, ReturnUnionApplyChanged, false); //公会申请人数变动数据
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_PLAYER_UNION_APPLY_CHANGED, ReturnPlayerUnionApplyChanged, false); //玩家申请加入公会人数变动数据

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_CANCEL_JOIN_UNION_RESULT, ReturnCancelJoinUnionResult, true);    //取消申请加入公会
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_REFUSE_JOIN_UNION_RESULT, ReturnRefuseJoinUnionResult, true);    //拒绝申请加入公会
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_AGREE_JOIN_UNION_RESULT, ReturnAgreeJoinUnionResult, true);      //同意申请加入公会
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_SET_AUTO_LIMIT_RESULT, ReturnAutoApplyResult, true);             //自动批准加入：设置限制条件
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_AUTO_LIMIT_CHANGED, ReturnAutoApplyChanged, false);               //自动批准加入：数据变动
        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_CHANGE_MANIFESTO_RESULT, ReturnChangeManifestoResult, true);             //公会宣言：成功

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_MANIFESTO_CHANGED, ReturnChangeManifestoChanged, false);

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_MODIFY_DUTY_RESULT, ReturnModifyDutyResult, true);           //修改职位

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_DEL_UNION_APPLY_CHANGED, ReturnDelUnionApplyChanged, false);  //删除工会申请

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_DEL_PLAYER_UNION_APPLY_CHANGED, ReturnDelPlayerUnionApplyChanged, false);  //删除工会申请

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_QUIT_UNION_RESULT, ReturnQuitUnionResult, true); //退出公会

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_UNION_DONOR_RESULT, ReturnDonorResult, true); //捐献

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_UNION_KICK_RESULT, ReturnKickResult, true);  //剔出公会


        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_DEL_MEMBER, ReturnDelMemberChanged, false); //删除玩家公会数据

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_GET_PLAYER_UNION_APPLY_LIST_RESULT, ReturnPlayerGetApplyListResult, true);  //获取玩家申请列表 

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_GET_UNION_APPLY_LIST_RESULT, ReturnGetApplyListResult, true);  //获取公会申请列表

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_LEVELUP_TECH_RESULT, ReturnLevelUpTechResult, true);  //工会科技升级

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_TECH_CHANGED, ReturnTechChanged, false);  //工会科技变动协议

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_UNION_SIGN_RESULT, ReturnUnionSignResult, true);//工会签到

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_GET_UNION_WAGES_RESULT, ReturnGetUnionWagesResult, true);//领取工资

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_GET_MAGICTOWER_RESULT, ReturnGetMagicTowerResult, true);//领取爬塔奖励

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_GET_ESCORT_REWARD_RESULT, ReturnGetEscortRewardResult, true);//领取护送奖励

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_ASSIST_FRIEND, GetEscortDataChangeResult, false);//护送更新协议

        pClient.AddOnMessageHandler((ushort)TCMessageType.G2C_NOTIFY_HELP_FRIEND, GetAssistFriendResult, false);//护送协助好友协议

    }

    /// <summary>
    /// This and RequestCreatUnion are the only requests sent with SendMessage; the others use
    /// SendMessageNoResend. Its reply handler only reads an error code, so m_CurrentUnionData
    /// changes only through ReturnUnionDataChange.
    /// </summary>
    public void RequestGetUnionData()                                                   //请求公会数据
    {
        NetworkClient.GetNetworkClient().SendMessage((ushort)TCMessageType.C2G_GET_UNION_DATA, (ushort)TCMessageType.G2C_GET_UNION_DATA_RESULT, null);
    }

    public void RequestCreatUnion(string name)                                         //请求创建公会
    {
        // The guild name travels in strName; on success ReturnCreatUnionResult tells
        // CreateUnionMediator and shows a green tip.
        C2GCreateUnion creatMsg = new C2GCreateUnion();
        creatMsg.strName = name;
        NetworkClient.GetNetworkClient().SendMessage((ushort)TCMessageType.C2G_CREATE_UNION, (ushort)TCMessageType.G2C_CREATE_UNION_RESULT, creatMsg);
    }

    public void RequestGetUnionList()                                                 //请求工会列表
    {
        // Its reply replaces m_UnionDataList and then chains a player-apply-list request. The
        // union list UI is therefore rebuilt only after that second reply succeeds, and only while
        // CreateUnionMediator is open.
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_GET_UNION_LIST, (ushort)TCMessageType.G2C_GET_UNION_LIST_RESULT, null);
    }

    public void RequestGetMemberList()                                                 //请求成员列表
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_GET_UNION_MEMBER_LIST, (ushort)TCMessageType.G2C_GET_UNION_MEMBER_LIST_RESULT, null);
    }

    /// <summary>
    /// A successful reply only refreshes CreateUnionMediator if it is open; the applied-state table
    /// changes only through ReturnPlayerUnionApplyChanged.
    /// </summary>
    public void RequestJoinUnion(UInt16 id)                                        //请求加入工会
    {
        C2GApplyUnion applyMsg = new C2GApplyUnion();
        applyMsg.uiUnionId = id;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_APPLY_UNION, (ushort)TCMessageType.G2C_APPLY_UNION_RESULT, applyMsg);
    }

    public void RequestCancelJoinUnion(UInt16 id)                                          //请求取消工会
    {
        // Uses the same C2GApplyUnion body as joining; only the message type differs.
        C2GApplyUnion applyMsg = new C2GApplyUnion();
        applyMsg.uiUnionId = id;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_CAMCEL_JOIN_UNION, (ushort)TCMessageType.G2C_CANCEL_JOIN_UNION_RESULT, applyMsg);
    }

    public void RequestRefuseJoinUnion(List<UInt64> list)                              //请求拒绝工会申请
    {
        // Every id goes into one batch message, and an empty list still sends a message carrying
        // no ids. The agree request builds the same payload.
        C2GUnionPlayerBat applyMsg = new C2GUnionPlayerBat();
        foreach (UInt64 id in list)
        {
            applyMsg.sPlayerIdVec.Add(id);
        }
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_REFUSE_JOIN_UNION, (ushort)TCMessageType.G2C_REFUSE_JOIN_UNION_RESULT, applyMsg);
    }

    public void RequestAgreeJoinUnion(List<UInt64> list)                               //请求同意工会申请
    {
        C2GUnionPlayerBat applyMsg = new C2GUnionPlayerBat();
        foreach (UInt64 id in list)
        {
            applyMsg.sPlayerIdVec.Add(id);
        }
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_AGREE_JOIN_UNION, (ushort)TCMessageType.G2C_AGREE_JOIN_UNION_RESULT, applyMsg);
    }

    public void RequestAutoApply(UnionAutoData data)                                    //请求修改自动批准设置
    {
        // The settings are sent as given; the cached copy in m_CurrentUnionData changes only when
        // ReturnAutoApplyChanged receives the server's notification, not on this request's reply.
        C2GSetAutoLimit nMsg = new C2GSetAutoLimit();
        nMsg.sUnionAutoData = data;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_SET_AUTO_LIMIT, (ushort)TCMessageType.G2C_SET_AUTO_LIMIT_RESULT, nMsg);
    }

    public void RequestModifyManifesto(string text)                                      //请求修改工会宣言
    {
        // Reuses the create-union message class, carrying the declaration text in its strName
        // field.
        C2GCreateUnion nMsg = new C2GCreateUnion();
        nMsg.strName = text;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_CHANGE_MANIFESTO, (ushort)TCMessageType.G2C_CHANGE_MANIFESTO_RESULT, nMsg);
    }

    public void RequestModifyDuty(UInt64 id,byte duty)                                      //请求修改工会成员职位
    {
        C2GModifyDuty nMsg = new C2GModifyDuty();
        nMsg.uiPid = id;
        nMsg.uiDuty = duty;

        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_MODIFY_DUTY, (ushort)TCMessageType.G2C_MODIFY_DUTY_RESULT, nMsg);
    }

    public void RequestQuitUnion()                                      //请求退出公会
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_QUIT_UNION, (ushort)TCMessageType.G2C_QUIT_UNION_RESULT, null);
    }

    public void RequestDonor(bool coin)                                      //请求捐献
    {
        // true sends uiType 1 and false sends uiType 2.
        C2GUnionDonor nMsg = new C2GUnionDonor();
        if (coin == true)
            nMsg.uiType = 1;
        else
            nMsg.uiType = 2;

        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_UNION_DONOR, (ushort)TCMessageType.G2C_UNION_DONOR_RESULT, nMsg);
    }

    public void RequestKick(UInt64 id)                                      //请求剔除成员
    {
        C2GUnionKick nMsg = new C2GUnionKick();
        nMsg.uiPlayerId = id;

        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_UNION_KICK, (ushort)TCMessageType.G2C_UNION_KICK_RESULT, nMsg);
    }

    public void RequestGetPlayerApplyList()                                      //请求玩家申请工会列表
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_GET_PLAYER_UNION_APPLY_LIST, (ushort)TCMessageType.G2C_GET_PLAYER_UNION_APPLY_LIST_RESULT, null);
    }

    public void RequestGetApplyList()                                            //请求工会申请加入列表
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_GET_UNION_APPLY_LIST, (ushort)TCMessageType.G2C_GET_UNION_APPLY_LIST_RESULT, null);
    }

    public void RequestUpgradeTech(UInt32 id)                                      //请求工会科技升级
    {
        C2GLevelupTech nMsg = new C2GLevelupTech();
        nMsg.uiSkillId = id;

        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_LEVELUP_TECH, (ushort)TCMessageType.G2C_LEVELUP_TECH_RESULT, nMsg);
    }

    public void RequestUnionSign()                                      //请求工会签到
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_UNION_SIGN, (ushort)TCMessageType.G2C_UNION_SIGN_RESULT, null);
    }

    public void RequestGetUnionWages()                                      //请求领取工资
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_GET_UNION_WAGES, (ushort)TCMessageType.G2C_GET_UNION_WAGES_RESULT, null);
    }

    public void RequestGetMagicTowerReward()                                      //请求领取工会爬塔奖励
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_GET_MAGICTOWER, (ushort)TCMessageType.G2C_GET_MAGICTOWER_RESULT, null);
    }

    public void RequestGetEscortReward()                                      //请求领取护送奖励
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)TCMessageType.C2G_GET_ESCORT_REWARD, (ushort)TCMessageType.G2C_GET_ESCORT_REWARD_RESULT, null);
    }

    void ReturnGetUnionDataResult(BinaryReader br)
    {
        // The result is read and then discarded; no state or UI changes here.
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
    }

    void ReturnCreatUnionResult(BinaryReader br)                                                   //请求创建公会结果
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        // A uiResult of 0 means success; any other code becomes a red tip through
        // Common.GetErrorString.
        if (backMsg.uiResult == 0)
        {
            SingletonObject<CreateUnionMediator>.GetInst().CreatUnionComplete();
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999256), Color.green);
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(backMsg.uiResult), Color.red); 
        }
    }

    void ReturnGetUnionList(BinaryReader br)
    {
        G2CGetUnionListResult backMsg = new G2CGetUnionListResult();
        backMsg.Read(br);
        // Stores the message's own list instead of copying it, so a caller that kept the old list
        // from UnionDataList keeps stale data.
        m_UnionDataList = backMsg.sUnionDataVec;

        // Chains the player-apply-list request so the union list can show which guilds this player
        // has already applied to.
        RequestGetPlayerApplyList();
    }

    void ReturnUnionDataChange(BinaryReader br)                                         //工会数据变更处理
    {
        G2CNotifyUnionDataChanged changeMsg = new G2CNotifyUnionDataChanged();
        changeMsg.Read(br);

        // Replaced before both panels re-initialise, because they read the new data from this
        // manager.
        m_CurrentUnionData = changeMsg.sUnionData;

        SingletonObject<UnionDaTingMediator>.GetInst().InitPanel();
        SingletonObject<UnionMemberMediator>.GetInst().InitPanel();
    }

    void ReturnMemberList(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        // On success the UI gets the cached dictionary; the member entries themselves come from
        // the member notifications, so the shown list is only as fresh as the last one.
        if (backMsg.uiResult == 0)
        {
            SingletonObject<UnionMemberMediator>.GetInst().SetMemberList(m_MemberUnionDataDic);
        }
    }

    void ReturnMemberListChanged(BinaryReader br)                                      //工会成员数据变更处理
    {
        G2CNotifyUnionMemberDataChanged changeMsg = new G2CNotifyUnionMemberDataChanged();
        changeMsg.Read(br); 
        // Clearing before adding makes this a full replacement. Dictionary.Add throws
        // ArgumentException if one message lists the same player id twice.
        m_MemberUnionDataDic.Clear();
        foreach (UnionMemberData one in changeMsg.sUnionMemberDataVec)
        {
            if (one.uiPlayerId == SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPlayerId)
            {
                m_MyUnionData = one;
                // Called once for each message in which the local player appears.
                SingletonObject<UnionDaTingMediator>.GetInst().SetChangeDeclarationActive();
            }
            m_MemberUnionDataDic.Add(one.uiPlayerId, one);
        }
    }
    void ReturnMemberChanged(BinaryReader br)                                      //工会成员数据变更处理
    {
        G2CNotifyUnionMemberDataChanged changeMsg = new G2CNotifyUnionMemberDataChanged();
        changeMsg.Read(br);
        // Merges instead of replacing: ids already cached are overwritten, new ids are added, and
        // ids absent from the message stay. For example, cached {A, B} plus a message {B', C}
        // gives {A, B', C}. No UI refresh happens here.
        foreach (UnionMemberData one in changeMsg.sUnionMemberDataVec)
        {
            if (m_MemberUnionDataDic.ContainsKey(one.uiPlayerId))
            {
                m_MemberUnionDataDic[one.uiPlayerId] = one;
            }
            else
            {
                 m_MemberUnionDataDic.Add(one.uiPlayerId, one);
            }
        }
    }

    void ReturnJoinUnionResult(BinaryReader br)                                          //加入工会回复
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            if (SingletonObject<CreateUnionMediator>.GetInst().IsOpen == true)
            {
                SingletonObject<CreateUnionMediator>.GetInst().RefreshComponent();                                      //刷新工会界面
            }
        }
    }

    void ReturnUnionApplyChanged(BinaryReader br)                                        //工会申请人员变更处理
    {
        G2CNotifyUnionApplyChanged changeMsg = new G2CNotifyUnionApplyChanged();
        changeMsg.Read(br);
        // Full replacement, then the UI gets the rebuilt table; a duplicate applicant id in one
        // message would make Add throw.
        m_ApplyUnionDataDic.Clear();
        foreach (UnionApplyData one in changeMsg.sUnionApplyDataVec)
        {
            m_ApplyUnionDataDic.Add(one.uiPlayerId, one);
        }
        SingletonObject<UnionMemberMediator>.GetInst().SetApplyList(m_ApplyUnionDataDic);
    }

    void ReturnPlayerUnionApplyChanged(BinaryReader br)                                  //玩家申请工会人员变更处理
    {
        G2CNotifyPlayerUnionApplyChanged changeMsg = new G2CNotifyPlayerUnionApplyChanged();
        changeMsg.Read(br);

        // Merges by the byte-cast uiUid. For example, uiUid 7 stores key 7 with its uiTime and
        // overwrites any earlier time for that key. Entries are never cleared here and the UI is
        // not refreshed.
        foreach (PlayerUnionApplyData one in changeMsg.sPlayerUnionApplyDataVec)
        {
            if (m_PlayerUnionApplyDataList.ContainsKey((byte)one.uiUid))
            {
                m_PlayerUnionApplyDataList[(byte)one.uiUid] = one.uiTime;
            }
            else
            {
                m_PlayerUnionApplyDataList.Add((byte)one.uiUid, one.uiTime);
            }
        }
    }

    void ReturnCancelJoinUnionResult(BinaryReader br)                                  //取消申请加入工会回复
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        // Handled exactly like the join reply: success only refreshes CreateUnionMediator while it
        // is open.
        if (backMsg.uiResult == 0)
        {
            if (SingletonObject<CreateUnionMediator>.GetInst().IsOpen == true)
            {
                SingletonObject<CreateUnionMediator>.GetInst().RefreshComponent();                                      //刷新工会界面
            }
        }
    }

    void ReturnRefuseJoinUnionResult(BinaryReader br)                                   //拒绝工会申请
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            // This handler removes nothing itself, so the UI shows the cache as it stands. Refused
            // ids leave the table only through ReturnDelUnionApplyChanged or a full
            // ReturnUnionApplyChanged.
            SingletonObject<UnionMemberMediator>.GetInst().SetApplyList(m_ApplyUnionDataDic);
        }
    }

    void ReturnAgreeJoinUnionResult(BinaryReader br)                                    //同意工会申请
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            // Both tables come from the cache, so the accepted player appears only once a member
            // notification has added them.
            SingletonObject<UnionMemberMediator>.GetInst().SetApplyList(m_ApplyUnionDataDic);
            SingletonObject<UnionMemberMediator>.GetInst().SetMemberList(m_MemberUnionDataDic);
        }
        else if (backMsg.uiResult == (ushort)ErrorCodeUnion.EC_UNION_FULL)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999323), Color.red); 
        }
    }

    void ReturnAutoApplyResult(BinaryReader br)                                        //设置自动批准结果
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
    }

    void ReturnAutoApplyChanged(BinaryReader br)                                         //自动批准设置变更处理
    {
        UnionAutoData backMsg = new UnionAutoData();
        backMsg.Read(br);
        // A notification that arrives before any union data is dropped.
        if (m_CurrentUnionData != null)
        {
            // Copies the four fields into the existing nested data rather than replacing it, so
            // any other fields of sUnionAutoData keep their values.
            m_CurrentUnionData.sUnionAutoData.uiAutoAgree = backMsg.uiAutoAgree;
            m_CurrentUnionData.sUnionAutoData.uiLimitFight = backMsg.uiLimitFight;
            m_CurrentUnionData.sUnionAutoData.uiLimitLv = backMsg.uiLimitLv;
            m_CurrentUnionData.sUnionAutoData.uiLimitVip = backMsg.uiLimitVip;
        }
    }

    void ReturnChangeManifestoResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            // Only confirms success to the panel; the new text reaches it through
            // ReturnChangeManifestoChanged.
            SingletonObject<UnionDaTingMediator>.GetInst().ChangeDeclarationSuccess();
        }
    }

    void ReturnChangeManifestoChanged(BinaryReader br)                                          //工会宣言变更处理
    {
        G2CNotifyManifestoChanged changeMsg = new G2CNotifyManifestoChanged();
        changeMsg.Read(br);

        // The text goes straight to the panel and is not written into m_CurrentUnionData.
        SingletonObject<UnionDaTingMediator>.GetInst().RefreshDeclaration(changeMsg.strManifesto);
    }

    void ReturnModifyDutyResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            // Redraws from the cached member table, which shows the new duty only after a member
            // notification has updated it.
            SingletonObject<UnionMemberMediator>.GetInst().SetMemberList(m_MemberUnionDataDic);
        }
        else if (backMsg.uiResult == (ushort)ErrorCodeUnion.EC_UNION_NO_AUTHORITY)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999322), Color.red); 
        }
    }

    void ReturnQuitUnionResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            SingletonObject<UnionMemberMediator>.GetInst().QuitUnionSuccess();
        }
    }

    void ReturnDonorResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        // Success needs no client work here; only the two gold-related failures show tips, and any
        // other code is silent.
        if (backMsg.uiResult == 0)
        {
            
        }
        else
        {
            if (backMsg.uiResult == (ushort)ErrorCodeUnion.EC_UNION_GOLD_NOT_ENOUGH)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999320), Color.red); 
            }
            else if (backMsg.uiResult == (ushort)ErrorCodeUnion.EC_UNION_GOLD_BAG_NOT_ENOUGH)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999321), Color.red);
            }
        }
    }

    void ReturnKickResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            // Redraws from the cache, which loses the kicked player only when
            // ReturnDelMemberChanged has removed them.
            SingletonObject<UnionMemberMediator>.GetInst().SetMemberList(m_MemberUnionDataDic);
        }
    }

    void ReturnPlayerGetApplyListResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            // Rebuilds the union list only while its panel is open, using the data gathered by the
            // list and apply-list replies.
            if (SingletonObject<CreateUnionMediator>.GetInst().IsOpen == true)
            {
                SingletonObject<CreateUnionMediator>.GetInst().CreatUnionList();
            }
        }
    }

    void ReturnGetApplyListResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            // Shows the cached applicant table, which ReturnUnionApplyChanged fills.
            SingletonObject<UnionMemberMediator>.GetInst().SetApplyList(m_ApplyUnionDataDic);
        }
    }

    void ReturnLevelUpTechResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            // Success only signals the panel; the new tech list arrives through ReturnTechChanged.
            SingletonObject<UnionMediator>.GetInst().UpgradeTechComplete();
        }
    }

    void ReturnUnionSignResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            // Sign-in and wage replies both trigger the same activity refresh on success.
            SingletonObject<UnionMediator>.GetInst().RefreshUnionActivity();
        }
    }

    void ReturnGetUnionWagesResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            SingletonObject<UnionMediator>.GetInst().RefreshUnionActivity();
        }
    }

    void ReturnGetMagicTowerResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            // Tower and escort rewards both report success to the same daily-award mediator.
            SingletonObject<EveryDayAwardMediator>.GetInst().GetAwardSuccess();
        }
    }

    void ReturnGetEscortRewardResult(BinaryReader br)
    {
        G2CErrorResult backMsg = new G2CErrorResult();
        backMsg.Read(br);
        if (backMsg.uiResult == 0)
        {
            SingletonObject<EveryDayAwardMediator>.GetInst().GetAwardSuccess();
        }
    }

    void ReturnDelUnionApplyChanged(BinaryReader br)
    {
        G2CNotifyDelApplyUnion backMsg = new G2CNotifyDelApplyUnion();
        backMsg.Read(br);

        // Ids missing from the cache are skipped, and the UI is not refreshed here.
        foreach (UInt64 playerId in backMsg.sPlayerIdVec)
        {
            if (m_ApplyUnionDataDic.ContainsKey(playerId))
            {
                m_ApplyUnionDataDic.Remove(playerId);
            }
        }
    }


    void ReturnDelPlayerUnionApplyChanged(BinaryReader br)
    {
        G2CNotifyDelPlayerApplyUnion backMsg = new G2CNotifyDelPlayerApplyUnion();
        backMsg.Read(br);

        // Uses the same byte cast as ReturnPlayerUnionApplyChanged so the keys match.
        if (m_PlayerUnionApplyDataList.ContainsKey((byte)backMsg.uiUnionId))
        {
            m_PlayerUnionApplyDataList.Remove((byte)backMsg.uiUnionId);
        }

        // Rebuilding the list while its panel is open lets the removed application stop showing.
        if (SingletonObject<CreateUnionMediator>.GetInst().IsOpen == true)
        {
            SingletonObject<CreateUnionMediator>.GetInst().CreatUnionList();
        }
    }

    void ReturnTechChanged(BinaryReader br)
    {
        G2CNotifyTechChanged backMsg = new G2CNotifyTechChanged();
        backMsg.Read(br);

        // Replaces the list reference outright; any list a caller got earlier from TechList is no
        // longer updated.
        m_TechList = backMsg.sPetPassiveSkillList;
    }

    void ReturnDelMemberChanged(BinaryReader br)
    {
        G2CNotifyDelMember backMsg = new G2CNotifyDelMember();
        backMsg.Read(br);

        // An unknown id is ignored. No UI refresh happens here, and m_MyUnionData is left as it
        // was.
        if (m_MemberUnionDataDic.ContainsKey(backMsg.uiPlayerId))
        {
            m_MemberUnionDataDic.Remove(backMsg.uiPlayerId);
        }
    }

    public List<CPubShopLoader> GetUnionShopGoods()
    {
        // A new list is built on each call from the static shop table, in dictionary enumeration
        // order.
        List<CPubShopLoader> unionShopGoodsList = new List<CPubShopLoader>();
        Dictionary<uint, CPubShopLoader> dict = SingletonObject<CStaticDownload<CPubShopLoader>>.GetInst().GetDict();
        foreach (var one in dict)
        {
            // Only types strictly between 200 and 300 count, so 201 to 299 pass; for example 250
            // is kept, while 200 and 300 are not.
            if (one.Value.type > 200 && one.Value.type < 300)
            {
                unionShopGoodsList.Add(one.Value);
            }
        }
        return unionShopGoodsList;
    }

    public bool GetContainsTechID(uint id)
    {
        // A linear scan of the current tech list that stops at the first matching skill id.
        foreach (PetPassiveSkill one in TechList)
        {
            if (one.uiSkillId == id)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetAppliedUnion(byte id)
    {
        // Callers must pass the byte-narrowed guild id, matching how the table stores its keys.
        return m_PlayerUnionApplyDataList.ContainsKey(id);
    }

    public void ResultControl(EnumAchieveAward type)
    {
        // A value with no matching case leaves tip empty, and the popup is still shown with it.
        string tip = string.Empty;
        PopFrameType pType = PopFrameType.singleOkButton;
        PopFrameMediator popFrameMediator = SingletonObject<PopFrameMediator>.GetInst();
        switch (type)
        {
            case EnumAchieveAward.EnumAchieveAward_Success:
                {
                    // Concatenating the enum writes its member name into the text.
                    tip = "Eorr Code:" + type;
                }
                break;
            case EnumAchieveAward.EnumAchieveAward_IDError:
                {
                    tip = CGUITextLoader.GetText(9100098);
                }
                break;
            case EnumAchieveAward.EnumAchieveAward_NoReach:
                {
                    tip = CGUITextLoader.GetText(9100099);
                }
                break;
            case EnumAchieveAward.EnumAchieveAward_AlreadyDelivery:
                {
                    tip = CGUITextLoader.GetText(9100100);
                }
                break;
            case EnumAchieveAward.EnumAchieveAward_BagFull:
                {
                    tip = CGUITextLoader.GetText(9100100);
                }
                break;
        }

        popFrameMediator.SetPopFrameTips(tip, pType);
    }

    private void GetEscortDataChangeResult(BinaryReader br)
    {
        G2CNotifyEscortAssistChanged backMsg = new G2CNotifyEscortAssistChanged();
        backMsg.Read(br);
        // Inserts or overwrites each entry by player id, the same merge pattern as
        // ReturnMemberChanged.
        foreach (EscortAssistData one in backMsg.sAssistDataVec)
        {
            if (m_escortDataDic.ContainsKey(one.uiPlayerId))
            {
                m_escortDataDic[one.uiPlayerId] = one;
            }
            else
            {
                m_escortDataDic.Add(one.uiPlayerId, one);
            }
        }
        Debug.Log(m_escortDataDic.Count);
    }

    private void GetAssistFriendResult(BinaryReader br) 
    {
        G2CNotifyAssistFriend backMsg = new G2CNotifyAssistFriend();
        backMsg.Read(br);

        // Fields are copied one at a time into the stored help-friend data rather than replacing
        // the whole value.
        m_helpFriendData.uiName = backMsg.uiName;
        m_helpFriendData.uiEquipID = backMsg.uiEquipID;
        m_helpFriendData.uiWeaponID = backMsg.uiWeaponID;
        m_helpFriendData.uiLv = backMsg.uiLv;
        m_helpFriendData.uiJob = backMsg.uiJob;
        m_helpFriendData.uiOutMountID = backMsg.uiOutMountID;
        m_helpFriendData.uiOutPetID = backMsg.uiOutPetID;
        m_helpFriendData.uiMountModelID = backMsg.uiMountModelID;
        m_helpFriendData.uiPetModelID = backMsg.uiPetModelID;

        Debug.Log(m_helpFriendData.uiOutMountID);
        Debug.Log(m_helpFriendData.uiOutPetID);
        Debug.Log(m_helpFriendData.uiPetModelID);
        Debug.Log(m_helpFriendData.uiMountModelID);

        m_helpFriendData.attrValueVec = new CAttrValueVec();
        // After these two steps the stored vectors are the message's own instances, not copies of
        // them.
        m_helpFriendData.attrValueVec = backMsg.attrValueVec;

        m_helpFriendData.skillValueVec = new CSkillValueVec();
        m_helpFriendData.skillValueVec = backMsg.skillValueVec;
    }
}
