using Network;
using Protocol;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// The player's mail: friend mail (letters, vigor and help gifts) and system mail. The list is
/// asked for once the server reports the unread mail after the player comes in, and again after
/// ClearMailList; new mail is pushed one by one.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class MailManager : SingletonObject<MailManager>
{
    private List<MailMsgInfo> m_systemMailList = new List<MailMsgInfo>();
    private List<MailMsgInfo> m_friendMailList = new List<MailMsgInfo>();
    private bool m_bListAsked = false;

    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_MAIL_LIST, MailListResult, false);
        // Several mails can be opened one after the other before the first answer is in.
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_READ_MAIL_RESULT, ReadMailResult, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_CLIENT_NEW_MAIL, AddNewMail, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_CLIENT_HAS_UNREAD_MAIL, NotifyUnReadMail, false);
    }

    private static bool IsFriendMail(ushort mailType)
    {
        return mailType == (ushort)MailType.MailType_Friend
            || mailType == (ushort)MailType.MailType_GiveVigor
            || mailType == (ushort)MailType.MailType_AssistBattle;
    }

    public List<MailMsgInfo> GetSystemMailList()
    {
        return m_systemMailList;
    }

    public List<MailMsgInfo> GetFirendMailList()
    {
        return m_friendMailList;
    }

    /// <summary>
    /// Opens the mail on the server: it is marked read and what it carries is given.
    /// </summary>
    public void RequsetOpenMail(ulong mailId, ushort mailType)
    {
        C2GReqReadMail msg = new C2GReqReadMail();
        msg.uiMailId = mailId;
        msg.uiMailType = mailType;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GAME_READ_MAIL, (ushort)ProCG.GAME_ACK_CLIENT_READ_MAIL_RESULT, msg);
    }

    public void RemoveMail(MailMsgInfo mail)
    {
        m_systemMailList.RemoveAll(m => m.uiMailId == mail.uiMailId);
        m_friendMailList.RemoveAll(m => m.uiMailId == mail.uiMailId);
        UpdateUnreadCount();
    }

    /// <summary>
    /// Forgets the mail of the role that was played; the next role's list is asked for anew.
    /// </summary>
    public void ClearMailList()
    {
        m_systemMailList.Clear();
        m_friendMailList.Clear();
        m_bListAsked = false;
    }

    private void AskMailList()
    {
        m_bListAsked = true;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GAME_MAIL_LIST, (ushort)ProCG.GAME_ACK_CLIENT_MAIL_LIST, new NullStruct());
    }

    private void AddMail(MailMsgInfo mail)
    {
        List<MailMsgInfo> list = IsFriendMail(mail.uiMailType) ? m_friendMailList : m_systemMailList;
        int pos = list.FindIndex(m => m.uiMailId == mail.uiMailId);
        if (pos >= 0)
        {
            list[pos] = mail;
        }
        else
        {
            list.Add(mail);
        }
    }

    private void UpdateUnreadCount()
    {
        int unread = m_systemMailList.FindAll(m => m.uiStatus == (ushort)MailStatus.MailStatus_Init).Count
            + m_friendMailList.FindAll(m => m.uiStatus == (ushort)MailStatus.MailStatus_Init).Count;
        SingletonObject<HomeMainMediator>.GetInst().NewMailCount = unread;
    }

    private void MailListResult(BinaryReader br)
    {
        G2CAckMailList msg = new G2CAckMailList();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumMailErr.MailErr_Success)
        {
            MyLog.LogError("Error: mail list refused " + msg.uiResult);
            return;
        }
        m_systemMailList.Clear();
        m_friendMailList.Clear();
        for (int i = 0; i < msg.vecMailList.Count; i++)
        {
            AddMail(msg.vecMailList[i]);
        }
        UpdateUnreadCount();
    }

    private void ReadMailResult(BinaryReader br)
    {
        G2CAckReadMail msg = new G2CAckReadMail();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumMailErr.MailErr_Success)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
            return;
        }
        MailMsgInfo mail = m_systemMailList.Find(m => m.uiMailId == msg.uiMailId) ?? m_friendMailList.Find(m => m.uiMailId == msg.uiMailId);
        if (mail != null)
        {
            mail.uiStatus = (ushort)MailStatus.MailStatus_Read;
            // A gift from a friend is used up once taken.
            if (mail.uiMailType == (ushort)MailType.MailType_GiveVigor || mail.uiMailType == (ushort)MailType.MailType_AssistBattle)
            {
                m_friendMailList.Remove(mail);
            }
        }
        UpdateUnreadCount();
    }

    private void AddNewMail(BinaryReader br)
    {
        G2CAddNewMail msg = new G2CAddNewMail();
        msg.Read(br);
        AddMail(msg.sMail);
        UpdateUnreadCount();
    }

    private void NotifyUnReadMail(BinaryReader br)
    {
        G2CNotifyUnReadMail msg = new G2CNotifyUnReadMail();
        msg.Read(br);
        if (!m_bListAsked)
        {
            SingletonObject<HomeMainMediator>.GetInst().NewMailCount = msg.uiUnreadFriendMail + msg.uiUnreadSysMail;
            AskMailList();
        }
    }
}
