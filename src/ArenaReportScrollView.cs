/*
 * Vertical scroll view that reuses a small set of row components for a longer log list. On each
 * drag step it sorts the rows by height, then moves rows that have passed a threshold to the other
 * end and gives them the next or previous log entry. Init must be called before the first drag,
 * because MoveRelative reads the lists it stores.
 */
using System;
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;

/// <summary>
/// 战报 scrollview 
/// </summary>
[Hotfix]
[LuaCallCSharp]
public class ArenaReportScrollView : UIScrollView
{
    public int mItemWidth = 100;
    private float offsetY = 0;
    private int dataCount = 0;
    private float positionY;
    public Transform DynamicComponent;
    private float localY;
    private List<CArenaLogInfo> dataList ;
    private List<ArenaBattleFieldComponent> childList ;//dynamiclist item列表 

    private List<ArenaBattleFieldComponent> moveList = new List<ArenaBattleFieldComponent>();
    public int itemCount = 6;//dynamiclist item个数

    public override void MoveRelative(Vector3 relative)
    {
        // Each step is limited to 50 units either way before the base move, which bounds how far
        // rows travel between recycle checks.
        relative.y = Mathf.Clamp(relative.y, -50, 50);
        base.MoveRelative(relative);
        // Sorted by descending y, so index 0 is the top row and the last index is the bottom row.
        childList.Sort((ArenaBattleFieldComponent a, ArenaBattleFieldComponent b) =>
        {
            Vector3 tempb = b.GetPosition();
            return (tempb.y).CompareTo(a.GetPosition().y);
        });//排序
        moveList.Clear();
        // Dragging up: the bottom row's |y| divided by mItemWidth is the data index it shows. With
        // width 100 and the bottom row at -500, count is 5. Top rows whose summed y is at or above
        // offsetY move below it, to -(100*(i+1)+500), and take entries 6, 7 and so on, stopping at
        // the last entry.
        if (relative.y > 0)
        {
            Transform tempItem = childList[childList.Count - 1].GetTransform();
            positionY = tempItem.localPosition.y;
            positionY = Mathf.Abs(positionY);

            //已隐藏在scrollview外的item个数
            int count = (int)(positionY / mItemWidth);

            if (count < dataCount - 1)
            {
                for (int j = 0, count1 = childList.Count; j < count1; j++)
                {
                    tempItem = childList[j].GetTransform();
                    // The row, scroll view and dynamic component local y values are summed before
                    // the comparison with offsetY.
                    localY = tempItem.localPosition.y + transform.localPosition.y + DynamicComponent.localPosition.y;

                    if (localY < offsetY)//需要移动的模块
                    {
                        break;
                    }

                    moveList.Add(childList[j]);
                }
            }

            for (int i = 0, count2 = moveList.Count; i < count2;i++)
            {
                if (count >= dataCount - 1)
                {
                    break;
                }
                count++;
                moveList[i].GetTransform().localPosition = new Vector3(0, -(mItemWidth * (i + 1) + positionY), 0);
                moveList[i].SetItemInfo(dataList[count]);
            }
        }
        else if (relative.y < 0)
        {
            // Dragging down mirrors this. The top row's |y| gives count. Bottom rows at or below
            // -offsetY move above it and take entries count-1 and lower, down to entry 0.
            Transform tempItem = childList[0].GetTransform();
            positionY = tempItem.localPosition.y;
            positionY = Mathf.Abs(positionY);
            int count = (int)(positionY / mItemWidth);

            if (count > 0)
            {
                for (int j = childList.Count - 1; j >= 0; j--)
                {
                    tempItem = childList[j].GetTransform();
                    localY = tempItem.localPosition.y + transform.localPosition.y + DynamicComponent.localPosition.y;
                    if (localY > -offsetY)//需要移动的模块
                    {
                        break;
                    }

                    moveList.Add(childList[j]);
                }
            }


            for (int i = 0, count2 = moveList.Count; i < count2; i++)
            {
                if (count <= 0)
                {
                    break;
                }
                count--;
                moveList[i].GetTransform().localPosition = new Vector3(0, -(positionY - mItemWidth * (i + 1)), 0);
                moveList[i].SetItemInfo(dataList[count]);

            }
        }
        if (mMovePanelCallBack != null)
        {
            mMovePanelCallBack();   
        }
    }
    public void Init(List<ArenaBattleFieldComponent> component, List<CArenaLogInfo> reportlist)
    {
        itemCount = 6;
        dataCount = reportlist.Count;
        childList = component;
        dataList = reportlist;
        itemCount = dataCount < itemCount ? itemCount : dataCount;
        // This is integer arithmetic: a width of 100 gives 450 and a width of 101 gives 454, about
        // four and a half rows.
        offsetY = 9 * mItemWidth / 2;
    }
    public delegate void MovePanelCallBack();
    public MovePanelCallBack mMovePanelCallBack;//移动scrollview后，回调函数
}
