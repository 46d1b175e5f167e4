/// <summary>
/// Gesture kinds: None = 0, Click = 1, Scroll = 2.
/// </summary>
public enum eGestureType
{
    None,
    Click,
    Scroll,
}
