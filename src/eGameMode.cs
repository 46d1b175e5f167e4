/// <summary>
/// Game modes: Formal = 0, which is the default, Test = 1 and CJ = 2.
/// </summary>
public enum eGameMode
{
    Formal,
    Test,
    CJ
}
