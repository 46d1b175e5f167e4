/// <summary>
/// Learn options None, CanNot, Learn and LevelUp, valued 0 to 3.
/// </summary>
public enum eSkillLearnType
{
    None,
    CanNot,
    Learn,
    LevelUp,
}
