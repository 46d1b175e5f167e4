/// <summary>
/// State change kinds None, EnterState and LeaveState, valued 0 to 2.
/// </summary>
public enum eStateType
{
    None,
    EnterState,
    LeaveState,
}
