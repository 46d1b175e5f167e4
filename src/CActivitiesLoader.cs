/*
 * Reads one activity row as typed properties: the name from column 1, the active day and interval
 * from columns 3 and 4, and the picture from column 5; column 2 is not read here.
 */
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CActivitiesLoader : CBaseLoader
{
	private uint activityActiveDay;

	private uint activityJiange;

	private string activityName = string.Empty;

	private string activityPic = string.Empty;

	public string ActivityName
	{
		get
		{
			return GetString(ref activityName, list[1]);
		}
	}

	public uint ActivityActiveDay
	{
		get
		{
			return GetUInt32(ref activityActiveDay, list[3]);
		}
	}

	public uint ActivityJiange
	{
		get
		{
			return GetUInt32(ref activityJiange, list[4]);
		}
	}

	public string ActivityPic
	{
		get
		{
			return GetString(ref activityPic, list[5]);
		}
	}
}
