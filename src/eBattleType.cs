/// <summary>
/// The kind of battle a scene is played as; chosen by the battle loader from the battle id (or set
/// directly for arena, plunder, wasteland and world boss fights).
/// </summary>
public enum eBattleType
{
    None,
    PVE,
    Arena,
    ClimbTower,
    Escort,
    Activity,
    UnionTower,
    Plunder,
    Wasteland,
    GlobalBoss,
}
