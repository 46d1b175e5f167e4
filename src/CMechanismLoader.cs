/*
 * Exposes one mechanism row through getters over columns 0 to 12, each parsing its column through
 * a base helper. Two getters keep their own caching rule. GetType re-reads column 1 while the
 * stored type is 0, and GetScript rebuilds its uint list while it is null or empty. The args,
 * script IDs and camera offset are '~'-separated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CMechanismLoader : CBaseLoader
{
	private uint m_mechanismID;

	private eMechanism m_type;

	private string m_path;

	private List<string> m_args = new List<string>();

	private List<uint> m_scriptID;

	private int m_triggerCount;

	private float m_triggerSpaceTime;

	private string m_navMeshLayerName;

	private bool m_moveCamera;

	private Vector3 m_offSet;

	private float m_animationSpeed;

	private uint m_nextMechanismID;

	private float m_parkTime;

	public uint GetMechanismID()
	{
		return this.GetUInt32(ref this.m_mechanismID, this.list[0]);
	}

	public eMechanism GetType()
	{
		// 0 marks "not read yet", so a row whose column 1 holds 0 is parsed again on every call.
		// The value passes through a local int and is then cast to eMechanism.
		if (0 == this.m_type)

		{

			int num = 0;

			this.GetInt32(ref num, this.list[1]);

			this.m_type = (eMechanism)num;

			return this.m_type;

		}

		return this.m_type;

	}

	public string GetPath()
	{
		return this.GetString(ref this.m_path, this.list[2]);
	}

	public List<string> GetArgs()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransStrToStringList(this.m_args, this.list[3], array);

	}

	public List<uint> GetScript()
	{
		// An empty list counts as unread, so a blank column 4 is split again on each call. A
		// column such as "5~6" is split on '~' into the new list.
		if (this.m_scriptID == null || this.m_scriptID.Count <= 0)

		{

			this.m_scriptID = new List<uint>();

			char[] array = new char[]

			{

				'~'

			};

			base.TransStrToUintList(this.m_scriptID, this.list[4], array);

		}

		return this.m_scriptID;

	}

	public int GetTriggerCount()
	{
		return this.GetInt32(ref this.m_triggerCount, this.list[5]);
	}

	public float GetSpaceTime()
	{
		return this.GetSingle(ref this.m_triggerSpaceTime, this.list[6]);
	}

	public string GetNavMeshLayerName()
	{
		return this.GetString(ref this.m_navMeshLayerName, this.list[7]);
	}

	public bool GetMoveCamera()
	{
		return this.GetBoolean(ref this.m_moveCamera, this.list[8]);
	}

	public Vector3 GetCameraOffSet()
	{
		char[] array = new char[]

		{

			'~'

		};

		return base.TransToVector3(ref this.m_offSet, this.list[9], array);
	}

	public float GetAnimationSpeed()
	{
		return this.GetSingle(ref this.m_animationSpeed, this.list[10]);
	}

	public uint GetNextMechanismID()
	{
		return this.GetUInt32(ref this.m_nextMechanismID, this.list[11]);
	}

	public float GetParkTime()
	{
		return this.GetSingle(ref this.m_parkTime, this.list[12]);
	}
}
