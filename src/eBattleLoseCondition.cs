/// <summary>
/// How a battle is lost (map table, column 5, '$'-separated bytes, arguments in column 6). A cell
/// of "0" reads as 0, which names no condition, so the conditions start at 1.
/// </summary>
public enum eBattleLoseCondition
{
    TimeLimit = 1,
    BehitLimit = 2,
    AvatarDead = 3,
    NpcDead = 4,
}
