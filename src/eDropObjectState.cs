/// <summary>
/// Drop object states, listed from None = 0 through Dead = 7.
/// </summary>
public enum eDropObjectState
{
    None,
    Created,
    Splash,
    Rise,
    Wait,
    CircleFly,
    LineFly,
    Dead,
}
