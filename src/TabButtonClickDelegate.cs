/// <summary>
/// Click on a tab button; the argument is the CTabButton that was clicked.
/// </summary>
[XLua.CSharpCallLua]
public delegate void TabButtonClickDelegate(CTabButton button);
