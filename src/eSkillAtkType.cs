/// <summary>
/// Attack reach kinds are valued 1 to 3, so zero matches no member.
/// </summary>
public enum eSkillAtkType
{
    GroundAtk = 1,
    GroundAirAtk = 2,
    AirAtk = 3
}
