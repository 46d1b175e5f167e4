/// <summary>
/// Shop kinds, from None = 0 through Resource = 5.
/// </summary>
public enum eShopKind
{
    None,
    Diamond,
    Vigor,
    GoldCoin,
    Pet,
    Resource
}
