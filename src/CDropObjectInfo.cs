/// <summary>
/// One picked-up drop of a battle: the item row and how many.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CDropObjectInfo
{
    public CItemBaseLoader m_pItemBaseLoader;
    public int m_nNum;

    public CDropObjectInfo(CItemBaseLoader itemLoader, int num)
    {
        m_pItemBaseLoader = itemLoader;
        m_nNum = num;
    }
}
