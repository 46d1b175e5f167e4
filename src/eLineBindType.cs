/// <summary>
/// Line end points: start = 0 and end = 1.
/// </summary>
public enum eLineBindType
{
    start,
    end,
}
