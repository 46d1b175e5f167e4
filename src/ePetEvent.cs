/// <summary>
/// Pet events, from None = 0 through BLINK_DONE = 6.
/// </summary>
public enum ePetEvent
{
    None,
    LEAVE_WANDER_CIRCLE,
    ENTER_WANDER_CIRCLE,
    USE_SKILL,
    USE_SKILL_DONE,
    LEAVE_EDGE,
    BLINK_DONE
}
