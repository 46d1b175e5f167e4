/// <summary>
/// Adsorb modes start at 1, so a zero value matches no member.
/// </summary>
public enum eDropObjectAdsorbMode
{
    LineChase = 1,
    LineChaseAndCircle = 2,
}
