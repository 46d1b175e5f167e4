/// <summary>
/// Battle info record of three ulong fields: key, value and count.
/// </summary>
public struct sBattleInfo
{
    public ulong uiKey;
    public ulong uiValue;
    public ulong uiCount;
}
