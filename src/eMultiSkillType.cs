/// <summary>
/// Multi-skill kinds None, NormalAtk and SkillAtk, valued 0 to 2.
/// </summary>
public enum eMultiSkillType
{
    None,
    NormalAtk,
    SkillAtk,
}
