/// <summary>
/// Hit styles: NONE = 0, HIT_SMALL = 1, HIT_STRONG = 2.
/// </summary>
public enum eHitStyle
{
    NONE,
    HIT_SMALL,
    HIT_STRONG
}
