/*
 * Object factory for the "uiscene" category; behaviour inherited from ObjectFactory.
 */
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class UiSceneFactory : ObjectFactory
{
	public UiSceneFactory()
		: base("uiscene")
	{
	}
}
