using XLua;

/// <summary>
/// Waiting for the login server's version check; a click waits for the server list.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CCheckVersion : CBaseConnectState
{
    public CCheckVersion() : base(ConnectState.checkVersion)
    {
    }
}
