/// <summary>
/// A tab button's toggle changed; value is its new checked state.
/// </summary>
[XLua.CSharpCallLua]
public delegate void TabButtonStateChange(CTabButton button, bool value);
