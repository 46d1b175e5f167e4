/*
 * Maps one home NPC row onto properties. ID, name, size, UI name, resource path and description
 * come from columns 0, 1, 3, 4, 7 and 9. Position, direction and camera position are '~'-separated
 * Vector3 values from columns 5, 6 and 8. Column 2 is not read here.
 */
using System.Text;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CHomeNPCLoader : CBaseLoader
{
	private uint m_id;

	private string m_name;

	private Vector3 m_position = default(Vector3);

	private Vector3 m_direction = default(Vector3);

	//大小
	private float m_size;

	private string m_uiName;

	//资源路径
	private string m_respath;

	private Vector3 m_npcCameraPos;

	private string m_desc;

	public uint ID
	{
		get
		{
			return this.GetUInt32(ref this.m_id, this.list[0]);
		}
	}

	public string name
	{
		get
		{
			return this.GetString(ref this.m_name, this.list[1]);
		}
	}

	public float size
	{
		get
		{
			return this.GetSingle(ref this.m_size, this.list[3]);
		}
	}

	public string uiName
	{
		get
		{
			return this.GetString(ref this.m_uiName, this.list[4]);
		}
	}

	public Vector3 position
	{
		get
		{
			// Position, direction and camera position share this form: three numbers joined by
			// '~', parsed by the base helper into the ref field.
			char[] array = new char[]

			{

				'~'

			};

			return base.TransToVector3(ref this.m_position, this.list[5], array);
		}
	}

	public Vector3 direction
	{
		get
		{
			char[] array = new char[]

			{

				'~'

			};

			return base.TransToVector3(ref this.m_direction, this.list[6], array);
		}
	}

	public string resPath
	{
		get
		{
			return this.GetString(ref this.m_respath, this.list[7]);
		}
	}

	public Vector3 npcCameraPos
	{
		get
		{
			char[] array = new char[]

			{

				'~'

			};

			return base.TransToVector3(ref this.m_npcCameraPos, this.list[8], array);
		}
	}

	public string desc
	{
		get
		{
			return this.GetString(ref this.m_desc, this.list[9]);
		}
	}
}
