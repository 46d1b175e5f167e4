using UnityEngine;
using XLua;

/// <summary>
/// Put on an object outside or inside a scroll view, it scrolls that view when the object is
/// dragged. The drag goes through the view's MoveRelative, so views that refill their rows while
/// moving (the mail, friend and tower lists) do so here too. Without a view set, the nearest one
/// above the object is used.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    private bool m_pressed;
    private bool m_dragged;

    private UIScrollView View
    {
        get
        {
            if (scrollView == null)
            {
                scrollView = NGUITools.FindInParents<UIScrollView>(transform);
            }
            return scrollView;
        }
    }

    void OnPress(bool pressed)
    {
        UIScrollView view = View;
        if (!enabled || view == null || !view.enabled)
        {
            return;
        }
        if (pressed)
        {
            m_pressed = !view.disableDragIfFits || view.shouldMove;
            m_dragged = false;
        }
        else if (m_pressed)
        {
            m_pressed = false;
            // Springs back (or jumps, without a spring) into the clip region.
            view.RestrictWithinBounds(view.dragEffect == UIScrollView.DragEffect.None, CanMoveHorizontally(view), CanMoveVertically(view));
            if (m_dragged && view.onDragFinished != null)
            {
                view.onDragFinished();
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        UIScrollView view = View;
        if (!m_pressed || !enabled || view == null || !view.enabled)
        {
            return;
        }
        // Screen pixels to UI units.
        UIRoot root = NGUITools.FindInParents<UIRoot>(view.transform);
        float adjust = root != null ? root.pixelSizeAdjustment : 1f;
        Vector3 offset = new Vector3(CanMoveHorizontally(view) ? delta.x * adjust : 0f,
                                     CanMoveVertically(view) ? delta.y * adjust : 0f, 0f);
        m_dragged = true;
        view.MoveRelative(offset);
        if (view.dragEffect == UIScrollView.DragEffect.None)
        {
            view.RestrictWithinBounds(true, CanMoveHorizontally(view), CanMoveVertically(view));
        }
    }

    private static bool CanMoveHorizontally(UIScrollView view)
    {
        return view.movement != UIScrollView.Movement.Vertical;
    }

    private static bool CanMoveVertically(UIScrollView view)
    {
        return view.movement != UIScrollView.Movement.Horizontal;
    }
}
