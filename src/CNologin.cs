using XLua;

/// <summary>
/// Nothing connected yet: the start button opens the connection to the login server, and the
/// login follows once the server list is in.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CNologin : CBaseConnectState
{
    public CNologin() : base(ConnectState.noLogin)
    {
    }

    public override void DoExecute(PlayerOperate operate)
    {
        if (operate == PlayerOperate.clickScreen)
        {
            SingletonObject<LoginScene>.GetInst().ConnectLoginServer();
        }
    }
}
