/*
 * Reads one reward entry of an activity: the activity it belongs to (column 1), a '~' condition
 * list (column 2) and '$'-separated reward groups (column 3). Rewards are parsed once into their
 * field and returned from it afterwards, and the condition list is rebuilt through the base helper
 * with its field as the target.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using XLua;

[LuaCallCSharp, Hotfix]
public class CTempActivityBaseLoader : CBaseLoader
{
    /// <summary>
    /// 对应的活动
    /// </summary>
    private uint activityBaseTargetID;

    /// <summary>
    /// 领取的条件
    /// </summary>
    private List<uint> activityBaseCondition = new List<uint>();

    /// <summary>
    /// 奖励 
    /// </summary>
    private List<List<uint>> activityBaseRewards = new List<List<uint>>();

    /// <summary>
    /// 对应的活动
    /// </summary>
    public uint ActivityBaseTargetID
    {
        get { return GetUInt32(ref activityBaseTargetID, list[1]); }
    }

    /// <summary>
    /// 领取的条件 
    /// </summary>
    public List<uint> ActivityBaseCondition()
    {
        // A method rather than a property like its neighbours, but it reads column 2 the same way,
        // through the shared field.
        return TransStrToUintList(activityBaseCondition, list[2], '~');
    }

    /// <summary>
    /// 奖励 
    /// </summary>
    public List<List<uint>> ActivityBaseRewards
    {
        get
        {
            // Empty means not parsed yet, so a reward cell that yields no entries is parsed again
            // on every call.
            if (activityBaseRewards.Count != 0)
            {
                return activityBaseRewards;
            }

            var tmpStringList = new List<string>();
            TransStrToStringList(tmpStringList, list[3], '$');
            foreach (string element in tmpStringList)
            {
                var tmpList = new List<uint>();
                // Each reward group becomes its own uint list, e.g. "101~2$102~5" gives
                // [[101,2],[102,5]].
                TransStrToUintList(tmpList, element, '~');
                activityBaseRewards.Add(tmpList);
            }
            return activityBaseRewards;
        }
    }
}
