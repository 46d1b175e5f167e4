/*
 * Extends the scroll view so that each move or spring step rescales the wheel's items by their
 * distance from center. It reports through mChangeValueCallBack whenever a different item becomes
 * the nearest, and BuyGemMediator sets DynamicComponent and the callback before the wheel is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class BuyGemScrollView : UIScrollView
{
    public delegate void ChangeValueCallBack(Transform tf);
    private Transform tfCenter;
    public ChangeValueCallBack mChangeValueCallBack;
    public  Transform DynamicComponent=null;
    private List<Transform> tfList = new List<Transform>();
    public override void MoveRelative(Vector3 relative)
    {
        base.MoveRelative(relative);
        CheckScrollView();
    }

    public override void AdjustSpring(Vector3 relative)
    {
        base.AdjustSpring(relative);
       CheckScrollView();
    }

    void CheckScrollView()
    {
        // Children are gathered only while the list is empty, so the container must be filled
        // before the first move.
        if (tfList.Count == 0 && DynamicComponent != null)
        {
            for (int i = 0; i < DynamicComponent.childCount; i++)
            {
                tfList.Add(DynamicComponent.GetChild(i));                
            }
        }
        // Sorting by height makes the offsets along the list fall to a minimum and then rise.
        // Comparing each offset with the previous one, from the top item down, therefore leaves tf
        // at the closest item.
        tfList.Sort(delegate(Transform a, Transform b)
        {
            var value = a.localPosition;
            return value.y.CompareTo(b.localPosition.y);
        });

        float distance = float.MaxValue;
        float offset = 0;
        Transform tf = null;
        for (int i = tfList.Count-1; i >= 0; i--)
        {
            offset = Mathf.Abs(tfList[i].localPosition.y + mTrans.localPosition.y);

            // Scale drops 0.2 per 45 units from center: 1 at center, 0.8 one slot away, 0.6 two
            // slots away.
            var scal = 1-((offset/ 45)*0.2f);

            tfList[i].localScale = new Vector3(scal, scal, scal);

            if (offset < distance)
            {
                distance = offset;
                tf = tfList[i];
            }
            else
            {
                distance = offset;
              
            }    
        }
        // The callback fires on the first check, and after that only when the nearest item
        // changes.
        if (tfCenter == null)
        {
            tfCenter = tf;
            if (mChangeValueCallBack != null) { mChangeValueCallBack(tfCenter); }
        }
        else
        {
            if (tfCenter != tf)
            {
                tfCenter = tf;
                if (mChangeValueCallBack != null) { mChangeValueCallBack(tfCenter); }
            }
            
        }
    }
}
