/*
 * Keeps the client's chat history and exchanges chat messages with the server. The registered
 * handlers decode incoming world and union chat into stChatData records and add each record to the
 * shared list and to its channel list. They trim every list to the newest 30, tell the chat window
 * to refresh and, in the Home state, show the line on the home screen. Union messages with account
 * id 0 are system notices whose pipe-separated content is turned into localised text before
 * storing. Other methods send chat and player-info requests, return a channel's list and insert
 * local system notices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Network;
using Protocol;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ChatRoomManager : SingletonObject<ChatRoomManager>
{
    /// <summary>
    /// 聊天数据
    /// </summary>
    private List<stChatData> m_lscChatDataList = new List<stChatData>();

    /// <summary>
    /// 聊天界面数据
    /// </summary>
    private List<stChatData> m_lscCityChatDataList = new List<stChatData>();
    private List<stChatData> m_lscUnionChatDataList = new List<stChatData>();

    public void RegisteMessages(NetworkClient pClient)
    {
        // Must run on the network client before chat arrives; each incoming message id is routed
        // to its handler.
        pClient.AddOnMessageHandler((ushort)EG2CMsg.EG2CMsgSendPublicChat, ResultchatInfo);
        pClient.AddOnMessageHandler((ushort)EG2CMsg.EG2CMsgSendUnionChat, ResultUnionchatInfo);
        pClient.AddOnMessageHandler((ushort)EG2CMsg.EG2CMsgSendOtherInfo, ResultPlayerInfo,true);
    }

    /// <summary>
    /// 接受世界聊天的数据
    /// </summary>
    /// <param name="br"></param>
    private void ResultchatInfo(BinaryReader br)
    {
        Protocol.G2CSendPublicChat text = new G2CSendPublicChat();
        text.Read(br);
        stChatData chatData;
        chatData = new stChatData();
        // World chat is stored under eChatType.City.
        chatData.szChatType = eChatType.City;
        chatData.szContent = text.szContent;
        chatData.szPlayerName = text.szPlayerName;
        chatData.szTime = TimerEx.CurTime;
        chatData.szPlayerID = text.uiAccountID;
        m_lscChatDataList.Add(chatData);
        m_lscCityChatDataList.Add(chatData);
        // After the 31st entry is added, Count is 31 and RemoveRange(0, 1) drops the oldest, so
        // each list keeps the newest 30.
        if (m_lscChatDataList.Count > 30)
        {
            m_lscChatDataList.RemoveRange(0, m_lscChatDataList.Count - 30);
        }
        if (m_lscCityChatDataList.Count > 30)
        {
            m_lscCityChatDataList.RemoveRange(0, m_lscCityChatDataList.Count - 30);
        }
        // The chat window is told about every message; the home screen only in the Home state.
        SingletonObject<ChattingMediator>.GetInst().addupdate();
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Home)
        {
            SingletonObject<HomeMainMediator>.GetInst().SetNewChatText(text.szPlayerName, text.szContent);
        }
    }
    /// <summary>
    /// 接受好友，工会聊天信息
    /// </summary>
    /// <param name="br"></param>
    private void ResultUnionchatInfo(BinaryReader br)
    {
        // Union chat is read with the same packet layout as world chat.
        Protocol.G2CSendPublicChat text = new G2CSendPublicChat();
        text.Read(br);
        stChatData chatData;
        chatData = new stChatData();
        chatData.szChatType = eChatType.Union;
        chatData.szContent = text.szContent;
        chatData.szPlayerName = text.szPlayerName;
        chatData.szTime = TimerEx.CurTime;
        chatData.szPlayerID = text.uiAccountID;
        #region Notice
        // Account id 0 marks a notice whose content is split on '|': field 0 is the numeric notice
        // type, field 1 a player name and, for appointments only, field 2 a role byte. A
        // non-numeric field 0 makes int.Parse throw, and a missing field makes the index throw.
        if (chatData.szPlayerID == 0)
        {
            UnityEngine.Debug.Log(text.szContent);
            EnumUnionNoticeType type = (EnumUnionNoticeType)int.Parse(chatData.szContent.Split('|')[0]);
            // Notice types not listed here keep the raw pipe-separated content.
            switch (type)
            {
                case EnumUnionNoticeType.EnumUnionNoticeType_Appointed:
                    byte roleEmn = byte.Parse(chatData.szContent.Split('|')[2]);
                    // When the byte matches none of the three roles, role stays empty and the text
                    // is built without a role name.
                    string role = string.Empty;
                    if (roleEmn == (byte)EnumUnionRole.EnumUnionRole_DpChief)
                    {
                        role = CGUITextLoader.GetText(9999280u);
                    }
                    else if (roleEmn == (byte)EnumUnionRole.EnumUnionRole_ViceChief)
                    {
                        role = CGUITextLoader.GetText(9999281u);
                    }
                    else if (roleEmn == (byte)EnumUnionRole.EnumUnionRole_Chief)
                    {
                        role = CGUITextLoader.GetText(9999279u);
                    }


                    // The whole content is replaced by a localised template filled with the
                    // normalised name from field 1 and the role text.
                    chatData.szContent = CGUITextLoader.GetTextS(9999296u,
                        Common.SetPlayerName(chatData.szContent.Split('|')[1]),
                        role);
                    break;
                case EnumUnionNoticeType.EnumUnionNoticeType_Enter:
                    chatData.szContent = CGUITextLoader.GetTextS(9999294u,
                        Common.SetPlayerName(chatData.szContent.Split('|')[1]));
                    break;
                case EnumUnionNoticeType.EnumUnionNoticeType_Exit:
                    chatData.szContent = CGUITextLoader.GetTextS(9999326u,
                        Common.SetPlayerName(chatData.szContent.Split('|')[1]));
                    break;
                case EnumUnionNoticeType.EnumUnionNoticeType_Kick:
                    chatData.szContent = CGUITextLoader.GetTextS(9999298u,
                        Common.SetPlayerName(chatData.szContent.Split('|')[1]));
                    break;
                case EnumUnionNoticeType.EnumUnionNoticeType_Recall:
                    chatData.szContent = CGUITextLoader.GetTextS(9999297u,
                        Common.SetPlayerName(chatData.szContent.Split('|')[1]));
                    break;
                case EnumUnionNoticeType.EnumUnionNoticeType_Successor:
                    chatData.szContent = CGUITextLoader.GetTextS(9999325u,
                        Common.SetPlayerName(chatData.szContent.Split('|')[1]));
                    break;
            }
        } 
        #endregion
        m_lscChatDataList.Add(chatData);
        m_lscUnionChatDataList.Add(chatData);
        if (m_lscChatDataList.Count > 30)
        {
            m_lscChatDataList.RemoveRange(0, m_lscChatDataList.Count - 30);
        }
        if (m_lscUnionChatDataList.Count > 30)
        {
            m_lscUnionChatDataList.RemoveRange(0, m_lscUnionChatDataList.Count - 30);
        }
        SingletonObject<ChattingMediator>.GetInst().addupdate();
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Home)
        {
            // The home screen gets the rewritten content, while the sender name is passed as it
            // arrived.
            SingletonObject<HomeMainMediator>.GetInst().SetNewChatText(text.szPlayerName, chatData.szContent);
        }
    }
    /// <summary>
    /// 得到对方信息
    /// </summary>
    /// <param name="br"></param>
    private void ResultPlayerInfo(BinaryReader br)
    {
        G2CSendOtherDetailInfo text = new G2CSendOtherDetailInfo();
        text.Read(br);
        stPlyerData userdata;
        userdata = new stPlyerData();
        userdata.isOnline = text.isOnline;
        // An offline player only gets a red tip; no profile is opened, and the chat window is
        // marked as unable to close.
        if (userdata.isOnline == 0)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999091u), UnityEngine.Color.red);
            SingletonObject<ChattingMediator>.GetInst().CanNotClose = true;
            return;
        }
        userdata.uiAttack = text.uiAttack;
        userdata.uiCritRate = text.uiCrit;
        userdata.uiCurExp = text.uiCurExp;
        userdata.uiDefense = text.uiDefense;
        userdata.uiDodge = text.uiDodge;
        userdata.uiFight = text.uiFight;
        userdata.uiHit = text.uiHit;
        userdata.uiHp = text.uiHp;
        userdata.uiJobId = text.uiJobId;
        userdata.uiLevel = text.uiLevel;
        userdata.uiSpeed = text.uiSpeed;
        // Crit damage is divided by 10000 before display; the other stats are copied as received.
        userdata.uiCritHurt = text.uiCritHurt / 10000;
        userdata.uiWeaponId = text.uiWeaponId;
        userdata.uiClothesId = text.uiClothesId;
        SingletonObject<PlayerBaseInforMediator>.GetInst().Open();
        SingletonObject<PlayerBaseInforMediator>.GetInst().SetPlayerInfo(userdata, eLookPlayerType.ChatType);
    }
    /// <summary>
    /// 请求玩家信息
    /// </summary>
    /// <param name="PlayerID"></param>
    public void Requestpplayerinfo(ulong PlayerID)
    {
        C2GReqOtherDetailInfo proto = new C2GReqOtherDetailInfo();
        proto.uiAccountID = PlayerID;
        // The expected reply id is the one RegisteMessages routes to ResultPlayerInfo, which opens
        // the profile.
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)EC2GMsg.EC2GMsgReqOtherDetailInfo, (ushort)EG2CMsg.EG2CMsgSendOtherInfo, proto);
    }
    /// <summary>
    /// 请求世界聊天
    /// </summary>
    public void Requestptalk(string content)
    {
        Protocol.C2GReqPublicChat proto = new Protocol.C2GReqPublicChat();
        proto.szContent = content;
        NetworkClient.GetNetworkClient().SendMessage((ushort)Protocol.EC2GMsg.EC2GMsgReqPublicChat, proto);
    }
    /// <summary>
    /// 请求工会聊天
    /// </summary>
    public void RequestUnionTalk(string content)
    {
        Protocol.C2GReqPublicChat proto = new Protocol.C2GReqPublicChat();
        proto.szContent = content;
        // Union chat reuses the public chat request type and differs only in the message id.
        NetworkClient.GetNetworkClient().SendMessage((ushort)Protocol.EC2GMsg.EC2GMsgReqUnionChat, proto);
    }
    /// <summary>
    /// 数据格式
    /// </summary>
    public List<stChatData> GetChatData(eChatType type = eChatType.All)
    {
        // The stored list itself is returned, not a copy, so callers see later additions and any
        // change they make alters the history. Unknown types fall back to the shared list.
        switch (type)
        {
            case eChatType.All:
                if (m_lscChatDataList.Count > 30)
                {
                    m_lscChatDataList.RemoveRange(0, m_lscChatDataList.Count - 30);
                }
                return m_lscChatDataList;
            case eChatType.City:
                if (m_lscCityChatDataList.Count > 30)
                {
                    m_lscCityChatDataList.RemoveRange(0, m_lscCityChatDataList.Count - 30);
                }
                return m_lscCityChatDataList;
            case eChatType.Union:
                if (m_lscUnionChatDataList.Count > 30)
                {
                    m_lscUnionChatDataList.RemoveRange(0, m_lscUnionChatDataList.Count - 30);
                }
                return m_lscUnionChatDataList;
            default:
                if (m_lscChatDataList.Count > 30)
                {
                    m_lscChatDataList.RemoveRange(0, m_lscChatDataList.Count - 30);
                }
                return m_lscChatDataList;
        }
    }
    /// <summary>
    /// 加入公告
    /// </summary>
    /// <param name="name"></param>
    /// <param name="content"></param>
    public void AddSystemNotice(string name, string content)
    {
        // A local notice is stored as City with account id 0; unlike the network handlers, this
        // does not notify the chat window.
        stChatData chatData;
        chatData = new stChatData();
        chatData.szChatType = eChatType.City;
        chatData.szContent = content;
        chatData.szPlayerName = name;
        chatData.szTime = TimerEx.CurTime;
        chatData.szPlayerID = 0;
        m_lscChatDataList.Add(chatData);
        m_lscCityChatDataList.Add(chatData);
        if (m_lscChatDataList.Count > 30)
        {
            m_lscChatDataList.RemoveRange(0, m_lscChatDataList.Count - 30);
        }
        if (m_lscCityChatDataList.Count > 30)
        {
            m_lscCityChatDataList.RemoveRange(0, m_lscCityChatDataList.Count - 30);
        }
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Home)
        {
            SingletonObject<HomeMainMediator>.GetInst().SetNewChatText(name, content);
        }
    }
}
