using XLua;

/// <summary>
/// Loads a battle: the battle scene of the map, then the fighters of the battle type (the player
/// with pet, soul and mercenary; the opponent in an arena, plunder or moor fight; the union
/// helper or the chosen friend; the escorted carriage), and enters eGameState.Battle once their
/// models are in. BattleType is set by the caller before EnterScene.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CBattleSceneLoading : SingletonObject<CBattleSceneLoading>
{
    private eBattleType m_battleType = eBattleType.None;
    private eBattleSceneLoadingState m_state = eBattleSceneLoadingState.None;

    public eBattleType BattleType
    {
        get { return m_battleType; }
        set { m_battleType = value; }
    }

    /// <summary>
    /// The scene id of the battle being fought.
    /// </summary>
    public uint mapSceneID { get; private set; }

    public void EnterScene(uint sceneID, bool bShowLoading = true)
    {
        mapSceneID = sceneID;
        m_state = eBattleSceneLoadingState.None;
        CLoadingManager manager = SingletonObject<CLoadingManager>.GetInst();
        manager.StartLoading(bShowLoading);
        manager.AddStep(0.3f, LoadScene);
        manager.AddStep(0.7f, CreateNpc);
        manager.AddStep(1f, EnterBattle);
    }

    /// <summary>
    /// The next tower floor goes on in the scene already loaded.
    /// </summary>
    public void SetNextSceneLoader(CSceneLoader sceneLoader)
    {
        if (sceneLoader != null)
        {
            mapSceneID = sceneLoader.GetKey();
        }
    }

    public eBattleSceneLoadingState UpdateExplorer()
    {
        return m_state;
    }

    private void LoadScene(params object[] args)
    {
        m_state = eBattleSceneLoadingState.LoadScene;
        BattleScene scene = SingletonObject<BattleScene>.GetInst();
        scene.BattleType = m_battleType;
        scene.Init(mapSceneID);
    }

    private void CreateNpc(params object[] args)
    {
        m_state = eBattleSceneLoadingState.CreateNpc;
        BattleScene scene = SingletonObject<BattleScene>.GetInst();
        // each Create does nothing when its fighter has no data or the map no born point
        scene.CreateAvatar();
        scene.CreatePet();
        scene.CreateSoul();
        scene.CreateAIYongbing();
        switch (m_battleType)
        {
            case eBattleType.Arena:
            case eBattleType.Plunder:
                scene.CreateEnemyAvatar();
                scene.CreateEnemyYongbing();
                scene.CreateEnemyPet();
                break;
            case eBattleType.Wasteland:
                scene.CreateEnemyAvatar();
                scene.CreateEnemyPet();
                break;
            case eBattleType.Escort:
            case eBattleType.UnionTower:
                scene.CreateHelpFriend();
                scene.CreateFriendPet();
                scene.CreateFriendSoul();
                break;
            case eBattleType.PVE:
                scene.CreateAIFriend();
                break;
        }
        scene.CreateCarriage();
    }

    private void EnterBattle(params object[] args)
    {
        m_state = eBattleSceneLoadingState.EnterBattle;
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.Battle);
    }
}
