using Protocol;

/// <summary>
/// Battle notices the client sends without waiting for an answer, numbered as the ProCG codes.
/// </summary>
public enum EMSG_TYPE
{
    EMSG_C2G_CLEARTEACHCHAPTER = (int)ProCG.CLIENT_NOTIFY_GAME_CLEAR_TEACHCHAPTER,
}
