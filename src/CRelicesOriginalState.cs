/*
 * Entering calls IsActivate on the given RelicsLoading; each UpData afterwards calls its Rotation.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CRelicesOriginalState : BaseRelicsUpLevelState
{
    public CRelicesOriginalState(RelicesUpLevelState mState)
        : base(mState)
    {

    }

    public override void EnterState(RelicsLoading mRelics)
    {
        base.EnterState(mRelics);
        mRelics.IsActivate();
    }

    public override void UpData()
    {
        base.UpData();
        // mRelics is null until EnterState runs, so UpData calls before entry do nothing.
        if (mRelics != null)
        {
            mRelics.Rotation();
        }
    }
}
