/// <summary>
/// Soul stages None, WaitSoul, SoulDelay and Soul, valued 0 to 3.
/// </summary>
public enum eSoulState
{
    None,
    WaitSoul,
    SoulDelay,
    Soul,
}
