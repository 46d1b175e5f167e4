/// <summary>
/// Partner selection contexts, from None = 0 through Home = 8.
/// </summary>
public enum eSelectParnterType
{
    None,
    Arena,
    Tower,
    Moor,
    Boos,
    Escort,
    PVE,
    Mining,
    Home
}
