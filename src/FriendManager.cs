/*
 * Keeps the client's friend data in step with the server: friends, waiting requests, suggestions,
 * search results and the friend chosen for battle. Request methods send a message and store what
 * they asked for in a field (m_pageCallBack, m_agreeing, m_givingTo). The matching handler reads
 * that field when the answer arrives, so each such exchange expects one outstanding request at a
 * time. Server notices add, replace or remove entries by player id, and AgreeStateDic tracks which
 * requests were agreed to. After changes, the handlers refresh the mediators through
 * FriendCountChanged and CheckHasNew.
 */
using Network;
using Protocol;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// Friends, friend requests, suggested and searched players, the friend helping in battle, vigor
/// gifts and the phone binding. The server sends the friends (G2CNotifyNewFriend) and the
/// waiting requests (G2CNotifyApplyFriends) when the player comes in, and every change after.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class FriendManager : SingletonObject<FriendManager>
{
    /// <summary>
    /// Entries are unique by uiPlayerID. SetFriend replaces an entry with the same id instead of
    /// adding a second one.
    /// </summary>
    private List<stFriendInfo> m_friendList = new List<stFriendInfo>();
    /// <summary>
    /// Holds one entry per id. SetApply gives each new id a false entry in AgreeStateDic.
    /// </summary>
    private List<stFriendInfo> m_applyList = new List<stFriendInfo>();
    /// <summary>
    /// Replaced whole by each recommend answer. Players who become friends are taken out of it.
    /// </summary>
    private List<stFriendInfo> m_recommendList = new List<stFriendInfo>();
    /// <summary>
    /// Replaced by each search answer, and emptied when the search fails.
    /// </summary>
    private List<stFriendInfo> m_searchList = new List<stFriendInfo>();
    /// <summary>
    /// Set by the UI through SetFightFriend. It is reset to the type's default value when the
    /// server deletes that friend.
    /// </summary>
    private stFriendInfo m_fightFriend;

    // The friend-list page last asked for and how many pages the server has.
    private ushort m_curPage;
    /// <summary>
    /// Starts at 1, so before any page arrives only page 0 exists and NextPage asks for nothing.
    /// </summary>
    private ushort m_totalPage = 1;
    /// <summary>
    /// Called once, after the next friend page arrives, and then dropped.
    /// </summary>
    private Action m_pageCallBack;

    // The requests being agreed to and the player being given vigor.
    private List<ulong> m_agreeing = new List<ulong>();
    /// <summary>
    /// Holds the last target of GiveVigor, which GiveVigorResult reads to mark that friend.
    /// </summary>
    private ulong m_givingTo;

    /// <summary>
    /// The friends ticked for deletion on the manage page.
    /// </summary>
    public List<ulong> DeleteItemList = new List<ulong>();

    /// <summary>
    /// For each waiting request, whether the player has agreed to it.
    /// </summary>
    public Dictionary<ulong, bool> AgreeStateDic = new Dictionary<ulong, bool>();

    public void RegisteMessages(NetworkClient pClient)
    {
        // The four ids registered with false are the pushed notices. The rest answer requests this
        // class sends.
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_QUERY_FRIEND_INFO_RESULT, FriendInfoResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_APPLY_FRIEND_RESULT, ApplyFriendResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_APPLY_FRIEND, NotifyApplyFriend, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_APPLY_FRIENDS, NotifyApplyFriends, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_AGREE_ADD_FRIEND_RESULT, AgreeAddFriendResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_NEW_FRIEND, NotifyNewFriend, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_REFUSE_FRIEND, RefuseFriendResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_RECOMMEND_FRIEND, RecommendFriendResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_DELETE_FRIEND, DeleteFriendResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_DELETE_FRIEND, NotifyDeleteFriend, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_GIVE_VIGOR, GiveVigorResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_SEARCH_FRIEND, SearchFriendResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_AUTH_CODE_RESULT, AuthCodeResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CONFIRM_AUTH_CODE, ConfirmAuthCodeResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_UPLOADING_ADDRESS_LIST, UploadingAdrlstResult, true);
    }

    public List<stFriendInfo> GetFriendData()
    {
        return m_friendList;
    }

    public int GetFriendCount()
    {
        return m_friendList.Count;
    }

    public bool CheckIfFriends(ulong playerId)
    {
        return m_friendList.Exists(f => f.uiPlayerID == playerId);
    }

    /// <summary>
    /// The list a page of the friend screens shows: suggested, searched, waiting requests,
    /// friends to manage, or the friends who can still help in battle today.
    /// </summary>
    public List<stFriendInfo> GetFriendOperationData(eFriendOperationType type)
    {
        switch (type)
        {
            case eFriendOperationType.TJFriend:
                return m_recommendList;
            case eFriendOperationType.SearchFriend:
                return m_searchList;
            case eFriendOperationType.YZFriend:
                return m_applyList;
            case eFriendOperationType.BattleFriend:
                // The filter builds a new list. The other cases return the live lists, so a caller
                // that changes them changes this manager's data.
                return m_friendList.FindAll(f => f.todayAssist == 0);
            default:
                return m_friendList;
        }
    }

    public stFriendInfo GetFightFriend()
    {
        return m_fightFriend;
    }

    public void SetFightFriend(stFriendInfo info)
    {
        m_fightFriend = info;
    }

    public void ResetFightFriend()
    {
        // NotifyDeleteFriend compares this value's uiPlayerID against the deleted ids.
        m_fightFriend = default(stFriendInfo);
    }

    /// <summary>
    /// Lights the new-request tips while requests wait for an answer.
    /// </summary>
    public void CheckHasNew()
    {
        // A request counts as new when it has no agree entry or its entry is false. AgreeAll uses
        // the same test to pick its ids.
        bool hasNew = m_applyList.Exists(f => !AgreeStateDic.ContainsKey(f.uiPlayerID) || !AgreeStateDic[f.uiPlayerID]);
        SingletonObject<HomeMainMediator>.GetInst().SetNewTipActive(hasNew);
        SingletonObject<FriendWindowMediator>.GetInst().SetNewTipActive(hasNew);
        SingletonObject<FriendOperationMediator>.GetInst().SetNewTipActive(hasNew);
    }

    public void LastPage(Action callBack, int showAssisted)
    {
        // The guard keeps the ushort page from going below 0.
        if (m_curPage > 0)
        {
            RequestFriendPage((ushort)(m_curPage - 1), showAssisted, callBack);
        }
    }

    public void NextPage(Action callBack, int showAssisted)
    {
        // Example: with 3 pages, page 1 asks for page 2, while page 2 asks for nothing.
        if (m_curPage + 1 < m_totalPage)
        {
            RequestFriendPage((ushort)(m_curPage + 1), showAssisted, callBack);
        }
    }

    private void RequestFriendPage(ushort page, int showAssisted, Action callBack)
    {
        // Only the newest callback is kept, so asking for another page before the answer replaces
        // the earlier callback.
        m_pageCallBack = callBack;
        C2GReqFriendInfo msg = new C2GReqFriendInfo();
        msg.isShowAssisted = (byte)showAssisted;
        msg.uiPageNum = page;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GAME_QUERY_FRIEND_INFO, (ushort)ProCG.GAME_ACK_CLIENT_QUERY_FRIEND_INFO_RESULT, msg);
    }

    public void ApplyFriend(ulong playerId)
    {
        C2GReqApplyFriend msg = new C2GReqApplyFriend();
        msg.uiPlayerId = playerId;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_APPLY_FRIEND, (ushort)ProCG.GAME_ACK_CLIENT_APPLY_FRIEND_RESULT, msg);
    }

    public void AgreeAddFriend(List<ulong> playerIds)
    {
        // An empty list sends nothing and leaves m_agreeing as it was.
        if (playerIds.Count == 0)
        {
            return;
        }
        // The ids are copied so AgreeAddFriendResult can match results to ids in send order, even
        // if the caller's list changes.
        m_agreeing = new List<ulong>(playerIds);
        C2GReqAgreeAddFriend msg = new C2GReqAgreeAddFriend();
        msg.vecPlayerId.AddRange(ToArray(playerIds));
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_AGREE_ADD_FRIEND, (ushort)ProCG.GAME_ACK_CLIENT_AGREE_ADD_FRIEND_RESULT, msg);
    }

    public void AgreeAll()
    {
        List<ulong> ids = new List<ulong>();
        for (int i = 0; i < m_applyList.Count; i++)
        {
            if (!AgreeStateDic.ContainsKey(m_applyList[i].uiPlayerID) || !AgreeStateDic[m_applyList[i].uiPlayerID])
            {
                ids.Add(m_applyList[i].uiPlayerID);
            }
        }
        // When no request is left unagreed, the list is empty and AgreeAddFriend sends nothing.
        AgreeAddFriend(ids);
    }

    /// <summary>
    /// Refuses every waiting request.
    /// </summary>
    public void ClearAll()
    {
        List<ulong> ids = new List<ulong>();
        for (int i = 0; i < m_applyList.Count; i++)
        {
            ids.Add(m_applyList[i].uiPlayerID);
        }
        // The list, the agree states and the tips are cleared before the request is sent.
        // RefuseFriendResult only shows an error and does not rebuild the list.
        m_applyList.Clear();
        AgreeStateDic.Clear();
        CheckHasNew();
        // With nothing waiting, the tips are still refreshed but no message is sent.
        if (ids.Count == 0)
        {
            return;
        }
        C2GReqRefuseFriend msg = new C2GReqRefuseFriend();
        msg.vecPlayerId.AddRange(ToArray(ids));
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_REFUSE_FRIEND, (ushort)ProCG.GAME_ACK_REFUSE_FRIEND, msg);
    }

    public void GetTJFriend()
    {
        // The request has no body, hence the NullStruct. RecommendFriendResult replaces
        // m_recommendList with the answer.
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GET_RECOMMEND_FRIEND, (ushort)ProCG.GAME_ACK_RECOMMEND_FRIEND, new NullStruct());
    }

    public void SearchFriend(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        C2GReqSearchFriend msg = new C2GReqSearchFriend();
        // Leading and trailing spaces are trimmed before sending.
        msg.strName = name.Trim();
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_SEARCH_FRIEND, (ushort)ProCG.GAME_ACK_SEARCH_FRIEND, msg);
    }

    public void DeleteAllFriend()
    {
        List<ulong> ids = new List<ulong>();
        for (int i = 0; i < m_friendList.Count; i++)
        {
            ids.Add(m_friendList[i].uiPlayerID);
        }
        DeleteFriends(ids);
    }

    public void DeleteSelectFriend()
    {
        DeleteFriends(new List<ulong>(DeleteItemList));
        // The ticked ids are cleared after the request, so the manage page starts with nothing
        // ticked.
        DeleteItemList.Clear();
    }

    /// <summary>
    /// Asks to delete the friends; they leave the list at once.
    /// </summary>
    private void DeleteFriends(List<ulong> ids)
    {
        if (ids.Count == 0)
        {
            return;
        }
        // Friends leave the list and the new count is shown before the server answers.
        // DeleteFriendResult only shows an error.
        m_friendList.RemoveAll(f => ids.Contains(f.uiPlayerID));
        FriendCountChanged();
        C2GReqDeleteFriend msg = new C2GReqDeleteFriend();
        msg.vecPlayerId.AddRange(ToArray(ids));
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_DELETE_FRIEND, (ushort)ProCG.GAME_ACK_DELETE_FRIEND, msg);
    }

    public void GiveVigor(ulong playerId)
    {
        // This field holds a single id, and GiveVigorResult marks whichever id is stored when the
        // answer arrives.
        m_givingTo = playerId;
        C2GReqGiveVigor msg = new C2GReqGiveVigor();
        msg.uiPlayerId = playerId;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GIVE_VIGOR, (ushort)ProCG.GAME_ACK_GIVE_VIGOR, msg);
    }

    /// <summary>
    /// Asks for the code that binds the phone number; it comes by text message.
    /// </summary>
    public void SendPhoneNumber(string phone)
    {
        C2GReqAuthCode msg = new C2GReqAuthCode();
        msg.szPhone = phone;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_BIND_PHONE_AUTH_CODE, (ushort)ProCG.GAME_ACK_CLIENT_AUTH_CODE_RESULT, msg);
    }

    public void SendVerficationCode(uint code)
    {
        C2GConfirmAuthCode msg = new C2GConfirmAuthCode();
        // ConfirmAuthCodeResult handles the answer and redraws the friend window on success.
        msg.uiAuthCode = code;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_CONFIRM_AUTH_CODE, (ushort)ProCG.GAME_ACK_CONFIRM_AUTH_CODE, msg);
    }

    /// <summary>
    /// Sends the phone's contacts ("number~name" entries), so that friends can be suggested from
    /// them; entries whose number is not a number are left out.
    /// </summary>
    public void SetAddressList(List<stAndroidAddress> addressList)
    {
        C2GUploadingAdrlst msg = new C2GUploadingAdrlst();
        for (int i = 0; i < addressList.Count; i++)
        {
            ulong number;
            // Spaces are removed before parsing. "12 34" becomes 1234, while "12-34" does not
            // parse and its entry is dropped.
            if (addressList[i].number != null && ulong.TryParse(addressList[i].number.Replace(" ", string.Empty), out number))
            {
                AddressBookInfo info = new AddressBookInfo();
                info.uiPhoneNumber = number;
                // A missing name is sent as an empty string.
                info.szName = addressList[i].name ?? string.Empty;
                msg.infoList.Add(info);
            }
        }
        // The message is sent even when no entry parsed, in which case its list is empty.
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_UPLOADING_ADDRESS_LIST, (ushort)ProCG.GAME_ACK_UPLOADING_ADDRESS_LIST, msg);
    }

    private static List<Int64Type> ToArray(List<ulong> ids)
    {
        // Wraps each id in Int64Type, the element type of the messages' player id vectors.
        List<Int64Type> list = new List<Int64Type>();
        for (int i = 0; i < ids.Count; i++)
        {
            Int64Type id = new Int64Type();
            id.uiValue = ids[i];
            list.Add(id);
        }
        return list;
    }

    private static stFriendInfo ToFriendInfo(FriendInfoBrief brief)
    {
        // Builds a new entry from a brief record. Fields the brief lacks, such as the skills, gear
        // ids and phone number, keep their default values.
        stFriendInfo info = new stFriendInfo();
        info.uiPlayerID = brief.uiPlayerId;
        info.scPlayerName = brief.strName;
        info.uiFightValue = brief.uiFight;
        info.uiJob = brief.uiJob;
        info.uiVip = brief.uiVip;
        info.uiLevel = brief.uiLv;
        info.todayGiveVigor = brief.uiGive;
        info.todayAssist = brief.uiAssist;
        return info;
    }

    private static List<stFriendInfo> ToFriendList(FriendInfoBriefVec vec)
    {
        List<stFriendInfo> list = new List<stFriendInfo>();
        for (int i = 0; i < vec.Count; i++)
        {
            list.Add(ToFriendInfo(vec[i]));
        }
        return list;
    }

    private void SetFriend(stFriendInfo info)
    {
        // Inserts or updates by player id: an existing entry is replaced in place and keeps its
        // position, and a new one is appended.
        int pos = m_friendList.FindIndex(f => f.uiPlayerID == info.uiPlayerID);
        if (pos >= 0)
        {
            m_friendList[pos] = info;
        }
        else
        {
            m_friendList.Add(info);
        }
    }

    private void SetApply(stFriendInfo info)
    {
        int pos = m_applyList.FindIndex(f => f.uiPlayerID == info.uiPlayerID);
        if (pos >= 0)
        {
            m_applyList[pos] = info;
        }
        else
        {
            m_applyList.Add(info);
        }
        // A repeated request keeps its earlier agree state instead of going back to false.
        if (!AgreeStateDic.ContainsKey(info.uiPlayerID))
        {
            AgreeStateDic.Add(info.uiPlayerID, false);
        }
    }

    private void FriendCountChanged()
    {
        SingletonObject<FriendWindowMediator>.GetInst().SetFriendNum(m_friendList.Count);
        SingletonObject<FriendOperationMediator>.GetInst().SetFriendNum(m_friendList.Count);
    }

    private static void ShowError(uint result)
    {
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(result), Color.red);
    }

    private void FriendInfoResult(BinaryReader br)
    {
        G2CAckQueryFriendInfo msg = new G2CAckQueryFriendInfo();
        msg.Read(br);
        // The server supplies these page numbers, which bound LastPage and NextPage.
        m_curPage = msg.uiCurrent;
        m_totalPage = msg.uiTotal;
        for (int i = 0; i < msg.sAvatarList.Count; i++)
        {
            FriendInfo friend = msg.sAvatarList[i];
            int pos = m_friendList.FindIndex(f => f.uiPlayerID == friend.uiPlayerID);
            // Starting from the stored entry keeps the fields this message does not carry, such as
            // job and VIP level, from an earlier brief record.
            stFriendInfo info = pos >= 0 ? m_friendList[pos] : new stFriendInfo();
            info.uiPhoneNum = friend.uiPhoneNum;
            info.uiPlayerID = friend.uiPlayerID;
            info.uiFightValue = friend.uiFightValue;
            info.scPlayerName = friend.scPlayerName;
            info.uiLevel = friend.uiLevel;
            info.uiSkillA = friend.uiSkillA;
            info.uiSkillB = friend.uiSkillB;
            info.uiSkillC = friend.uiSkillC;
            info.uiSkillD = friend.uiSkillD;
            info.uiClothesID = friend.uiArmorID;
            info.uiWeaponID = friend.uiWeaponID;
            info.todayGiveVigor = friend.todayGiveVigor;
            info.todayAssist = friend.todayAssist;
            // Entries are merged, never removed, so friends missing from this page stay in the
            // list.
            SetFriend(info);
        }
        FriendCountChanged();
        if (m_pageCallBack != null)
        {
            // The field is cleared before the call, so a callback that requests another page can
            // store its own callback without it being wiped.
            Action callBack = m_pageCallBack;
            m_pageCallBack = null;
            callBack();
        }
    }

    private void ApplyFriendResult(BinaryReader br)
    {
        G2CAckApplyFriend msg = new G2CAckApplyFriend();
        msg.Read(br);
        FriendOperationMediator operation = SingletonObject<FriendOperationMediator>.GetInst();
        if (msg.uiResult != 0)
        {
            ShowError(msg.uiResult);
        }
        else
        {
            // The UI records which suggested or searched entry sent the request. On success both
            // are marked, and they are cleared whatever the result.
            if (operation.curApplyTJFriend != null)
            {
                operation.curApplyTJFriend.SetApplyState();
            }
            if (operation.curApplySearchFriend != null)
            {
                operation.curApplySearchFriend.SetApplyState();
            }
        }
        operation.curApplyTJFriend = null;
        operation.curApplySearchFriend = null;
    }

    private void NotifyApplyFriend(BinaryReader br)
    {
        G2CNotifyApplyFriend msg = new G2CNotifyApplyFriend();
        msg.Read(br);
        // A single pushed request is added or replaced by id, then the tips and view 3 of the
        // operation page are refreshed.
        SetApply(ToFriendInfo(msg.stFriendInfo));
        CheckHasNew();
        SingletonObject<FriendOperationMediator>.GetInst().RefreshFriendOperation(3);
    }

    private void NotifyApplyFriends(BinaryReader br)
    {
        G2CNotifyApplyFriends msg = new G2CNotifyApplyFriends();
        msg.Read(br);
        // The full set replaces the old one, and the agree states go with it, so every listed
        // request starts unagreed.
        m_applyList.Clear();
        AgreeStateDic.Clear();
        for (int i = 0; i < msg.vecFriendInfo.Count; i++)
        {
            SetApply(ToFriendInfo(msg.vecFriendInfo[i]));
        }
        CheckHasNew();
    }

    private void AgreeAddFriendResult(BinaryReader br)
    {
        G2CAckAgreeAddFriend msg = new G2CAckAgreeAddFriend();
        msg.Read(br);
        // One result a request, in the order they were sent.
        for (int i = 0; i < m_agreeing.Count; i++)
        {
            // A request with no matching result is taken as result 0. Example: three ids sent and
            // two results back, 0 and 5. The first and third are marked agreed, and the second
            // shows error 5.
            uint result = i < msg.vecResult.Count ? msg.vecResult[i].uiIntValue : 0;
            if (result == 0)
            {
                // Agreed requests stay in m_applyList. Only their state flips, which removes them
                // from CheckHasNew and AgreeAll.
                AgreeStateDic[m_agreeing[i]] = true;
            }
            else
            {
                ShowError(result);
            }
        }
        m_agreeing.Clear();
        SingletonObject<FriendOperationMediator>.GetInst().SetAgreeState();
        CheckHasNew();
    }

    private void NotifyNewFriend(BinaryReader br)
    {
        G2CNotifyNewFriend msg = new G2CNotifyNewFriend();
        msg.Read(br);
        List<stFriendInfo> friends = ToFriendList(msg.vecFriendInfo);
        for (int i = 0; i < friends.Count; i++)
        {
            SetFriend(friends[i]);
            // A new friend is taken off the suggestions so they are not offered again.
            m_recommendList.RemoveAll(f => f.uiPlayerID == friends[i].uiPlayerID);
        }
        FriendCountChanged();
    }

    private void RefuseFriendResult(BinaryReader br)
    {
        G2CAckRefuseFriend msg = new G2CAckRefuseFriend();
        msg.Read(br);
        if (msg.uiResult != 0)
        {
            ShowError(msg.uiResult);
        }
    }

    private void RecommendFriendResult(BinaryReader br)
    {
        G2CAckRecommendFriend msg = new G2CAckRecommendFriend();
        msg.Read(br);
        // The suggestions are replaced whole, then view 1 of the operation page is refreshed.
        m_recommendList = ToFriendList(msg.vecFriendInfo);
        SingletonObject<FriendOperationMediator>.GetInst().RefreshFriendOperation(1);
    }

    private void DeleteFriendResult(BinaryReader br)
    {
        G2CAckDeleteFriend msg = new G2CAckDeleteFriend();
        msg.Read(br);
        if (msg.uiResult != 0)
        {
            ShowError(msg.uiResult);
        }
    }

    private void NotifyDeleteFriend(BinaryReader br)
    {
        G2CNotifyDeleteFriend msg = new G2CNotifyDeleteFriend();
        msg.Read(br);
        for (int i = 0; i < msg.vecPlayerId.Count; i++)
        {
            ulong id = msg.vecPlayerId[i].uiValue;
            m_friendList.RemoveAll(f => f.uiPlayerID == id);
            // A friend the server has deleted cannot stay chosen for battle.
            if (m_fightFriend.uiPlayerID == id)
            {
                ResetFightFriend();
            }
        }
        FriendCountChanged();
        FriendWindowMediator window = SingletonObject<FriendWindowMediator>.GetInst();
        if (window.IsOpen)
        {
            window.updataFriendInfo();
        }
    }

    private void GiveVigorResult(BinaryReader br)
    {
        G2CAckGiveVigor msg = new G2CAckGiveVigor();
        msg.Read(br);
        if (msg.uiResult != 0)
        {
            ShowError(msg.uiResult);
            return;
        }
        // The stored entry is read, changed and written back. A target no longer in the list is
        // skipped, but the given state is still shown on the UI component.
        int pos = m_friendList.FindIndex(f => f.uiPlayerID == m_givingTo);
        if (pos >= 0)
        {
            stFriendInfo info = m_friendList[pos];
            info.todayGiveVigor = 1;
            m_friendList[pos] = info;
        }
        FriendWindowMediator window = SingletonObject<FriendWindowMediator>.GetInst();
        if (window.curFriendComponent != null)
        {
            window.curFriendComponent.SetGivenState();
            window.curFriendComponent = null;
        }
    }

    private void SearchFriendResult(BinaryReader br)
    {
        G2CAckSearchFriend msg = new G2CAckSearchFriend();
        msg.Read(br);
        // A failed search still refreshes view 2, with an empty list, which shows the not-found
        // label.
        m_searchList = msg.uiResult == 0 ? ToFriendList(msg.vecFriendInfo) : new List<stFriendInfo>();
        FriendOperationMediator operation = SingletonObject<FriendOperationMediator>.GetInst();
        operation.RefreshFriendOperation(2);
        if (operation.IsOpen && operation.NoFindFriendLabel != null)
        {
            operation.NoFindFriendLabel.SetActive(m_searchList.Count == 0);
        }
    }

    private void AuthCodeResult(BinaryReader br)
    {
        G2CAuthCodeResult msg = new G2CAuthCodeResult();
        msg.Read(br);
        // Only failures are reported here. On success nothing changes until SendVerficationCode is
        // called.
        if (msg.uiResult != (ushort)EnumAuthCode.EnumAuthCode_Success)
        {
            ShowError(msg.uiResult);
        }
    }

    private void ConfirmAuthCodeResult(BinaryReader br)
    {
        G2CConfirmAuthCodeResult msg = new G2CConfirmAuthCodeResult();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumConfirmAuthCode.EnumConfirmAuthCode_Success)
        {
            ShowError(msg.uiResult);
            return;
        }
        FriendWindowMediator window = SingletonObject<FriendWindowMediator>.GetInst();
        if (window.IsOpen)
        {
            window.UpdatePanel();
        }
    }

    private void UploadingAdrlstResult(BinaryReader br)
    {
        G2CUploadingAdrlstResult msg = new G2CUploadingAdrlstResult();
        msg.Read(br);
        // A failed upload is only logged, not shown to the player.
        if (msg.uiResult != (ushort)EnumUploading.EnumUploading_Success)
        {
            MyLog.LogWarning("Contacts not stored: " + msg.uiResult);
        }
    }
}
