/// <summary>
/// A state callback that takes a System.Enum; xLua lets a Lua function stand in for it.
/// </summary>
[XLua.CSharpCallLua]
public delegate void InitAction(System.Enum state);
