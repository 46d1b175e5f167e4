/*
 * Builds and runs the mail window. MailMediator draws friend and system rows from MailManager's
 * two lists and rebuilds a list when its dirty flag is set or its size changes. Each frame it
 * advances the vigor countdowns, and once a minute it refreshes the mail ages. A
 * FriendMailComponent is one friend row: it reads its mail by data index, shows the sender and the
 * vigor or money-and-experience reward, and removes its mail once expired. Clicking a vigor row
 * starts its countdown and has the mediator fly a MailComponent icon to the vigor counter, locking
 * the friend list; on arrival the mail is opened on the server and the list unlocks.
 */
using UnityEngine;
using Protocol;


[XLua.LuaCallCSharp]
[XLua.Hotfix]
public class FriendMailComponent
{
    /// <summary>
    /// Paces the countdown shown in moneyLabel, taking one point per 0.2 s expiry after a vigor
    /// mail is clicked.
    /// </summary>
    private Timer m_tIconTimer = new Timer();
    private MailMediator parentMetiator = null;
    private CPanel parentPanel = null; //父面板
    private CPanel firendPanel;
    private CDynamicComponent friendDynamic;
    private UIDragScrollView m_uidsvDrag;
    private MailMsgInfo mailInfo = null;
    private CLabel moneyLabel;
    private CSprite goldIcon;
    private CSprite m_csGetfloor; //未领取区域
    private CLabel mailTime;
    private CLabel m_clFriendName;
    private CLabel m_clFriendName1;
    private CLabel m_clUseful;
    private CLabel m_clUseful1;
    private CLabel m_clGet;
    private CLabel m_clMoney;
    private CSprite m_csHead;
    private CLabel m_clExp;

    private CSprite friendIcon;
    private CButton friendMailButton;
    private GameObject m_goVigor;
    private GameObject m_goNoVigor;

    /// <summary>
    /// Seconds since delivery, which SecondToDHMS splits into iday, hour, minute and second.
    /// </summary>
    private ulong showTime = 0;
    private string mainText = string.Empty;
    /// <summary>
    /// Points left in the countdown. It starts at the mail's vigor, and at zero the label hides.
    /// </summary>
    private int m_iMoneyNum = 0;
    private Color colorName = new Color(140f, 182f, 245f, 1f);
    /// <summary>
    /// Set by a vigor click; RefreshNumber counts down only while this holds.
    /// </summary>
    private bool m_bStartUpdate = false;
    /// <summary>
    /// Data index in MailManager's friend list, not the row's position on screen.
    /// </summary>
    private int m_iIndex = 0; //索引

    private int iday = 1;
    private int hour = 1;
    private int minute = 1;
    private int second = 1;
    /// <summary>
    /// timeText and utextTime are the number and the text id that get written to mailTime.
    /// </summary>
    private int timeText = 1;
    private uint utextTime = 9944001;
    /// <summary>
    /// Adds a new row from the FriendMailComponent template to the list and binds its widgets. The
    /// mail data arrives later, through SetMailBaseInfo.
    /// </summary>
    public FriendMailComponent(MailMediator mediator, CPanel panel, CDynamicComponent dynamicCom, MailScrollView scroview)
    {
        parentMetiator = mediator;
        parentPanel = panel;
        friendDynamic = dynamicCom;

        firendPanel = dynamicCom.AddItem("FriendMailComponent", true);
        m_clGet = firendPanel.GetElementBase("(Label)friendmailcheck") as CLabel;
        m_csGetfloor = firendPanel.GetElementBase("(Sprite)fcheck") as CSprite;
        moneyLabel = firendPanel.GetElementBase("(Label)friendmailreceivenumber") as CLabel;
        mailTime = firendPanel.GetElementBase("(Label)friendmailtime") as CLabel;
        friendIcon = firendPanel.GetElementBase("(Sprite)friendmailreceiveicon") as CSprite;
        goldIcon = firendPanel.GetElementBase("(Sprite)friendmailreceiveicon") as CSprite;
        friendMailButton = firendPanel.GetElementBase("(Button)friendmail") as CButton;
        m_clFriendName = firendPanel.GetElementBase("(Label)friendname") as CLabel;
        m_clFriendName1 = firendPanel.GetElementBase("(Label)friendname1") as CLabel;
        m_clUseful = firendPanel.GetElementBase("(Label)useful") as CLabel;
        m_clUseful1 = firendPanel.GetElementBase("(Label)useful1") as CLabel;
        m_clMoney = firendPanel.GetElementBase("(Label)rewardnumble2") as CLabel;
        m_csHead = firendPanel.GetElementBase("(Sprite)headicon") as CSprite;
        m_clExp = firendPanel.GetElementBase("(Label)rewardnumble3") as CLabel;
        // The vigor group and the non-vigor group are the parents of these two widgets, and
        // SetMailBaseInfo shows one or the other by mail type.
        m_goVigor = m_clUseful.ElementObj.transform.parent.gameObject;
        m_goNoVigor = m_csGetfloor.ElementObj.transform.parent.gameObject;
        if (m_uidsvDrag == null)
        {
            // The drag script lets a drag that starts on the row's button scroll the list. Its
            // scroll view is set only when the script is added here.
            m_uidsvDrag = friendMailButton.ElementObj.GetComponent<UIDragScrollView>();
            if (m_uidsvDrag == null)
            {
                m_uidsvDrag = friendMailButton.ElementObj.AddComponent<UIDragScrollView>();
                m_uidsvDrag.scrollView = scroview;
            }
        }
        friendMailButton.SetClickDelegate(this.OnFriendMailClick);
    }
    //重置信息
    public void SetMailBaseInfo(int index)
    {
        // Looks the mail up through the MailMediator singleton. An index past the end of the list
        // logs an error and leaves mailInfo unchanged.
        m_iIndex = index;
        MailMsgInfo info = SingletonObject<MailMediator>.GetInst().GetFriendMailByIndex(index);
        if (info == null)
        {
            MyLog.LogError("mail is null");
            return;
        }
        if (!string.IsNullOrEmpty(info.szBody))
        {
            MyLog.LogError("mail.szBody != null");
        }
        mailInfo = info;
        // mainText is rebuilt from scratch each time: the intro text, then the sender's coloured
        // name, then the reward text for the mail's type.
        mainText = string.Empty;
        mainText = CGUITextLoader.GetText(9944005);

        string name = Common.SetPlayerName(mailInfo.szSenderName);
        m_clFriendName.Text = mailInfo.szSenderName;
        m_clFriendName1.Text = mailInfo.szSenderName;
        mainText += UITool.GetColorStringToX(name, colorName);
        // Type 1 shows the vigor group with its fixed text, and type 2 shows money and experience.
        // Any other type leaves both groups as they were.
        if (mailInfo.uiMailType == 1)
        {
            m_goVigor.SetActive(true);
            m_goNoVigor.SetActive(false);
            m_clUseful.Text = CGUITextLoader.GetText(9944021);
            m_clUseful1.Text = CGUITextLoader.GetText(9944021);
            mainText += CGUITextLoader.GetTextS(9944007, mailInfo.uiVigor);
        }
		else if (mailInfo.uiMailType == 2)
        {
            m_goVigor.SetActive(false);
            m_goNoVigor.SetActive(true);
            m_clMoney.Text = mailInfo.uiMoney.ToString();
            m_clExp.Text = mailInfo.uiExp.ToString();
            mainText += CGUITextLoader.GetTextS(9944006, mailInfo.uiExp, mailInfo.uiMoney);
        }

        // Any vigor shows the counter and seeds the click countdown; for example, uiVigor 3 shows
        // "X3" and sets m_iMoneyNum to 3.
        if (mailInfo.uiVigor > 0)
        {
            goldIcon.SetActive(true);
            moneyLabel.Text = "X" + mailInfo.uiVigor.ToString();
            m_iMoneyNum = (int)mailInfo.uiVigor;
        }
        else
        {
            moneyLabel.Text = string.Empty;
            goldIcon.SetActive(false);
        }

        // This first age refresh can already find the mail expired and remove it.
        this.UpdateTime();
    }
    //删除Mail条目
    public void RemoveMail(uint mailID)
    {
        // Only the row holding mailID takes itself out, although the mediator calls this on every
        // friend row.
        if (friendDynamic != null && (uint)mailInfo.uiMailId == mailID)
        {
            friendDynamic.RemoveItem(firendPanel);
            friendDynamic.RepositionNow(true);
        }
    }

    //刷新时间
    public void UpdateTime()
    {
        // The current time in whole seconds from StrHelper, compared with the mail's expiry and
        // delivery times.
        int time = StrHelper.ConvertDateTimeInt(System.DateTime.Now);
        //如果当前邮件到期,则删除
        if (time >= (long)mailInfo.uiExpireTime)
        {
            parentMetiator.RemoveMail((uint)mailInfo.uiMailId, (MailType)mailInfo.uiMailType);
            //邮件到期直接移除
            SingletonObject<MailManager>.GetInst().RemoveMail(mailInfo);
        }

        // The mail's age in seconds since delivery. If SecondToDHMS yields 0 days and 2 hours, the
        // label reads 2 followed by the hour text.
        this.showTime = (ulong)time - mailInfo.uiDeliverTime;
        StrHelper.SecondToDHMS(showTime, ref iday, ref hour, ref minute, ref second);

        // Picks the largest nonzero unit: days, else hours capped at 24, else minutes capped at
        // 59. Under a minute the initial value and id are shown.
        if (iday > 0)
        {
            timeText = iday;
            utextTime = 9944003;
        }
        else if (hour > 0)
        {
            timeText = hour;
            if (timeText > 24)
            {
                timeText = 24;
            }
            utextTime = 9944002;
        }
        else if (minute > 0)
        {
            timeText = minute;
            if (timeText > 59)
            {
                timeText = 59;
            }
            utextTime = 9944001;
        }
        else
        {
            timeText = 1;
            utextTime = 9944001;
        }
        // The number comes first, followed by the text looked up by its id.
        this.mailTime.Text = timeText + CGUITextLoader.GetText(utextTime);
    }
    //刷新计算金币数目
    public void RefreshNumber()
    {
        // Called every frame by MailMediator.Update, and each timer expiry takes one point: vigor
        // 3 shows X2, then X1, then the label and icon hide at zero. The flight also lasts 0.2 s
        // per point, so the count reaches zero as the icon lands.
        if (m_bStartUpdate && m_tIconTimer.IsExpired(true))
        {
            m_iMoneyNum--;
            if (m_iMoneyNum == 0)
            {
                m_bStartUpdate = false;
                this.moneyLabel.Text = null;
                goldIcon.SetActive(false);
            }
            // The zero step clears the label, so the count is written only while the countdown is
            // still running.
            if (m_bStartUpdate)
            {
                this.moneyLabel.Text = "X" + m_iMoneyNum.ToString();
            }
        }
    }
    //按键是否可以响应
    public void ButtonEnable(bool enable)
    {
        // Disabled through MailMediator.MoveEnable while an icon is flying.
        friendMailButton.Enabled = enable;
    }

    //全部领取
    public void SetRecevieMail()
    {
        // Called when the icon lands: it unlocks the list, then asks the server to open this row's
        // mail.
        parentMetiator.MoveEnable(true);

        SingletonObject<MailManager>.GetInst().RequsetOpenMail(mailInfo.uiMailId, mailInfo.uiMailType);
    }
    //按下
    private void OnFriendMailClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
        // A vigor mail animates: the tab switches to friend mail, the countdown starts and the
        // icon flies from this row. The server request is sent only when the icon lands.
        if (mailInfo.uiMailType == 1)
        {
            SingletonObject<MailMediator>.GetInst().IsFriend = true;
            m_tIconTimer.SetTimer(0.2f);
            m_bStartUpdate = true;
            // The row's height in the list's parent space is the list's own offset plus the row's
            // offset inside it. For example, a list at -40 and the third row at -310 give -350.
            float localY = friendDynamic.ElementObj.transform.parent.localPosition.y + firendPanel.LocalPosition.y;
            SingletonObject<MailMediator>.GetInst().SetFlyIcon(m_iMoneyNum, localY, m_iIndex);
        }
        else if (mailInfo.uiMailType == 2)
        {
            SingletonObject<MailMediator>.GetInst().IsFriend = true;
            SingletonObject<MailManager>.GetInst().RequsetOpenMail(mailInfo.uiMailId, mailInfo.uiMailType);
        }
    }
    //返回mailID
    public uint GetMailID()
    {
        return (uint)mailInfo.uiMailId;
    }
    public CPanel GetPanel()
    {
        return firendPanel;
    }
    /// <summary>
    /// Lets OnFlyFinished find this row again by its data index once the flight ends.
    /// </summary>
    public int GetIndex()
    {
        return m_iIndex;
    }
    public Transform GetTransform()
    {
        return firendPanel.ElementObj.transform;
    }
}
[XLua.Hotfix]
[XLua.LuaCallCSharp]
public class MailComponent
{
    private CDynamicComponent dynamicPanel;
    public CPanel m_cpPanel;
    /// <summary>
    /// Each instance is one flying icon made from the FlyIconComponent template at the origin of
    /// its container. SetFlyIcon moves it, and TweenFinish takes it out of the fly list.
    /// </summary>
    public MailComponent(CDynamicComponent dynamicCom)
    {
        dynamicPanel = dynamicCom;
        m_cpPanel = dynamicCom.AddItem("FlyIconComponent", true);
        m_cpPanel.LocalPosition = Vector3.zero;
    }
    public void TweenFinish()
    {
        if (m_cpPanel != null && dynamicPanel != null)
        {
            dynamicPanel.RemoveItem(m_cpPanel);
        }
    }
}

/// <summary>
/// The mail window (panel_ui_mail): a friend tab (letters and vigor gifts) and a system tab,
/// each a scrolling list of at most seven rows that its scroll view refills while scrolling. Mail
/// comes from MailManager; the window rebuilds its rows whenever the lists change.
/// </summary>
[XLua.LuaCallCSharp]
[XLua.Hotfix]
public class MailMediator : BaseMediator
{
    // Rows built per list; MailScrollView and SystemScrollView recycle seven rows of 155 units.
    private const int MAX_ROWS = 7;
    private const float ROW_PITCH = 155f;
    // A flying vigor icon takes one tick of its row's countdown (0.2 s) per point.
    private const float FLY_TIME_PER_POINT = 0.2f;
    // Mail ages shown on the rows are refreshed once a minute.
    private const float AGE_REFRESH_TIME = 60f;

    /// <summary>
    /// Data index shown in the first row of the friend list.
    /// </summary>
    public int m_iStartNum = 0;
    /// <summary>
    /// Data index shown in the first row of the system list.
    /// </summary>
    public int m_iSStartNum = 0;

    private CButton m_btnClose;
    private CButton m_btnReceiveAll;
    private CCheckbox m_tabFriend;
    private CCheckbox m_tabSystem;
    private CDynamicComponent m_dynFriend;
    private CDynamicComponent m_dynSystem;
    private CDynamicComponent m_dynFlyIcon;
    private CScrollBar m_barFriend;
    private CScrollBar m_barSystem;
    private CLabel m_labNoMail;
    private CSprite m_sprFlyTarget;
    private MailScrollView m_friendScroll;
    private SystemScrollView m_systemScroll;
    private Camera m_imageCamera;

    private System.Collections.Generic.List<FriendMailComponent> m_friendRows = new System.Collections.Generic.List<FriendMailComponent>();
    private System.Collections.Generic.List<SystemMailComponent> m_systemRows = new System.Collections.Generic.List<SystemMailComponent>();
    /// <summary>
    /// Icons still in flight; the friend list stays locked while this is above zero.
    /// </summary>
    private int m_flyingIcons = 0;
    private bool m_bFriend = true;
    private bool m_bRequsetMail = false;
    /// <summary>
    /// Rebuild requests that Update consumes; Shadow, RemoveMail and RefreshSystemMail set them.
    /// </summary>
    private bool m_bFriendDirty = false;
    private bool m_bSystemDirty = false;
    /// <summary>
    /// List sizes the rows were built from. The value -1 matches no list size, so the first Update
    /// after Close rebuilds both lists.
    /// </summary>
    private int m_friendCount = -1;
    private int m_systemCount = -1;
    /// <summary>
    /// Paces the once-a-minute age refresh; it starts in UpdatePanel and is released in Close.
    /// </summary>
    private Timer m_ageTimer = new Timer();

    public CDynamicComponent DynamicFriendMailComponent { get { return m_dynFriend; } }
    public CDynamicComponent DynamicSystemMailComponent { get { return m_dynSystem; } }
    public System.Collections.Generic.List<FriendMailComponent> FriendMailComponent { get { return m_friendRows; } }
    public System.Collections.Generic.List<SystemMailComponent> SystemMailComponent { get { return m_systemRows; } }

    /// <summary>
    /// The tab on show: friend mail when true, system mail when false.
    /// </summary>
    public bool IsFriend
    {
        get { return m_bFriend; }
        // The equality check means ShowTab runs only on a real change. If the IsChecked
        // assignments in ShowTab raise the tab handlers, those handlers assign the value already
        // held and stop here.
        set
        {
            if (m_bFriend == value)
            {
                return;
            }
            m_bFriend = value;
            ShowTab();
        }
    }

    /// <summary>
    /// Set when another role comes in: the next opening starts both lists from their first mail.
    /// </summary>
    public bool RequsetMail
    {
        get { return m_bRequsetMail; }
        set { m_bRequsetMail = value; }
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        m_btnClose = panel.GetElementBase("(Button)close") as CButton;
        m_btnReceiveAll = panel.GetElementBase("(Button)receiveall") as CButton;
        m_tabFriend = panel.GetElementBase("(Toggle)friendmail") as CCheckbox;
        m_tabSystem = panel.GetElementBase("(Toggle)systemmail") as CCheckbox;
        m_dynFriend = panel.GetElementBase("(DynamicComponent)friendmaillist") as CDynamicComponent;
        m_dynSystem = panel.GetElementBase("(DynamicComponent)systemmaillist") as CDynamicComponent;
        m_dynFlyIcon = panel.GetElementBase("(DynamicComponent)flyicon") as CDynamicComponent;
        m_barFriend = panel.GetElementBase("(ScrollBar)friendbar") as CScrollBar;
        m_barSystem = panel.GetElementBase("(ScrollBar)systembar") as CScrollBar;
        m_labNoMail = panel.GetElementBase("(Label)nomail") as CLabel;
        m_sprFlyTarget = panel.GetElementBase("(Sprite)vigoricon") as CSprite;

        m_btnClose.SetClickDelegate(Close);
        m_btnReceiveAll.SetClickDelegate(OnReceiveAllClick);
        m_tabFriend.SetStateChange(OnFriendTabChange);
        m_tabSystem.SetStateChange(OnSystemTabChange);

        // Each list scrolls inside its parent, which carries the clipping panel.
        GameObject friendView = m_dynFriend.ElementObj.transform.parent.gameObject;
        // The scroll script is reused when the parent already has one. It moves vertically, stops
        // dragging while the rows fit, and DynamicComponent points it at the row container.
        m_friendScroll = friendView.GetComponent<MailScrollView>();
        if (m_friendScroll == null)
        {
            m_friendScroll = friendView.AddComponent<MailScrollView>();
        }
        m_friendScroll.movement = UIScrollView.Movement.Vertical;
        m_friendScroll.disableDragIfFits = true;
        m_friendScroll.scrollBar = m_barFriend.MyScrollBar;
        m_friendScroll.DynamicComponent = m_dynFriend.ElementObj.transform;

        GameObject systemView = m_dynSystem.ElementObj.transform.parent.gameObject;
        m_systemScroll = systemView.GetComponent<SystemScrollView>();
        if (m_systemScroll == null)
        {
            m_systemScroll = systemView.AddComponent<SystemScrollView>();
        }
        m_systemScroll.movement = UIScrollView.Movement.Vertical;
        m_systemScroll.disableDragIfFits = true;
        m_systemScroll.scrollBar = m_barSystem.MyScrollBar;
        m_systemScroll.DynamicComponent = m_dynSystem.ElementObj.transform;

        // Camera that Shadow draws the blurred backdrop on, found by its path in the scene.
        m_imageCamera = GameObject.Find("UIRoot(2D)(1)/UICamera").GetComponent<Camera>();
    }

    /// <summary>
    /// Runs on each opening. Shadow marks both lists dirty, and a pending RequsetMail sends both
    /// lists back to their first mail. Both lists are then rebuilt at once, which clears the dirty
    /// flags again, and the age timer starts.
    /// </summary>
    public override void UpdatePanel()
    {
        base.UpdatePanel();
        Shadow();
        if (m_bRequsetMail)
        {
            m_iStartNum = 0;
            m_iSStartNum = 0;
            m_bRequsetMail = false;
        }
        ShowTab();
        RebuildFriendRows();
        RebuildSystemRows();
        m_ageTimer.SetTimer(AGE_REFRESH_TIME);
    }

    public override void Update()
    {
        base.Update();
        MailManager manager = SingletonObject<MailManager>.GetInst();
        // New, read or removed mail changes the lists behind the rows.
        if (m_bFriendDirty || manager.GetFirendMailList().Count != m_friendCount)
        {
            RebuildFriendRows();
        }
        if (m_bSystemDirty || manager.GetSystemMailList().Count != m_systemCount)
        {
            RebuildSystemRows();
        }
        // Countdowns advance every frame; a row does nothing here until it is clicked.
        for (int i = 0; i < m_friendRows.Count; ++i)
        {
            m_friendRows[i].RefreshNumber();
        }
        // Polled every frame: once a minute, every row's age label is refreshed, and friend rows
        // may find their mail expired.
        if (m_ageTimer.IsExpired(true))
        {
            for (int i = 0; i < m_friendRows.Count; ++i)
            {
                m_friendRows[i].UpdateTime();
            }
            for (int i = 0; i < m_systemRows.Count; ++i)
            {
                m_systemRows[i].UpdateTime();
            }
        }
    }

    public override void Close(CButton source = null)
    {
        // A second Close does nothing, because it finds the window already closed.
        if (!isOpen)
        {
            return;
        }
        // The blur laid by Shadow is removed before the panel closes.
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();
        base.Close(source);
        // All rows and flying icons are destroyed, and the flight count and list sizes are reset
        // so the next opening starts fresh.
        m_dynFriend.ClearItem();
        m_dynSystem.ClearItem();
        m_dynFlyIcon.ClearItem();
        m_friendRows.Clear();
        m_systemRows.Clear();
        m_flyingIcons = 0;
        m_friendCount = -1;
        m_systemCount = -1;
        m_ageTimer.Release();
    }

    /// <summary>
    /// Brings the window back after a popup over it (the mail popup calls this when it closes):
    /// the blurred backdrop is laid again and the lists are rebuilt, as the popup may have read or
    /// deleted mail.
    /// </summary>
    public void Shadow()
    {
        if (!isOpen)
        {
            return;
        }
        // Without the camera no blur is made, but both lists are still marked dirty.
        if (m_imageCamera != null)
        {
            SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(m_imageCamera, eImageEffect.FastBlur, 8);
            SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3f, 0.25f);
        }
        m_bFriendDirty = true;
        m_bSystemDirty = true;
    }

    public void RefreshSystemMail()
    {
        // While the window is open the system rows are rebuilt now; while it is closed only the
        // flag is set.
        if (IsOpen)
        {
            RebuildSystemRows();
        }
        else
        {
            m_bSystemDirty = true;
        }
    }

    /// <summary>
    /// Takes the row of a mail off the list at once; the rows are rebuilt on the next update, once
    /// the caller has removed the mail from MailManager too.
    /// </summary>
    public void RemoveMail(uint mailID, MailType type)
    {
        // Friend rows remove their own panel, while system rows are only hidden. Either way, the
        // dirty flag makes Update rebuild from the manager's list.
        if (IsFriendType(type))
        {
            for (int i = 0; i < m_friendRows.Count; ++i)
            {
                m_friendRows[i].RemoveMail(mailID);
            }
            m_bFriendDirty = true;
        }
        else
        {
            for (int i = 0; i < m_systemRows.Count; ++i)
            {
                if (m_systemRows[i].GetMailID() == mailID)
                {
                    m_systemRows[i].GetPanel().SetActive(false);
                }
            }
            m_bSystemDirty = true;
        }
    }

    /// <summary>
    /// Returns null when index falls outside the friend list, which ends row building and stops
    /// SetMailBaseInfo.
    /// </summary>
    public MailMsgInfo GetFriendMailByIndex(int index)
    {
        return GetMail(SingletonObject<MailManager>.GetInst().GetFirendMailList(), index);
    }

    public MailMsgInfo GetSystemMailByIndex(int index)
    {
        return GetMail(SingletonObject<MailManager>.GetInst().GetSystemMailList(), index);
    }

    /// <summary>
    /// Lets the friend list scroll and its rows take clicks (false while a vigor icon is flying).
    /// </summary>
    public void MoveEnable(bool enable)
    {
        if (m_friendScroll != null)
        {
            m_friendScroll.enabled = enable;
        }
        for (int i = 0; i < m_friendRows.Count; ++i)
        {
            m_friendRows[i].ButtonEnable(enable);
        }
        if (m_btnReceiveAll != null)
        {
            m_btnReceiveAll.Enabled = enable;
        }
    }

    /// <summary>
    /// Flies a vigor icon from the clicked row (localY in the list's parent space) to the vigor
    /// counter, one countdown tick per point; on arrival the row's mail is opened on the server.
    /// </summary>
    public void SetFlyIcon(int number, float localY, int index)
    {
        // The list is locked before the icon exists, so no click or scroll can change the rows
        // during the flight.
        MoveEnable(false);
        MailComponent icon = new MailComponent(m_dynFlyIcon);
        Transform iconTrans = icon.m_cpPanel.ElementObj.transform;
        // The icon starts at its own x and z, at the clicked row's height.
        Vector3 from = new Vector3(iconTrans.localPosition.x, localY, iconTrans.localPosition.z);
        Vector3 to = from;
        if (m_sprFlyTarget != null && iconTrans.parent != null)
        {
            // The vigor counter's world position, converted into the icon's parent space. z is
            // kept so the icon moves only in the panel plane; without a target, the icon stays in
            // place for the length of the tween.
            to = iconTrans.parent.InverseTransformPoint(m_sprFlyTarget.ElementObj.transform.position);
            to.z = from.z;
        }
        m_flyingIcons++;
        UITweenControl<TweenPosition> fly = new UITweenControl<TweenPosition>();
        // The duration is 0.2 s per point, with a floor of one point: 3 points fly for 0.6 s, and
        // 0 points for 0.2 s.
        fly.Begin(icon.m_cpPanel.ElementObj, from, to, Mathf.Max(1, number) * FLY_TIME_PER_POINT, 0f,
            AnimationCurveTool.CurveBaseType.VariableCurve);
        // The lambda captures this icon and its data index, so several flights can finish
        // independently.
        fly.SetFinishCallBack(() => OnFlyFinished(icon, index));
    }

    private void OnFlyFinished(MailComponent icon, int index)
    {
        icon.TweenFinish();
        // Clamped so that an extra finish cannot push the count below zero.
        m_flyingIcons = Mathf.Max(0, m_flyingIcons - 1);
        for (int i = 0; i < m_friendRows.Count; ++i)
        {
            if (m_friendRows[i].GetIndex() == index)
            {
                // Opens the mail and lets the list move again.
                m_friendRows[i].SetRecevieMail();
                return;
            }
        }
        // The row was rebuilt meanwhile: open the mail straight from the list.
        MailMsgInfo mail = GetFriendMailByIndex(index);
        if (mail != null)
        {
            SingletonObject<MailManager>.GetInst().RequsetOpenMail(mail.uiMailId, mail.uiMailType);
        }
        if (m_flyingIcons == 0)
        {
            MoveEnable(true);
        }
    }

    private void OnReceiveAllClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
        // Sends an open request for every friend mail still in MailStatus_Init. No icons fly; once
        // the manager's lists change, Update rebuilds the rows.
        System.Collections.Generic.List<MailMsgInfo> mails = SingletonObject<MailManager>.GetInst().GetFirendMailList();
        for (int i = 0; i < mails.Count; ++i)
        {
            if (mails[i].uiStatus == (ushort)MailStatus.MailStatus_Init)
            {
                SingletonObject<MailManager>.GetInst().RequsetOpenMail(mails[i].uiMailId, mails[i].uiMailType);
            }
        }
    }

    private void OnFriendTabChange(CCheckbox checkbox, bool state)
    {
        if (state)
        {
            IsFriend = true;
        }
    }

    private void OnSystemTabChange(CCheckbox checkbox, bool state)
    {
        if (state)
        {
            IsFriend = false;
        }
    }

    private void ShowTab()
    {
        // ShowTab can run through the IsFriend setter before AddEvent has bound the widgets, and
        // in that case it stops here.
        if (m_dynFriend == null)
        {
            return;
        }
        m_tabFriend.IsChecked = m_bFriend;
        m_tabSystem.IsChecked = !m_bFriend;
        // Only the active tab's scroll view is shown, and the receive-all button appears on the
        // friend tab alone.
        m_friendScroll.gameObject.SetActive(m_bFriend);
        m_systemScroll.gameObject.SetActive(!m_bFriend);
        m_btnReceiveAll.SetActive(m_bFriend);
        ShowEmpty();
    }

    private void ShowEmpty()
    {
        MailManager manager = SingletonObject<MailManager>.GetInst();
        // The empty notice follows the tab on show, not both lists.
        int count = m_bFriend ? manager.GetFirendMailList().Count : manager.GetSystemMailList().Count;
        m_labNoMail.SetActive(count == 0);
    }

    private void RebuildFriendRows()
    {
        // The flag and the size are recorded before the null check, so Update does not retry every
        // frame while the widgets are missing.
        m_bFriendDirty = false;
        System.Collections.Generic.List<MailMsgInfo> mails = SingletonObject<MailManager>.GetInst().GetFirendMailList();
        m_friendCount = mails.Count;
        if (m_dynFriend == null)
        {
            return;
        }
        m_dynFriend.ClearItem();
        m_friendRows.Clear();
        // At most seven rows. For example, 10 mails with a stored start of 5 clamp the start to 3,
        // so the rows show mails 3 to 9.
        int rows = Mathf.Min(MAX_ROWS, mails.Count);
        m_iStartNum = ClampStart(m_iStartNum, mails.Count, rows);
        for (int i = 0; i < rows; ++i)
        {
            // A row that finds its mail expired takes it off the list, so the list can get shorter.
            if (GetFriendMailByIndex(m_iStartNum + i) == null)
            {
                break;
            }
            FriendMailComponent row = new FriendMailComponent(this, panel, m_dynFriend, m_friendScroll);
            // Rows sit 155 units apart going down, so row 2 is at y = -310.
            row.GetPanel().LocalPosition = new Vector3(0f, -ROW_PITCH * i, 0f);
            m_friendRows.Add(row);
            row.SetMailBaseInfo(m_iStartNum + i);
        }
        m_friendScroll.ResetPosition();
        m_friendScroll.InitMoveRelative();
        // New rows take the current lock, so they stay disabled while any icon is still flying.
        MoveEnable(m_flyingIcons == 0);
        ShowEmpty();
    }

    private void RebuildSystemRows()
    {
        // Same steps as the friend list, but using the system start index; system rows have no
        // lock to restore.
        m_bSystemDirty = false;
        System.Collections.Generic.List<MailMsgInfo> mails = SingletonObject<MailManager>.GetInst().GetSystemMailList();
        m_systemCount = mails.Count;
        if (m_dynSystem == null)
        {
            return;
        }
        m_dynSystem.ClearItem();
        m_systemRows.Clear();
        int rows = Mathf.Min(MAX_ROWS, mails.Count);
        m_iSStartNum = ClampStart(m_iSStartNum, mails.Count, rows);
        for (int i = 0; i < rows; ++i)
        {
            if (GetSystemMailByIndex(m_iSStartNum + i) == null)
            {
                break;
            }
            SystemMailComponent row = new SystemMailComponent(this, panel, m_dynSystem, m_systemScroll);
            row.GetPanel().LocalPosition = new Vector3(0f, -ROW_PITCH * i, 0f);
            m_systemRows.Add(row);
            row.SetMailBaseInfo(m_iSStartNum + i);
        }
        m_systemScroll.ResetPosition();
        m_systemScroll.InitMoveRelative();
        ShowEmpty();
    }

    // The first row's index, kept so that all rows show mail: 0 to count - rows.
    private static int ClampStart(int start, int count, int rows)
    {
        // For example, 5 mails and 5 rows give an upper bound of 0, so the start is always 0.
        return Mathf.Clamp(start, 0, Mathf.Max(0, count - rows));
    }

    private static MailMsgInfo GetMail(System.Collections.Generic.List<MailMsgInfo> mails, int index)
    {
        // Any index out of range, negative ones included, gives null.
        return index >= 0 && index < mails.Count ? mails[index] : null;
    }

    private static bool IsFriendType(MailType type)
    {
        // These three types belong to the friend tab, and every other type is treated as system
        // mail.
        return type == MailType.MailType_Friend || type == MailType.MailType_GiveVigor || type == MailType.MailType_AssistBattle;
    }
}
