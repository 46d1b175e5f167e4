using System;
using System.Collections.Generic;
using XLua;

/// <summary>
/// One static table: the rows of T, keyed by each row's GetKey(). The text is one row a line,
/// columns split by tabs; empty lines and lines starting with '#' are skipped, and a row that
/// T.isUpdateAttribute refuses is left out. A later row with the same key replaces the earlier.
/// The same Dictionary instance is kept across reloads.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CStaticDownload<T> : SingletonObject<CStaticDownload<T>> where T : CBaseLoader
{
    private readonly Dictionary<uint, T> m_dict = new Dictionary<uint, T>();

    public Dictionary<uint, T> LoadCompleted(string content)
    {
        m_dict.Clear();
        if (content == null)
        {
            return m_dict;
        }
        foreach (string raw in content.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }
            T row = Activator.CreateInstance<T>();
            if (row.isUpdateAttribute(line.Split('\t')))
            {
                m_dict[row.GetKey()] = row;
            }
        }
        return m_dict;
    }

    public T GetStaticInfo(uint id)
    {
        T row;
        m_dict.TryGetValue(id, out row);
        return row;
    }

    public Dictionary<uint, T> GetDict()
    {
        return m_dict;
    }
}
