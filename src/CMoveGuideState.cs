/// <summary>
/// Newbie guide state whose target is movement, starting in the None state.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CMoveGuideState : CBaseNewBieGuide
{
    public CMoveGuideState()
        : base(eGuidState.None, eGuidTarget.Move)
    {
    }
}
