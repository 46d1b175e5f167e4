/// <summary>
/// None is 2 here, while Normal is 0 and is the default.
/// </summary>
public enum eSelectType
{
    Normal,
    Advance,
    None,
}
