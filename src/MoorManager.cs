using Network;
using Protocol;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// The wasteland ("moor"): a string of stages, each a fight against another player's fighter as
/// the server picks it, followed by a chest. Choosing the stage to fight (battleID) asks the
/// server for the opponent and starts the fight.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class MoorManager : SingletonObject<MoorManager>
{
    // The player jobs are 11000001 to 11000004, the job of a weapon its job limit (1 to 4).
    private const uint JOB_BASE = 11000000;
    // The item the experience of a chest is shown as.
    private const uint EXP_ITEM_ID = 41900104;

    /// <summary>
    /// The opponent's fighter in the stage being fought.
    /// </summary>
    [LuaCallCSharp(GenFlag.No)]
    public class stEnemyData
    {
        public ulong uiPlayerID;
        public string szPlayerName = string.Empty;
        public uint uiLevel;
        public uint uiJobId;
        public uint uiWeaponId;
        public uint uiClothesId;
        public ulong uiMountId;
        public ulong uiPetID;
        public PartnerSortItem uiParnterIno = new PartnerSortItem(new PartnerMsgInfo());
        public CAttrValueVec attrVec = new CAttrValueVec();
    }

    public stEnemyData stEnemyDataInfo = new stEnemyData();

    private uint m_battleID;

    /// <summary>
    /// The stage being fought; setting it asks for that stage's opponent and starts the fight.
    /// </summary>
    public uint battleID
    {
        get { return m_battleID; }
        set
        {
            m_battleID = value;
            C2GChallengeWildBattle msg = new C2GChallengeWildBattle();
            msg.uiBattleID = value;
            NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_CHALLENGE_WILD_BATTLE, (ushort)ProCG.GAME_ACK_CLIENT_WILD_BATTLE_PLAYER_DATA, msg);
        }
    }

    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_WILD_BATTLE_PLAYER_DATA, WildBattlePlayerData, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_OPEN_WILD_BATTLE_BOX, OpenBattleBoxResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_RESTART_WILD_BATTLE, RestartBattleResult, true);
    }

    /// <summary>
    /// Reports the end of the stage's fight; success is 1 when the player won. The report has no
    /// answer: a win is kept here too, which opens the stage's chest.
    /// </summary>
    public void OnC2GFinishWildBattle(uint battle, ushort success)
    {
        if (success == 1)
        {
            SetWildBattle(battle, success, 0, false);
        }
        C2GFinishWildBattle msg = new C2GFinishWildBattle();
        msg.uiBattleID = battle;
        msg.bSuccessed = success;
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_FINISH_WILD_BATTLE, msg);
    }

    /// <summary>
    /// Opens the chest of the stage just won.
    /// </summary>
    public void OnOpenBox()
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_OPEN_WILD_BATTLE_BOX, (ushort)ProCG.GAME_ACK_OPEN_WILD_BATTLE_BOX, new NullStruct());
    }

    /// <summary>
    /// Starts the stages over, using one of the day's restarts.
    /// </summary>
    public void OnRefreshChanglle()
    {
        NetworkClient.GetNetworkClient().SendMessageNoResend((ushort)ProCG.CLIENT_REQUEST_RESTART_WILD_BATTLE, (ushort)ProCG.GAME_ACK_RESTART_WILD_BATTLE, new NullStruct());
    }

    // True when an answer's result is its success code; otherwise the error is shown.
    private static bool Succeeded(uint result, uint success)
    {
        if (result == success)
        {
            return true;
        }
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(result), Color.red);
        return false;
    }

    private static void SetWildBattle(uint battle, ushort finished, uint restartTimes, bool setRestartTimes)
    {
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        stPlayerInfo info = player.GetPlayerInfo();
        info.uiWildBattleID = battle;
        info.bIsFinishBattle = finished;
        if (setRestartTimes)
        {
            info.uiRestartBattleTimes = restartTimes;
        }
        player.SetInfoBack(info);
    }

    private void WildBattlePlayerData(BinaryReader br)
    {
        G2CAckWildBattlePlayerData msg = new G2CAckWildBattlePlayerData();
        msg.Read(br);
        if (!Succeeded(msg.uiResult, (ushort)EnumEnterWildBattle.EnumEnterWildBattle_Success))
        {
            return;
        }
        stEnemyData enemy = new stEnemyData();
        enemy.uiPlayerID = msg.uiPlayerID;
        enemy.szPlayerName = msg.szPlayerName;
        enemy.uiLevel = msg.uiLevel;
        enemy.uiWeaponId = msg.uiWeaponId;
        enemy.uiClothesId = msg.uiClothesId;
        enemy.uiMountId = msg.uiMountId;
        enemy.uiPetID = msg.uiPetID;
        enemy.attrVec = msg.attrVec;
        PartnerMsgInfo partner = new PartnerMsgInfo();
        partner.uiPartnerId = (uint)msg.uiPartnerId;
        enemy.uiParnterIno = new PartnerSortItem(partner);
        // The answer names no job: the opponent's weapon tells it.
        CEquipLoader weapon = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(msg.uiWeaponId);
        enemy.uiJobId = weapon == null ? JOB_BASE + 1 : JOB_BASE + weapon.GetJobLimit();
        stEnemyDataInfo = enemy;

        SingletonObject<MoorMediator>.GetInst().Close();
        SingletonObject<HomeScene>.GetInst().Release();
        CBattleSceneLoading loading = SingletonObject<CBattleSceneLoading>.GetInst();
        loading.BattleType = eBattleType.Wasteland;
        loading.EnterScene(m_battleID);
    }

    private void OpenBattleBoxResult(BinaryReader br)
    {
        G2CAckOpenBattleBox msg = new G2CAckOpenBattleBox();
        msg.Read(br);
        if (!Succeeded(msg.uiResult, (ushort)EnumOpenBattleBox.EnumOpenBattleBox_Success))
        {
            return;
        }
        SetWildBattle(msg.uiWildBattleID, msg.bIsFinishBattle, 0, false);

        List<MoorAwardItem> awards = new List<MoorAwardItem>();
        MoorAwardItem item = new MoorAwardItem();
        item.uiItemId = msg.sItemInfo.uiItemId;
        switch ((EnumBoxItemType)msg.sItemInfo.uiItemType)
        {
            case EnumBoxItemType.BoxItemType_Equip:
                item.uiType = (uint)MoorAwardType.Equip;
                break;
            case EnumBoxItemType.BoxItemType_Partner:
                item.uiType = (uint)MoorAwardType.Partner;
                break;
            default:
                item.uiType = (uint)MoorAwardType.Item;
                item.uiNumber = 1;
                break;
        }
        if (item.uiItemId != 0)
        {
            awards.Add(item);
        }
        if (msg.uiExp > 0)
        {
            MoorAwardItem exp = new MoorAwardItem();
            exp.uiType = (uint)MoorAwardType.Item;
            exp.uiItemId = EXP_ITEM_ID;
            exp.uiNumber = msg.uiExp;
            awards.Add(exp);
        }
        MoorMediator moor = SingletonObject<MoorMediator>.GetInst();
        if (moor.IsOpen)
        {
            moor.InitAwardItem(awards);
        }
    }

    private void RestartBattleResult(BinaryReader br)
    {
        G2CAckRestartBattle msg = new G2CAckRestartBattle();
        msg.Read(br);
        if (!Succeeded(msg.uiResult, (ushort)EnumRestartBattle.EnumRestartBattle_Success))
        {
            return;
        }
        SetWildBattle(msg.uiWildBattleID, msg.bIsFinishBattle, msg.uiRestartBattleTimes, true);
        MoorMediator moor = SingletonObject<MoorMediator>.GetInst();
        if (moor.IsOpen)
        {
            moor.RefreshMediator();
        }
    }
}
