/*
 * Object factory for the "Partner" category; behaviour inherited from ObjectFactory.
 */
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class PartnerFactory : ObjectFactory
{
	public PartnerFactory()
		: base("Partner")
	{
	}
}
