/// <summary>
/// Drag scroll direction: None = 0, then two horizontal and two vertical directions.
/// </summary>
public enum eDragScrollType
{
    None,
    HorizontalLeft,
    HorizontalRight,
    VerticalUp,
    VerticalDown
}
