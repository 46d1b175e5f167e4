/// <summary>
/// How a battle is won (map table, column 3).
/// </summary>
public enum eBattleWinCondition
{
    KillNpc,
    AppointMonsterNum,
    Wave,
    SurvivalTimeLimit,
    ProtectNpc,
    ArriveAppointArea,
    KillEnemyAvatar,
    MagicTower,
}
