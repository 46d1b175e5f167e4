/// <summary>
/// Trigger states, from NotStarted = 0 through Closed = 7.
/// </summary>
public enum eTriggerState
{
    NotStarted,
    WaitForStart,
    Loop,
    DoEvent,
    WaitDoEvent,
    End,
    Pause,
    Closed,
}
