/*
 * Reads one aura row: name, range, duration and tick interval, two enum-typed effect fields, an
 * attribute ID and two particle IDs, from column 1 and columns 3 to 10.
 */
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CAuraLoader : CBaseLoader
{
	private string m_auraName;

	private float m_auraRange;

	private float m_duration;

	private float m_interval;

	private eAffectType m_effectType;

	private eAffectEffect m_affectEffect;

	private uint m_attributeID;

	private uint m_sponsorParticleID;

	private uint m_effecterParticleID;

	public string GetAuraName()
	{
		return GetString(ref m_auraName, list[1]);
	}

	public float GetAuraRange()
	{
		return GetSingle(ref m_auraRange, list[3]);
	}

	public float GetDuration()
	{
		return GetSingle(ref m_duration, list[4]);
	}

	public float GetInterval()
	{
		return GetSingle(ref m_interval, list[5]);
	}

	public eAffectType GetAffectType()
	{
		byte result = 0;
		// A fresh local set to 0 is passed instead of the field, so the column is parsed on every
		// call and m_effectType only keeps the last result. The byte is cast to the enum without a
		// check.
		m_effectType = (eAffectType)GetByte(ref result, list[6]);
		return m_effectType;
	}

	public eAffectEffect GetAffectEffect()
	{
		byte result = 0;
		// Same pattern as GetAffectType, reading column 7.
		m_affectEffect = (eAffectEffect)GetByte(ref result, list[7]);
		return m_affectEffect;
	}

	public uint GetAttributeID()
	{
		return GetUInt32(ref m_attributeID, list[8]);
	}

	public uint GetSponsorParticleID()
	{
		return GetUInt32(ref m_sponsorParticleID, list[9]);
	}

	public uint GetEffecterParticleID()
	{
		return GetUInt32(ref m_effecterParticleID, list[10]);
	}
}
