/// <summary>
/// Skill learn kinds Beidong, Zhudong and Juexing, valued 0 to 2.
/// </summary>
public enum eSkillLearnState
{
    Beidong,
    Zhudong,
    Juexing,
}
