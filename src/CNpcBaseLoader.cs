/*
 * Defines what every NPC table loader must provide: abstract getters for name, sort, combat stats,
 * movement, control flags, presentation IDs and description, plus protected backing fields that
 * subclasses fill and return. Stat getters return List<float> values, while move speed and max
 * move speed are single floats. It derives from CBaseLoader, so subclasses read their row through
 * the same column helpers the other loaders use. Only IsCanKill has a body here.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// Abstract, so callers work with concrete subclasses; no column indices are fixed at this level,
/// and each subclass maps its own.
/// </summary>
public abstract class CNpcBaseLoader : CBaseLoader
{
	protected string m_name;

	protected byte m_sort;

	protected List<float> m_hp = new List<float>();

	protected List<float> m_attack = new List<float>();

	protected List<float> m_defence = new List<float>();

	protected List<float> m_magicattack = new List<float>();

	protected List<float> m_magicdefence = new List<float>();

	protected List<float> m_hitRate = new List<float>();

	protected List<float> m_dodge = new List<float>();

	protected List<float> m_bingo = new List<float>();

	protected List<float> m_tenaticy = new List<float>();

	protected List<float> m_str = new List<float>();

	protected List<float> m_intel = new List<float>();

	protected List<float> m_physique = new List<float>();

	protected List<float> m_spirit = new List<float>();

	protected List<float> m_aniMoveSpeed = new List<float>();

	protected float m_moveSpeed;

	protected float m_maxMoveSpeed;

	protected bool m_hitDown;

	protected bool m_bKill;

	protected bool m_beatFly;

	protected bool m_stun;

	protected bool m_slow;

	protected string m_icon;

	protected uint m_birthActID;

	protected uint m_deadActID;

	protected uint m_BehitSoundID;

	protected string m_describe;

	public abstract string GetNpcName();

	public abstract eNpcSortType GetSort();

	public abstract List<float> GetHp();

	public abstract List<float> GetAttack();

	public abstract List<float> GetDefence();

	public abstract List<float> GetMagicAttack();

	public abstract List<float> GetMagicDefence();

	public abstract List<float> GetHitRate();

	public abstract List<float> GetDodge();

	public abstract List<float> GetBingo();

	public abstract List<float> GetTenaticy();

	public abstract List<float> GetSTR();

	public abstract List<float> GetIntel();

	public abstract List<float> GetPhysique();

	public abstract List<float> GetSpirit();

	public abstract List<float> GetAniMoveSpeed();

	public abstract float GetMoveSpeed();

	public abstract float GetMaxMoveSpeed();

	public abstract bool IsHitDown();

	public abstract bool IsBeatFly();

	public abstract bool IsStun();

	public abstract bool IsSlow();

	public abstract string GetIcon();

	public abstract uint GetBirthActID();

	public abstract uint GetDeadActID();

	public abstract uint GetBehitSoundID();

	public abstract string GetDescribe();

	/// <summary>
	/// Returns true unless a subclass overrides it; it does not read m_bKill, so setting that field
	/// alone changes nothing here.
	/// </summary>
	public virtual bool IsCanKill()
	{
		return true;
	}
}
