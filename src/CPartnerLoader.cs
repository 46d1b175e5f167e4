/*
 * Maps one partner table row to typed properties and methods, each reading a fixed column of the
 * inherited list through CBaseLoader helpers that parse into the backing field or list passed to
 * them. Scalar columns become uints, ints and strings, and '~' separated columns become per-stat
 * float or uint lists. Nested columns are split by hand into jagged lists and memoised:
 * inactskillLVandID and evolveCondition parse only while their result is empty. ColorName and
 * TotalMaxLevel combine several properties, so they inherit those properties' column mappings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(XLua.GenFlag.No)]
public class CPartnerLoader : CBaseLoader
{
	private uint m_Id;

	private string m_name;

	private string m_namedesc;

	private int m_jobIndex;

	private int m_star;

	private uint m_nextstar;

	private int m_quality;

	private int m_levelmax;

	private uint m_lvupbase;

	private uint m_activeaddpercent;

	private uint m_kind;

	private int m_critdamageper;

	private uint m_norAtkID;

	private uint m_activeSkill;

	private uint m_AI;

	private int m_hpRegenRate;

	private string m_modelRes;

	private uint m_weaponID;

	private string m_iconName;

	private uint m_card;

	private uint m_cardpiece;

	private uint m_bgPic;

	private uint m_addpropertyid;

	private uint m_illustrationsID;

	private uint groupIndex;

	private uint m_rollSkill;

	private uint m_deadActID;

	private uint m_skillSoundID;

	private uint m_behitSoundID;

	private string m_desc;

	protected string m_sPicDescribe;

	protected string m_sPicAtlas;

	private uint m_MaxStar;

	/// <summary>
	/// Scratch buffer reused by inactskillLVandID; it is cleared before each parse, so it holds
	/// only the latest split.
	/// </summary>
	private List<string> tmpList = new List<string>();

	/// <summary>
	/// Member lists filled in place by the qiyueid and qiyuepieceid parsers.
	/// </summary>
	private List<uint> m_qiyueid = new List<uint>();

	private List<uint> m_qiyuepieceid = new List<uint>();

	private List<float> m_hp = new List<float>();

	private List<float> m_phyattack = new List<float>();

	private List<float> m_phydefense = new List<float>();

	private List<float> m_magattack = new List<float>();

	private List<float> m_magdefence = new List<float>();

	private List<float> m_hitvalue = new List<float>();

	private List<float> m_dodgevalue = new List<float>();

	private List<float> m_critvalue = new List<float>();

	private List<float> m_tougthnessvalue = new List<float>();

	private List<uint> m_skills = new List<uint>();

	/// <summary>
	/// Filled once by inactskillLVandID and then returned as is.
	/// </summary>
	private List<List<uint>> m_inactskillLVandID = new List<List<uint>>();

	private List<int> m_RectList = new List<int>();

	private List<uint> m_texiao = new List<uint>();

	private List<uint> m_updateLevel = new List<uint>();

	/// <summary>
	/// Three levels deep, filled once by evolveCondition.
	/// </summary>
	private List<List<List<uint>>> m_evolveCondition = new List<List<List<uint>>>();

	public uint ID
	{
		get
		{
			return base.GetUInt32(ref this.m_Id, this.list[0]);
		}
	}

	public string name
	{
		get
		{
			return base.GetString(ref this.m_name, this.list[1]);
		}
	}

	public string namedesc
	{
		get
		{
			return base.GetString(ref this.m_namedesc, this.list[2]);
		}
	}

	public int jobIndex
	{
		get
		{
			return base.GetInt32(ref this.m_jobIndex, this.list[3]);
		}
	}

	public int star
	{
		get
		{
			return base.GetInt32(ref this.m_star, this.list[4]);
		}
	}

	public uint nextstar
	{
		get
		{
			return base.GetUInt32(ref this.m_nextstar, this.list[5]);
		}
	}

	public int quality
	{
		get
		{
			return base.GetInt32(ref this.m_quality, this.list[4]);
		}
	}

	public int levelmax
	{
		get
		{
			return base.GetInt32(ref this.m_levelmax, this.list[6]);
		}
	}

	public uint lvupbase
	{
		get
		{
			return base.GetUInt32(ref this.m_lvupbase, this.list[7]);
		}
	}

	public uint activeaddpercent
	{
		get
		{
			return base.GetUInt32(ref this.m_activeaddpercent, this.list[8]);
		}
	}

	public uint kind
	{
		get
		{
			return base.GetUInt32(ref this.m_kind, this.list[9]);
		}
	}

	public List<uint> qiyueid
	{
		get
		{
			return base.TransStrToUintList(this.m_qiyueid, this.list[9], new char[]
			{
				'~'
			});
		}
	}

	public List<uint> qiyuepieceid
	{
		get
		{
			return base.TransStrToUintList(this.m_qiyuepieceid, this.list[10], new char[]
			{
				'~'
			});
		}
	}

	/// <summary>
	/// Columns 11 to 19 each hold a '~' separated float list, one per stat, parsed into that stat's
	/// member list.
	/// </summary>
	public List<float> hp
	{
		get
		{
			return base.TransStrToFloatList(this.m_hp, this.list[11], new char[]
			{
				'~'
			});
		}
	}

	public List<float> phyattack
	{
		get
		{
			return base.TransStrToFloatList(this.m_phyattack, this.list[12], new char[]
			{
				'~'
			});
		}
	}

	public List<float> phydefense
	{
		get
		{
			return base.TransStrToFloatList(this.m_phydefense, this.list[13], new char[]
			{
				'~'
			});
		}
	}

	public List<float> magattack
	{
		get
		{
			return base.TransStrToFloatList(this.m_magattack, this.list[14], new char[]
			{
				'~'
			});
		}
	}

	public List<float> magdefence
	{
		get
		{
			return base.TransStrToFloatList(this.m_magdefence, this.list[15], new char[]
			{
				'~'
			});
		}
	}

	public List<float> hitvalue
	{
		get
		{
			return base.TransStrToFloatList(this.m_hitvalue, this.list[16], new char[]
			{
				'~'
			});
		}
	}

	public List<float> dodgevalue
	{
		get
		{
			return base.TransStrToFloatList(this.m_dodgevalue, this.list[17], new char[]
			{
				'~'
			});
		}
	}

	public List<float> critvalue
	{
		get
		{
			return base.TransStrToFloatList(this.m_critvalue, this.list[18], new char[]
			{
				'~'
			});
		}
	}

	public List<float> tougthnessvalue
	{
		get
		{
			return base.TransStrToFloatList(this.m_tougthnessvalue, this.list[19], new char[]
			{
				'~'
			});
		}
	}

	public List<uint> skilllist
	{
		get
		{
			// Unlike the stat lists, this column is split on '$'.
			return base.TransStrToUintList(this.m_skills, this.list[13], new char[]
			{
				'$'
			});
		}
	}

	public int critdamageper
	{
		get
		{
			return base.GetInt32(ref this.m_critdamageper, this.list[20]);
		}
	}

	public uint normalAtkID
	{
		get
		{
			return base.GetUInt32(ref this.m_norAtkID, this.list[21]);
		}
	}

	public uint activeSkill
	{
		get
		{
			return base.GetUInt32(ref this.m_activeSkill, this.list[22]);
		}
	}

	public List<List<uint>> inactskillLVandID()
	{
		// A non-empty cache is returned at once; if the column yields no entries, the list stays
		// empty and the parse is repeated on every call.
		if (this.m_inactskillLVandID.Count != 0)
		{
			return this.m_inactskillLVandID;
		}
		this.tmpList.Clear();
		// Column 23 is split on '$' into groups, then each group on '~' into uints, so
		// "1~101$5~102" gives [[1,101],[5,102]].
		base.TransStrToStringList(this.tmpList, this.list[23], new char[]
		{
			'$'
		});
		foreach (string current in this.tmpList)
		{
			// A fresh list for each group, so the groups never share storage.
			List<uint> list = new List<uint>();
			base.TransStrToUintList(list, current, new char[]
			{
				'~'
			});
			this.m_inactskillLVandID.Add(list);
		}
		return this.m_inactskillLVandID;
	}

	public uint AI
	{
		get
		{
			return base.GetUInt32(ref this.m_AI, this.list[24]);
		}
	}

	public int hpRegenRate
	{
		get
		{
			return base.GetInt32(ref this.m_hpRegenRate, this.list[17]);
		}
	}

	public string modelRes
	{
		get
		{
			return base.GetString(ref this.m_modelRes, this.list[25]);
		}
	}

	public uint weaponID
	{
		get
		{
			return base.GetUInt32(ref this.m_weaponID, this.list[26]);
		}
	}

	public string GetIcon()
	{
		return base.GetString(ref this.m_iconName, this.list[27]);
	}

	public uint card
	{
		get
		{
			return base.GetUInt32(ref this.m_card, this.list[28]);
		}
	}

	public uint cardpiece
	{
		get
		{
			return base.GetUInt32(ref this.m_cardpiece, this.list[29]);
		}
	}

	public uint bgPic
	{
		get
		{
			return base.GetUInt32(ref this.m_bgPic, this.list[30]);
		}
	}

	public uint addPropertyID
	{
		get
		{
			return base.GetUInt32(ref this.m_addpropertyid, this.list[23]);
		}
	}

	public uint illustrationsID
	{
		get
		{
			return base.GetUInt32(ref this.m_illustrationsID, this.list[24]);
		}
	}

	public uint GroupIndex
	{
		get
		{
			return base.GetUInt32(ref this.groupIndex, this.list[25]);
		}
	}

	public uint rollSkill
	{
		get
		{
			return base.GetUInt32(ref this.m_rollSkill, this.list[15]);
		}
	}

	/// <summary>
	/// Dead action and be-hit sound IDs come from columns 31 and 32.
	/// </summary>
	public uint GetDeadActionID()
	{
		return base.GetUInt32(ref this.m_deadActID, this.list[31]);
	}

	public uint GetSkillSoundID()
	{
		return base.GetUInt32(ref this.m_skillSoundID, this.list[27]);
	}

	public uint GetBehitSoundID()
	{
		return base.GetUInt32(ref this.m_behitSoundID, this.list[32]);
	}

	public string desc
	{
		get
		{
			return base.GetString(ref this.m_desc, this.list[33]);
		}
	}

	public List<int> RectList
	{
		get
		{
			// Column 37 holds '~' separated ints.
			return base.TransStrToIntList(this.m_RectList, this.list[37], new char[]
			{
				'~'
			});
		}
	}

	/// <summary>
	/// Columns 36 and 35 hold the picture description and picture atlas strings.
	/// </summary>
	public string GetPicDescribe()
	{
		return base.GetString(ref this.m_sPicDescribe, this.list[36]);
	}

	public string GetPicAtlas()
	{
		return base.GetString(ref this.m_sPicAtlas, this.list[35]);
	}

	public uint GetMaxStar()
	{
		return base.GetUInt32(ref this.m_MaxStar, this.list[38]);
	}

	public string ColorName()
	{
		// Only the text before the first full-width '（' is kept, so a name with no such bracket is
		// used whole.
		string[] array = this.name.Split(new char[]
		{
			'（'
		});
		if (array == null || array.Length < 1)
		{
			return string.Empty;
		}
		string text = array[0];
		int num = this.quality;
		Color col = new Color(1f, 1f, 1f, 1f);
		// Qualities 1 to 5 pick fixed colours; any other value keeps the white set above.
		switch (num)
		{
		case 1:
			col = new Color(255f, 255f, 255f, 1f);
			break;
		case 2:
			col = new Color(3f, 200f, 3f, 1f);
			break;
		case 3:
			col = new Color(7f, 95f, 223f, 1f);
			break;
		case 4:
			col = new Color(193f, 58f, 235f, 1f);
			break;
		case 5:
			col = new Color(247f, 157f, 45f, 1f);
			break;
		}
		return UITool.GetColorStringToX(text, col);
	}

	public List<uint> texiao
	{
		get
		{
			return base.TransStrToUintList(this.m_texiao, this.list[34], new char[]
			{
				'~'
			});
		}
	}

	public List<uint> updateLevel
	{
		get
		{
			// Column 40 holds '~' separated uints that TotalMaxLevel indexes by star.
			return base.TransStrToUintList(this.m_updateLevel, this.list[40], new char[]
			{
				'~'
			});
		}
	}

	public List<List<List<uint>>> evolveCondition()
	{
		// Memoised the same way as inactskillLVandID: a non-empty result is reused, and an empty
		// one is rebuilt on each call.
		if (this.m_evolveCondition.Count != 0)
		{
			return this.m_evolveCondition;
		}
		List<string> list = new List<string>();
		// Column 39 nests three separators: '*' splits conditions, '$' splits each condition into
		// groups and '~' splits groups into uints, so "1~2$3~4*5~6" gives [[[1,2],[3,4]],[[5,6]]].
		base.TransStrToStringList(list, this.list[39], new char[]
		{
			'*'
		});
		foreach (string current in list)
		{
			List<string> list2 = new List<string>();
			List<List<uint>> list3 = new List<List<uint>>();
			base.TransStrToStringList(list2, current, new char[]
			{
				'$'
			});
			foreach (string current2 in list2)
			{
				List<uint> list4 = new List<uint>();
				base.TransStrToUintList(list4, current2, new char[]
				{
					'~'
				});
				list3.Add(list4);
			}
			// Each '*' condition becomes one list of groups, in source order.
			this.m_evolveCondition.Add(list3);
		}
		return this.m_evolveCondition;
	}

	/// <summary>
	/// Adds levelmax to updateLevel entries 0 through star inclusive, e.g. levelmax 60 with
	/// updateLevel [0,10,10] and star 2 gives 60+0+10+10 = 80.
	/// </summary>
	public uint TotalMaxLevel(int star)
	{
		uint num = 0u;
		// star must be below the updateLevel count or indexing throws ArgumentOutOfRangeException;
		// a negative star skips the loop and returns levelmax alone.
		for (int i = 0; i <= star; i++)
		{
			num += this.updateLevel[i];
		}
		// Both terms are widened to long before the final uint cast.
		return (uint)((long)this.levelmax + (long)((ulong)num));
	}
}
