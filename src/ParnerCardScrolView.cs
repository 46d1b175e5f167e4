/*
 * Extends NGUI's UIScrollView to record, on each drag step, the touch's total drag delta and a
 * direction derived from it.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(GenFlag.No)]
public class ParnerCardScrolView : UIScrollView
{
    public enum eDirectionType
    {
        None = 0,
        Up,
        Down,
        Left,
        Right,
        Other,
    }

    public eDirectionType direction = eDirectionType.None;
    public Vector2 totolDelta;

    public override void MoveRelative(Vector3 relative)
    {
        base.MoveRelative(relative);
        totolDelta = UICamera.currentTouch.totalDelta;

        // The 100-unit threshold gives Left for x 100 or more and Right for anything less,
        // including -300 and 50, so only those two values are set here.
        if (totolDelta.x >= 100)
            direction = eDirectionType.Left;
        else if (totolDelta.x < 100)
            direction = eDirectionType.Right;
    }

    #region Logic test
    /// <summary>
    /// Read-only access to the base scroll view's shouldMove.
    /// </summary>
    public bool ShouldMove
    {
        get { return shouldMove; }
    }
    private void Update()
    {
    }
    private void LateUpdate()
    {
    }
    #endregion
}
