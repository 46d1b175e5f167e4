/*
 * Keeps the client's sign-in state and exchanges it with the server. RegisteMessages binds five
 * server packet ids to handlers. The request methods send the claim, month sign, month check and
 * gift code packets, and each names the packet expected back. Change notifications fill mySignData
 * and monthData (day to state) and update signNum. Result handlers show a text tip and, on
 * success, call SevendayMediator.ifSucess or SIGNMediator.SignSuccess. The remaining helpers
 * convert second counts to and from DateTime and turn a time into relative text.
 */
using System;
using System.Collections.Generic;
using Network;
using Protocol;
using System.IO;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class SignManager : SingletonObject<SignManager>
{
	public ushort Daynum = 0;//总天数
    public ushort isSign = 0;//0：未签到；1：已签到
    public byte signNum = 0;//签到天数

    protected int m_timestamp;
    /// <summary>
    /// Seven-day state by day number; SevenDayComponent.Refresh reads 1 as claimed and 0 as
    /// claimable.
    /// </summary>
    public Dictionary<uint, uint> mySignData = new Dictionary<uint, uint>();
    /// <summary>
    /// Month state by day number; DayComponent.Refresh shows the get sprite for 1 and the bu sprite
    /// for 2.
    /// </summary>
    public Dictionary<uint, uint> monthData = new Dictionary<uint, uint>(); 

    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((int)G2CPacketID.PACKET_G2C_NOTIFY_SEVENDAYSIGNCHANGED, new OnMessageDelegate(getSevenDayChange));
        // The extra true argument is passed for the three ack handlers only, not for the two
        // notifications.
        pClient.AddOnMessageHandler((int)G2CPacketID.PACKET_G2C_ACK_SIGNRESULT, new OnMessageDelegate(getSevenDayRsult), true);
        pClient.AddOnMessageHandler((int)G2CPacketID.PACKET_G2C_NOTIFY_MONTHDAYSIGNCHANGED, new OnMessageDelegate(getMonthChange));
        pClient.AddOnMessageHandler((int)G2CPacketID.PACKET_G2C_ACK_SIGNRESULT_FROM_BU, new OnMessageDelegate(getMonthResult), true);
        pClient.AddOnMessageHandler((int)G2CPacketID.PACKET_G2C_ACK_GIFT_CODE_RESULT, new OnMessageDelegate(getGiftCodeResult), true);
    }

    public void GiftCodeRequest(string code)
    {
        var msg = new C2GGiftCode();
        msg.strCode = code;
        NetworkClient.GetNetworkClient().SendMessage((ushort)C2GPacketID.PACKET_C2G_GIFT_CODE, (ushort)G2CPacketID.PACKET_G2C_ACK_GIFT_CODE_RESULT, msg);
    }
    //request sign 
    public void TheSevenDayRequeast(ushort theDay)
    {
        var msg = new C2GSevenDaysSign();
        msg.uiDay = theDay;
        NetworkClient.GetNetworkClient().SendMessage((ushort)C2GPacketID.PACKET_C2G_SINGSEVENDAYS, (ushort)G2CPacketID.PACKET_G2C_ACK_SIGNRESULT, msg);

    }

    public void TheMonthRequest()
    {
        // Sends no body. Both month requests expect the same ack id, so getMonthResult handles
        // both replies.
        NetworkClient.GetNetworkClient().SendMessage((ushort)C2GPacketID.PACKET_C2G_SINGMONTHDAYS, (ushort)G2CPacketID.PACKET_G2C_ACK_SIGNRESULT_FROM_BU, null);

    }

    public void TheMonthTrapRequest()
    {
        NetworkClient.GetNetworkClient().SendMessage((ushort)C2GPacketID.PACKET_C2G_CHECK_SIGNRESULT_FROM_BU, (ushort)G2CPacketID.PACKET_G2C_ACK_SIGNRESULT_FROM_BU, null);

    }

    //acc sign7 and monthsign result
    public void getSevenDayRsult(BinaryReader br)
    {//返回上传签到结果
        G2CAckSignResult outMsg = new G2CAckSignResult();
        outMsg.Read(br);

        // Result 0 is success; codes not listed here show no tip.
        switch ((int)outMsg.uiResult)
        {
            case 0://成功
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999182), Color.red);
                SingletonObject<SevendayMediator>.GetInst().ifSucess();
                break;
            case (int)NetErrorCode.ERROR_SIGN_ALREADY://已签到
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999183), Color.red);
                break;
            case (int)NetErrorCode.ERROR_SIGN_NOTSUFFICIENT://未能补签
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999184), Color.red);
                break;
            case (int)NetErrorCode.ERROR_SIGN_NOTFIND://未找到
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999185), Color.red);
                break;
        }

    }

    void getGiftCodeResult(BinaryReader br)
    {
        G2CErrorResult outMsg = new G2CErrorResult();
        outMsg.Read(br);
        // Only failures produce a tip; a success shows nothing here.
        if (outMsg.uiResult != 0)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(outMsg.uiResult), Color.red);
        }
    }
    public void getMonthResult(BinaryReader br)
    {//补签返回结果
        G2CAckSignResult outMsg = new G2CAckSignResult();
        outMsg.Read(br);

        switch ((int)outMsg.uiResult)
        {
            case 0://成功
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999182), Color.red);
                SingletonObject<SIGNMediator>.GetInst().SignSuccess();
                break;
            case (int)NetErrorCode.ERROR_SIGN_ALREADY://已签到
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999183), Color.red);
                break;
            case (int)NetErrorCode.ERROR_SIGN_NOTSUFFICIENT://未能补签
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999184), Color.red);
                break;
            case (int)NetErrorCode.ERROR_SIGN_NOTFIND://未找到
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999185), Color.red);
                break;
            case (int)NetErrorCode.ERROR_SIGN_BUFIRSTDAYFORNOOPEN://新人，第一天不可补签
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999186), Color.red);
                break;
            // Any other code is shown as text through Common.GetErrorString.
            default:
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(outMsg.uiResult), Color.red);
                break;

        }
    }
    //七天签到 接收状态更改
    public void getSevenDayChange(BinaryReader br)
    {//七天签到红点/领取及其他状态
        G2CNotifySevenDaysSignChanged outMsg = new G2CNotifySevenDaysSignChanged();
        outMsg.Read(br);
        
        // When CPlayer's boolSevenData is set, the count and cache are reset and the flag is
        // cleared, so this notification rebuilds from empty while later ones merge into it.
        if (SingletonObject<CPlayer>.GetInst().boolSevenData)
        {
            this.signNum = 0;
            SingletonObject<CPlayer>.GetInst().boolSevenData = false;
            this.mySignData.Clear();
        }


        // signNum grows when a day is added for the first time with state 1, or when a day
        // already cached turns to 1.
        for (int i = 0; i < outMsg.vecSignData.Count; i++)
        {
            if (mySignData.ContainsKey((uint)outMsg.vecSignData[i].uiDay))
            {
                // A day already at 1 that arrives as 1 again is not counted twice, and a day
                // leaving 1 does not lower signNum. E.g. {1:0} followed by {1:1} gives signNum 1.
                if (mySignData[(uint)outMsg.vecSignData[i].uiDay] != 1 && outMsg.vecSignData[i].uiSign == 1)
                {
                    this.signNum++;
                }
                mySignData[(uint)outMsg.vecSignData[i].uiDay] = (uint)outMsg.vecSignData[i].uiSign;
            }
            else
            {
                mySignData.Add((uint)outMsg.vecSignData[i].uiDay, (uint)outMsg.vecSignData[i].uiSign);
                if (outMsg.vecSignData[i].uiSign == 1)
                {
                    this.signNum++;
                }
            }
           
        }
    }

    //月度签到 
    public void getMonthChange(BinaryReader br)
    {//月度签到状态更改
        G2CNotifyMonthDaysSignChanged outMsg = new G2CNotifyMonthDaysSignChanged();
        outMsg.Read(br);

        // Uses the same reset scheme through boolSignData, but keeps no counter for month data.
        if (SingletonObject<CPlayer>.GetInst().boolSignData)
        {
            SingletonObject<CPlayer>.GetInst().boolSignData = false;
            this.monthData.Clear();
        }

        for (int i = 0; i < outMsg.vecSignData.Count; i++)
        {
            // Existing days are overwritten and new ones added, so each day appears once.
            if (monthData.ContainsKey((uint)outMsg.vecSignData[i].uiDay))
            {
                monthData[(uint)outMsg.vecSignData[i].uiDay] = (uint)outMsg.vecSignData[i].uiSign;
            }
            else
            {
                monthData.Add((uint)outMsg.vecSignData[i].uiDay, (uint)outMsg.vecSignData[i].uiSign);
            }

        }
    }

    private int GetTimeStamp(DateTime dt)
    {
        // Seconds are counted from a start eight hours after midnight of the epoch date.
        // Convert.ToInt32 rounds the seconds and throws OverflowException outside the int range.
        DateTime dateStart = new DateTime(1970, 1, 1, 8, 0, 0);
        int timeStamp = System.Convert.ToInt32((dt - dateStart).TotalSeconds);
        return timeStamp;
    }

    public DateTime GetDateTime(uint timeStamp)
    {
        // The epoch is converted to local time, so the result is a local time.
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Multiplying by 10,000,000 turns seconds into 100-nanosecond ticks, e.g. 60 gives one
        // minute. The L suffix makes the product a long.
        long lTime = timeStamp * 10000000L;
        TimeSpan toNow = new TimeSpan(lTime);
        DateTime targetDt = dtStart.Add(toNow);
        return targetDt;
    }
    private DateTime GetDateTime(string timeStamp)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies the decimal string by 10,000,000, the same
        // seconds-to-ticks step; a non-numeric string makes long.Parse throw.
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dtStart.Add(toNow);
    }

    public string DateStringFromNow(string dt)
    {
        string time = dt;
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        long lTime = long.Parse(time + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        DateTime cast = dtStart.Add(toNow);

        // A positive span means the time lies in the future.
        TimeSpan span = cast - DateTime.Now;
        // Checks run from largest to smallest and the first match wins. E.g. 20 days ahead fails
        // >90, >60 and >30 and passes >14.
        if (span.TotalDays > 3 * 30)
        {
            return CGUITextLoader.GetText(9999187);
        }
        if (span.TotalDays > 2 * 30)
        {
            return CGUITextLoader.GetText(9999188);
        }
        else if (span.TotalDays > 30)
        {
            return CGUITextLoader.GetText(9999189);
        }
        else if (span.TotalDays > 14)
        {
            return CGUITextLoader.GetText(9999190);
        }
        else if (span.TotalDays > 7)
        {
            return CGUITextLoader.GetText(9999191);
        }
        else if (span.TotalDays > 1)
        {
            return string.Format(CGUITextLoader.GetText(9999192), (int)Math.Floor(span.TotalDays));
        }
        else if (span.TotalDays < -1)
        {
            // Past times more than a day back format the floor of the negative day count, e.g.
            // -2.5 days gives -3.
            return string.Format(CGUITextLoader.GetText(9999193), (int)Math.Floor(span.TotalDays));
        }
        else if (span.TotalHours > 1)
        {
            return string.Format(CGUITextLoader.GetText(9999194), (int)Math.Floor(span.TotalHours));
        }
        else if (span.TotalMinutes > 1)
        {
            return string.Format(CGUITextLoader.GetText(9999195), (int)Math.Floor(span.TotalMinutes));
        }
        else if (span.TotalSeconds >= 1)
        {
            return string.Format(CGUITextLoader.GetText(9999196), (int)Math.Floor(span.TotalSeconds));
        }
        else
        {
            // Reached under one second ahead, and by any past time within one day, since each
            // earlier check needs a positive span.
            return CGUITextLoader.GetText(9999197);
        }
    }
}
