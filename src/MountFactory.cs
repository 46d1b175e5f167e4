/*
 * Object factory for the "Mount" category; behaviour inherited from ObjectFactory.
 */
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class MountFactory : ObjectFactory
{
	public MountFactory()
		: base("Mount")
	{
	}
}
