using XLua;

/// <summary>
/// In the game; a dropped connection is taken up again through CReconnect.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CEnterGame : CBaseConnectState
{
    public CEnterGame() : base(ConnectState.enterGame)
    {
    }
}
