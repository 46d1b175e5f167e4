/// <summary>
/// Load states prefixed LOADSTATE_, from NONE = 0 through COMPLETE = 5.
/// </summary>
public enum eLoadState
{
    LOADSTATE_NONE,
    LOADSTATE_READY,
    LOADSTATE_ENCRYPT,
    LOADSTATE_DOING,
    LOADSTATE_INIT,
    LOADSTATE_COMPLETE
}
