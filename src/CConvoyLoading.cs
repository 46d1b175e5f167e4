/*
 * Queues two steps on CLoadingManager: at 0.6 it initializes ConvoyScene with the stored ID, and
 * at 1 it switches the game state and asks ConvoyManager for the supplies convoys. The ID is kept
 * in a field because the step callbacks only receive args.
 */
using XLua;

/// <summary>
/// Loads the convoy sea (ConvoyScene), enters eGameState.Convoy and asks for the ships that sail.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CConvoyLoading : SingletonObject<CConvoyLoading>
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
        SingletonObject<ConvoyScene>.GetInst().Init(m_sceneID);
    }

    private void EnterState(params object[] args)
    {
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.Convoy);
        SingletonObject<ConvoyManager>.GetInst().getConvoyInfo(Protocol.EnumConvoyType.EnumConvoyType_supplies);
    }
}
