/*
 * Recycles a fixed set of system mail rows inside an NGUI scroll view. As the list is dragged,
 * rows that leave the clip area at one end move to the other end and are bound to the next or
 * previous mail, while mItemNum tracks the mail index of the top row. ResetMoveRelative reads the
 * rows, container and mail count from MailMediator and MailManager and sets up the scroll bar.
 * MoveRelative then updates the bar and recycles rows on each move, and RestrictWithinBounds keeps
 * the content inside the clip.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 依据传入的值和控件本身的值算出应该滑动的距离
/// </summary>
#region 相对值、绝对值转换函数
[XLua.Hotfix(XLua.HotfixFlag.Stateless), XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class SystemScrollView : UIScrollView
{
    ///Y偏移量
    private float offsetY;

    ///滑动Y轴的移动值
    private float positionY;

    /// <summary>
    /// Mail index bound to the top row; the bottom row of the seven-row window shows mItemNum + 6.
    /// </summary>
    [HideInInspector]
    public int mItemNum;
    ///代码逻辑总数量
    private int mMaxNum;
    ///代码层级列表
    List<SystemMailComponent> mPanelLists;
    ///Panel
    UIPanel mUiPanel;

    ///用于滑动的容器
    public Transform DynamicComponent;
    ///滑动条
    public UIScrollBar scrollBar;
    ///滑动条初始化位置
    private float startScrollValue;
    ///滑动条结束位置
    private float endScollValue;
    ///滑动条当前位置
    private float currentScrollValue;
    ///单个item直接的距离
    private int mItemHeight = 155;
    ///通过panel的位置算出的交换点的X为
    private List<Transform> mList = new List<Transform>();
    ///包含内的所有控件
    private List<Transform> m_tTransList = new List<Transform>();

    public int itemCount = 7;

    public void InitMoveRelative()
    {
        ResetMoveRelative(true);
        mItemNum = SingletonObject<MailMediator>.GetInst().m_iSStartNum;
    }

    public void ResetMoveRelative(bool isFirst)
    {
        if (scrollBar != null)
        {
            scrollBar.alpha = 0f;
        }
        CDynamicComponent dynamicComponent = SingletonObject<MailMediator>.GetInst().DynamicSystemMailComponent;
        mPanelLists = SingletonObject<MailMediator>.GetInst().SystemMailComponent;
        List<Protocol.MailMsgInfo> mailMsgInfos = SingletonObject<MailManager>.GetInst().GetSystemMailList();

        mMaxNum = mailMsgInfos.Count;
        UIPanel panel = mUiPanel == null ? mUiPanel = this.gameObject.GetComponent<UIPanel>() : mUiPanel;
        Vector4 baseInfo = panel.finalClipRegion;
        // Rows are swapped once they pass half the clip height plus one and a half rows. For a
        // clip height of 620 this is 310 + 155 + 77 = 542, because 155 / 2 is integer division.
        offsetY = baseInfo.w * 0.5f + mItemHeight + mItemHeight/2;
        DynamicComponent = dynamicComponent.ElementObj.transform;
        itemCount = 7;
        itemCount = mMaxNum < itemCount ? itemCount : mMaxNum;
        startScrollValue = 0f;

        // Bar size is visible height over content height, and endScollValue is how far the content
        // can scroll. With 10 mails, clip height 620 and center y 0, BarSize is 620 / 1550 = 0.4
        // and endScollValue is 1550 - 620 = 930.
        if (mMaxNum < 7)
        {
            this.BarSize = (baseInfo.w - baseInfo.y) / (mMaxNum * mItemHeight);
            endScollValue = mMaxNum * mItemHeight - baseInfo.w;
            this.BarValue = startScrollValue / endScollValue;
        }
        else
        {
            this.BarSize = (baseInfo.w - baseInfo.y) / (itemCount * mItemHeight);
            endScollValue = itemCount * mItemHeight - baseInfo.w;
            this.BarValue = startScrollValue / endScollValue;
        }
    }

    public override void MoveRelative(Vector3 relative)
    {
        // The bar follows the content y less 12, clamped at 0, as a fraction of endScollValue;
        // with 930, a position of 477 gives 0.5.
        currentScrollValue = mTrans.localPosition.y - 12;
        if (currentScrollValue < 0)
        {
            currentScrollValue = 0;
        }
        this.BarValue = currentScrollValue / endScollValue;
        if (scrollBar != null)
        {
            scrollBar.alpha = 1f;
        }
        // Limits each step to 50 units, less than one 155-unit row, before the base class moves
        // the content.
        relative.y = Mathf.Clamp(relative.y, -50f, 50f);

        base.MoveRelative(relative);

        if (null == DynamicComponent)
        {
            return;
        }

        if (mUiPanel == null)
        {
            MyLog.LogError("没有uipanel");
        }
        Vector4 wh = mUiPanel.finalClipRegion;

        // No recycling happens when the content is shorter than the clip.
        if (wh.w > this.bounds.size.y)
        {
            return;
        }
        m_tTransList.Clear();
        mList.Clear();
        Transform trans = null;
        // Children are matched to mPanelLists by index, so child i must be the row whose component
        // is mPanelLists[i].
        for (int i = 0, imax = DynamicComponent.childCount; i < imax; i++)
        {
            trans = DynamicComponent.GetChild(i);
            m_tTransList.Add(trans);
        }

        // 上滑
        if (relative.y > 0f)
        {
            // A row whose panel-space y (its own y plus the scroll view's and the container's) is
            // above offsetY has left the top. It advances mItemNum and shows mail mItemNum + 6,
            // while positionY ends as the lowest row's y.
            positionY = float.MaxValue;
            for (int i = 0, imax = DynamicComponent.childCount; i < imax; i++)
            {
                //滑动最大的-禁止区域半径
                if (m_tTransList[i].localPosition.y + transform.localPosition.y + DynamicComponent.localPosition.y > offsetY)
                { 				
                    // Stops once the bottom row (mItemNum + 6) would reach the last mail; the rows
                    // left in the loop are not rebound this frame.
                    if (mItemNum + 6 >= mMaxNum - 1)
                        return;
                    ++mItemNum;
                    //更新数据
                    mPanelLists[i].SetMailBaseInfo(mItemNum + 6);
                    mList.Add(m_tTransList[i]);
                }
                if (m_tTransList[i].localPosition.y < positionY)
                {
                    positionY = m_tTransList[i].localPosition.y;
                }
            }

            // Moved rows are stacked below the lowest row, 155 apart; with the lowest row at -400,
            // two moved rows go to -555 and -710.
            int len = mList.Count;
            for (int i = 0; i < len; i++)
            {
                mList[i].localPosition = new Vector3(0f, positionY - mItemHeight*(i+1), 0f);
            }
        }
        else if (relative.y < 0f)//下滑
        {
            // Scrolling down, a row lower than -offsetY + 155 has left the bottom. mItemNum steps
            // back first, the row shows that mail, and positionY ends as the highest row's y.
            positionY = float.MinValue;
            for (int i = 0, imax = DynamicComponent.childCount; i < imax; i++)
            {
                //滑动最小的+禁止区域半径
                if (m_tTransList[i].localPosition.y + transform.localPosition.y + DynamicComponent.localPosition.y < -offsetY + mItemHeight)
                {
                    // Stops at the first mail; the row moved above the list shows the mail
                    // before the top one.
                    if (mItemNum <= 0)
                    { return; }
                    --mItemNum;
                    mPanelLists[i].SetMailBaseInfo(mItemNum);
                    mList.Add(m_tTransList[i]);
                }
                if (m_tTransList[i].localPosition.y > positionY)
                {
                    positionY = m_tTransList[i].localPosition.y;
                }
            }

            int len = mList.Count;
            for (int i = 0; i < len; i++)
            {
                mList[i].localPosition = new Vector3(0f, positionY + mItemHeight * (i + 1), 0f);
            }
        }
    }

    /// <summary>
    /// Returns true when the content needed more than 1 unit of correction. Without a spring, the
    /// correction goes through MoveRelative, which also recycles rows, and then momentum and wheel
    /// scroll are cleared.
    /// </summary>
    public override bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Bounds b = bounds;
        Vector3 constraint;
        Vector4 baseInfo = mPanel.finalClipRegion;
        float halfHeight = baseInfo.w * 0.5f;
        // Content shorter than the clip gets a custom constraint in y, and the spring always
        // returns to the origin; pos here is computed but not used.
        if (baseInfo.w > b.size.y)
        {
            constraint = new Vector3(0f, baseInfo.y + halfHeight - b.max.y, 0f);

            if (constraint.magnitude > 1f)
            {
                if (!instant && dragEffect == DragEffect.MomentumAndSpring)
                {
                    Vector3 pos = mTrans.localPosition + constraint;
                    pos.x = Mathf.Round(pos.x);
                    pos.y = Mathf.Round(pos.y);
                    SpringPanel.Begin(mPanel.gameObject, Vector3.zero, 13f);
                }
                else
                {
                    MoveRelative(constraint);
                    mMomentum = Vector3.zero;
                    mScroll = 0f;
                }
                return true;
            }
        }
        else
        {
            // Content taller than the clip uses the panel's usual constraint offset, limited to
            // the enabled axes, and springs to the rounded position.
            constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
            if (!horizontal) constraint.x = 0f;
            if (!vertical) constraint.y = 0f;

            if (constraint.magnitude > 1f)
            {
                if (!instant && dragEffect == DragEffect.MomentumAndSpring)
                {
                    Vector3 pos = mTrans.localPosition + constraint;
                    pos.x = Mathf.Round(pos.x);
                    pos.y = Mathf.Round(pos.y);
                    SpringPanel.Begin(mPanel.gameObject, pos, 13f);
                }
                else
                {
                    MoveRelative(constraint);
                    mMomentum = Vector3.zero;
                    mScroll = 0f;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Both bar properties read 0 and ignore writes when no scroll bar is assigned.
    /// </summary>
    public float BarSize
    {
        get
        {
            if (scrollBar == null)
            {
                return 0;
            }
            return this.scrollBar.barSize;
        }
        set
        {
            if (scrollBar != null)
            {
                this.scrollBar.barSize = value;
            }
        }
    }
    public float BarValue
    {
        get
        {
            if (scrollBar == null)
            {
                return 0;
            }
            return this.scrollBar.value;
        }
        set
        {
            if (scrollBar != null)
            {
                this.scrollBar.value = value;
            }
        }
    }

    /// <summary>
    /// Uses mUiPanel, which ResetMoveRelative caches, so that call must come first.
    /// </summary>
    public void MoveToByFristOpen(Vector3 vec)
    {
        ResetPosition();
        SpringPanel.Begin(this.mUiPanel.gameObject, vec, 13f);
    }
}
#endregion
