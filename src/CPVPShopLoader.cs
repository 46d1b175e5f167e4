/*
 * Maps a shop row's columns 0 through 7 to read-only properties. Each property parses its column
 * through a CBaseLoader helper into the matching backing field.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(XLua.GenFlag.No)]
public class CPVPShopLoader : CBaseLoader
{
	private uint m_id;

	private byte m_type;

	private uint m_exchangeId;

	private string m_name;

	private uint m_quality;

	private int m_number;

	private uint m_level;

	private List<uint> m_exchangeInfo = new List<uint>();

	public uint id
	{
		get
		{
			return base.GetUInt32(ref this.m_id, this.list[0]);
		}
	}

	public byte type
	{
		get
		{
			return base.GetByte(ref this.m_type, this.list[1]);
		}
	}

	public uint exchanageId
	{
		get
		{
			return base.GetUInt32(ref this.m_exchangeId, this.list[2]);
		}
	}

	public string name
	{
		get
		{
			return base.GetString(ref this.m_name, this.list[3]);
		}
	}

	public uint quality
	{
		get
		{
			return base.GetUInt32(ref this.m_quality, this.list[4]);
		}
	}

	public int number
	{
		get
		{
			return base.GetInt32(ref this.m_number, this.list[5]);
		}
	}

	public uint level
	{
		get
		{
			return base.GetUInt32(ref this.m_level, this.list[6]);
		}
	}

	/// <summary>
	/// Column 7 holds uint values separated by '~', which the helper parses into the member list
	/// m_exchangeInfo passed to it.
	/// </summary>
	public List<uint> exchanageInfo
	{
		get
		{
			return base.TransStrToUintList(this.m_exchangeInfo, this.list[7], new char[]
			{
				'~'
			});
		}
	}
}
