using XLua;

/// <summary>
/// One step of LoginScene's connection. LoginScene hands the player's operation to the current
/// step; a step that waits on the network does nothing with it, and LoginScene keeps it
/// (CurrentOperate) for the step that acts on it once the server list is in.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public abstract class CBaseConnectState
{
    private readonly ConnectState m_state;

    protected CBaseConnectState(ConnectState state)
    {
        m_state = state;
    }

    public ConnectState GetState()
    {
        return m_state;
    }

    public virtual void DoExecute(PlayerOperate operate)
    {
    }

    /// <summary>
    /// Called on every step when the player is back at the login screen for a new login; a step
    /// that keeps something from the last login clears it here.
    /// </summary>
    public virtual void ResetExecute()
    {
    }
}
