/// <summary>
/// A callback that takes one event as an enum. The xLua attribute lets C# call Lua functions
/// through it.
/// </summary>
[XLua.CSharpCallLua]
public delegate void FSMEventHandler(System.Enum evt);
