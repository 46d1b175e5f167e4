/*
 * Level-up state whose overrides only forward to the base class, so entering stores the
 * RelicsLoading and updating or leaving does nothing.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CRelicsUpLevelState : BaseRelicsUpLevelState
{
    private Timer holdClick = new Timer();
    public CRelicsUpLevelState(RelicesUpLevelState mState)
        : base(mState)
    {

    }

    public override void EnterState(RelicsLoading mRelics)
    {
        base.EnterState(mRelics);
    }

    public override void LeaveState()
    {
        base.LeaveState();
    }

    public override void UpData()
    {
        base.UpData();
    }
}
