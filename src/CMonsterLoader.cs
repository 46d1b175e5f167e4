/*
 * Reads one monster row. Stats come from columns 1 to 33 through base helpers, while model,
 * animation and sound data come from a separate CMonsterModelLoader row whose key sits in column
 * 33. Each stat getter, from HP through spirit, turns a '~'-separated column into a float list
 * held in a field of the CNpcBaseLoader base. Columns 21 and 22 are read twice, once as booleans
 * and once as uint. The model row is looked up on first use and kept in m_pModelLoader for the
 * delegating getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CMonsterLoader : CNpcBaseLoader
{
	/// <summary>
	/// Filled by the ModelLoader property. It stays null until then, and again after a failed
	/// lookup.
	/// </summary>
	private CMonsterModelLoader m_pModelLoader;

	private uint m_Level;

	private byte m_campType;

	private float m_changeSize;

	private List<float> moveSpeed = new List<float>();

	private uint m_HitDown;

	private uint m_BeatFly;

	private uint m_HitBack;

	private uint m_baseAI;

	private List<uint> m_AIex = new List<uint>();

	private List<uint> m_skilllist = new List<uint>();

	private uint m_uiWeaponID;

	private uint m_clothes;
	
	/// <summary>
	/// Starts as Color.black and is handed by reference to the base helper in GetShaderColor.
	/// </summary>
	private Color m_color = Color.black;

	private Vector3 m_poltCameraPos;

	private uint m_moderLoaderKey;
	public override string GetNpcName()
	{
		return this.GetString(ref this.m_name, this.list[1]);
	}

	public uint GetLevel()
	{
		return this.GetUInt32(ref this.m_Level, this.list[2]);
	}

	public eNpcGroup GetNpcGroup()
	{
		// The byte in column 3 is cast straight to eNpcGroup, so the table's numbering must match
		// the enum's.
		return (eNpcGroup)this.GetByte(ref this.m_campType, this.list[3]);
	}

	public override eNpcSortType GetSort()
	{
		return (eNpcSortType)this.GetByte(ref this.m_sort, this.list[4]);
	}

	public float GetChangeSize()
	{
		return this.GetSingle(ref this.m_changeSize, this.list[5]);
	}

	public override List<float> GetHp()
	{
		char[] array = new char[]

		{

			'~'

		};

		// A column such as "100~120" is split on '~' into m_hp by the base helper. The getters
		// down to GetSpirit follow this same form, one column each, from 6 to 18.
		return base.TransStrToFloatList(this.m_hp, this.list[6], array);
	}

	public override List<float> GetAttack()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_attack, this.list[7], array);
	}

	public override List<float> GetDefence()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_defence, this.list[8], array);
	}

	public override List<float> GetMagicAttack()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_magicattack, this.list[9], array);
	}

	public override List<float> GetMagicDefence()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_magicdefence, this.list[10], array);
	}

	public override List<float> GetHitRate()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_hitRate, this.list[11], array);
	}

	public override List<float> GetDodge()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_dodge, this.list[12], array);
	}

	public override List<float> GetBingo()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_bingo, this.list[13], array);
	}

	public override List<float> GetTenaticy()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_tenaticy, this.list[14], array);
	}

	public override List<float> GetSTR()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_str, this.list[15], array);
	}

	public override List<float> GetIntel()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_intel, this.list[16], array);
	}

	public override List<float> GetPhysique()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_physique, this.list[17], array);
	}

	public override List<float> GetSpirit()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToFloatList(this.m_spirit, this.list[18], array);
	}

	public override float GetMoveSpeed()
	{
		char[] array = new char[]

		{

			'~'

		};

		// Column 19 holds both speeds: "5~2" gives a move speed of 5 here and a walk speed of 2 in
		// GetWalkSpeed. The field is replaced by the helper's return value.
		this.moveSpeed = base.TransStrToFloatList(this.moveSpeed, this.list[19], array);

		// An empty list logs a warning with the row key and yields 0, instead of indexing past the
		// end.
		if (this.moveSpeed.Count <= 0)

		{

			MyLog.LogWarning("GetMoveSpeed error:" + this.m_uiKey);

			return 0f;

		}
		return this.moveSpeed[0];

	}

	public float GetWalkSpeed()
	{
		char[] array = new char[]

		{

			'~'

		};

		this.moveSpeed = base.TransStrToFloatList(this.moveSpeed, this.list[19], array);
		// Walk speed needs a second entry, so "5" alone logs a warning and yields 0.
		if (this.moveSpeed.Count <= 1)

		{

			MyLog.LogWarning("GetWalkSpeed error:" + this.m_uiKey);

			return 0f;

		}
		return this.moveSpeed[1];

	}

	public override bool IsCanKill()
	{
		return this.GetBoolean(ref this.m_bKill, this.list[20]);
	}

	public override bool IsHitDown()
	{
		return this.GetBoolean(ref this.m_hitDown, this.list[21]);
	}

	public override bool IsBeatFly()
	{
		return this.GetBoolean(ref this.m_beatFly, this.list[22]);
	}

	public override bool IsStun()
	{
		return this.GetBoolean(ref this.m_stun, this.list[23]);
	}

	public override bool IsSlow()
	{
		return this.GetBoolean(ref this.m_slow, this.list[24]);
	}

	/// <summary>
	/// Reads column 21 again, this time as a uint into m_HitDown, while IsHitDown reads the same
	/// column as a boolean. IsBeatFlyRG likewise shares column 22.
	/// </summary>
	public uint IsHitDownRG()
	{
		return this.GetUInt32(ref this.m_HitDown, this.list[21]);
	}

	public uint IsBeatFlyRG()
	{
		return this.GetUInt32(ref this.m_BeatFly, this.list[22]);
	}

	public uint IsHitBackRG()
	{
		// Column 25 is read only here, as a uint.
		return this.GetUInt32(ref this.m_HitBack, this.list[25]);
	}

	public uint GetBaseAI()
	{
		return this.GetUInt32(ref this.m_baseAI, this.list[26]);
	}

	public List<uint> GetAIex()
	{
		char[] array = new char[]

		{

			'$'

		};

		// The AI extras here and the skill list in column 28 use '$' rather than '~', as in
		// "101$102".
		return base.TransStrToUintList(this.m_AIex, this.list[27], array);
	}

	public List<uint> GetSkilllist()
	{
		char[] array = new char[]

		{

			'$'

		};

		return base.TransStrToUintList(this.m_skilllist, this.list[28], array);
	}

	public uint GetWeaponID()
	{
		return this.GetUInt32(ref this.m_uiWeaponID, this.list[29]);
	}

	public uint GetClothes()
	{
		return this.GetUInt32(ref this.m_clothes, this.list[30]);
	}

	public Color GetShaderColor()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToColor(ref this.m_color, this.list[31], array);
	}

	public Vector3 poltCameraPos
	{
		get
		{
			char[] array = new char[]

			{

				'~'

			};

			return base.TransToVector3(ref this.m_poltCameraPos, this.list[32], array);
		}
	}

	public uint GetModelLoaderKey()
	{
		return this.GetUInt32(ref this.m_moderLoaderKey, this.list[33]);
	}

	public override float GetMaxMoveSpeed()
	{
		// Fixed at 10 for every monster rather than read from the row.
		return 10f;
	}

	public override string GetIcon()
	{
		// This table gives monsters no icon or description, so both getters return an empty
		// string.
		return string.Empty;
	}

	public override string GetDescribe()
	{
		return string.Empty;
	}

	public eNpcUnitsType GetUnitsType()
	{
		// This getter and those below forward to the model row through ModelLoader, so that row
		// must exist. A missing row leaves ModelLoader null.
		return this.ModelLoader.GetUnitsType();
	}

	public override List<float> GetAniMoveSpeed()
	{
		return this.ModelLoader.GetAniMoveSpeed();
	}

	public bool GetMoveBehaviour()
	{
		return this.ModelLoader.GetMoveBehaviour();
	}

	public string GetPath()
	{
		return this.ModelLoader.GetPath();
	}

	public string GetTextureName()
	{
		return this.ModelLoader.GetTextureName();
	}

	public override uint GetBirthActID()
	{
		return this.ModelLoader.GetBirthActID();
	}

	public override uint GetDeadActID()
	{
		return this.ModelLoader.GetDeadActID();
	}

	public override uint GetBehitSoundID()
	{
		return this.ModelLoader.GetBehitSoundID();
	}

	public uint GetUnBirthActID()
	{
		return this.ModelLoader.GetUnBirthActID();
	}

	public bool IsBehitBlood()
	{
		return this.ModelLoader.IsBehitBlood();
	}

	public uint GetPartsPathID()
	{
		return this.ModelLoader.GetPartsPathID();
	}

	private CMonsterModelLoader ModelLoader
	{
		get
		{
			// A failed lookup logs an error naming both keys and stores null, so the search runs
			// again on the next access.
			if (this.m_pModelLoader == null)

			{

				CMonsterModelLoader staticInfo = SingletonObject<CStaticDownload<CMonsterModelLoader>>.GetInst().GetStaticInfo(this.GetModelLoaderKey());

				if (staticInfo == null)

				{

					MyLog.LogError(string.Concat(new object[]

					{

						" monsterID ",

						base.GetKey(),

						" can not find MonsterModel : ",

						this.GetModelLoaderKey()

					}));

				}
				this.m_pModelLoader = staticInfo;

			}

			return this.m_pModelLoader;

		}

	}
}
