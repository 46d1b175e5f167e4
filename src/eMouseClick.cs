/// <summary>
/// Click kinds, single, double and hold, valued 0 to 2.
/// </summary>
public enum eMouseClick
{
    Onclick,
    OnDoubleClick,
    OnHoldClick,
}
