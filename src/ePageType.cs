/// <summary>
/// Null aliases None (0), so ZhuJue is 1 and Resource is 5.
/// </summary>
public enum ePageType
{
    None,
    Null = None,
    ZhuJue,
    Equip,
    MoLing,
    Pet,
    Resource,
}
