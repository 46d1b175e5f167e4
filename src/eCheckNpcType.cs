/// <summary>
/// Friend aliases Ally (0), so Emeny is 1 and Neutrality is 2.
/// </summary>
public enum eCheckNpcType
{
    Ally,
    Friend = Ally,
    Emeny,
    Neutrality,
}
