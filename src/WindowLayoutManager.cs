using System.Collections.Generic;
using XLua;

/// <summary>
/// Keeps full-screen windows from stacking: full-screen windows (panel table column 7) form one
/// exclusion group, and when one of them opens the other open ones close. Pop-up and other windows
/// open over them and are left alone; fixed windows never join the group (UIManager does not
/// pass them here).
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class WindowLayoutManager : SingletonObject<WindowLayoutManager>
{
    private List<BaseMediator> m_fullScreenGroup = new List<BaseMediator>();

    public void Init()
    {
        m_fullScreenGroup.Clear();
    }

    /// <summary>
    /// Called as a window opens. A full-screen window closes the other open, non-fixed
    /// full-screen windows and becomes the group's open member.
    /// </summary>
    public void ExclusionGroup(BaseMediator bm)
    {
        if (bm == null || bm.Fixed || bm.panel == null || !bm.FullScreen)
        {
            return;
        }
        // Closing may open or close other windows, so the group is walked on a copy.
        BaseMediator[] members = m_fullScreenGroup.ToArray();
        m_fullScreenGroup.Clear();
        m_fullScreenGroup.Add(bm);
        for (int i = 0; i < members.Length; i++)
        {
            BaseMediator other = members[i];
            if (other == bm || other.Fixed || !other.IsOpen)
            {
                continue;
            }
            other.Close();
        }
    }
}
