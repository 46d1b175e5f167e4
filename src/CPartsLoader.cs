/*
 * Maps one parts row onto the CItemBaseLoader item interface. It overrides the name, quality,
 * level, price, icon and path getters with fixed columns and adds part-specific getters for use
 * level, equip type, job limit, attributes and texture paths. Inherited backing fields such as
 * m_sShowName and m_byQuality are filled through the same CBaseLoader helpers. RongLianList parses
 * a two-level '$'/'~' column once and reuses the result.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(XLua.GenFlag.No)]
public class CPartsLoader : CItemBaseLoader
{
	protected string m_sName;

	private ushort uiUseLevel;

	private byte m_byType;

	private byte m_byJobLimit;

	private List<uint> m_attrbute = new List<uint>();

	private uint repeatCount;

	protected List<string> m_texturePath = new List<string>();

	private static Dictionary<string, CPartsLoader> m_dropEquipDict = new Dictionary<string, CPartsLoader>();

	protected string m_sDescribe;

	protected int m_sSellPrice;

	private List<List<uint>> m_RongLianList = new List<List<uint>>();

	/// <summary>
	/// Name and show name come from columns 1 and 2; the show name fills the inherited m_sShowName.
	/// </summary>
	public override string GetName()
	{
		return base.GetString(ref this.m_sName, this.list[1]);
	}

	public override string GetShowName()
	{
		return base.GetString(ref this.m_sShowName, this.list[2]);
	}

	public ushort GetUseLevel()
	{
		return base.GetUInt16(ref this.uiUseLevel, this.list[3]);
	}

	public byte GetEquipType()
	{
		return base.GetByte(ref this.m_byType, this.list[4]);
	}

	public byte GetJobLimit()
	{
		return base.GetByte(ref this.m_byJobLimit, this.list[5]);
	}

	public override byte GetQuality()
	{
		return base.GetByte(ref this.m_byQuality, this.list[6]);
	}

	public List<uint> GetAttrbute()
	{
		return base.TransStrToUintList(this.m_attrbute, this.list[7], new char[]
		{
			'~'
		});
	}

	public override byte GetLevel()
	{
		return base.GetByte(ref this.m_byLevel, this.list[3]);
	}

	public uint GetRepeatCount()
	{
		return base.GetUInt32(ref this.repeatCount, this.list[8]);
	}

	public override uint GetColletID()
	{
		return base.GetUInt32(ref this.m_collectID, this.list[9]);
	}

	public override string GetAtlasPath()
	{
		return base.GetString(ref this.m_atlasPath, this.list[10]);
	}

	public override string GetIcon()
	{
		return base.GetString(ref this.m_sIcon, this.list[11]);
	}

	public override List<string> GetPath()
	{
		// GetPath and GetTexturePath split columns 11 and 12 on '$' into string lists filled in
		// place.
		return base.TransStrToStringList(this.m_sPath, this.list[11], new char[]
		{
			'$'
		});
	}

	public List<string> GetTexturePath()
	{
		return base.TransStrToStringList(this.m_texturePath, this.list[12], new char[]
		{
			'$'
		});
	}

	public string GetDescribe()
	{
		return base.GetString(ref this.m_sDescribe, this.list[12]);
	}

	public override int GetBuyPrice()
	{
		// Column 13, beside the sell price.
		return base.GetInt32(ref this.m_nBuyPrice, this.list[13]);
	}

	public override int GetSellPrice()
	{
		return base.GetInt32(ref this.m_sSellPrice, this.list[14]);
	}

	/// <summary>
	/// Parts, like equipment, have no diamond price.
	/// </summary>
	public override int GetBuyDiamondPrice()
	{
		return 0;
	}

	public List<List<uint>> RongLianList
	{
		get
		{
			// A non-empty result is reused; an empty column is parsed again on every access.
			if (this.m_RongLianList.Count != 0)
			{
				return this.m_RongLianList;
			}
			List<string> list = new List<string>();
			// Column 15 is split on '$' into groups and each group on '~' into uints, so
			// "2~30$4~10" gives [[2,30],[4,10]].
			base.TransStrToStringList(list, this.list[15], new char[]
			{
				'$'
			});
			foreach (string current in list)
			{
				List<uint> list2 = new List<uint>();
				base.TransStrToUintList(list2, current, new char[]
				{
					'~'
				});
				this.m_RongLianList.Add(list2);
			}
			return this.m_RongLianList;
		}
	}

	public float GetGSValue()
	{
		// Returns a fixed 10000 without reading the row.
		return 10000f;
	}
}
