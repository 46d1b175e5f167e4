using XLua;

/// <summary>
/// Loads the role-select stage (LoginScene) and enters eGameState.ChooseRole, which opens the
/// role-select window. That window is loaded first: the stage fits its camera to the window's
/// camera when it arrives.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CLoginSceneLoading : SingletonObject<CLoginSceneLoading>
{
    private uint m_sceneID;

    public void EnterScene(uint sceneID, bool bShowLoading = true)
    {
        m_sceneID = sceneID;
        CLoadingManager manager = SingletonObject<CLoadingManager>.GetInst();
        manager.StartLoading(bShowLoading);
        manager.AddStep(0.2f, LoadWindow);
        manager.AddStep(0.6f, LoadScene);
        manager.AddStep(1f, EnterChooseRole);
    }

    private void LoadWindow(params object[] args)
    {
        SelectRoleMediator mediator = SingletonObject<SelectRoleMediator>.GetInst();
        if (mediator.State == BaseMediator.eBaseMediatorState.NotLoad)
        {
            mediator.LoadPanel();
        }
    }

    private void LoadScene(params object[] args)
    {
        SingletonObject<LoginScene>.GetInst().Init(m_sceneID);
    }

    private void EnterChooseRole(params object[] args)
    {
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.ChooseRole);
    }
}
