/*
 * A NGUI scroll view for a strip of equipment cards that reuses a fixed set of cards. Init stores
 * the card list, works out the recycle threshold and sets soft clipping. On each drag step
 * (MoveRelative) and spring step (AdjustSpring), cards are sorted by x. Cards that have passed the
 * threshold on the trailing side are moved to the leading end, while the slot index stays within 0
 * to dataCount-1. Each card with a UIPanel is then pushed down and back by its distance from the
 * centre and given a depth that peaks at the nearest card. That card is recorded as the centre
 * before mMovePanelCallBack runs.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class EquipScrollView : UIScrollView
{
    private UIPanel mUiPanel;
    public Transform tfCenter;
    private float offsetX;
    private float positionX;

    private List<Transform> tfList = new List<Transform>();

    private List<EquipCardComponent> childList;
    private List<Vector3> tfPosList = new List<Vector3>();
    private List<EquipCardComponent> moveList = new List<EquipCardComponent>();
    public Transform DynamicComponent;

    /// <summary>
    /// Card spacing and slot count: six slots 150 apart.
    /// </summary>
    public int mDepth = 1;
    private int mItemWidth = 150;
    private int dataCount = 6;

    public void Init(List<EquipCardComponent> component)
    {
        childList = component;
        // Integer arithmetic: 6 * 150 / 5 = 180, the distance past the centre at which a card is
        // recycled.
        offsetX = dataCount * mItemWidth / 5;
        GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
        // Clip region 450 x 402 centred on the panel origin.
        GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 450, 402);
    }

    public override void MoveRelative(Vector3 relative)
    {
        // Each drag step is limited to 50 either way, so a fast swipe moves the strip at most 50
        // per call.
        relative.x = Mathf.Clamp(relative.x, -50f, 50f);
        base.MoveRelative(relative);
        // After sorting, childList[0] is the leftmost card and the last entry the rightmost.
        childList.Sort((a, b) =>
        {
            var trans = a.GetTransform().localPosition;
            return trans.x.CompareTo(b.GetTransform().localPosition.x);
        });

        moveList.Clear();
        // Dragging left: the slot of the rightmost card comes from its x, e.g. x 450 gives index
        // 3. Cards are collected from the left while their x, plus this view's and
        // DynamicComponent's offsets, is still left of -180.
        if (relative.x < 0f)
        {
            var trans = childList[childList.Count - 1].GetTransform();
            positionX = trans.localPosition.x;
            int index = (int)(positionX / mItemWidth);

            if (index < dataCount - 1)
            {
                for (int i = 0, cnt = childList.Count; i < cnt; i++)
                {
                    trans = childList[i].GetTransform();
                    if (trans.localPosition.x + transform.localPosition.x + DynamicComponent.localPosition.x >
                        -offsetX)
                    {
                        break;
                    }
                    moveList.Add(childList[i]);
                }
            }

            for (int i = 0, cnt = moveList.Count; i < cnt; i++)
            {
                if (index >= (dataCount - 1))
                {
                    break;
                }
                index++;
				// Collected cards go one spacing apart past the rightmost card until the index
				// reaches 5: from x 450 at index 3, the first goes to 600, the second to 750, and
				// a third stays put.
				moveList[i].GetTransform().localPosition = new Vector3(mItemWidth * (i + 1) + positionX, i * 85f, i * 800);
            }
        }
        else if (relative.x > 0f)
        {
            // Dragging right mirrors the left case, using the leftmost card and collecting from
            // the right those still right of +180.
            var trans = childList[0].GetTransform();
            positionX = trans.localPosition.x;
            int index = (int)(positionX / mItemWidth);

            if (index > 0)
            {
                for (int i = childList.Count - 1; i >= 0; i--)
                {
                    trans = childList[i].GetTransform();
                    if (trans.localPosition.x + transform.localPosition.x + DynamicComponent.localPosition.x < offsetX)
                    {
                        break;
                    }
                    moveList.Add(childList[i]);
                }
            }
            for (int i = 0, cnt = moveList.Count; i < cnt; i++)
            {
                if (index <= 0)
                {
                    break;
                }
                index--;
				moveList[i].GetTransform().localPosition = new Vector3(positionX - mItemWidth * (i + 1), i * 85f, i * 800);
            }
        }
        // The children of DynamicComponent are cached once; CenterOnFirst clears the cache so it
        // is rebuilt from the current children.
        if (tfList.Count == 0)
        {
            Transform tf = DynamicComponent;
            tfPosList = new List<Vector3>();
            for (int i = 0, count = tf.childCount; i < count; i++)
            {
                tfList.Add(tf.GetChild(i));
            }
        }
        tfList.Sort((a, b) =>
        {
            Vector3 trans = a.localPosition;
            return trans.x.CompareTo(b.localPosition.x);
        });

        tfPosList.Clear();
        // Snapshots the first dataCount positions after sorting; DynamicComponent needs at least
        // six children, or the index throws.
        for (int i = 0; i < dataCount; i++)
        {
            tfPosList.Add(tfList[i].localPosition);
        }
        float abs = float.MaxValue;
        float temAbs = 0;
        Transform centerCard = null;
        int depth = mDepth;
        for (int i = 0, count = tfList.Count; i < count; i++)
        {
            if ((mUiPanel = tfList[i].GetComponent<UIPanel>()) == null)
            {
                continue;
            }
            temAbs = Mathf.Abs(tfList[i].localPosition.x + mTrans.localPosition.x);
            // Depth offsets grow with distance from the centre: a card 150 away gets y 85 and z
            // 800, one 300 away gets y 170 and z 1600.
            tfList[i].localPosition = new Vector3(tfPosList[i].x, (temAbs / 150f) * 85, (temAbs / 150f) *800);
            
            // Walking left to right, depth rises while cards get nearer the centre and falls after
            // it, so the centre card is drawn on top and kept as centerCard.
            if (temAbs < abs)
            {
                // abs is updated on every card, so each card is compared with its left neighbour.
                // For distances 300, 150, 0, 150 and mDepth 1, the depths are 2, 3, 4, 3 and the
                // third card is the centre.
                mUiPanel.depth = ++depth;
                abs = temAbs;
                centerCard = tfList[i];
            }
            else
            {
                 mUiPanel.depth = --depth;
                abs = temAbs;
            }
        }

        // Both branches end with tfCenter equal to centerCard, which stays null when no card has a
        // UIPanel.
        if (tfCenter == null)
        {
            tfCenter = centerCard;
        }
        else  if(tfCenter != centerCard)
        {
            tfCenter = centerCard;
        }

       if(mMovePanelCallBack != null)
        {
            mMovePanelCallBack.Invoke();
           
        }

    }
    /// <summary>
    /// Runs the same recycling and depth pass as MoveRelative, but recycled cards get y and z of 0,
    /// and each card keeps its current x instead of a snapshot.
    /// </summary>
    public override void AdjustSpring(Vector3 relative)
    {

       

        // childList is null until Init, so a spring step before Init does nothing.
        if (childList == null)
        {
            return;
        }
        childList.Sort((a, b) =>
        {
            var trans = a.GetTransform().localPosition;
            return trans.x.CompareTo(b.GetTransform().localPosition.x);
        });

        moveList.Clear();

        if (relative.x < 0f)
        {
            var trans = childList[childList.Count - 1].GetTransform();
            positionX = trans.localPosition.x;
            int index = (int)(positionX / mItemWidth);
            if (index < dataCount-1)
            {
                for (int i = 0, cnt = childList.Count; i < cnt; i++)
                {
                    trans = childList[i].GetTransform();
                    if (trans.localPosition.x + transform.localPosition.x + DynamicComponent.localPosition.x >
                        -offsetX)
                    {
                        break;
                    }
                    moveList.Add(childList[i]);
                }
            }
            for (int i = 0, cnt = moveList.Count; i < cnt; i++)
            {
                if (index >= (dataCount -1))
                {
                    break;
                }
                index++;
                moveList[i].GetTransform().localPosition = new Vector3(mItemWidth * (i + 1) + positionX, 0f, 0f);
            }

        }
        else if (relative.x > 0f)
        {
            var trans = childList[0].GetTransform();
            positionX = trans.localPosition.x;
            int index = (int)(positionX / mItemWidth);

            if (index > 0)
            {
                for (int i = childList.Count - 1; i >= 0; i--)
                {
                    trans = childList[i].GetTransform();
                    if (trans.localPosition.x + transform.localPosition.x + DynamicComponent.localPosition.x < offsetX)
                    {
                        break;
                    }
                    moveList.Add(childList[i]);
                }
            }
            for (int i = 0, cnt = moveList.Count; i < cnt; i++)
            {
                if (index <= 0)
                {
                    break;
                }
                index--;
                moveList[i].GetTransform().localPosition = new Vector3(positionX - mItemWidth * (i + 1), 0f, 0f);
            }
        }
        if (tfList.Count == 0)
        {
            Transform tf = DynamicComponent;
            for (int i = 0, count = tf.childCount; i < count; i++)
            {
                tfList.Add(tf.GetChild(i));
            }
        }
        tfList.Sort((a, b) =>
        {
            Vector3 trans = a.localPosition;
            return trans.x.CompareTo(b.localPosition.x);
        });

        float abs = float.MaxValue;
        float temAbs = 0;
        Transform centerCard = null;
        int depth = mDepth;
        for (int i = 0, count = tfList.Count; i < count; i++)
        {
            if ((mUiPanel = tfList[i].GetComponent<UIPanel>()) == null)
            {
                continue;
            }
            temAbs = Mathf.Abs(tfList[i].localPosition.x + mTrans.localPosition.x);
            tfList[i].localPosition = new Vector3(tfList[i].localPosition.x, (temAbs / 150f) * 85,(temAbs/150f) *800);

            if (temAbs < abs)
            {
                mUiPanel.depth = ++depth;
                abs = temAbs;
                centerCard = tfList[i];
            }
            else
            {
                mUiPanel.depth = --depth;
                abs = temAbs;
            }
        }

        if (tfCenter == null)
        {
            tfCenter = centerCard;
        }
        else if (tfCenter != centerCard)
        {
            tfCenter = centerCard;
        }

        if (mMovePanelCallBack != null)
        {
            mMovePanelCallBack.Invoke();

        }

    }

    /// <summary>
    /// False when either transform is null, so a missing centre never matches.
    /// </summary>
    public bool isCenter(Transform mTf)
    {
        if (mTf == null || tfCenter == null)
        {
            return false;
        }
        return mTf == tfCenter;
    }

    public Transform GetCenter()
    {
        return tfCenter;
    }

    /// <summary>
    /// Clears the cached children and centre, then moves the view by relative minus its current
    /// position, so it ends at relative; e.g. from x -300 with relative zero, it moves by +300.
    /// base.MoveRelative skips the recycling and depth pass.
    /// </summary>
    public void CenterOnFirst(Vector3 relative)
    {
        tfList.Clear();
        tfCenter = null;
        base.MoveRelative(relative - transform.localPosition);
    }

    public Transform centerObj
    {
        set { tfCenter = value; }
        get { return tfCenter; }
    }
    /// <summary>
    /// Invoked after every drag and spring step, once the centre card has been updated.
    /// </summary>
    public MoveEquipPanelCallBack mMovePanelCallBack;
    public delegate void MoveEquipPanelCallBack();

}
