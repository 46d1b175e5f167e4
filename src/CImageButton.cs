/*
 * Reuses all CButton behaviour and only reports its element type as ImageButton.
 */
using XLua;
[LuaCallCSharp]
[Hotfix]
public class CImageButton : CButton
{
    public CImageButton()
    {
        m_elementType = EElementType.ImageButton;
    }
}
