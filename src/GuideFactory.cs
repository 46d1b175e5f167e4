/*
 * Object factory for the "Guide" category; all behaviour inherited from ObjectFactory.
 */
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class GuideFactory : ObjectFactory
{
	public GuideFactory()
		: base("Guide")
	{
	}
}
