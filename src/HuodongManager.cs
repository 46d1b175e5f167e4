/*
 * Keeps the client's copy of server activity state and answers queries about it.
 * onG2CGetActivityData merges incoming activity records into m_ActivitiesData by id and merges
 * task counts into m_AllData. onG2CActivityRewardResult refreshes open screens after a reward
 * claim. The two listing methods treat ids up to 100 as regular activities and ids above 100 as
 * paid ones, and each group has its own table pair and open check. RegisteMessages must be called
 * on the network client for either handler to run.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Network;
using Protocol;


[XLua.LuaCallCSharp]
[XLua.Hotfix]
public class HuodongManager : SingletonObject<HuodongManager>
{
    /// <summary>
    /// Replaced whole by each data update.
    /// </summary>
    List<TaskData> m_TaskData = new List<TaskData>();
    /// <summary>
    /// Accumulated records: existing entries are updated in place and none are removed here.
    /// </summary>
    List<ActivityData> m_ActivitiesData = new List<ActivityData>();

    /// <summary>
    /// Task id to completion count, merged across updates.
    /// </summary>
    Dictionary<uint, uint> m_AllData = new Dictionary<uint, uint>();
    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)GS2CProtocol.GS2C_ACTIVITY_REWARD_RESULT,
            onG2CActivityRewardResult, true);

        pClient.AddOnMessageHandler((ushort)GS2CProtocol.GS2C_GET_ACTIVITY_DATA,
            onG2CGetActivityData, false);
    }

    /// <summary>
    /// 获取活动数据
    /// </summary>
    /// <param name="br"></param>
    private void onG2CGetActivityData(BinaryReader br)
    {
        G2CNotifyActivityDataChange info = new G2CNotifyActivityDataChange();
        info.Read(br);

        m_TaskData = info.taskDataVec;

        bool bAlike = false;
        // A known id updates uiGetTimes and uiInitTime on the stored object, so pages holding that
        // same object see the new values; an unknown id is appended.
        foreach (ActivityData activityData in info.actDataVec)        
        {
            bAlike = false;
            foreach (ActivityData data in m_ActivitiesData)
            {
                if (data.uiId == activityData.uiId)
                {
                    data.uiGetTimes = activityData.uiGetTimes;
                    data.uiInitTime = activityData.uiInitTime;
                    bAlike = true;
                }
            }

            if (!bAlike)
            {
                m_ActivitiesData.Add(activityData);
            }
        }

        // Counts overwrite earlier values, and tasks absent from this update keep their old
        // counts.
        foreach (TaskData taskData in m_TaskData)
        {
            if (!m_AllData.ContainsKey(taskData.uiId))
            {
                m_AllData.Add(taskData.uiId, taskData.uiCount);
            }
            else
            {
                m_AllData[taskData.uiId] = taskData.uiCount;
            }
        }
    }

    /// <summary>
    /// 获取活动奖励返回
    /// </summary>
    private void onG2CActivityRewardResult(BinaryReader br)
    {
        G2CErrorResult info = new G2CErrorResult();
        info.Read(br);

        // A result of 0 is success: each open screen refreshes, and the home page updates its paid
        // activity display in every case. Any other result is shown as a red tip using its error
        // string.
        if (info.uiResult == 0)
        {
            // 在主界面收到获得奖励的刷新消息
            if (SingletonObject<HuodongMediator>.GetInst().IsOpen)
            {
                SingletonObject<HuodongMediator>.GetInst().GetRewardComplete();
            }

            if (SingletonObject<PayActivityMediator>.GetInst().IsOpen)
            {
                SingletonObject<PayActivityMediator>.GetInst().Refresh();
            }

            if (SingletonObject<ADsMediator>.GetInst().IsOpen)
            {
                SingletonObject<ADsMediator>.GetInst().Close();
            }
            SingletonObject<HomeMainMediator>.GetInst().RefreshPayActivity();
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString((int)(info.uiResult)), Color.red);
        }
    }

    /// <summary>
    /// The reply to this request arrives as GS2C_ACTIVITY_REWARD_RESULT and is handled by
    /// onG2CActivityRewardResult.
    /// </summary>
    public void onC2RRequestGetReward(uint id)
    {
        C2GReqGetActivityReward info = new C2GReqGetActivityReward();
        info.uiActBaseId = id;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)CS2GProtocol.CS2G_REQ_GET_ACTIVITY_REWARD, (ushort)GS2CProtocol.GS2C_ACTIVITY_REWARD_RESULT, info);
    }

    /// <summary>
    /// 返回开启的活动
    /// </summary>
    /// <returns></returns>
    public List<ActivityData> GetActiveActivities()
    {
        List<ActivityData> result = new List<ActivityData>();
        foreach (ActivityData activityData in m_ActivitiesData)
        {
            // Regular records count as active only while the client time is inside their computed
            // window.
            if(activityData.uiId <= 100 && CheckActivityOpen(activityData))
            {
                result.Add(activityData);
            }
        }
        return result;
    }

    /// <summary>
    /// 返回开启的活动
    /// </summary>
    /// <returns></returns>
    public List<ActivityData> GetActivePayActivities()
    {
        List<ActivityData> result = new List<ActivityData>();
        foreach (ActivityData activityData in m_ActivitiesData)
        {
            if (activityData.uiId > 100 && CheckPayActivityOpen(activityData))
            {
                result.Add(activityData);
            }
        }
        return result;
    }

    public List<ActivityData> GetActiveActivityByID(uint id)
    {
        List<ActivityData> result = new List<ActivityData>();

        foreach (ActivityData activityData in m_ActivitiesData)
        {
            // Matches on the base row's target id, which is how HuodongComponent collects the
            // difficulties of one activity.
            if (activityData.uiId < 100 && SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(activityData.uiId).ActivityBaseTargetID == id)
            {
                result.Add(activityData);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first record with exactly this id, or null.
    /// </summary>
    public ActivityData GetActivePayActivityByID(uint id)
    {
        foreach (ActivityData activityData in m_ActivitiesData)
        {
            if (activityData.uiId == id)
            {
                return activityData;
            }
        }

        return null;
    }

    /// <summary>
    /// 检测活动是否开启
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private bool CheckActivityOpen(ActivityData data)
    {
        // Open when the client time is within [start, end] inclusive, derived as in
        // HuodongComponent.Refresh: end = init minus Jiange days, start = end minus ActiveDay
        // days.
        CActivityBaseLoader loader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);
        if(loader != null)
        {
            CActivitiesLoader loader1 = SingletonObject<CStaticDownload<CActivitiesLoader>>.GetInst().GetStaticInfo(loader.ActivityBaseTargetID);
            if (loader1 != null)
            {
                uint overtime = data.uiInitTime;

                uint strOver = data.uiInitTime - loader1.ActivityJiange * 86400;
                uint strBegin = strOver - loader1.ActivityActiveDay*86400;

                if (SingletonBehaviour<ClientMain>.GetInst().GetLongTime() >= strBegin && SingletonBehaviour<ClientMain>.GetInst().GetLongTime() <= strOver)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 检测付费活动是否开启
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private bool CheckPayActivityOpen(ActivityData data)
    {
        // Paid activities use fixed begin and end times from the temp tables instead of deriving
        // them from uiInitTime.
        CTempActivityBaseLoader loader = SingletonObject<CStaticDownload<CTempActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);
        if(loader != null)
        {
            CTempActivitiesLoader loader1 = SingletonObject<CStaticDownload<CTempActivitiesLoader>>.GetInst().GetStaticInfo(loader.ActivityBaseTargetID);
            if (loader1 != null)
            {
                if (SingletonBehaviour<ClientMain>.GetInst().GetLongTime() >= loader1.ActivityBeginTime && SingletonBehaviour<ClientMain>.GetInst().GetLongTime() <= loader1.ActivityEndTime)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True when any open paid activity has met its required count and has never been claimed.
    /// Example: a condition of task 5 with 3 required, a stored count of 3 and uiGetTimes 0 gives
    /// true.
    /// </summary>
    public bool GetHavePayActivityReward()
    {
        List<ActivityData> ActiveList = GetActivePayActivities();
        for (int i = 0; i < ActiveList.Count; i++)
        {
            CTempActivityBaseLoader loader = SingletonObject<CStaticDownload<CTempActivityBaseLoader>>.GetInst().GetStaticInfo(ActiveList[i].uiId);
            uint completeCount = GetCompleteCount(loader.ActivityBaseCondition()[0]);
            if (completeCount >= loader.ActivityBaseCondition()[1] && ActiveList[i].uiGetTimes == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns 0 for a task id the server has not sent.
    /// </summary>
    public uint GetCompleteCount(uint id)
    {
        if (!m_AllData.ContainsKey(id))
        {
            return 0;
        }
        return m_AllData[id];
    }
}
