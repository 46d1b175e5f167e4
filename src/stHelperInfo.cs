/// <summary>
/// Helper candidate: player id, job, name, level, fight points and a friend flag.
/// </summary>
public struct stHelperInfo
{
    public ulong             uiplayerid;
    public uint              uijobid;
    public string           szPlayerName;
    public ushort            uiLevel;
    public uint              uiFightPoints;
    public bool              isfriend;
};
