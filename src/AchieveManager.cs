using Network;
using Protocol;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// Achievements and daily targets ("goals"): the server sends both lists and tells when one is
/// reached; a reached one is claimed here. uiFlag is 0 while in progress, 1 when reached and
/// 2 once claimed.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class AchieveManager : SingletonObject<AchieveManager>
{
    // The tower chests are the achievements of the type the targets give the tower.
    private const int TOWER_ACHIEVE_TYPE = (int)eTargetGotoType.GotoTower;
    private const byte FLAG_REACHED = 1;
    private const byte FLAG_CLAIMED = 2;

    private List<stAchieveInfo> m_achieveList = new List<stAchieveInfo>();
    private List<stTargetInfo> m_targetList = new List<stTargetInfo>();
    // The achievement or target whose claim awaits its answer.
    private uint m_claimAchieveId;
    private uint m_claimTargetId;

    /// <summary>
    /// How many achievements the achievement page shows.
    /// </summary>
    public uint MaxAchieveCount = 15;

    public void RegisteMassage(NetworkClient pClient)
    {
        // The lists come when asked for and when they change.
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_SEND_ACHIEVE_LIST, SendAchieveList, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_GET_ACHIEVE_AWARD, GetAchieveAwardResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_CLIENT_REACH_ACHIEVE, NotifyReachAchieve, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_CLIENT_REACH_GOAL, NotifyReachGoal, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_CLIENT_ACHIEVE_NUM, NotifyAchieveNum, false);
    }

    public List<stAchieveInfo> GetCurrentAchieve()
    {
        return m_achieveList;
    }

    public List<stTargetInfo> GetCurrentTarget()
    {
        return m_targetList;
    }

    /// <summary>
    /// The tower chest being worked towards, or an empty one when there is none.
    /// </summary>
    public stAchieveInfo GetTowerAchieve()
    {
        for (int i = 0; i < m_achieveList.Count; i++)
        {
            if (m_achieveList[i].baseAchieve != null && m_achieveList[i].baseAchieve.AchieveType == TOWER_ACHIEVE_TYPE)
            {
                return m_achieveList[i];
            }
        }
        return default(stAchieveInfo);
    }

    public void RequestAchieveList()
    {
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GAME_ACHIEVE_LIST, (ushort)ProCG.GAME_SEND_ACHIEVE_LIST, new NullStruct());
    }

    public void RequestGetAchieve(uint achieveId)
    {
        m_claimAchieveId = achieveId;
        m_claimTargetId = 0;
        C2GReqGetAchieveAward msg = new C2GReqGetAchieveAward();
        msg.uiAchieveID = achieveId;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_GET_ACHIEVE_AWARD, (ushort)ProCG.GAME_ACK_GET_ACHIEVE_AWARD, msg);
    }

    /// <summary>
    /// Claims a daily target; the server answers as for an achievement.
    /// </summary>
    public void RequestGetTarget(uint targetId)
    {
        m_claimTargetId = targetId;
        m_claimAchieveId = 0;
        C2GrequestGoalAward msg = new C2GrequestGoalAward();
        msg.uiGoalType = (ushort)targetId;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_GET_GOAL_AWARD, (ushort)ProCG.GAME_ACK_GET_ACHIEVE_AWARD, msg);
    }

    private void SetAchieveFlag(uint achieveId, byte flag)
    {
        int pos = m_achieveList.FindIndex(a => a.baseAchieve != null && a.baseAchieve.GetKey() == achieveId);
        if (pos >= 0)
        {
            stAchieveInfo info = m_achieveList[pos];
            info.uiFlag = flag;
            m_achieveList[pos] = info;
        }
    }

    // A claim names its target by type (TargetComponent sends TargetType), a reached push by id.
    private void SetTargetFlag(uint targetId, byte flag, bool byType = false)
    {
        int pos = m_targetList.FindIndex(t => t.baseTarget != null && (byType ? (uint)t.baseTarget.TargetType : t.baseTarget.GetKey()) == targetId);
        if (pos >= 0)
        {
            stTargetInfo info = m_targetList[pos];
            info.uiFlag = flag;
            m_targetList[pos] = info;
        }
    }

    /// <summary>
    /// Shows the change: the achievement page, the tower chest and the home tip.
    /// </summary>
    private void Changed()
    {
        SingletonObject<AchieveMediator>.GetInst().UpdateAchieveComponent();
        SingletonObject<ClimbTowerMediator>.GetInst().UpdateBaoXiangAwardUI(false);
        SingletonObject<CPlayer>.GetInst().SetCanGetAchieve();
    }

    private void SendAchieveList(BinaryReader br)
    {
        G2CSendAchieveList msg = new G2CSendAchieveList();
        msg.Read(br);
        m_achieveList.Clear();
        for (int i = 0; i < msg.achieveList.Count; i++)
        {
            Achieve achieve = msg.achieveList[i];
            stAchieveInfo info = new stAchieveInfo();
            info.baseAchieve = SingletonObject<CStaticDownload<CAchieveLoader>>.GetInst().GetStaticInfo(achieve.uiAchieveID);
            if (info.baseAchieve == null)
            {
                MyLog.LogError("Error: no achievement row " + achieve.uiAchieveID);
                continue;
            }
            info.uiType = achieve.uiType;
            info.uiParam = achieve.uiParam;
            info.uiFlag = achieve.uiFlag;
            m_achieveList.Add(info);
        }
        m_targetList.Clear();
        for (int i = 0; i < msg.goalList.Count; i++)
        {
            Achieve goal = msg.goalList[i];
            stTargetInfo info = new stTargetInfo();
            info.baseTarget = SingletonObject<CStaticDownload<CEverydayTargetLoader>>.GetInst().GetStaticInfo(goal.uiAchieveID);
            if (info.baseTarget == null)
            {
                MyLog.LogError("Error: no target row " + goal.uiAchieveID);
                continue;
            }
            info.uiType = goal.uiType;
            info.uiParam = goal.uiParam;
            info.uiFlag = goal.uiFlag;
            m_targetList.Add(info);
        }
        Changed();
    }

    private void GetAchieveAwardResult(BinaryReader br)
    {
        G2CAckGetAchieveAward msg = new G2CAckGetAchieveAward();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumAchieveAward.EnumAchieveAward_Success)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
            return;
        }
        if (m_claimAchieveId != 0)
        {
            SetAchieveFlag(m_claimAchieveId, FLAG_CLAIMED);
            // The next achievement of the chain takes the claimed one's place.
            RequestAchieveList();
        }
        else if (m_claimTargetId != 0)
        {
            SetTargetFlag(m_claimTargetId, FLAG_CLAIMED, true);
        }
        m_claimAchieveId = 0;
        m_claimTargetId = 0;
        Changed();
    }

    private void NotifyReachAchieve(BinaryReader br)
    {
        G2CNotifyReachAchieve msg = new G2CNotifyReachAchieve();
        msg.Read(br);
        SetAchieveFlag(msg.uiAchieveID, FLAG_REACHED);
        Changed();
    }

    private void NotifyReachGoal(BinaryReader br)
    {
        G2CNotifyReachGoal msg = new G2CNotifyReachGoal();
        msg.Read(br);
        SetTargetFlag(msg.uiGoalID, FLAG_REACHED);
        Changed();
    }

    private void NotifyAchieveNum(BinaryReader br)
    {
        G2CNotifyAchieveNum msg = new G2CNotifyAchieveNum();
        msg.Read(br);
        MaxAchieveCount = msg.uiAchieveNum;
    }
}
