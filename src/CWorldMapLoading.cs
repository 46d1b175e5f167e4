using XLua;

/// <summary>
/// Loads the chapter map of the PVE levels (WorldMapScene) and enters eGameState.WorldMap.
/// isEnterLoad: from a battle the loading screen shows; from the world map the change is direct.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CWorldMapLoading : SingletonObject<CWorldMapLoading>
{
    private uint m_sceneID;

    public void EnterScene(uint sceneID, bool isEnterLoad = false)
    {
        m_sceneID = sceneID;
        CLoadingManager manager = SingletonObject<CLoadingManager>.GetInst();
        manager.StartLoading(isEnterLoad);
        manager.AddStep(0.6f, LoadScene);
        manager.AddStep(1f, EnterState);
    }

    private void LoadScene(params object[] args)
    {
        SingletonObject<WorldMapScene>.GetInst().Init(m_sceneID);
    }

    private void EnterState(params object[] args)
    {
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.WorldMap);
    }
}
