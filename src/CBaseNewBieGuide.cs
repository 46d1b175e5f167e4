/// <summary>
/// A step of the newbie guide: the state it starts in and the action it teaches (CMoveGuideState
/// teaches moving).
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CBaseNewBieGuide
{
    protected eGuidState m_guidState;
    protected eGuidTarget m_guidTarget;

    public CBaseNewBieGuide(eGuidState state, eGuidTarget target)
    {
        m_guidState = state;
        m_guidTarget = target;
    }
}
