/// <summary>
/// None is 0, the default page.
/// </summary>
public enum ePageType
{
    None,
    ZhuJue,
    Equip,
    MoLing,
    Pet,
    Resource,
}
