/// <summary>
/// Conditions count from 1 to 8, then NoActive jumps to 10, so no member is 9.
/// </summary>
public enum eTriggerCondition
{
    None = 0,
    EnterRegion = 1,
    ExitRegion,
    CountDown,
    LeftMonster,
    AvatarDead,
    NpcDead,
    AllTriggerClosed,
    AppointClosed,
    NoActive = 10,
}
