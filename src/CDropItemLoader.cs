/*
 * Reads a drop row: entry 2 as a byte drop type and entries 3 through 12 as ten drop lists, each
 * split on '~' into strings. Entries 0 and 1 aren't read here.
 */
using System.Collections.Generic;
using XLua;

[LuaCallCSharp, Hotfix]
public class CDropItemLoader :CBaseLoader
{
    byte m_byDropType;
    List<string> m_dropList1 = new List<string>();
    List<string> m_dropList2 = new List<string>();
    List<string> m_dropList3 = new List<string>();
    List<string> m_dropList4 = new List<string>();
    List<string> m_dropList5 = new List<string>();
    List<string> m_dropList6 = new List<string>();
    List<string> m_dropList7 = new List<string>();
    List<string> m_dropList8 = new List<string>();
    List<string> m_dropList9 = new List<string>();
    List<string> m_dropList10 = new List<string>();

    /// <summary>
    /// The drop type is returned as a raw byte, with no enum cast.
    /// </summary>
    public byte GetDropType()
    {
        return GetByte(ref m_byDropType, list[2]);
    }
    /// <summary>
    /// GetDropListN reads entry N + 2, so GetDropList1 uses entry 3 and GetDropList10 uses entry
    /// 12. Each passes its own list field to the helper, so the ten lists stay separate.
    /// </summary>
    public List<string> GetDropList1()
    {
        return TransStrToStringList(m_dropList1, list[3], '~');
    }
    public List<string> GetDropList2()
    {
        return TransStrToStringList(m_dropList2, list[4], '~');
    }
    public List<string> GetDropList3()
    {
        return TransStrToStringList(m_dropList3, list[5], '~');
    }
    public List<string> GetDropList4()
    {
        return TransStrToStringList(m_dropList4, list[6], '~');
    }
    public List<string> GetDropList5()
    {
        return TransStrToStringList(m_dropList5, list[7], '~');
    }
    public List<string> GetDropList6()
    {
        return TransStrToStringList(m_dropList6, list[8], '~');
    }
    public List<string> GetDropList7()
    {
        return TransStrToStringList(m_dropList7, list[9], '~');
    }
    public List<string> GetDropList8()
    {
        return TransStrToStringList(m_dropList8, list[10], '~');
    }
    public List<string> GetDropList9()
    {
        return TransStrToStringList(m_dropList9, list[11], '~');
    }
    public List<string> GetDropList10()
    {
        return TransStrToStringList(m_dropList10, list[12], '~');
    }
}
