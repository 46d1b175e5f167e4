/// <summary>
/// Difficulty of a PVE level. The number is the thousands digit of the level's scene id
/// (BattleScene: id % 10000 / 1000) and is sent as the battle type of C2GRequestOperBattle, where
/// the plain battles of other modes send 1.
/// </summary>
public enum BattlePVEType
{
    Normal_Battle = 1,
    Difficulty_Battle = 2,
    Hell_Battle = 3,
}
