/// <summary>
/// Guide target kinds, from Move = 0 through Tutorials = 6.
/// </summary>
public enum eGuidTarget
{
    Move,
    Attack,
    Dodge,
    Crawl,
    Charge,
    OpenUI,
    Tutorials
}
