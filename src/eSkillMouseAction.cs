/// <summary>
/// Skill input allowances, from None = 0 through CanBlink = 4.
/// </summary>
public enum eSkillMouseAction
{
    None,
    CanTurn,
    CanMove,
    MoveAndTurn,
    CanBlink,
}
