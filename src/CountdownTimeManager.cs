/*
 * Keeps the registered CountdownManager instances and ticks each one by calling UpdateTime from
 * its own Update.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[LuaCallCSharp][Hotfix]
public class CountdownTimeManager : SingletonObject<CountdownTimeManager>
{
    List<CountdownManager> m_list = new List<CountdownManager>();
    public void Update()
    {
        for (int i = 0, imax = m_list.Count; i < imax; i++)
        {
            m_list[i].UpdateTime();
        }
    }

    public void AddCountdown(CountdownManager ra)
    {
        m_list.Add(ra);
    }
    public void RemoveCountdown(CountdownManager ra)
    {
        // Add does not reject duplicates, and Remove drops only the first match.
        if (m_list.Contains(ra))
            m_list.Remove(ra);
    }
    public List<CountdownManager> CountdownManager
    {
        get { return m_list; }
    }
}
