/// <summary>
/// Live states: NONE = 0, Fade = 1, Grow = 2.
/// </summary>
public enum eLiveState
{
    NONE,
    Fade,
    Grow,
}
