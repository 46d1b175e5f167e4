using XLua;

/// <summary>
/// Logged in; connecting to the chosen game server and asking for the account's roles.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CConnectGameserver : CBaseConnectState
{
    public CConnectGameserver() : base(ConnectState.connectGameServer)
    {
    }
}
