using XLua;

/// <summary>
/// The game's log: hands each line to Unity's console.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public class MyLog
{
    public static void Log(string message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void LogWarning(string message)
    {
        UnityEngine.Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }
}
