/// <summary>
/// How far CBattleSceneLoading has got with the battle: BattleScene runs the fight only at
/// EnterBattle.
/// </summary>
public enum eBattleSceneLoadingState
{
    None,
    LoadScene,
    CreateNpc,
    EnterBattle,
}
