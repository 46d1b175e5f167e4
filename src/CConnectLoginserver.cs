using XLua;

/// <summary>
/// Connecting to the login server; a click waits for the server list.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CConnectLoginserver : CBaseConnectState
{
    public CConnectLoginserver() : base(ConnectState.connectLoginServer)
    {
    }
}
