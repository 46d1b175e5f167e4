[XLua.CSharpCallLua]
public delegate void UpdateAction(System.Enum state);
