/// <summary>
/// Chase stages None, CheckState and ChaseState, valued 0 to 2.
/// </summary>
public enum eChaseState
{
    None,
    CheckState,
    ChaseState,
}
