using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The NPCs of the home town, one for each row of the home NPC table, with their name tags.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CHomeNpc
{
    private Dictionary<uint, CHomeBaseNpc> m_npcDict = new Dictionary<uint, CHomeBaseNpc>();
    private Dictionary<uint, CHomeNPCLoader> m_npcLoaderDict = new Dictionary<uint, CHomeNPCLoader>();
    private Dictionary<uint, NpcNameComponent> m_npcNameDict = new Dictionary<uint, NpcNameComponent>();

    /// <summary>
    /// The NPCs by NPC id.
    /// </summary>
    public Dictionary<uint, CHomeBaseNpc> dNpcDict
    {
        get { return m_npcDict; }
    }

    public Dictionary<uint, CHomeNPCLoader> NpcLoaderDic
    {
        get { return m_npcLoaderDict; }
    }

    /// <summary>
    /// The name tags by NPC id (filled by the NPC name screen).
    /// </summary>
    public Dictionary<uint, NpcNameComponent> NpcNameDic
    {
        get { return m_npcNameDict; }
    }

    public void CreateHomeNpc()
    {
        ReleaseHomeNpc(eObjectDestroyType.Memory);
        foreach (KeyValuePair<uint, CHomeNPCLoader> kvp in SingletonObject<CStaticDownload<CHomeNPCLoader>>.GetInst().GetDict())
        {
            CHomeNPCLoader loader = kvp.Value;
            HomeNpcAvatar npc = new HomeNpcAvatar(loader);
            float size = loader.size > 0f ? loader.size : 1f;
            npc.InitAvatar(loader.ID, loader.position, Vector3.one * size, loader.direction);
            m_npcDict[loader.ID] = npc;
            m_npcLoaderDict[loader.ID] = loader;
        }
    }

    /// <summary>
    /// Builds the name tags again, when the NPC name screen is up.
    /// </summary>
    public void UpdateHomeNpcNameComponent()
    {
        NpcMediator mediator = SingletonObject<NpcMediator>.GetInst();
        if (!mediator.IsOpen || mediator.panel == null)
        {
            return;
        }
        mediator.ReleaseNpcName();
        m_npcNameDict.Clear();
        foreach (KeyValuePair<uint, CHomeBaseNpc> kvp in m_npcDict)
        {
            if (kvp.Value.homeNpcLoader != null)
            {
                mediator.InitHomeNpcName(kvp.Value);
            }
        }
    }

    public void Update()
    {
        foreach (KeyValuePair<uint, CHomeBaseNpc> kvp in m_npcDict)
        {
            if (kvp.Value.npcAnimator != null)
            {
                kvp.Value.npcAnimator.Update();
            }
        }
    }

    public void Show(bool bShow)
    {
        foreach (KeyValuePair<uint, CHomeBaseNpc> kvp in m_npcDict)
        {
            kvp.Value.Show(bShow);
        }
    }

    public void ReleaseHomeNpc(eObjectDestroyType type)
    {
        foreach (KeyValuePair<uint, CHomeBaseNpc> kvp in m_npcDict)
        {
            kvp.Value.Release();
        }
        m_npcDict.Clear();
        m_npcLoaderDict.Clear();
        m_npcNameDict.Clear();
    }
}
