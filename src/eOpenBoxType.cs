/// <summary>
/// Box contents: None = 0, then Item, Equip and Partner at 1 to 3.
/// </summary>
public enum eOpenBoxType
{
    None,
    Item,
    Equip,
    Partner,
}
