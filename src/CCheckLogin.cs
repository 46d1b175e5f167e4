using XLua;

/// <summary>
/// The server list is in: the start button logs in. With a user id from a sign-in service
/// (ClientMain.m_puid) the account login is used, otherwise the guest login with the name and
/// password kept from the last time.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CCheckLogin : CBaseConnectState
{
    public CCheckLogin() : base(ConnectState.checkLogin)
    {
    }

    public override void DoExecute(PlayerOperate operate)
    {
        if (operate != PlayerOperate.clickScreen)
        {
            return;
        }
        LoginScene login = SingletonObject<LoginScene>.GetInst();
        if (string.IsNullOrEmpty(SingletonBehaviour<ClientMain>.GetInst().m_puid))
        {
            login.GuestCheckLogin();
        }
        else
        {
            login.PlayerCheckLogin();
        }
    }
}
