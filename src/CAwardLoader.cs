/*
 * Reads one rank-award row and finds the row for a given rank. The rank section in column 1 is a
 * '~' pair: equal bounds mean one rank, otherwise an inclusive range. Award columns 2, 7, 8 and 9
 * hold '$'-separated groups of '~'-separated IDs, parsed into nested lists and then returned as
 * kept. GetAwardLoader scans every row held by the CStaticDownload singleton and needs each row's
 * RankSection to have at least two entries.
 */
using System.Collections.Generic;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CAwardLoader : CBaseLoader
{
	private int mhistoryAward;

	private uint mpetid;

	private uint mmountid;

	/// <summary>
	/// Public, and GetAwardRankvalue also writes it through GetString for ranged sections.
	/// </summary>
	public string m_sRankValue;

	private List<uint> mrankSection = new List<uint>();

	private List<List<uint>> maward = new List<List<uint>>();

	private List<uint> mpartnerid = new List<uint>();

	private List<List<uint>> mtoweraward = new List<List<uint>>();

	private List<List<uint>> m_SbossAward = new List<List<uint>>();

	private List<List<uint>> m_SSbossAward = new List<List<uint>>();

	public List<uint> RankSection
	{
		get
		{
			return TransStrToUintList(mrankSection, list[1], '~');
		}
	}

	public List<List<uint>> AwardLsit
	{
		get
		{
			// A non-empty list means it was already parsed; a column with no groups leaves it
			// empty, so it is parsed again on the next read. Example: "1~2~3$4~5" gives
			// [[1,2,3],[4,5]].
			if (maward.Count != 0)
			{
				return maward;
			}
			List<string> data = new List<string>();
			TransStrToStringList(data, list[2], '$');
			foreach (string item in data)
			{
				List<uint> values = new List<uint>();
				TransStrToUintList(values, item, '~');
				maward.Add(values);
			}
			return maward;
		}
	}

	public int HistoryAward
	{
		get
		{
			return GetInt32(ref mhistoryAward, list[3]);
		}
	}

	public uint npcPetID
	{
		get
		{
			// The pet comes from column 6 and the mount from column 5, while partners come from
			// column 4.
			return GetUInt32(ref mpetid, list[6]);
		}
	}

	public uint npcMountID
	{
		get
		{
			return GetUInt32(ref mmountid, list[5]);
		}
	}

	public List<uint> npcPartnerInfo
	{
		get
		{
			return TransStrToUintList(mpartnerid, list[4], '~');
		}
	}

	public List<List<uint>> towerAwardLsit
	{
		get
		{
			if (mtoweraward.Count != 0)
			{
				return mtoweraward;
			}
			List<string> data = new List<string>();
			TransStrToStringList(data, list[7], '$');
			foreach (string item in data)
			{
				List<uint> values = new List<uint>();
				TransStrToUintList(values, item, '~');
				mtoweraward.Add(values);
			}
			return mtoweraward;
		}
	}

	public List<List<uint>> GetSbossAward()
	{
		if (m_SbossAward.Count != 0)
		{
			return m_SbossAward;
		}
		List<string> data = new List<string>();
		TransStrToStringList(data, list[8], '$');
		foreach (string item in data)
		{
			List<uint> values = new List<uint>();
			TransStrToUintList(values, item, '~');
			m_SbossAward.Add(values);
		}
		return m_SbossAward;
	}

	public List<List<uint>> GetSSbossAward()
	{
		if (m_SSbossAward.Count != 0)
		{
			return m_SSbossAward;
		}
		List<string> data = new List<string>();
		TransStrToStringList(data, list[9], '$');
		foreach (string item in data)
		{
			List<uint> values = new List<uint>();
			TransStrToUintList(values, item, '~');
			m_SSbossAward.Add(values);
		}
		return m_SSbossAward;
	}

	public static CAwardLoader GetAwardLoader(int rank)
	{
		Dictionary<uint, CAwardLoader> dict = SingletonObject<CStaticDownload<CAwardLoader>>.GetInst().GetDict();
		foreach (KeyValuePair<uint, CAwardLoader> item in dict)
		{
			// Equal bounds, e.g. "3~3", match only rank 3.
			if (item.Value.RankSection[0] == item.Value.RankSection[1])
			{
				// The long casts compare the uint bounds with the int rank without wraparound, so
				// a negative rank never matches.
				if ((long)item.Value.RankSection[0] == rank)
				{
					return item.Value;
				}
			}
			else if ((long)item.Value.RankSection[0] <= rank && (long)item.Value.RankSection[1] >= rank)
			{
				// Otherwise both bounds are inclusive: "4~10" matches ranks 4 through 10. The
				// first match in dictionary enumeration order wins.
				return item.Value;
			}
		}
		// No loaded row covers the rank.
		return null;
	}

	public string GetAwardRankvalue()
	{
		// Refills the shared section list from column 1 before both bounds are indexed.
		TransStrToUintList(mrankSection, list[1], '~');
		if (mrankSection[0] == mrankSection[1])
		{
			// Example: "5~5" yields "5"; "4~10" falls through and returns the raw column text
			// "4~10".
			return mrankSection[0].ToString();
		}
		return GetString(ref m_sRankValue, list[1]);
	}
}
