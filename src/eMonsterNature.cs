/// <summary>
/// Monster nature: Passive = 0, which is the default, and Active = 1.
/// </summary>
public enum eMonsterNature
{
    Passive,
    Active,
}
