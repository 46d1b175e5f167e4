/// <summary>
/// PVE level ranks are valued 1 to 4, so zero matches no member.
/// </summary>
public enum ePveLevelType
{
    Normal = 1,
    Eliter = 2,
    Boss = 3,
    WorldBoss = 4,
}
