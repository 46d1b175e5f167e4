/*
 * Object factory for the "Weapon" category; behaviour inherited from ObjectFactory.
 */
using XLua;

[LuaCallCSharp(GenFlag.No), Hotfix]
public class WeaponFactory : ObjectFactory
{
	public WeaponFactory()
		: base("Weapon")
	{
	}
}
