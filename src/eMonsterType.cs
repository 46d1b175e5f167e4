/// <summary>
/// Monster ranks are valued 1 to 4, so zero matches no member.
/// </summary>
public enum eMonsterType
{
    Normal = 1,
    Eliter = 2,
    Boss = 3,
    Rare = 4,
}
