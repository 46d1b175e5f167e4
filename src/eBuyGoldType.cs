/// <summary>
/// The bSuccessiveBuy byte of C2GReqBuyGold: one purchase or the bulk purchase.
/// </summary>
public static class eBuyGoldType
{
    public const byte Single = 0;
    public const byte Mutli = 1;
}
