/// <summary>
/// Ranking categories, from GS = 0 through Partner = 4.
/// </summary>
public enum eRankType
{
    GS,
    Level,
    Soul,
    Pet,
    Partner
}
