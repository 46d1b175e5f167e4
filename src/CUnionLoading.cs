/*
 * Queues two steps on CLoadingManager: at 0.6 it initializes UnionScene with the ID stored by
 * EnterScene, and at 1 it switches the game state to Union.
 */
using XLua;

/// <summary>
/// Loads the union hall (UnionScene) and enters eGameState.Union.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CUnionLoading : SingletonObject<CUnionLoading>
{
    private uint m_sceneID;

    public void EnterScene(uint sceneID, bool bShowLoading = true)
    {
        m_sceneID = sceneID;
        CLoadingManager manager = SingletonObject<CLoadingManager>.GetInst();
        manager.StartLoading(bShowLoading);
        manager.AddStep(0.6f, LoadScene);
        manager.AddStep(1f, EnterState);
    }

    private void LoadScene(params object[] args)
    {
        SingletonObject<UnionScene>.GetInst().Init(m_sceneID);
    }

    private void EnterState(params object[] args)
    {
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.Union);
    }
}
