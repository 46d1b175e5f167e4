/*
 * Tracks the player's partners on the client and drives partner requests to and from the game
 * server. RegisteMessages binds each server message id to a handler. Each OnC2G method sends a
 * request together with the id of the reply it expects, and that reply is answered by the matching
 * onG2C handler. The full partner list from onG2CPartnerInfo becomes m_partnerMsgInfoList, and
 * update and add messages patch it. After each change, UpdatePartnerList rebuilds the sorted
 * m_partnerItems view, which the lookup and power methods read. Failure results go to
 * PartnerErrorCode as a red text tip. Separately, the chosen partner for each battle type is kept
 * in PlayerPrefs under a key built from the account and player ids.
 */
using System.Collections.Generic;
using Network;
using System.IO;
using Protocol;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class PartnerManager : SingletonObject<PartnerManager> {
    /// <summary>
    /// Raw partner entries from the server; onG2CPartnerInfo replaces it outright, and the update
    /// and add handlers patch it.
    /// </summary>
    private List<Protocol.PartnerMsgInfo> m_partnerMsgInfoList = new List<PartnerMsgInfo>();
    /// <summary>
    /// Sorted view derived from m_partnerMsgInfoList. PartnerList hands out this same list object,
    /// so callers see later rebuilds and clears.
    /// </summary>
    private List<PartnerSortItem> m_partnerItems = new List<PartnerSortItem>();
    /// <summary>
    /// Rewritten by every GetPartnerKey call.
    /// </summary>
    public string accountid;
    /// <summary>
    /// Rewritten by GetPartnerKey only when a current login avatar exists, otherwise the previous
    /// value remains.
    /// </summary>
    public string playerid;
    public delegate void OnUpdateFinished();
    /// <summary>
    /// Invoked only at the end of onG2CUpdatePartner, after the sorted list has been rebuilt.
    /// </summary>
    public OnUpdateFinished onUpdateFinished;

    public void SavePartner(eBattleType type, uint partnerid) {
        // The uint id is stored as an int, and GetPartnerID casts it back, so the bit pattern
        // survives the round trip.
        PlayerPrefs.SetInt(GetPartnerKey(type), (int)partnerid);
    }

    public uint GetPartnerID(eBattleType type) {
        // Returns 0 when nothing was saved for this battle type and login.
        if (PlayerPrefs.HasKey(GetPartnerKey(type))) {
            return (uint)PlayerPrefs.GetInt(GetPartnerKey(type));
        }
        return 0;
    }

    string GetPartnerKey(eBattleType type) {
        string key = string.Empty;
        // The account id, player id and battle type name are joined with no separator. For
        // example, account 12, player 345 and a type named X give the key "12345X".
        accountid = SingletonObject<LoginScene>.GetInst().getAccountId().ToString();
        if (SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar() != null) {
            playerid = SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar().uiPlayerId.ToString();
        }
        string t = string.Empty;
        t = type.ToString();
        key = this.accountid + this.playerid + t;
        return key;
    }
    public void RegisteMessages(NetworkClient pClient) {
        // Each request method passes its reply id to SendMessageNoResend, and that id is bound
        // here. For example, OnC2GStarUpPartner sends 3137 and expects 3138, which is handled by
        // onG2CStarUpPartnerResult. The handlers for 3143, 3144, 3145 and 3255 have no matching
        // sender in this class.
        pClient.AddOnMessageHandler(3255, new OnMessageDelegate(UpdageRecruitPartnerResult), false);
        pClient.AddOnMessageHandler(3138, onG2CStarUpPartnerResult, true);
        pClient.AddOnMessageHandler(3140, onG2CQualityUpPartnerResult, true);
        pClient.AddOnMessageHandler(3142, onG2CSkillUpPartnerResult, true);
        pClient.AddOnMessageHandler(3143, onG2CPartnerInfo, false);
        pClient.AddOnMessageHandler(3144, onG2CAddNewPartner, false);
        pClient.AddOnMessageHandler(3145, onG2CUpdatePartner, false);
        pClient.AddOnMessageHandler(3250, onG2CChuZhanPartner, false);//选择侍从
        pClient.AddOnMessageHandler(3132, onG2CActivePartner, false);//激活
    }  

    /// <summary>
    /// Id of the fighting partner, taken from the player info when the full list arrives; 0 is
    /// treated as having none.
    /// </summary>
    public uint fightId;
    /// <summary>
    /// 激活
    /// </summary>
    /// <param name="partnerid"></param>
    public void OnC2GActivePartner(uint partnerid) {
        C2GReqRecruitPartner c2gActivePartner = new C2GReqRecruitPartner();
        // The activation request uses the recruit request message type.
        c2gActivePartner.uiPartnerId = partnerid;
        NetworkClient.GetNetworkClient().SendMessageNoResend(3131, 3132, c2gActivePartner);
    }

    /// <summary>
    /// 选择伴侣
    /// </summary>
    /// <param name="partnerid"></param>
    public void OnC2GChuZhanPartner(uint partnerid) {
        C2GSelectServedPartnerId c2gChuZhanPartner = new C2GSelectServedPartnerId();
        // The partner id is written into the uiPackIndex field of the request.
        c2gChuZhanPartner.uiPackIndex = partnerid;
        NetworkClient.GetNetworkClient().SendMessageNoResend(3249, 3250, c2gChuZhanPartner);
    }

    /// <summary>
    /// 伴侣升阶
    /// </summary>
    /// <param name="partnerid"></param>
    public void OnC2GStarUpPartner(uint partnerid) {
        C2GStarUpPartner c2gStarUpPartner = new C2GStarUpPartner();
        c2gStarUpPartner.uiPartnerId = partnerid;
        NetworkClient.GetNetworkClient().SendMessageNoResend(3137, 3138, c2gStarUpPartner);
    }

    /// <summary>
    /// 伴侣升级
    /// </summary>
    /// <param name="partnerid"></param>
    /// <param name="usedDic"></param>
    public void OnC2GQualityUpPartner(uint partnerid, Dictionary<uint, int> usedDic) {
        C2GQualityUpPartner c2gQualityUpPartner = new C2GQualityUpPartner();
        ItemPairVec itemList = new ItemPairVec();
        // Each dictionary entry becomes one item pair, so {501: 3} sends item 501 with count 3. An
        // empty dictionary sends an empty item list.
        foreach (KeyValuePair<uint, int> item in usedDic) {
            ItemPair pair = new ItemPair();
            pair.id = item.Key;
            pair.count = (uint)(item.Value);
            itemList.Add(pair);
        }
        c2gQualityUpPartner.uiPartnerId = partnerid;
        c2gQualityUpPartner.itemList = itemList;
        NetworkClient.GetNetworkClient().SendMessageNoResend(3139, 3140, c2gQualityUpPartner);
    }

    /// <summary>
    /// 伴侣技能升级
    /// </summary>
    /// <param name="partnerid"></param>
    /// <param name="skillid"></param>
    public void OnC2GSkillUpPartner(uint partnerid, uint skillid) {
        C2GSkillUpPartner c2gSkillUpPartner = new C2GSkillUpPartner();
        c2gSkillUpPartner.uiPartnerId = partnerid;
        c2gSkillUpPartner.uiSkillId = skillid;
        NetworkClient.GetNetworkClient().SendMessageNoResend(3141, 3142, c2gSkillUpPartner);
    }

    void onG2CActivePartner(BinaryReader br) {
        G2CAckRecruitPartner g2cActivePartner = new G2CAckRecruitPartner();
        g2cActivePartner.Read(br);
        Debug.Log(g2cActivePartner.uiResult);
        // A result of 2100 takes the success branch, and any other value is shown as a partner
        // error.
        if (g2cActivePartner.uiResult == 2100) {
            SingletonObject<ChooseBuddiesMediator>.GetInst().ActiveSuccess();
        }
        else {
            PartnerErrorCode((Protocol.EnumPartnerErr)g2cActivePartner.uiResult);
        }
    }

    void onG2CChuZhanPartner(BinaryReader br) {
        G2CSelectServedPartnerIdResult g2cChuZhanPartner = new G2CSelectServedPartnerIdResult();
        g2cChuZhanPartner.Read(br);
        // This reply's success branch checks 2400, unlike the 2100 used by the other result
        // handlers.
        if (g2cChuZhanPartner.uiResult == 2400) {
            SingletonObject<ChooseBuddiesMediator>.GetInst().ChuZhanScucces(g2cChuZhanPartner.uiSelectPartnerId);
        }
        else {
            PartnerErrorCode((Protocol.EnumPartnerErr)g2cChuZhanPartner.uiResult);
        }
    }


    void onG2CUpdatePartner(BinaryReader br) {
        G2CUpdatePartner g2cUpdatePartner = new G2CUpdatePartner();
        g2cUpdatePartner.Read(br);
        if (m_partnerMsgInfoList != null) {
            int count = m_partnerMsgInfoList.Count;
            for (int i = 0; i < count; i++) {
                // Only the first entry with the same partner id is replaced in place. An id not
                // already in the list is not added.
                if (m_partnerMsgInfoList[i].uiPartnerId == g2cUpdatePartner.sPartnerInfo.uiPartnerId) {
                    m_partnerMsgInfoList[i] = g2cUpdatePartner.sPartnerInfo;
                    break;
                }
            }
        }
        // The list is rebuilt before the callback so that listeners read the updated
        // m_partnerItems.
        UpdatePartnerList();
        if (onUpdateFinished != null) {
            onUpdateFinished();
        }
    }

    void onG2CAddNewPartner(BinaryReader br) {
        G2CAddNewPartner g2cAddNewPartner = new G2CAddNewPartner();
        g2cAddNewPartner.Read(br);
        CPartnerLoader staticInfo = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(g2cAddNewPartner.uiPartnerId);
        // Ids missing from the static partner table are not added, but the list is still rebuilt.
        if (staticInfo != null) {
            Protocol.PartnerMsgInfo info = new PartnerMsgInfo();
            info.uiPartnerId = g2cAddNewPartner.uiPartnerId;
            // A newly added partner always starts at level 1 on the client.
            info.uiPartnerLv = 1;
            // The duplicate guard relies on the list's equality test for PartnerMsgInfo.
            if (!m_partnerMsgInfoList.Contains(info)) {
                m_partnerMsgInfoList.Add(info);
            }
        }
        UpdatePartnerList();
    }

    void onG2CPartnerInfo(BinaryReader br) {
        G2CPartnerInfo g2cPartnerInfo = new G2CPartnerInfo();
        g2cPartnerInfo.Read(br);
        // The server's vector is taken as the new list without a copy, replacing any earlier
        // patches.
        m_partnerMsgInfoList = g2cPartnerInfo.vecPartnerList;
        fightId = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiFightPartnerID;
        m_partnerItems.Clear();
        UpdatePartnerList();
    }

    private void UpdatePartnerList() {
        m_partnerItems.Clear();
        if (m_partnerMsgInfoList != null) {
            int count = m_partnerMsgInfoList.Count;
            for (int i = 0; i < count; i++) {
                // Each raw entry is wrapped in a sort item, and entries equal to one already added
                // are skipped.
                PartnerSortItem item = new PartnerSortItem(m_partnerMsgInfoList[i]);
                if (!m_partnerItems.Contains(item)) {
                    m_partnerItems.Add(item);
                }
            }
        }
        // Sorts by quality, highest first, and then by power, highest first.
        m_partnerItems.Sort(PartnerSortDecreasing);
    }

    void onG2CSkillUpPartnerResult(BinaryReader br) {
        G2CSkillUpPartnerResult g2cSkillUpPartnerResult = new G2CSkillUpPartnerResult();
        g2cSkillUpPartnerResult.Read(br);
        // On success only the team mediator refreshes its buddy info. Failures are mapped to text.
        if (g2cSkillUpPartnerResult.uiResult == 2100u) {
            SingletonObject<BuddiesTeamMediator>.GetInst().SetBuddyInfo();
        }
        else {
            PartnerErrorCode((Protocol.EnumPartnerErr)(int)g2cSkillUpPartnerResult.uiResult);
        }
    }

    void onG2CQualityUpPartnerResult(BinaryReader br) {
        G2CQualityUpPartnerResult g2cQualityUpPartnerResult = new G2CQualityUpPartnerResult();
        g2cQualityUpPartnerResult.Read(br);
        Debug.Log(g2cQualityUpPartnerResult.uiResult);
        if (g2cQualityUpPartnerResult.uiResult == 2100u) {
            SingletonObject<BuddiesLevelUpMediator>.GetInst().LevelUpSuccess();
        }
        else {
            PartnerErrorCode((Protocol.EnumPartnerErr)(int)g2cQualityUpPartnerResult.uiResult);
        }
    }

    void onG2CStarUpPartnerResult(BinaryReader br) {
        G2CStarUpPartnerResult g2cStarUpPartnerResult = new G2CStarUpPartnerResult();
        g2cStarUpPartnerResult.Read(br);
        if (g2cStarUpPartnerResult.uiResult == 2100u) {
            // On success the evolve panel is closed before the team mediator is told of the
            // evolution.
            SingletonObject<EvolveBuddiesMediator>.GetInst().Close(null);
            SingletonObject<BuddiesTeamMediator>.GetInst().EvolveSucess();
        }
        else {
            PartnerErrorCode((Protocol.EnumPartnerErr)(int)g2cStarUpPartnerResult.uiResult);
        }
    }

    private void PartnerErrorCode(Protocol.EnumPartnerErr error) {
        string s = string.Empty;
        // Each known error code picks a text id, and several codes share the same text. Any other
        // value leaves s empty, and the tip is still shown with it.
        switch (error) {
            case Protocol.EnumPartnerErr.PartnerErr_CanNotRecruitFree:
            s = CGUITextLoader.GetText(9920017);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_ErrPartnerCount:
            s = CGUITextLoader.GetText(9920018);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_PartnerNotExist:
            s = CGUITextLoader.GetText(9920019);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_RecruitException:
            s = CGUITextLoader.GetText(9920020);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_SummonMaterialNotEnough:
            s = CGUITextLoader.GetText(9920021);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_MoneyNotEnough:
            s = CGUITextLoader.GetText(9100055);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_CanNotStarUp:
            s = CGUITextLoader.GetText(9920022);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_StarUpMaterialNotEnough:
            s = CGUITextLoader.GetText(9920023);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_PartnerCanNotQualityUp:
            s = CGUITextLoader.GetText(9920024);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_QualityUpMaterialNotEnough:
            s = CGUITextLoader.GetText(9920025);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_SkillNotExist:
            s = CGUITextLoader.GetText(9920026);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_PartnerSkillMaxLevel:
            s = CGUITextLoader.GetText(9920027);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_SkillPointNotEnough:
            s = CGUITextLoader.GetText(9920028);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_PartnerAlreadyOwn:
            s = CGUITextLoader.GetText(9920029);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_LevelUpItemError:
            s = CGUITextLoader.GetText(9920029);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_PartnerLevelLimit:
            s = CGUITextLoader.GetText(9920029);
            break;
            case Protocol.EnumPartnerErr.PartnerErr_ItemNotEnough:
            s = CGUITextLoader.GetText(9920025);
            break;
        }
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(s, Color.red);
    }



    /// <summary>
    /// 返回侍从的伙伴信息
    /// </summary>
    /// <param name="br"></param>
    void UpdageRecruitPartnerResult(BinaryReader br) {
        G2CUpdatePartnerCollection update = new G2CUpdatePartnerCollection();
        // The collection bytes are set on the player before UpdatePartnerIndex runs, so the index
        // is rebuilt from the new data.
        update.Read(br);
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        player.SetPartnerByte(update.aPartnerCollection);
        player.UpdatePartnerIndex();
    }

    public PartnerSortItem GetFightBuddy() {
        // Linear search of the sorted view; returns null before the list arrives or when fightId
        // is not in it.
        foreach (PartnerSortItem item in m_partnerItems) {
            if (item.uiPartnerId == fightId)
                return item;
        }
        return null;
    }
    /// <summary>
    /// 伙伴属性计算
    /// </summary>
    /// <param name="jichu">属性基础数值</param>
    /// <param name="mi">属性增长参数</param>
    /// <param name="level">伙伴星级</param>
    /// <returns></returns>
    public uint ShuxingCal(float jichu, float mi, uint level) {
        // Computes base × growth^(level − 1), truncated to uint. Level 1 returns the base. For
        // example, base 100, growth 1.1 and level 3 give 100 × 1.21 = 121.
        return (uint)(jichu * Mathf.Pow(mi, (level - 1)));
    }

    /// <summary>
    /// 计算伙伴的战力值
    /// </summary>
    /// <param name="id">伙伴的ID</param>
    /// <param name="starlevel">伙伴的星级</param>
    /// <returns></returns>
    public int GetPartnerGS(uint id, int starlevel) {
        // Returns 0 for ids missing from the static table. Otherwise the seven terms are summed,
        // with attack and defense each adding their physical and magical parts. Element [0] of
        // each stat array is the base and [1] is the growth. Each term is truncated to uint and
        // then to int before the float sum is rounded.
        CPartnerLoader staticInfo = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(id);
        if (staticInfo != null) {
            stPartnerinfo stinfo = GetPartnerInfoma(id);
            float lifeValue = (int)ShuxingCal(stinfo.yb_life[0], stinfo.yb_life[1], (uint)starlevel);
            float atkValue = (int)(ShuxingCal(stinfo.yb_Pattack[0], stinfo.yb_Pattack[1], (uint)starlevel) + ShuxingCal(stinfo.yb_Mattack[0], stinfo.yb_Mattack[1], (uint)starlevel));
            float defValue = (int)(ShuxingCal(stinfo.yb_Pdefence[0], stinfo.yb_Pdefence[1], (uint)starlevel) + ShuxingCal(stinfo.yb_Mdefence[0], stinfo.yb_Mdefence[1], (uint)starlevel));
            float hitValue = (int)ShuxingCal(stinfo.yb_hitValue[0], stinfo.yb_hitValue[1], (uint)starlevel);
            float dodgeValue = (int)ShuxingCal(stinfo.yb_dodgeValue[0], stinfo.yb_dodgeValue[1], (uint)starlevel);
            float critValue = (int)ShuxingCal(stinfo.yb_critValue[0], stinfo.yb_critValue[1], (uint)starlevel);
            float toughnessValue = (int)ShuxingCal(stinfo.yb_toughnessValue[0], stinfo.yb_toughnessValue[1], (uint)starlevel);
            float gsValue = lifeValue + atkValue + defValue + hitValue + dodgeValue + critValue + toughnessValue;
            return Mathf.RoundToInt(gsValue);
        }
        return 0;
    }

    public int GetPartnerGS(uint id) {
        // Partners the player does not own fall back to star level 1.
        PartnerSortItem partner = GetPartnerInfo(id);
        if (partner == null) {
            return GetPartnerGS(id, 1);
        }
        return GetPartnerGS(partner.uiPartnerId, partner.startlevel);
    }

    public int GetCurrentPartnerGS() {
        // With no fight partner the power is 0.
        if (fightId == 0) {
            return 0;
        }
        PartnerSortItem partner = GetPartnerInfo(fightId);
        if (partner == null) {
            return GetPartnerGS(fightId, 1);
        }
        return GetPartnerGS(partner.uiPartnerId, partner.startlevel);
    }

    public List<PartnerSortItem> PartnerList() {
        return m_partnerItems;
    }

    public List<PartnerSortItem> PartnerSortGS() {
        // Rebuilds the shared m_partnerItems by power alone, highest first, with no duplicate
        // check, which replaces the quality-first order set by UpdatePartnerList.
        List<PartnerMsgInfo> partners = m_partnerMsgInfoList;
        m_partnerItems.Clear();
        // The shared list has already been cleared when this returns null.
        if (partners == null) return null;

        foreach (PartnerMsgInfo info in partners) {
            PartnerSortItem item = new PartnerSortItem(info);
            m_partnerItems.Add(item);
        }
        m_partnerItems.Sort(delegate(PartnerSortItem a, PartnerSortItem b) {
            return b.gsvalue.CompareTo(a.gsvalue);
        });
        return m_partnerItems;
    }

    private int PartnerSort(PartnerSortItem x, PartnerSortItem y) {
        // Ascending order: lower quality first, and lower power first within the same quality.
        if (y.quality == x.quality) {
            return x.gsvalue.CompareTo(y.gsvalue);
        }
        return x.quality.CompareTo(y.quality);
    }

    public PartnerSortItem GetPartnerInfo(uint partnerid) {
        // An id of 0 always returns null. The match is made on the wrapped info's partner id.
        if (PartnerList() != null && partnerid != 0) {
            int count = PartnerList().Count;
            for (int i = 0; i < count; i++) {
                if (PartnerList()[i].info.uiPartnerId == partnerid)
                    return PartnerList()[i];
            }
        }
        return null;
    }

    private int PartnerSortDecreasing(PartnerSortItem x, PartnerSortItem y) {
        // With quality 5 and power 100 against quality 5 and power 300, the 300 item comes first.
        // An item of quality 6 comes before both.
        if (y.quality == x.quality) {
            return y.gsvalue.CompareTo(x.gsvalue);
        }
        return y.quality.CompareTo(x.quality);
    }

    /// <summary>
    /// 获得伙伴面板信息
    /// </summary>
    /// <returns></returns>
    public stPartnerinfo GetPartnerInfoma(uint partnerID) {
        // The id must exist in the static partner table, because the row is read without a null
        // check; GetPartnerGS checks for this before calling. Only the first element of the
        // qiyueid and qiyuepieceid arrays is copied.
        CPartnerLoader single = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(partnerID);
        stPartnerinfo partnerinfo = new stPartnerinfo()
        {
            yb_ID = partnerID,
            yb_name = single.name,
            yb_nameDesc = single.namedesc,
            yb_zhiye = single.jobIndex,
            yb_oriStar = single.star,
            yb_nextstarID = single.nextstar,
            yb_maxLevel = single.levelmax,
            yb_lvUpbase = single.lvupbase,
            yb_activeAddpercent = single.activeaddpercent,
            yb_qiyueID = single.qiyueid[0],
            yb_qiyuePiece = single.qiyuepieceid[0],
            yb_life = single.hp,
            yb_Pattack = single.phyattack,
            yb_Pdefence = single.phydefense,
            yb_Mattack = single.magattack,
            yb_Mdefence = single.magdefence,
            yb_hitValue = single.hitvalue,
            yb_dodgeValue = single.dodgevalue,
            yb_critValue = single.critvalue,
            yb_toughnessValue = single.tougthnessvalue,
            yb_critDamegaper = single.critdamageper,
            yb_normalSkillID = single.normalAtkID,
            yb_activeSkillID = single.activeSkill,
            yb_inactiveSkilllvAndID = single.inactskillLVandID(),
            AI = single.AI,
            YB_modelRes = single.modelRes,
            yb_weaponID = single.weaponID,
            yb_icon = single.GetIcon(),
            yb_card = single.card,
            yb_cardPiece = single.cardpiece,
            yb_bgPic = single.bgPic,
            yb_deathID = single.GetDeadActionID(),
            yb_behitMsic = single.GetBehitSoundID(),
            yb_describe = single.desc
        };
        return partnerinfo;
    }
}
