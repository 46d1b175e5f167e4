/*
 * Runs the home scene, keeping other players' avatars, keyed by account ID, in step with position
 * lists from the server. A sync timer triggers position requests from Update, and its period
 * depends on the mobile network type, which is checked again every 60 seconds. Replies reach
 * SyncOtherPlayerPos once RegisteMessages has attached it, and it creates, moves or removes
 * avatars. Update drives avatars, the local player, timers and NPCs only while m_bShowSceneAll is
 * true, which ShowScene toggles along with animators and the scene object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Protocol;
using Network;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class HomeScene : CBaseScene
{
    /// <summary>
    /// Account ID to avatar; entries are released before removal in RemovePlayer and Release.
    /// </summary>
    public Dictionary<ulong, CBaseHomeAvatar> m_avatarDict = new Dictionary<ulong, CBaseHomeAvatar>();
    /// <summary>
    /// Scratch list reused by each sync to collect avatars missing from the reply.
    /// </summary>
    private List<ulong> m_deleteList = new List<ulong>();
    /// <summary>
    /// Its period is set in MobileNetCall; on expiry Update sends a position request.
    /// </summary>
    private Timer m_syncPlayerTimer = new Timer();
    private Timer m_netTimer = new Timer();
    private bool m_bShowSceneAll = false;

    public void RegisteMessages(NetworkClient pClient)
    {
        // Routes home position replies to SyncOtherPlayerPos.
        pClient.AddOnMessageHandler((ushort)Protocol.MessageID.MSG_POS_HOMEPOS, SyncOtherPlayerPos);
    }

    /// <summary>
    /// Turns updating back on and empties the avatar dictionary.
    /// </summary>
    protected override void Reuse()
    {
        base.Reuse();
        m_bShowSceneAll = true;
        m_avatarDict.Clear();
    }

    protected override void LoadSceneCompleted(GameObject o, params object[] args)
    {
        base.LoadSceneCompleted(o, args);

        // The platform reports the network type through MobileNetCall.
        SingletonBehaviour<ExternalInterface>.GetInst().GetMobileNet(MobileNetCall);

        // Update uses this timer to ask for the network type again every 60 seconds.
        m_netTimer.SetTimer(60);
        GameObject camera = SingletonObject<CCamera>.GetInst().GetCameraObj();
        Camera cam = camera.GetComponent<Camera>();

        // Both the name plates and the chat bubbles use the scene camera.
        SingletonObject<HomeAvatarNameMediator>.GetInst().SetCamera(cam);
        SingletonObject<ChatBubbleMediator>.GetInst().SetCamera(cam);
    }

    /// <summary>
    /// "-1" stops syncing and shows a popup, "1" syncs every second, and any other value syncs
    /// every 5 seconds.
    /// </summary>
    public void MobileNetCall(string arg)
    {
        if (arg == "-1")
        {
            m_syncPlayerTimer.Release();
            //没网
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100062), PopFrameType.singleOkButton, null);
        }
        else if (arg == "1")
        {
            //流量
            m_syncPlayerTimer.SetTimer(1);
        }
        else
        {
            //WiFi
            m_syncPlayerTimer.SetTimer(5);
        }
    }

    /// <summary>
    /// Sets up the singleton local player at the given pose and sends that position.
    /// </summary>
    public void CreatePlayerMode(Vector3 position, Quaternion rotation)
    {
        CPlayer player = SingletonObject<CPlayer>.GetInst();

        //player
        player.Init(position, rotation);
        player.AsynPosition(position);
    }

    /// <summary>
    /// Returns the "born" trigger's position plus a random offset up to 8 units away in the xz
    /// plane, snapped to the nav mesh. It returns Vector3.zero if the trigger is missing.
    /// </summary>
    public Vector3 GetBornPosition()
    {
        var goHome = FindTrigger("born");

        if (null == goHome)
        {
            return Vector3.zero;
        }

        Vector3 vBornPos = goHome.transform.position;
        float fRange = UnityEngine.Random.Range(0, 8f);
        float fAngle = UnityEngine.Random.Range(0, 360f);

        float fOffCircleX = fRange * Mathf.Sin(fAngle);
        float fOffCircleZ = fRange * Mathf.Cos(fAngle);

        Vector3 vOffPos = new Vector3(fOffCircleX, 0, fOffCircleZ);

        vBornPos += vOffPos;

        vBornPos = Common.NavSamplePosition(vBornPos);

        return vBornPos;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate account ID, so callers check the dictionary first, as
    /// SyncOtherPlayerPos does.
    /// </summary>
    public void CreateOtherPlayer(uint uiPlayerJob, uint uiPetID, ulong llAccountID, string szPlayerName, uint uiWeaponID, uint uiClothesID, uint uiSoulID, Vector3 position)
    {
        COtherPlayer otherPlayer = new COtherPlayer();

        otherPlayer.SetOtherPlayerInfo(uiPlayerJob, uiPetID, llAccountID, szPlayerName, uiWeaponID, uiClothesID, uiSoulID);

        otherPlayer.Init(position, Quaternion.identity);

        m_avatarDict.Add(llAccountID, otherPlayer);
    }

    public void RemovePlayer(ulong llAccountID)
    {
        //先释放，后删除，负责会内存泄露

        if (m_avatarDict.ContainsKey(llAccountID))
        {
            m_avatarDict[llAccountID].Release(eObjectDestroyType.Memory);
            m_avatarDict.Remove(llAccountID);
        }
    }

    /// <summary>
    /// Hides or shows each avatar's object, name panel and pet together.
    /// </summary>
    public void HideOtherAvatar(bool bHide)
    {
        if (null != m_avatarDict)
        {
            foreach (var iter in m_avatarDict)
            {
                iter.Value.gameObject.SetActive(!bHide);
                iter.Value.setNamePanelActive(!bHide);
                iter.Value.setPetActive(!bHide);
            }
        }
    }

    public void RequestSyncOtherPlayer()
    {
        Protocol.NullStruct req = new Protocol.NullStruct();
        // Sends an empty request; the reply is handled by SyncOtherPlayerPos.
        NetworkClient.GetNetworkClient().SendMessage((UInt16)Protocol.MessageID.MSG_POS_GETHOMEPOS, req);
    }

    public void SyncOtherPlayerPos(BinaryReader br)
    {
        // Replies that arrive after leaving the home state are dropped.
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() != eGameState.Home)
        {
            return;
        }

        Protocol.AOIInfo avatarInfo = new Protocol.AOIInfo();

        avatarInfo.Read(br);

        Protocol.AOIBasicList avatarInfoList = avatarInfo.aoiInfoList;
        // Every known avatar starts as a removal candidate; each one found in the reply is struck
        // off, and whatever is left is removed after the loop.
        m_deleteList.Clear();

        foreach (var iter in m_avatarDict)
        {
            m_deleteList.Add(iter.Key);
        }

        foreach (AOIBasic playerInfo in avatarInfoList)
        {
            ulong llAccountID = playerInfo.sAOIAvatarinfo.uiAccountID;
            string szPlayerName = playerInfo.sAOIAvatarinfo.szPlayerName;
            byte byPlayerJob = playerInfo.sAOIAvatarinfo.uiJob;
            byte byPetID = playerInfo.sAOIAvatarinfo.uiPetID;
            byte bySoulID = playerInfo.sAOIAvatarinfo.uiSoulID;

            // Zero equipment IDs are only logged; the player is still processed.
            if (playerInfo.sAOIAvatarinfo.uiWeaponID == 0)
            {
                Debug.LogError("SyncOtherPlayerPos error,avatarInfo.sAOIAvatarinfo.uiWeaponID == 0,accountID:" + playerInfo.sAOIAvatarinfo.uiAccountID);
            }
            if (playerInfo.sAOIAvatarinfo.uiClothesID == 0)
            {
                Debug.LogError("SyncOtherPlayerPos error,avatarInfo.sAOIAvatarinfo.uiClothesID == 0,accountID:" + playerInfo.sAOIAvatarinfo.uiAccountID);
            }

            //weaponid : 31 - job - weaponid

            uint uiPlayerCfgID = 11000000u + byPlayerJob; //11 - job

            // Config ID from job and equipment index: for job 2 and weapon 3, 31100000 + 20000 +
            // 300 + 1 = 31120301.
            uint uiWeaponID = (uint)(31100000 + byPlayerJob * 10000 + playerInfo.sAOIAvatarinfo.uiWeaponID * 100 + 1);
            uint uiClothesID = (uint)(31200000 + byPlayerJob * 10000 + playerInfo.sAOIAvatarinfo.uiClothesID * 100 + 1);

            // Pet and soul config IDs are fixed bases plus the byte IDs.
            uint uiPetCfgID = 11200000u + byPetID;
            uint uiSoulCfgID = 11100000u + bySoulID;
            ushort uiLevel = playerInfo.sAOIAvatarinfo.uiLevel;

            float fPosX = playerInfo.sCurPos.fPositionX;
            float fPosY = playerInfo.sCurPos.fPositionY;
            float fPosZ = playerInfo.sCurPos.fPositionZ;

            // The server position is snapped to the nav mesh before use.
            Vector3 vNewPos = Common.NavSamplePosition(new Vector3(fPosX, fPosY, fPosZ));

            if (m_avatarDict.ContainsKey(llAccountID))
            {
                m_deleteList.Remove(llAccountID);

                CBaseHomeAvatar avatar = m_avatarDict[llAccountID];
                // The level is not updated while the task panel is open.
                if (!SingletonObject<TaskMediator>.GetInst().IsOpen)
                {
                    avatar.SetLevel(uiLevel);
                }
                // Known avatars move toward the new position rather than jumping there.
                avatar.SetDestPosition(vNewPos);
            }
            else
            {
                CreateOtherPlayer(uiPlayerCfgID, uiPetCfgID, llAccountID, szPlayerName, uiWeaponID, uiClothesID, uiSoulCfgID, vNewPos);
            }
        }

        // Removal waits until after the loops, since RemovePlayer changes the dictionary, which
        // cannot change during its own foreach.
        int nDeleteCount = m_deleteList.Count;

        for (int i = 0; i < nDeleteCount; ++i)
        {
            RemovePlayer(m_deleteList[i]);
        }

        m_deleteList.Clear();
    }

    public override void Update()
    {
        base.Update();

        if (m_bShowSceneAll)
        {
            if (m_avatarDict.Count > 0)
            {
                foreach (var iter in m_avatarDict)
                {
                    iter.Value.Update();
                }
            }
            SingletonObject<CPlayer>.GetInst().Update();

            // Each expiry sends one position request.
            if (m_syncPlayerTimer.IsExpired(true))
            {
                RequestSyncOtherPlayer();
            }
            if (m_netTimer.IsExpired(true))
            {
                SingletonBehaviour<ExternalInterface>.GetInst().GetMobileNet(MobileNetCall);
            }

            SingletonObject<CHomeNpc>.GetInst().Update();
        }
    }

    /// <summary>
    /// Releases the base scene, then every avatar, the local player and the home NPCs.
    /// </summary>
    public override void Release()
    {
        base.Release();

        foreach (var iter in m_avatarDict)
        {
            iter.Value.Release(eObjectDestroyType.Memory);
        }
        m_avatarDict.Clear();

        SingletonObject<CPlayer>.GetInst().Release(eObjectDestroyType.Memory);
        SingletonObject<CHomeNpc>.GetInst().ReleaseHomeNpc(eObjectDestroyType.Memory);
    }

    /// <summary>
    /// Linear search matching each NPC loader's key, unlike HomeNpc, which looks up by the
    /// dictionary's own key; null if none matches.
    /// </summary>
    public CHomeBaseNpc GetNpcTrans(uint uiNpcID)
    {
        foreach (var iter in SingletonObject<CHomeNpc>.GetInst().dNpcDict)
        {
            CHomeNPCLoader loader = iter.Value.homeNpcLoader;
            if (loader != null && loader.GetKey() == uiNpcID)
            {
                return iter.Value;
            }
        }
        return null;
    }

    public CHomeBaseNpc HomeNpc(uint uiIndex)
    {
        CHomeBaseNpc homeNpc = null;

        SingletonObject<CHomeNpc>.GetInst().dNpcDict.TryGetValue(uiIndex, out homeNpc);

        return homeNpc;
    }

    /// <summary>
    /// Also gates Update through m_bShowSceneAll, pausing syncing while hidden.
    /// </summary>
    public void ShowScene(bool bShow)
    {
        m_bShowSceneAll = bShow;

        foreach (var iter in m_avatarDict)
        {
            iter.Value.EnableAnimator(bShow);
        }
        //player
        SingletonObject<CPlayer>.GetInst().EnableAnimator(bShow);

        SingletonObject<CHomeNpc>.GetInst().Show(bShow);

        if (m_pSceneObj != null)
        {
            if ((m_pSceneObj.GetObj() != null) && (m_pSceneObj.GetObj() != null))
            {
                m_pSceneObj.GetObj().SetActive(bShow);
            }
        }
    }
}
