/// <summary>
/// A callback that takes a from-state, an event and a to-state as enums. The xLua attribute lets C#
/// call Lua functions through it.
/// </summary>
[XLua.CSharpCallLua]
public delegate void EventAction(System.Enum fromState, System.Enum evt, System.Enum toState);
