/*
 * Recycling scroll view for FriendComponent items that matches FriendOperationScrollView, except
 * that Init sets a fixed clip region. A small pool of components stands in for all rows: each drag
 * step moves the content, re-sorts the pool by y, and moves items that left the view to the
 * opposite end, where they are rebound to the neighbouring data rows. Init must run before any
 * drag, since the drag code reads childList and dataList. Drag-finish edge detection feeds
 * mTurnPage, and RestrictWithinBounds keeps the content inside the clip area.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class FriendScrollView : UIScrollView  //将点击拖动翻页功能分离出来
{
    private int dataCount;
    private float positionY;//重要属性，下面的滚动列表的实时y值

    private List<FriendComponent> childList;

    private List<stFriendInfo> dataList;

    /// <summary>
    /// Row spacing: row n sits at y = -100·n, so a component's row is |y / 100|.
    /// </summary>
    private int mItemHeight = 100;

    /// <summary>
    /// Recycling limits in on-screen y, computed in Init from the clip region.
    /// </summary>
    private float downY;
    private float upY;
    /// <summary>
    /// 1 after an upward move, -1 after a downward one; a zero move leaves it unchanged.
    /// </summary>
    private int dragDir;
    private bool isDragFinish;

    public delegate void TurnPage(int dir);
    public TurnPage mTurnPage;

    public Transform DynamicComponent;

    private List<FriendComponent> moveList = new List<FriendComponent>();
    
    public void Init(List<FriendComponent> component, List<stFriendInfo> friend)
    {
        dataCount = friend.Count;
        childList = component;
        dataList = friend;

        transform.localPosition = UnityEngine.Vector3.zero;

        // Fixed clip region (centre x, centre y, width, height). Because the local position was
        // just zeroed, downY = -4 - 468 - 100 = -572 and upY = -4 + 100 = 96.
        Vector4 cr = new Vector4(-155.0f, -4f, 688.0f, 468.0f);

        if (mPanel != null)
        {
            mPanel.baseClipRegion = cr;
        }

        downY = transform.localPosition.y + cr.y - cr.w - mItemHeight;
        upY = transform.localPosition.y + cr.y + mItemHeight;


        onDragFinished = OnDragFinish;
    }

    /// <summary>
    /// A drag ending near an edge only arms isDragFinish; mTurnPage fires when the next drag
    /// finishes, with that drag's direction.
    /// </summary>
    private void OnDragFinish()
    {
        if (dragDir == 1)
        {
            if (isDragFinish)
            {
                if (mTurnPage != null)
                {
                    mTurnPage(dragDir);
                }
                isDragFinish = false;
                return;
            }

            // Lowest item's y. With an empty list it stays float.MaxValue, so the check below
            // always arms.
            float positionY = float.MaxValue;
            for (int i = 0, count = childList.Count; i < count; i++)
            {
                if (childList[i].GetPositionX().y < positionY)
                {
                    positionY = childList[i].GetPositionX().y;
                }
            }

            if (positionY+ transform.localPosition.y + DynamicComponent.localPosition.y > -100)
            {
                isDragFinish = true;
            }
        }
        else if (dragDir == -1)
        {
            if (isDragFinish)
            {
                if (mTurnPage != null)
                {
                    mTurnPage(dragDir);
                }
                isDragFinish = false;
                return;
            }

            // Highest item's y. With an empty list it stays float.MinValue, so the check below
            // always arms.
            float positionY = float.MinValue;

            for (int i = 0, count = childList.Count; i < count; i++)
            {
                if (childList[i].GetPositionX().y > positionY)
                {
                    positionY = childList[i].GetPositionX().y;
                }
            }

            if (positionY + transform.localPosition.y + DynamicComponent.localPosition.y < -200)
            {
                isDragFinish = true;
            }
        }
    }
    /// <summary>
    /// The step is clamped to ±50, so a fling of 120 moves only 50 in this call. The sort puts the
    /// bottom item first and the top item last, which is what both recycling branches rely on.
    /// </summary>
    public override void MoveRelative(Vector3 relative)
    {
        relative.y = Mathf.Clamp(relative.y, -50, 50);

        base.MoveRelative(relative);

        childList.Sort((FriendComponent a, FriendComponent b) => 
        {
            return a.GetPositionX().y.CompareTo(b.GetPositionX().y);
        });

        moveList.Clear();

        // Moving down reveals earlier rows. With the top item at y = -200 (row 2), the first two
        // bottom items at or below downY move to -100 and 0 and take rows 1 and 0. Any further
        // candidates stay put.
        if (relative.y < 0)
        {
            dragDir = -1;
            Transform t = childList[childList.Count - 1].GetTransform();
            positionY = t.localPosition.y;

            int dataIndex = Mathf.Abs((int)(positionY / mItemHeight));

            if (dataIndex > 0)
            {
                for (int i = 0, count = childList.Count; i < count; i++)
                {
                    t = childList[i].GetTransform();
                    if ((t.localPosition.y + transform.localPosition.y + DynamicComponent.localPosition.y) > (downY))
                    {
                        break;
                    }

                    moveList.Add(childList[i]);
                }

                for (int i = 0, count = moveList.Count; i < count; i++)
                {
                    if (dataIndex <= 0)
                    {
                        break;
                    }
                    dataIndex--;
                    moveList[i].GetTransform().localPosition = new Vector3(0, (mItemHeight * (i + 1)) + positionY, 0);
                    moveList[i].initFriend(dataList[dataIndex]);
                }
            }
        }
        else if (relative.y > 0)
        {
            // Moving up reveals later rows. With the bottom item at y = -700 (row 7) and 9 rows,
            // the first top item at or above upY moves to -800 with row 8, and the loop stops at
            // the last row.
            dragDir = 1;
            Transform t = childList[0].GetTransform();
            positionY = t.localPosition.y;
            int dataIndex = Mathf.Abs((int)(positionY / mItemHeight));

            if (dataIndex < dataCount - 1)
            {
                for (int i = childList.Count - 1; i >= 0; i--)
                {
                    t = childList[i].GetTransform();
                    if ((t.localPosition.y + transform.localPosition.y + DynamicComponent.localPosition.y) < (upY))
                    {
                        break;
                    }

                    moveList.Add(childList[i]);
                }

                for (int i = 0, count = moveList.Count; i < count; i++)
                {
                    if (dataIndex >= dataCount - 1)
                    {
                        break;
                    }
                    dataIndex++;
                    moveList[i].GetTransform().localPosition = new Vector3(0, positionY - (mItemHeight * (i + 1)), 0);
                    moveList[i].initFriend(dataList[dataIndex]);
                }
            }
        }
    }

    /// <summary>
    /// When the content is shorter than the clip height, its top is aligned with the clip's top
    /// edge. For a clip centre of -4 and height 468, the top is -4 + 234 = 230, so a content top of
    /// 250 gives an offset of -20. Otherwise NGUI's constrain offset is used, with disabled axes
    /// zeroed. Offsets of 1 or less are ignored.
    /// </summary>
    public override bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Bounds b = bounds;
        Vector3 offset;
        Vector4 cr = mPanel.finalClipRegion;
        float hh = cr.w * 0.5f;

        if (cr.w > b.size.y)
        {
            offset = new Vector3(0f, cr.y + hh - b.max.y, 0f);

            if (offset.magnitude > 1.0f)
            {
                if (!instant && dragEffect == DragEffect.MomentumAndSpring)
                {
                    Vector3 pos = mTrans.localPosition + offset;
                    pos.x = Mathf.Round(pos.x);
                    pos.y = Mathf.Round(pos.y);
                    SpringPanel.Begin(mPanel.gameObject, pos, 13f);
                }
                else
                {
                    // The direct path goes through this class's MoveRelative, which clamps y to
                    // ±50 and recycles items, so a larger correction is only partly applied in one
                    // call.
                    MoveRelative(offset);
                    mMomentum = Vector3.zero;
                    mScroll = 0f;
                }
                return true;
            }
        }
        else
        {
            offset = mPanel.CalculateConstrainOffset(b.min, b.max);
            if (!horizontal) offset.x = 0f;
            if (!vertical) offset.y = 0f;

            if (offset.magnitude > 1.0f)
            {
                if (!instant && dragEffect == DragEffect.MomentumAndSpring)
                {
                    Vector3 pos = mTrans.localPosition + offset;
                    pos.x = Mathf.Round(pos.x);
                    pos.y = Mathf.Round(pos.y);
                    SpringPanel.Begin(mPanel.gameObject, pos, 13f);
                }
                else
                {
                    MoveRelative(offset);
                    mMomentum = Vector3.zero;
                    mScroll = 0f;
                }
                return true;
            }
        }

        return false;
    }

}
