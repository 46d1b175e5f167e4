/*
 * Exposes one achievement row as typed properties; each getter hands one column of the base row
 * (list[1] to list[8]) and its backing field to a base-class parser. Tool rewards in column 8 are
 * a '~'-separated integer list.
 */
using System.Collections.Generic;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CAchieveLoader : CBaseLoader
{
	private int achieveType;

	private int achieveFactor;

	private int nextAchieveID;

	private int diamondReward;

	private int goldReward;

	private string achieveName = string.Empty;

	private string achieveText = string.Empty;

	/// <summary>
	/// ToolAwards hands this same instance to the parser on every read.
	/// </summary>
	private List<int> toolAwards = new List<int>();

	public int AchieveType
	{
		get
		{
			// Column 1; the field is passed by ref so the parser can store the parsed value in it.
			return GetInt32(ref achieveType, list[1]);
		}
	}

	public int AchieveFactor
	{
		get
		{
			return GetInt32(ref achieveFactor, list[2]);
		}
	}

	public string AchieveName
	{
		get
		{
			return GetString(ref achieveName, list[3]);
		}
	}

	public string AchieveText
	{
		get
		{
			return GetString(ref achieveText, list[4]);
		}
	}

	public int NextAchieveID
	{
		get
		{
			return GetInt32(ref nextAchieveID, list[5]);
		}
	}

	public int DiamondReward
	{
		get
		{
			return GetInt32(ref diamondReward, list[6]);
		}
	}

	public int GoldReward
	{
		get
		{
			return GetInt32(ref goldReward, list[7]);
		}
	}

	public List<int> ToolAwards
	{
		get
		{
			return TransStrToIntList(toolAwards, list[8], '~');
		}
	}
}
