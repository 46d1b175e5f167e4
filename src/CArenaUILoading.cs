/*
 * Queues the arena lobby loading on the loading manager: first the lobby scene is initialised with
 * the stored scene id, then the game switches to the arena lobby state.
 */
using XLua;

/// <summary>
/// Loads the arena lobby (ArenaUIScene) and enters eGameState.ArenaUI.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CArenaUILoading : SingletonObject<CArenaUILoading>
{
    private uint m_sceneID;

    public void EnterScene(uint sceneID, bool bShowLoading = true)
    {
        // The id is kept in a field because the queued steps receive no scene id of their own.
        m_sceneID = sceneID;
        CLoadingManager manager = SingletonObject<CLoadingManager>.GetInst();
        manager.StartLoading(bShowLoading);
        manager.AddStep(0.6f, LoadScene);
        manager.AddStep(1f, EnterState);
    }

    private void LoadScene(params object[] args)
    {
        SingletonObject<ArenaUIScene>.GetInst().Init(m_sceneID);
    }

    private void EnterState(params object[] args)
    {
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.ArenaUI);
    }
}
