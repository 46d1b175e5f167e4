using XLua;

[LuaCallCSharp(GenFlag.No), Hotfix]
public class WELRETECFactory : ObjectFactory
{
	/// <summary>
	/// Passes "WELRETEC" to the base; all pooling behaviour is inherited unchanged.
	/// </summary>
	public WELRETECFactory()
		: base("WELRETEC")
	{
	}
}
