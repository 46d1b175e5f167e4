/*
 * Reads one particle-effect row into typed getters. Sort and toward type become enum casts, timing
 * and angles become floats, offset, scale and fly data come from '~' separated strings, and the
 * explosion effect is a uint ID. Every getter goes through a CBaseLoader helper that receives the
 * backing field or list, so the parsing itself lives in the base class. Columns 0 and 1 are not
 * read here.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(XLua.GenFlag.No)]
public class CParticleLoader : CBaseLoader
{
	private Vector3 m_offset = default(Vector3);

	private Vector2 m_scale = default(Vector2);

	private string m_szName;

	private byte m_sort;

	private string m_path;

	private string m_bindPoint;

	private float m_delayTime;

	private float m_lastTime;

	private float m_originTime;

	private float m_yawOffset;

	private List<float> m_flyOrbit = new List<float>();

	private List<float> m_flySpeed = new List<float>();

	private List<float> m_flyArgs = new List<float>();

	private byte m_towardType;

	private float m_chaseRadius;

	private uint m_explosionParticle;

	private bool m_affectedByTimeScale;

	public string GetName()
	{
		return string.Empty;
	}

	public eParticleType GetParticleSort()
	{
		return (eParticleType)base.GetByte(ref this.m_sort, this.list[2]);
	}

	public string GetPath()
	{
		return base.GetString(ref this.m_path, this.list[3]);
	}

	public string GetBindPoint()
	{
		return base.GetString(ref this.m_bindPoint, this.list[4]);
	}

	public float GetDelayTime()
	{
		return base.GetSingle(ref this.m_delayTime, this.list[5]);
	}

	public float GetLastTime()
	{
		return base.GetSingle(ref this.m_lastTime, this.list[6]);
	}

	public float GetOriginTime()
	{
		return base.GetSingle(ref this.m_originTime, this.list[7]);
	}

	public float GetOffsetAngel()
	{
		return base.GetSingle(ref this.m_yawOffset, this.list[8]);
	}

	public Vector3 GetOffset()
	{
		// Column 9 holds vector components separated by '~' and is parsed into m_offset by ref;
		// GetScale does the same for a Vector2 from column 10.
		return base.TransToVector3(ref this.m_offset, this.list[9], new char[]
		{
			'~'
		});
	}

	public Vector2 GetScale()
	{
		return base.TransToVector2(ref this.m_scale, this.list[10], new char[]
		{
			'~'
		});
	}

	public List<float> GetFlyOrbitList()
	{
		// Columns 11 to 13 each parse a '~' separated float list into their own member list.
		return base.TransStrToFloatList(this.m_flyOrbit, this.list[11], new char[]
		{
			'~'
		});
	}

	public List<float> GetFlySpeed()
	{
		return base.TransStrToFloatList(this.m_flySpeed, this.list[12], new char[]
		{
			'~'
		});
	}

	public List<float> GetFlyArgs()
	{
		return base.TransStrToFloatList(this.m_flyArgs, this.list[13], new char[]
		{
			'~'
		});
	}

	public eNonChaseToward GetTowardType()
	{
		return (eNonChaseToward)base.GetByte(ref this.m_towardType, this.list[14]);
	}

	public float GetChaseRadius()
	{
		return base.GetSingle(ref this.m_chaseRadius, this.list[15]);
	}

	public uint GetExlposionID()
	{
		return base.GetUInt32(ref this.m_explosionParticle, this.list[16]);
	}

	public bool GetAffectedByTimeScale()
	{
		// Only the side effect is used: GetBoolean writes the parsed column 17 into the field, and
		// that field is then returned.
		base.GetBoolean(ref this.m_affectedByTimeScale, this.list[17]);
		return this.m_affectedByTimeScale;
	}
}
