/*
 * Runs a vertical NGUI scroll view over a pool of row views that are recycled as the user drags.
 * One of the two Init overloads must run before any drag. Init stores the pool and data lists,
 * caches the panel and transform, and sets the recycle threshold, the scroll range and the
 * scroll-bar values. Each drag step then goes through MoveRelative. On the Achieve tab only, it
 * re-sorts the pool by height, moves rows that left the view to the opposite end with the next or
 * previous data entry, and fires the move callback; on both tabs it updates the bar value.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
[ExecuteInEditMode]
[RequireComponent(typeof(UIPanel))]
[LuaCallCSharp(GenFlag.No)]
public class AchieveScorllView : UIScrollView
{
    /// <summary>
    /// Selects what MoveRelative does: rows are recycled only for Achieve, and Target leaves every
    /// row where it is.
    /// </summary>
    public enum AchieveTabType{
        Target = 0,
        Achieve = 1,
    }

    /// <summary>
    /// Invoked with no arguments after each Achieve-tab drag step, once rows have been moved and
    /// refilled.
    /// </summary>
    public delegate void MovePanelCallBack();
    public AchieveTabType tabType;

    /// <summary>
    /// Distance beyond which a row counts as out of view and can be recycled; for example, the
    /// achieve Init with width 145 gives 7 * 145 = 1015, halved by integer division to 507.
    /// </summary>
    float offsetY = 0f;

    /// <summary>
    /// Valid data indices run from 0 to dataCount - 1, and this bounds the recycling in
    /// MoveRelative.
    /// </summary>
    int dataCount = 0;

    /// <summary>
    /// Scratch values for MoveRelative: the absolute y of the edge row, and a row's y summed over
    /// its own, this view's and DynamicComponent's local offsets.
    /// </summary>
    float positionY = 0;
    float localY = 0f;

    List<AchieveComponent> childList;
	List<TargetComponent> childList2;
    List<stAchieveInfo> dataList;
	List<stTargetInfo> dataList2;

    private UIPanel mUiPanel = null;

    /// <summary>
    /// Rows picked for moving in the current drag step; cleared and refilled on each Achieve-tab
    /// call, ordered so the first entry is placed next to the edge row.
    /// </summary>
    List<AchieveComponent> moveList = new List<AchieveComponent>();

	/// <summary>
	/// Row spacing along y; MoveRelative assumes a row showing entry n sits at y = -n * mItemWidth
	/// and turns positions back into indices by dividing by this value.
	/// </summary>
	public int mItemWidth = 145;

    /// <summary>
    /// Init overwrites this with the larger of 6 and the data count, so the scroll range never
    /// covers fewer than six rows.
    /// </summary>
    public int itemCount = 6;

    /// <summary>
    /// Its local y is added to each row's height when testing against offsetY, so offsetting this
    /// container shifts where recycling triggers.
    /// </summary>
    public Transform DynamicComponent;
    public Transform m_Trans;

    /// <summary>
    /// The bar value is a position divided by endScollValue, which Init sets to the total row
    /// height minus the visible clip height.
    /// </summary>
    float startScrollValue = 0;
    float endScollValue = 0;
    float currentScrollValue = 0;
    bool m_bNeedScroll = false;

    public UIScrollBar scrollBar;

    public MovePanelCallBack mMovePanelCallBack;
    /// <summary>
    /// Prepares the view for achievement data. Example: 10 entries, width 145 and clip height 600
    /// give itemCount 10 and endScollValue 1450 - 600 = 850, so the initial bar value is 4 / 850.
    /// </summary>
    public void Init(List<AchieveComponent> component, List<stAchieveInfo> achieve, bool isachieve = true)
    {
        scrollBar.gameObject.SetActive(false);
        m_bNeedScroll = isachieve;

        if (!m_bNeedScroll) {
            tabType = AchieveTabType.Target;
        }
        else
        {
            tabType = AchieveTabType.Achieve;
        }
        
        itemCount = 6;

        dataCount = achieve.Count;
        childList = component;
        dataList = achieve;

        m_Trans = this.transform;

        itemCount = dataCount < itemCount ? itemCount : dataCount;
        // Fetches the UIPanel once and caches it; RequireComponent on the class keeps one on the
        // object.
        UIPanel panel = ((null == mUiPanel) ? (mUiPanel = base.gameObject.GetComponent<UIPanel>()) : mUiPanel);
        // finalClipRegion holds the clip centre in x and y and the clip size in z and w, so w is
        // the visible height.
        Vector4 vPanel = panel.finalClipRegion;

        offsetY = (7 * mItemWidth) / 2;
        startScrollValue = 4;
        endScollValue = (itemCount) * mItemWidth - vPanel.w;

        // When all rows fit inside the clip height, endScollValue is zero or negative, so this
        // division gives infinity or a negative bar value.
        BarValue = startScrollValue / endScollValue;
        BarSize = (vPanel.w - vPanel.y) / (itemCount * mItemWidth);
    }

	/// <summary>
	/// Target-list counterpart of the first Init. It keeps its own pool and data lists and selects
	/// the Target tab whatever the flag. Its threshold is half the clip height plus one and a half
	/// rows: clip 600 gives 300 + 145 + 72 = 517, with the half row rounded down. The bar size is
	/// fixed at one half.
	/// </summary>
	public void Init (List<TargetComponent> component, List<stTargetInfo> target, bool isachieve = true)
	{
		scrollBar.gameObject.SetActive(false);
		m_bNeedScroll = isachieve;

		if (!m_bNeedScroll) {
			tabType = AchieveTabType.Target;
		} else {
			tabType = AchieveTabType.Target;
		}

		itemCount = 6;

		dataCount = target.Count;
		childList2 = component;
		dataList2 = target;

		m_Trans = this.transform;

		itemCount = dataCount < itemCount ? itemCount : dataCount;
		UIPanel panel = ((null == mUiPanel) ? (mUiPanel = base.gameObject.GetComponent<UIPanel>()) : mUiPanel);
		Vector4 vPanel = panel.finalClipRegion;

		offsetY = ((vPanel.w * 0.5f) + mItemWidth + (mItemWidth/2));
		startScrollValue = 4;
		endScollValue = (itemCount) * mItemWidth - vPanel.w;

		BarValue = startScrollValue / endScollValue;
		BarSize = 0.5f;


	}

    public override void MoveRelative(Vector3 relative)
    {
        // Limits each drag step to 50 units either way before the base scroll view applies it.
        relative.y = Mathf.Clamp(relative.y, -50, 50);
        base.MoveRelative(relative);
        BarAlpha = 1;
        Transform localTransform = null;
        int tempIndex = 0;

        switch (tabType)
        {
            case AchieveTabType.Target:
                {
                }
                break;
            // Sorts the pool by current y, highest first, so index 0 is the top row and the last
            // index the bottom row; the recycling below depends on this order.
            case AchieveTabType.Achieve:
                {
                    //重排组件
                    childList.Sort(delegate(AchieveComponent a, AchieveComponent b)
                    {
                        Vector3 bPos = b.GetPosition();
                        return bPos.y.CompareTo(a.GetPosition().y);
                    });

                    moveList.Clear();

                    // Content moving up exposes space below. The bottom row's index comes from its
                    // y: -725 with width 145 gives 5. Rows from the top are then collected while
                    // their summed y is at or above offsetY.
                    if (relative.y > 0)
                    {
                        localTransform = childList[childList.Count - 1].GetTransform();
                        positionY = localTransform.localPosition.y;
                        positionY = Mathf.Abs(positionY);
                        tempIndex = (int)(positionY * 1.0f / mItemWidth);

                        // Nothing is collected once the bottom row already shows the last entry.
                        if (tempIndex < (dataCount - 1))
                        {
                            for (int i = 0, count = childList.Count; i < count; ++i)
                            {
                                localTransform = childList[i].GetTransform();
                                localY = localTransform.localPosition.y + transform.localPosition.y + DynamicComponent.localPosition.y;
                                if (localY < offsetY)
                                {
                                    break;
                                }

                                moveList.Add(childList[i]);
                            }
                        }

                        for (int i = 0, iMax = moveList.Count; i < iMax; ++i)
                        {
                            if (tempIndex >= (dataCount - 1))
                            {
                                break;
                            }

                            ++tempIndex;
                            // Each moved row goes one width lower than the one before. With the
                            // bottom row at 725, the first lands at -870 with entry 6 and the
                            // second at -1015 with entry 7; moving stops at the last entry.
                            moveList[i].GetTransform().localPosition = new Vector3(0, -(mItemWidth * (i + 1) + positionY), 0);
                            moveList[i].SetItemInfo(dataList[tempIndex]);
                        }
                    }
                    else if (relative.y < 0)
                    {
                        // Mirror of the case above using the top row: rows from the bottom are
                        // collected while their summed y is at or below -offsetY.
                        localTransform = childList[0].GetTransform();
                        positionY = localTransform.localPosition.y;
                        positionY = Mathf.Abs(positionY);
                        tempIndex = (int)(positionY * 1.0f / mItemWidth);

                        if (tempIndex > 0 && tempIndex > 0)
                        {
                            for (int i = childList.Count - 1; i >= 0; --i)
                            {
                                localTransform = childList[i].GetTransform();
                                localY = localTransform.localPosition.y + transform.localPosition.y + DynamicComponent.localPosition.y;
                                if (localY > -offsetY)
                                {
                                    break;
                                }

                                moveList.Add(childList[i]);
                            }
                        }

                        for (int i = 0, iMax = moveList.Count; i < iMax; ++i)
                        {
                            if (tempIndex <= 0)
                            {
                                break;
                            }

                            --tempIndex;
                            // Each moved row goes one width higher with the previous entry. With
                            // the top row at -290 (index 2), the first goes to -145 with entry 1
                            // and the second to 0 with entry 0; any further rows stay put.
                            moveList[i].GetTransform().localPosition = new Vector3(0,-(positionY - mItemWidth * (i + 1)), 0);
                            moveList[i].SetItemInfo(dataList[tempIndex]);
                        }
                    }

                    // Runs after recycling, so listeners see rows already moved and refilled.
                    if (mMovePanelCallBack != null)
                    {
                        mMovePanelCallBack();
                    }
                }
                break;
       
        };

        // The bar value is this transform's y over the scroll range and is updated on both tabs.
        currentScrollValue = m_Trans.localPosition.y;
        BarValue = currentScrollValue / endScollValue;
    }

    /// <summary>
    /// The bar accessors tolerate a missing scrollBar: reads return 0 and writes are ignored.
    /// </summary>
    public float BarSize
    {
        get
        {
            return scrollBar == null ? 0 : scrollBar.barSize;
        }
        set
        {
            if (scrollBar != null) scrollBar.barSize = value;
        }
    }
    public float BarValue
    {
        get
        {
            return scrollBar == null ? 0 : scrollBar.value;
        }
        set
        {
            if (scrollBar != null) scrollBar.value = value;
        }
    }
    public float BarAlpha
    {
        set
        {
            if (scrollBar != null)
            {
                scrollBar.alpha = value;
            }
        }
    }
}
