/*
 * Reads one audio row from columns 1 to 5 in order: start delay, loop flag, repeat interval, an
 * integer random value and the clip path, each through a base-class parser.
 */
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CAudioLoader : CBaseLoader
{
	private float m_delayTime;

	private bool m_loop;

	private float m_interval;

	private int m_random;

	private string m_path;

	public float GetDelayTime()
	{
		return GetSingle(ref m_delayTime, list[1]);
	}

	public bool IsLoop()
	{
		return GetBoolean(ref m_loop, list[2]);
	}

	public float GetInterval()
	{
		return GetSingle(ref m_interval, list[3]);
	}

	public int GetRandom()
	{
		return GetInt32(ref m_random, list[4]);
	}

	public string GetPath()
	{
		return GetString(ref m_path, list[5]);
	}
}
