using UnityEngine;
using XLua;

/// <summary>
/// Wraps a UIScrollBar on m_Obj, e.g. the bar a scroll view reports its position to.
/// </summary>
[LuaCallCSharp]
[Hotfix]
public class CScrollBar : CElementBase
{
    private UIScrollBar uiScrollBar;

    public UIScrollBar MyScrollBar
    {
        get
        {
            if (null == uiScrollBar && null != m_Obj)
            {
                uiScrollBar = m_Obj.GetComponent<UIScrollBar>();
            }
            return uiScrollBar;
        }
    }
}
