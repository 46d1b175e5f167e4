/// <summary>
/// Guide states None, Enter, Wait and Level, valued 0 to 3.
/// </summary>
public enum eGuidState
{
    None,
    Enter,
    Wait,
    Level,
}
