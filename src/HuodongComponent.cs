/*
 * Builds one activity page inside a scrolling dynamic component. The constructor adds the panel at
 * a horizontal offset, caches its labels, and sorts the manager's active records for that activity
 * into four difficulty slots by the static table's difficulty value. Every accessor takes a
 * difficulty index from 0 to 3, maps it to its slot, looks up that record's static base row and
 * reads one field from it, falling back to 0, null or empty when the row is missing. Refresh
 * combines those accessors with a second table row to write the date range, progress, remaining
 * hours, background and description.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;

[XLua.LuaCallCSharp]
[XLua.Hotfix]
public class HuodongComponent
{
    private CPanel mPanel;
    private CLabel completeTime;
    private CLabel HuodongTime;
    private CLabel Desciption;
    private CLabel m_LeftTime;
    private CSprite m_BG;

    /// <summary>
    /// baseloader is overwritten by every accessor call, so it only reflects the most recent
    /// lookup.
    /// </summary>
    private CDynamicComponent mCDynamicComponent;
    private CActivityBaseLoader baseloader;
    private CActivitiesLoader loader;

    /// <summary>
    /// Target activity id shared by every record sorted into this page.
    /// </summary>
    public uint BaseID;
    /// <summary>
    /// Filled by Refresh for the difficulty shown last.
    /// </summary>
    public DateTime OverTime;
    public DateTime OpenTime;
    public TimeSpan LeftTime;
    public int LeftTimeHour;
    /// <summary>
    /// One record per difficulty, or null when the activity has none at that level; HuodongMediator
    /// enables a difficulty button only when its slot is non-null.
    /// </summary>
    public ActivityData EasyData;
    public ActivityData NormalData;
    public ActivityData HardData;
    public ActivityData NightmareData;
    private List<ActivityData> m_Datas = new List<ActivityData>();

    /// <summary>
    /// index is the page position in the parent; the element name and the x offset are both derived
    /// from it.
    /// </summary>
    public HuodongComponent(CDynamicComponent parent, uint data, int index)
    {
        mCDynamicComponent = parent;
        mPanel = mCDynamicComponent.AddItem("component_activitys", true);
        mPanel.ElementName = "component_activitys" + index;

        // Pages are 714 units apart, so page 2 sits at x = 1428; HuodongMediator divides the
        // scroll offset by the same width to find the current page.
        mPanel.LocalPosition = new Vector3(714 * index, 0, 0);

        BaseID = data;
        m_BG = mPanel.GetElementBase("(Sprite)activitybg") as CSprite;
        completeTime = mPanel.GetElementBase("(Label)huodongdone") as CLabel;
        HuodongTime = mPanel.GetElementBase("(Label)huodongtime") as CLabel;
        m_LeftTime = mPanel.GetElementBase("(Label)huodonglefttime") as CLabel;
        Desciption = mPanel.GetElementBase("(Label)huodongdetail") as CLabel;

        // Gets the records whose base row targets this activity id; a later record with the same
        // difficulty replaces an earlier one in its slot.
        m_Datas = SingletonObject<HuodongManager>.GetInst().GetActiveActivityByID(data);

        foreach (ActivityData activityData in m_Datas)
        {
            CActivityBaseLoader loader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(activityData.uiId);
            if (loader == null)
            {
                continue;
            }
            // Difficulty values 1 to 4 map to Easy through Nightmare; any other value is ignored
            // and the record lands in no slot.
            switch (loader.ActivityBaseDiffault)
            {
                case 1:
                    EasyData = activityData;
                    break;
                case 2:
                    NormalData = activityData;
                    break;
                case 3:
                    HardData = activityData;
                    break;
                case 4:
                    NightmareData = activityData;
                    break;
            }
        }
    }

    /// <summary>
    /// index 0 is Easy, 1 Normal, 2 Hard, 3 Nightmare; any other index keeps the freshly created
    /// empty record.
    /// </summary>
    public void Refresh(int index)
    {

        ActivityData data  = new ActivityData();
        switch (index)
        {
            case 0:
                data = EasyData;
                break;
            case 1:
                data = NormalData;
                break;
            case 2:
                data = HardData;
                break;
            case 3:
                data = NightmareData;
                break;
        }

        baseloader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);
        if (baseloader != null)
        {
            loader = SingletonObject<CStaticDownload<CActivitiesLoader>>.GetInst().GetStaticInfo(baseloader.ActivityBaseTargetID);
            if (loader != null)
            {
                // Times are in seconds, so a day is 86400. End = uiInitTime minus ActivityJiange
                // days, and start = end minus ActivityActiveDay days. Example: an init time of
                // 1,000,000 with Jiange 2 and ActiveDay 3 gives end 827,200 and start 568,000.
                uint overtime = data.uiInitTime;

                DateTime cTime = Common.StampToDateTime(overtime.ToString());
                uint strOver = data.uiInitTime - loader.ActivityJiange * 86400;
                OverTime  = Common.StampToDateTime(strOver.ToString());
                uint strBegin = strOver - loader.ActivityActiveDay * 86400;
                OpenTime = Common.StampToDateTime(strBegin.ToString());
                // Seconds from the client clock to the end; LeftTimeHour uses integer division by
                // 3600, so 7,500 seconds shows as 2 hours.
                uint leftTime = strOver - SingletonBehaviour<ClientMain>.GetInst().GetLongTime();
                LeftTime = new TimeSpan(leftTime);
                LeftTimeHour = (int)leftTime / 3600;
                m_BG.SetSprite(loader.ActivityPic, false);
                // Label prefixes come from the GUI text table by id; dates are formatted
                // year/month/day.
                HuodongTime.Text = CGUITextLoader.GetText(9999147) +
                                   OpenTime.ToString("yyyy/MM/dd") + "~" + OverTime.ToString("yyyy/MM/dd");
                // Progress is shown as completed/required, using both elements of the base row's
                // condition.
                completeTime.Text = CGUITextLoader.GetText(9999148) + GetCurrentCompleteCount(index) + "/" + GetConditionCount(index);
                m_LeftTime.Text = CGUITextLoader.GetText(9999149) + LeftTimeHour + CGUITextLoader.GetText(9999150);
                Desciption.Text = GetDescription(index);
            }
        }
    }

    /// <summary>
    /// Element 1 of the base row's condition is the required count; element 0 is the task id that
    /// GetCurrentCompleteCount looks up.
    /// </summary>
    public uint GetConditionCount(int index)
    {
        ActivityData data  = new ActivityData();
        switch (index)
        {
            case 0:
                data = EasyData;
                break;
            case 1:
                data = NormalData;
                break;
            case 2:
                data = HardData;
                break;
            case 3:
                data = NightmareData;
                break;
        }

        baseloader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);
        if (baseloader != null)
        {
            return baseloader.ActivityBaseCondition()[1];
        }

        return 0;
    }

    /// <summary>
    /// The base row's key is the id HuodongMediator sends in the reward claim request.
    /// </summary>
    public uint GetRewardsID(int index)
    {
        ActivityData data  = new ActivityData();
        switch (index)
        {
            case 0:
                data = EasyData;
                break;
            case 1:
                data = NormalData;
                break;
            case 2:
                data = HardData;
                break;
            case 3:
                data = NightmareData;
                break;
        }

        baseloader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);
        if (baseloader != null)
        {
            return baseloader.GetKey();
        }
        return 0;
    }

    /// <summary>
    /// Reads the count the server last sent for the task id in condition element 0; the manager
    /// returns 0 for a task it has not received.
    /// </summary>
    public uint GetCurrentCompleteCount(int index)
    {
        ActivityData data  = new ActivityData();

        switch (index)
        {
            case 0:
                data = EasyData;
                break;
            case 1:
                data = NormalData;
                break;
            case 2:
                data = HardData;
                break;
            case 3:
                data = NightmareData;
                break;
        }

        baseloader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);
        if (baseloader != null)
        {
            return SingletonObject<HuodongManager>.GetInst().GetCompleteCount(baseloader.ActivityBaseCondition()[0]);
        }
        return 0;
    }

    /// <summary>
    /// Each inner list is read by HuodongMediator as item id then quantity; returns null when there
    /// is no base row.
    /// </summary>
    public List<List<uint>> GetRewardList(int index)
    {
        ActivityData data  = new ActivityData();

        switch (index)
        {
            case 0:
                data = EasyData;
                break;
            case 1:
                data = NormalData;
                break;
            case 2:
                data = HardData;
                break;
            case 3:
                data = NightmareData;
                break;
        }
        baseloader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);
        if (baseloader != null)
        {
            return baseloader.ActivityBaseRewards;
        }
        return null;
    }

    /// <summary>
    /// ActivityLead decides what HuodongMediator.Enter does: 0 does nothing, 1 goes to the world
    /// map, 2 enters a battle.
    /// </summary>
    public int GetActivityType(int index)
    {
        ActivityData data = new ActivityData();

        switch (index)
        {
            case 0:
                data = EasyData;
                break;
            case 1:
                data = NormalData;
                break;
            case 2:
                data = HardData;
                break;
            case 3:
                data = NightmareData;
                break;
        }

        baseloader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);
        if (baseloader != null)
        {
            return baseloader.ActivityLead;
        }
        return 0;
    }

    public string GetDescription(int index)
    {
        ActivityData data = new ActivityData();

        switch (index)
        {
            case 0:
                data = EasyData;
                break;
            case 1:
                data = NormalData;
                break;
            case 2:
                data = HardData;
                break;
            case 3:
                data = NightmareData;
                break;
        }

        baseloader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);
        if (baseloader != null)
        {
            return baseloader.ActivityDes;
        }
        return string.Empty;

    }

    /// <summary>
    /// ActivityMap is passed as the battle id when entering a battle.
    /// </summary>
    public uint GetBattleID(int index)
    {
        ActivityData data = new ActivityData();

        switch (index)
        {
            case 0:
                data = EasyData;
                break;
            case 1:
                data = NormalData;
                break;
            case 2:
                data = HardData;
                break;
            case 3:
                data = NightmareData;
                break;
        }

        baseloader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);
        if (baseloader != null)
        {
            return baseloader.ActivityMap;
        }
        return 0;
    }

    /// <summary>
    /// Returns false once the record's uiGetTimes reaches the row's ActivityBaseGetTime limit; a
    /// limit of 0 never blocks. Example: a limit of 1 with 1 claim gives false, and a limit of 2
    /// with 1 claim gives true.
    /// </summary>
    public bool GetCanGetReward(int index)
    {
        ActivityData data  = new ActivityData();

        switch (index)
        {
            case 0:
                data = EasyData;
                break;
            case 1:
                data = NormalData;
                break;
            case 2:
                data = HardData;
                break;
            case 3:
                data = NightmareData;
                break;
        }

        baseloader = SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().GetStaticInfo(data.uiId);

        if (baseloader.ActivityBaseGetTime != 0 && data.uiGetTimes >= baseloader.ActivityBaseGetTime)
        {
            return false;
        }

        return true;
    }
}
