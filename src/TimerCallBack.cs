[XLua.CSharpCallLua]
public delegate void TimerCallBack(params object[] args);
