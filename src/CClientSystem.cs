/// <summary>
/// The game's systems reached by type: CClientSystem&lt;T&gt;.GetInst() is the same single instance
/// of T as SingletonObject&lt;T&gt;.GetInst() (e.g. the static tables CStaticDownload&lt;X&gt;).
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CClientSystem<T> : SingletonObject<T>
{
}
