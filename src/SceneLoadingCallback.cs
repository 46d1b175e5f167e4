[XLua.CSharpCallLua]
public delegate void SceneLoadingCallback(params object[] args);
