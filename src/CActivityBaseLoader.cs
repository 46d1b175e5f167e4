/*
 * Reads one activity-base row: target, level, time, difficulty, lead and map as scalars, a
 * '~'-separated condition list, and a two-level reward list. The rewards are parsed into nested
 * lists and kept there. The scalar getters call the parser again on each read.
 */
using System.Collections.Generic;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CActivityBaseLoader : CBaseLoader
{
	private uint activityBaseTargetID;

	private List<uint> activityBaseCondition = new List<uint>();

	private int activityBaseLevel;

	private int activityBaseGetTime;

	/// <summary>
	/// Groups of reward values; e.g. "1~100$2~50" becomes [[1,100],[2,50]].
	/// </summary>
	private List<List<uint>> activityBaseRewards = new List<List<uint>>();

	private int activityBaseDiffault;

	private int activityLead;

	private uint activityMap;

	private string activityDes = string.Empty;

	public uint ActivityBaseTargetID
	{
		get
		{
			return GetUInt32(ref activityBaseTargetID, list[1]);
		}
	}

	public List<uint> ActivityBaseCondition()
	{
		return TransStrToUintList(activityBaseCondition, list[2], '~');
	}

	public int ActivityBaseLevel
	{
		get
		{
			return GetInt32(ref activityBaseLevel, list[3]);
		}
	}

	public int ActivityBaseGetTime
	{
		get
		{
			return GetInt32(ref activityBaseGetTime, list[4]);
		}
	}

	public List<List<uint>> ActivityBaseRewards
	{
		get
		{
			// A non-empty list means the rewards were already parsed. If the column yields no
			// groups, the list stays empty and is parsed again on the next read.
			if (activityBaseRewards.Count != 0)
			{
				return activityBaseRewards;
			}
			// Column 5 is first split on '$' into groups, then each group is split on '~'.
			List<string> data = new List<string>();
			TransStrToStringList(data, list[5], '$');
			foreach (string item in data)
			{
				List<uint> values = new List<uint>();
				TransStrToUintList(values, item, '~');
				activityBaseRewards.Add(values);
			}
			return activityBaseRewards;
		}
	}

	public int ActivityBaseDiffault
	{
		get
		{
			return GetInt32(ref activityBaseDiffault, list[6]);
		}
	}

	public int ActivityLead
	{
		get
		{
			return GetInt32(ref activityLead, list[7]);
		}
	}

	public uint ActivityMap
	{
		get
		{
			return GetUInt32(ref activityMap, list[8]);
		}
	}

	public string ActivityDes
	{
		get
		{
			return GetString(ref activityDes, list[9]);
		}
	}
}
