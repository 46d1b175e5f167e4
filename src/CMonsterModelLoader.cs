/*
 * Holds one monster model row, read by CMonsterLoader, covering columns 2 to 15. These hold unit
 * type, animation speeds, move behaviour, path, texture, parts path, exploder data, action and
 * sound IDs, and a blood flag. Most getters parse one column through a base helper.
 * GetExploderType builds a dictionary from a two-level split and keeps it once it has entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CMonsterModelLoader : CBaseLoader
{
	private byte m_unitsType;

	private List<float> m_aniMoveSpeed = new List<float>();

	private bool m_moveBehaviour;

	private string m_path;

	private string m_textureName;

	private uint m_partsPathID;

	private int m_exploderProbaility;

	private uint m_exploderEffectID;

	private Dictionary<int, int> m_exploderType = new Dictionary<int, int>();

	private uint m_birthActID;

	private uint m_activationActID;

	private uint m_deadActID;

	private uint m_BehitSoundID;

	private bool m_behitBlood;
	public eNpcUnitsType GetUnitsType()
	{
		return (eNpcUnitsType)this.GetByte(ref this.m_unitsType, this.list[2]);
	}

	public List<float> GetAniMoveSpeed()
	{
		char[] array = new char[]

		{

			'~'

		};

		// Column 3 is '~'-separated, as in "1.5~3", and is passed on by
		// CMonsterLoader.GetAniMoveSpeed.
		return base.TransStrToFloatList(this.m_aniMoveSpeed, this.list[3], array);
	}

	public bool GetMoveBehaviour()
	{
		return this.GetBoolean(ref this.m_moveBehaviour, this.list[4]);
	}

	public string GetPath()
	{
		return this.GetString(ref this.m_path, this.list[5]);
	}

	public string GetTextureName()
	{
		return this.GetString(ref this.m_textureName, this.list[6]);
	}

	public uint GetPartsPathID()
	{
		return this.GetUInt32(ref this.m_partsPathID, this.list[7]);
	}

	public int GetExploderProbaility()
	{
		return this.GetInt32(ref this.m_exploderProbaility, this.list[8]);
	}

	public uint GetExploderEffectID()
	{
		return this.GetUInt32(ref this.m_exploderEffectID, this.list[9]);
	}

	public Dictionary<int, int> GetExploderType()
	{
		// A filled map is returned as it is. An empty one, including one built from a column with
		// no valid pair, is rebuilt on every call.
		if (this.m_exploderType.Count != 0)

		{

			return this.m_exploderType;

		}
		List<string> list = new List<string>();

		List<int> list2 = new List<int>();

		char[] array = new char[]

		{

			'$'

		};

		// Entries are split on '$' and each entry on '~', so "1~30$2~70" gives {1: 30, 2: 70}.
		base.TransStrToStringList(list, this.list[10], array);
		for (int i = list.Count, j = 0; j < i; j++)

		{

			char[] array2 = new char[]

			{

				'~'

			};

			base.TransStrToIntList(list2, list[j], array2);

			// Entries that do not yield exactly two ints are skipped. A repeated key makes
			// Dictionary.Add throw ArgumentException.
			if (list2.Count == 2)

			{

				this.m_exploderType.Add(list2[0], list2[1]);

			}
			// Emptied so that values from one entry do not carry into the next entry's count
			// check.
			list2.Clear();

		}
		return this.m_exploderType;

	}

	public uint GetBirthActID()
	{
		return this.GetUInt32(ref this.m_birthActID, this.list[11]);
	}

	public uint GetUnBirthActID()
	{
		return this.GetUInt32(ref this.m_activationActID, this.list[12]);
	}

	public uint GetDeadActID()
	{
		return this.GetUInt32(ref this.m_deadActID, this.list[13]);
	}

	public uint GetBehitSoundID()
	{
		return this.GetUInt32(ref this.m_BehitSoundID, this.list[14]);
	}

	public bool IsBehitBlood()
	{
		return this.GetBoolean(ref this.m_behitBlood, this.list[15]);
	}
}
