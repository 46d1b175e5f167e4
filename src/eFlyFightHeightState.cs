/// <summary>
/// 战斗飞行状态
/// </summary>
public enum eFlyFightHeightState
{
    Drop,
    Climb,
    Stably,
    Fall,
}
