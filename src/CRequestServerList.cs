using XLua;

/// <summary>
/// Waiting for the login server's list of game servers; a click is carried out once it is in.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CRequestServerList : CBaseConnectState
{
    public CRequestServerList() : base(ConnectState.requestServerList)
    {
    }
}
