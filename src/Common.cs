using XLua;

/// <summary>
/// Helpers shared by the whole game.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public static class Common
{
    private static float m_timeScale = 1f;

    /// <summary>
    /// The game's time scale; CopyTimeScale follows every change.
    /// </summary>
    public static float TimeScale
    {
        get { return m_timeScale; }
        set
        {
            m_timeScale = value;
            CopyTimeScale = value;
        }
    }

    public static float CopyTimeScale = 1f;
}
