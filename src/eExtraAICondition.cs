/// <summary>
/// Extra AI conditions with explicit values 0 to 6, where None is 0.
/// </summary>
public enum eExtraAICondition
{
    None = 0,
    Hp = 1,
    FindEnemy = 2,
    Dead = 3,
    Born = 4,
    AppointSkillAttack = 5,
    TotalDamage = 6,
}
