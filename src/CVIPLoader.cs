/*
 * Exposes one loaded VIP table row: numeric columns 0 to 7 and 10 to 12 come through CBaseLoader
 * helpers, and two nested award lists come from columns 8 and 9. The award lists are built on
 * first use by splitting the column on '$' and converting each piece, split on '~', into a number
 * list. The result is kept for later calls.
 */
using System.Collections.Generic;
using XLua;


[Hotfix]
[LuaCallCSharp]
public class CVIPLoader : CBaseLoader
{
    uint m_id;
    uint m_chongzhiliang;
    uint m_tili;
    uint m_hard;
    uint m_emeng;
    int m_endlesstower;
    uint m_buqian;
    uint m_saodang;
    uint m_jingjichang;
    uint m_magicTowerCount;
    uint m_unionProtectCount;


    /// <summary>
    /// Scratch list shared by both award parsers. Each parser clears it before use.
    /// </summary>
    List<string> tmpList = new List<string>();
    List<List<uint>> m_awardList = new List<List<uint>>();

    List<List<uint>> m_awardDailyList = new List<List<uint>>();


    public uint id
    {
        get
        {
            return GetUInt32(ref m_id, list[0]);
        }
    }
    public uint chongzhiliang
    {
        get
        {
            return GetUInt32(ref m_chongzhiliang, list[1]);
        }
    }
    public uint tili
    {
        get
        {
            return GetUInt32(ref m_tili, list[2]);
        }

    }
    public uint hard
    {
        get
        {
            return GetUInt32(ref m_hard, list[3]);
        }
    }
    public uint emeng
    {
        get
        {
            return GetUInt32(ref m_emeng, list[4]);
        }
    }
    public int endlesstower
    {
        get
        {
            return GetInt32(ref m_endlesstower, list[5]);
        }
    }

    public uint buqian
    {
        get
        {
            return GetUInt32(ref m_buqian, list[6]);
        }
    }

    public uint saodang
    {
        get
        {
            return GetUInt32(ref m_saodang, list[7]);
        }
    }


    public List<List<uint>> GetAwardList()
    {
        // The cache test checks only for emptiness, so a column that yields no groups is parsed
        // again on every call.
        if (m_awardList.Count != 0)
            return m_awardList;
        tmpList.Clear();
        TransStrToStringList(tmpList, list[8], new char[] { '$' });
        List<uint> tmp;
        foreach (string it in tmpList)
        {
            tmp = new List<uint>();
            TransStrToUintList(tmp, it, new char[] { '~' });
            m_awardList.Add(tmp);
        }
        return m_awardList;
    }

    /// <summary>
    /// Same parsing as GetAwardList, over column 9 and into its own cached list.
    /// </summary>
    public List<List<uint>> GetDailyAwardList()
    {
        if (m_awardDailyList.Count != 0)
            return m_awardDailyList;

        tmpList.Clear();
        TransStrToStringList(tmpList, list[9], new char[] { '$' });
        List<uint> tmp;
        foreach (string it in tmpList)
        {
            tmp = new List<uint>();
            TransStrToUintList(tmp, it, new char[] { '~' });
            m_awardDailyList.Add(tmp);
        }

        return m_awardDailyList;
    }

    public uint jingjichang
    {
        get
        {
            return GetUInt32(ref m_jingjichang, list[10]);
        }
    }

    public uint MagicTowerCount
    {
        get
        {
            return GetUInt32(ref m_magicTowerCount, list[11]);
        }
    }

    public uint UnionProtectCount
    {
        get
        {
            return GetUInt32(ref m_unionProtectCount, list[12]);
        }
    }

}
