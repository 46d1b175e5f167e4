public enum eTriggerCondition
{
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
