/// <summary>
/// A callback that takes one state as an enum. The xLua attribute lets C# call Lua functions
/// through it.
/// </summary>
[XLua.CSharpCallLua]
public delegate void EntryAction(System.Enum state);
