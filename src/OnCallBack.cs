/// <summary>
/// Completion callback handed to iTween ("oncomplete") and to the flyword animations; the
/// arguments are the "oncompleteparams" or the finished object.
/// </summary>
[XLua.CSharpCallLua]
public delegate void OnCallBack(params object[] args);
