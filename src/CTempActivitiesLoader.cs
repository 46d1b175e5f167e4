/*
 * Reads an activity's name, begin time and end time from columns 1 to 3 of its row, each through a
 * base typed getter with its own backing field; column 0 is not read by this class.
 */
using XLua;

[LuaCallCSharp, Hotfix]
public class CTempActivitiesLoader : CBaseLoader
{
    /// <summary>
    /// 活动开始时间
    /// </summary>
    private uint activityBeginTime;

    /// <summary>
    /// 活动结束时间
    /// </summary>
    private uint activityEndTime;

    /// <summary>
    /// 辅助注释
    /// </summary>
    private string activityName = string.Empty;

    /// <summary>
    /// 辅助注释
    /// </summary>
    public string ActivityName
    {
        get { return GetString(ref activityName, list[1]); }
    }
    /// <summary>
    /// 活动开始时间
    /// </summary>
    public uint ActivityBeginTime
    {
        get { return GetUInt32(ref activityBeginTime, list[2]); }
    }

    /// <summary>
    /// 活动结束时间
    /// </summary>
    public uint ActivityEndTime
    {
        get { return GetUInt32(ref activityEndTime, list[3]); }
    }
}
