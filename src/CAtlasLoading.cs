using XLua;

/// <summary>
/// The atlas loading of the interface. Atlases load through CPanel (a window's atlases) and
/// UITool.LoadSprite, so nothing is kept here; the type is registered for the Lua bindings.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public class CAtlasLoading : SingletonObject<CAtlasLoading>
{
}
