using Network;
using Protocol;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// The player's quest (CPlayer.CurQuestID): going to where it is done, talking to its NPC and
/// handing it in there, and the functions of the home town NPCs (smithy, tavern, tower, arena).
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class NpcTaskManager : SingletonObject<NpcTaskManager>
{
    private const uint NPC_SMITHY = 15000001;
    private const uint NPC_TAVERN = 15000002;
    private const uint NPC_TOWER = 15000003;
    private const uint NPC_ARENA = 15000004;
    private const uint ARENA_SCENE_ID = 10010005;

    /// <summary>
    /// True while the quest dialog is up with a quest to hand in: the next tap hands it in.
    /// </summary>
    public bool isAllowSend = false;

    /// <summary>
    /// The battle the last quest sent the player to.
    /// </summary>
    public uint levelID;

    public void RegisteMessages(NetworkClient pClient)
    {
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_ACK_CLIENT_DELIVERY_QUEST_RESULT, DeliveryQuestResult, true);
        pClient.AddOnMessageHandler((ushort)ProCG.GAME_NOTIFY_CLIENT_FINISH_BATTLE_QUEST, NotifyFinishQuest, false);
    }

    private static CQuestLoader CurrentQuest()
    {
        uint questId = SingletonObject<CPlayer>.GetInst().CurQuestID;
        return questId == 0 ? null : SingletonObject<CStaticDownload<CQuestLoader>>.GetInst().GetStaticInfo(questId);
    }

    public bool CheckIsDialogQuest(uint questId)
    {
        CQuestLoader quest = SingletonObject<CStaticDownload<CQuestLoader>>.GetInst().GetStaticInfo(questId);
        return quest != null && quest.type == (int)eTaskType.DialogueTask;
    }

    /// <summary>
    /// Goes where the quest is done: to its stage on the chapter map, or to its NPC; a quest done
    /// or to be talked about is handed in at its NPC.
    /// </summary>
    public void GoToTask()
    {
        CQuestLoader quest = CurrentQuest();
        if (quest == null)
        {
            return;
        }
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        if (quest.type == (int)eTaskType.LevelCompleted && player.CurQuestState != 1)
        {
            levelID = quest.targetID;
            JumpToStage(CBattlePVELoader.GetPveLoader(quest.targetID).GetKey());
        }
        else if (quest.targetNpcID != 0)
        {
            SingletonObject<NpcUIManager>.GetInst().SetDestPosition(quest.targetNpcID);
        }
    }

    /// <summary>
    /// Goes to the newest stage the player has reached on the chapter map.
    /// </summary>
    public void GoToLevelTask()
    {
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        uint chapter = player.GetCurChapter();
        List<sBattleInfo> battles = player.GetChapterBattle(chapter);
        uint stage = battles.Count > 0 ? (uint)battles[battles.Count - 1].uiKey : CBattlePVELoader.GetChapterFirstID(chapter);
        CBattlePVELoader loader = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(stage);
        levelID = loader == null ? 0 : loader.GetNormalID();
        JumpToStage(stage);
    }

    private static void JumpToStage(uint stage)
    {
        BattlePVELevelMediator level = SingletonObject<BattlePVELevelMediator>.GetInst();
        level.JumpPveID = stage;
        level.JumpBattleMap(eTweenCameraType.FromTask);
    }

    /// <summary>
    /// A quest done but not handed in is handed in at home before another stage is fought.
    /// </summary>
    public bool CheckAllowBattle(uint pveIndex)
    {
        CQuestLoader quest = CurrentQuest();
        if (quest == null || SingletonObject<CPlayer>.GetInst().CurQuestState != 1 || quest.targetNpcID == 0)
        {
            return true;
        }
        return quest.type == (int)eTaskType.LevelCompleted && quest.unlockTaskID.Count > 0 && quest.unlockTaskID[0] == pveIndex;
    }

    /// <summary>
    /// The player has reached the NPC: its quest dialog when the quest is handed in there, what
    /// the NPC offers otherwise.
    /// </summary>
    public void CheckTaskIsActive(uint npcId)
    {
        CQuestLoader quest = CurrentQuest();
        CHomeNPCLoader npc = SingletonObject<CStaticDownload<CHomeNPCLoader>>.GetInst().GetStaticInfo(npcId);
        string npcName = npc == null ? string.Empty : npc.name;
        if (quest != null && quest.targetNpcID == npcId)
        {
            // A quest done, or one that is only talked about, is handed in with the next tap; any
            // other quest is not, and the tap closes its dialog.
            isAllowSend = SingletonObject<CPlayer>.GetInst().CurQuestState == 1 || quest.type == (int)eTaskType.DialogueTask;
            TaskMediator task = SingletonObject<TaskMediator>.GetInst();
            task.Open();
            task.InitPanel((int)npcId, quest.desc, npcName, eDialogType.Normal, !isAllowSend);
            return;
        }
        switch (npcId)
        {
            case NPC_SMITHY:
                SingletonObject<SmithyMainMediator>.GetInst().Open();
                break;
            case NPC_TAVERN:
                if (SingletonObject<OpenManager>.GetInst().CheckOpen((uint)eOpenType.WineryOpen))
                {
                    SingletonObject<ChoukaMediator>.GetInst().Open();
                }
                break;
            case NPC_TOWER:
                if (SingletonObject<OpenManager>.GetInst().CheckOpen((uint)eOpenType.BabelOpen))
                {
                    SingletonObject<ClimbTowerMediator>.GetInst().Open();
                }
                break;
            case NPC_ARENA:
                if (SingletonObject<OpenManager>.GetInst().CheckOpen((uint)eOpenType.ArenaOpen))
                {
                    SingletonObject<HomeScene>.GetInst().Release();
                    SingletonObject<CArenaUILoading>.GetInst().EnterScene(ARENA_SCENE_ID, true);
                }
                break;
            default:
                if (npc != null)
                {
                    TaskMediator task = SingletonObject<TaskMediator>.GetInst();
                    task.Open();
                    task.InitPanel((int)npcId, npc.desc, npcName, eDialogType.Normal, true);
                }
                break;
        }
    }

    /// <summary>
    /// Hands the quest in at its NPC.
    /// </summary>
    public void CheckForSubmit()
    {
        CQuestLoader quest = CurrentQuest();
        if (quest == null)
        {
            return;
        }
        UInt32Type msg = new UInt32Type();
        msg.uiInt32Value = quest.GetKey();
        NetworkClient.GetNetworkClient().SendMessage((ushort)ProCG.CLIENT_REQUEST_GAME_DELIVERY_QUEST, (ushort)ProCG.GAME_ACK_CLIENT_DELIVERY_QUEST_RESULT, msg);
    }

    private void DeliveryQuestResult(BinaryReader br)
    {
        G2CAckDeliveryQuestResult msg = new G2CAckDeliveryQuestResult();
        msg.Read(br);
        if (msg.uiResult != (ushort)EnumDeliveryQuest.EnumDeliveryQuest_Success
            && msg.uiResult != (ushort)EnumDeliveryQuest.EnumDeliveryQuest_NotifySuccess)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(Common.GetErrorString(msg.uiResult), Color.red);
            return;
        }
        // The next quest comes with the player's data.
        SingletonObject<TaskMediator>.GetInst().Close();
    }

    /// <summary>
    /// The quest's battle is won: the quest is now to be handed in.
    /// </summary>
    private void NotifyFinishQuest(BinaryReader br)
    {
        G2CNotifyFinishQuest msg = new G2CNotifyFinishQuest();
        msg.Read(br);
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        if (player.CurQuestID != msg.uiQuestID)
        {
            return;
        }
        stPlayerInfo info = player.GetPlayerInfo();
        info.uiQuestIsFinshed = 1;
        player.SetInfoBack(info);
        SingletonObject<HomeMainMediator>.GetInst().UpdateTask(msg.uiQuestID);
    }
}
