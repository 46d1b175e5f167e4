/*
 * Maps one table row to typed read-only properties, each reading a fixed column of the inherited
 * list through a CBaseLoader helper. Each helper receives the backing field by ref so it can store
 * the parsed value. Column 0 is not read by this class. The XLua attributes mark it for stateless
 * hotfix patching and Lua access.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(XLua.GenFlag.No)]
public class COpenLoader : CBaseLoader
{
	private string m_openName;

	private byte m_openKind;

	private byte m_ownButton;

	private byte m_condition;

	private uint m_conditionId;

	private byte m_scene;

	private string m_icon;

	private uint m_modle;

	private string m_description;

	private string m_localname;

	/// <summary>
	/// Column 1; the columns then run in declaration order up to LocalName at column 10.
	/// </summary>
	public string openName
	{
		get
		{
			return base.GetString(ref this.m_openName, this.list[1]);
		}
	}

	public byte openKind
	{
		get
		{
			return base.GetByte(ref this.m_openKind, this.list[2]);
		}
	}

	public byte ownButton
	{
		get
		{
			return base.GetByte(ref this.m_ownButton, this.list[3]);
		}
	}

	public byte condition
	{
		get
		{
			return base.GetByte(ref this.m_condition, this.list[4]);
		}
	}

	public uint conditionId
	{
		get
		{
			return base.GetUInt32(ref this.m_conditionId, this.list[5]);
		}
	}

	public byte scene
	{
		get
		{
			return base.GetByte(ref this.m_scene, this.list[6]);
		}
	}

	public string icon
	{
		get
		{
			return base.GetString(ref this.m_icon, this.list[7]);
		}
	}

	public uint modle
	{
		get
		{
			return base.GetUInt32(ref this.m_modle, this.list[8]);
		}
	}

	public string Description
	{
		get
		{
			return base.GetString(ref this.m_description, this.list[9]);
		}
	}

	public string LocalName
	{
		get
		{
			return base.GetString(ref this.m_localname, this.list[10]);
		}
	}
}
