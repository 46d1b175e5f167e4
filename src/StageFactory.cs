/*
 * Object factory for the "Stage" category; behaviour inherited from ObjectFactory.
 */
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class StageFactory : ObjectFactory
{
	public StageFactory()
		: base("Stage")
	{
	}
}
