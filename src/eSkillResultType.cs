/// <summary>
/// Result placement kinds are valued 1 and 2, so zero matches no member.
/// </summary>
public enum eSkillResultType
{
    GotoBehitterPos = 1,
    RandomPos = 2,
}
