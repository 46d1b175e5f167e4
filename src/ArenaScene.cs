/*
 * Arena battle scene. Once its scene has loaded, it points touch input at the main camera and
 * enters the trigger world named by its configuration. It keeps every NPC it creates in a map
 * under increasing IDs so that Release can free them together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;
//竞技场主场景
[LuaCallCSharp, XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class ArenaScene : CBaseScene
{
    uint m_nIndex = 0;
    Dictionary<uint, CBaseNpc> m_npcDict = new Dictionary<uint, CBaseNpc>();
    public ArenaScene()
    {
    }

    /// <summary>
    /// Increments before returning, so IDs start at 1 and never repeat within one scene instance.
    /// </summary>
    uint GetEmptyIndex()
    {
        m_nIndex++;
        return m_nIndex;
    }

    public override void Init(uint uiSceneID)
    {
        base.Init(uiSceneID);
    }

    protected override void Reuse()
    {
        base.Reuse();
    }

    protected override void LoadSceneCompleted(GameObject o, params object[] args)
    {
        base.LoadSceneCompleted(o, args);

        Camera pCamera = SingletonObject<CCamera>.GetInst().GetCamera();
        EasyTouch.SetCamera(pCamera);
        SingletonObject<TriggerManager>.GetInst().EnterWorld(m_pSceneInfo.GetConfigName());
    }

    public override void Update()
    {
        base.Update();
    }

    public override void Release()
    {
        base.Release();

        // Each tracked NPC is released with the Memory destroy type before the map is emptied.
        foreach (var item in m_npcDict)
        {
            item.Value.Release(eObjectDestroyType.Memory);
        }
        m_npcDict.Clear();
    }

    public void CreateAvatar()
    {
        // Without a "born" trigger in the scene, no avatar is registered and no ID is used up.
        GameObject obj = FindTrigger("born");
        if(null == obj)
        {
            return;
        }
        uint uiID = GetEmptyIndex();

        stHomeAvatarInfo pInfo = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo();

        // The shared Avatar singleton is filled from the home avatar info and stored in the map,
        // so Release later releases that singleton instance.
        Avatar pAvatar = SingletonObject<Avatar>.GetInst();
        pAvatar.NpcLevel = pInfo.uiPlayerLevel;
        pAvatar.WeaponID = pInfo.uiWeaponID;
        pAvatar.ClothesID = pInfo.uiClothesID;
        pAvatar.Trusteeship = false;

        m_npcDict.Add(uiID, pAvatar);
        
    }
    public void CreateEnemy()
    {
    }

}
