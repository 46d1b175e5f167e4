/*
 * Wraps one day cell: the constructor adds a "component_dayitem" panel to the given dynamic list
 * and caches its sprites and label. SetDayComponent stores the day number and turns on the
 * xuanzhong sprite when it equals today. Refresh then looks the stored day up in SignManager's
 * monthData and shows one marker for that day's state. SetDayComponent must run before Refresh,
 * since Refresh matches against m_Day.
 */
using System.Collections.Generic;
using Network;
using Protocol;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class  DayComponent
{
    CPanel m_panel;
    CSprite m_spBu;
    CSprite m_spXuanzhong; 
    CSprite m_spGet;
    CLabel m_lbDay;
    int m_Day;
	// Use this for initialization
    public DayComponent(CDynamicComponent dynamic)
    {
        m_panel = dynamic.AddItem("component_dayitem", true);

        m_spBu = m_panel.GetElementBase("(Sprite)bu") as CSprite;
        m_spXuanzhong = m_panel.GetElementBase("(Sprite)xuanzhong") as CSprite;
        m_spGet = m_panel.GetElementBase("(Sprite)get") as CSprite;
        m_lbDay = m_panel.GetElementBase("(Label)day") as CLabel;
    }

    public void SetDayComponent(int day,int today)
    {
        // Names the panel's object after the day, e.g. "12", so each cell's object differs by day.
        m_panel.ElementObj.name = day.ToString();

        m_lbDay.Text = day.ToString(); m_Day = day;
        if (day == today)
        {
            m_spXuanzhong.SetActive(true);
        }
        else
        {
            m_spXuanzhong.SetActive(false);
        }
    }

    public void Refresh()
    { 
		
        // Both markers are hidden first, so a day with no entry, or with a state other than 1 or
        // 2, ends with neither marker shown.
        m_spBu.SetActive(false);
        m_spGet.SetActive(false); 

        foreach (KeyValuePair<uint, uint> it in SignManager.GetInst().monthData)
        {
            if (it.Key == m_Day)
            {
                switch (it.Value)
                { 
                    case 1:
                        m_spGet.SetActive(true);
                        break;
                    case 2:
                        m_spBu.SetActive(true);
                        break;
                }
                // Leaves the loop at the matching key, since dictionary keys are unique.
                break;
            }
        }
    }
}
