/*
 * Holds the local player's server-fed state and runs the client side of its battles, home-town
 * movement and NPC interaction. RegisteMessages must run on a network client before any handler
 * can fire. It binds each gateway message to a handler that reads a BinaryReader into a protocol
 * struct and writes into m_playerInfo, m_pHomeAvatarInfo, the battle info list or the tower reward
 * dictionaries, often followed by a refresh of whichever UI windows are open. Outgoing requests
 * such as OperBattle, RequestEnterHome and RequestGetChapterReward name the reply id that comes
 * back to those handlers. State set on the way out (battle type, start time, born position,
 * current PVE map) is read again when the reply or a later exit arrives. Update runs each frame
 * for joystick movement, timed position sync, NPC proximity bubbles and guides, click-to-walk
 * targets and the level-up effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Network;
using Protocol;
using UnityEngine;
using XLua;

/// <summary>
/// 玩家类
/// </summary>
[LuaCallCSharp( XLua.GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CPlayer : CBaseHomeAvatar
{

    /// <summary>
    /// Invoked with no arguments only after an AtUnion update has written the new union id, so
    /// subscribers can read it through GetPlayerInfo; a null delegate is skipped.
    /// </summary>
    public Action UpdatePlayerUnionID;
    /// <summary>
    /// 玩家数据放到此结构中
    /// </summary>
    private stPlayerInfo m_playerInfo;

    /// <summary>
    /// Instance id from the last successful Enter or Restart reply; ExistBattle treats zero as not
    /// being in a battle and goes home instead of back to the PVE map.
    /// </summary>
    private uint m_uiBattleInstanceID = 0;
    /// <summary>
    /// Battle type as sent with the last Enter or Restart request; OperCurBattle and PlayAgain send
    /// it again and GetBattleType casts it to BattlePVEType.
    /// </summary>
    private uint m_uiBattleType = 0;
    /// <summary>
    /// Battle config id from the last successful Enter or Restart reply; its numeric range also
    /// decides which battle scene kind is loaded.
    /// </summary>
    private uint m_uiBattleID = 0;
    /// <summary>
    /// Revive count for the current battle: zeroed on Enter or Restart and incremented by each
    /// accepted Revive reply.
    /// </summary>
    private ushort ResurrectNum = 0;

    /// <summary>
    /// Last known transform of the player model, copied every frame in Update while the model
    /// exists; NPC distance checks and the AlreadyInHome rebuild read these.
    /// </summary>
    private Vector3 m_position;
    private Quaternion m_rotation;
    /// <summary>
    /// Attribute card filled by GetAttrVec with values passed through Common.EncryptNumber; readers
    /// go through GetPlayerAttr, which returns its Decode result.
    /// </summary>
    stCharacterCard m_playerAttr;
    /// <summary>
    /// Decoded copy taken right after each SyncPlayerAttr; IsNumberAccordFormula compares it with
    /// m_playerAttr before a battle may be entered.
    /// </summary>
    stCharacterCard m_bakPlayerAttr;//玩家二级属性

    private CHomeNpc cHomeNpc = null;
    /// <summary>
    /// While true, Update walks the player toward mAgentObj or m_npcID and clears it once the
    /// player is within 4 units or a guide takes over.
    /// </summary>
    public bool isClickNpc = false;

    /// <summary>
    /// Clicked scene object being walked to; cleared on arrival or when a guide starts, and when it
    /// is set the id target m_npcID is dropped in CheckIsSelectNpc.
    /// </summary>
    GameObject mAgentObj = null;

    /// <summary>
    /// NPC id being walked to when the target is chosen by id rather than by object; m_npcPosition
    /// must hold that NPC's position for CheckAbsDistance.
    /// </summary>
    public uint m_npcID = 0;
    /// <summary>
    /// Handle returned by CParticleManager for the ground marker under the selected target; zero
    /// means no marker exists.
    /// </summary>
    private uint m_npcSelectParticle = 0;
    /// <summary>
    /// Lets CheckIsSelectNpc create the marker only once per target; reset whenever the marker is
    /// destroyed.
    /// </summary>
    private bool m_bIsLoadParticle = false;
    public Vector3 m_npcPosition;

    /// <summary>
    /// One 0/1 flag per partner illustration index, rebuilt from the partner byte array by
    /// UpdatePartnerIndex; null until that has run.
    /// </summary>
    private int[] uiRecruitPartner;
    
    /// <summary>
    /// Replaced by the phone-number acknowledgement; holds 1 until that message arrives.
    /// </summary>
    private ulong mPhoneNumber = 1;

    /// <summary>
    /// Baseline level and vigor values, recorded at login and again after each level-up effect
    /// plays.
    /// </summary>
    uint oldLevel;
    uint oldVigar;
    uint oldMaxVigar;
    /// <summary>
    /// Three flags raised by UpdateAvatarInfo; the level-up effect in Update plays only when all
    /// three are true and then lowers them together.
    /// </summary>
    bool isLevelUpdata;
    bool isVigarUpdata;
    bool isMaxVigarUpdata;

    /// <summary>
    /// Proximity state for the NPC speech bubbles: whether an NPC was found within 4 units
    /// horizontally, and that NPC's id and position.
    /// </summary>
    private bool isNearNpc = false;
    private uint nearNpcId = 0;
    private Vector3 nearNpcPosition;
    /// <summary>
    /// Name or id text of the target whose selection marker currently exists; CheckIsSelectNpc
    /// compares it to tell whether the target changed.
    /// </summary>
    private string tempNpcIdStr = string.Empty;

    #region Property
    /// <summary>
    /// 辅助编辑器调用查看属性
    /// </summary>
    public uint uiBattleInstanceID
    {
        get { return m_uiBattleInstanceID; }
        set { m_uiBattleInstanceID = value; }
    }

    public Dictionary<uint,uint> towerSweepAwardDic
    {
        get { return m_towerSweepAwardDic; }
        set { m_towerSweepAwardDic = value; }
    }
    /// <summary>
    /// Tower rewards other than the three separately tracked ids, item id to accumulated count;
    /// cleared by ExitClimbTower.
    /// </summary>
    public Dictionary<uint,uint> m_towerSweepAwardDic = new Dictionary<uint, uint>();
    
    public Dictionary<uint, uint> towerAwardDic
    {
        get { return m_towerAwardDic; }
        set { m_towerAwardDic = value; }
    }   
    /// <summary>
    /// Running totals for three specific item ids, kept apart from the other tower rewards and
    /// cleared with them in ExitClimbTower.
    /// </summary>
    private Dictionary<uint,uint> m_towerAwardDic = new Dictionary<uint, uint>(); 

    /// <summary>
    /// Item list of the last PVE, escort or union tower award notice, replaced whole each time
    /// rather than merged.
    /// </summary>
    public List<PackItemInfo> pveRewards = new List<PackItemInfo>();
    
    /// <summary>
    /// Position sync timer, armed when the avatar model finishes loading; Update polls
    /// IsExpired(true) on it.
    /// </summary>
    private Timer m_syncPosTimer = new Timer();
    /// <summary>
    /// Set on Enter or Restart; a completion report takes the elapsed seconds from it for the time
    /// target and for uiUseTime.
    /// </summary>
    private DateTime m_startBattleTime;
    /// <summary>
    /// HP fraction, 0 to 1, measured at the last completion report whose scene had an HP target.
    /// </summary>
    public float m_EndBattleHP = 0f;

    /// <summary>
    /// Per-stage progress from the battle info message; each entry's uiValue holds the low 9 bits
    /// and uiCount the remaining bits of the server value.
    /// </summary>
    private List<sBattleInfo> m_battleinfo = new List<sBattleInfo>();

    private Vector3 m_lastSyncPosition = Vector3.zero;

    /// <summary>
    /// These data-ready flags are all raised on every full avatar snapshot.
    /// </summary>
    public bool boolSignData = false;
    public bool boolSevenData = false;
    public bool bCommitTask = false;
    public bool boolFriendData = false;
    private Vector3 m_bornPosition;             //主城场景出生点
    /// <summary>
    /// PVE world map to return to after a PVE battle; InitPve overwrites it.
    /// </summary>
    private uint curPveMapID = 10010006;
    //玩家数据
    
    private float fightValue = float.MaxValue;
    /// <summary>
    /// Both fight values start at float.MaxValue, so GetPlayerGS and GetFightYongbingGS report
    /// 999999 until SyncPlayerAttr supplies real values.
    /// </summary>
    private float YongbingfightValue = float.MaxValue;


    /// <summary>
    /// One byte per chapter whose low three bits are the box flags read by GetChapterBoxOpened;
    /// replaced whole by each change notice.
    /// </summary>
    List<byte> m_ChapterRewardInfo = new List<byte>();

    /// <summary>
    /// Per target type, whether it was met in the last completion report; rebuilt as a new
    /// dictionary each report, so references taken earlier keep the previous battle's data.
    /// </summary>
    private Dictionary<uint, bool> m_CurrentBattleCondition = new Dictionary<uint, bool>();

    /// <summary>
    /// Per target type, the threshold of the last completion report; replaced along with the
    /// condition dictionary.
    /// </summary>
    private Dictionary<uint, uint> m_CurrentBattleNum = new Dictionary<uint, uint>();

    /// <summary>
    /// The setter lets callers swap the threshold dictionary outright.
    /// </summary>
    public Dictionary<uint, uint> CurrentBattleNum
    {
        get { return m_CurrentBattleNum; }
        set { m_CurrentBattleNum = value; }
    }

    public Dictionary<uint, bool> CurrentBattleCondition
    {
        get { return m_CurrentBattleCondition; }
    }

    /// <summary>
    /// Number of targets met in the last completion report; the same number is sent to the server
    /// as uiStart.
    /// </summary>
    private uint m_CurrentBattleStar = 0;
    public uint CurrentBattleStar
    {
        get { return m_CurrentBattleStar; }
    }


    /// <summary>
    /// Recharge records appended by every change notice and never cleared here, so a product can
    /// appear more than once.
    /// </summary>
    public List<RechargeData> RechargeData = new List<RechargeData>();

    #endregion

    /// <summary>
    /// Binds each gateway message id to its handler on the given client. Replies to requests sent
    /// from this class (OperBattle, RequestEnterHome, RequestGetChapterReward,
    /// RequestPlayerAttribute and the notice request) arrive through these bindings, so this must
    /// run first.
    /// </summary>
    public void RegisteMessages(NetworkClient pClient)
    {
        // Full snapshot of player state, copied by SetAvatarInfo.
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_SendAvatarInfo, SetAvatarInfo, false);
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_Send_ACK_Phonenum, BindPhoneNumber, false);
        // Single-field updates, one field per message, handled by UpdateAvatarInfo.
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_M2M_UpdateAvatarInfo, UpdateAvatarInfo, false);
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_ResponseOperBattle, OperBattleResult, true);
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_EnterHomeResult, EnterHomeResult, false);
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_SetUserNameResult, SetNickNameResult, false);
        // Per-stage progress list; SetBattleInfo replaces the stored list whole.
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_Battle_Info, SetBattleInfo, false);
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_NotifyBattleTimeOut, BattleTimeOut, false);
        // Attribute reply to RequestPlayerAttribute.
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_RespondAttrInfo, SyncPlayerAttr, false);
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_SetVigorCount, OnSetVigorCount, false);
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_NotifyAwardItem, OnGetAwardItemNotify, false);
        pClient.AddOnMessageHandler((ushort) MSGID.MSG_G2C_TowerItems, onGetSweepAwardList, false);
        pClient.AddOnMessageHandler((ushort) MSGID.MSG_G2C_BuyVipReachAward, onVipReachBaoXiangReward, true);
        pClient.AddOnMessageHandler((ushort) MSGID.MSG_G2C_GetReachBaseReward, onVipReachReward, true);
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_ShowRewardSomething, ShowReward, false);
        // Server time, which also triggers the once-per-install activation report.
        pClient.AddOnMessageHandler((ushort) MSGID.MSG_G2C_ReportServerTime, onGetServerTime, false);
        
        pClient.AddOnMessageHandler((ushort) MSGID.MSG_G2C_NotifyRechargeDataChanged, onGetRechargeData, false);
        
        pClient.AddOnMessageHandler((ushort) MSGID.MSG_G2C_NotifyNewNotice, onClientnewNotice, false);
        
        pClient.AddOnMessageHandler((ushort)MSGID.MSG_G2C_NoticeResult, GetNoticeResult, true);
        
        
        // The reply to a box claim and the push that carries the new box flags are separate
        // messages.
        pClient.AddOnMessageHandler((ushort) MSGID.MSG_G2C_GetChanpterBoxResult, GetChapterRewardResult, true);
        pClient.AddOnMessageHandler((ushort) MSGID.MSG_G2C_NotifyChanpterBoxChanged, onChapterRewardChanged, false);
        
    }
    
    
    /// <summary>
    /// Union notices are ignored while the union window is closed; otherwise the notice id picks
    /// which union list to request again, and ids not listed do nothing.
    /// </summary>
    private void onClientnewNotice(BinaryReader br)
    {
        G2CNotifyNewNotice msg = new G2CNotifyNewNotice();
        msg.Read(br);
        if (!SingletonObject<UnionMediator>.GetInst().IsOpen)
            return;

        if (msg.uiNoticeId == (byte) Union_Type.Emun_Union_Notice)
        {
            SingletonObject<UnionManager>.GetInst().RequestGetUnionData();
        }
        else if (msg.uiNoticeId == (byte) Union_Type.Emun_Union_ApplyList)
        {
            SingletonObject<UnionManager>.GetInst().RequestGetApplyList();
        }
        else if (msg.uiNoticeId == (byte) Union_Type.Emun_Union_MemberList)
        {
            SingletonObject<UnionManager>.GetInst().RequestGetMemberList();
        }
    }

    
    /// <summary>
    /// Appends every record in the notice to RechargeData; an empty notice changes nothing.
    /// </summary>
    private void onGetRechargeData(BinaryReader br)
    {
        var msg = new G2CNotifyRechargeDataChanged();
        msg.Read(br);

        foreach (var info in msg.sRechargeDataVec)
        {
            RechargeData.Add(info);
        }
    }

    /// <summary>
    /// Linear search over every recorded recharge; true on the first matching product id, false for
    /// an empty list.
    /// </summary>
    public bool CheckRechargeByProductID(uint id)
    {
        foreach (var data in RechargeData)
        {
            if (data.uiProductId == id)
            {
                return true;
            }
        }
        return false;
    }
    private void onGetServerTime(BinaryReader br)
    {
        G2CNotifyServerTime msg = new G2CNotifyServerTime();
        msg.Read(br);
        // The server time is stored before the activation check so ClientMain has it for later
        // use.
        SingletonBehaviour<ClientMain>.GetInst().SetServerTime(msg.uiTime);
        // PlayerPrefs.GetInt returns 0 for a missing key, so this runs until the flag below is
        // saved as 1. The report is an HTTP request carrying app key, channel, server time and an
        // MD5 signature over those values.
        if (PlayerPrefs.GetInt("firstopengame") == 0)
        {
            SingletonBehaviour<ClientMain>.GetInst().SendHttp("http://203.0.113.10/gat_data/interface.php?c=activation&appid=" + ClientConfig.AppKey + "&channel_name=" + ClientConfig.Qudao + "&date=" + msg.uiTime + "&sign="+SingletonBehaviour<ClientMain>.GetInst().GetMD5("appid=" + ClientConfig.AppKey +
                       "&channel_name=" + ClientConfig.Qudao + "&date" + msg.uiTime +"SIGN_SALT_PLACEHOLDER"));
            // Saved right after the request is handed to SendHttp, without waiting for any
            // response, so later time reports skip the activation call.
            PlayerPrefs.SetInt("firstopengame", 1);
        }
    }

    /// <summary>
    /// Only a failure is surfaced, as a red tip with the error text; success needs no action here.
    /// </summary>
    private void onVipReachReward(BinaryReader br)
    {
        G2CErrorResult msg = new G2CErrorResult();
        msg.Read(br);
        if (msg.uiResult != (uint) Errcode.ERROR_SUCCESEE)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
        }
    }
    
    /// <summary>
    /// On success the VIP window plays its chest-opening effect; on failure a red error tip is
    /// shown.
    /// </summary>
    private void onVipReachBaoXiangReward(BinaryReader br)
    {
        G2CErrorResult msg = new G2CErrorResult();
        msg.Read(br);
        if (msg.uiResult != (uint) Errcode.ERROR_SUCCESEE)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
        }
        else
        {
            SingletonObject<VIPMediator>.GetInst().AddOpenBaoXiangEffect();
        }
    }

    /// <summary>
    /// Adds each key/value pair of the tower item list into the reward totals: three specific ids
    /// go to m_towerAwardDic and every other id to m_towerSweepAwardDic. Counts add up across
    /// messages, so receiving 5 of one of the three ids twice leaves 10 under that id.
    /// </summary>
    private void onGetSweepAwardList(BinaryReader br)
    {
        G2CAckTowerItems msg = new G2CAckTowerItems();
        msg.Read(br);
        List<CKeyValue> itemInfo = new List<CKeyValue>();
        itemInfo.Clear();
        itemInfo = new List<CKeyValue>(msg.items);
        for (int i = 0,len=itemInfo.Count; i < len; i++)
        {
            uint key= (uint)itemInfo[i].uiKey;
            if (key == 41900104u)
            {
                if (m_towerAwardDic.ContainsKey(41900104u))
                {
                    m_towerAwardDic[41900104u] += (uint)itemInfo[i].uiValue;
                }
                else
                {
                    m_towerAwardDic.Add(41900104u, (uint)itemInfo[i].uiValue);
                }

            }
            else if (key == 41900101u)
            {
                if (m_towerAwardDic.ContainsKey(41900101u))
                {
                    m_towerAwardDic[41900101u] += (uint)itemInfo[i].uiValue;
                }
                else
                {
                    m_towerAwardDic.Add(41900101u, (uint)itemInfo[i].uiValue);
                }
            }
            else if (key == 41900102u)
            {
                if (m_towerAwardDic.ContainsKey(41900102u))
                {
                    m_towerAwardDic[41900102u] += (uint)itemInfo[i].uiValue;
                }
                else
                {
                    m_towerAwardDic.Add(41900102u, (uint)itemInfo[i].uiValue);
                }
            }
           
            else
            {
                if (m_towerSweepAwardDic.ContainsKey(key))
                {
                    m_towerSweepAwardDic[key] += (uint)itemInfo[i].uiValue;
                }
                else
                {
                    m_towerSweepAwardDic.Add(key, (uint)itemInfo[i].uiValue);
                }
            }
        }
    }

    /// <summary>
    /// Handles a battle award notice according to the battle type the loading singleton last
    /// recorded; battle types not listed are ignored.
    /// </summary>
    private void OnGetAwardItemNotify(BinaryReader br)
    {
        Protocol.G2CNotifyBattleAwardItem msg = new Protocol.G2CNotifyBattleAwardItem();
        msg.Read(br);
        CBattleSceneLoading bscene = SingletonObject<CBattleSceneLoading>.GetInst();
        switch (bscene.BattleType)
        {
            // Climb tower adds both the configured awards of the battle map and the items the
            // server sent to the tower totals.
            case eBattleType.ClimbTower:
                CSceneLoader loader = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(msg.uiBattleMapID);
                List<List<uint>> awardList = new List<List<uint>>(loader.GetAwardList());
                if (null != awardList)
                {
                    for (int i = 0,len=awardList.Count; i < len; i++)
                    {
                        // Award rows with fewer than two values carry no count and are skipped;
                        // index 0 is the item id and index 1 the count. Only the three separately
                        // tracked ids are added from the config.
                        if (awardList[i].Count<=1)
                            continue;
                        if (awardList[i][0] == 41900104u)
                        {
                            if (m_towerAwardDic.ContainsKey(41900104u))
                            {
                                m_towerAwardDic[41900104u] += awardList[i][1];
                            }
                            else
                            {
                                m_towerAwardDic.Add(41900104u, awardList[i][1]);
                            }
                            
                        }
                        else if (awardList[i][0] == 41900101u)
                        {
                            if (m_towerAwardDic.ContainsKey(41900101u))
                            {
                                m_towerAwardDic[41900101u] += awardList[i][1];
                            }
                            else
                            {
                                m_towerAwardDic.Add(41900101u, awardList[i][1]);
                            }
                        }
                        else if (awardList[i][0] == 41900102u)
                        {
                            if (m_towerAwardDic.ContainsKey(41900102u))
                            {
                                m_towerAwardDic[41900102u] += awardList[i][1];
                            }
                            else
                            {
                                m_towerAwardDic.Add(41900102u, awardList[i][1]);
                            }
                        }
                    }
                }
                // Server items: the same three ids go to m_towerAwardDic and anything else to
                // m_towerSweepAwardDic, adding to counts already there.
                if (null != msg.sItemInfoVec)
                {

                    for (int i = 0, len = msg.sItemInfoVec.Count; i < len; i++)
                    {
                        uint itemID =   msg.sItemInfoVec[i].uiItemId;
                        if (null != m_towerSweepAwardDic)
                        {
                            if (itemID == 41900104u)
                            {
                                if (m_towerAwardDic.ContainsKey(41900104u))
                                {
                                    m_towerAwardDic[41900104u] += msg.sItemInfoVec[i].uiItemNum;
                                }
                                else
                                {
                                    m_towerAwardDic.Add(41900104u, msg.sItemInfoVec[i].uiItemNum);
                                }

                            }
                            else if (itemID == 41900101u)
                            {
                                if (m_towerAwardDic.ContainsKey(41900101u))
                                {
                                    m_towerAwardDic[41900101u] += msg.sItemInfoVec[i].uiItemNum;
                                }
                                else
                                {
                                    m_towerAwardDic.Add(41900101u, msg.sItemInfoVec[i].uiItemNum);
                                }
                            }
                            else if (itemID == 41900102u)
                            {
                                if (m_towerAwardDic.ContainsKey(41900102u))
                                {
                                    m_towerAwardDic[41900102u] += msg.sItemInfoVec[i].uiItemNum;
                                }
                                else
                                {
                                    m_towerAwardDic.Add(41900102u, msg.sItemInfoVec[i].uiItemNum);
                                }
                            }
                            else
                            {
                                if (m_towerSweepAwardDic.ContainsKey(itemID))
                                {
                                    m_towerSweepAwardDic[itemID] += msg.sItemInfoVec[i].uiItemNum;
                                }
                                else
                                {
                                    m_towerSweepAwardDic.Add(itemID, msg.sItemInfoVec[i].uiItemNum);
                                }
                            }
                        }
                    }
                }

                break;
            // These modes store the server item list as pveRewards once every item id has been
            // checked against its table.
            case eBattleType.PVE:
            case eBattleType.Escort:
            case eBattleType.UnionTower:
                CSceneLoader loaders = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(msg.uiBattleMapID);
                // Without a scene config for the map the notice is dropped and pveRewards keeps
                // its old value.
                if (null == loaders)
                {
                    return;
                }
                List<uint> dropLIst = loaders.GetDropItemList();
                uint dropIndex = 0;
                if (msg.sItemInfoVec.Count > 0)
                {
                    for (int i = 0; i < msg.sItemInfoVec.Count; i++)
                    {
                        for (int count = 0,len=dropLIst.Count; count < len; count++)
                        {
                            if (msg.sItemInfoVec[i].uiItemId == dropLIst[count])
                            {
                                dropIndex = (uint)count;
                            }
                        }
                        CItemBaseLoader itemLoader = null;
                        // The first digit of the item id picks the table: ids starting with 4 are
                        // looked up as items, 3 as parts, and other ids are not checked. A missing
                        // entry logs an error and returns before pveRewards is replaced.
                        if ((msg.sItemInfoVec[i].uiItemId).ToString().ToCharArray()[0] == '4')
                        {
                            itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(msg.sItemInfoVec[i].uiItemId);
                            if (itemLoader == null)
                            {
                                Debug.LogError("返回奖励道具不存在");
                                return;
                            }
                        }
                        else if ((msg.sItemInfoVec[i].uiItemId).ToString().ToCharArray()[0] == '3')
                        {
                            itemLoader = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(msg.sItemInfoVec[i].uiItemId);
                            if (itemLoader == null)
                            {
                                Debug.LogError("返回奖励装备不存在");
                                return;

                            }
                        }

                    }

                }
                // The message's own list is stored, replacing the previous rewards.
                pveRewards = msg.sItemInfoVec;

                break;
            default:
            break;


        }
       
    }
    
    /// <summary>
    /// Asks for the box at index in the given chapter without automatic resend; the answer arrives
    /// in GetChapterRewardResult and the new flags in onChapterRewardChanged.
    /// </summary>
    public void RequestGetChapterReward(byte chapter, byte index)
    {
        var msg = new C2GGetChanpterBox();
        msg.uiChapter = chapter;
        msg.uiIndex = index;
        NetworkClient.GetNetworkClient().SendMessageNoResend((int)MSGID.MSG_C2G_GetChanpterBox,
            (int)MSGID.MSG_G2C_GetChanpterBoxResult, msg);
    }
    

    /// <summary>
    /// On success the PVE level window re-reads the box state; otherwise a red error tip shows the
    /// error text.
    /// </summary>
    void GetChapterRewardResult(System.IO.BinaryReader br)
    {
        var msg = new G2CErrorResult();
        msg.Read(br);
        if (msg.uiResult == (uint)Errcode.ERROR_SUCCESEE)
        {
            SingletonObject<BattlePVELevelMediator>.GetInst().RefreshChapterReward();
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
        }
    }
    
    void onChapterRewardChanged(System.IO.BinaryReader br)
    {
        var msg = new G2CNotifyChanpterBoxChanged();
        msg.Read(br);
        // The whole flag list is replaced by the message's list.
        m_ChapterRewardInfo = msg.sChapterData;
    }

    /// <summary>
    /// Reads the box byte of a chapter and returns true when the bit for the index is clear: index
    /// 0 tests bit 0, 1 tests bit 1, 2 tests bit 2, and any other index returns false. With a byte
    /// of 5 (bits 0 and 2 set), index 1 gives true and indexes 0 and 2 give false. The chapter must
    /// be a valid position in the list, or the list indexer throws.
    /// </summary>
    public bool GetChapterBoxOpened(int chapter,int index)
    {
        byte value = m_ChapterRewardInfo[chapter];
        switch (index)
        {
            default:
                return false;
            case 0:
                return  ((value&1) == 0);
            case 1:
                return ((value & 2) == 0);
            case 2:
                return ((value & 4) == 0);
        }
    }

    /// <summary>
    /// A nonzero result shows the error tip; zero adds the notice title and text to the chat room
    /// as a system notice.
    /// </summary>
    void GetNoticeResult(BinaryReader br)
    {
        var msg = new G2CNoticeResult();
        msg.Read(br);
        if (msg.uiResult != 0)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
            
        }
        else
        {
            SingletonObject<ChatRoomManager>.GetInst().AddSystemNotice(msg.noticeData.title, msg.noticeData.comment);
        }
    }

    /// <summary>
    /// Sends the step with no reply id; the local copy is updated separately through SetGuideStep.
    /// </summary>
    public void SaveBattleGuide(uint step)
    {
        C2GGuideStep msg = new C2GGuideStep();
        msg.uiGuideStep = step;
        NetworkClient.GetNetworkClient().SendMessage((ushort)MSGID.MSG_C2G_GuideStep, msg);
    }

    /// <summary>
    /// Resets today's vigor purchase count to zero through SetInfoBack; the message body is not
    /// read.
    /// </summary>
    private void OnSetVigorCount(BinaryReader br)
    {
        stPlayerInfo st = m_playerInfo;
        st.uiTodayBuyVigorCount = 0;
        SetInfoBack(st);
    }

    /// <summary>
    /// Routes a reward notice by its type code to the window that shows it; codes not listed, and
    /// one listed with an empty case, do nothing.
    /// </summary>
    private void ShowReward(BinaryReader br)
    {
        Protocol.C2GShowReward msg = new Protocol.C2GShowReward();
        msg.Read(br);
        switch (msg.uiType)
        {

              
            // The two convoy codes differ in the third SetAwardInfo argument, false here and true
            // for the next code. The fourth argument is false when the gathering window is open,
            // where only the ship is cleared, and true otherwise, after the convoy objects are
            // destroyed and the ship position reset.
            case 5060:
                Debug.Log("获得资源奖励："+msg.rewards.Count);
                for(int i=0;i<msg.rewards.Count;i++)
                {
                    Debug.Log("资源id:"+msg.rewards[i].id);
                }
                if (SingletonObject<CaijiMediator>.GetInst().IsOpen)
                {
                    SingletonObject<CaijiMediator>.GetInst().ClearMyShip();
                    SingletonObject<ConvoySuccessMediator>.GetInst().Open();
                    SingletonObject<ConvoySuccessMediator>.GetInst().SetAwardInfo(msg.rewards, msg.strParam, false,false);
                }
                else
                {
                    SingletonObject<ConvoyManager>.GetInst().DestroyMyObj();
                    SingletonObject<ConvoyMediator>.GetInst().ResetShipPosition();
                    SingletonObject<ConvoySuccessMediator>.GetInst().Open();
                    SingletonObject<ConvoySuccessMediator>.GetInst().SetAwardInfo(msg.rewards, msg.strParam, false,true);
                }
                break;
            case 5061:
                if (SingletonObject<CaijiMediator>.GetInst().IsOpen)
                {
                    SingletonObject<CaijiMediator>.GetInst().ClearMyShip();
                    SingletonObject<ConvoySuccessMediator>.GetInst().Open();
                    SingletonObject<ConvoySuccessMediator>.GetInst().SetAwardInfo(msg.rewards, msg.strParam, true,false);
                }
                else
                {
                    SingletonObject<ConvoyManager>.GetInst().DestroyMyObj();
                    SingletonObject<ConvoyMediator>.GetInst().ResetShipPosition();
                    SingletonObject<ConvoySuccessMediator>.GetInst().Open();
                    SingletonObject<ConvoySuccessMediator>.GetInst().SetAwardInfo(msg.rewards, msg.strParam, true,true);
                }
                Debug.Log("获得道具奖励：" + msg.rewards.Count);
                break;
            case 5062:
                break;
            // Four box codes map to OpenBoxManager kinds 0, 2, 1 and 3 in that order, which does
            // not follow the order of the codes.
            case 5063:
                SingletonObject<OpenBoxManager>.GetInst().onOpenBoxAck(0, msg.rewards);

                break;
            case 5064:
                SingletonObject<OpenBoxManager>.GetInst().onOpenBoxAck(2, msg.rewards);
                break;
            case 5065:
                SingletonObject<OpenBoxManager>.GetInst().onOpenBoxAck(1, msg.rewards);
                break;
            case 5066:
                SingletonObject<OpenBoxManager>.GetInst().onOpenBoxAck(3, msg.rewards);
                break;

            case 5074:
                {
                                        
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                }
                break;
            case 5073:
                {
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                }
                break;
            case 5068:
                {
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                }               
                break;              
            case 5070:
                {
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                }
                break;
            // Uses the sign-in variant of the pop frame instead of the plain reward frame.
            case 5069:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameSignReward(msg.rewards, PopFrameType.signRewards);
                break;
            case 5078:
                {
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                }
                break;
            case 5079:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                break;
            // Shown only while the tower window is open, which also plays its chest effect;
            // otherwise the rewards are not displayed.
            case 5077:
                if (SingletonObject<ClimbTowerMediator>.GetInst().IsOpen)
                {
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                    SingletonObject<ClimbTowerMediator>.GetInst().AddOpenBaoXiangEffect();
                }
                
                break;
            case 5084:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                break;
            case 5085:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                break;
            case 5086:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                break;
            case 5087:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                break;
            case 5088:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                break;
            case 5081:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                break;
            case 5082:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                break;
            case 5089:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                break;
            case 5090:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameReward(msg.rewards,PopFrameType.rewards);
                break;
            // A strParam of "0" gives a red fixed text; any other value is formatted into a green
            // text.
            case 5075:
                if (msg.strParam == "0")
                {
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999335), Color.red);
                }
                else
                {
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetTextS(9999334, msg.strParam), Color.green);
                }
            break;
        }
    }


    /// <summary>
    /// 设置玩家头像信息
    /// </summary>
    /// <param name="br"></param>
    private void SetAvatarInfo(BinaryReader br)
    {
        // Copies the full snapshot into m_pHomeAvatarInfo and m_playerInfo, then derives quest
        // state, partner flags and the skill tip, and finally sends a login report over HTTP. The
        // derived steps need the copied fields first: UpdatePartnerIndex reads uiPartnerByte and
        // SetLearnSkillState reads job, level and gold.
        G2CSendAvatarInfo msg = new G2CSendAvatarInfo(); //发送头像信息
        msg.Read(br);

        //头像基本属性
        m_pHomeAvatarInfo.m_llAccountID = msg.uiAccountId;
        m_pHomeAvatarInfo.szPlayerName = msg.szPlayerName;
        m_pHomeAvatarInfo.uiPlayerLevel = msg.uiPlayerLevel;
        m_pHomeAvatarInfo.uiPlayerJob = msg.uiPlayerJob;
        m_pHomeAvatarInfo.uiPetID = msg.uiPetID;
        m_pHomeAvatarInfo.uiSoulID = msg.uiSoulID;
        m_playerInfo.uiPlayerId = msg.uiPlayerId;
        m_playerInfo.uiMaxVigor = msg.uiMaxVigor;
        m_playerInfo.uiCurVigor = msg.uiCurVigor;
        m_playerInfo.uiGoldCoin = msg.uiGoldCoin;
        m_playerInfo.uiDiamond = msg.uiDiamond;
        m_playerInfo.uiExp = msg.uiExp;
        m_playerInfo.uiCurChapter = msg.uiCurChapter;
        m_playerInfo.uiEquipExtendBag = msg.uiEquipExtendBag;
        m_playerInfo.uiSummonExp = msg.uiSummonExp;
        m_playerInfo.uiSmeltExp = msg.uiSmeltExp;
        m_playerInfo.uiNormalBoxRemainTime = msg.uiNormalBoxRemainTime;
        m_playerInfo.uiNormalRecruitRemainTime = msg.uiNormalRecruitRemainTime;
        m_playerInfo.uiQuestID = msg.uiCurQuestID;
        m_playerInfo.uiPartnerByte = msg.aPartnerCollection;
        
        m_playerInfo.uiTodayBuyVigorCount = msg.uiTodayBuyVigorCount;
        m_playerInfo.uiGreatBoxRemainTime = msg.uiGreatBoxRemainTime;
        
        m_playerInfo.uiNormalBoxRemainNum = msg.uiNormalBoxRemainNum;
        m_playerInfo.uiLegendRecruitRemainTime = msg.uiLegendRecruitRemainTime;
        m_playerInfo.uiNormalRecruitRemainNum = msg.uiNormalRecruitRemainNum;
        m_playerInfo.uiTowerNum = msg.uiTowerNum;
        m_playerInfo.uiEscortNum = msg.uiEscortTimes;
        m_playerInfo.uiWildBattleID = msg.uiWildBattleID;
        m_playerInfo.bIsFinishBattle = msg.bIsFinishBattle;
        m_playerInfo.uiRestartBattleTimes = msg.uiRestartBattleTimes;
        m_playerInfo.uiSBossVigor = msg.uiSBossVigor;
        m_playerInfo.uiSBossVigorCount = msg.uiSBossVigorCount;
        m_playerInfo.uiGoldBuyCount = msg.uiGoldBuyCount;
        m_playerInfo.uiTowerResetCount = msg.uiTowerResetCount;
        m_playerInfo.uiTowerWideTimes = msg.uiTowerWideTimes;
        m_playerInfo.uiTowerAyerNum = msg.uiTowerAyerNum;
        m_playerInfo.uiConvoyPlunderCount = msg.uiConvoyPlunderCount;
        m_playerInfo.uiConvoyCount = msg.uiConvoyCount;
        m_playerInfo.uiConvoyId = msg.uiConvoyId;
        m_playerInfo.uiReikiPlunderCount = msg.uiReikiPlunderCount;
        m_playerInfo.uiReikiCount = msg.uiReikiCount;
        m_playerInfo.uiReikiId = msg.uiReikiId;
        m_playerInfo.uiRaffleNormalFreeCount = msg.uiRaffleNormalFreeCount;
        m_playerInfo.uiRaffleNormalNextFreeTime = msg.uiRaffleNormalNextFreeTime;
        m_playerInfo.uiRaffleSeniorFreeCount = msg.uiRaffleSeniorFreeCount;

        //签到
        m_playerInfo.uiNextSevenSignTime = msg.uiNextSevenSignTime;
        m_playerInfo.uiSevenSignCount = msg.uiSevenSignCount;
        m_playerInfo.uiNextMonthSignTime = msg.uiNextMonthSignTime;
        m_playerInfo.uiTrapMonthSignCount = msg.uiTrapMonthSignCount;

        boolSignData = true;
        boolSevenData = true;
        boolFriendData = true;
        //主力伙伴
        m_playerInfo.uiFightPartnerID = msg.uiServedPartnerId;
        m_playerInfo.uiVipExp = msg.uiVipExp;

        m_playerInfo.uiPubIntegral = msg.uiPubIntegral;
        
        m_playerInfo.uiVipReach = msg.uiVipReachReward;
        m_playerInfo.uiVipNextRewardTime = msg.uiVipNextDailyRewardTime;

        m_playerInfo.uiGuideStep = msg.uiGuideStep;
        m_playerInfo.uiPvpNumber = msg.uiPvpNumber;

        //公会
        m_playerInfo.uiUnionId = msg.uiUnionId;
        m_playerInfo.uiContributionCount = msg.uiContributionCount;
        m_playerInfo.uiContribution = msg.uiContribution;
        m_playerInfo.uiTodayContribution = msg.uiTodayContribution;
        m_playerInfo.uiUnionSign = msg.uiUnionSign;
        m_playerInfo.uiMagicTowerCount = msg.uiMagicTowerCount;
        m_playerInfo.uiMagicTowerMax = msg.uiMagicTowerMax;
        m_playerInfo.uiPvpIntegral = msg.uiPvpIntegral;
        m_playerInfo.uiEscortMax = msg.uiEscortMax;
        m_playerInfo.uiLeaveUnionTime = msg.uiLeaveUnionTime;

        // Baselines for the level-up effect in Update, taken from the same snapshot.
        oldLevel = msg.uiPlayerLevel;
        oldVigar = msg.uiCurVigor;
        oldMaxVigar = msg.uiMaxVigor;

        // A dialog quest counts as finished (1) at once; any other quest, or no quest at all,
        // takes the server's finished flag.
        if (m_playerInfo.uiQuestID != 0)
        {
            if (SingletonObject<NpcTaskManager>.GetInst().CheckIsDialogQuest(m_playerInfo.uiQuestID))
            {
                m_playerInfo.uiQuestIsFinshed = 1;
            }
            else
            {
                m_playerInfo.uiQuestIsFinshed = msg.IsFinishQuest;
            }
            
        }
        else
        {
             m_playerInfo.uiQuestIsFinshed = msg.IsFinishQuest;
        }
        if (m_playerInfo.uiQuestID != 0 && m_playerInfo.uiQuestID != msg.uiCurQuestID)
        {
            SingletonObject<HomeMainMediator>.GetInst().UpdateTask(msg.uiCurQuestID);
        }
        
        // Runs after all copies so the component refresh, partner flags and skill tip read the new
        // values.
        UpdateAvatarInfoComponent();
        UpdatePartnerIndex();
        SetLearnSkillState();

        // The login report is a formatted query string with app key, channel, account, player name
        // and id, server id and name, level and client time, plus an MD5 signature over app key,
        // channel, account and time.
        string str = "http://203.0.113.10/gat_data/interface.php?c=login&appid={0}&channel_name={1}&account={2}&nickname={3}&roleid={4}&zoneid={5}&zonename={6}&game_garde={7}&date={8}&sign={9}";
        str = string.Format(str, ClientConfig.AppKey, ClientConfig.Qudao, SingletonBehaviour<ClientMain>.GetInst().m_puid
        , m_pHomeAvatarInfo.szPlayerName, m_playerInfo.uiPlayerId, SingletonObject<LoginScene>.GetInst().getCurrentServer().uiServerId, SingletonObject<LoginScene>.GetInst().getCurrentServer().name
        , m_pHomeAvatarInfo.uiPlayerLevel, SingletonBehaviour<ClientMain>.GetInst().GetLongTime(), SingletonBehaviour<ClientMain>.GetInst().GetMD5("appid=" + ClientConfig.AppKey +
                       "&channel_name=" + ClientConfig.Qudao + "&account=" + SingletonBehaviour<ClientMain>.GetInst().m_puid + "&date" + SingletonBehaviour<ClientMain>.GetInst().GetLongTime() +"SIGN_SALT_PLACEHOLDER"));
        SingletonBehaviour<ClientMain>.GetInst().SendHttp(str);
    }

    private void BindPhoneNumber(BinaryReader br)
    {
        G2CAckPhoneNum msg = new G2CAckPhoneNum();
        msg.Read(br);
        // The acknowledged number replaces the stored one; PhoneNumber reads it.
        mPhoneNumber = msg.uiPhoneNum;

    }


    /// <summary>
    /// 收到服务器发送的属性变化，更新玩家对应的属性
    /// </summary>
    /// <param name="br"></param> 
    private void UpdateAvatarInfo(BinaryReader br)
    {
        G2CUpdateAvatarInfo msg = new G2CUpdateAvatarInfo();
        msg.Read(br);
        // Each message carries one field chosen by uiType and one uint value; after the switch the
        // open windows are refreshed whatever the type was.
        EnumUpdateAvatarType uiType = (EnumUpdateAvatarType)msg.uiType;
        switch (uiType)
        {
            case EnumUpdateAvatarType.UpdateAvatarType_Level:
            {
                // Compared before SetLevel so the level-up flag is raised only on a real change;
                // this local shares the name of the baseline field, which is not touched here.
                int oldLevel = GetHomeAvatarInfo().uiPlayerLevel;
                if (oldLevel != msg.uiValue)
                {
                    isLevelUpdata = true;
                    // On Android with either of the two listed platform types, the new level is
                    // also passed to ExternalInterface.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle)
                        {
                            SingletonBehaviour<ExternalInterface>.GetInst().UM_SetPlayerLevel((int)msg.uiValue);
                        }
                    }
                }
                // SetLevel runs even when the level is unchanged, and the skill tip is recomputed
                // because level gates skill upgrades.
                SetLevel((ushort)msg.uiValue);
                SetLearnSkillState();
                
                break;
            }
            case EnumUpdateAvatarType.UpdateAvatarType_MaxVigor:
            {
                // Marked updated on every max vigor message, not only on change; the value is cast
                // to ushort, so only its low 16 bits are kept.
                isMaxVigarUpdata = true;
                m_playerInfo.uiMaxVigor = (ushort) msg.uiValue;
                SingletonObject<CommonAssetsMediator>.GetInst().RefreshUI();
                break;
            }
            case EnumUpdateAvatarType.UpdateAvatarType_CurVigor:
            {
                // Marked updated on every message and cast to ushort; the PVE level window's vigor
                // display is refreshed only when that window is open.
                isVigarUpdata = true;
                m_playerInfo.uiCurVigor = (ushort)msg.uiValue;
                SingletonObject<CommonAssetsMediator>.GetInst().RefreshUI();
                
                if (SingletonObject<BattlePVELevelMediator>.GetInst().IsOpen)
                {
                    SingletonObject<BattlePVELevelMediator>.GetInst().RefreshVigor();
                }
                break;
            }
            case EnumUpdateAvatarType.UpdateAvatarType_GoldCoin:
                {
                    m_playerInfo.uiGoldCoin = msg.uiValue;
                    // Gold decides skill affordability, so the skill tip is recomputed as well.
                    SetLearnSkillState();
                    SingletonObject<CommonAssetsMediator>.GetInst().RefreshUI();
                }
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_Diamond:
                {
                    m_playerInfo.uiDiamond = msg.uiValue;
                    SingletonObject<CommonAssetsMediator>.GetInst().RefreshUI();
                }
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_NextSevenSignTime:
                    m_playerInfo.uiNextSevenSignTime = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_SevenSignCount:
                    m_playerInfo.uiSevenSignCount = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_NextMonthSignTime:
                    m_playerInfo.uiNextMonthSignTime = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_TrapMonthSignCount:
                    m_playerInfo.uiTrapMonthSignCount = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_VipReachReward:
                m_playerInfo.uiVipReach = msg.uiValue;

                SingletonObject<VIPMediator>.GetInst().CheckVIPReach();
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_VipNextDailyRewardTime:
                m_playerInfo.uiVipNextRewardTime = msg.uiValue;
                SingletonObject<VIPMediator>.GetInst().SetMeiribaoxiang();
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_Exp:
                m_playerInfo.uiExp = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_RaffleNormalFreeCount:
                m_playerInfo.uiRaffleNormalFreeCount = msg.uiValue;
                break;
            
            case EnumUpdateAvatarType.UpdateAvatarType_RaffleNormalNextFreeTime:
                m_playerInfo.uiRaffleNormalNextFreeTime = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_RaffleSeniorFreeCount:
                m_playerInfo.uiRaffleSeniorFreeCount = msg.uiValue;
                break;

            case EnumUpdateAvatarType.UpdateAvatarType_CurChapter:
                m_playerInfo.uiCurChapter = (ushort)msg.uiValue;
                // Logged on every chapter update.
                Debug.LogWarning("m_playerInfo.uiCurChapter========="+ m_playerInfo.uiCurChapter);
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_ServedPartnerId:
                m_playerInfo.uiFightPartnerID = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_VipExp:
                m_playerInfo.uiVipExp = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_ExtendBagNum:
                m_playerInfo.uiEquipExtendBag = (ushort)msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_PubIntegral:
                m_playerInfo.uiPubIntegral = msg.uiValue;
                break;
           
            case EnumUpdateAvatarType.UpdateAvatarType_TodayBuyVigorCount:
                m_playerInfo.uiTodayBuyVigorCount = (ushort)msg.uiValue;
                break;
            // One value is written into every daily counter at once, so a message with 0 resets
            // them all; the ushort fields keep only the low 16 bits.
            case EnumUpdateAvatarType.UpdateAvatarType_RecoverAtFive:
                m_playerInfo.uiTodayBuyVigorCount = (ushort)msg.uiValue;
                m_playerInfo.uiNormalBoxRemainTime= msg.uiValue;
                m_playerInfo.uiNormalRecruitRemainTime= msg.uiValue;
                m_playerInfo.uiNormalBoxRemainNum = (ushort)msg.uiValue;
                m_playerInfo.uiNormalRecruitRemainNum = (ushort)msg.uiValue;
                m_playerInfo.uiTowerNum = msg.uiValue;
                m_playerInfo.uiEscortNum = msg.uiValue;

                m_playerInfo.uiRestartBattleTimes = msg.uiValue;
                m_playerInfo.uiSBossVigorCount = (ushort)msg.uiValue;
                m_playerInfo.uiGoldBuyCount = (ushort)msg.uiValue;
            
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_BossVigor:
                m_playerInfo.uiSBossVigor = msg.uiValue;
                break;

            case EnumUpdateAvatarType.UpdateAvatarType_NextTowerAwardTime:
                m_playerInfo.uiTowerAwardTime = msg.uiValue;
                break;

            case EnumUpdateAvatarType.UpdateAvatarType_QuestID:
                m_playerInfo.uiQuestID = msg.uiValue;
                break;

            case EnumUpdateAvatarType.UpdateAvatarType_TowerResetCount:
                m_playerInfo.uiTowerResetCount = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_TowerWideTimes:
                m_playerInfo.uiTowerWideTimes = msg.uiValue;
                Debug.Log("widetimes"+msg.uiValue);
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_ConvoyCount:
                m_playerInfo.uiConvoyCount= msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_ReikiCount:
                m_playerInfo.uiReikiCount = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_ConvoyPlunderCount:
                m_playerInfo.uiConvoyPlunderCount = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_ReikiPlunderCount:
                m_playerInfo.uiReikiPlunderCount = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_ConvoyId:
                m_playerInfo.uiConvoyId = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_ReikiId:
                m_playerInfo.uiReikiId = msg.uiValue;
                Debug.Log(msg.uiValue);
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_CurQuestState:
                m_playerInfo.uiQuestIsFinshed = (byte)msg.uiValue;
                 
                break;
            // Recognised and ignored.
            case EnumUpdateAvatarType.UpdateAvatarType_MaxVigor600AddCoin:
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_AtUnion:
                // Cast to byte, so only the low 8 bits of the union id are stored, before
                // subscribers are told.
                m_playerInfo.uiUnionId = (byte)msg.uiValue;
                if (null != UpdatePlayerUnionID)
                {
                    UpdatePlayerUnionID();
                }
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_Contribution:
                m_playerInfo.uiContribution = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_ContributionCount:
                m_playerInfo.uiContributionCount = (byte)msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_TodayContribution:
                m_playerInfo.uiTodayContribution = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_UnionSign:
                m_playerInfo.uiUnionSign = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_MagicTowerCount:
                m_playerInfo.uiMagicTowerCount= (byte)msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_MagicTowerMax:
                m_playerInfo.uiMagicTowerMax = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_EscortTimes:
                m_playerInfo.uiEscortNum = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_EscortMax:
                m_playerInfo.uiEscortMax = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_PvpIntegral:
                m_playerInfo.uiPvpIntegral = msg.uiValue;
                break;
            case EnumUpdateAvatarType.UpdateAvatarType_LeaveUnionTime:
                m_playerInfo.uiLeaveUnionTime = msg.uiValue;
                break;
            case Protocol.EnumUpdateAvatarType.UpdateAvatarType_Smelt:
                m_playerInfo.uiSmeltExp = msg.uiValue;
                break;
        }

        // Runs for every type, including ones with no case above.
        RefreshMedatior();
    }


    /// <summary>
    /// Refreshes each listed window only if it is open. The home window shows plain values while
    /// the gold shop is open and the asset panel otherwise, then re-reads the current task and
    /// guide.
    /// </summary>
    private void RefreshMedatior()
    {
        HomeMainMediator homeMainMediator = SingletonObject<HomeMainMediator>.GetInst();
        if (homeMainMediator.IsOpen)
        {
            if (SingletonObject<GoldShopMediator>.GetInst().IsOpen == true)
            {
                homeMainMediator.SetValue();
            }
            else
            {
                homeMainMediator.SetPlayerAssets();
            }
            // The task display is refreshed from CurQuestID after every update.
            homeMainMediator.UpdateTask(CurQuestID);
            homeMainMediator.OpenBattleGuide();
        }
        ClimbTowerMediator climbTowerMediator = SingletonObject<ClimbTowerMediator>.GetInst();
        if (climbTowerMediator.IsOpen)
        {
            climbTowerMediator.RefreshTower();
        }
        
        WorldAreaMapMediator wamMediator = SingletonObject<WorldAreaMapMediator>.GetInst();
        if (wamMediator.IsOpen)
        {
            wamMediator.RefreshCoin();
            wamMediator.RefreshDiamond();
        }
        
        VIPMediator vipMeditor = SingletonObject<VIPMediator>.GetInst();
        if (vipMeditor.IsOpen)
        {
            vipMeditor.RefreshEXP();
            vipMeditor.RefreshDiamond();
        }

        BattlePVELevelMediator pveMediator = SingletonObject<BattlePVELevelMediator>.GetInst();
        if (pveMediator.IsOpen)
        {
            pveMediator.RefreshCoin();
            pveMediator.RefreshDiamond();
        }

        ConvoyMediator convoyMediator = SingletonObject<ConvoyMediator>.GetInst();
        if (convoyMediator.IsOpen)
        {
            convoyMediator.RefreshCount();
        }
        
        CaijiMediator caijiMediator = SingletonObject<CaijiMediator>.GetInst();
        if (caijiMediator.IsOpen)
        {
            caijiMediator.RefreshCount();
        }
        
        MaCheRefreshMediator maCheRefresh = SingletonObject<MaCheRefreshMediator>.GetInst();
        
        if (maCheRefresh.IsOpen)
        {
            maCheRefresh.SetMaCheState();
        }
        
        CaijiRefreshMediator caijiRefresh = SingletonObject<CaijiRefreshMediator>.GetInst();
        if (caijiRefresh.IsOpen)
        {
            caijiRefresh.SetCaijiState();
        }
        
        UnionShopMediator unionShop = SingletonObject<UnionShopMediator>.GetInst();
        if (unionShop.IsOpen)
        {
            unionShop.RefreshMyPub();
        }
    }

    /// <summary>
    /// 获取当前关卡
    /// </summary>
    /// <returns></returns>
    public uint GetCurChapter()
    {
        return m_playerInfo.uiCurChapter;
    }

    /// <summary>
    /// Derives the current PVE chapter from the last stage in the battle info list: that stage's
    /// last unlock entry names another stage, and that stage's chapter is returned. An unlock value
    /// of 0 falls back to the stage's PVE index, and a value of 1 retries with the second-last
    /// stage. Returns 1 when the list is empty or a lookup finds nothing.
    /// </summary>
    public uint GetCurPveChapter()
    {
        List<sBattleInfo> battle = GetBattleInfoList();
        uint count = (uint)battle.Count;
        uint pveCurChapter = 0;
        if (count > 0)
        {
            uint key = (uint)battle[battle.Count-1].uiKey;
            
            CBattlePVELoader curPVELoader = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(key);
            if (curPVELoader != null)
            {

                List<uint> lockList = curPVELoader.GetUnlockList();
                // The unlock list must not be empty, or indexing Count-1 throws.
                pveCurChapter = lockList[lockList.Count-1];

                if (pveCurChapter == 0)
                {
                    pveCurChapter = curPVELoader.GetPVEIndex();
                }
                if (pveCurChapter == 1)
                {
                    if (count < 2)
                    {
                        // With a single stage there is no earlier one to fall back to, so the
                        // value stays 1 and is looked up as a stage id below.
                        MyLog.LogError(" pve 数组越界了。 " + this.GetType());
                    }
                    else
                    {
                        key = (uint)battle[battle.Count-2].uiKey;
                        curPVELoader = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(key);

                        if (curPVELoader != null)
                        {
                            lockList = curPVELoader.GetUnlockList();
                            pveCurChapter = lockList[lockList.Count - 1];
                        }
                    }
                }
               
                // The chosen value is used as a PVE stage id; if no config matches, the method
                // falls through to 1.
                CBattlePVELoader pveLoader = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(pveCurChapter);
                if (pveLoader != null)
                {
                    return pveLoader.GetChapter();

                }
            }
        }
        return 1;
    }

    /// <summary>
    /// 检查等级判断进入什么
    /// </summary>
    public void CheckChapterState()
    {
        // Chapter 0 means no stage has been recorded: the player is sent straight into a fixed PVE
        // scene instead of the home town, after level 1 is reported on Android for the two listed
        // platform types.
        if (m_playerInfo.uiCurChapter == 0)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle)
                {
                    SingletonBehaviour<ExternalInterface>.GetInst().UM_SetPlayerLevel(1);
                }
            }
            SingletonObject<CBattleSceneLoading>.GetInst().BattleType = eBattleType.PVE;
            SingletonObject<CBattleSceneLoading>.GetInst().EnterScene(10011000);
        }
        else
        {
            InitHome();
        }
    }

    /// <summary>
    /// 开始或暂停战斗
    /// </summary>
    public void OperBattle(EnumBattleOper oper, uint uiBattleInstanceID, uint uiBattleID, uint uiBattleType = 1, CBattleDataVec dropList = null,ulong friendId=0)
    {
        // Entry is refused when the attribute check fails; the check itself shows the relogin
        // popup and nothing is sent.
        if ((oper == EnumBattleOper.EnumBattleOper_Enter) && (false == IsNumberAccordFormula()))
        {
            return;
        }

        C2GRequestOperBattle msg = new C2GRequestOperBattle(); //战斗操作请求
        msg.uiOperType = (uint)oper;//操作类型
        msg.uiBattleInstanceID = uiBattleInstanceID;//战斗ID
        msg.uiBattleID = uiBattleID;//战斗配置表
        msg.uiBattleType = uiBattleType;//战斗类型
        msg.uiAccountID = m_pHomeAvatarInfo.m_llAccountID;//账号ID
        msg.uiUseTime = 0;//使用时间
        msg.uiFriendID = friendId;
        Debug.Log(friendId);
        if (null != dropList)
        {
            msg.uiDataVec = dropList;//战斗掉落物品
        }

        // Enter and Restart record the type, reset revives and the fight friend, and start the
        // battle clock that the completion report reads.
        if (oper == EnumBattleOper.EnumBattleOper_Enter || oper == EnumBattleOper.EnumBattleOper_Restart)
        {
            m_uiBattleType = uiBattleType;
            ResurrectNum = 0;
            FriendManager friendManager = SingletonObject<FriendManager>.GetInst();
            friendManager.ResetFightFriend();
            m_startBattleTime = DateTime.Now;
            
        }
        //完成战斗
        else if (oper == EnumBattleOper.EnumBattleOper_CompleteReport|| oper== EnumBattleOper.EnumBattleOper_TowerReport|| oper == EnumBattleOper.EnumBattleOper_Escort || oper == EnumBattleOper.EnumBattleOper_MagicTower)
        {
            // Completion reports score the scene's targets. Each row is [type, threshold]: type 1
            // always counts, type 2 counts when elapsed seconds are at most the threshold, type 3
            // counts when the end HP fraction is at least threshold/100. Finishing in 90 s at 40%
            // HP against [1,0], [2,120], [3,50] gives 2 stars. A type repeated in one scene makes
            // Add throw.
            m_CurrentBattleCondition = new Dictionary<uint, bool>();
            m_CurrentBattleNum = new Dictionary<uint, uint>();
            double useTime = (DateTime.Now - m_startBattleTime).TotalSeconds;//使用的时间
            // Whole seconds go into a ushort field, which cannot hold more than 65535.
            msg.uiUseTime = (ushort)useTime;

            CSceneLoader Scene = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(uiBattleID);
           uint beginNum = 0;
            if (Scene != null)
            {
                // Rows of other types are skipped and add no star.
                foreach (List<uint> lists in Scene.GetTargetList())
                {
                    switch (lists[0])
                    {
                        case 1:
                            m_CurrentBattleCondition.Add(lists[0], true);
                            m_CurrentBattleNum.Add(lists[0], lists[1]);
                            beginNum = beginNum + 1;
                            break;
                        case 2:
                            if (useTime <= lists[1])
                            {
                                m_CurrentBattleCondition.Add(lists[0], true);
                                m_CurrentBattleNum.Add(lists[0], lists[1]);
                                beginNum = beginNum + 1;
                            }
                            else
                            {
                                m_CurrentBattleCondition.Add(lists[0], false);
                                m_CurrentBattleNum.Add(lists[0], lists[1]);
                            }
                            break;
                        case 3:
                            // HP is read from the Avatar singleton at the moment the report is
                            // built.
                            m_EndBattleHP = SingletonObject<Avatar>.GetInst().GetHp() * 1f / SingletonObject<Avatar>.GetInst().GetMaxHp() * 1f;
                            if (m_EndBattleHP >= lists[1] * 1f / 100f)
                            {
                                m_CurrentBattleCondition.Add(lists[0], true);
                                m_CurrentBattleNum.Add(lists[0], lists[1]);
                                beginNum = beginNum + 1;
                            }
                            else
                            {
                                m_CurrentBattleCondition.Add(lists[0], false);
                                m_CurrentBattleNum.Add(lists[0], lists[1]);
                            }
                            break;
                        default:
                           
                            break;
                    }
                }



            }
            // The star count is kept for CurrentBattleStar and sent with the report.
            m_CurrentBattleStar = beginNum;
            msg.uiStart = (ushort)beginNum;
            Debug.Log("useTime=====================" + useTime);
        }
        // The reply comes back to OperBattleResult.
        NetworkClient.GetNetworkClient().SendMessage((ushort)MSGID.MSG_C2G_RequestOperBattle,(ushort)MSGID.MSG_G2C_ResponseOperBattle, msg); //发送战斗操作请求
    }

    /// <summary>
    /// Returns false, after showing a single-button popup that leads back to the account scene,
    /// when the backup attribute copy and the live card fail stCharacterCard.IsNumberAccordFormula.
    /// </summary>
    public bool IsNumberAccordFormula()
    {
        //二级属性校验
        if (!stCharacterCard.IsNumberAccordFormula(m_bakPlayerAttr, m_playerAttr))
        {
            //乱改数值，重新登录
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100146), PopFrameType.singleOkButton, ReLoginCallback);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 重新登录
    /// </summary>
    private void ReLoginCallback()
    {
        // Sends the player back to the account scene to log in again.
        SingletonObject<LoginScene>.GetInst().BackToAccountScene();
    }

    /// <summary>
    /// 开始或暂停战斗
    /// </summary>
    public void OperCurBattle(EnumBattleOper oper, CBattleDataVec dropList = null)
    {
        // Reuses the instance id, config id and type recorded by the last Enter or Restart.
        OperBattle(oper, m_uiBattleInstanceID, m_uiBattleID, m_uiBattleType, dropList);
    }

    /// <summary>
    /// 发起恶意攻击请求应答
    /// </summary>
    /// <param name="sceneid"></param>
    public void OperArenaBattle(uint sceneid)
    {
        // Releases the arena UI scene before loading the arena battle scene by the given id.
        SingletonObject<ArenaUIScene>.GetInst().Release();
        SingletonObject<CBattleSceneLoading>.GetInst().BattleType = eBattleType.Arena;
        SingletonObject<CBattleSceneLoading>.GetInst().EnterScene(sceneid);
    }
    /// <summary>
    /// 游戏场景  开始战斗，暂停战斗 应答
    /// </summary>
    /// <param name="br"></param>
    public void OperBattleResult(BinaryReader br)
    {
        // Any failure code is rewritten to Exit, so only a success reply reaches the other
        // branches and every failure ends in the Exit error popup.
        C2GRespondOperBattle msg = new C2GRespondOperBattle();
        msg.Read(br);
        //战斗开始前错误，默认为退出战斗 加入能量不足
        if (msg.uiResultCode != (uint)EnumBattleResult.EnumBattleResult_SUCCESS)
        {
            msg.uiOperType = (uint) EnumBattleOper.EnumBattleOper_Exit;
            Debug.LogError(msg.uiResultCode);
        }

        EnumBattleOper oper = (EnumBattleOper)msg.uiOperType;//操作类型
        switch (oper)
        {
            case EnumBattleOper.EnumBattleOper_Enter://开始
            case EnumBattleOper.EnumBattleOper_Restart://再来一排
                {
                    m_uiBattleInstanceID = msg.uiBattleInstanceID;//战斗实例ID
                    m_uiBattleID = msg.uiBattleID;//战斗配置表
                    // The config id range selects the scene kind: above 11000000 and below
                    // 12011001 is climb tower, 12011001 to 12011999 escort, 15000000 to 15999999
                    // activity, 16000000 to 16999999 union tower, anything else PVE. Each branch
                    // releases the scene the player came from before loading the battle.
                    if (m_uiBattleID > 11000000 && m_uiBattleID < 12011001)
                    {
                        SingletonObject<HomeScene>.GetInst().Release();
                        SingletonObject<ClimbTowerMediator>.GetInst().Close(null);
                        SingletonObject<CBattleSceneLoading>.GetInst().BattleType = eBattleType.ClimbTower;
                        SingletonObject<CBattleSceneLoading>.GetInst().EnterScene(msg.uiBattleID);
                    }
                    else if (m_uiBattleID >= 12011001 && m_uiBattleID <= 12011999)
                    {
                        // The escort window of the home town enters these too.
                        SingletonObject<HomeScene>.GetInst().Release();
                        SingletonObject<UnionScene>.GetInst().Release();
                        SingletonObject<UnionProtectMediator>.GetInst().ReleaseAvatar();
                        SingletonObject<CBattleSceneLoading>.GetInst().BattleType = eBattleType.Escort;
                        SingletonObject<CBattleSceneLoading>.GetInst().EnterScene(m_uiBattleID);
                    }
                    else if (m_uiBattleID >= 15000000 && m_uiBattleID <= 15999999)
                    {
                        SingletonObject<HomeScene>.GetInst().Release();
                        SingletonObject<HuodongMediator>.GetInst().Close(null);
                        SingletonObject<CBattleSceneLoading>.GetInst().BattleType = eBattleType.Activity;
                        SingletonObject<CBattleSceneLoading>.GetInst().EnterScene(msg.uiBattleID);
                        // Only the first nine activity ids are reported to ExternalInterface as
                        // level starts.
                        if (m_uiBattleID >= 15000000 && m_uiBattleID <= 15000008)
                        {
                            if (Application.platform == RuntimePlatform.Android)
                            {
                                if (SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard)
                                {
                                    SingletonBehaviour<ExternalInterface>.GetInst().UM_StartLevel(msg.uiBattleID.ToString());
                                }
                            }
                        }
                    }
                    else if (m_uiBattleID >= 16000000 && m_uiBattleID <= 16999999)
                    {
                        SingletonObject<UnionScene>.GetInst().Release();
                        SingletonObject<MagicTowerMediator>.GetInst().ReleaseAvatar();
                        SingletonObject<CBattleSceneLoading>.GetInst().BattleType = eBattleType.UnionTower;
                        SingletonObject<CBattleSceneLoading>.GetInst().EnterScene(msg.uiBattleID);
                    }
                    else
                    {
                        SingletonObject<WorldMapScene>.GetInst().Release();
                        SingletonObject<CBattleSceneLoading>.GetInst().BattleType = eBattleType.PVE;
                        SingletonObject<CBattleSceneLoading>.GetInst().EnterScene(msg.uiBattleID);
                        // PVE also resets the level window and world map window, and sets the
                        // camera tween to come back from battle.
                        SingletonObject<BattlePVELevelMediator>.GetInst().CloseReset();
                        SingletonObject<BattlePVELevelMediator>.GetInst().tweenType = eTweenCameraType.FromBattle;
                        
                        SingletonObject<WorldAreaMapMediator>.GetInst().WorldPanelReset();
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            if (SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard)
                            {
                                 SingletonBehaviour<ExternalInterface>.GetInst().UM_StartLevel(msg.uiBattleID.ToString());
                            }
                        }
                    }
                    break;
                }
            case EnumBattleOper.EnumBattleOper_Exit://退出
                {
                    // A successful Exit needs no action; a failure is turned into a message popup.
                    if (msg.uiResultCode != (uint)EnumBattleResult.EnumBattleResult_SUCCESS)
                    {
                        Debug.Log(msg.uiBattleID+ "=operBattle.uiBattleID   退出时mapID");
                        BattleRelusetControl((EnumBattleResult)msg.uiResultCode);
                    }
                    break;
                }
            case EnumBattleOper.EnumBattleOper_KillMonster:
                break;
            case EnumBattleOper.EnumBattleOper_CompleteReport://完成
                // A real-name result code shows a popup whose OK leaves the battle by type through
                // CheckThirdPartyToolCallback; otherwise the result window takes the later battle
                // info.
                if (msg.uiResultCode == (uint)Errcode.ERROR_REALNAME)
                {
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100144), PopFrameType.singleOkButton, CheckThirdPartyToolCallback);
                }
                else
                {
                    SingletonObject<BattleResultMediator>.GetInst().SetLaterBattleInfo();
                }
                break;
            case EnumBattleOper.EnumBattleOper_Activity:
                break;
            case EnumBattleOper.EnumBattleOper_TowerReport://战报跳过
                if (msg.uiResultCode == (uint)Errcode.ERROR_REALNAME)
                {
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100144), PopFrameType.singleOkButton, CheckThirdPartyToolCallback);
                }
                break;
            case EnumBattleOper.EnumBattleOper_Revive:
                //END也会发这个消息
                if (msg.uiResultCode == (uint)EnumBattleResult.EnumBattleResult_EXCEPTION) return;
                // Each accepted revive increments the count and revives the avatar through the
                // result window.
                ResurrectNum++;
                SingletonObject<BattleResultMediator>.GetInst().ResurrectAvatar();
                break;
            case EnumBattleOper.EnumBattleOper_Escort:
                if (msg.uiResultCode == (uint)Errcode.ERROR_REALNAME)
                {
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100144), PopFrameType.singleOkButton, CheckThirdPartyToolCallback);
                }
                else
                {
                    SingletonObject<BattleResultMediator>.GetInst().SetLaterBattleInfo();
                }
                break;
            case EnumBattleOper.EnumBattleOper_MagicTower:

                if (msg.uiResultCode == (uint)Errcode.ERROR_REALNAME)
                {
                    SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100144), PopFrameType.singleOkButton, CheckThirdPartyToolCallback);
                }
                else
                {
                    SingletonObject<BattleResultMediator>.GetInst().SetLaterBattleInfo();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Leaves the current battle according to the type recorded by the scene loader; types not
    /// listed do nothing.
    /// </summary>
    public void CheckThirdPartyToolCallback()
    {
        CBattleSceneLoading bscene = SingletonObject<CBattleSceneLoading>.GetInst();
        switch (bscene.BattleType)
        {
            case eBattleType.ClimbTower:
                ExitClimbTower();
                break;
            case eBattleType.PVE:
                ExistBattle();
                break;
            case eBattleType.Activity:
                ExitActivity();
                break;
            case eBattleType.Escort:
            case eBattleType.UnionTower:
                ExitEscort();
                break;
        }
    }

    /// <summary>
    /// 是否为任务关卡
    /// </summary>
    /// <returns></returns>
    public bool IsQuestBattle()
    {
        // True only for a finished current quest (state 1) of LevelCompleted type whose first
        // unlock id equals the PVE stage key of the map now loaded; any missing piece gives false.
        if (CurQuestID != 0)
        {
            if (CurQuestState == 1)//任务状态为完成
            {
                CQuestLoader currentQuest = SingletonObject<CStaticDownload<CQuestLoader>>.GetInst().GetStaticInfo(CurQuestID);
                if (currentQuest != null)
                {
                    // Reads the map key of the battle scene currently loaded.
                    uint mapID = SingletonObject<BattleScene>.GetInst().GetSceneLoader().GetKey();
                    CBattlePVELoader battlePVELoader = CBattlePVELoader.GetPveLoader(mapID);
                    Debug.Log(currentQuest.unlockTaskID[0] + "-" + battlePVELoader.GetKey());
                    if (currentQuest.unlockTaskID[0] == battlePVELoader.GetKey()
                        && currentQuest.type == (uint)eTaskType.LevelCompleted)
                    {
                        return true;
                    }

                    return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// 退出战斗
    /// curPveMapID
    /// </summary>
    private void ExistBattle()
    {
        //不在战斗 返回主城
        if (m_uiBattleInstanceID == 0)
        {
            // Outside a battle the battle scene is released and the player goes home.
            SingletonObject<BattleScene>.GetInst().Release();
            InitHome();
        }
        else//在战斗 退出战斗 返回PVE场景
        {
            SingletonObject<BattleScene>.GetInst().Release();
            // Inside a battle, a finished LevelCompleted quest tied to this map sends the player
            // home; every other case returns to the PVE map stored in curPveMapID.
            if (CurQuestID != 0 && CurQuestState == 1)
            {
                CQuestLoader currentQuest = SingletonObject<CStaticDownload<CQuestLoader>>.GetInst().GetStaticInfo(CurQuestID);
                if (currentQuest != null)
                {
                    eTaskType type = (eTaskType)currentQuest.type;
                    if (type == eTaskType.LevelCompleted)//任务状态为完成
                    {
                        uint mapID = SingletonObject<BattleScene>.GetInst().GetSceneLoader().GetKey();
                        CBattlePVELoader battlePVELoader =CBattlePVELoader.GetPveLoader(mapID);
                        if(currentQuest.unlockTaskID[0]== battlePVELoader.GetKey())
                        {
                            InitHome();
                        }else
                        {
                            InitPve(curPveMapID,true);
                        }
                    }
                    else
                    {
                        InitPve(curPveMapID,true);
                    }
                }
            }
            else
            {
                InitPve(curPveMapID,true);
            }
        }
    }

    public void ExitEscort()
    {
        SingletonObject<BattleScene>.GetInst().Release();
        // A role in no union went from the home town's escort window and goes back home.
        if (m_playerInfo.uiUnionId == 0)
            InitHome();
        else
            SingletonObject<HomeMainMediator>.GetInst().OnUnionClick(null);
    }

    public void ExitActivity()
    {
        SingletonObject<BattleScene>.GetInst().Release();
        InitHome();
    }

    /// <summary>
    /// Climb data is reset before the scene is released, and both tower reward totals are cleared
    /// after the return home, so the next climb counts from zero.
    /// </summary>
    private void ExitClimbTower()
    {
        SingletonObject<BattleScene>.GetInst().ClimbData.ResetClimbData();
        SingletonObject<BattleScene>.GetInst().Release();
        InitHome();
        towerAwardDic.Clear();
        towerSweepAwardDic.Clear();
    }

    /// <summary>
    /// 是否能复活
    /// </summary>
    /// <returns></returns>
    public bool CanResurrect()
    {
        // Always false.
        return false;
    }

    /// <summary>
    /// 初始化主城
    /// </summary>
    public void InitHome()
    {
        // Home town scene id handed to the home loader.
        SingletonObject<CHomeLoading>.GetInst().EnterScene(10010000);
    }

    /// <summary>
    /// 初始化pve
    /// </summary>
    public void InitPve(uint pveMapID, bool isEnterLoad=false)
    {
        // Stored first so a later ExistBattle returns to this same map.
        curPveMapID = pveMapID;
        
        SingletonObject<CWorldMapLoading>.GetInst().EnterScene(curPveMapID, isEnterLoad);
    }

    /// <summary>
    /// 请求进入主城
    /// </summary>
    public void RequestEnterHome()
    {
        Debug.Log("-------------------------------RequestEnterHome----------------------------------------" + TimerEx.CurTime);
        C2GEnterHome msg = new C2GEnterHome();
        // The born position is kept because EnterHomeResult places the player model there when the
        // reply arrives.
        m_bornPosition = SingletonObject<HomeScene>.GetInst().GetBornPosition();
        msg.sPosition.fPositionX = m_bornPosition.x;
        msg.sPosition.fPositionY = m_bornPosition.y;
        msg.sPosition.fPositionZ = m_bornPosition.z;
        NetworkClient.GetNetworkClient().SendMessage((ushort)MSGID.MSG_C2G_EnterHome, (ushort)MSGID.MSG_G2C_EnterHomeResult, msg);
    }

    /// <summary>
    /// 请求切换角色
    /// </summary>
    public void ChangeRoleRequest()
    {
        // Tells the server to drop the current role and marks mail to be requested again.
        NullStruct msg = new NullStruct();
        NetworkClient.GetNetworkClient().SendMessage((ushort)MSGID.MSG_C2G_DropPlayer, msg);
        SingletonObject<MailMediator>.GetInst().RequsetMail = true;
    }

    /// <summary>
    /// 请求查看玩家详细属性
    /// </summary>
    public void RequestPlayerAttribute(ulong playerID)
    {
        C2GRequestAttr msg = new C2GRequestAttr();
        msg.uiPlayerID = playerID;
        // No automatic resend; the reply is handled by SyncPlayerAttr.
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)MSGID.MSG_C2G_Request_ACK_Attr, (ushort)MSGID.MSG_G2C_RespondAttrInfo, msg);
    }

    /// <summary>
    /// 进入主场景
    /// </summary>
    /// <param name="br"></param>
    private void EnterHomeResult(BinaryReader br)
    {
        // The reply can arrive after the player has gone back to the login screen. In that case
        // nothing is built.
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Login)
        {
            //有可能在等待180的时候退出去
            return;
        }
        Debug.Log("-------------------------------EnterHomeResult----------------------------------------" + TimerEx.CurTime);
        G2CEnterHomeResult msg = new G2CEnterHomeResult();
        msg.Read(br);

        // Builds only when no player transform exists yet; a reply while the model is alive is
        // ignored. NPCs are created at once, the player model 0.1 s later through a callback that
        // checks the login state again.
        if (m_myTrans == null)
        {
            cHomeNpc = SingletonObject<CHomeNpc>.GetInst();
            cHomeNpc.CreateHomeNpc();
            SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.1f, (object[] args) =>
            {
                if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Login)
                {
                    //有可能在等待180的时候退出去
                    return;
                }
                SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.Home);
                SingletonObject<HomeScene>.GetInst().CreatePlayerMode(m_bornPosition, Quaternion.identity);
                // Success reopens the window for the battle type the player left from, then
                // requests notices answered in GetNoticeResult; a player without a nickname gets
                // the nickname window instead.
                switch ((EnumEnterHomeResult)msg.uiResult)
                {
                    case EnumEnterHomeResult.EnumEnterHomeResult_Success:
                        CBattleSceneLoading battleScene = SingletonObject<CBattleSceneLoading>.GetInst();
                        if (battleScene.BattleType == eBattleType.ClimbTower)
                        {
                            if (!SingletonObject<ClimbTowerMediator>.GetInst().IsOpen)
                            {
                                SingletonObject<ClimbTowerMediator>.GetInst().Open();
                            }
                        }
                        else if (battleScene.BattleType == eBattleType.Wasteland)
                        {
                            if (!SingletonObject<MoorMediator>.GetInst().IsOpen)
                            {
                                SingletonObject<MoorMediator>.GetInst().Open();
                            }
                        }
                        else if (battleScene.BattleType == eBattleType.Activity
                                 )
                        {
                            if (!SingletonObject<HuodongMediator>.GetInst().IsOpen)
                            {
                                SingletonObject<HuodongMediator>.GetInst().Open();
                            }

                        }
                        NetworkClient.GetNetworkClient().SendMessage(
                            (ushort)MSGID.MSG_C2G_Notice,
                            (ushort)MSGID.MSG_G2C_NoticeResult, null);

                        break;

                    case EnumEnterHomeResult.EnumEnterHomeResult_AlreyInHome:
                        // Recreated at the last known transform if the model still has no
                        // transform.
                        if (m_myTrans == null)
                        {
                            SingletonObject<HomeScene>.GetInst().CreatePlayerMode(m_position, m_rotation);
                        }
                        NetworkClient.GetNetworkClient().SendMessage(
                            (ushort)MSGID.MSG_C2G_Notice,
                            (ushort)MSGID.MSG_G2C_NoticeResult, null);
                        break;

                    case EnumEnterHomeResult.EnumEnterHomeResult_NoName://该玩家没有昵称
                        SingletonObject<NickNameMediator>.GetInst().Open();
                        break;
                }

            }, null);
        }
    }

    /// <summary>
    /// 设置昵称
    /// </summary>
    /// <param name="br"></param>
    private void SetNickNameResult(BinaryReader br)
    {
        G2CSetUserNameResult msg = new G2CSetUserNameResult();
        msg.Read(br);

        // Only the three repeated-name codes get a response: a popup and the nickname window
        // again; every other code does nothing.
        switch ((Errcode)msg.uiResult)
        {
            case Errcode.ERROR_SUCCESEE:
                break;

            case Errcode.ERROR_INNER:
                break;
            case Errcode.ERROR_INVALID_NAME:
                break;
            case Errcode.ERROR_REPEAT_NAME:
            case Errcode.ERROR_REPEAT_MASTER_NAME:
            case Errcode.ERROR_REPEAT_OPERATOR_NAME:
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100013), PopFrameType.singleOkButton, null);
                SingletonObject<NickNameMediator>.GetInst().Open();
                break;
        }
    }


    /// <summary>
    /// 获取角色关卡信息
    /// </summary>
    /// <param name="br"></param>
    private void SetBattleInfo(BinaryReader br)
    {
        G2CBattleInfo msg = new G2CBattleInfo();
        msg.Read(br);
        m_battleinfo.Clear();
        // Splits each raw value: the low 9 bits become uiValue and the rest, shifted down by 9,
        // uiCount. A raw value of 1029 gives uiValue 5 and uiCount 2. The list is cleared first,
        // so each message replaces all entries.
        for (int i = 0; i < msg.battleInfoVec.Count; i++)
        {
            sBattleInfo info;
            info = new sBattleInfo();
            info.uiKey = msg.battleInfoVec[i].uiKey;
            info.uiValue = msg.battleInfoVec[i].uiValue & 0x1ff;
            info.uiCount = (msg.battleInfoVec[i].uiValue >> 9);
            m_battleinfo.Add(info);
        }
    }

    private void BattleTimeOut(BinaryReader br)
    {
        G2CNotifyBattleTimeOut msg = new G2CNotifyBattleTimeOut();
        msg.Read(br);
        // A popup whose OK exits the battle through ExitAllBattle.
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100140), PopFrameType.singleOkButton, () => { ExitAllBattle(); });
    }

    public void PlayNext()
    {
        // Same as exiting every battle: no next stage is chosen here.
        ExitAllBattle();
    }

    public void PlayAgain()
    {
        SingletonObject<BattleScene>.GetInst().Release();
        // Restart sends instance id 0 with the stored config id and type; the new instance id
        // arrives in the reply.
        OperBattle(EnumBattleOper.EnumBattleOper_Restart,
                0, m_uiBattleID, m_uiBattleType, null);
    }

    /// <summary>
    /// 退出战斗
    /// </summary>
    public void ExitAllBattle()
    {
        // The exit request is sent first, then the local scene is left according to battle type;
        // types not listed only send the request.
        OperCurBattle(EnumBattleOper.EnumBattleOper_Exit, null);
        CBattleSceneLoading bscene = SingletonObject<CBattleSceneLoading>.GetInst();
        switch (bscene.BattleType)
        {

            case eBattleType.Activity:
                ExitActivity();
                break;
            case eBattleType.Escort:
            case eBattleType.UnionTower:
                ExitEscort();
                break;
            case eBattleType.ClimbTower:
                ExitClimbTower();
                break;
            case eBattleType.PVE:
            case eBattleType.GlobalBoss:
                {
                    ExistBattle();
                    break;

                }
            default:
                break;
        }
    }
    /// <summary>
    /// 同步角色属性
    /// </summary>
    /// <param name="br"></param>
    public void SyncPlayerAttr(BinaryReader br)
    {
        C2GRespondAttrInfo msg = new C2GRespondAttrInfo();
        msg.Read(br);
        // Fills the encoded card, takes a decoded backup for the attribute check, stores both
        // fight values and refreshes the base info window.
        GetAttrVec(ref m_playerAttr, msg.attrVec);
        m_bakPlayerAttr = m_playerAttr.Decode();
        fightValue = msg.fight;
        YongbingfightValue = msg.partnerFight;
        SingletonObject<PlayerBaseInforMediator>.GetInst().SetPlayerInfo(eLookPlayerType.BaseType);
    }


    /// <summary>
    /// Maps each attribute key to its card field, passing the value through Common.EncryptNumber
    /// with the two ClientMain keys. Recover keys and unknown keys are skipped, and fields whose
    /// key is absent keep their previous value.
    /// </summary>
    public void GetAttrVec(ref stCharacterCard character, CAttrValueVec attrvec)
    {
        CAttrValueVec msg = attrvec;
        var GameGuardkey = ClientMain.GameGuardkey1;
        var GameGuardkey2 = ClientMain.GameGuardkey2;
        for (int i = 0, len=msg.Count; i < len; i++)
        {
            if ((int)EnumAttr.ATTR_HP == msg[i].uiKey)
            {
                character.nMaxHp = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_MP == msg[i].uiKey)
            {
                character.nMaxMp = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_ATTACK == msg[i].uiKey)
            {
                character.nAttack = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_DEFENSE == msg[i].uiKey)
            {
                character.nDefence = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }


            else if ((int)EnumAttr.ATTR_HIT == msg[i].uiKey)
            {
                character.nHitRate = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_HITRATE == msg[i].uiKey)
            {
                character.fHitRateAddition = (float)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_DODGE == msg[i].uiKey)
            {
                character.nDodge = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_DODGERATE == msg[i].uiKey)
            {
                character.fDodgeAddition = (float)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_CRIT == msg[i].uiKey)
            {
                character.nBingo = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_CRITRATE == msg[i].uiKey)
            {
                character.fBingoAddition = (float)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_SPEED == msg[i].uiKey)
            {
                character.fMoveSpeed = (float)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_HPRECOVER == msg[i].uiKey)
            {
            }
            else if ((int)EnumAttr.ATTR_MPRECOVER == msg[i].uiKey)
            {
            }
            else if ((int)EnumAttr.ATTR_CRITHURT == msg[i].uiKey)
            {
                character.fBingoDamage = (float)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_HURTREDUCE == msg[i].uiKey)
            {
                character.fDamageReduce = (float)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_HURTADD == msg[i].uiKey)
            {
                character.fDamagePromote = (float)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_SUCKBLOOD == msg[i].uiKey)
            {
                character.fLifeSteal = (float)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_DAMAGERETURN == msg[i].uiKey)
            {
                character.fDamageReflex = (float)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_MAGICATTACK == msg[i].uiKey)
            {
                character.fMagicAttack = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_MAGTICDEFENSE == msg[i].uiKey)
            {
                character.fMagicDefence = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_TENACITY == msg[i].uiKey)
            {
                character.fTenaticy = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_STRENGTH == msg[i].uiKey)
            {
                character.fStrenth = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_INTEL == msg[i].uiKey)
            {
                character.fIntel = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_PHYSIQUE == msg[i].uiKey)
            {
                character.fPhysique = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
            else if ((int)EnumAttr.ATTR_SPIRIT == msg[i].uiKey)
            {
                character.fSpirit = (int)Common.EncryptNumber(msg[i].uiValue, GameGuardkey, GameGuardkey2);
            }
        }
    }

    /// <summary>
    /// 镀金
    /// </summary>
    public void SetWeaponClothesID(uint uiWeaponID, uint uiClothesID)
    {
        uint oldWeaponID = m_pHomeAvatarInfo.uiWeaponID;
        uint oldClothesID = m_pHomeAvatarInfo.uiClothesID;
        m_pHomeAvatarInfo.uiWeaponID = uiWeaponID;
        m_pHomeAvatarInfo.uiClothesID = uiClothesID;
        // Weapon and clothes models reload only when id/100 changes and the old id was set:
        // changing weapon 10203 to 10299 keeps 102 and reloads nothing, while 10301 gives 103 and
        // reloads.
        if (uiWeaponID / 100 != oldWeaponID / 100 && oldWeaponID != 0)
        {
            UpdateWeapon(uiWeaponID);
        }
        //这里如果不判断Transform会出现错误
        if (null != m_myTrans && uiClothesID / 100 != oldClothesID / 100 && oldClothesID != 0)
        {
            UpdateCloth(uiClothesID, m_myTrans.position, m_myTrans.rotation);
        }
    }
    protected override void LoadAvatarCompleted(GameObject o, params object[] args)
    {
        base.LoadAvatarCompleted(o, args);
        // Applies the camera configured for the home scene's map info to the new model, or logs an
        // error when no scene info exists.
        CSceneLoader loader = SingletonObject<HomeScene>.GetInst().GetSceneLoader();
        if (loader != null)
        {
            uint uiMapInfo = loader.GetMapInfo();
            CSceneInfoLoader sceneInfoLoader = SingletonObject<CStaticDownload<CSceneInfoLoader>>.GetInst().GetStaticInfo(uiMapInfo);
            if (sceneInfoLoader != null)
            {
                SingletonObject<CCamera>.GetInst().SetCameraEffect(sceneInfoLoader.GetCameraID(), null, null, o, eCAMERAFOLLOW.DIRECT, true);
            }
            else
            {
                MyLog.LogError("The game has not cameraID");
            }
        }
        // Arming the timer here means no position is synced before a model exists.
        m_syncPosTimer.SetTimer(1);
    }



    public override void Update()
    {
        base.Update();
        // A nonzero joystick axis steers the player every frame.
        if (Joystick.x != 0f || Joystick.y != 0f)
        {
            PlayMoveInHome(Joystick.x, Joystick.y);
        }

        // A count of 1 is consumed once: the player stops and the system prompt closes.
        if (Joystick.count == 1)
        {
            Joystick.count = 0;
            PlayMoveInHome(0f, 0f);
            SingletonObject<SystemPromptMediator>.GetInst().Close();
        }

        //每秒同步坐标
        if(m_myTrans!=null)
        {
             // AsynPosition itself skips moves under 0.1, so an expired timer does not always
             // send.
             if(m_syncPosTimer.IsExpired(true))
             {
                 AsynPosition(m_myTrans.position);
             }
             m_position = m_myTrans.position;
             m_rotation = m_myTrans.rotation;
        }
        //判断距离NPC小于修改朝向
        foreach (var pair in SingletonObject<CHomeNpc>.GetInst().dNpcDict)
        {
            // Every NPC within 4 units is checked in turn, so when several are close the last one
            // in dictionary order becomes the near NPC.
            if (Common.GetHorizontalDis(pair.Value.npcposition, m_position) <= 4.0f)
            {
                isNearNpc = true;
                nearNpcId = pair.Value.homeNpcLoader.ID;
                nearNpcPosition = pair.Value.npcposition;

            }
        }
        // Shows the bubble only on the near NPC and hides all others; the first frame a bubble
        // turns on may also start a guide.
        if (isNearNpc)
        {
            //有问题表示Dic循环中不能有对Dic的改变操作

            foreach (var pair in SingletonObject<CHomeNpc>.GetInst().NpcNameDic)
            {
                if (pair.Key == nearNpcId)
                {
                    if (!pair.Value.GetBubbleActive())
                    {
                        pair.Value.SetBubbleActive(true);
                        // For each open feature whose guide is active, reaching that feature's
                        // fixed NPC id starts the guide, closes the prompt, stops movement and
                        // clears the click target.
                        if (SingletonObject<OpenManager>.GetInst().CheckOpen((uint)eOpenType.WineryOpen
                            , null, true))
                        {
                            if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
                            {
                                if (nearNpcId == 15000002)
                                {
                                    SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(pair.Value.GetKeyValue(),
                                                SingletonObject<HomeMainMediator>.GetInst(), false, false, 1);
                                    SingletonObject<SystemPromptMediator>.GetInst().Close();
                                    isClickNpc = false;
                                    StopNavMeshAgent();
                                    EnterState(eActionState.IdelInHome);
                                    mAgentObj = null;
                                }
                            }

                        }
                        if (SingletonObject<OpenManager>.GetInst().CheckOpen((uint)eOpenType.BabelOpen, null, true))
                        {
                            if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Tower)
                            {
                                if (nearNpcId == 15000003)
                                {
                                    SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(pair.Value.GetKeyValue(),
                                                SingletonObject<HomeMainMediator>.GetInst(), false, false, 1);
                                    SingletonObject<SystemPromptMediator>.GetInst().Close();
                                    isClickNpc = false;
                                    StopNavMeshAgent();
                                    EnterState(eActionState.IdelInHome);
                                    mAgentObj = null;
                                }
                            }
                        }
                        //竞技场
                        if (SingletonObject<OpenManager>.GetInst().CheckOpen((uint)eOpenType.ArenaOpen, null, true))
                        {
                            if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Arena)
                            {
                                if (nearNpcId == 15000004)
                                {
                                    SingletonObject<SystemPromptMediator>.GetInst().Close();
                                    SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(pair.Value.GetKeyValue(),
                                                SingletonObject<HomeMainMediator>.GetInst(), false, false, 1);
                                    SingletonObject<SystemPromptMediator>.GetInst().Close();
                                    isClickNpc = false;
                                    StopNavMeshAgent();
                                    EnterState(eActionState.IdelInHome);
                                    mAgentObj = null;
                                }
                            }
                        }
                        
                        
                    }


                }
                else
                {
                    pair.Value.SetBubbleActive(false);
                }
            }
            // Walking more than 4 units away from the remembered NPC hides every bubble and ends
            // proximity mode.
            if (Common.GetHorizontalDis(nearNpcPosition, m_position) > 4.0f)
            {
                foreach (var pair in SingletonObject<CHomeNpc>.GetInst().NpcNameDic)
                {
                    pair.Value.SetBubbleActive(false);
                }
                isNearNpc = false;
            }
        }
        // Click navigation runs only in the home state. An object target takes priority: m_npcID
        // is zeroed, the marker is refreshed, and within 4 units the player stops and the object's
        // NPC task is checked.
        if (isClickNpc)
        {
            if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState()==eGameState.Home)
            {
                if (mAgentObj != null)
                {
                    m_npcID = 0;
                    CheckIsSelectNpc();
                    if (Common.GetHorizontalDis(mAgentObj.transform.position, m_position) <= 4.0f)
                    {
                        SingletonObject<SystemPromptMediator>.GetInst().Close();
                        StopNavMeshAgent();
                        EnterState(eActionState.IdelInHome);
                        isClickNpc = false;
                        CheckIsNpc(mAgentObj);
                        mAgentObj = null;                    
                    }
                }
                else if (m_npcID != 0)
                {
                    // An id target uses m_npcPosition through CheckAbsDistance and runs the
                    // id-based NPC check on arrival.
                    mAgentObj = null;
                    CheckIsSelectNpc();
                    if (CheckAbsDistance())
                    {
                        isClickNpc = false;
                        CheckIsNpc();
                        m_npcID = 0;
                    }
            
                }
            }
        }



        // The effect binds to the bone named in the particle config, so the model transform must
        // exist; it then refreshes equipment tips and UI, records new baselines and lowers all
        // three flags.
        if (isLevelUpdata && isVigarUpdata && isMaxVigarUpdata)
        {
            CParticleLoader parteffect = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(70000100);
            string sBindPoint = parteffect.GetBindPoint();
            SingletonObject<CParticleManager>.GetInst().CreateBindEffect(70000100, Common.GetBone(m_myTrans, sBindPoint).gameObject);
            SingletonObject<EquipItemManager>.GetInst().SetEquipNewTip();
            SingletonObject<HomeMainMediator>.GetInst().RefreshUIOpen();
            oldLevel = m_pHomeAvatarInfo.uiPlayerLevel;
            oldVigar = m_playerInfo.uiCurVigor;
            oldMaxVigar = m_playerInfo.uiMaxVigor;

            isLevelUpdata = false;
            isVigarUpdata = false;
            isMaxVigarUpdata = false;

        }
    }

    /// <summary>
    /// Also destroys the selection marker along with the player.
    /// </summary>
    public override void Release(eObjectDestroyType type)
    {
        base.Release(type);
        ReleaseSelectNpcParticle();
    }

    public void AsynPosition(Vector3 position)
    {
        // Moves shorter than 0.1 on the ground plane since the last sent position send nothing and
        // leave the last sent position unchanged.
        if (Common.Get2DVecter3Length(m_lastSyncPosition, position) < 0.1)
        {
            return;
        }
        m_lastSyncPosition = position;
        C2GClientAsynPos msg = new C2GClientAsynPos();
        msg.sPosition.fPositionX = position.x;
        msg.sPosition.fPositionY = position.y;
        msg.sPosition.fPositionZ = position.z;
        NetworkClient.GetNetworkClient().SendMessage((ushort)MSGID.MSG_C2G_ClientAsynPos, msg);
    }
    private void PlayMoveInHome(float x, float y)
    {
        //主城移动
        Vector3 moveDir = new Vector3(y, 0.0f, x);

        // The joystick (x, y) becomes ground direction (y, 0, x), rotated 20 degrees about the up
        // axis, and the destination is placed 10 units ahead of the player along it. A zero
        // direction stops the run instead.
        float offsetDir = 20.0f;
        //设置目标点的角度
        Quaternion tmpQuaternion = Quaternion.Euler(new Vector3(0.0f, offsetDir, 0.0f));
        moveDir = tmpQuaternion * moveDir;

        int targetDis = 10;
        //设置机动的点
        Vector3 targetPos = m_myTrans.position + moveDir.normalized * targetDis;
        if (moveDir == Vector3.zero)
        {
            stopRunInHome();
        }
        else
        {
            SetDestPosition(targetPos);
        }
    }

    /// <summary>
    /// Keeps one ground marker under the current click target. An existing marker stays when the
    /// target still matches the remembered name or id; otherwise it is destroyed. A new marker is
    /// then created at the object's position or at m_npcPosition, and the target text is
    /// remembered.
    /// </summary>
    private void CheckIsSelectNpc()
    {
        if (m_npcSelectParticle != 0)
        {
            if (mAgentObj != null && m_npcID != 0)
            {
                uint npcprefabId = 0;
                CHomeNPCLoader m_npcLoader = SingletonObject<CStaticDownload<CHomeNPCLoader>>.GetInst().GetStaticInfo(m_npcID);
                npcprefabId = m_npcLoader.ID;
                if (mAgentObj.transform.name == npcprefabId.ToString())
                {
                    return;
                }
            }
            if (mAgentObj != null && mAgentObj.name == tempNpcIdStr)
            {
                return;
            }
            if (m_npcID.ToString() == tempNpcIdStr)
            {
                return;
            }
            CParticle m_NpcSelectEffect = SingletonObject<CParticleManager>.GetInst().GetParticle(m_npcSelectParticle);
            if (m_NpcSelectEffect != null)
            {
                m_NpcSelectEffect.Destory();
            }
            m_npcSelectParticle = 0;
            m_bIsLoadParticle = false;

        }
        // When both targets are set the object wins, because m_npcID is cleared before the id
        // branch is tested.
        if (!m_bIsLoadParticle)
        {
            m_bIsLoadParticle = true;

            if (mAgentObj != null)
            {
                tempNpcIdStr = mAgentObj.name;
                m_npcID = 0;
                LoadSelectNpcEffect(mAgentObj.transform.position);
            }
            if (m_npcID != 0)
            {
                tempNpcIdStr = m_npcID.ToString();
                mAgentObj = null;
                LoadSelectNpcEffect(m_npcPosition);
            }
        }

    }
    private void ReleaseSelectNpcParticle()
    {
        // Destroys the marker if one exists and allows a new one to be created.
        if (m_npcSelectParticle != 0)
        {
            CParticle m_NpcSelectEffect = SingletonObject<CParticleManager>.GetInst().GetParticle(m_npcSelectParticle);
            if (m_NpcSelectEffect != null)
            {
                m_NpcSelectEffect.Destory();
            }
            m_npcSelectParticle = 0;
            m_bIsLoadParticle = false;
        }
    }

    private void LoadSelectNpcEffect(Vector3 npcpos)
    {
        // Keeps the handle of the new ground effect so it can be destroyed later.
        m_npcSelectParticle = SingletonObject<CParticleManager>.GetInst().CreateGroundEffect(70000102, npcpos);
    }
    /// <summary>
    /// Looks for m_npcID among the NPC configs and activates its task once found; the loop returns
    /// at once on a zero key or a zero id.
    /// </summary>
    private void CheckIsNpc()
    {
        cHomeNpc = SingletonObject<CHomeNpc>.GetInst();
        foreach (var home in cHomeNpc.NpcLoaderDic)
        {
            if (home.Key == 0 || m_npcID == 0)
            {
                return;
            }
            if (home.Key== m_npcID)
            {
                // The NPC's feature may leave the town (the arena's loading), which clears the NPCs.
                SingletonObject<NpcTaskManager>.GetInst().CheckTaskIsActive(m_npcID);
                return;
            }
        }
    }

    /// <summary>
    /// Compares NPC keys with the object's name and checks the task of every match; stops at a zero
    /// key or a null object.
    /// </summary>
    private void CheckIsNpc(GameObject obj)
    {
        cHomeNpc = SingletonObject<CHomeNpc>.GetInst();
        foreach (var home in cHomeNpc.NpcLoaderDic)
        {
            if (home.Key == 0 || obj==null)
            {
                return;
            }
            if (home.Key.ToString()== obj.name)
            {
                SingletonObject<NpcTaskManager>.GetInst().CheckTaskIsActive(home.Key);
            }
        }
    }

    /// <summary>
    /// 看NPC距离有多少
    /// </summary>
    /// <returns></returns>
    private bool CheckAbsDistance()
    {
        // Within 4 units the player is stopped and set idle, and true lets Update finish the
        // approach.
        if (Common.GetHorizontalDis(m_npcPosition,m_position) <= 4.0f)
        {
            StopNavMeshAgent();
            EnterState(eActionState.IdelInHome);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Turns a battle failure code into localised text shown in a single-button tip; codes without
    /// text show the enum name.
    /// </summary>
    private void BattleRelusetControl(EnumBattleResult battleResult)
    {
        string str = string.Empty;
        PopFrameType typeStr = PopFrameType.singleOkButton;
        PopFrameMediator pmInstance = SingletonObject<PopFrameMediator>.GetInst();
        switch (battleResult)
        {
            case EnumBattleResult.EnumBattleResult_SUCCESS://成功
                break;
            case EnumBattleResult.EnumBattleResult_NoGetThisBattleQuest://未接受此任务
                str = CGUITextLoader.GetText(9100117);
                break;
            case EnumBattleResult.EnumBattleResult_NotEnoughKey://物品不足
                str = CGUITextLoader.GetText(9100022);
                break;
            case EnumBattleResult.EnumBattleResult_NoThisKey://钥匙不存在
                str = CGUITextLoader.GetText(9100023);
                break;
            case EnumBattleResult.EnumBattleResult_ServerInnerError://服务器内部错误
                str = CGUITextLoader.GetText(9100024);
                break;
            case EnumBattleResult.EnumBattleResult_PlayerNotExist://角色不存在
                str = CGUITextLoader.GetText(9100025);
                break;
            case EnumBattleResult.EnumBattleResult_NOBATTLE://战斗不存在
                str = CGUITextLoader.GetText(9100026);
                break;
            case EnumBattleResult.EnumBattleResult_CHEAT://作弊
                str = CGUITextLoader.GetText(9100080);
                break;
            case EnumBattleResult.EnumBattleResult_EXCEPTION://异常
                str = CGUITextLoader.GetText(9100081);
                break;
            case EnumBattleResult.EnumBattleResult_NotOpen://未开启
                str = CGUITextLoader.GetText(9100082);
                break;
            case EnumBattleResult.EnumBattleResult_ItemNotEnough://元宝不足
                str = CGUITextLoader.GetText(9100083);
                break;
            case EnumBattleResult.EnumBattleResult_NotFriend://不是好友关系
                str = CGUITextLoader.GetText(9938034);
                break;
          
            case EnumBattleResult.EnumBattleResult_InCD:
                str = CGUITextLoader.GetText(9100131);
                break;
            
            
            case EnumBattleResult.EnumBattleResult_NotEnoughVigor:
                str = CGUITextLoader.GetText(9100084);
                break;
          
            case EnumBattleResult.EnumBattleResult_BagFull:
                str = CGUITextLoader.GetText(9922014);
                typeStr = PopFrameType.singleOkButton;
                break;

            case EnumBattleResult.EnumBattleResult_LeaveBattle:
                str = CGUITextLoader.GetTextS(9100133);
                break;

            case EnumBattleResult.EnumBattleResult_NotEnoughWide:
                str = CGUITextLoader.GetTextS(9100134);
                break;

            case EnumBattleResult.EnumBattleResult_NotEnoughTowerTimes:
                str = CGUITextLoader.GetTextS(9100135);
                break;
            case EnumBattleResult.EnumBattleResult_NotAlreadyThrough:
                str = CGUITextLoader.GetTextS(9100136);
                break;
            case EnumBattleResult.EnumBattleResult_NotOpenEscort:
                str = CGUITextLoader.GetTextS(9100138);
                break;
            default:
                str = "can't find battle error:" + battleResult.ToString();
                break;
        }
        pmInstance.SetPopFrameTips(str, typeStr);
    }

    /// <summary>
    /// 更新招募伙伴索引
    /// </summary>
    public void UpdatePartnerIndex()
    {
        // Expands the partner bytes into one flag per bit: byte m, bit i goes to index m*8+i. A
        // first byte of 5 sets indexes 0 and 2.
        int bytelen = m_playerInfo.uiPartnerByte.Count;
        uiRecruitPartner = new int[bytelen * 8];
        for (int m = 0; m < bytelen; m++)
        {
            byte msgByte = (byte)m_playerInfo.uiPartnerByte[m].bByteValue;

            for (int i = 0, len = 8; i < len; i++)
            {
                // Mathf.Pow returns a float, cast to the bit mask 1, 2, 4 up to 128.
                byte bytePow = (byte)Mathf.Pow(2, i);
                int flag = msgByte & bytePow;
                flag = flag == bytePow ? 1 : 0;
                uiRecruitPartner[m * 8 + i] = flag;

            }
        }
    }

    /// <summary>
    /// True when at least one upgradable skill of the player's job is allowed by level and
    /// affordable in gold and items; the first such skill ends the search.
    /// </summary>
    public bool CheckHasSkill()
    {
        bool isHasSkill = false;
        //	所有可升级的技能
        var allUpSKill = CSkillUpLoader.GetAllSkillByJob(m_pHomeAvatarInfo.uiPlayerJob, 3);
        for (int i = 0, len = allUpSKill.Count; i < len; i++)
        {
            uint skillKey = allUpSKill[i].uiSkillID;
            uint lv = 0;
            var mySKillVec = SingletonObject<SkillManager>.GetInst().GetAllSkill();
            CSkillUpLoader skill = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(skillKey);

            for (int j = 0; j < mySKillVec.Count; j++)
            {

                if (mySKillVec[j].uiSkillID == skillKey)
                {
                    lv = mySKillVec[j].uiLvl;
                    // A skill at its top level with a next rank is judged as the next config row
                    // (key+1) at level 1.
                    if (mySKillVec[j].uiLvl == skill.GetSkillMostLevel() && skill.GetNextLevel() != 0)
                    {
                        skill = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(skillKey + 1);
                        lv = 1;
                    }
                    break;
                }
            }

            // A required level of 0 means no further upgrade. Costs grow linearly: gold is
            // list[0][1] + list[0][2]*lv and item list[1][0] needs list[1][1] + list[1][2]*lv, so
            // base 100 plus 50 per level at lv 2 needs 200 gold.
            if (skill.GetNeedLevel(lv) != 0 && skill.GetNeedLevel(lv) <= GetHomeAvatarInfo().uiPlayerLevel)
            {
                List<List<uint>> list = skill.GetNeedResource();
                if (list[0][1] + list[0][2] * lv <= m_playerInfo.uiGoldCoin)//判断金币
                {
                    if (SingletonObject<ItemManager>.GetInst().GetItemNum(list[1][0]) >= list[1][1] + list[1][2] * lv)//判断道具
                    {
                        isHasSkill = true;
                        break;
                    }
                }
            }
        }
        return isHasSkill;
    }

    public void SetLearnSkillState()
    {
        // The home window's skill tip mirrors CheckHasSkill.
        if (CheckHasSkill())
            SingletonObject<HomeMainMediator>.GetInst().NewSkillTips = true;
        else
            SingletonObject<HomeMainMediator>.GetInst().NewSkillTips = false;
    }

    /// <summary>
    /// True if any current achievement or target has flag 1, or the current quest is finished.
    /// </summary>
    public bool CheckHasAchieve()
    {
        AchieveManager sInstance = SingletonObject<AchieveManager>.GetInst();
        bool targetHasAcomplish = false;
        bool achieveHasAcomplish = false;
        bool taskIsFinish = false;
        for (int i = 0, len = sInstance.GetCurrentAchieve().Count; i < len; i++)
        {
            if (sInstance.GetCurrentAchieve()[i].uiFlag == 1)
                achieveHasAcomplish = true;
        }

        for (int i = 0, len = sInstance.GetCurrentTarget().Count; i < len; i++)
        {

            if (sInstance.GetCurrentTarget()[i].uiFlag == 1)
                targetHasAcomplish = true;
        }
        if (CurQuestID != 0)
        {
            if (CurQuestState == 1)
            {
                taskIsFinish = true;
            }
        }
        if (achieveHasAcomplish || targetHasAcomplish || taskIsFinish)
        {
            return true;
        }
        else
            return false;
    }

    public void SetCanGetAchieve()
    {
        if (CheckHasAchieve())
        {
            // The home window's achievement tip mirrors CheckHasAchieve.
            SingletonObject<HomeMainMediator>.GetInst().NewAchieveTips = true;
        }
        else
        {
            SingletonObject<HomeMainMediator>.GetInst().NewAchieveTips = false;
        }
    }

    /// <summary>
    /// 获取玩家信息
    /// </summary>
    public stPlayerInfo GetPlayerInfo() { return m_playerInfo; }

    public void SetGuideStep(uint guide)
    {
        // Updates only the local copy; SaveBattleGuide sends the step to the server.
        m_playerInfo.uiGuideStep = guide;
    }

    /// <summary>
    /// 获取角色属性
    /// </summary>
    /// <returns></returns>
    public stCharacterCard GetPlayerAttr() { return m_playerAttr.Decode(); }

    /// <summary>
    /// 主城头像信息
    /// </summary>
    /// <returns></returns>
    public stHomeAvatarInfo GetHomeAvatarInfo() { return m_pHomeAvatarInfo; }

    public void SetHomeAvatarInfo(stHomeAvatarInfo hai)
    {
        m_pHomeAvatarInfo = hai;
    }

    public void SetPartnerByte(ByteArray PartnerByte)
    {
        m_playerInfo.uiPartnerByte = PartnerByte;
    }

    public float GetPlayerGS()
    {
        // Values of 999999 or more are clamped and written back, then rounded; the float.MaxValue
        // start therefore reads as 999999.
        if (fightValue >= 999999.0f)
        { 
            fightValue = 999999.0f;
        }
        return Mathf.RoundToInt(fightValue);
    }
    public float GetFightYongbingGS()
    {
        // Same clamp and rounding for the partner fight value.
        if (YongbingfightValue >= 999999.0f)
        {
            YongbingfightValue = 999999.0f;
        }
        return Mathf.RoundToInt(YongbingfightValue);
    }
    /// <summary>
    /// Both package checks answer false for any input.
    /// </summary>
    public bool CheckEquipPackageBeFull(int count)
    {
        return false;
    }
    public bool CheckEquipPackageIsFull()
    {
        return false;
    }

    private void OnNotHavePack()
    {
        // Opens the smelt window and closes the tower window and popup.
        SingletonObject<SmeltMediator>.GetInst().Open();
        SingletonObject<ClimbTowerMediator>.GetInst().Close();
        SingletonObject<PopFrameMediator>.GetInst().Close();
    }
    /// <summary>
    /// 获取关卡信息
    /// </summary>
    /// <returns></returns>
    public List<sBattleInfo> GetBattleInfoList()
    {
        // Returns the live list, which SetBattleInfo clears and refills in place.
        return m_battleinfo;
    }

    /// <summary>
    /// 获取当前关卡的剩余胜利次数
    /// </summary>
    /// <returns></returns>
    public uint GetCurBattleLeftTime(uint pveMapID)
    {
        // Finds the stored count bits of the stage key, then the difficulty index picks its field:
        // index 0 masks with Normal, 1 masks with elite and shifts down 7, 2 shifts down 14. Any
        // other index returns the whole count; a missing config returns 0.
        uint uiLeftCount = 0;

        CBattlePVELoader curPVELoader = CBattlePVELoader.GetPveLoader(pveMapID);
        uint indexLoader = CBattlePVELoader.GetPveLoaderIndex(pveMapID);

        if (curPVELoader == null)
        {
            return uiLeftCount = 0;
        }

        for (int i = 0,len=m_battleinfo.Count; i < len; i++)
        {
            if (m_battleinfo[i].uiKey == curPVELoader.GetKey())
            {
                uiLeftCount = (uint)m_battleinfo[i].uiCount;
                break;
            }
        }

       switch(indexLoader)
        {
            case 0:
                uiLeftCount = uiLeftCount & (uint)eBattleStarType.Normal;
                break;

            case 1:
                {
                    uiLeftCount = (uiLeftCount & (uint)eBattleStarType.elite) >> 7;
                    break;
                }
            case 2:
                {
                    uiLeftCount = uiLeftCount >> 14;
                    break;
                }
        }
        
        return uiLeftCount;
    }

    /// <summary>
    /// 获取当前关卡的胜利条件
    /// </summary>
    /// <param name="pveMapID"></param>
    /// <returns></returns>
    public uint GetCurBattleInfo(uint pveMapID)
    {
        // Returns the low 9 bits stored for the stage key of this map, or 0 when there is no
        // config or no entry.
        CBattlePVELoader curPVELoader = CBattlePVELoader.GetPveLoader(pveMapID);

        uint result = 0;

        if (curPVELoader == null)
        {
            return result = 0;
        }
    
        for (int i = 0,len=m_battleinfo.Count; i < len; i++)
        {
            if (m_battleinfo[i].uiKey == curPVELoader.GetKey())
            {
                result = (uint)m_battleinfo[i].uiValue;
                break;
            }
        }
        
        return result;
    }

    /// <summary>
    /// 获取当前关卡的星级状态值
    /// </summary>
    /// <param name="pveID"></param>
    /// <returns></returns>
    public uint GetCurBattleStar(uint pveID)
    {
        // Same low 9 bits, looked up directly by stage id rather than by map.
        uint star = 0;

        for (int i = 0,len=m_battleinfo.Count; i < len; i++)
        {
            if (m_battleinfo[i].uiKey == pveID)
            {
                star = (uint)m_battleinfo[i].uiValue;
                break;
            }
        }

        return star;
    }

    /// <summary>
    /// 是否通过该关卡
    /// </summary>
    /// <returns></returns>
    public bool GetCurLevelPassed(uint pveID)
    {
        // Takes the converted text of the stage bits, pads it on the left with nine zeros and
        // keeps the last nine characters; if the conversion yields "101", this gives "000000101".
        // The difficulty type then tests one three-character group for a '1': type 0 the last
        // three, type 1 the middle three, type 2 the first three.
        uint type = CBattlePVELoader.GetPveLoaderIndex(pveID);
        uint uiNum = SingletonObject<CPlayer>.GetInst().GetCurBattleInfo(pveID);
        string str = ("000000000" + MyConvert_Convert.ToErJin((int)uiNum).ToString()).Substring(MyConvert_Convert.ToErJin((int)uiNum).ToString().Length, 9);
        switch (type)
        {
            case 0:
                if (str.Substring(6, 3).Contains("1"))
                {
                    return true;
                }
                return false;

            case 1:
                if (str.Substring(3, 3).Contains("1"))
                {
                    return true;
                }
                return false;

            case 2:
                if (str.Substring(0, 3).Contains("1"))
                {
                    return true;
                }
                return false;
            default:
                return false;
        }
    }

    public List<sBattleInfo> GetChapterBattle(uint uChapter)
    {
        // Keeps the battle entries whose key belongs to the chapter, in the order of the battle
        // list.
        Dictionary<uint, CBattlePVELoader> curPveLoader = CBattlePVELoader.GetChapterPve(uChapter);
        List<sBattleInfo> pveInfo = new List<sBattleInfo>();
        for (int i = 0,len=m_battleinfo.Count; i < len; i++)
        {
            foreach (var pair in curPveLoader)
            {
                if (m_battleinfo[i].uiKey == pair.Key)
                {
                    pveInfo.Add(m_battleinfo[i]);
                }
            }
        }
        return pveInfo;
    }

    public BattlePVEType GetBattleType()
    {
        // The stored value comes from OperBattle's uiBattleType argument, 1 by default.
        return (BattlePVEType)m_uiBattleType;
    }

    /// <summary>
    /// 本系统物品价值
    /// </summary>
    /// <returns></returns>
    public uint SummonExpValue
    {
        get { return m_playerInfo.uiSummonExp; }
        set { m_playerInfo.uiSummonExp = value; }
    }

    public uint SmeltExpValue
    {
        get { return m_playerInfo.uiSmeltExp; }
        set { m_playerInfo.uiSmeltExp = value; }
    }

    /// <summary>
    /// 获取当前任务ID
    /// </summary>
    /// <returns></returns>
    public uint CurQuestID
    {
        get { return m_playerInfo.uiQuestID; }
        set { m_playerInfo.uiQuestID = value; }
    }
    /// <summary>
    /// 获取当前任务完成状态
    /// </summary>
    /// <returns></returns>
    public byte CurQuestState
    {
        // 1 means finished, the value SetAvatarInfo gives a dialog quest.
        get { return m_playerInfo.uiQuestIsFinshed; }
    }
    /// <summary>
    /// 玩家位置
    /// </summary>
    /// <returns></returns>
    public Vector3 avatarPosition
    {
        get { return m_position; }
    }

    public float avaterBodyHeight
    {
        get { return m_fBodyHeight; }
    }

    /// <summary>
    /// 当前试炼层数
    /// </summary>
    /// <returns></returns>
    public uint towerNumber
    {
        get { return m_playerInfo.uiTowerNum; }
        set { m_playerInfo.uiTowerNum = value; }
    }

    /// <summary>
    /// 护送次数
    /// </summary>
    /// <returns></returns>
    public uint escortNumber
    {
        get { return m_playerInfo.uiEscortNum; }
        set { m_playerInfo.uiEscortNum = value; }
    }
    /// <summary>
    /// Vip等级
    /// </summary>
    /// <returns></returns>
    public uint vipLevel(
                                      ref uint exp,
                                      ref uint nextexp)
    {
        // Level comes from stPlayerInfo.GetVipLevel, which also fills both ref arguments.
        return m_playerInfo.GetVipLevel(ref exp, ref nextexp);
    }

    public uint GetBattleInstance
    {
        get { return m_uiBattleInstanceID; }
    }

    public void SetInfoBack(stPlayerInfo st)
    {
        // Replaces the whole player info; used after editing a value taken from GetPlayerInfo.
        m_playerInfo = st;
    }

    public void SetRecruitPartner(uint partnerID)
    {
        // The partner's illustration id indexes the flag array, so UpdatePartnerIndex must have
        // run and the id must be below its length; unknown partners are ignored.
        CPartnerLoader loader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(partnerID);
        if (loader == null) return;
        uint illustartionID =loader.illustrationsID;
        uiRecruitPartner[illustartionID] = 1;
    }

    public int[] GetRecruitPartner()
    {
        return uiRecruitPartner;
    }

    public ushort SetBuyEnergyCount
    {
        get { return m_playerInfo.uiSBossVigorCount; }
        set { m_playerInfo.uiSBossVigorCount = value; }
    }

    public ulong PhoneNumber
    {
        get { return mPhoneNumber; }
    }
}
