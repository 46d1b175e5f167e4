using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class CameraEffectFactory : ObjectFactory
{
	/// <summary>
	/// Pool of the objects camera effects load (eObjectType.CameraEffect); pooling is the base's.
	/// </summary>
	public CameraEffectFactory()
		: base("CameraEffect")
	{
	}
}
