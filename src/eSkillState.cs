/// <summary>
/// Skill readiness: SkillFree = 0, which is the default, or SkillCD = 1.
/// </summary>
public enum eSkillState
{
    SkillFree,
    SkillCD
}
