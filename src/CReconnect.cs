using XLua;

/// <summary>
/// Connecting to the game server again after the connection dropped in the game.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CReconnect : CBaseConnectState
{
    public CReconnect() : base(ConnectState.reconnect)
    {
    }
}
