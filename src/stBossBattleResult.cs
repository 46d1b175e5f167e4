/// <summary>
/// Boss fight result: signed damage, with unsigned experience and gold.
/// </summary>
public struct stBossBattleResult
{
    public int uidamage;
    public uint uiexp;
    public uint uiGold;
}
