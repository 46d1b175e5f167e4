/// <summary>
/// Where LoginScene's connection stands, from no login to the game entered; each has one
/// CBaseConnectState.
/// </summary>
public enum ConnectState
{
    noLogin,
    connectLoginServer,
    checkVersion,
    requestServerList,
    checkLogin,
    connectGameServer,
    chooseRole,
    enterGame,
    reconnect,
    relogin,
}
