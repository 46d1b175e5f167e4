/*
 * Turns an NGUI scroll view into a recycling carousel of skill entries: a fixed pool of
 * SkillLearnComponent items is rebound to a longer stSkillInfo list as the user drags. Init must
 * run first to supply the pool and the data. Each drag step (MoveRelative) and each spring
 * adjustment (AdjustSpring) sorts the pool by x, moves items that have scrolled past offsetX on
 * one side to the far end of the other side, and rebinds them to the next or previous data entry.
 * Both then restack the DynamicComponent children so that panels nearer the center get higher
 * depth and smaller z, record the nearest one as tfCenter, and fire mMovePanelCallBack.
 */
using XLua;
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;
[Hotfix(HotfixFlag.Stateless)]
[ExecuteInEditMode]
[RequireComponent(typeof(UIPanel)), LuaCallCSharp(GenFlag.No)]
public class SkillScrollView : UIScrollView
{
    /// <summary>
    /// Invoked at the end of every MoveRelative call, and of every AdjustSpring call that passes
    /// its null check.
    /// </summary>
    public delegate void MovePanelCallBack();

    /// <summary>
    /// Scratch reference reused for each tracked child during restacking; it holds no state between
    /// calls.
    /// </summary>
    private UIPanel mUiPanel;
    //中心元素
    public Transform tfCenter;
    //根据此偏移量判断哪些物体属于移动队列
    private float offsetX;
    //天赋总数据量
    int dataCount;

    /// <summary>
    /// X of the edge item found in the latest pass, used as the anchor when recycled items are
    /// placed.
    /// </summary>
    float positionX;

    //用于比较item在scrollview中的前后位置  已排次序
    private List<Transform> tfList = new List<Transform>();

    //用于初始化元素的深度  
    public int mDepth = 1;

    /// <summary>
    /// Spacing between items; it sets offsetX and the fallback data index positionX / mItemWidth.
    /// </summary>
    int mItemWidth = 100;
    //物体子集合
    List<SkillLearnComponent> childList;
    //数据集合
    List<stSkillInfo> dataList;
    //存储将要移动的物体
    List<SkillLearnComponent> moveList = new List<SkillLearnComponent>();

    //动态组件的位置项
    public Transform DynamicComponent;

    public MovePanelCallBack mMovePanelCallBack;

    /// <summary>
    /// Must run before any drag, since MoveRelative uses childList and dataList without a null
    /// check and needs at least one item; a null partner gives dataCount 0.
    /// </summary>
    public void Init(List<SkillLearnComponent> component, List<stSkillInfo> partner)
    {
        if (partner == null)
            dataCount = 0;
        else
            dataCount = partner.Count;

        childList = component;
        dataList = partner;
        // Integer arithmetic gives 3 * 100 / 2 = 150; an odd width truncates, e.g. 101 gives 151.
        offsetX = 3 * mItemWidth / 2;

        // 打开裁剪
        GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
        // In NGUI the Vector4 is the clip center (0,0) and size, so the visible area is 450 by 402
        // units around the panel origin.
        GetComponent<UIPanel>().baseClipRegion = new Vector4(0,0,450,402);
    }


    //移动复位
    public override void MoveRelative(Vector3 relative)
    {
        // Caps a single drag step at 50 units, half of mItemWidth.
        relative.x = Mathf.Clamp(relative.x, -50f, 50f);
        base.MoveRelative(relative);
        // After sorting, index 0 is the leftmost item and the last index is the rightmost; the
        // edge lookups and the scans below rely on this order.
        childList.Sort((a, b) => a.GetTransform().localPosition.x.CompareTo(b.GetTransform().localPosition.x));
        moveList.Clear();

        if (relative.x < 0)//向右拖
        {
            //获取最右边的物体，从这里开始搜索
            Transform child = childList[childList.Count - 1].GetTransform();
            positionX = child.localPosition.x;
            // Fallback index used only when no data entry matches the edge item's skill id; in the
            // loop below, the last match wins.
            int temp3 = (int)(positionX / mItemWidth);
            //获取最右边的天赋的下标
            SkillLearnComponent skillItem = childList[childList.Count - 1];

            for (int i = 0; i < dataCount; i++)
            {
                if (dataList[i].uiSkillID == skillItem.GetSkillId)
                {
                    temp3 = i;
                }
            }
            // Recycling happens only while data remains beyond the rightmost item.
            if (temp3 < dataCount - 1)
            {
                //从最右边的物体开始找，找出属于魔移动队列的物体
                for (int i = 0, cal = childList.Count; i < cal; i++)
                {
                    // The child's x plus the scroll and DynamicComponent offsets is compared with
                    // -150; the scan stops at the first child inside that bound, so only a leading
                    // run of the sorted list is collected.
                    child = childList[i].GetTransform();
                    //如果物体位置减去移动的距离达到偏移量的要求
                    if (child.localPosition.x + base.transform.localPosition.x + DynamicComponent.localPosition.x > -offsetX)
                        break;
                    else
                        moveList.Add(childList[i]);
                }
            }



            // Example: rightmost at x 300 showing entry 5 of 10, with two items collected; they
            // move to 400 and 500 and show entries 6 and 7.
            for (int i = 0, cal = moveList.Count; i < cal; i++)
            {
                // When the data runs out, the remaining collected items stay where they are.
                if (temp3 >= dataCount - 1)
                    break;
                temp3++;
                moveList[i].GetTransform().localPosition = new Vector3((mItemWidth) * (i + 1) + positionX, 0, 0);
                moveList[i].InitSkillLearn(dataList[temp3], this);
            }
        }
        else if (relative.x > 0)//向左拖
        {


            //获取最左边的物体，从这里开始搜索
            Transform child = childList[0].GetTransform();
            positionX = child.localPosition.x;

            int temp3 = (int)(positionX / mItemWidth);

            //获取最左边的天赋的下标
            SkillLearnComponent skillItem = childList[0];

            for (int i = 0; i < dataCount; i++)
            {
                if (dataList[i].uiSkillID == skillItem.GetSkillId)
                {
                    temp3 = i;
                }
            }

            // Mirror of the rightward case: recycling happens only if entries exist before the
            // leftmost item, and the scan runs from the right end.
            if (temp3 > 0)
            {
                //从最左边的物体开始找，找出属于魔移动队列的物体
                for (int i = childList.Count - 1; i >= 0; i--)
                {
                    child = childList[i].GetTransform();

                    //如果物体位置加上移动的距离达到偏移量的要求
                    if (child.localPosition.x + base.transform.localPosition.x + DynamicComponent.localPosition.x < offsetX)
                        break;
                    else
                        moveList.Add(childList[i]);
                }
            }


            for (int i = 0, cal = moveList.Count; i < cal; i++)
            {
                if (temp3 <= 0)
                    break;
                //修改下标，初始化物体，修改位置
                temp3--;

                // Example: leftmost at x -300 showing entry 4; collected items go to -400 and -500
                // with entries 3 and 2.
                moveList[i].GetTransform().localPosition = new Vector3(positionX - mItemWidth * (i + 1), 0, 0);
                moveList[i].InitSkillLearn(dataList[temp3], this);
            }

        }

        // Built once from the direct children of DynamicComponent; children added later are picked
        // up only after CenterOnFirst clears the list.
        if (tfList.Count == 0)
        {
            //初始化列表
            Transform t = DynamicComponent;
            for (int i = 0, cal = t.childCount; i < cal; i++)
            {
                tfList.Add(t.GetChild(i));
            }

        }

        //排次序
        tfList.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));

        //用于缓存最小值
        float min = float.MaxValue;
        //当前元素中心坐标值
        var centerx = 0f;
        //用于缓存元素Transform
        Transform obj = null;
        int depth = mDepth;
        for (int i = 0, cal = tfList.Count; i < cal; i++)
        {
            mUiPanel = tfList[i].GetComponent<UIPanel>();
            if (mUiPanel == null)
            {
                continue;
            }

            // Distance from the view center; it also sets z to distance times 3, e.g. 100 gives z
            // 300.
            centerx = Mathf.Abs(tfList[i].localPosition.x + mTrans.localPosition.x);


            //设置z轴,客户端需求  距离现实中心点距离越远  深度越低
            tfList[i].localPosition = new Vector3(tfList[i].localPosition.x, tfList[i].localPosition.y, centerx / 100f * 300);

            // min holds the previous item's distance, not the overall minimum, because both
            // branches set it. For distances 200, 100, 0, 100, 200 with mDepth 1, depths become 2,
            // 3, 4, 3, 2, and obj ends on the third item.
            if (centerx < min)
            {
                mUiPanel.depth = depth += 1;
                min = centerx;
                obj = tfList[i];
            }
            else
            {
                mUiPanel.depth = depth -= 1;
                min = centerx;
            }
        }

        // Either branch leaves tfCenter equal to obj, which is null when no tracked child has a
        // UIPanel.
        if (tfCenter == null)
        {
            tfCenter = obj;
        }
        else if (tfCenter != obj)
        {
            tfCenter = obj;
        }
        if (mMovePanelCallBack != null)
            mMovePanelCallBack();
    }

    /// <summary>
    /// Runs the same recycling and restacking as MoveRelative, but it neither clamps relative nor
    /// moves the panel itself. It returns early if Init has not supplied childList.
    /// </summary>
    public override void AdjustSpring(Vector3 relative)
    {

        if (childList == null)
        {
            return;
        }

        //此处的代码和move代码基本一样
        //唯一不同的地方就是Init函数调用的时候，滑块由移动变成了弹起
        {
            childList.Sort((a, b) => a.GetTransform().localPosition.x.CompareTo(b.GetTransform().localPosition.x));
            moveList.Clear();
            if (relative.x < 0)//向右拖
            {
                Transform child = childList[childList.Count - 1].GetTransform();
                positionX = child.localPosition.x;
                int temp3 = (int)(positionX / mItemWidth);
                SkillLearnComponent skillItem = childList[childList.Count - 1];

                for (int i = 0; i < dataCount; i++)
                {
                    if (dataList[i].uiSkillID == skillItem.GetSkillId)
                    {
                        temp3 = i;
                    }
                }
                if (temp3 < dataCount - 1)
                {
                    for (int i = 0, cal = childList.Count; i < cal; i++)
                    {
                        child = childList[i].GetTransform();
                        if (child.localPosition.x + base.transform.localPosition.x + DynamicComponent.localPosition.x > -offsetX)
                            break;
                        else
                            moveList.Add(childList[i]);
                    }
                }



                for (int i = 0, cal = moveList.Count; i < cal; i++)
                {
                    if (temp3 >= dataCount - 1)
                        break;
                    temp3++;
                    moveList[i].GetTransform().localPosition = new Vector3((mItemWidth) * (i + 1) + positionX, 0, 0);
                    moveList[i].InitSkillLearn(dataList[temp3], this);
                }
            }
            else if (relative.x > 0)//向左拖
            {
                Transform child = childList[0].GetTransform();
                positionX = child.localPosition.x;

                int temp3 = (int)(positionX / mItemWidth);
                SkillLearnComponent skillItem = childList[0];

                for (int i = 0; i < dataCount; i++)
                {
                    if (dataList[i].uiSkillID == skillItem.GetSkillId)
                    {
                        temp3 = i;
                    }
                }

                if (temp3 > 0)
                {
                    for (int i = childList.Count - 1; i >= 0; i--)
                    {
                        child = childList[i].GetTransform();

                        if (child.localPosition.x + base.transform.localPosition.x + DynamicComponent.localPosition.x < offsetX)
                            break;
                        else
                            moveList.Add(childList[i]);
                    }
                }

                for (int i = 0, cal = moveList.Count; i < cal; i++)
                {
                    if (temp3 <= 0)
                        break;
                    temp3--;

                    moveList[i].GetTransform().localPosition = new Vector3(positionX - mItemWidth * (i + 1), 0, 0);
                    moveList[i].InitSkillLearn(dataList[temp3], this);
                }

            }
        }

        if (tfList.Count == 0)
        {
            //初始化列表
            Transform t = DynamicComponent;
            for (int i = 0, cal = t.childCount; i < cal; i++)
            {
                tfList.Add(t.GetChild(i));
            }

        }

        //排次序
        tfList.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));

        //用于缓存最小值
        float min = float.MaxValue;
        //当前元素中心坐标值
        var centerx = 0f;
        //用于缓存元素Transform
        Transform obj = null;
        int depth = mDepth;
        for (int i = 0, cal = tfList.Count; i < cal; i++)
        {
            mUiPanel = tfList[i].GetComponent<UIPanel>();
            if (mUiPanel == null)
            {
                continue;
            }

            centerx = Mathf.Abs(tfList[i].localPosition.x + mTrans.localPosition.x);


            //设置z轴,客户端需求  距离现实中心点距离越远  深度越低
            tfList[i].localPosition = new Vector3(tfList[i].localPosition.x, tfList[i].localPosition.y, centerx / 100f * 300);

            if (centerx < min)
            {
                mUiPanel.depth = depth += 1;
                min = centerx;
                obj = tfList[i];
            }
            else
            {
                mUiPanel.depth = depth -= 1;
                min = centerx;
            }
        }

        if (tfCenter == null)
        {
            tfCenter = obj;
        }
        else if (tfCenter != obj)
        {
            tfCenter = obj;
        }
        if (mMovePanelCallBack != null)
            mMovePanelCallBack();
    }

    //根据给定的天赋id取出相应的物体
    public SkillLearnComponent GetCompenentFromSkillID(uint id)
    {
        // Only items recycled by the latest move or spring pass are searched; any other id returns
        // null.
        foreach (var obj in moveList)
        {
            if (obj.GetSkillId == id)
                return obj;
        }
        return null;
    }

    //判断给定的物体是否为中间物体
    public bool isCenter(Transform mTf)
    {
        // A null on either side counts as not centered.
        if (mTf == null || tfCenter == null)
        {
            return false;
        }
        return mTf == tfCenter;
    }

    //当前中心物体
    public Transform centerObj
    {
        // Setting the center directly is overwritten by the next move or spring pass.
        set
        {
            tfCenter = value;
        }
        get
        {
            return tfCenter;
        }
    }

    public Transform GetCenter()
    {
        return tfCenter;
    }

    /// <summary>
    /// Clears the cached child list and center so the next pass rebuilds them, and calls the base
    /// move so that no recycling, restacking or callback runs. Because NGUI adds the offset to the
    /// current position, the panel lands at relative.
    /// </summary>
    public void CenterOnFirst(Vector3 relative)
    {
        tfList.Clear();
        tfCenter = null;
        base.MoveRelative(relative - base.transform.localPosition);
    }

}
