/// <summary>
/// One-key learn progress, from None = 0 through Complete = 4.
/// </summary>
public enum eSkillOneKeyLearnState
{
    None,
    Wait,
    Moving,
    MovingFinish,
    Complete,
}
