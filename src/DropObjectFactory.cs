/*
 * Factory for "DropObject" whose CreateGameObject ignores the name and returns an empty
 * GameObject.
 */
using XLua;

[LuaCallCSharp(GenFlag.No), Hotfix]
public class DropObjectFactory : ObjectFactory
{
	public DropObjectFactory()
		: base("DropObject")
	{
	}

	protected override UnityEngine.GameObject CreateGameObject(string sName)
	{
		return new UnityEngine.GameObject();
	}
}
