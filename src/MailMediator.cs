using UnityEngine;
using Protocol;


[XLua.LuaCallCSharp]
[XLua.Hotfix]
public class FriendMailComponent
{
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

    private ulong showTime = 0;
    private string mainText = string.Empty;
    private int m_iMoneyNum = 0;
    private Color colorName = new Color(140f, 182f, 245f, 1f);
    private bool m_bStartUpdate = false;
    private int m_iIndex = 0; //索引

    private int iday = 1;
    private int hour = 1;
    private int minute = 1;
    private int second = 1;
    private int timeText = 1;
    private uint utextTime = 9944001;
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
        m_goVigor = m_clUseful.ElementObj.transform.parent.gameObject;
        m_goNoVigor = m_csGetfloor.ElementObj.transform.parent.gameObject;
        // The scroll-drag component is added only if the button lacks one, so the list still
        // scrolls when dragging on an entry; an existing one keeps its scroll view.
        if (m_uidsvDrag == null)
        {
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
        m_iIndex = index;
        // On a missing mail the entry keeps its previous content, since it returns before anything
        // is replaced.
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
        mainText = string.Empty;
        mainText = CGUITextLoader.GetText(9944005);

        string name = Common.SetPlayerName(mailInfo.szSenderName);
        m_clFriendName.Text = mailInfo.szSenderName;
        m_clFriendName1.Text = mailInfo.szSenderName;
        mainText += UITool.GetColorStringToX(name, colorName);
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

        // The counter beside the icon shows only stamina; for coin mails uiVigor is expected to be
        // zero so the icon is hidden.
        if (mailInfo.uiVigor > 0)
        {
            goldIcon.SetActive(true);
            moneyLabel.Text = "X" + mailInfo.uiVigor.ToString();
            // Seeds the countdown that RefreshNumber steps down after a click.
            m_iMoneyNum = (int)mailInfo.uiVigor;
        }
        else
        {
            moneyLabel.Text = string.Empty;
            goldIcon.SetActive(false);
        }

        this.UpdateTime();
    }
    //删除Mail条目
    public void RemoveMail(uint mailID)
    {
        if (friendDynamic != null && (uint)mailInfo.uiMailId == mailID)
        {
            friendDynamic.RemoveItem(firendPanel);
            friendDynamic.RepositionNow(true);
        }
    }

    //刷新时间
    public void UpdateTime()
    {
        // Time is compared in whole seconds against the mail's expire and deliver times.
        int time = StrHelper.ConvertDateTimeInt(System.DateTime.Now);
        //如果当前邮件到期,则删除
        if (time >= (long)mailInfo.uiExpireTime)
        {
            // An expired mail is removed from the list and the manager, but the age label below is
            // still written for this pass.
            parentMetiator.RemoveMail((uint)mailInfo.uiMailId, (MailType)mailInfo.uiMailType);
            //邮件到期直接移除
            SingletonObject<MailManager>.GetInst().RemoveMail(mailInfo);
        }

        // Unsigned: a deliver time later than now wraps to a very large age.
        this.showTime = (ulong)time - mailInfo.uiDeliverTime;
        StrHelper.SecondToDHMS(showTime, ref iday, ref hour, ref minute, ref second);

        // Picks the largest nonzero unit: days, else hours capped at 24, else minutes capped at
        // 59. A minute value keeps the previous text id; under a minute the previous value and id
        // stay.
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
        }
        this.mailTime.Text = timeText + CGUITextLoader.GetText(utextTime);
    }
    //刷新计算金币数目
    public void RefreshNumber()
    {
        // Once per 0.2 s timer tick, decrease the shown stamina by one until zero, then hide the
        // icon.
        if (m_bStartUpdate && m_tIconTimer.IsExpired(true))
        {
            m_iMoneyNum--;
            // Checked against zero before the update, so it stops exactly at zero; a start value
            // of zero would count below zero.
            if (m_iMoneyNum == 0)
            {
                m_bStartUpdate = false;
                this.moneyLabel.Text = null;
                goldIcon.SetActive(false);
            }
            if (m_bStartUpdate)
            {
                this.moneyLabel.Text = "X" + m_iMoneyNum.ToString();
            }
        }
    }
    //按键是否可以响应
    public void ButtonEnable(bool enable)
    {
        friendMailButton.Enabled = enable;
    }

    //全部领取
    public void SetRecevieMail()
    {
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
        // Stamina mails start the counting and fly-icon animation, which leads to collection; coin
        // mails are requested from the server at once.
        if (mailInfo.uiMailType == 1)
        {
            SingletonObject<MailMediator>.GetInst().IsFriend = true;
            m_tIconTimer.SetTimer(0.2f);
            m_bStartUpdate = true;
            // The flying icon's start height is the list parent's y plus this entry's y inside it.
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
