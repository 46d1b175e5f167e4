/*
 * Object factory for the "HomeAvatar" category; behaviour inherited from ObjectFactory.
 */
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class HomeAvatarFactory : ObjectFactory
{
	public HomeAvatarFactory()
		: base("HomeAvatar")
	{
	}
}
