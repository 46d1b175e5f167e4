/*
 * Shows one mail in a popup. AddEvent binds the popup's widgets by name and wires the close,
 * receive and delete buttons. SetMailType then stores a MailMsgInfo in mailInfo, writes an
 * elapsed-time label, and shows the award group or the notice group by mail type, filling the
 * award grid through AddAwardItem. The button handlers act on that stored mailInfo, so SetMailType
 * must run before any of them; they update MailManager and MailMediator and then close. Close
 * clears the award grid and calls MailMediator.Shadow before the base close.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;
using Protocol;
using System;

[LuaCallCSharp]
[Hotfix]
public class MailPopupMediator : BaseMediator
{

    private CButton receiveButton;
    private CLabel awardTitle;
    private CLabel awardTime;
    private CLabel awardIntroduce;
    private CLabel dianondCount;
    private CLabel goldCount;
    private CLabel senderAward;
    private CSprite m_csicon;
    private CDynamicComponent awardItemGrid;
    private CButton m_cbClose;


    private CLabel noticeTitle;
    private CLabel noticeTime;
    private CLabel noticePlayer;
    private CLabel noticeContent;

    /// <summary>
    /// Parent objects of the receive button and the bulletin title; SetMailType hides both and
    /// re-enables the one the mail type needs.
    /// </summary>
    private GameObject awardObj;
    private GameObject noticeObj;

    private MailMsgInfo mailInfo;

    private Camera imageCamera;
    private CButton btn_Delete;
    private int m_iMoneyNum;

    /// <summary>
    /// Ref targets for StrHelper.SecondToDHMS; each starts at 1 and is overwritten by that call on
    /// every SetMailType.
    /// </summary>
    private int iday = 1;
    private int hour = 1;
    private int minute = 1;
    private int second = 1;
    /// <summary>
    /// Number put in front of the unit text in awardTime; utextTime is the CGUITextLoader id of
    /// that unit text.
    /// </summary>
    private int timeText = 1;
    uint utextTime = 9944001;



	public override void Open()
	{
		base.Open();
	}

    protected override void AddEvent()
    {
        base.AddEvent();

        m_cbClose = panel.GetElementBase("(Button)Close") as CButton;

        m_cbClose.SetFullScreenButton();
        m_cbClose.SetClickDelegate(Close);

        receiveButton = panel.GetElementBase("(Button)receive") as CButton;
        awardTitle = panel.GetElementBase("(Label)awardtitle") as CLabel;
        awardIntroduce = panel.GetElementBase("(Label)awardstate") as CLabel;
        dianondCount = panel.GetElementBase("(Label)awarddiamondnumber") as CLabel;
        goldCount = panel.GetElementBase("(Label)awardgoldnumber") as CLabel;
        senderAward = panel.GetElementBase("(Label)awardfront") as CLabel;
        awardTime= panel.GetElementBase("(Label)awardtime") as CLabel;
        // The award and notice groups are found as the parents of these widgets rather than by
        // name, so moving either widget in the prefab changes which object SetMailType toggles.
        awardObj = receiveButton.ElementObj.transform.parent.gameObject;
        awardItemGrid = panel.GetElementBase("(DynamicComponent)awarditemgird") as CDynamicComponent;
        receiveButton.SetClickDelegate(OnReceiveClick);

        noticeTitle = panel.GetElementBase("(Label)bulletintitle") as CLabel;
        noticePlayer = panel.GetElementBase("(Label)bulletinfront") as CLabel;
        noticeContent = panel.GetElementBase("(Label)bulletintext") as CLabel;
        noticeTime =panel.GetElementBase("(Label)bulletintime") as CLabel;
        m_csicon = panel.GetElementBase("(Sprite)awardgoldicon") as CSprite;
        noticeObj = noticeTitle.ElementObj.transform.parent.gameObject;
        btn_Delete = panel.GetElementBase("(Button)delete") as CButton;
        btn_Delete.SetClickDelegate(OnDeleteMailClick);
    }


    public override void Update()
    {
        base.Update();
        
    }

	public override void UpdatePanel ()
	{
		base.UpdatePanel ();
	}

    public override void Close(CButton source = null)
    {
        // Clears reward rows so the next mail starts from an empty grid; the null check covers a
        // Close before AddEvent has bound the grid.
        if(awardItemGrid!=null)
            awardItemGrid.ClearItem();
        SingletonObject<MailMediator>.GetInst().Shadow();
        base.Close(source);
    }


    void OnDeleteMailClick(CButton button)
    {
        if (button == null) return;
        // An unread mail (status 0) gets an open request before it is marked read and removed; the
        // popup then closes through Close, which also clears the grid.
        if (mailInfo.uiStatus == 0)
        {
            SingletonObject<MailManager>.GetInst().RequsetOpenMail(mailInfo.uiMailId, mailInfo.uiMailType);
        }
        mailInfo.uiStatus = 1;
        SingletonObject<MailManager>.GetInst().RemoveMail(mailInfo);
        Close();
    }

    public void SetMailType(MailMsgInfo mail)
    {
        mailInfo = mail;
        ushort type = mail.uiMailType;
        // The gold icon sprite is reset on every call, whatever the mail type.
        m_csicon.SetSprite("resource_gold1", false);

        if (awardObj == null || noticeObj == null)
        {
            MyLog.LogError("is null");

        }

        awardObj.SetActive(false);
        noticeObj.SetActive(false);



        //获取已经发送的时间
        int iTime = StrHelper.ConvertDateTimeInt(System.DateTime.Now);

        // Elapsed seconds since delivery: the current value from StrHelper.ConvertDateTimeInt
        // minus uiDeliverTime.
        ulong sTime = (ulong)iTime - mailInfo.uiDeliverTime;

        StrHelper.SecondToDHMS(sTime, ref iday, ref hour, ref minute, ref second);


        // Only the largest nonzero unit is shown. If the day, hour and minute are all zero, the
        // initial value and id are shown.
        if (iday > 0)
        {
            timeText = iday;
            //日
            utextTime = 9944003;

            
        }
        else if (hour > 0)
        {
            timeText = hour;
            // With iday 0 and hour 30, timeText becomes 24 with the hour text id; hour 5 shows 5.
            if(timeText>24)
            { 
                timeText=24;
            }
            //小时
            utextTime = 9944002;
        }
        else if (minute > 0)
        {
            timeText = minute;
            // Minutes above 59 are shown as 59.
            if(timeText>59)
            {
                timeText=59;
            }
            utextTime = 9944001;
     
        }
        else
        {
            timeText = 1;
            utextTime = 9944001;
        }

        // string.Concat joins the number and the looked-up unit text with no separator.
        awardTime.Text = string.Concat(timeText, CGUITextLoader.GetText(utextTime));

        // The switch uses the raw uiMailType; a type with no case leaves both groups hidden and
        // the award and notice labels unchanged.
        switch ((MailType)type)
        {
            case MailType.MailType_ArenaPrize://竞技场

                awardObj.SetActive(true);
                // AddAwardItem reads mailInfo, which is assigned at the start of this method.
                AddAwardItem();
                awardTitle.Text = mailInfo.szTitle;
                awardIntroduce.Text = CGUITextLoader.GetTextS(9944010, mailInfo.szBody);
                senderAward.Text = CGUITextLoader.GetText(9944008);
                break;
            case  MailType.MailType_Notice:


                //公告
                noticeObj.SetActive(true);

                noticeTitle.Text = mailInfo.szTitle;
                noticeContent.Text = mailInfo.szBody;
                senderAward.Text = CGUITextLoader.GetText(9944009);
                break;

            case MailType.MailType_Tower://爬塔奖励
                awardObj.SetActive(true);
                awardTitle.Text = mailInfo.szTitle;
                AddAwardItem();
                awardIntroduce.Text = CGUITextLoader.GetTextS(9944018, mailInfo.szBody);
                senderAward.Text = CGUITextLoader.GetText(9944011);
                break;
            case MailType.MailType_HistArena://会战奖励
                awardObj.SetActive(true);
                awardTitle.Text = CGUITextLoader.GetText(9944012);
                AddAwardItem();
                // The body holds '$'-separated values; "A$B" gives "A" and "B" for the template.
                // With no '$' the intro label keeps whatever text it had before.
                string[] strs = mailInfo.szBody.Split('$');
                if (strs.Length > 1)
                    awardIntroduce.Text = CGUITextLoader.GetTextS(9944017, strs[0], strs[1]);
                senderAward.Text = CGUITextLoader.GetText(9944008);
                break;
            case MailType.MailType_BindPhone://绑定手机
                awardObj.SetActive(true);
                awardTitle.Text = mailInfo.szTitle;
                AddAwardItem();
                awardIntroduce.Text = CGUITextLoader.GetTextS(9944019, mailInfo.uiDiamond);
                senderAward.Text = CGUITextLoader.GetText(9944009);
                break;
            //系统发放道具
            case MailType.MailType_SysItem:
                awardObj.SetActive(true);
                awardTitle.Text = mailInfo.szTitle;
                AddAwardItem();
                awardIntroduce.Text = mailInfo.szBody;
                senderAward.Text = CGUITextLoader.GetText(9944009);
                break;
            case MailType.MailType_BossAward:
                awardObj.SetActive(true);
                awardTitle.Text = mailInfo.szTitle;
                AddAwardItem();
                awardIntroduce.Text = mailInfo.szBody;
                senderAward.Text = CGUITextLoader.GetText(9944009);
                break;
            //有人请求加入公会
            case MailType.MailType_EnterUnion:
                noticeObj.SetActive(true);
                // Union mails build their notice from template text ids plus mailInfo.szTitle, and
                // stamp noticeTime with ClientMain's GetLongTime formatted by StrHelper.GetTime
                // rather than a mail field.
                noticeTitle.Text = CGUITextLoader.GetText(9999272);
                noticeTime.Text= StrHelper.GetTime(ClientMain.GetInst().GetLongTime());
                noticeContent.Text = CGUITextLoader.GetTextS(9999274, mailInfo.szTitle,mailInfo.szTitle);
                break;
            //拒绝加入公会
            case MailType.MailType_RefuseUnion:
                noticeObj.SetActive(true);
                noticeTitle.Text = CGUITextLoader.GetText(9999272);
                noticeTime.Text=StrHelper.GetTime(ClientMain.GetInst().GetLongTime());
                noticeContent.Text = CGUITextLoader.GetTextS(9999273, mailInfo.szTitle);
                break;
            case MailType.MailType_Recharge:
                // Recharge mails only show the award group; no title, intro, sender or grid rows
                // are set for them here.
                awardObj.SetActive(true);
                break;

        }
        
        dianondCount.Text = mailInfo.uiDiamond.ToString();
        goldCount.Text = mailInfo.uiMoney.ToString();

        if (mailInfo.uiDiamond <= 0 && mailInfo.uiMoney<=0)
        {
            dianondCount.ElementObj.transform.parent.gameObject.SetActive(false);
            goldCount.ElementObj.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            dianondCount.ElementObj.transform.parent.gameObject.SetActive(true);
            goldCount.ElementObj.transform.parent.gameObject.SetActive(true);
        }
        dianondCount.ElementObj.transform.parent.gameObject.SetActive(false);
        goldCount.ElementObj.transform.parent.gameObject.SetActive(false);
    }

    public void AddAwardItem()
    {
        // A mail flagged with no items leaves the grid untouched, including any rows from an
        // earlier mail.
        if (mailInfo.bHasItems == 0)
        {
            return;
        }
        List<MailItemInfo> awardItems = mailInfo.vecItem;
        if (awardItemGrid != null)
        {
            awardItemGrid.ClearItem();
            // Each AwardItemComponent adds its own row to awardItemGrid in its constructor and is
            // not kept here; RepositionNow lays the rows out once after all are added.
            for(int i  = 0, max = awardItems.Count;i<max; ++i)
            {
                AwardItemComponent awardItemComponent = new AwardItemComponent(awardItemGrid, awardItems[i]);
            }
            awardItemGrid.RepositionNow();
           
        }
    }

    void OnReceiveClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
		// Order: open request, mark status 1, copy mailInfo into every system list entry with the
		// same id, refresh the list view, then close.
		SingletonObject<MailManager>.GetInst().RequsetOpenMail( mailInfo.uiMailId, mailInfo.uiMailType);
        mailInfo.uiStatus = 1;
        

		List<MailMsgInfo> infos = SingletonObject<MailManager>.GetInst().GetSystemMailList();
		for(int i = 0, max = infos.Count; i < max; ++i)
		{
			if(mailInfo.uiMailId == infos[i].uiMailId)
			{
				infos[i] = mailInfo;
			}
		}
		SingletonObject<MailMediator>.GetInst().RefreshSystemMail();
		Close();
    }

    void OnKnowClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
        // A type-5 mail whose status is not 0 just closes, with no list update or request.
        if (mailInfo.uiMailType == 5 && mailInfo.uiStatus != 0)
        {
            Close();
            return;
        }

		mailInfo.uiStatus = 1;
		List<MailMsgInfo> infos = SingletonObject<MailManager>.GetInst().GetSystemMailList();
		for(int i = 0, max = infos.Count; i < max; ++i)
		{
			if(mailInfo.uiMailId == infos[i].uiMailId)
			{
				infos[i] = mailInfo;
			}
		}
		SingletonObject<MailMediator>.GetInst().RefreshSystemMail();
		// Here the list is refreshed before the open request, the reverse of OnReceiveClick.
		SingletonObject<MailManager>.GetInst().RequsetOpenMail(mailInfo.uiMailId, mailInfo.uiMailType);
        Close();
    }

    void OnCloseClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
        if (mailInfo.uiMailType == 5 && mailInfo.uiStatus != 0)
        {
            Close();
            return;
        }

		mailInfo.uiStatus = 1;
		List<MailMsgInfo> infos = SingletonObject<MailManager>.GetInst().GetSystemMailList();
		for(int i = 0, max = infos.Count; i < max; ++i)
		{
			if(mailInfo.uiMailId == infos[i].uiMailId)
			{
				infos[i] = mailInfo;
			}
		}
		SingletonObject<MailMediator>.GetInst().RefreshSystemMail();
		// Only Notice-type mails send the open request on close; other types are only marked read
		// locally.
		if (mailInfo.uiMailType == (ushort)MailType.MailType_Notice)
		{
			SingletonObject<MailManager>.GetInst().RequsetOpenMail(mailInfo.uiMailId, mailInfo.uiMailType);
		}
		
        Close();
    }

}
