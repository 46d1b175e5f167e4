/*
 * Scroll view for the boss list that locks the emerge panel while it is dragged and unlocks it
 * when the drag settles.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[ExecuteInEditMode]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[RequireComponent(typeof(UIPanel))]
public class WorldBossScrollview : UIScrollView {
    public WorldBossScrollview.MovePanelCallBack mMovePanelCallBack;

    public override void MoveRelative(Vector3 relative) {
        SingletonObject<WorldBossEmergeMediator>.GetInst().Control(false);
        // Each drag step is capped at 50 units sideways: a step of 80 moves only 50.
        relative.x = Mathf.Clamp(relative.x, -50f, 50f);
        base.MoveRelative(relative);
        if (this.mMovePanelCallBack != null) {
            this.mMovePanelCallBack();
        }
    }

    /// <summary>
    /// The base spring is not run here, and the panel is unlocked only when a callback is set.
    /// </summary>
    public override void AdjustSpring(Vector3 relative) {
        if (this.mMovePanelCallBack != null) {
            this.mMovePanelCallBack();
            SingletonObject<WorldBossEmergeMediator>.GetInst().Control(true);
        }
    }

    public delegate void MovePanelCallBack();
}
