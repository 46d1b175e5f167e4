/// <summary>
/// Extra AI event kinds numbered explicitly 1 to 11; no member is 0.
/// </summary>
public enum eExtraAIEvent
{
    UseSkill = 1,
    Escape = 2,
    Talk = 3,
    Shapeshift = 4,
    Trigger = 5,
    AddBuff = 6,
    BossRamble = 7,
    BossSneer = 8,
    BossWeakness = 9,
    Scared = 10,
    DelBuff = 11,
}
