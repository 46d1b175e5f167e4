/*
 * Reports the horizontal direction of a drag on this object. NGUI's OnDrag records whether the
 * last move went left or right. On release, OnPress passes that direction to OnDragFinished once
 * and then resets it.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
[Hotfix(HotfixFlag.Stateless)]
public class MySpinWithMouse : MonoBehaviour 
{
    public DragFinishedDelegate OnDragFinished;
    public delegate void DragFinishedDelegate(eDragScrollType scrollType);
    public Transform target;
    public float speed = 1f;
    Transform mTrans;
    bool bIsPressed = false;
    eDragScrollType scrollType = eDragScrollType.None;

    void Start()
    {
        mTrans = transform;
    }

    void OnPress(bool pressed)
    {
        bIsPressed = pressed;
        if (!bIsPressed)
        {
            if (scrollType != eDragScrollType.None)
            {
                // Only a press that recorded a drag reaches the callback, so a plain tap never
                // fires it. OnDragFinished must be assigned before any drag ends.
                OnDragFinished(scrollType);
                scrollType = eDragScrollType.None;
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        // Clearing the click notification stops the release at the end of a drag from also
        // counting as a click.
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        // A positive x delta is stored as HorizontalLeft and a negative one as HorizontalRight. A
        // zero x delta keeps the previous value.
        if (delta.x > 0)//向左
        {
            scrollType = eDragScrollType.HorizontalLeft;
        }
        else if (delta.x < 0)//向右
        {
            scrollType = eDragScrollType.HorizontalRight;
        }
    }
}
