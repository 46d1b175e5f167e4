/// <summary>
/// Why an arena player card was built: as an opponent to fight or to view a ranked player.
/// </summary>
public enum eArenaSelectType
{
    BattleEnemy,
    ViewInfo,
}
