/*
 * A vertical list whose rows are recycled. MailScrollView keeps a fixed set of row objects under
 * DynamicComponent. While dragging, it moves rows that leave the clip area to the other end and
 * reloads them with another record through the matching FriendMailComponent. mItemNum is the
 * record index of the top row, with the bottom row showing mItemNum + 6. ResetMoveRelative must
 * run before dragging: it reads the friend mail count, caches the UIPanel, computes the recycle
 * threshold and sets up the scroll bar. SystemMailComponent is a separate row for system mails: it
 * binds its widgets, makes drags on it scroll the given view, shows a mail by index and handles
 * delete, expiry and opening the popup.
 */
using UnityEngine;
using XLua;
using System.Collections.Generic;
using Protocol;
using System;

[LuaCallCSharp]
[Hotfix]
public class MailScrollView : UIScrollView
{
    /// <summary>
    /// Set from MailMediator.m_iStartNum in InitMoveRelative and changed by one each time a row is
    /// recycled.
    /// </summary>
    [HideInInspector]
    public int mItemNum = 0;
    private float offsetY;
    private float positionY;
    /// <summary>
    /// Row pitch in local units, also the recycling code's step.
    /// </summary>
    int mItemHeight = 155;

    /// <summary>
    /// Row components in the same order as the children of DynamicComponent; MoveRelative updates
    /// mPanelLists[i] for child i, so the two must stay aligned.
    /// </summary>
    List<FriendMailComponent> mPanelLists;
    private int mMaxNum;

    /// <summary>
    /// Rows chosen for recycling in the current MoveRelative call, in child order; cleared at the
    /// start of each call.
    /// </summary>
    private List<Transform> mList = new List<Transform>();
    private UIPanel mUiPanel;
    public Transform DynamicComponent;

    //以下是为拖动条功能增加的设施
    public UIScrollBar scrollBar;
    public int itemCount = 7;
    /// <summary>
    /// Scroll-bar mapping: BarValue is a position divided by endScollValue, where endScollValue is
    /// content height minus clip height.
    /// </summary>
    private float startScrollValue, endScollValue, currentScrollValue;


    List<Transform> m_tTransList = new List<Transform>();
    /// <summary>
    /// ResetMoveRelative runs first, then mItemNum takes the mediator's start index.
    /// </summary>
    public void InitMoveRelative()
    {
        ResetMoveRelative(true);
        mItemNum = SingletonObject<MailMediator>.GetInst().m_iStartNum;
    }

    public void ResetMoveRelative( bool isFirst)
    {
        // scrollBar must be assigned before this runs; BarSize and BarValue tolerate null, but
        // this line reads it directly.
        scrollBar.alpha = 0;
        CDynamicComponent dynamicComponent = SingletonObject<MailMediator>.GetInst().DynamicFriendMailComponent;
        mPanelLists = SingletonObject<MailMediator>.GetInst().FriendMailComponent;

        List<MailMsgInfo> states = SingletonObject<MailManager>.GetInst().GetFirendMailList();
        mMaxNum = states.Count;
        UIPanel panel;
        if (null == mUiPanel)
        {
            panel = mUiPanel = gameObject.GetComponent<UIPanel>();
        }
        else
        {
            panel = mUiPanel;
        }
        Vector4 range = panel.finalClipRegion;
        // Worked: a clip height of 600 gives 300 + 155 + 77 = 532 (155/2 is integer division). A
        // row whose offset position passes 532 going up, or falls below -532 + 155 = -377 going
        // down, is recycled.
        offsetY = range.w * 0.5f + mItemHeight + mItemHeight/2;
        DynamicComponent = dynamicComponent.ElementObj.transform;


        //景象动态背景显示错误问题，
        //前提是固定创建7个或者大于 7的数量修改
        //原理：把总记录数大小保存好，修改为至少是7 进行移动
        //移动复位的时候 设置当前创建数量为7或总记录数的大小
        itemCount = 7;
        // itemCount becomes at least 7: 3 mails give 7, 12 mails give 12.
        itemCount = mMaxNum < itemCount ? itemCount : mMaxNum;
        startScrollValue = 4;
        // With 12 mails and a 600-high clip, endScollValue is 12 × 155 − 600 = 1260 and BarValue
        // starts at 4 / 1260.
        endScollValue = itemCount * mItemHeight - range.w  ;
        BarValue = (startScrollValue / endScollValue);
        // Below 7 mails the bar size and end use the real count, not the padded itemCount; range.w
        // − range.y is the clip height minus the clip centre y.
        if (mMaxNum < 7)
        {
            BarSize = (range.w - range.y) / (mMaxNum * mItemHeight);
            endScollValue = mMaxNum * mItemHeight - range.w;
            BarValue = (startScrollValue / endScollValue);
        }
        else
        {
            BarSize = (range.w - range.y) / (itemCount * mItemHeight);
            endScollValue = itemCount * mItemHeight - range.w;
            BarValue = (startScrollValue / endScollValue);
        }
    }
    public override void MoveRelative(Vector3 relative)
    {
        // The bar follows the scroll view's own local y, read before this move is applied.
        currentScrollValue = mTrans.localPosition.y;
        BarValue = (currentScrollValue / endScollValue);
        scrollBar.alpha = 1;

        // Each drag step is limited to 50 units either way before the base class moves the
        // content.
        relative.y = Mathf.Clamp(relative.y, -50, 50);
        base.MoveRelative(relative);
        if (null == DynamicComponent)
        {
            return;
        }

        if (mUiPanel == null)
        {
            MyLog.LogError("没有uipanel");
        }
        Vector4 _range = mUiPanel.finalClipRegion;
        // When the content is shorter than the clip area, nothing is recycled.
        if (_range.w > this.bounds.size.y)
            return;

        // Child transforms are snapshotted on each call so m_tTransList[i] lines up with
        // mPanelLists[i].
        m_tTransList.Clear();
        mList.Clear();

        Transform trans = null;
        for (int i = 0, max = DynamicComponent.childCount; i < max; ++i )
        {
            trans = DynamicComponent.GetChild(i);

            m_tTransList.Add(trans);
        }

        
        // Positive y moves content up. Each row is tested at its local y plus the scroll view and
        // container offsets. A row above offsetY gets the next record and joins mList, while
        // positionY tracks the lowest row's local y.
        if (relative.y > 0)
        {
            positionY = float.MaxValue;
            for (int i = 0, count = DynamicComponent.childCount; i < count; ++i)
            {
                if (m_tTransList[i].localPosition.y + base.transform.localPosition.y + DynamicComponent.localPosition.y > offsetY)
                {
                    // With 10 mails and mItemNum 2, 2 + 6 = 8 is below 9, so mItemNum becomes 3
                    // and the row shows record 9, the last. For the next row 3 + 6 = 9 triggers
                    // the return.
                    if (mItemNum + 6 >= mMaxNum - 1)
                    {
                        return;
                    }
                    mItemNum += 1;
                    //更改显示内容
                    mPanelLists[i].SetMailBaseInfo(mItemNum + 6);
                    //添加到数组
                    mList.Add(m_tTransList[i]);
                }
                if (m_tTransList[i].localPosition.y < positionY)
                {
                    positionY = m_tTransList[i].localPosition.y;
                }
            }
            //复位
            for (int i = 0, count = mList.Count; i < count; ++i)
            {
                // Recycled rows are stacked below the lowest row, one pitch apart in the order
                // found: the first at positionY − 155, the second at positionY − 310.
                mList[i].localPosition = new Vector3(0, positionY - mItemHeight * (i + 1), 0);
            }
        }
        else if (relative.y < 0)
        {
            // Mirror case for downward motion: positionY tracks the highest row, and rows below
            // -offsetY + mItemHeight receive the previous record.
            positionY = float.MinValue;
            for (int i = 0, count = DynamicComponent.childCount; i < count; ++i)
            {
                if (m_tTransList[i].localPosition.y + base.transform.localPosition.y + DynamicComponent.localPosition.y < -offsetY + mItemHeight)
                {
                    // Stops at the first record; the row moved above the list shows the record
                    // before the top one.
                    if (mItemNum <= 0)
                    {
                        return;
                    }
                    MyLog.LogError(mItemNum);
                    mItemNum -= 1;
                    mPanelLists[i].SetMailBaseInfo(mItemNum);
                    mList.Add(m_tTransList[i]);
                }
                if (m_tTransList[i].localPosition.y > positionY)
                {
                    positionY = m_tTransList[i].localPosition.y;
                }
            }
            for (int i = 0, count = mList.Count; i < count; i++)
            {
                // Rows are stacked above the highest row at positionY + 155, then + 310, and so
                // on.
                mList[i].localPosition = new Vector3(0, positionY + mItemHeight * (i + 1), 0);
            }
        }
    }
    /// <summary>
    /// Override of NGUI's bounds check. Returns true when a correction larger than 1 unit was
    /// applied, either by a spring or by a direct MoveRelative that also zeroes momentum and
    /// scroll.
    /// </summary>
    public override bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Bounds b = bounds;
        Vector3 constraint;
        Vector4 range = mPanel.finalClipRegion;
        float panelHeight = range.w * 0.5f;
        // Content shorter than the clip: the constraint aligns the content top (b.max.y) with the
        // clip top (range.y + half height). With MomentumAndSpring the panel springs to local
        // Vector3.zero; otherwise it moves by the constraint through MoveRelative.
        if (range.w > b.size.y)
        {
            constraint = new Vector3(0, range.y + panelHeight - b.max.y, 0);
            if (constraint.magnitude > 1f)
            {
                if (!instant && dragEffect == DragEffect.MomentumAndSpring)
                {
                    // Spring back into place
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
            // Calculate the constraint offset required to keep the scroll view within the bounds
            constraint = mPanel.CalculateConstrainOffset(b.min, b.max);

            if (!horizontal) constraint.x = 0f;
            if (!vertical) constraint.y = 0f;

            if (constraint.magnitude > 1f)
            {
                if (!instant && dragEffect == DragEffect.MomentumAndSpring)
                {
                    // Spring back into place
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
    /// Both properties return 0 and ignore writes when scrollBar is null.
    /// </summary>
    public float BarSize
    {
        get
        {
            if (this.scrollBar == null)
                return 0;
            return scrollBar.barSize;
        }
        set
        {
            if (this.scrollBar != null)
                this.scrollBar.barSize = value;
        }
    }

    public float BarValue
    {
        get
        {
            if (this.scrollBar == null)
                return 0f;

            return this.scrollBar.value;
        }
        set
        {
            if (this.scrollBar != null)
                this.scrollBar.value = value;
        }
    }
    /// <summary>
    /// Relies on mUiPanel cached by ResetMoveRelative, which is null before that. After
    /// ResetPosition it springs toward vec with strength 13.
    /// </summary>
    public void MoveToByFristOpen(Vector3 vec)
    {
        ResetPosition();
        SpringPanel.Begin(mUiPanel.gameObject, vec, 13);

    }

}




[LuaCallCSharp]
[Hotfix]
public class SystemMailComponent
{
    private MailMediator parentMetiator;
    private CPanel parentPanel;
    private CPanel systemPanel;

    private MailMsgInfo mailInfo;

    private CLabel lookMail;
    private CLabel mailSender;
    private CLabel mailContent;
    private CLabel m_clCheckLabel;

    private CSprite m_clCheckLabelFloor;
    private CSprite mailIcon;
    private CSprite m_csBottom;
    private CButton btn_Delete;

    private CButton systemMailButton;
    private UIDragScrollView m_uidsvDrag;
    
    /// <summary>
    /// Adds one "SystemMailComponent" row to dynamicCom and binds its widgets by name. The mediator
    /// passed in is used for removals, while SetMailBaseInfo and the click handler fetch
    /// MailMediator through SingletonObject.
    /// </summary>
    public SystemMailComponent(MailMediator mediator, CPanel panel, CDynamicComponent dynamicCom,SystemScrollView scroview)
    {
        parentMetiator = mediator;
        parentPanel = panel;
        systemPanel = dynamicCom.AddItem("SystemMailComponent", true);

		mailSender = systemPanel.GetElementBase("(Label)systemmailsender") as CLabel;
        mailContent = systemPanel.GetElementBase("(Label)systemmailstate") as CLabel;
		mailIcon = systemPanel.GetElementBase("(Sprite)systemmailicon") as CSprite;
        m_clCheckLabelFloor = systemPanel.GetElementBase("(Sprite)check") as CSprite;
        systemMailButton = systemPanel.GetElementBase("(Button)systemmail") as CButton;
        btn_Delete = systemPanel.GetElementBase("(Button)delete") as CButton;
        m_csBottom = systemPanel.GetElementBase("(Sprite)systemmailframe") as CSprite;
        if (m_uidsvDrag == null)
        {
            // An existing UIDragScrollView on the button is reused as is; only a newly added one
            // gets scroview assigned, so drags over the row scroll that view.
            m_uidsvDrag = systemMailButton.ElementObj.GetComponent<UIDragScrollView>();
            if (m_uidsvDrag == null)
            {
                m_uidsvDrag = systemMailButton.ElementObj.AddComponent<UIDragScrollView>();
                m_uidsvDrag.scrollView = scroview;
            }
        }

        btn_Delete.SetClickDelegate(OnDeleteMailClick);
        systemMailButton.SetClickDelegate(OnSystemMailClick);
    }

    /// <summary>
    /// Status 0 shows the check sprite and 1 hides it; other status values leave it as the previous
    /// record set it, which matters because rows are reused. Mail types without a branch likewise
    /// keep the previous labels.
    /// </summary>
    public void SetMailBaseInfo(int index)
    {
        MailMsgInfo info = SingletonObject<MailMediator>.GetInst().GetSystemMailByIndex(index);
        mailInfo = info;

        btn_Delete.SetActive(false);
        if (mailInfo.uiStatus == 0)
        {

            m_clCheckLabelFloor.SetActive(true);
            
        }
        else if (mailInfo.uiStatus == 1)
        {

            m_clCheckLabelFloor.SetActive(false);
        }

        if (mailInfo.uiMailType == 4)//MailType_ArenaPrize
        {
            mailSender.Text = CGUITextLoader.GetText(9944008);
            mailContent.Text = CGUITextLoader.GetText(9944012);
        }
        else if (mailInfo.uiMailType == 5)//MailType_Notice
        {
            mailSender.Text = CGUITextLoader.GetText(9944009);
            mailContent.Text = mailInfo.szTitle;
        }
        else if (mailInfo.uiMailType == 6)//.MailType_Tower
        {
            mailSender.Text = CGUITextLoader.GetText(9944011);
            mailContent.Text = CGUITextLoader.GetText(9944014);
        }
        else if (mailInfo.uiMailType == 7)//MailType_HistArena
        {
            mailSender.Text = CGUITextLoader.GetText(9944008);
            mailContent.Text = CGUITextLoader.GetText(9944013);
        }
        else if (mailInfo.uiMailType == 8)//MailType_BindPhone
        {
            mailSender.Text = CGUITextLoader.GetText(9944009);
            mailContent.Text = CGUITextLoader.GetText(9944015);
        }
        else if (mailInfo.uiMailType == 9)//MailType_SysItem
        {
            mailSender.Text = CGUITextLoader.GetText(9944009);
            mailContent.Text = mailInfo.szTitle;
        }
        else if (mailInfo.uiMailType == 10)//MailType_BossAward
        {
            mailSender.Text = CGUITextLoader.GetText(9999152);
            mailContent.Text = CGUITextLoader.GetText(9999153);
        }
        else if (mailInfo.uiMailType == 12)//MailType_EnterUnion
        {
            mailSender.Text = CGUITextLoader.GetText(9944009);
			m_clCheckLabelFloor.SetActive(false);
			// Types 12 and 13 show the delete button and hide the check sprite regardless of
			// status; their content is the current client time plus a fixed text.
			btn_Delete.SetActive(true);
			mailContent.Text = StrHelper.GetTime(ClientMain.GetInst().GetLongTime()) + "," + CGUITextLoader.GetText(9999272);
        }
        else if (mailInfo.uiMailType == 13)//MailType_RefuseUnion
        {
            mailSender.Text = CGUITextLoader.GetText(9944009);
            m_clCheckLabelFloor.SetActive(false);
			btn_Delete.SetActive(true);
			mailContent.Text = StrHelper.GetTime(ClientMain.GetInst().GetLongTime()) + "," + CGUITextLoader.GetText(9999272);
        }
        else if (mailInfo.uiMailType == 14)//boss
        {
            mailSender.Text = CGUITextLoader.GetText(9999152);
            mailContent.Text = CGUITextLoader.GetText(9999153);
        }

        // UpdateTime may remove the mail just shown if it has already expired.
        UpdateTime();

    }

    public void UpdateTime()
    {
        int iTime = StrHelper.ConvertDateTimeInt(System.DateTime.Now);
        // Expiry is reached when the current ConvertDateTimeInt value is at or past uiExpireTime;
        // the mail is then removed from the mediator, then from MailManager.
        if (iTime >= (long)mailInfo.uiExpireTime)
        {
            parentMetiator.RemoveMail((uint)mailInfo.uiMailId, (MailType)mailInfo.uiMailType);

            SingletonObject<MailManager>.GetInst().RemoveMail(mailInfo);
            return;

        }
    }


    void OnDeleteMailClick(CButton button)
    {
        if (button == null) return;
        // An unread mail gets an open request before it is marked read and removed.
        if (mailInfo.uiStatus == 0)
        {
            SingletonObject<MailManager>.GetInst().RequsetOpenMail(mailInfo.uiMailId, mailInfo.uiMailType);
        }
        mailInfo.uiStatus = 1;
        parentMetiator.RemoveMail((uint)mailInfo.uiMailId, (MailType)mailInfo.uiMailType);
        SingletonObject<MailManager>.GetInst().RemoveMail(mailInfo);
    }


    void OnSystemMailClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
        SingletonObject<MailMediator>.GetInst().IsFriend = false;
        MailPopupMediator mediator = SingletonObject<MailPopupMediator>.GetInst();
        if (mediator != null)
        {
            // SetMailType dereferences widgets bound in the popup's AddEvent, so it runs after
            // Open; MailMediator.IsFriend is cleared before either.
            mediator.Open();
            mediator.SetMailType(mailInfo);
        }

        // Only Notice-type mails are marked read and written back on click; other types are left
        // to the popup's buttons.
        if (mailInfo.uiMailType == (ushort)MailType.MailType_Notice)//系统邮件
        {

            if (mailInfo.uiStatus == 0)
            {
                SingletonObject<MailManager>.GetInst().RequsetOpenMail(mailInfo.uiMailId, mailInfo.uiMailType);
            }
            mailInfo.uiStatus = 1;
            List<MailMsgInfo> info = SingletonObject<MailManager>.GetInst().GetSystemMailList();
            for (int i = 0, max = info.Count; i < max; ++i)
            {
                if (mailInfo.uiMailId == info[i].uiMailId)
                {
                    info[i] = mailInfo;
                }
            }
			SingletonObject<MailMediator>.GetInst().RefreshSystemMail();
        }
    }
    public uint GetMailID()
    {
        return (uint)mailInfo.uiMailId;
    }
    public CPanel GetPanel()
    {
        return systemPanel;
    }

    public Transform GetTransform()
    {
        return systemPanel.ElementObj.transform;
    }
}
