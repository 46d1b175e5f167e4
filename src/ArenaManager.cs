using Network;
using Protocol;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// The arena: the player's rank, tries and cooldown, the opponents on offer, the top ranks, the
/// fight log and the PVP shop. A fight is worked out first by a simulation of the two fighters
/// (BattleScene.SimArenaFignt), whose outcome is reported to the server; the fight is then shown,
/// with the loser held at 1 HP so the show ends as the simulation did. A convoy plunder is fought
/// the same way and reported to the convoy.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ArenaManager : SingletonObject<ArenaManager>
{
    // The arena and convoy-plunder fights are shown on this stage.
    private const uint ARENA_SCENE_ID = 10010004;
    // The top ranks shown on the rank panel.
    private const uint RANK_PANEL_SIZE = 10;

    public uint playerRanking;
    public uint playerBeforeRank;
    public uint playerYesRanking;
    public uint historyRank;
    public uint remainingNumber;
    public uint buyTimes;
    public uint cdTime;
    public uint newAward;
    // True when nothing is left to claim for yesterday's rank.
    public bool isGetReward;
    // 1 when the player won the last fight, 0 when it lost.
    public byte challengeRst;

    public List<CArenaBasicInfo> otherInfoList = new List<CArenaBasicInfo>();
    public List<CArenaBasicInfo> rankInfoList = new List<CArenaBasicInfo>();
    public List<CArenaLogInfo> logInfoList = new List<CArenaLogInfo>();

    // The opponent of the fight under way.
    public stArenaAvatarInfo arenaAvatarInfo = new stArenaAvatarInfo();
    public stCharacterCard arenaCharacterCard = new stCharacterCard();
    public PartnerSortItem partner = new PartnerSortItem(new PartnerMsgInfo());
    public uint petID;
    public uint mountID;
    private ulong m_enemyPlayerId;
    private uint m_enemyRank;
    private eBattleType m_battleType;

    /// <summary>
    /// Called once a PVP shop purchase has gone through.
    /// </summary>
    public Action arenaBuyFinished;

    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)ProCG.G2C_OPEN_ARENA_RESULT, ChallengeInfoResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.G2C_REPORT_CHALLENGE_RESULT, ReportChallengeResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.G2C_ACK_CLEAR_CHALLENGE_CD, ClearCDResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_ADD_ARENA_TIMES, AddArenaTimesResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_ARENA_RANK, ArenaRankResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_ARENA_LOG, ArenaLogResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_ARENA_HISTRECORD, ArenaHistRank, false);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_QUERY_ARENAATTRINFO_RESULT, QueryRoleAttrResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_GET_ARENA_REWARD, GetArenaRewardResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_OPEN_PVPSHOP, OpenPvpShopResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_BUY_PVPSHOP_ITEM, BuyPvpShopResult, true);
    }

    public void OnC2GRequestChallengeInfo(ulong playerId)
    {
        C2GRequestChallengeInfo msg = new C2GRequestChallengeInfo();
        msg.uiPlayerID = playerId;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.C2G_OPEN_ARENA, (ushort)ProCG.G2C_OPEN_ARENA_RESULT, msg);
    }

    public void OnC2GRequestArenaRank()
    {
        C2GRequestArenaRank msg = new C2GRequestArenaRank();
        msg.uiStart = 1;
        msg.uiEnd = RANK_PANEL_SIZE;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_ARENA_RANK, (ushort)ProCG.GAME_ACK_ARENA_RANK, msg);
    }

    public void OnC2GRequestArenaLog()
    {
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_ARENA_LOG, (ushort)ProCG.GAME_ACK_ARENA_LOG, new C2GRequestArenaLog());
    }

    /// <summary>
    /// Buys one more try with diamonds.
    /// </summary>
    public void OnC2GAddArenaTimes()
    {
        C2GAddArenaTimes msg = new C2GAddArenaTimes();
        msg.uiNum = 1;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_ADD_ARENA_TIMES, (ushort)ProCG.GAME_ACK_ADD_ARENA_TIMES, msg);
    }

    public void OnC2GRequestClearCD(ulong accountId)
    {
        C2GRequestClearCD msg = new C2GRequestClearCD();
        msg.uiAccountID = accountId;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.C2G_CLEAR_CHALLENGE_CD, (ushort)ProCG.G2C_ACK_CLEAR_CHALLENGE_CD, msg);
    }

    /// <summary>
    /// Claims the reward of yesterday's rank.
    /// </summary>
    public void OnC2GGetArenaReward()
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_QUERY_GET_ARENA_REWARD, (ushort)ProCG.GAME_ACK_GET_ARENA_REWARD, new NullStruct());
    }

    public void OnC2GOpenPvpShop(ulong accountId)
    {
        C2GOpenPvpShop msg = new C2GOpenPvpShop();
        msg.uiPlayerid = accountId;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_OPEN_PVPSHOP, (ushort)ProCG.GAME_ACK_OPEN_PVPSHOP, msg);
    }

    public void OnC2GBuyPvpShop(ulong accountId, ushort index, uint itemId, uint itemNum)
    {
        C2GBuyPvpShop msg = new C2GBuyPvpShop();
        msg.uiPlayerid = accountId;
        msg.uiIndex = index;
        msg.uiItemID = itemId;
        msg.uiItemNum = itemNum;
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_BUY_PVPSHOP_ITEM, (ushort)ProCG.GAME_ACK_BUY_PVPSHOP_ITEM, msg);
    }

    /// <summary>
    /// Fights a computer opponent: the one of this arena rank, or of this id for a plunder.
    /// </summary>
    public void ChallengeRobot(uint rank, eBattleType type)
    {
        ArenaNpcManager npc = new ArenaNpcManager((int)rank);
        arenaAvatarInfo = new stArenaAvatarInfo();
        arenaAvatarInfo.szPlayerName = npc.npcName;
        arenaAvatarInfo.uiPlayerLevel = (ushort)npc.npcLevel;
        arenaAvatarInfo.uiJob = npc.npcJobID;
        arenaAvatarInfo.uiWeaponID = npc.npcWeaponID;
        arenaAvatarInfo.uiClothesID = npc.npcClothesID;
        arenaCharacterCard = npc.npcCharacterCard.Encrypt();
        partner = npc.partner;
        petID = npc.npcPetID;
        mountID = npc.npcMountID;
        // A plunder names the ship's owner by this id; an arena robot has no player id.
        m_enemyPlayerId = type == eBattleType.Plunder ? rank : 0;
        m_enemyRank = rank;
        StartFight(type);
    }

    /// <summary>
    /// Fights a player: asks the server for that player's fighter, then fights it.
    /// </summary>
    public void OnC2GQueryRoleAttr(ulong playerId, uint rank)
    {
        m_enemyPlayerId = playerId;
        m_enemyRank = rank;
        // Arena ranks start at 1; the convoy asks with rank 0 for the owner of a ship to plunder.
        m_battleType = rank == 0 ? eBattleType.Plunder : eBattleType.Arena;
        C2GQueryRoleAttr msg = new C2GQueryRoleAttr();
        msg.uiOtherPlayerID = playerId;
        msg.uiRank = (ushort)rank;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_QUERY_ARENAATTRINFO, (ushort)ProCG.GAME_ACK_QUERY_ARENAATTRINFO_RESULT, msg);
    }

    /// <summary>
    /// The simulated fight is over: reports it, to the arena or to the convoy.
    /// </summary>
    public void OnC2GReportChallenge(byte success, eBattleType type)
    {
        challengeRst = success;
        m_battleType = type;
        if (type == eBattleType.Plunder)
        {
            // The convoy answers (ConvoyManager.PlunderResult) and then shows the fight.
            C2GConvoyPlunder plunder = new C2GConvoyPlunder();
            plunder.uiType = (uint)SingletonObject<ConvoyManager>.GetInst().CurrentType;
            plunder.uiPlayerId = m_enemyPlayerId;
            plunder.challengeRst = success;
            NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_CONVOY_PLUNDER, (ushort)SMsgID.MSG_G2C_ACK_CONVOY_PLUNDER, plunder);
            return;
        }
        C2GReportChallenge msg = new C2GReportChallenge();
        msg.uiPlayerID = m_enemyPlayerId;
        msg.uiNum = (ushort)m_enemyRank;
        msg.uiIsSuc = success;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.C2G_REPORT_CHALLENGE, (ushort)ProCG.G2C_REPORT_CHALLENGE_RESULT, msg);
    }

    private void StartFight(eBattleType type)
    {
        m_battleType = type;
        playerBeforeRank = playerRanking;
        // The plunder's result screen names the opponent from the convoy's side.
        SingletonObject<ConvoyManager>.GetInst().enemyAvatarInfo = arenaAvatarInfo;
        SingletonBehaviour<ClientMain>.GetInst().SimArenaFignt(type);
    }

    private static void ShowError(uint result)
    {
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(result), Color.red);
    }

    private void ChallengeInfoResult(BinaryReader br)
    {
        G2CChallengeInfoResult msg = new G2CChallengeInfoResult();
        msg.Read(br);
        if (msg.uiRst != 0)
        {
            ShowError(msg.uiRst);
            return;
        }
        playerRanking = msg.uiNum;
        playerYesRanking = msg.uiYesNum;
        remainingNumber = msg.uiChallengeTimes;
        cdTime = msg.uiCD;
        buyTimes = msg.uiBuyTimes;
        isGetReward = msg.isGetAward == 0;
        otherInfoList = new List<CArenaBasicInfo>(msg.otherInfoList);
        ArenaMediator arena = SingletonObject<ArenaMediator>.GetInst();
        if (arena.IsOpen)
        {
            arena.InitMain();
        }
    }

    private void ArenaRankResult(BinaryReader br)
    {
        G2CACKArenaRank msg = new G2CACKArenaRank();
        msg.Read(br);
        if (msg.uiResult != 0)
        {
            ShowError(msg.uiResult);
            return;
        }
        rankInfoList = new List<CArenaBasicInfo>(msg.rankList);
        ArenaMediator arena = SingletonObject<ArenaMediator>.GetInst();
        if (arena.IsOpen)
        {
            arena.InitRankPanel();
        }
    }

    private void ArenaLogResult(BinaryReader br)
    {
        G2CACKArenaLog msg = new G2CACKArenaLog();
        msg.Read(br);
        logInfoList = new List<CArenaLogInfo>(msg.logList);
        ArenaReportMediator report = SingletonObject<ArenaReportMediator>.GetInst();
        if (report.IsOpen)
        {
            report.InitReport();
        }
    }

    private void AddArenaTimesResult(BinaryReader br)
    {
        G2CAddArenaTimes msg = new G2CAddArenaTimes();
        msg.Read(br);
        if (msg.uiResult != 0)
        {
            ShowError(msg.uiResult);
            return;
        }
        remainingNumber++;
        buyTimes++;
        SingletonObject<ArenaMediator>.GetInst().RefreshRemainingNumber();
    }

    private void ClearCDResult(BinaryReader br)
    {
        G2CACKClearCD msg = new G2CACKClearCD();
        msg.Read(br);
        if (msg.uiRst != 0)
        {
            // 1: the cooldown can only be cleared from VIP 2 up.
            ShowError(msg.uiRst);
            return;
        }
        cdTime = 0;
        SingletonObject<ArenaMediator>.GetInst().RefreshRemainingNumber();
    }

    private void GetArenaRewardResult(BinaryReader br)
    {
        G2CErrorResult msg = new G2CErrorResult();
        msg.Read(br);
        if (msg.uiResult != 0)
        {
            ShowError(msg.uiResult);
            return;
        }
        isGetReward = true;
        SingletonObject<ArenaMediator>.GetInst().RefreshGetReward();
    }

    /// <summary>
    /// The player's best rank improved: the fight's result screen shows the reward for it.
    /// </summary>
    private void ArenaHistRank(BinaryReader br)
    {
        G2CACKArenaHistRank msg = new G2CACKArenaHistRank();
        msg.Read(br);
        historyRank = msg.uiLastRank;
        newAward = msg.uiAward;
        SingletonObject<ArenaResultMediator>.GetInst().isGetAward = true;
    }

    private void QueryRoleAttrResult(BinaryReader br)
    {
        G2CACKQueryRoleAttr msg = new G2CACKQueryRoleAttr();
        msg.Read(br);
        PVPFightPlayerInfo info = msg.sPlayerInfo;
        arenaAvatarInfo = new stArenaAvatarInfo();
        arenaAvatarInfo.szPlayerName = info.uiName;
        arenaAvatarInfo.uiPlayerLevel = info.uiLv;
        arenaAvatarInfo.uiJob = info.uiJob;
        arenaAvatarInfo.uiWeaponID = info.uiWeaponID;
        arenaAvatarInfo.uiClothesID = info.uiEquipID;
        stCharacterCard card = new stCharacterCard();
        SingletonObject<CPlayer>.GetInst().GetAttrVec(ref card, info.attrVec);
        arenaCharacterCard = card;
        partner = new PartnerSortItem(info.partner);
        petID = (uint)info.uiPetModelID;
        mountID = (uint)info.uiMountModelID;
        StartFight(m_battleType);
    }

    private void ReportChallengeResult(BinaryReader br)
    {
        G2CReportChallengeResult msg = new G2CReportChallengeResult();
        msg.Read(br);
        if (msg.uiResult != 0)
        {
            ShowError(msg.uiResult);
            return;
        }
        playerRanking = msg.uiNum;
        remainingNumber = msg.uiChallengeTimes;
        cdTime = msg.uiCD;
        // Now the fight is shown, on its own stage in place of the arena's.
        SingletonObject<ArenaUIScene>.GetInst().Release();
        CBattleSceneLoading loading = SingletonObject<CBattleSceneLoading>.GetInst();
        loading.BattleType = m_battleType;
        loading.EnterScene(ARENA_SCENE_ID, true);
    }

    private void OpenPvpShopResult(BinaryReader br)
    {
        G2COpenPvpShopResult msg = new G2COpenPvpShopResult();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumPvpShopErr.EnumPvpShopErr_Success)
        {
            ShowError(msg.uiResult);
            return;
        }
        SingletonObject<ArenaPVPShopMediator>.GetInst().InitItem();
    }

    private void BuyPvpShopResult(BinaryReader br)
    {
        G2CBuyPvpShopResult msg = new G2CBuyPvpShopResult();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumPvpShopErr.EnumPvpShopErr_Success)
        {
            ShowError(msg.uiResult);
        }
        else if (arenaBuyFinished != null)
        {
            arenaBuyFinished();
        }
        arenaBuyFinished = null;
    }
}
