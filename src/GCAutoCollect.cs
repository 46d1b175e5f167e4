/// <summary>
/// Releases managed memory the game no longer references, e.g. when the application quits.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public static class GCAutoCollect
{
    public static void Collect()
    {
        // A second pass frees what finalizers released in the first.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
    }
}
