/*
 * Exposes one guide row as typed properties, each reading a fixed column (0 to 14) of the base
 * class's list. Each passes its backing field by reference to a base parse helper. Columns 9 and
 * 11 are split on '~' into a uint list and a Vector3. The XLua attributes let Lua read the class
 * and patch its methods.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CGuidLoader : CBaseLoader
{
	private uint m_id;

	//引导类型
	private int m_guidKind;

	private int m_guidOperationType;

	private int m_guidTarget;

	private string m_guidTargetArgs;

	private float m_guidLockTime;

	private byte m_guidNeedCameraEffect;

	private uint m_guidEffectID;

	private uint m_guidePixiemodelres;

	//全屏开启效果
	private List<uint> m_openFunEffect = new List<uint>();

	private string m_tiptext;

	private Vector3 m_guidTipTextPos;

	//完成任务节点
	private int m_guidFinishNode;

	private uint m_guidNextId;

	//场景id
	private uint m_guidMapID;

	public uint guidId
	{
		get
		{
			return this.GetUInt32(ref this.m_id, this.list[0]);
		}
	}

	public int guidKind
	{
		get
		{
			return this.GetInt32(ref this.m_guidKind, this.list[1]);
		}
	}

	public int guidOperationType
	{
		get
		{
			return this.GetInt32(ref this.m_guidOperationType, this.list[2]);
		}
	}

	public int guidTarget
	{
		get
		{
			return this.GetInt32(ref this.m_guidTarget, this.list[3]);
		}
	}

	public string guidTargetArgs
	{
		get
		{
			return this.GetString(ref this.m_guidTargetArgs, this.list[4]);
		}
	}

	public float guidLockTime
	{
		get
		{
			return this.GetSingle(ref this.m_guidLockTime, this.list[5]);
		}
	}

	public byte guidNeedCameraEffect
	{
		get
		{
			return this.GetByte(ref this.m_guidNeedCameraEffect, this.list[6]);
		}
	}

	public uint guidEffectID
	{
		get
		{
			return this.GetUInt32(ref this.m_guidEffectID, this.list[7]);
		}
	}

	public uint guidePixiemodelres
	{
		get
		{
			return this.GetUInt32(ref this.m_guidePixiemodelres, this.list[8]);
		}
	}

	public List<uint> openFunEffect
	{
		get
		{
			// Text such as "3~7" in column 9 goes to the base helper together with m_openFunEffect
			// and '~' as separator, and the helper's result is returned.
			char[] array = new char[]

			{

				'~'

			};

			return base.TransStrToUintList(this.m_openFunEffect, this.list[9], array);
		}
	}

	public string guidTipText
	{
		get
		{
			return this.GetString(ref this.m_tiptext, this.list[10]);
		}
	}

	public Vector3 guidTipTextPos
	{
		get
		{
			// Column 11 holds three numbers joined by '~', such as "1~2~0", which the base helper
			// turns into m_guidTipTextPos.
			char[] array = new char[]

			{

				'~'

			};

			return base.TransToVector3(ref this.m_guidTipTextPos, this.list[11], array);
		}
	}

	public int guidFinishNode
	{
		get
		{
			return this.GetInt32(ref this.m_guidFinishNode, this.list[12]);
		}
	}

	public uint guidNextId
	{
		get
		{
			return this.GetUInt32(ref this.m_guidNextId, this.list[13]);
		}
	}

	public uint guidMapID
	{
		get
		{
			return this.GetUInt32(ref this.m_guidMapID, this.list[14]);
		}
	}
}
