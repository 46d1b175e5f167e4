/// <summary>
/// Grab stages, listed from None = 0 through Finish = 4.
/// </summary>
public enum eGrabState
{
    None,
    Check,
    Bind,
    Absorb,
    Finish,
}
