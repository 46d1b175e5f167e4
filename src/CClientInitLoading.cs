using XLua;

/// <summary>
/// The start-up loading: ResourceManager.StartDownLoad queues the static tables and the panels
/// between StartLoading and EndLoading, and StartLoading queues the templates of the panels'
/// dynamic items. Once they are all in, the game goes on to the login screen (eGameState.Login).
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CClientInitLoading : SingletonObject<CClientInitLoading>
{
    public void StartLoading()
    {
        // the health notice stays up meanwhile
        SingletonObject<CLoadingManager>.GetInst().StartLoading(false);
        SingletonObject<ElementDynamicManager>.GetInst().Init();
    }

    public void EndLoading()
    {
        SingletonObject<CLoadingManager>.GetInst().AddStep(1f, EnterLogin);
    }

    private void EnterLogin(params object[] args)
    {
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.Login);
    }
}
