/// <summary>
/// The only member is MonsterNum = 1, so zero matches no member.
/// </summary>
public enum eTriggerintervalCondition
{
    MonsterNum = 1,
}
