/// <summary>
/// Drop modes are valued 1 and 2, so zero matches no member.
/// </summary>
public enum eDropType
{
    RandomDropOne = 1,
    AllRandomDrop = 2,
}
