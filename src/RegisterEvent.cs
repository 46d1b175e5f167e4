[XLua.CSharpCallLua]
public delegate void RegisterEvent(params object[] args);
