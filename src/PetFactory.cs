/*
 * Object factory for the "Pet" category; behaviour inherited from ObjectFactory.
 */
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class PetFactory : ObjectFactory
{
	public PetFactory()
		: base("Pet")
	{
	}
}
