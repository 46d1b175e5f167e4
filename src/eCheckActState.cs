/// <summary>
/// Check progress: NONE = 0, StartCheck = 1, CheckOver = 2.
/// </summary>
public enum eCheckActState
{
    NONE,
    StartCheck,
    CheckOver,
}
