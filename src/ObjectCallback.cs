/// <summary>
/// A callback taking a loaded GameObject plus extra arguments; Lua functions can stand in for it.
/// </summary>
[XLua.CSharpCallLua]
public delegate void ObjectCallback(UnityEngine.GameObject o, params object[] args);
