// Stand-in for NGUI's scrolling and layout: UIScrollView (in the older form whose MoveRelative,
// AdjustSpring and RestrictWithinBounds are virtual), UIDragScrollView, SpringPanel, UICenterOnChild,
// UIGrid, UITable and the drag-and-drop helpers UIDragDropItem, UIDragDropRoot, UIDragDropContainer.
using System.Collections.Generic;
using UnityEngine;

// The content moves with this object's transform while the panel's clip offset moves the other way,
// so the clip region stays where it is on screen.
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }
    public enum DragEffect { None = 0, MomentumAndSpring = 2 }
    public enum ShowCondition { OnlyIfNeeded = 1 }

    public delegate void OnDragFinished();

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool disableDragIfFits;
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    public OnDragFinished onDragFinished;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected Vector3 mMomentum = Vector3.zero;
    protected float mScroll;

    bool mPressed;
    bool mDragged;

    void Awake() { Ensure(); }

    void Ensure()
    {
        if (mTrans == null) mTrans = transform;
        if (mPanel == null) mPanel = GetComponent<UIPanel>();
        if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
    }

    internal bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
    internal bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    // The widgets under the scroll view, in its own space.
    public Bounds bounds
    {
        get
        {
            Ensure();
            return NGUITools.CalculateRelativeWidgetBounds(mTrans, mTrans);
        }
    }

    // Whether the content sticks out of the clip region along a direction it may move in (always
    // true unless disableDragIfFits is set).
    public virtual bool shouldMove
    {
        get
        {
            if (!disableDragIfFits) return true;
            Ensure();
            Vector4 clip = mPanel.finalClipRegion;
            Bounds b = bounds;
            float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
            if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
            {
                hx -= mPanel.clipSoftness.x;
                hy -= mPanel.clipSoftness.y;
            }
            if (canMoveHorizontally && (b.min.x < clip.x - hx || b.max.x > clip.x + hx)) return true;
            if (canMoveVertically && (b.min.y < clip.y - hy || b.max.y > clip.y + hy)) return true;
            return false;
        }
    }

    public virtual void MoveRelative(Vector3 relative)
    {
        Ensure();
        mTrans.localPosition += relative;
        Vector2 co = mPanel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        mPanel.clipOffset = co;
    }

    // Called by SpringPanel after each step it moved the panel. NGUI refreshes its scroll bars here;
    // this scroll view has none, so there is nothing more to do.
    public virtual void AdjustSpring(Vector3 relative)
    {
    }

    // Brings the content back inside the clip region: springs there, or jumps when `instant` or when
    // the drag effect has no spring. True if it had to move.
    public virtual bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Ensure();
        Bounds b = bounds;
        Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
        if (!horizontal) constraint.x = 0f;
        if (!vertical) constraint.y = 0f;
        if (constraint.sqrMagnitude <= 0.1f) return false;

        if (!instant && dragEffect == DragEffect.MomentumAndSpring)
        {
            Vector3 pos = mTrans.localPosition + constraint;
            pos.x = Mathf.Round(pos.x);
            pos.y = Mathf.Round(pos.y);
            SpringPanel.Begin(mPanel.gameObject, pos, 13f);
        }
        else
        {
            MoveRelative(constraint);
            mMomentum = Vector3.zero;
            mScroll = 0f;
        }
        return true;
    }

    // Scrolls to a fraction of the content along each movable direction: 0 shows the left/top edge,
    // 1 the right/bottom edge. Moves the panel directly, without MoveRelative.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Ensure();
        DisableSpring();
        Bounds b = bounds;
        if (b.size.x == 0f && b.size.y == 0f) return;
        Vector4 clip = mPanel.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            hx -= mPanel.clipSoftness.x;
            hy -= mPanel.clipSoftness.y;
        }
        float cx = canMoveHorizontally ? Mathf.Lerp(b.min.x + hx, b.max.x - hx, x) : clip.x;
        float cy = canMoveVertically ? Mathf.Lerp(b.max.y - hy, b.min.y + hy, y) : clip.y;
        float dx = cx - clip.x, dy = cy - clip.y;
        Vector3 pos = mTrans.localPosition;
        mTrans.localPosition = new Vector3(pos.x - dx, pos.y - dy, pos.z);
        mPanel.clipOffset = new Vector2(mPanel.clipOffset.x + dx, mPanel.clipOffset.y + dy);
    }

    public void ResetPosition()
    {
        SetDragAmount(0f, 0f, false);
    }

    void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    // UIDragScrollView forwards the press and drag events of the objects it sits on.
    internal void Press(bool pressed)
    {
        if (!enabled) return;
        Ensure();
        if (pressed)
        {
            if (disableDragIfFits && !shouldMove) return;
            mPressed = true;
            mDragged = false;
            mMomentum = Vector3.zero;
            mScroll = 0f;
            DisableSpring();
        }
        else if (mPressed)
        {
            mPressed = false;
            if (mPanel.clipping != UIDrawCall.Clipping.None)
                RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
            if (mDragged && onDragFinished != null) onDragFinished();
        }
    }

    internal void Drag(Vector2 delta)
    {
        if (!mPressed || !enabled) return;
        UIRoot root = NGUITools.FindInParents<UIRoot>(mTrans);
        float adjust = root != null ? root.pixelSizeAdjustment : 1f;
        Vector3 offset = new Vector3(canMoveHorizontally ? delta.x * adjust : 0f, canMoveVertically ? delta.y * adjust : 0f, 0f);
        mDragged = true;
        mMomentum = offset;
        MoveRelative(offset);
        if (dragEffect == DragEffect.None) RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    UIScrollView Find()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(transform);
        return scrollView;
    }

    void OnPress(bool pressed) { if (enabled && Find() != null) scrollView.Press(pressed); }
    void OnDrag(Vector2 delta) { if (enabled && Find() != null) scrollView.Drag(delta); }
}

// Moves its object's local position to `target` (easing in), shifting the panel's clip offset to
// match, and tells the scroll view through AdjustSpring after each step.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = NGUITools.SpringLerp(before, target, strength, RealTime.deltaTime);
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        t.localPosition = after;

        Vector3 offset = after - before;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - offset.x, panel.clipOffset.y - offset.y);
        UIScrollView sv = GetComponent<UIScrollView>();
        if (sv != null) sv.AdjustSpring(offset);

        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

// Sits on the grid under a scroll view and springs the scroll view so that a child is in the middle
// of the clip region: the given one, or on Recenter (and after each drag) the nearest one.
public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;

    UIScrollView mScrollView;

    void OnEnable() { Recenter(); }

    void OnDragFinished() { if (enabled) Recenter(); }

    bool FindScrollView()
    {
        if (mScrollView != null) return true;
        mScrollView = NGUITools.FindInParents<UIScrollView>(transform);
        if (mScrollView == null) return false;
        mScrollView.onDragFinished = OnDragFinished;
        return true;
    }

    public void Recenter()
    {
        if (!FindScrollView()) return;
        UIPanel panel = mScrollView.GetComponent<UIPanel>();
        Vector4 clip = panel.finalClipRegion;
        Vector3 centre = new Vector3(clip.x, clip.y, 0f);
        Transform best = null;
        float bestDist = float.MaxValue;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeInHierarchy) continue;
            Vector3 p = NGUITools.RelativePoint(child, panel.transform, Vector3.zero);
            p.z = 0f;
            float d = (p - centre).sqrMagnitude;
            if (d < bestDist)
            {
                bestDist = d;
                best = child;
            }
        }
        if (best != null) CenterOn(best);
    }

    public void CenterOn(Transform target)
    {
        if (target == null || !FindScrollView()) return;
        UIPanel panel = mScrollView.GetComponent<UIPanel>();
        Transform pt = panel.transform;
        Vector4 clip = panel.finalClipRegion;
        Vector3 p = NGUITools.RelativePoint(target, pt, Vector3.zero);
        Vector3 offset = new Vector3(mScrollView.canMoveHorizontally ? p.x - clip.x : 0f, mScrollView.canMoveVertically ? p.y - clip.y : 0f, 0f);
        SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, springStrength).onFinished = onFinished;
    }
}

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;
    public OnReposition onReposition;

    bool mReposition;

    // Asks for a Reposition on the next Update.
    public bool repositionNow { set { mReposition = value; } }

    void Start() { Reposition(); }
    void Update() { if (mReposition) Reposition(); }

    // Lays the children out in cells, row by row, `maxPerLine` to a line
    // (0: one line), sorted by name when `sorted`, skipping inactive ones when `hideInactive`.
    public void Reposition()
    {
        mReposition = false;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
        if (onReposition != null) onReposition();
    }
}

public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool sorted;
    public bool hideInactive = true;

    // Lays the children out in a table `columns` wide (0: one row), downwards: each column is as wide
    // and each row as high as its largest child's widgets, plus padding on each side.
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        if (list.Count == 0) return;

        int cols = columns > 0 ? columns : list.Count;
        int rows = (list.Count + cols - 1) / cols;
        Bounds[] bounds = new Bounds[list.Count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < list.Count; ++i)
        {
            bounds[i] = NGUITools.CalculateRelativeWidgetBounds(list[i], list[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
        }

        float y = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < list.Count; ++c)
            {
                int i = r * cols + c;
                Vector3 pos = list[i].localPosition;
                pos.x = x + padding.x - bounds[i].min.x;
                pos.y = -(y + padding.y) - bounds[i].max.y;
                list[i].localPosition = pos;
                x += colWidth[c] + padding.x * 2f;
            }
            y += rowHeight[r] + padding.y * 2f;
        }
    }
}

public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold }
}

// While enabled, the object dragged items are moved under.
public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;

    void OnEnable() { root = transform; }
    void OnDisable() { if (root == transform) root = null; }
}

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}
