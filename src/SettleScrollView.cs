/*
 * Scroll view that calls an optional callback after every relative move and in place of spring
 * adjustment, and can jump so that its local position equals a given vector.
 */
using UnityEngine;
using XLua;

[ExecuteInEditMode]
[RequireComponent(typeof(UIPanel))]
[Hotfix,LuaCallCSharp]
public class SettleScrollView : UIScrollView
{
    public delegate void MovePanelCallBack();
    public MovePanelCallBack mMovePanelCallBack;

    public override void MoveRelative (Vector3 relative)
    {
        base.MoveRelative(relative);
        if (mMovePanelCallBack != null)
        {
            mMovePanelCallBack();
        }
    }

    /// <summary>
    /// The base spring adjustment is not run; only the callback fires.
    /// </summary>
    public override void AdjustSpring(Vector3 relative)
    {
        if(mMovePanelCallBack != null)
        {
            mMovePanelCallBack(); 
        }
    }

    public void CenterOnFirst(Vector3 relative)
    {
        // Moving by the difference leaves localPosition equal to relative: going from (100,0,0) to
        // (0,0,0) moves by (-100,0,0).
        base.MoveRelative(relative - transform.localPosition);
    }
}
