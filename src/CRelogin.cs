using XLua;

/// <summary>
/// Sent back to the login screen. LoginScene.ConnectLoginServer does not connect in this step, so
/// the start button begins the new login from the first step.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CRelogin : CBaseConnectState
{
    public CRelogin() : base(ConnectState.relogin)
    {
    }

    public override void DoExecute(PlayerOperate operate)
    {
        if (operate == PlayerOperate.clickScreen)
        {
            LoginScene login = SingletonObject<LoginScene>.GetInst();
            login.EnterState(ConnectState.noLogin);
            login.ConnectLoginServer();
        }
    }
}
