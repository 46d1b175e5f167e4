/// <summary>
/// Shapeshift stages, from None = 0 through Completed = 5.
/// </summary>
public enum eShapeshiftState
{
    None,
    Action, 
    Wait, 
    Replace_before,
    Replace_after,
    Completed,
}
