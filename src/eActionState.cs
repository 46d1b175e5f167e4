/// <summary>
/// What an actor is doing; stStateData names the animation of each.
/// </summary>
public enum eActionState
{
    Idle,
    Walk,
    Run,
    Attack,
    Skill,
    Behit,
    Roll,
    Resurrect,
    BeginSoul,
    SoulSummon,
    EndSoul,
    IdelInHome,
    UnionMoving,
    Writing,
}
