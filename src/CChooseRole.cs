using XLua;

/// <summary>
/// On the role-select stage; entering the game goes through LoginScene.JoinGame.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CChooseRole : CBaseConnectState
{
    public CChooseRole() : base(ConnectState.chooseRole)
    {
    }
}
