using XLua;

/// <summary>
/// Loads the home town (HomeScene) and then asks the server to enter it (CPlayer.RequestEnterHome,
/// which needs the scene's born point). The game stays in its loading state until the server's
/// answer, where CPlayer.EnterHomeResult moves it on to eGameState.Home.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CHomeLoading : SingletonObject<CHomeLoading>
{
    private uint m_sceneID;

    public void EnterScene(uint sceneID, bool bShowLoading = true)
    {
        m_sceneID = sceneID;
        CLoadingManager manager = SingletonObject<CLoadingManager>.GetInst();
        manager.StartLoading(bShowLoading);
        manager.AddStep(0.6f, LoadScene);
        manager.AddStep(1f, RequestEnterHome);
    }

    private void LoadScene(params object[] args)
    {
        SingletonObject<HomeScene>.GetInst().Init(m_sceneID);
    }

    private void RequestEnterHome(params object[] args)
    {
        SingletonObject<CPlayer>.GetInst().RequestEnterHome();
    }
}
