/// <summary>
/// Boss entry: ids, finder name, remaining HP, vigor, level text and a Timer.
/// </summary>
public struct stBossInfo
{
    public uint uiBossGuid;
    public string szFindPlayerName;
    public uint uiBossIndex;
    public int uiBossRemainHp;
    public ushort uiVigor;
    public string stLevel;
    public Timer time;
};
