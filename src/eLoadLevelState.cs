/// <summary>
/// Level load progress, from None = 0 through Completed = 3.
/// </summary>
public enum eLoadLevelState
{
    None,
    Start,
    Loading,
    Completed,
}
