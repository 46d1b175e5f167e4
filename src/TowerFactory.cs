/*
 * Object factory for the "Tower" category; behaviour inherited from ObjectFactory.
 */
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class TowerFactory : ObjectFactory
{
	public TowerFactory()
		: base("Tower")
	{
	}
}
