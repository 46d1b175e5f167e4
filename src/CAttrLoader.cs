/*
 * Reads one attribute row: a target byte and a type byte from columns 1 and 2, then seventeen stat
 * columns, 3 through 19, each a '~'-separated integer list. Each list getter hands its own field
 * to the parser, so no two stats share a list.
 */
using System.Collections.Generic;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CAttrLoader : CBaseLoader
{
	private byte m_target;

	private byte m_type;

	private List<int> m_hp = new List<int>();

	private List<int> m_maxHp = new List<int>();

	private List<int> m_dander = new List<int>();

	private List<int> m_attack = new List<int>();

	private List<int> m_defence = new List<int>();

	private List<int> m_hitRate = new List<int>();

	private List<int> m_hitRatePercent = new List<int>();

	private List<int> m_dodge = new List<int>();

	private List<int> m_dodgePercent = new List<int>();

	private List<int> m_bingo = new List<int>();

	private List<int> m_bingoPercent = new List<int>();

	private List<int> m_darkResis = new List<int>();

	private List<int> m_lightingResis = new List<int>();

	private List<int> m_fireResis = new List<int>();

	private List<int> m_coldResis = new List<int>();

	private List<int> m_sunResis = new List<int>();

	private List<int> m_damage = new List<int>();

	public byte GetTarget()
	{
		return GetByte(ref m_target, list[1]);
	}

	/// <summary>
	/// With the same name and no parameters, this hides object.GetType(). On a CAttrLoader-typed
	/// reference the call returns the byte in column 2, and getting the runtime type needs a cast
	/// to object first.
	/// </summary>
	public byte GetType()
	{
		return GetByte(ref m_type, list[2]);
	}

	public List<int> GetHPList()
	{
		return TransStrToIntList(m_hp, list[3], '~');
	}

	public List<int> GetMaxHpList()
	{
		return TransStrToIntList(m_maxHp, list[4], '~');
	}

	public List<int> GetDanderList()
	{
		return TransStrToIntList(m_dander, list[5], '~');
	}

	public List<int> GetAttackList()
	{
		return TransStrToIntList(m_attack, list[6], '~');
	}

	public List<int> GetDefenceList()
	{
		return TransStrToIntList(m_defence, list[7], '~');
	}

	/// <summary>
	/// Hit rate has a flat list in column 8 and a percent list in column 9. Dodge (columns 10 and
	/// 11) and bingo (columns 12 and 13) follow the same flat-then-percent pairing.
	/// </summary>
	public List<int> GetHitRateList()
	{
		return TransStrToIntList(m_hitRate, list[8], '~');
	}

	public List<int> GetHitRatePercentList()
	{
		return TransStrToIntList(m_hitRatePercent, list[9], '~');
	}

	public List<int> GetDodgeList()
	{
		return TransStrToIntList(m_dodge, list[10], '~');
	}

	public List<int> GetDodgePercentList()
	{
		return TransStrToIntList(m_dodgePercent, list[11], '~');
	}

	public List<int> GetBingoList()
	{
		return TransStrToIntList(m_bingo, list[12], '~');
	}

	public List<int> GetBingoPercentList()
	{
		return TransStrToIntList(m_bingoPercent, list[13], '~');
	}

	public List<int> GetDarkResisList()
	{
		// Columns 14 to 18 hold the five resistance lists in this order: dark, lighting, fire,
		// cold, sun.
		return TransStrToIntList(m_darkResis, list[14], '~');
	}

	public List<int> GetLightingResisList()
	{
		return TransStrToIntList(m_lightingResis, list[15], '~');
	}

	public List<int> GetFireResisList()
	{
		return TransStrToIntList(m_fireResis, list[16], '~');
	}

	public List<int> GetColdResisList()
	{
		return TransStrToIntList(m_coldResis, list[17], '~');
	}

	public List<int> GetSunResisList()
	{
		return TransStrToIntList(m_sunResis, list[18], '~');
	}

	public List<int> GetDamageList()
	{
		return TransStrToIntList(m_damage, list[19], '~');
	}
}
