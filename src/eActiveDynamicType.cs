/// <summary>
/// What a trigger does to a dynamic map piece (trigger table, bytes paired with the dynamic names).
/// An empty cell reads as 0, which does nothing.
/// </summary>
public enum eActiveDynamicType
{
    Open = 1,
    Close = 2,
}
