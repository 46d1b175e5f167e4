/*
 * Reads one AI row from columns 2 to 10: guide radius, move and turn flags, a behaviour byte cast
 * to eMonsterNature, way-point, auto-skill and auto-beat-back flags, a default target tag and the
 * skill interval. Column 1 is not read here.
 */
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CBaseAILoader : CBaseLoader
{
	private float m_radius;

	private bool m_canMove;

	private byte m_behavior;

	private bool m_canTurn;

	private bool m_followWayPoint;

	private bool m_autoUseSkill;

	private bool m_autoBeatBack;

	private string m_defaultTargetTag;

	private float m_skillInterval;

	public float GetGuideRadius()
	{
		return GetSingle(ref m_radius, list[2]);
	}

	public bool IsCanMove()
	{
		return GetBoolean(ref m_canMove, list[3]);
	}

	public eMonsterNature GetBehavior()
	{
		// Cast without a check; a byte outside eMonsterNature's named values passes through as is.
		return (eMonsterNature)GetByte(ref m_behavior, list[4]);
	}

	public bool IscanTurn()
	{
		return GetBoolean(ref m_canTurn, list[5]);
	}

	public bool IsFollowWayPoint()
	{
		return GetBoolean(ref m_followWayPoint, list[6]);
	}

	public bool IsAutoUseSkill()
	{
		return GetBoolean(ref m_autoUseSkill, list[7]);
	}

	public bool IsAutoBeatBack()
	{
		return GetBoolean(ref m_autoBeatBack, list[8]);
	}

	public string DefaultTargetTag()
	{
		return GetString(ref m_defaultTargetTag, list[9]);
	}

	public float SkillInterval()
	{
		return GetSingle(ref m_skillInterval, list[10]);
	}
}
