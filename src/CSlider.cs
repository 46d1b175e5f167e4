/// <summary>
/// Wraps an NGUI UISlider so that one Lua-callable handler receives this element and the slider's
/// current value whenever it changes.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No), XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CSlider : CElementBase
{
    private OnValueChange m_valuechangeDelegate;
    private UISlider uiSlider;

    public CSlider()
    {
        m_elementType = EElementType.Slider;
    }

    /// <summary>
    /// Only the latest handler is kept; OnTransit reads MySlider.value at the moment onChange
    /// fires.
    /// </summary>
    public void SetValueChange(OnValueChange onValueChange)
    {
        EventDelegate.Add(MySlider.onChange, OnTransit);
        m_valuechangeDelegate = onValueChange;
    }

    private void OnTransit()
    {
        if (m_valuechangeDelegate != null)
        {
            m_valuechangeDelegate(this, MySlider.value);
        }
    }

    public void ForceUpdate()
    {
        MySlider.ForceUpdate();
    }

    //得到当前的对象
    private UISlider MySlider
    {
        get
        {
            if (null == uiSlider)
            {
                uiSlider = m_Obj.GetComponent<UISlider>();
            }
            return uiSlider;
        }
    }

    [XLua.CSharpCallLua]
    public delegate void OnValueChange(CSlider pSlider, float value);
}
