/*
 * Builds names from a name table whose rows are fetched from the CStaticDownload dictionary by
 * number, so the keys are expected to run 0, 1, 2 and upward. Each name joins columns of two or
 * three rows. GetRandomName and GetNpcRandName use random rows, while GetNpcRankName and
 * GetNpcNameByRank use rows fixed by a rank. Job ID 11000003 takes its second part from column 3,
 * and any other job from column 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CNameLoader : CBaseLoader
{
	public string GetName(int index)
	{
		// Returns the raw column. An index past the row's columns throws.
		return this.list[index];
	}

	public static string GetRandomName()

	{

		Dictionary<uint, CNameLoader> dict = SingletonObject<CStaticDownload<CNameLoader>>.GetInst().GetDict();

		CNameLoader cNameLoader = null;

		string text = string.Empty;

		int num = 0;

		if (SingletonObject<LoginScene>.GetInst().GetCurrentAvatar() != null && SingletonObject<LoginScene>.GetInst().GetCurrentAvatar().GetJobId() == 11000003u)

		{

			// Random.Range with int bounds excludes the maximum, so with 10 rows the index runs
			// from 0 to 8. The two draws are independent and may pick the same row.
			num = UnityEngine.Random.Range(0, dict.Count - 1);

			cNameLoader = dict[(uint)num];

			text += cNameLoader.GetName(1);

			num = UnityEngine.Random.Range(0, dict.Count - 1);

			cNameLoader = dict[(uint)num];

			text += cNameLoader.GetName(3);

		}
		else

		{

			num = UnityEngine.Random.Range(0, dict.Count - 1);

			cNameLoader = dict[(uint)num];

			text += cNameLoader.GetName(1);

			num = UnityEngine.Random.Range(0, dict.Count - 1);

			cNameLoader = dict[(uint)num];

			text += cNameLoader.GetName(2);

		}
		return text;

	}
	//随机产生npc的命名
	public static string GetNpcRandName()
	{
		Dictionary<uint, CNameLoader> dict = SingletonObject<CStaticDownload<CNameLoader>>.GetInst().GetDict();
		CNameLoader cNameLoader = null;
		string text = string.Empty;
		int num = 0;
		// Columns 1 and 2 come from two random rows, and column 4 from a third.
		for (int i = 1; i < 3; i++)

		{

			num = UnityEngine.Random.Range(0, dict.Count - 1);

			cNameLoader = dict[(uint)num];

			text += cNameLoader.GetName(i);

		}
		num = UnityEngine.Random.Range(0, dict.Count - 1);
		cNameLoader = dict[(uint)num];
		text += cNameLoader.GetName(4);
		return text;
	}
	
	public static string GetNpcRankName(int temprank, uint id)
	{
		Dictionary<uint, CNameLoader> dict = SingletonObject<CStaticDownload<CNameLoader>>.GetInst().GetDict();
		CNameLoader cNameLoader = null;
		string text = string.Empty;
		int num = 0;
		if (id == 11000003u)

		{

			num = temprank;

			// Rank 1 maps to key 0. Rank 0 becomes key 4294967295 after the uint cast; that key is
			// absent, so the indexer throws KeyNotFoundException.
			cNameLoader = dict[(uint)(num - 1)];

			text += cNameLoader.GetName(1);

			num = temprank;

			cNameLoader = dict[(uint)(num - 1)];

			text += cNameLoader.GetName(3);

		}
		else

		{

			num = temprank;

			cNameLoader = dict[(uint)(num - 1)];

			text += cNameLoader.GetName(1);

			num = temprank;

			cNameLoader = dict[(uint)(num - 1)];

			text += cNameLoader.GetName(2);

		}
		return text;

	}
	public static string GetNpcNameByRank(int npcrank, uint id)
	{
		string text = string.Empty;
		// Zero-padded to five digits, so 1203 gives "01203". The first row is then key 1, the
		// second is key 20, and the digit 3 goes to num.
		text = string.Format("{0:D5}", npcrank);
		int index = int.Parse(text.Substring(0, 2));
		int index2 = int.Parse(text.Substring(2, 2));
		//暂时没用
		int num = int.Parse(text.Substring(4, 1));
		string text2 = string.Empty;
		Dictionary<uint, CNameLoader> dict = SingletonObject<CStaticDownload<CNameLoader>>.GetInst().GetDict();
		int num2 = 0;
		if (id == 11000003u)

		{

			num2 = 3;

		}
		else

		{

			num2 = 2;

		}
		text2 = dict[(uint)index].GetName(1) + dict[(uint)index2].GetName(num2);
		return text2;
	}

}
