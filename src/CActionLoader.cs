/*
 * Reads one action row from fixed columns list[2] to list[18]: names, hit type, speed and timing,
 * displacement, and lists of camera, sound and effect IDs. List columns are split on '~', except
 * the weapon-action column, which is split on '$'. GetRandomEffect and GetPlayEffects build on the
 * list getters. GetPlayEffects draws one random-effect ID and puts it ahead of every fixed effect
 * in a shared list.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CActionLoader : CBaseLoader
{
	private string m_actionName;

	private byte m_BehitType;

	private string m_beatdownName;

	private string m_beatflyName;

	/// <summary>
	/// Filled from column 6 as '~'-separated floats, e.g. "0.2~0.5" gives two hit delays.
	/// </summary>
	private List<float> m_hitDalay = new List<float>();

	private float m_speed;

	private List<uint> m_selfCameras = new List<uint>();

	private List<uint> m_sounds = new List<uint>();

	private List<uint> m_randomEffects = new List<uint>();

	private List<uint> m_fixedEffects = new List<uint>();

	private float m_ankylosisTime;

	private float m_horDelay;

	private float m_horDistance;

	private float m_horSpeed;

	private List<string> m_extraArgs = new List<string>();

	/// <summary>
	/// Filled from column 17, split on '$' unlike the other list columns.
	/// </summary>
	private List<string> m_weaponAction = new List<string>();

	private int releaseSwordFrame;

	/// <summary>
	/// Output buffer of GetPlayEffects; it is cleared and refilled on each call.
	/// </summary>
	private List<uint> m_playEffects = new List<uint>();

	public string GetActionName()
	{
		return GetString(ref m_actionName, list[2]);
	}

	public eActionType GetActionType()
	{
		// The raw byte from column 3 is cast to eActionType without a range check, so a byte with
		// no named member comes through as an unnamed enum value.
		return (eActionType)GetByte(ref m_BehitType, list[3]);
	}

	public string BeatDownName()
	{
		return GetString(ref m_beatdownName, list[4]);
	}

	public string BeatFlyName()
	{
		return GetString(ref m_beatflyName, list[5]);
	}

	public List<float> GetBehitPointDelay()
	{
		return TransStrToFloatList(m_hitDalay, list[6], '~');
	}

	public float GetSpeed()
	{
		return GetSingle(ref m_speed, list[7]);
	}

	public List<uint> GetSelfCameraIDs()
	{
		return TransStrToUintList(m_selfCameras, list[8], '~');
	}

	public List<uint> GetSounds()
	{
		return TransStrToUintList(m_sounds, list[9], '~');
	}

	public List<uint> GetRandomEffects()
	{
		return TransStrToUintList(m_randomEffects, list[10], '~');
	}

	public List<uint> GetFixedEffects()
	{
		return TransStrToUintList(m_fixedEffects, list[11], '~');
	}

	public float GetAnkylosisTime()
	{
		return GetSingle(ref m_ankylosisTime, list[12]);
	}

	public float GetHorDelayTime()
	{
		return GetSingle(ref m_horDelay, list[13]);
	}

	public float GetDisplacement()
	{
		return GetSingle(ref m_horDistance, list[14]);
	}

	public float GetHorSpeed()
	{
		return GetSingle(ref m_horSpeed, list[15]);
	}

	public List<string> GetExtraArgs()
	{
		return TransStrToStringList(m_extraArgs, list[16], '~');
	}

	public List<string> GetWeaponAction()
	{
		return TransStrToStringList(m_weaponAction, list[17], '$');
	}

	public int getReleaseSwordFrame()
	{
		return GetInt32(ref releaseSwordFrame, list[18]);
	}

	/// <summary>
	/// Picks one entry of the random-effect column uniformly; Random.Range with int bounds excludes
	/// the upper bound. An empty column returns 0.
	/// </summary>
	public uint GetRandomEffect()
	{
		uint result = 0u;
		List<uint> randomEffects = GetRandomEffects();
		if (randomEffects.Count > 0)
		{
			// Example: a column of "11~12~13" gives Count 3, so the index is 0, 1 or 2.
			int index = Random.Range(0, randomEffects.Count);
			result = randomEffects[index];
		}
		return result;
	}

	public List<uint> GetPlayEffects()
	{
		// Clearing first keeps entries from the previous call out of the result.
		m_playEffects.Clear();
		uint randomEffect = GetRandomEffect();
		List<uint> fixedEffects = GetFixedEffects();
		// The random effect always sits at index 0, even when it is the 0 returned for an empty
		// random column, so fixed effects start at index 1. Example: random "5~6" and fixed "9"
		// give [5 or 6, 9].
		m_playEffects.Add(randomEffect);
		m_playEffects.AddRange(fixedEffects);
		// The same list instance is returned on every call, so a caller that keeps it sees it
		// overwritten by the next call.
		return m_playEffects;
	}
}
