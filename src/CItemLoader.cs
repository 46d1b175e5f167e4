/*
 * Implements the item getters over a fixed layout of columns 1 to 20, each read through a base
 * parse helper with its backing field passed by reference. Besides the base getters, it offers
 * sort, pile limit, usable flag, script ID and argument, describe ID and three drop levels.
 * GetDropLevelList gathers the drop levels into one list. IsFoodItem classifies an item ID by
 * arithmetic alone, with no table lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CItemLoader : CItemBaseLoader
{
	protected string m_showName;

	//物品排序
	private byte m_bySort;

	//堆叠上限
	private uint m_wMaxPileNum;

	//是否可使用
	private bool m_bCanUse;

	//脚本ID
	private uint m_uiScriptID;

	//脚本参数
	private string m_sScriptArg;

	//物品说明ID
	protected uint m_sDescribeID;

	protected uint m_droplevel1;

	protected uint m_droplevel2;

	protected uint m_droplevel3;

	public override string GetName()
	{
		return this.GetString(ref this.m_sName, this.list[1]);
	}

	/// <summary>
	/// Reads into m_showName, which is declared here, not into the base class's m_sShowName.
	/// </summary>
	public override string GetShowName()
	{
		return this.GetString(ref this.m_showName, this.list[2]);
	}

	public override byte GetLevel()
	{
		return this.GetByte(ref this.m_byLevel, this.list[3]);
	}

	public byte GetSort()
	{
		return this.GetByte(ref this.m_bySort, this.list[4]);
	}

	public override byte GetQuality()
	{
		return this.GetByte(ref this.m_byQuality, this.list[5]);
	}

	public uint GetMaxPileNum()
	{
		return this.GetUInt32(ref this.m_wMaxPileNum, this.list[6]);
	}

	public bool IsCanUse()
	{
		return this.GetBoolean(ref this.m_bCanUse, this.list[7]);
	}

	public uint GetScriptID()
	{
		return this.GetUInt32(ref this.m_uiScriptID, this.list[8]);
	}

	public string GetScriptArg()
	{
		return this.GetString(ref this.m_sScriptArg, this.list[9]);
	}

	public override uint GetColletID()
	{
		return this.GetUInt32(ref this.m_collectID, this.list[10]);
	}

	public override int GetBuyPrice()
	{
		return this.GetInt32(ref this.m_nBuyPrice, this.list[11]);
	}

	public override int GetSellPrice()
	{
		return this.GetInt32(ref this.m_nSellPrice, this.list[12]);
	}

	public override int GetBuyDiamondPrice()
	{
		return this.GetInt32(ref this.m_nBuyDiamondPrice, this.list[13]);
	}

	public override string GetIcon()
	{
		return this.GetString(ref this.m_sIcon, this.list[14]);
	}

	public override List<string> GetPath()
	{
		// Column 15 is '$'-separated, such as "a$b" for two path entries, and is handed to the
		// base helper together with m_sPath.
		char[] array = new char[]

		{

			'$'

		};

		return base.TransStrToStringList(this.m_sPath, this.list[15], array);
	}

	public uint GetDescribeID()
	{
		return this.GetUInt32(ref this.m_sDescribeID, this.list[16]);
	}

	public uint dropLevel1
	{
		get
		{
			return this.GetUInt32(ref this.m_droplevel1, this.list[17]);
		}
	}

	public uint dropLevel2
	{
		get
		{
			return this.GetUInt32(ref this.m_droplevel2, this.list[18]);
		}
	}

	public uint dropLevel3
	{
		get
		{
			return this.GetUInt32(ref this.m_droplevel3, this.list[19]);
		}
	}

	public override string GetAtlasPath()
	{
		return this.GetString(ref this.m_atlasPath, this.list[20]);
	}

	public static bool IsFoodItem(uint itemID)
	{
		bool flag = false;

		// The ID is reduced modulo 40000000 and must lie strictly between 2000000 and 4000000. For
		// example, 42500000 gives 2500000 and counts as food, while 2000000 and 4000000 themselves
		// do not.
		if (itemID % 40000000u > 2000000u && itemID % 40000000u < 4000000u)
		{
			flag = true;
		}
		return flag;
	}

	public List<uint> GetDropLevelList()
	{
		// Nonzero levels are added in the order 1, 2, 3, and duplicates are skipped. Levels 5, 0,
		// 5 give [5], and all zeros give an empty list.
		List<uint> list = new List<uint>();

		if (this.dropLevel1 != 0u && !list.Contains(this.dropLevel1))

		{

			list.Add(this.dropLevel1);

		}
		if (this.dropLevel2 != 0u && !list.Contains(this.dropLevel2))

		{

			list.Add(this.dropLevel2);

		}
		if (this.dropLevel3 != 0u && !list.Contains(this.dropLevel3))

		{

			list.Add(this.dropLevel3);

		}
		return list;

	}
}
