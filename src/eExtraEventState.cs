/// <summary>
/// Extra event progress: not triggered = 0, waiting = 1, triggered = 2.
/// </summary>
public enum eExtraEventState
{
    NotTriggered = 0,
    WaitForTriggered = 1,
    Triggered = 2,
}
