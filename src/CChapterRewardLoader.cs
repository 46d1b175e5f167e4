/*
 * Parses a chapter's three reward boxes from list entries 1, 2 and 3 into lists of uint lists.
 * Each entry is split on '$' into groups and each group on '~' into values. Each box is parsed on
 * its first call and then kept, and the shared tmpList is cleared before every parse.
 */
using System.Collections.Generic;


class CChapterRewardLoader : CBaseLoader
{    
    private List<string> tmpList = new List<string>();
    private List<List<uint>> m_box1List = new List<List<uint>>();
    public List<List<uint>> GetBox1List()
    {
        // The box is rebuilt only while it is empty, so an entry that yields no groups is parsed
        // again on every call.
        if (m_box1List.Count == 0)
        {
            tmpList.Clear();
            TransStrToStringList(tmpList, list[1], '$');
            foreach (string behavior in tmpList)
            {
                List<uint> values = new List<uint>();
                TransStrToUintList(values, behavior, '~');
                m_box1List.Add(values);
            }
        }
        return m_box1List;
    }

    private List<List<uint>> m_box2List = new List<List<uint>>();
    public List<List<uint>> GetBox2List()
    {
        if (m_box2List.Count == 0)
        {
            tmpList.Clear();
            TransStrToStringList(tmpList, list[2], '$');

            foreach (string behavior in tmpList)
            {
                List<uint> values = new List<uint>();
                TransStrToUintList(values, behavior, '~');
                m_box2List.Add(values);
            }
        }
        return m_box2List;
    }

    private List<List<uint>> m_box3List = new List<List<uint>>();
    public List<List<uint>> GetBox3List()
    {
        if (m_box3List.Count == 0)
        {
            tmpList.Clear();
            TransStrToStringList(tmpList, list[3], '$');

            foreach (string behavior in tmpList)
            {
                List<uint> values = new List<uint>();
                TransStrToUintList(values, behavior, '~');
                m_box3List.Add(values);
            }
        }
        return m_box3List;
    }
}
