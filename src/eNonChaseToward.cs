/// <summary>
/// 当Skill为非追踪类型时，判断面向
/// </summary>
public enum eNonChaseToward
{
    TowardTarget,
    TowardForward,
}
