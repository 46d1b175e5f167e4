/// <summary>
/// Skill kinds, from None = 0 through UnionGuardType = 9.
/// </summary>
public enum eSkillType
{
    None = 0,
    AttackType,
    SkillType,
    HookType,
    GrabType,
    CreateNpc,
    Charge,
    RandomMove,
    RollType,
    UnionGuardType,

}
