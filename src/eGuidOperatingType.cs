/// <summary>
/// Guide operation kinds from None through Swap, with implicit values 0 to 4.
/// </summary>
public enum eGuidOperatingType
{
    //操作种类,可滑动，可点击，可双击，可长按，可替换滑动方式为点击
    None, Click, DoubleClick, Press, Swap
}
