/*
 * Scroll view for one friend-operation tab that recycles a fixed set of item components rather
 * than keeping one per row. Init takes the components, the data rows and a clip region and derives
 * two recycling thresholds. It must run before any drag, because MoveRelative and OnDragFinish
 * read childList. Each MoveRelative shifts the content, then moves components that left the view
 * to the far end and rebinds them to the next rows; rows sit 100 apart, with row n at y = -100·n.
 * OnDragFinish arms and fires mTurnPage at the list's edges, and RestrictWithinBounds pulls the
 * content back into the clip area.
 */
using UnityEngine;
using System.Collections.Generic;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class FriendOperationScrollView : UIScrollView  //将点击拖动翻页功能分离出来
{
    private int dataCount;
    private float positionY;//重要属性，下面的滚动列表的实时y值

    private List<FriendOperationComponent> childList;

    private List<stFriendInfo> dataList;

    /// <summary>
    /// Row spacing. A component's row is |y / mItemHeight|, and the mediator uses the same 100 when
    /// it binds rows after a reposition.
    /// </summary>
    private int mItemHeight = 100;

    /// <summary>
    /// downY and upY are on-screen y limits computed in Init; an item beyond them gets recycled.
    /// </summary>
    private float downY;
    private float upY;
    /// <summary>
    /// Direction of the last nonzero move: 1 for up, -1 for down. OnDragFinish reads it.
    /// </summary>
    private int dragDir;
    /// <summary>
    /// Set when a drag ends near an edge. The next drag finish fires mTurnPage with that drag's
    /// direction, whichever it is, and then clears the flag.
    /// </summary>
    private bool isDragFinish;

    public delegate void TurnPage(int dir);
    public TurnPage mTurnPage;

    public Transform DynamicComponent;

    private List<FriendOperationComponent> moveList = new List<FriendOperationComponent>();
    
    /// <summary>
    /// The local position is zeroed first, so the thresholds depend only on cr. For the TJ clip
    /// region (-159, -69, 676, 570), downY = -69 - 570 - 100 = -739 and upY = -69 + 100 = 31.
    /// </summary>
    public void Init(List<FriendOperationComponent> component, List<stFriendInfo> friend, Vector4 cr)
    {
        dataCount = friend.Count;
        childList = component;
        dataList = friend;

        transform.localPosition = UnityEngine.Vector3.zero;

        if (mPanel != null)
        {
            mPanel.baseClipRegion = cr;
        }

        downY = transform.localPosition.y + cr.y - cr.w - mItemHeight;
        upY = transform.localPosition.y + cr.y + mItemHeight;


        onDragFinished = OnDragFinish;
    }

    /// <summary>
    /// An upward drag arms the flag when it ends with the lowest item above -100 on screen. A
    /// downward drag arms it when the highest item is below -200. With no components, the min or
    /// max search keeps its starting value, so either branch arms.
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

            float positionY = float.MaxValue;
            for (int i = 0, count = childList.Count; i < count; i++)
            {
                if (childList[i].GetPositionX().y < positionY)
                {
                    positionY = childList[i].GetPositionX().y;
                }
            }

            if (positionY + transform.localPosition.y + DynamicComponent.localPosition.y > -100)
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
    /// Each step is clamped to ±50 before the content moves, so one call moves at most half a row.
    /// The children are then sorted by y in ascending order, with the bottom item first.
    /// </summary>
    public override void MoveRelative(Vector3 relative)
    {
        relative.y = Mathf.Clamp(relative.y, -50, 50);

        base.MoveRelative(relative);

        childList.Sort((FriendOperationComponent a, FriendOperationComponent b) =>
        {
            return a.GetPositionX().y.CompareTo(b.GetPositionX().y);
        });

        moveList.Clear();

        // Moving down: the top item's row comes from its y, so y = -300 gives row 3. Bottom items
        // whose on-screen y is at or below downY are placed above the top at -200, -100 and so on,
        // bound to rows 2 and 1, stopping once row 0 is reached.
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
            // Moving up mirrors this: a bottom item at y = -500 gives row 5. With 8 rows, top
            // items at or above upY go to -600 and -700, bound to rows 6 and 7, and stop at the
            // last row.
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
    /// edge. With cr.y = -69 and cr.w = 570, the top is -69 + 285 = 216, so a content top of 236
    /// gives an offset of -20. Otherwise NGUI's constrain offset is used, with disabled axes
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
                    // The direct path goes through this class's MoveRelative, so only up to 50 of
                    // a larger correction is applied per call, and items recycle as they would
                    // during a drag.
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
