/// <summary>
/// Hook stages from None = 0 through Finish = 6, with empty and body variants for both hook and
/// pull.
/// </summary>
public enum eHookState
{
    None,
    Put,
    HookEmpty,
    HookBody,
    PullEmpty,
    PullBody,
    Finish,
}
