using UnityEngine;
using XLua;

/// <summary>
/// Sends the player in the home town walking to an NPC; on arrival CPlayer hands the NPC to
/// NpcTaskManager.CheckTaskIsActive, which opens what the NPC offers.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class NpcUIManager : SingletonObject<NpcUIManager>
{
    public void SetDestPosition(uint npcId)
    {
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() != eGameState.Home)
        {
            return;
        }
        CHomeNPCLoader npc = SingletonObject<CStaticDownload<CHomeNPCLoader>>.GetInst().GetStaticInfo(npcId);
        if (npc == null)
        {
            MyLog.LogError("Error: no home npc " + npcId);
            return;
        }
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        Vector3 position = npc.position;
        player.m_npcID = npcId;
        player.m_npcPosition = position;
        player.isClickNpc = true;
        player.SetDestPosition(position);
    }
}
