/*
 * Reads one guild row: experience, open condition and member cap as uint from columns 1, 2 and 3,
 * and the icon string from column 4.
 */
using UnityEngine;
using XLua;



[Hotfix]
[LuaCallCSharp]
public class CGuildLoader : CBaseLoader

{
	private uint guildExp;

	private uint guildOpen;

	private uint maxMember;

	private string icon = string.Empty;

	//需要的经验
	public uint GuildExp
	{
		get
		{
			return this.GetUInt32(ref this.guildExp, this.list[1]);
		}
	}
	//开启条件
	public uint GuildOpen
	{
		get
		{
			return this.GetUInt32(ref this.guildOpen, this.list[2]);
		}
	}
	//公会图标
	public string Icon
	{
		get
		{
			return this.GetString(ref this.icon, this.list[4]);
		}
	}
	//成员数量
	public uint MaxMember
	{
		get
		{
			return this.GetUInt32(ref this.maxMember, this.list[3]);
		}
	}
}
