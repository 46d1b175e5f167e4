/// <summary>
/// Union activities, numbered as the millions of their scene ids (scene key / 1000000): the union
/// tower battles are 16xxxxxx and the union escort battles 12011xxx. Plain int constants, since
/// EveryDayAwardMediator.Open takes the number.
/// </summary>
public static class eManorType
{
    public const int ePublicProtect = 12;
    public const int eMagicTower = 16;
}
