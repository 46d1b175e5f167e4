using UnityEngine;
using XLua;

/// <summary>
/// Attach this script as a parent to the game object to be dragged.
/// </summary>

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class UIDragDropItemExtend : MonoBehaviour
{
    //鼠标拖动开始执行方法
    public OnDragDropStartDelegate DragDropStartCallBack;

    [CSharpCallLua]
    public delegate void OnDragDropStartDelegate(GameObject cloneObj = null);

    //鼠标拖动移动执行方法
    public OnDragDropMoveDelegate DragDropMoveCallBack;

    [CSharpCallLua]
    public delegate void OnDragDropMoveDelegate(Vector3 delta, GameObject cloneObj = null);

    //鼠标拖动结束执行方法
    public OnDrageDropReleaseDelegate DragDropReleaseCallBack;

    [CSharpCallLua]
    public delegate void OnDrageDropReleaseDelegate(GameObject surface, GameObject cloneObj = null);

    /// <summary>
    /// Item that will be created when this object is dragged. The object can contain additional UIDragDropItem components.
    /// </summary>

    public GameObject prefab;

    public bool pressValue;
    //是否需要使用NGUI  Start脚本的操作方法
    public bool notUseNGUIStart = false;

    //是否需要使用NGUI  Move脚本的操作方法
    public bool notUseNGUIMove = false;

    //是否需要使用NGUI  Release脚本的操作方法
    public bool notUseNGUIReleace = false;
    /// <summary>
    /// If set to true then released object will not be destroyed immediately.
    /// </summary>
    public bool notDestroyImmediate = false;

    /// <summary>
    /// What type of restriction should be applied to dragging.
    /// </summary>

    public UIDragDropItem.Restriction restriction = UIDragDropItem.Restriction.None;

    /// <summary>
    /// Whether the object will be cloned on drag
    /// </summary>

    public bool cloneOnDrag = false;//克隆物体，拖出来的物体

    public GameObject startParentObj;

    public GameObject cloneObject;

    public GameObject startObj;

    // Cached transform
    protected Transform mTrans;

    // Cached for speed
    protected Transform mParent;
    protected Collider mCollider;
    protected UIRoot mRoot;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected float mPressTime = 0f;
    protected UIDragScrollView mDragScrollView;

    /// <summary>
    /// int.MinValue marks that no touch owns this item; any other value is the touch ID recorded
    /// when a drag started, and OnDrag and OnDragEnd ignore every other touch.
    /// </summary>
    protected int mTouchID = int.MinValue;


    // Cache the transform
    protected virtual void Start()
    {
        mTrans = transform;
        mCollider = collider;
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    /// <summary>
    /// Record the time the item was pressed on.
    /// </summary>

    private void OnPress(bool isPressed)
    {
        if (isPressed) mPressTime = RealTime.time;
        pressValue = isPressed;
    }

    /// <summary>
    /// Create a copy of the specified item, preparing it for dragging.
    /// </summary>
    //克隆对象在下面OnDragDropStart执行
    void OnDragStart()
    {
        // A drag already in progress blocks a second start, so a second finger cannot begin
        // another drag of the same item.
        if (!enabled || mTouchID != int.MinValue)
            return;

        if (restriction != UIDragDropItem.Restriction.None)
        {
            if (restriction == UIDragDropItem.Restriction.Horizontal)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                // Horizontal restriction refuses the drag when the gesture so far is more vertical
                // than horizontal, leaving it to a scroll view; a tie counts as horizontal.
                if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y)) return;
            }
            else if (restriction == UIDragDropItem.Restriction.Vertical)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y)) return;
            }
            else if (restriction == UIDragDropItem.Restriction.PressAndHold)
            {
                // PressAndHold needs the press to have lasted at least one second: pressed at
                // 3.0s, a drag at 3.5s is refused and one at 4.0s is allowed.
                if (mPressTime + 1f > RealTime.time) return;
            }
        }

        if (cloneOnDrag)//拖出来
        {
            startObj = this.transform.gameObject;
            startParentObj = this.transform.parent.gameObject;
            // The clone is a sibling of this item, so it copies the local position, rotation and
            // scale to appear exactly on top of the original.
            GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            cloneObject = clone;
            if (DragDropStartCallBack != null)
            {
                // The start callback gets the clone here, before the touch is handed over to it
                // and before the clone has run Start.
                DragDropStartCallBack(cloneObject);
            }

            UIButtonColor uibtc = clone.GetComponent<UIButtonColor>();
            if (uibtc != null)
            {
                // Assumes the original also has a UIButtonColor when the clone has one, because
                // the clone copies its components.
                uibtc.defaultColor = this.GetComponent<UIButtonColor>().defaultColor;
            }

            // Press event is sent before OnDragStart, so we need to cancel it
            UICamera.Notify(UICamera.currentTouch.pressed, "OnPress", false);

            // Set the pressed and dragged objects to the clone
            UICamera.currentTouch.pressed = clone;
            // From now on UICamera sends OnDrag and OnDragEnd to the clone rather than this
            // object, so this object stays where it is.
            UICamera.currentTouch.dragged = clone;
            UIDragDropItemExtend item = clone.GetComponent<UIDragDropItemExtend>();
            // Start must run before OnDragDropStart because OnDragDropStart reads mTrans,
            // mCollider and mDragScrollView.
            item.Start(); //// On a clone the Start function will not be called automatically, so we call it manually
            //// This function is called when the parent drags the object.
            item.OnDragDropStart();
        }
        else
        {
            OnDragDropStart();
        }
    }

    /// <summary>
    /// Notification sent by UICamera when the object gets dragged.
    /// </summary>
    //不是克隆对象方法的执行顺序 OnDragStart OnDrag(滑动鼠标) OnDragDropMove 
    //克隆对象方法的执行顺序OnDrag每一帧都执行     OnDragDropMove 
    void OnDrag(Vector2 delta)
    {
        if (!enabled || mTouchID != UICamera.currentTouchID)
            return;
        // mRoot is set only in OnDragDropStart, so with notUseNGUIStart set it stays null and this
        // call throws.
        OnDragDropMove(delta * mRoot.pixelSizeAdjustment);
    }

    /// <summary>
    /// Notification sent by UICamera when the drag event ends.
    /// </summary>

    void OnDragEnd()
    {
        if (!enabled || mTouchID != UICamera.currentTouchID)
            return;
        // The object under the touch when released becomes the drop surface; it may be null.
        OnDragDropRelease(UICamera.hoveredObject);
    }

    /// <summary>
    /// This function is called when the parent drags the object.
    /// </summary>
    //克隆对象OnDragStart执行之下就执行OnDragDropStart
    protected virtual void OnDragDropStart()
    {
        // A clone's start callback was already raised with the clone in OnDragStart, so only a
        // non-cloning item raises it here, with null.
        if (cloneOnDrag == false && DragDropStartCallBack != null)
        {
            DragDropStartCallBack(null);
        }

        // When set, the item is neither reparented nor has its touch ID recorded, so OnDrag and
        // OnDragEnd never get past their touch check.
        if (notUseNGUIStart)
        {
        }
        else
        {
            // Disable the drag scroll view
            if (mDragScrollView != null) mDragScrollView.enabled = false;

            // Disable the collider so that it doesn't intercept events
            if (mCollider != null) mCollider.enabled = false;

            // Remember the touch ID
            mTouchID = UICamera.currentTouchID;

            // It's now being dragged
            // Find the draggable parent
            mParent = mTrans.parent;
            // Parents are looked up before any reparenting so they describe the item's original
            // place in the hierarchy.
            mRoot = NGUITools.FindInParents<UIRoot>(mParent);
            mGrid = NGUITools.FindInParents<UIGrid>(mParent);
            mTable = NGUITools.FindInParents<UITable>(mParent);

            // If we have a dragging root set, reparent this transform so it isn't
            //被克隆物体还没有添加  我们在这个路径上挂载了UI大窗口     所以先添加而被克隆物体在这和克隆物体都是同样的做法
            // constrained by panels and the likes.
            ////这里是作用场景:游戏中头部5个按钮，点击任何按钮都提示物品被拖出来或移出去是遮罩问题
            if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;

            // Don't let scale and rotation affect dragging
            Vector3 pos = mTrans.localPosition;
            // Zeroing z keeps the item on the UI plane after it moves under the drag root.
            pos.z = 0f;
            mTrans.localPosition = pos;

            // Notify the widgets that the parent has been changed
            NGUITools.MarkParentAsChanged(gameObject);
        }
    }

    /// <summary>
    /// Drag make the dragged object follow the mouse.
    /// </summary>

    protected virtual void OnDragDropMove(Vector3 delta)
    {

        if (notUseNGUIMove)
        {
        }
        else
        {
            // The delta has already been scaled by pixelSizeAdjustment, so it is in the root's
            // local units.
            mTrans.localPosition += delta;
        }

        if (DragDropMoveCallBack != null)
        {
            DragDropMoveCallBack(delta, null);
        }
    }

    /// <summary>
    /// Manual way to destroy the clone
    /// </summary>
    public void DestroyClone()
    {
        // Destroys the object this component sits on; meant to be called on the clone.
        GameObject cloneObj = this.gameObject;
        NGUITools.Destroy(cloneObj);
    }

    /// <summary>
    /// This function is called when the drag event ends.
    /// </summary>
    //克隆对象OnDragEnd执行之后的OnDragDropRelease方法
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (notUseNGUIReleace)
        {
            mTouchID = int.MinValue;
            if (mCollider != null) mCollider.enabled = true;
            if (mDragScrollView != null) mDragScrollView.enabled = true;
        }
        else if (cloneOnDrag == false)
        {
            // Clearing the touch ID first lets a new drag start even though the rest of the
            // release is still running.
            mTouchID = int.MinValue;

            // Re-enable the collider
            if (mCollider != null) mCollider.enabled = true;

            // Is this item being dragged over a valid drop target?
            UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

            if (container != null)
            {
                // A container's reparentTarget wins over the container's own transform.
                mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
                Vector3 pos = mTrans.localPosition;
                pos.z = 0f;
                mTrans.localPosition = pos;
            }
            else
            {
                // Doesn't seem to be a valid drop target -- put it back into its original parent
                mTrans.parent = mParent;
            }
            //拖到到容器里面
            // Update the grid and table references
            mParent = mTrans.parent;
            // The grid and table are found again because the item may now sit under a different
            // parent.
            mGrid = NGUITools.FindInParents<UIGrid>(mParent);
            mTable = NGUITools.FindInParents<UITable>(mParent);

            // Re-enable the drag scroll view
            if (mDragScrollView != null) mDragScrollView.enabled = true;

            // Notify the widgets that the parent has been changed
            NGUITools.MarkParentAsChanged(gameObject);
        }
        else
        {
            // A dragged clone is destroyed on release unless notDestroyImmediate is set, in which
            // case the caller must remove it, for example with DestroyClone.
            if (notDestroyImmediate != true)
            {
                //直接Remove掉
                NGUITools.Destroy(gameObject);
            }
        }

        if (DragDropReleaseCallBack != null)
        {
            // Raised on every release, including when the NGUI handling was skipped, always with a
            // null clone argument.
            DragDropReleaseCallBack(surface, null);
        }
    }
}
