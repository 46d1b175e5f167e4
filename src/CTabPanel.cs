[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CTabPanel : CElementBase
{
    public CTabPanel()
    {
        m_elementType = EElementType.TabPanel;
    }
}
