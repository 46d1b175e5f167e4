/*
 * Handles the ranking messages between client and server. RegisteMessages binds four reply
 * handlers, and the request methods send list, single-player and worship requests. Ranking replies
 * rebuild the shared mstRankBriefData list and uiSelfRank, then tell RankMediator to refresh its
 * models. The single-player flow is split: Requestponeplayerinfo copies the known fields from the
 * chosen list entry into m_stpdPlyerData, and ResultOneRankInfo adds the server's combat
 * attributes before opening RankInfoMediator. The public flags m_binit and m_bisfirst decide when
 * the friend ranking reply rebuilds models.
 */
using System.Collections.Generic;
using System.IO;
using XLua;
using Protocol;

[LuaCallCSharp]
[Hotfix]
public class RankManager : SingletonObject<RankManager>
{
    public uint uiSelfRank;
    public int m_iScrollType;
    private stPlyerData m_stpdPlyerData = new stPlyerData();
    public List<stRankData> mstRankBriefData = new List<stRankData>();

    public bool m_binit = true;
    public bool m_bisfirst = true;

    /// <summary>
    /// This must run on the client before any request is sent; otherwise the replies reach no
    /// handler.
    /// </summary>
    public void RegisteMessages(Network.NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)NetMessageDef.MSG_ALLRANKLIST_ACK, ResultRankInfo,true);
        pClient.AddOnMessageHandler((ushort)NetMessageDef.MSG_RANKATTRVALUE_ACK, ResultOneRankInfo,true);
        pClient.AddOnMessageHandler((ushort)NetMessageDef.MSG_FRIENDRANKLIST_ACK, ResultFriendRankInfo,true);
        pClient.AddOnMessageHandler((ushort)NetMessageDef.MSG_WORSHIP_ACK, ResultWorship,true);
    }

    public void RequestWorship(ulong id)
    {
        C2GReqWorship worship = new C2GReqWorship();
        worship.uiPid = id;
        // Each send passes the request id together with the reply id it expects back.
        Network.NetworkClient.GetNetworkClient().SendMessage((ushort)NetMessageDef.MSG_WORSHIP_REQ, (ushort)NetMessageDef.MSG_WORSHIP_ACK, worship);
    }

    private void ResultWorship(BinaryReader br)
    {
        G2CErrorResult eresult = new G2CErrorResult();
        eresult.Read(br);
        // A result of 0 means success and refreshes the detail panel's worship button; any other
        // code appears as a red error tip.
        if (eresult.uiResult == 0)
        {
            //更新
            SingletonObject<RankInfoMediator>.GetInst().Refresh();
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(eresult.uiResult), UnityEngine.Color.red);
        }
    }

    private void ResultRankInfo(BinaryReader br)
    {
        G2CAckAllRankList _reply = new G2CAckAllRankList();
        _reply.Read(br);

        // An empty reply leaves the previous list and uiSelfRank as they were and does not notify
        // RankMediator.
        if (_reply.sRankList.Count > 0)
        {
            mstRankBriefData.Clear();
            for (int i = 0, Count = _reply.sRankList.Count; i < Count; ++i)
            {
                stRankData stRankbriefdata = new stRankData();
                stRankbriefdata.szName = _reply.sRankList[i].szName;
                stRankbriefdata.uiFightPower = _reply.sRankList[i].uiFightPower;
                if (Common.IsVIP(_reply.sRankList[i].uiVip))
                {
                    stRankbriefdata.uiVip = true;
                }
                else
                {
                    stRankbriefdata.uiVip = false;
                }
				// The job comes from the last decimal digit of the player id: id 123457 gives 7 +
				// 11000000 = 11000007.
				stRankbriefdata.uiJobId = (uint)(_reply.sRankList[i].uiPlayerId % 10) + 11000000;
				stRankbriefdata.uiLevel = (ushort)_reply.sRankList[i].uiLevel;
				stRankbriefdata.uiPlayerId = _reply.sRankList[i].uiPlayerId;
				stRankbriefdata.uiMountId = _reply.sRankList[i].uiMountId;
				stRankbriefdata.uiPartnerId = _reply.sRankList[i].uiPartnerId;
				stRankbriefdata.uiPetId = _reply.sRankList[i].uiPetId;
                stRankbriefdata.uiPartnerFight = _reply.sRankList[i].uiPartnerFight;
                // Example: id digit 7 and uiClothesId 3 give 31200000 + 70000 + 300 + 1 =
                // 31270301; the weapon on the next line uses the same formula with base 31100000.
                stRankbriefdata.uiClothesId = (uint)(31200000u + (uint)(_reply.sRankList[i].uiPlayerId % 10) * 10000u + _reply.sRankList[i].uiClothesId*100 + 1);
                stRankbriefdata.uiWeaponId = (uint)(31100000u + (uint)(_reply.sRankList[i].uiPlayerId % 10) * 10000u + _reply.sRankList[i].uiWeaponId*100 + 1);
                stRankbriefdata.uiMountModelId = (uint) (_reply.sRankList[i].uiMountModelId + 11100000);
                // The mount and pet model ids are the server ids plus a fixed offset each.
                stRankbriefdata.uiPetModelId = (uint)(_reply.sRankList[i].uiPetModelId + 11200000);

				mstRankBriefData.Add(stRankbriefdata);
            }

            uiSelfRank = _reply.uiSelfRank;
            // InitAvatar runs only after the list and the player's own rank have both been stored.
            SingletonObject<RankMediator>.GetInst().InitAvatar();
        }
    }

    private void ResultFriendRankInfo(BinaryReader br)
    {
        G2CAckFriendRankList _reply = new G2CAckFriendRankList();
        _reply.Read(br);

        if (_reply.sRankList.Count > 0)
        {
            mstRankBriefData.Clear();
            for (int i = 0, Count = _reply.sRankList.Count; i < Count; ++i)
            {
                // Friend entries fill only name, fight power, job, level and id, so mount, pet and
                // partner ids stay 0; RankInfoMediator then skips the partner model.
                stRankData stRankbriefdata = new stRankData();
                stRankbriefdata.szName = _reply.sRankList[i].szName;
                stRankbriefdata.uiFightPower = _reply.sRankList[i].uiFightPower;
				stRankbriefdata.uiJobId = (uint)(_reply.sRankList[i].uiPlayerId % 10) + 11000000;
				stRankbriefdata.uiLevel = (ushort)_reply.sRankList[i].uiLevel;
				stRankbriefdata.uiPlayerId = _reply.sRankList[i].uiPlayerId;
				mstRankBriefData.Add(stRankbriefdata);
            }

            uiSelfRank = _reply.uiSelfRank;
            SingletonObject<RankMediator>.GetInst().SetMyRank(uiSelfRank);
            // When m_binit is true, every non-empty reply rebuilds models. When it is false, it is
            // set back to true and models rebuild only on the first such reply, because m_bisfirst
            // is then cleared for good.
            if (m_binit)
            {
                SingletonObject<RankMediator>.GetInst().InitAvatar();
            }
            else
            {
                m_binit = true;
                if (m_bisfirst)
                {
                    m_bisfirst = false;
                    SingletonObject<RankMediator>.GetInst().InitAvatar();
                }
            }
        }
    }

    private void ResultOneRankInfo(BinaryReader br)
    {
        G2CAckPlayerRankInfo _reply = new G2CAckPlayerRankInfo();
        _reply.Read(br);

        m_stpdPlyerData.uiAttack = _reply.uiAtt;
        m_stpdPlyerData.uiClothesId = _reply.uiClothesId;
        m_stpdPlyerData.uiCritHurt = (uint)_reply.fCritHurt;
        // Crit damage and speed arrive as floats and are truncated by the cast, e.g. 1.9 becomes
        // 1.
        m_stpdPlyerData.uiCritRate = _reply.uiCrit;
        m_stpdPlyerData.uiCurExp = _reply.uiExp;
        m_stpdPlyerData.uiDefense = _reply.uiDef;
        m_stpdPlyerData.uiDodge = _reply.uiDodge;
        m_stpdPlyerData.uiHit = _reply.uiHit;
        m_stpdPlyerData.uiHp = _reply.uiHp;
        m_stpdPlyerData.uiSpeed = (uint)_reply.fSpeed;
        m_stpdPlyerData.uiWeaponId = _reply.uiWeaponId;

        // Both calls read RankInfoMediator.m_Data; the attributes stored above stay in
        // m_stpdPlyerData and are not passed to the panel.
        SingletonObject<RankInfoMediator>.GetInst().Open();
        SingletonObject<RankInfoMediator>.GetInst().SetInfo();

    }

    public void Requestpplayerinfo(eRankType type)
    {
        C2GReqAllRankList _request = new C2GReqAllRankList();
        // The requested rank type travels in the uiStart field as its enum value.
        _request.uiStart = (uint)type;

        Network.NetworkClient.GetNetworkClient().SendMessage((ushort)NetMessageDef.MSG_ALLRANKLIST_REQ, (ushort)NetMessageDef.MSG_ALLRANKLIST_ACK, _request);
    }

    public void Requestponeplayerinfo(stRankData predata)
    {
        C2GReqPlayerRankInfo _request = new C2GReqPlayerRankInfo();
        _request.uiPlayerId = predata.uiPlayerId;

        // The online flag is always set to 1, and the name goes to PlayerBaseInforMediator instead
        // of m_stpdPlyerData.
        m_stpdPlyerData.isOnline = 1;
        m_stpdPlyerData.uiFight = predata.uiFightPower;
        SingletonObject<PlayerBaseInforMediator>.GetInst().Name = predata.szName;
        m_stpdPlyerData.uiLevel = predata.uiLevel;
        m_stpdPlyerData.uiJobId = predata.uiJobId;

        // For this one player id the local fields are still filled, but no request is sent, so no
        // attribute reply follows.
        if (predata.uiPlayerId == 21990117)
            return;
        Network.NetworkClient.GetNetworkClient().SendMessage((ushort)NetMessageDef.MSG_RANKATTRVALUE_REQ, (ushort)NetMessageDef.MSG_RANKATTRVALUE_ACK, _request);
    }
}
