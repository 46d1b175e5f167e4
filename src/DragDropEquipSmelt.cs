/*
 * Drags an NGUI widget, or a clone of it, onto a shared drag root, then either hands it to a
 * release callback or tweens it back to where the drag began. NGUI touch events drive the flow:
 * OnPress records the press time, OnDragStart applies the restriction and may clone,
 * OnDragDropStart lifts the item, OnDrag moves it, and OnDragEnd releases it. mTouchID holds
 * int.MinValue while idle and the active touch id during a drag, and the drag events check it.
 * OnDragDropStart opens DragDropRoot3DMediator, and OnMoveBackComplete and Destroy close it.
 */
using Protocol;
using System;
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class DragDropEquipSmelt : MonoBehaviour
{
    public delegate void DragDropCallBack(DragDropEquipSmelt drag);

    public enum Restriction
    {
        None,
        Horizontal,
        Vertical,
        PressAndHold
    }

    public DragDropEquipSmelt.Restriction restriction;
    public bool cloneOnDrag;
    public DragDropEquipSmelt.DragDropCallBack mDragDropStartCallBack;
    public DragDropEquipSmelt.DragDropCallBack mMoveBackCallBack;
    public DragDropEquipSmelt.DragDropCallBack mDragDropReleaseCallBack;
    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected UIRoot mRoot;
    protected float mPressTime;
    /// <summary>
    /// int.MinValue means no drag is in progress; OnDragDropStart stores the touch id and
    /// OnDragDropRelease resets it.
    /// </summary>
    protected int mTouchID = -2147483648;
    protected UIDragScrollView mDragScrollView;
    /// <summary>
    /// The start spot in the drag root's local space, with z forced to 350; MoveBack tweens back to
    /// it.
    /// </summary>
    private Vector3 mPosition;
    private Vector3 temPosition_;

    public Vector3 temPosition
    {
        get
        {
            return temPosition_;
        }
    }

    /// <summary>
    /// Caches components. A clone made in OnDragStart calls this directly, because its own Unity
    /// Start would run too late for OnDragDropStart.
    /// </summary>
    protected virtual void Start()
    {
        mTrans = base.transform;
        mCollider = base.collider;
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            mPressTime = RealTime.time;
        }
    }

    private void OnDragStart()
    {
        // Ignored while disabled or while a drag of this item is still active.
        if (!base.enabled || (mTouchID != -2147483648))
        {
            return;
        }
        if (restriction != DragDropEquipSmelt.Restriction.None)
        {
            Vector2 totalDelta;
            // Horizontal cancels when vertical movement dominates, and Vertical is the mirror
            // case; equal magnitudes pass, so a total delta of (5, 5) starts the drag either way.
            if (restriction == DragDropEquipSmelt.Restriction.Horizontal)
            {
                totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y))
                {
                    return;
                }
            }
            else if (restriction == DragDropEquipSmelt.Restriction.Vertical)
            {
                totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y))
                {
                    return;
                }
            }
            else if ((restriction == DragDropEquipSmelt.Restriction.PressAndHold) && ((mPressTime + 1f) > RealTime.time))
            {
                return;
            }
        }
        if (cloneOnDrag)
        {
            // The copy goes under the same parent with the same local transform and keeps the
            // original's default button colour, so it looks unchanged.
            GameObject go = NGUITools.AddChild(base.transform.parent.gameObject, base.gameObject);
            go.transform.localPosition = base.transform.localPosition;
            go.transform.localRotation = base.transform.localRotation;
            go.transform.localScale = base.transform.localScale;
            UIButtonColor buttonColor = go.GetComponent<UIButtonColor>();
            if (buttonColor != null)
            {
                buttonColor.defaultColor = GetComponent<UIButtonColor>().defaultColor;
            }
            // The original gets OnPress(false) and the touch's pressed and dragged objects become
            // the clone, so UICamera sends the remaining drag events to the copy.
            UICamera.Notify(UICamera.currentTouch.pressed, "OnPress", false);
            UICamera.currentTouch.pressed = go;
            UICamera.currentTouch.dragged = go;
            DragDropEquipSmelt component = go.GetComponent<DragDropEquipSmelt>();
            // The start callback sees the clone before it is lifted; the release and move-back
            // callbacks that fire later are the clone's fields.
            if (mDragDropStartCallBack != null)
            {
                mDragDropStartCallBack(component);
            }
            component.Start();
            component.OnDragDropStart();
        }
        else
        {
            OnDragDropStart();
        }
    }

    private void OnDrag(Vector2 delta)
    {
        if (base.enabled && (mTouchID == UICamera.currentTouchID))
        {
            OnDragDropMove(((Vector3)delta) * mRoot.pixelSizeAdjustment);
        }
    }

    private void OnDragEnd()
    {
        if (base.enabled && (mTouchID == UICamera.currentTouchID))
        {
            OnDragDropRelease(UICamera.hoveredObject);
        }
    }

    protected virtual void OnDragDropStart()
    {
        SingletonObject<DragDropRoot3DMediator>.GetInst().Open();
        if (mDragScrollView != null)
        {
            mDragScrollView.enabled = false;
        }
        if (mCollider != null)
        {
            mCollider.enabled = false;
        }
        temPosition_ = mTrans.localPosition;
        mTouchID = UICamera.currentTouchID;
        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        if (UIDragDropRoot.root != null)
        {
            mTrans.parent = UIDragDropRoot.root;
        }
        // Reparenting keeps the world position, so this local position is the start spot in the
        // drag root's space; z is then set to 350.
        mPosition = mTrans.localPosition;
        mPosition.z = 350f;
        mTrans.localPosition = mPosition;
        NGUITools.MarkParentAsChanged(base.gameObject);
    }

    protected virtual void OnDragDropMove(Vector3 delta)
    {
        mTrans.localPosition += delta;
    }

    private void OnMoveBackComplete(params System.Object[] arg)
    {
        // A clone is simply destroyed. The original is reparented, flattened to z 0, and made
        // draggable and hit-testable again.
        if (cloneOnDrag)
        {
            NGUITools.Destroy(gameObject);
            if (mMoveBackCallBack != null)
            {
                mMoveBackCallBack(this);
            }
        }
        else
        {
            mTrans.parent = mParent;
            mTrans.localPosition = new Vector3(mTrans.localPosition.x, mTrans.localPosition.y, 0f);
            if (mDragScrollView != null)
            {
                mDragScrollView.enabled = true;
            }
            if (mCollider != null)
            {
                mCollider.enabled = true;
            }
            NGUITools.MarkParentAsChanged(gameObject);
        }
        SingletonObject<DragDropRoot3DMediator>.GetInst().Close();
    }

    public void MoveBack()
    {
        // Tweens over 0.3 seconds in local space; OnMoveBackComplete runs when the tween ends.
        iTween.MoveTo(this.gameObject, iTween.Hash(new object[] { "position", this.mPosition, "islocal", true, "time", 0.3f, "oncomplete", new OnCallBack(OnMoveBackComplete) }));
    }

    public void Destroy()
    {
        NGUITools.Destroy(gameObject);
        SingletonObject<DragDropRoot3DMediator>.GetInst().Close();
    }

    protected void OnDragDropRelease(GameObject surface)
    {
        // Cleared first so a later drag can start even when the item is sent back.
        mTouchID = -2147483648;
        // Bounds are in the current local space: for example, x 250 or y -50 sends the item back,
        // while (0, -150) goes to the release callback.
        if (mTrans.localPosition.x < -200f || mTrans.localPosition.x > 200f || mTrans.localPosition.y > -100f || mTrans.localPosition.y < -250)
        {
            MoveBack();
            return;
        }
        if (mDragDropReleaseCallBack != null)
        {
            mDragDropReleaseCallBack.Invoke(this);
        }
    }
}
