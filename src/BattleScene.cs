/*
 * Runs one battle on the client: it spawns the player, the enemy, companions, monsters and special
 * NPCs, ticks them in Update, tracks win and lose conditions, and drives the end-of-battle camera
 * and result sequence. New NPCs go into a pending list and removed ones into a delete queue, and
 * Update applies both before it ticks anything; game-story NPCs and mechanisms live in their own
 * dictionaries, which are filled directly. Win and lose progress arrives as strings through
 * UpdateWinProcess and UpdateLoseProcess, which call GameOver when a limit is reached. GameOver
 * then starts a chain of camera effects and delayed callbacks that ends in BootyShow, where the
 * result screens for each battle type open and drops or exit requests are sent. SimArenaFignt
 * reuses the same code to play an arena fight to its end inside one coroutine with fixed time
 * steps.
 */
using UnityEngine;
using System;
using System.Collections;
using Protocol;
using System.Collections.Generic;
using XLua;

/// <summary>
/// The XLua attributes expose the class to Lua and mark it for hotfix patching.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class BattleScene : CBaseScene
{
    enum eUpdateState
    {
        PreCreate = 0,
        Update,
    }
    /// <summary>
    /// Shared random generator; SimArenaFignt reseeds it from the client time before a simulated
    /// fight, and again afterwards with the same seed.
    /// </summary>
    public static System.Random BattleRand = new System.Random();
    /// <summary>
    /// Set at the end of every ForUpdate call, so the Arena/Plunder setup inside ForUpdate runs
    /// only on the first call after Reuse or Release clears the flag.
    /// </summary>
    bool m_bStartUpdate = false;

    BattleSceneLogic m_sceneLogic;
    public BattleSceneLogic SceneLogic
    {
        get { return m_sceneLogic; }
        set { m_sceneLogic = value; }
    }

    /// <summary>
    /// Empty object that Init creates once outside simulation and that DontDestroyOnLoad keeps
    /// across scene loads; ForUpdate places it at the midpoint between the two arena fighters.
    /// </summary>
    GameObject m_tempCameraAncher;
    public GameObject TempCameraAncher
    {
        get { return m_tempCameraAncher; }
    }

    eBattleType m_battleType;
    public eBattleType BattleType
    {
        get { return m_battleType; }
        set { m_battleType = value; }
    }

    /// <summary>
    /// Carries the avatar's state from one climbing-tower level to the next: GameOver fills it when
    /// a ClimbTower battle is won, CreateAvatar applies it when startClimb is set, and a lost
    /// ClimbTower battle resets it.
    /// </summary>
    public stClimbData ClimbData = default(stClimbData);

    Timer m_arenaBuffTimer = new Timer();

    /// <summary>
    /// Live NPCs keyed by the index from GetEmptyIndex. Within this class, entries are added only
    /// by Update and SimArenaFignt, both taking them from m_npcAddList.
    /// </summary>
    Dictionary<uint, CBaseNpc> m_npcDict = new Dictionary<uint, CBaseNpc>();
    /// <summary>
    /// NPCs whose group is GameStory; CreateMonster puts them here directly. GetNpc and GetNpcTrans
    /// search them, and they are paused and updated, but GetNearestNpc, GetMonsterNum and the buff
    /// and target helpers only scan m_npcDict.
    /// </summary>
    Dictionary<uint, CBaseNpc> m_gameStoryNpc = new Dictionary<uint, CBaseNpc>();
    /// <summary>
    /// Monsters whose sort is Mechanism, added directly by CreateMonster. They are updated in every
    /// Update and released in Release, but Pause, PauseAllNpc and RemoveNpc do not touch them.
    /// </summary>
    Dictionary<uint, CBaseNpc> m_mechanismDirect = new Dictionary<uint, CBaseNpc>();
    /// <summary>
    /// Pending NPCs. The creation methods append here, and Update moves them into m_npcDict on its
    /// next run, because adding to a Dictionary while a foreach enumerates it throws.
    /// </summary>
    List<CBaseNpc> m_npcAddList = new List<CBaseNpc>();
    /// <summary>
    /// Indices queued by RemoveNpc; Update releases those NPCs, schedules their removal from the
    /// dictionaries, and then clears the list.
    /// </summary>
    List<uint> m_npcDeleteList = new List<uint>();

    /// <summary>
    /// Lock key passed to CCamera for the boss-kill camera sequence in GameOver and its callbacks,
    /// so locking, pausing other effects and applying effects all use the same owner.
    /// </summary>
    object m_lockKillBoss = new object();
    Timer m_pWinTimer = new Timer();
    Vector3 centerpos = Vector3.zero;

    /// <summary>
    /// Once GameOver(true, ...) sets it, UpdateWinProcess and UpdateLoseProcess ignore further
    /// progress and Update stops calling ForUpdate; Reuse and ClimbingTowerLevel clear it.
    /// </summary>
    bool m_bGameOver = false;
    bool m_bSuccess = false;

    /// <summary>
    /// One counter serves all three dictionaries, so the same index is not handed out twice until
    /// Reuse resets it.
    /// </summary>
    uint m_nIndex = 0;

    /// <summary>
    /// Pre-increments, so the first index after Reuse is 1. Several creation methods take an index
    /// before one of their early returns, so gaps in the numbering are normal.
    /// </summary>
    public uint GetEmptyIndex()
    {
        return ++m_nIndex;
    }

    BattlePVEType m_byStar = BattlePVEType.Normal_Battle;

    public BattlePVEType GetStar()
    {
        return m_byStar;
    }

    /// <summary>
    /// While true, Init creates no camera anchor, Update runs ForUpdate whatever the loading state,
    /// ForUpdate locks no HP, and BootyShow shows nothing.
    /// </summary>
    public bool IsSimulation { get; set; }

    /// <summary>
    /// Derives m_byStar from the scene id, creates the camera anchor once and sets the arena buff
    /// timer to 5. BattleType and IsSimulation must be set before this call, because both are read
    /// here.
    /// </summary>
    public override void Init(uint uiSceneID)
    {
        base.Init(uiSceneID);

        // For PVE, the thousands digit of the scene id picks the star type: for scene id 10023005,
        // 10023005 % 10000 = 3005 and 3005 / 1000 = 3.
        if (BattleType == eBattleType.PVE)
            m_byStar = (BattlePVEType)(uiSceneID % 10000 / 1000);
        else
            m_byStar = BattlePVEType.Normal_Battle;

        if (null == m_tempCameraAncher && !IsSimulation)
        {
            m_tempCameraAncher = new GameObject();
            GameObject.DontDestroyOnLoad(m_tempCameraAncher);
        }

        m_arenaBuffTimer.SetTimer(5);
    }

    /// <summary>
    /// Clears per-battle state when the scene object is reused: the index counter, the main and
    /// story dictionaries, the delete queue, and the game-over and start flags.
    /// </summary>
    protected override void Reuse()
    {
        base.Reuse();

        m_nIndex = 0;
        m_npcDict.Clear();

        m_npcDeleteList.Clear();

        m_bGameOver = false;

        m_gameStoryNpc.Clear();

        m_bStartUpdate = false;
    }

    /// <summary>
    /// Pauses or resumes every NPC in m_npcDict and m_gameStoryNpc, the particle manager and all
    /// triggers.
    /// </summary>
    public void Pause(bool bPause, bool ignoreavatar = false)
    {
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            CBaseNpc npc = kvp.Value;
            // When bPause and ignoreavatar are both true, Avatar instances are explicitly resumed
            // while every other NPC is paused.
            if (npc is Avatar && bPause && ignoreavatar)
            {
                npc.Pause(false);
            }
            else
            {
                npc.Pause(bPause);
            }
        }

        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_gameStoryNpc)
        {
            CBaseNpc npc = kvp.Value;
            if (npc is Avatar && bPause && ignoreavatar)
            {
                npc.Pause(false);
            }
            else
            {
                npc.Pause(bPause);
            }
        }

        // Particles follow the same rule, so effects keep playing when avatars are left running.
        if (bPause && ignoreavatar)
        {
            SingletonObject<CParticleManager>.GetInst().Pause(false);
    } 
        else
        {
            SingletonObject<CParticleManager>.GetInst().Pause(bPause);
        }

        // Triggers always follow bPause, even when avatars are left running.
        SingletonObject<TriggerManager>.GetInst().PauseAlltrigger(bPause);
    }

    /// <summary>
    /// Queues an NPC for Update to move into m_npcDict. A second call with the same object before
    /// that Update is ignored; the creation methods below append to the list without this check.
    /// </summary>
    public void AddNpc(CBaseNpc npc)
    {
        if (m_npcAddList.Contains(npc))
        {
            return;
        }

        m_npcAddList.Add(npc);
    }

    /// <summary>
    /// After the scene asset loads, hands the camera's Camera component to the HP bar, floating
    /// text, chat bubble and touch systems, then enters the trigger world for the scene's config
    /// name.
    /// </summary>
    protected override void LoadSceneCompleted(GameObject o, params object[] args)
    {
        base.LoadSceneCompleted(o, args);
        GameObject cameraObj = SingletonObject<CCamera>.GetInst().GetCameraObj();
        Camera camara = cameraObj.GetComponent<Camera>();
        SingletonObject<HpFrameMediator>.GetInst().SetCamera(camara);
        SingletonObject<FlywordMediator>.GetInst().SetCamera(camara);
        SingletonObject<ChatBubbleMediator>.GetInst().SetCamera(camara);
        EasyTouch.SetCamera(camara);
        SingletonObject<TriggerManager>.GetInst().EnterWorld(m_pSceneInfo.GetConfigName());
    }

    /// <summary>
    /// Builds the enemy avatar at the born1 trigger from arena data or MoorManager enemy data,
    /// queues it and returns it. Returns null only when born1 is absent.
    /// </summary>
    public EnemyAvatar CreateEnemyAvatar()
    {
        GameObject gm = FindTrigger("born1");
        if (null == gm)
        {
            return null;
        }

        Vector3 csPosition = gm.transform.position;
        Quaternion csRotation = gm.transform.rotation;

        uint index = GetEmptyIndex();
        EnemyAvatar avatar = SingletonObject<EnemyAvatar>.GetInst();
        // Arena and Plunder use the opponent's info and character card stored in ArenaManager, and
        // the enemy starts paused.
        if (BattleType == eBattleType.Arena || BattleType == eBattleType.Plunder)
        {
            stArenaAvatarInfo sAvatarInfo = SingletonObject<ArenaManager>.GetInst().arenaAvatarInfo;
            stCharacterCard sPlayerAttr = SingletonObject<ArenaManager>.GetInst().arenaCharacterCard;
            sPlayerAttr = sPlayerAttr.Decode();
            avatar.NpcLevel = sAvatarInfo.uiPlayerLevel;
            avatar.WeaponID = sAvatarInfo.uiWeaponID;
            avatar.ClothesID =  sAvatarInfo.uiClothesID;
            avatar.InitPlayer(this, index, sAvatarInfo.uiJob, sPlayerAttr, eNpcSort.EnermyAvatar, csPosition, csRotation, eNpcGroup.Evil, 11, SingletonObject<ArenaManager>.GetInst().partner);
            avatar.PauseNpc(true);
        }
        else if (BattleType == eBattleType.Wasteland)
        {
            // Wasteland builds the card from the enemy's attribute vector through
            // CPlayer.GetAttrVec, then overwrites both speeds with fixed values after decoding.
            MoorManager.stEnemyData stEnemy = SingletonObject<MoorManager>.GetInst().stEnemyDataInfo;
            stCharacterCard sPlayerAttr = new stCharacterCard();
            SingletonObject<CPlayer>.GetInst().GetAttrVec(ref sPlayerAttr, stEnemy.attrVec);
            sPlayerAttr = sPlayerAttr.Decode();
            sPlayerAttr.fMoveSpeed = 5.5f;
            sPlayerAttr.fWalkSpeed = 2.5f;

            avatar.NpcLevel = (ushort)stEnemy.uiLevel;
            avatar.WeaponID = stEnemy.uiWeaponId;
            avatar.ClothesID = stEnemy.uiClothesId;

            avatar.InitPlayer(this, index, stEnemy.uiJobId, sPlayerAttr, eNpcSort.EnermyAvatar, csPosition, csRotation, eNpcGroup.Evil, 11, stEnemy.uiParnterIno);

        }

        // The singleton is appended for any battle type; only Arena, Plunder and Wasteland
        // configure it here.
        m_npcAddList.Add(avatar);

        return avatar;
    }

    /// <summary>
    /// Spawns the player's avatar at the born trigger with the player's own level, gear, attributes
    /// and partner, then queues and returns it. Returns null when no spawn trigger is found.
    /// </summary>
    public Avatar CreateAvatar()
    {
        GameObject gm = FindTrigger("born");
        if (null == gm)
        {
            // Falls back to a trigger whose name ends in a space, so scenes whose trigger carries
            // that space still spawn the avatar.
            gm = FindTrigger("born ");
            if (null == gm)
                return null;
        }

        Vector3 csPosition = gm.transform.position;
        Quaternion csRotation = gm.transform.rotation;

        uint index = GetEmptyIndex();

        stHomeAvatarInfo sAvatarInfo = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo();
        stCharacterCard sPlayerAttr = SingletonObject<CPlayer>.GetInst().GetPlayerAttr();
         
        Avatar avatar = SingletonObject<Avatar>.GetInst();
        uint point = 0;

        PartnerSortItem partner = null;

        // A current chapter of zero leaves the partner id at 0, and that 0 is still passed to
        // GetPartnerInfo.
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiCurChapter != 0)
        {
            point = SingletonObject<PartnerManager>.GetInst().GetPartnerID(BattleType);
        }

        partner = SingletonObject<PartnerManager>.GetInst().GetPartnerInfo(point);

        avatar.NpcLevel = sAvatarInfo.uiPlayerLevel;
        avatar.WeaponID = sAvatarInfo.uiWeaponID;
        avatar.ClothesID = sAvatarInfo.uiClothesID;
        avatar.InitPlayer(this, index, sAvatarInfo.uiPlayerJob, sPlayerAttr, eNpcSort.Avatar, csPosition, csRotation, eNpcGroup.Justice, 11, partner);
        avatar.Trusteeship = false;

        // Like the enemy avatar, the player starts paused in Arena and Plunder.
        if (BattleType == eBattleType.Arena || BattleType == eBattleType.Plunder)
            avatar.PauseNpc(true);

        m_npcAddList.Add(avatar);

        // Restores the state that GameOver saved when the previous tower level was won. InitPlayer
        // has already run, so these values overwrite the fresh ones.
        if (BattleType == eBattleType.ClimbTower&&ClimbData.startClimb )
        {
            avatar.SetMp(ClimbData.mp);
            avatar.UseRide = ClimbData.mountUsed;
            avatar.Trusteeship = ClimbData.trusteeship;
            avatar.AvatarDead = ClimbData.isavatarDead;
            avatar.AvatarLifePercent = ClimbData.avatarLifePercent;
            // HP is rebuilt from the saved fraction: a max HP of 2000 and an avatarLifePercent of
            // 0.35 give SetHp(700).
            avatar.SetHp((int)(avatar.GetMaxHp() * ClimbData.avatarLifePercent));
            foreach (KeyValuePair<uint, float> kvp in ClimbData.skillCDs)
            {
                avatar.SetSkillCD(kvp.Key, kvp.Value);
            }
        }

        return avatar;
    }

    public void CreateEnemyPet()
    {
        GameObject gm = FindTrigger("born1");
        if (null == gm)
        {
            return;
        }

        Vector3 csPosition = gm.transform.position;

        uint index = GetEmptyIndex();

        Pet pet = new Pet();

        uint point = 0;

        // Arena and Plunder read the pet id from ArenaManager; every other battle type reads it
        // from MoorManager's enemy data.
        if (BattleType == eBattleType.Arena || BattleType == eBattleType.Plunder)
        {
            point = SingletonObject<ArenaManager>.GetInst().petID;
        }
        else
        {
            MoorManager.stEnemyData stEnemy = SingletonObject<MoorManager>.GetInst().stEnemyDataInfo;
            point = (uint)stEnemy.uiPetID;
        }
        point = 0;
        if (point == 0)
        {
            return;
        }

        pet.InitPet(this, index, point, 1, csPosition, ePetOccasion.Battle, SingletonObject<PetManager>.GetInst().CurPetSkinId);

        if (pet.IsValid)
        {
            m_npcAddList.Add(pet);
            EnemyAvatar avatar = SingletonObject<EnemyAvatar>.GetInst();
            if (avatar != null)
                avatar.BindPet(pet);
        }
    }

    /// <summary>
    /// Creates the player's soul at the born trigger when SoulManager has a current soul id, then
    /// queues it and binds it to the avatar. A soul that fails its validity check is dropped.
    /// </summary>
    public void CreateSoul()
    {
        GameObject gm = FindTrigger("born");
        if (null == gm)
        {
            return;
        }
        uint index = GetEmptyIndex();
        Soul soul = new Soul();

        Vector3 csPosition = gm.transform.position;

        uint soulID = SingletonObject<SoulManager>.GetInst().CurSoulID;
        if (soulID == 0)
        {
            return;
        }
        soul.InitSoul(this, index, soulID, 1, csPosition, eSoulOccasion.Battle, SingletonObject<SoulManager>.GetInst().CurSoulSkinID);
        if (soul.IsValid)
        {
            m_npcAddList.Add(soul);
            Avatar avatar = SingletonObject<Avatar>.GetInst();
            if (avatar != null)
                avatar.BindSoul(soul);
        }
    }

    /// <summary>
    /// Same flow as CreateSoul for the player's current pet: a zero CurPetID means no pet, and only
    /// a valid pet is queued and bound to the avatar.
    /// </summary>
    public void CreatePet()
    {
        GameObject gm = FindTrigger("born");
        if (null == gm)
        {
            return;
        }

        Vector3 csPosition = gm.transform.position;
        uint index = GetEmptyIndex();
        Pet pet = new Pet();

        uint id = SingletonObject<PetManager>.GetInst().CurPetID;
        if (id == 0)
        {
            return;
        }

        pet.InitPet(this, index, id, 1, csPosition, ePetOccasion.Battle, SingletonObject<PetManager>.GetInst().CurPetSkinId);
        if (pet.IsValid)
        {
            m_npcAddList.Add(pet);
            Avatar avatar = SingletonObject<Avatar>.GetInst();
            if (avatar != null)
                avatar.BindPet(pet);
        }
    }

    /// <summary>
    /// Spawns the helping friend's pet. Both the pet id and the model id in HelpFriendData must be
    /// non-zero, and the pet is bound to the AIFriend singleton.
    /// </summary>
    public void CreateFriendPet()
    {
        GameObject gm = FindTrigger("born");
        if (null == gm)
        {
            return;
        }
        uint index = GetEmptyIndex();
        Pet pet = new Pet();

        Vector3 csPosition = gm.transform.position;

        uint id = SingletonObject<UnionManager>.GetInst().HelpFriendData.uiOutPetID;
        uint petIDForClothes = SingletonObject<UnionManager>.GetInst().HelpFriendData.uiPetModelID;

        if (id == 0 || petIDForClothes == 0)
        {
            return;
        }
        pet.InitPet(this, index, id, 1, csPosition, ePetOccasion.Battle, petIDForClothes);

        if (pet.IsValid)
        {
            m_npcAddList.Add(pet);
            AIFriend avatar = SingletonObject<AIFriend>.GetInst();
            if (avatar != null)
                avatar.BindPet(pet);
        }
    }

    /// <summary>
    /// Same as CreateFriendPet for the friend's soul, using the mount ids from HelpFriendData.
    /// </summary>
    public void CreateFriendSoul()
    {
        GameObject gm = FindTrigger("born");
        if (null == gm)
        {
            return;
        }
        uint index = GetEmptyIndex();
        Soul soul = new Soul();

        Vector3 csPosition = gm.transform.position;
        uint soulID = SingletonObject<UnionManager>.GetInst().HelpFriendData.uiOutMountID;
        uint soulIDForClothes = SingletonObject<UnionManager>.GetInst().HelpFriendData.uiMountModelID;

        if (soulID == 0 || soulIDForClothes == 0)
        {
            return;
        }
        soul.InitSoul(this, index, soulID, 1, csPosition, eSoulOccasion.Battle, soulIDForClothes, 1);
        if (soul.IsValid)
        {
            m_npcAddList.Add(soul);
            AIFriend avatar = SingletonObject<AIFriend>.GetInst();
            if (avatar != null)
                avatar.BindSoul(soul);
        }
    }

    /// <summary>
    /// Spawns the union helper as an AIFriend near the born trigger, taking job, level, gear and
    /// attributes from HelpFriendData. Nothing is created when HelpPartnerId is 0.
    /// </summary>
    public void CreateHelpFriend()
    {
        GameObject gm = FindTrigger("born");

        if (null == gm)
        {
            return;
        }
        uint index = GetEmptyIndex();

        if (SingletonObject<UnionManager>.GetInst().HelpPartnerId  == (ulong)0)
        {
            return;
        }
        stHelpFriendInfo friendInfo = SingletonObject<UnionManager>.GetInst().HelpFriendData;

        // Places the helper on a unit circle around the spawn point: an angle of PI/2 gives the
        // offset (0, 0, 1).
        float angle = UnityEngine.Random.Range(0.0f, 2* Mathf.PI);
        Vector3 offset = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));

        Vector3 csPosition = gm.transform.position+offset;
        uint occup = friendInfo.uiJob;

        stCharacterCard sPlayerAttr = new stCharacterCard();
        SingletonObject<CPlayer>.GetInst().GetAttrVec(ref sPlayerAttr, SingletonObject<UnionManager>.GetInst().HelpFriendData.attrValueVec);
        sPlayerAttr = sPlayerAttr.Decode();
        sPlayerAttr.fMoveSpeed = 5.5f;
        AIFriend avatar = SingletonObject<AIFriend>.GetInst();
        avatar.NpcLevel = friendInfo.uiLv;
        avatar.WeaponID = friendInfo.uiWeaponID;
        avatar.ClothesID = friendInfo.uiEquipID;
        avatar.Trusteeship = true;
        avatar.InitPlayer(this, index, occup, sPlayerAttr, eNpcSort.AIFriend, csPosition, gm.transform.rotation, eNpcGroup.Justice, 23);

        m_npcAddList.Add(avatar);
    }

    /// <summary>
    /// Only the presence check uses FriendManager's fight friend; the job, level, gear and
    /// attributes all come from UnionManager's HelpFriendData.
    /// </summary>
    public void CreateAIFriend()
    {
        GameObject gm = FindTrigger("born");

        if (null == gm)
        {
            return;
        }
        uint index = GetEmptyIndex();
        stFriendInfo friendInfo = SingletonObject<FriendManager>.GetInst().GetFightFriend();
        stHelpFriendInfo friendInfo1 = SingletonObject<UnionManager>.GetInst().HelpFriendData;

        float angle = UnityEngine.Random.Range(0.0f, 2 * Mathf.PI);
        Vector3 offset = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));

        if (friendInfo.uiPlayerID != 0)
        {
            Vector3 csPosition = gm.transform.position + offset;
            uint occup = friendInfo1.uiJob;

            stCharacterCard sPlayerAttr = new stCharacterCard();
            SingletonObject<CPlayer>.GetInst().GetAttrVec(ref sPlayerAttr, SingletonObject<UnionManager>.GetInst().HelpFriendData.attrValueVec);
            sPlayerAttr = sPlayerAttr.Decode();
            sPlayerAttr.fMoveSpeed = 5.5f;
            AIFriend avatar = SingletonObject<AIFriend>.GetInst();
            avatar.NpcLevel = friendInfo1.uiLv;
            avatar.WeaponID = friendInfo1.uiWeaponID;
            avatar.ClothesID = friendInfo1.uiEquipID;
            avatar.Trusteeship = true;
            avatar.InitPlayer(this, index, occup, sPlayerAttr, eNpcSort.AIFriend, csPosition, gm.transform.rotation, eNpcGroup.Justice, 23);

            m_npcAddList.Add(avatar);
        }
    }

    /// <summary>
    /// Spawns the player's fighting partner as an AIPartner next to the born trigger. Its stats
    /// come from the partner table data and the partner's level. Nothing is created when fightId or
    /// yb_ID is 0.
    /// </summary>
    public void CreateAIYongbing()
    {
        GameObject gm = FindTrigger("born");

        if (null == gm)
        {
            return;
        }

        float angle = UnityEngine.Random.Range(0.0f, 2 * Mathf.PI);
        // The +2 on x moves the unit circle two units along world X from the spawn point: an angle
        // of 0 gives the offset (3, 0, 0), and an angle of PI gives (1, 0, 0).
        Vector3 offset = new Vector3(Mathf.Cos(angle) + 2.0f, 0, Mathf.Sin(angle));

        Vector3 csPosition = gm.transform.position + offset;
        Quaternion csRotation = gm.transform.rotation;

        uint index = GetEmptyIndex();

        if (SingletonObject<PartnerManager>.GetInst().fightId == 0)
        {
            return;
        }
        stPartnerinfo info = SingletonObject<PartnerManager>.GetInst().GetPartnerInfoma(SingletonObject<PartnerManager>.GetInst().fightId);
        PartnerSortItem partnerItem = SingletonObject<PartnerManager>.GetInst().GetPartnerInfo(SingletonObject<PartnerManager>.GetInst().fightId);
        if (info.yb_ID == 0)
        {
            return;
        }
        // The job id is 11000000 plus the last decimal digit of yb_ID: a yb_ID of 1234 gives
        // 11000004.
        uint occup = 11000000 + info.yb_ID % 10;

        stCharacterCard card = new stCharacterCard();
        // Each stat comes from ShuxingCal with that stat's two table values and the partner's
        // level, and the result is truncated to int.
        card.nMaxHp = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_life[0], info.yb_life[1], partnerItem.info.uiPartnerLv);
        card.nAttack = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_Pattack[0], info.yb_Pattack[1], partnerItem.info.uiPartnerLv);
        card.fMagicAttack = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_Mattack[0], info.yb_Mattack[1], partnerItem.info.uiPartnerLv);
        card.nDefence = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_Pdefence[0], info.yb_Pdefence[1], partnerItem.info.uiPartnerLv);
        card.fMagicDefence = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_Mdefence[0], info.yb_Mdefence[1], partnerItem.info.uiPartnerLv);
        card.nHitRate = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_hitValue[0], info.yb_hitValue[1], partnerItem.info.uiPartnerLv);
        card.nDodge = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_dodgeValue[0], info.yb_dodgeValue[1], partnerItem.info.uiPartnerLv);
        card.nBingo = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_critValue[0], info.yb_critValue[1], partnerItem.info.uiPartnerLv);
        card.fTenaticy = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_toughnessValue[0],
            info.yb_toughnessValue[1], partnerItem.info.uiPartnerLv);
        // Crit damage is stored scaled by 10000, so a table value of 15000 becomes 1.5.
        card.fBingoDamage = info.yb_critDamegaper / 10000f;
        card.fMoveSpeed = 5.5f;
        AIPartner avatar = SingletonObject<AIPartner>.GetInst();
        avatar.m_pPartnerLoader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(info.yb_ID);
        avatar.NpcLevel = partnerItem.info.uiPartnerLv;
        avatar.WeaponID = info.yb_weaponID;
        avatar.ClothesID = 1;
        avatar.Trusteeship = true;
        avatar.InitPlayer(this, index, occup, card, eNpcSort.AIPartner, csPosition, csRotation, eNpcGroup.Justice, 23, null, "AIFriend");

        if (BattleType == eBattleType.Arena || BattleType == eBattleType.Plunder)
            avatar.PauseNpc(true);
        m_npcAddList.Add(avatar);
    }

    /// <summary>
    /// Spawns the arena opponent's partner at born1 in the Evil group, using the partner id from
    /// ArenaManager. Magic attack, magic defence, tenacity and crit damage keep their default
    /// values here.
    /// </summary>
    public void CreateEnemyYongbing()
    {
        GameObject gm = FindTrigger("born1");
        if (null == gm)
        {
            return;
        }

        float angle = UnityEngine.Random.Range(0.0f, 2 * Mathf.PI);
        Vector3 offset = new Vector3(Mathf.Cos(angle) + 2.0f, 0, Mathf.Sin(angle));

        Vector3 csPosition = gm.transform.position + offset;
        Quaternion csRotation = gm.transform.rotation;

        uint index = GetEmptyIndex();

        uint partner_id = SingletonObject<ArenaManager>.GetInst().partner.uiPartnerId;
        if (partner_id == 0)
        {
            return;
        }
        stPartnerinfo info = SingletonObject<PartnerManager>.GetInst().GetPartnerInfoma(partner_id);
        if (info.yb_ID == 0)
        {
            return;
        }
        uint occup = 11000000 + info.yb_ID % 10;

        stCharacterCard card = new stCharacterCard();

        // Every stat uses level 10, and the same value becomes NpcLevel below.
        card.nMaxHp = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_life[0], info.yb_life[1], 10);
        card.nAttack = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_Pattack[0], info.yb_Pattack[1], 10);
        card.nDefence = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_Pdefence[0], info.yb_Pdefence[1], 10);
        card.nHitRate = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_hitValue[0], info.yb_hitValue[1], 10);
        card.nDodge = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_dodgeValue[0], info.yb_dodgeValue[1], 10);
        card.nBingo = (int)SingletonObject<PartnerManager>.GetInst().ShuxingCal(info.yb_critValue[0], info.yb_critValue[1], 10);

        card.fMoveSpeed = 5.5f;

        AIEnemyPartner avatar = SingletonObject<AIEnemyPartner>.GetInst();
        avatar.m_pPartnerLoader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(info.yb_ID);
        avatar.NpcLevel = 10;
        avatar.WeaponID = info.yb_weaponID;
        avatar.ClothesID = 1;
        avatar.Trusteeship = true;
        avatar.InitPlayer(this, index, occup, card, eNpcSort.AIEnemyPartner, csPosition, csRotation, eNpcGroup.Evil, 23, null, "AIFriend");
        if (BattleType == eBattleType.Arena || BattleType == eBattleType.Plunder)
            avatar.PauseNpc(true);
        m_npcAddList.Add(avatar);
    }

    /// <summary>
    /// Creates a monster, initialises it and files it by kind; returns null when Init fails. The
    /// summoner, skill-up info, born area and tag are stored on the monster before Init runs.
    /// </summary>
    public Monster CreateMonster(uint uiNpcType, ushort wLevel, Vector3 position, Quaternion rotation, string bornArea, 
		CBaseNpc summoner = null, CSkillupInfo skillupInfo = null, string tag = "Untagged" )
    {
        uint index = GetEmptyIndex();
        Monster monster = new Monster();
        monster.Trusteeship = true;
        monster.SummonerNpc = summoner;
        monster.AllySkillupInfo = skillupInfo;
        monster.BornArea = bornArea;
        bool bInitSuccess = monster.Init(this, index, uiNpcType, wLevel, eNpcSort.None, position, rotation, tag);
        if( bInitSuccess )
        {
            // GameStory monsters go straight into m_gameStoryNpc and Mechanism monsters into
            // m_mechanismDirect; every other monster waits in m_npcAddList for Update.
            if( monster.NpcGroup == eNpcGroup.GameStory )
            {
                m_gameStoryNpc.Add(index, monster);
            }
            else
            {
                if (monster.NpcSort == eNpcSort.Mechanism)
                {
                    // A duplicate index is logged, and the monster is then not stored.
                    if(!m_mechanismDirect.ContainsKey(index))
                        m_mechanismDirect.Add(index, monster);
                    else
                        Debug.LogError("BattleScene CreateMonster type is Mechanism ,the m_mechanismDirect has same Key");

                }
                else
                {
                    m_npcAddList.Add(monster);
                    if (monster.NpcSort == eNpcSort.Monster)
                    {
                        // The new monster is already in m_npcAddList, so the count passed to the
                        // triggers includes it.
                        UpdateMonsterNum(true);
                        SingletonObject<TriggerManager>.GetInst().UpdateMonster();
                    }
                }
            }
            return monster;
        }

        // When Init fails, the index taken above stays unused.
        return  null;
    }

    /// <summary>
    /// Removes a monster whose setup failed from the pending list, the main dictionary and the
    /// story dictionary; m_mechanismDirect is not searched.
    /// </summary>
    public void RemoveCreateMonsterFailsIndex(uint index,CBaseNpc npc)
    {
        if (m_npcAddList.Contains(npc))
            m_npcAddList.Remove(npc);

        if (m_npcDict.ContainsKey(index))
            m_npcDict.Remove(index);

        if (m_gameStoryNpc.ContainsKey(index))
            m_gameStoryNpc.Remove(index);
        
    }


    /// <summary>
    /// Spawns the escort target for ProtectNpc scenes at born2, tagged Carriage so GetCarriage and
    /// GetCarriageInfoReturnHPPercent can find it. Returns null for any other win condition, or
    /// when the trigger or the monster data is missing.
    /// </summary>
    public Monster CreateCarriage()
    {
        if (m_pSceneInfo.GetWinCondition() != eBattleWinCondition.ProtectNpc)
        {
            return null;
        }

        // The win argument holds the carriage monster id before the first '~' and the award
        // argument after it, so "5001~3" gives 5001. uint.Parse throws if that part is not a
        // number.
        uint nCarriageID = uint.Parse(m_pSceneInfo.GetWinArg().Split('~')[0]);
        // The id reaches BattleInfoMediator before the trigger and loader checks, so it is set
        // even when no carriage gets created.
        SingletonObject<BattleInfoMediator>.GetInst().m_uiProtecterid = nCarriageID;

        GameObject gm = FindTrigger("born2");

        CMonsterLoader loader = SingletonObject<CStaticDownload<CMonsterLoader>>.GetInst().GetStaticInfo(nCarriageID);
        if (null == gm || loader == null)
        {
            return null;
        }
        Monster monster = CreateMonster(nCarriageID, 1, gm.transform.position, gm.transform.rotation, string.Empty, null, null, "Carriage");
        // The buff is added only when creation succeeded.
        if (monster != null)
            monster.AddBuff(9008);
        return monster;

    }

    /// <summary>
    /// Recounts the monsters with GetMonsterNum and passes the total to the trigger manager.
    /// </summary>
    public void UpdateMonsterNum(bool bAdd)
    {
        int num = GetMonsterNum();
        SingletonObject<TriggerManager>.GetInst().UpdateMonsterNum(num);
    }

    /// <summary>
    /// Counts the living Evil NPCs in m_npcDict that are not mechanisms, then adds every pending
    /// NPC whatever its group. For example, 3 living Evil monsters, 1 dead one and 2 queued NPCs
    /// give 5.
    /// </summary>
    public int GetMonsterNum()
    {
        int num = 0;
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            if (kvp.Value.NpcGroup == eNpcGroup.Evil && !kvp.Value.IsDead() 
                && kvp.Value.NpcSort != eNpcSort.Mechanism)
                num++;
        }

        num += m_npcAddList.Count;
        return num;
    }

    /// <summary>
    /// Time left until the next time trigger: the smallest m_nArg among uncompleted time triggers,
    /// minus the trigger manager's current time. Uncompleted triggers at 30 and 60 with a
    /// ByCurrTime of 12 give 18.
    /// </summary>
    public int GetNextWaveTime()
    {
        int wave = int.MaxValue;
        foreach (CTriggerCondition one in SingletonObject<TriggerManager>.GetInst().TimetriggerList)
        {
            if (!one.m_bCompleted && one.m_nArg <= wave)
            {
                wave = one.m_nArg;
            }
        }

        // With no uncompleted time trigger, the result is 0.
        if (wave == int.MaxValue)
        {
            return 0;
        }

        return wave - SingletonObject<TriggerManager>.GetInst().ByCurrTime;
    }

    /// <summary>
    /// Only queues the index. The NPC stays in its dictionary and keeps updating until Update
    /// processes the queue.
    /// </summary>
    public void RemoveNpc(uint nIndex)
    {
        m_npcDeleteList.Add(nIndex);
    }

    /// <summary>
    /// Looks in m_npcDict first, then in m_gameStoryNpc; mechanisms are reached through
    /// GetMechanism instead. Returns null when neither dictionary has the index.
    /// </summary>
    public CBaseNpc GetNpc(uint uiIndex)
    {
        CBaseNpc npc = null;
        m_npcDict.TryGetValue(uiIndex, out npc);
        if (npc == null)
        {
            m_gameStoryNpc.TryGetValue(uiIndex, out npc);
        }

        return npc;
    }

    /// <summary>
    /// Linear search for the first NPC whose loader key equals the config id, checking m_npcDict
    /// before m_gameStoryNpc. Unlike GetNpc, it matches the table id, not the runtime index.
    /// </summary>
    public CBaseNpc GetNpcTrans(uint uiNpcID)
    {
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            CNpcBaseLoader loader = kvp.Value.GetNpcLoader();
            if (loader != null && loader.GetKey() == uiNpcID)
            {
                return kvp.Value;
            }
        }

        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_gameStoryNpc)
        {
            CNpcBaseLoader loader = kvp.Value.GetNpcLoader();
            if (loader != null && loader.GetKey() == uiNpcID)
            {
                return kvp.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the live dictionary itself, not a copy, so callers see every later change.
    /// </summary>
    public Dictionary<uint, CBaseNpc> GetNpcDict()
    {
        return m_npcDict;
    }


    /// <summary>
    /// Adds the buff to every Monster-sort NPC in m_npcDict whose BornArea equals bornArea; story
    /// NPCs and mechanisms are not included.
    /// </summary>
    public void AddBuffByBornArea(string bornArea, uint uiBuffID)
    {
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            if (kvp.Value.NpcSort == eNpcSort.Monster)
            {
                Monster monster = kvp.Value as Monster;
                if (monster.BornArea.Equals(bornArea))
                {
                    monster.AddBuff(uiBuffID);
                }
            }
        }
    }

    /// <summary>
    /// Counterpart of AddBuffByBornArea that removes the buff from the same set of monsters.
    /// </summary>
    public void DelBuffbyBornArea(string bornArea, uint uiBuffID)
    {
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            if (kvp.Value.NpcSort == eNpcSort.Monster)
            {
                Monster monster = kvp.Value as Monster;
                if (monster.BornArea.Equals(bornArea))
                {
                    monster.DelBuff(uiBuffID);
                }
            }
        }
    }

    /// <summary>
    /// Returns the NPC in m_npcDict closest to srcNpc within radius that passes the group,
    /// visibility, invincibility, sort, tag, death and facing filters, or null. Distance is
    /// measured in the XZ plane.
    /// </summary>
    public CBaseNpc GetNearestNpc(CBaseNpc srcNpc, eCheckNpcType checkType, float radius, float angel = 360,
        bool checkHide = false, bool checkInvincible = false, string tag = null)
    {
        if (srcNpc == null || srcNpc.GetTransform() == null)
        {
            return null;
        }
        CBaseNpc nearestTarget = null;
        // A negative radius is treated as positive, and a candidate must be strictly closer than
        // this value.
        float shortestDistance = Mathf.Abs(radius);
        Vector3 npcPosition;


        Vector3 srcPosition = srcNpc.GetPosition();
        Vector3 forwad = srcNpc.GetTransform().forward;
        eNpcGroup srcGroup = srcNpc.NpcGroup;
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            CBaseNpc curNpc = kvp.Value;

            if (curNpc.NpcSort == eNpcSort.Pet || curNpc.NpcSort == eNpcSort.Soul)
            {
                continue;
            }

            eNpcGroup curGroup = curNpc.NpcGroup;
            //check star group
            if (checkType == eCheckNpcType.Friend)
            {

                // For a summoned monster looking for friends, the summoner is returned at once,
                // with no distance or death check, as soon as the loop reaches any NPC that is not
                // a pet or a soul.
                if (srcNpc is Monster)
                {
                    CBaseNpc SummonerNpc = (srcNpc as Monster).SummonerNpc;
                    if (SummonerNpc != null)
                    {
                        nearestTarget = SummonerNpc;
                        return nearestTarget;
                    }
                }
                if (curGroup != srcGroup)
                {
                    continue;
                }
            }
            else if (checkType == eCheckNpcType.Emeny)
            {
                // Emeny skips the source's own group and neutrals. Any other check type, such as
                // Ally, applies no group filter at all.
                if (curGroup == srcGroup || curGroup == eNpcGroup.Neutral)
                {
                    continue;
                }
            }
            else if (checkType == eCheckNpcType.Neutrality)
            {
                if (curGroup != eNpcGroup.Neutral)
                {
                    continue;
                }
            }

            if (curNpc == srcNpc)
            {
                continue;
            }

            // Hidden and invincible NPCs count only when the matching flag asks for them.
            if( curNpc.IsHide() && !checkHide)
            {
                continue;
            }

            if (curNpc.IsInvincibility() && !checkInvincible )
            {
                continue;
            }

			if( curNpc.NpcSort == eNpcSort.Pet || curNpc.NpcSort == eNpcSort.SkillNpc || curNpc.NpcSort == eNpcSort.Ally )
			{
				continue;
			}

            // The tag filter applies only when a tag is given and the candidate has a transform.
            if (curNpc.GetTransform() != null && !string.IsNullOrEmpty(tag) && !curNpc.GetTransform().gameObject.CompareTag(tag))
            {
                continue;
            }

            if( curNpc.IsDead())
            {
                continue;
            }

            npcPosition = curNpc.GetPosition();

            // angel is half the width of the cone, because Vector3.Angle returns 0 to 180 degrees:
            // angel 60 accepts targets up to 60 degrees on either side of forward. A value of 360
            // skips the test.
            if (angel != 360)
            {
                float compareAngel = Vector3.Angle(npcPosition - srcPosition, forwad);
                if (compareAngel > angel)
                {
                    continue;
                }
            }

            // On a tie the earlier NPC stays, because only a strictly shorter distance replaces
            // the current choice.
            float distance = Common.Get2DVecter3Length(srcPosition, curNpc.GetPosition());
            if (distance < shortestDistance)
            {
                nearestTarget = curNpc;
                shortestDistance = distance;
            }
        }
        return nearestTarget;
    }

    /// <summary>
    /// Clears the target and the follow transform of every NPC in m_npcDict that was aiming at
    /// pDeadNpc.
    /// </summary>
    public void LoseTarget(CBaseNpc pDeadNpc)
    {
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            if( kvp.Value.CurrTarget == pDeadNpc)
            {
                kvp.Value.CurrTarget = null;
                kvp.Value.SetFollowTransform(null);
            }
        }
    }

    /// <summary>
    /// Moves every NPC in m_npcDict that targets pOldTarget onto pNewBie and makes it follow
    /// pNewBie's transform; pNewBie must not be null, because its transform is read.
    /// </summary>
    public void ReplaceTarget(CBaseNpc pOldTarget, CBaseNpc pNewBie)
    {
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            if( kvp.Value.CurrTarget == pOldTarget)
            {
                kvp.Value.CurrTarget = pNewBie;
                kvp.Value.SetFollowTransform(pNewBie.GetTransform());
            }
        }
    }

    /// <summary>
    /// Changes only the followed transform of those NPCs; their CurrTarget stays pOldTarget.
    /// </summary>
    public void ReplaceTargetTrans(CBaseNpc pOldTarget, Transform trans)
    {
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            if (kvp.Value.CurrTarget == pOldTarget)
            {
                kvp.Value.CurrTarget = pOldTarget;
                kvp.Value.SetFollowTransform(trans);
            }
        }
    }

    /// <summary>
    /// 设置所有人物暂停，动画停止状态
    /// </summary>
    /// <param name="bPause"></param>
    public void PauseAllNpc(bool bPause)
    {
        // Covers the main and story dictionaries only; unlike Pause, it leaves mechanisms,
        // particles and triggers as they are.
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            kvp.Value.PauseNpc(bPause);
        }

        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_gameStoryNpc)
        {
            kvp.Value.PauseNpc(bPause);
        }
    }

    /// <summary>
    /// Searches for a free spot around srcPosition by walking a grid of candidate offsets. A
    /// candidate is rejected if a layer-15 collider lies between the source and it, if a living NPC
    /// of the same air or ground class overlaps it, or if any of twelve rays cast around it hits
    /// layer 15. Ground units are then snapped to the floor. collider must not be null.
    /// </summary>
    public Vector3 SummonPosition(Vector3 srcPosition, float radius, bool bIngoreNpc, CBaseNpc exceptNpc, CharacterController collider, bool bFlyNpc = false, float checkSizeLen = 1)
    {
        int offsetx = 0;
        int offsety = 0;
        int index = 0;
        Vector3 position = Vector3.zero;
        // Offset from the collider's pivot to its centre, in the XZ plane; it is added to each
        // candidate before the ring of rays is cast.
        Vector3 srcCorrectionOffset = collider.transform.forward * collider.center.z + collider.transform.right * collider.center.x;

        while (true)
        {
            // After 100 rejected candidates, the source position is used without checks, though
            // ground units still get the floor snap below.
            if (index >= 100)
            {
                position = srcPosition;
                break;
            }
            position = Common.GetJiugongPosition(offsetx, offsety, srcPosition, checkSizeLen);

            //检查点到目标点之间是否检查墙
            Ray ray = new Ray(srcPosition + Vector3.up, position - srcPosition);
            RaycastHit hit;
			// The mask 1 << 15 limits the ray to layer 15, the layer ClimbingTowerLevel puts the
			// Boundaries objects on. The ray starts one unit up and is as long as the XZ distance
			// to the candidate.
			if (Physics.Raycast(ray, out hit, Common.Get2DVecter3Length(position, srcPosition), 1 << 15))
            {
                Common.GetNextOffset(ref offsetx, ref offsety, ref index);
                continue;
            }

            //检查是否和怪物位置冲突
            if (!bIngoreNpc)
            {
                bool bPosNpc = false;

                foreach (CBaseNpc baseNpc in m_npcDict.Values)
                {
                    if (exceptNpc != null && exceptNpc == baseNpc)
                    {
                        continue;
                    }

                    if (baseNpc.IsDead())
                    {
                        continue;
                    }

                    // Flying summons avoid only air units, and ground summons only non-air units.
                    // Two units overlap when their XZ distance is below the other NPC's
                    // CharacterRadius plus radius.
                    if (bFlyNpc)
                    {
                        if (baseNpc.UnitsType == eNpcUnitsType.Air &&
                            Common.Get2DVecter3Length(baseNpc.GetPosition(), position) < (baseNpc.CharacterRadius + radius))
                        {
                            bPosNpc = true;
                            break;
                        }
                    }
                    else
                    {
                        if (baseNpc.UnitsType != eNpcUnitsType.Air &&
                            Common.Get2DVecter3Length(baseNpc.GetPosition(), position) < (baseNpc.CharacterRadius + radius))
                        {
                            bPosNpc = true;
                            break;
                        }
                    }
                }

                if (bPosNpc)
                {
                    Common.GetNextOffset(ref offsetx, ref offsety, ref index);
                    continue;
                }
            }

            //墙面检测
            bool bSkillCheck = false;
            float checkAngle = 30f;  //检测的角度，30度检测一个点
            float rayCount = 360 / checkAngle;

            // Twelve rays are cast, one every 30 degrees, each reaching radius / cos(30°): a
            // radius of 1 gives about 1.155.
            float offsetRadius = radius / Mathf.Cos(checkAngle * Mathf.Deg2Rad);
            // The ring is cast five units above the corrected candidate.
            Vector3 center = position + srcCorrectionOffset + Vector3.up * 5;
            Vector3 startPoint = center + Vector3.forward * offsetRadius;

            for (int i = 0; i < rayCount; i++)
            {
                // Angles run from 30 to 360 degrees, converted to radians, rotating the forward
                // start point around the centre.
                double angle = (i + 1) * checkAngle * Mathf.Deg2Rad;
                Vector3 point = Common.PointRotate(center, startPoint, angle);
                Ray remoteCtrlRay = new Ray(center, point - center);
                RaycastHit hitInfo;
				if (Physics.Raycast(remoteCtrlRay, out hitInfo, Common.Get2DVecter3Length(center, point), 1 << 15))
                {
                    bSkillCheck = true;
                    break;
                }
            }

            if (bSkillCheck)
            {
                Common.GetNextOffset(ref offsetx, ref offsety, ref index);
                continue;
            }

            // The candidate has passed all three checks and is kept.
            break;
        }

        //没有飞行单位，设置和地面同高
        if (!bFlyNpc)
        {
            // Casts 100 units down from 20 units above the candidate against layer 10. Without a
            // hit, the height stays unchanged.
            Ray raygroud = new Ray(position + Vector3.up * 20, Vector3.down);
            RaycastHit grouppoint;
            Physics.Raycast(raygroud, out grouppoint, 100, 1 << 10);
            if (grouppoint.transform != null)
            {
                // A ground object with any rotation lifts the point 2 units above the hit; a level
                // one lifts it only 0.5 units.
                if (grouppoint.transform.rotation.eulerAngles != Vector3.zero)
                {
                    position = new Vector3(position.x, grouppoint.point.y, position.z) + Vector3.up * 2.0f;
                }
                else
                {
                    position = new Vector3(position.x, grouppoint.point.y, position.z) + Vector3.up * 0.5f;
                }
            }
        }

        return position;
    }

    /// <summary>
    /// Cached length of the carriage route, computed on the first call of
    /// GetCarriageInfoReturnHPPercent and reset to 0 by Release.
    /// </summary>
    protected float m_carriageTotalLength = 0;

    /// <summary>
    /// Finds the Carriage-tagged NPC nearest the avatar and returns its HP fraction; current
    /// receives the remaining route length and total the full route length. When the avatar or the
    /// carriage is missing, it returns 0 with current 0 and total 1.
    /// </summary>
    public float GetCarriageInfoReturnHPPercent(out float current, out float total)
    {
        Avatar avatar = SingletonObject<Avatar>.GetInst();

        CBaseNpc npc = null;
        if (avatar != null)
        {
            // Ally applies no group filter in GetNearestNpc, so the tag, the radius of 999 and
            // checkInvincible true select the carriage even while it is invincible.
            npc = this.GetNearestNpc(avatar, eCheckNpcType.Ally, 999, 360, false, true, "Carriage");
        }

        if (avatar == null || avatar.GetTransform() == null || npc == null || npc.GetTransform() == null)
        {
            current = 0;
            total = 1;
            return 0;
        }

        
        GameObject lastTimePosition = null;
        GameObject nextTimePosition = null;
        

        // The route runs from born2 through area_01 up to area_19, summing the XZ distances
        // between consecutive triggers that exist and skipping missing ones. If born2 exists but
        // no area trigger does, the total stays 0 and is recomputed on every call.
        if (m_carriageTotalLength == 0)
        {
            GameObject carriagebornnpc = FindTrigger("born2");
            if (carriagebornnpc != null)
            {
                for (int i = 1; i < 20; i++)
                {
                    // The format {0:D2} pads to two digits, so i = 3 looks up area_03.
                    nextTimePosition = FindTrigger("area_" + string.Format("{0:D2}", i));
                    if (nextTimePosition != null)
                    {
                        if (lastTimePosition == null)
                        {
                            m_carriageTotalLength += Common.Get2DVecter3Length(carriagebornnpc.transform.position, nextTimePosition.transform.position);
                        }
                        else
                        {
                         
                            m_carriageTotalLength += Common.Get2DVecter3Length(lastTimePosition.transform.position, nextTimePosition.transform.position);
                        }
                        
                        lastTimePosition = nextTimePosition;
                    }

                }
             
            }
            else
            {
                // Without born2, the total is fixed at 1.
                m_carriageTotalLength = 1;
            }

            
        }
        

        float crrentLength = 0;
        nextTimePosition = null;
        lastTimePosition = null;
        if (npc != null)
        {
            // The remaining length runs from the carriage's position through the waypoints from
            // its WaypointIndex up to area_19. With born2 at (0,0,0), area_01 at (10,0,0) and
            // area_02 at (10,0,5), the total is 15; a carriage at (4,0,0) heading for waypoint 1
            // gets current 6 + 5 = 11. A WaypointIndex of 0, or of 20 and above, leaves current at
            // 0.
            for (int i = npc.AI.WaypointIndex; i < 20 && i > 0; i++)
            {
                nextTimePosition = FindTrigger("area_" + string.Format("{0:D2}", i));
                if (nextTimePosition != null)
                {
                    if (lastTimePosition == null)
                    {
                        crrentLength += Common.Get2DVecter3Length(npc.GetPosition(), nextTimePosition.transform.position);
                    }
                    else
                    {
                        crrentLength += Common.Get2DVecter3Length(lastTimePosition.transform.position, nextTimePosition.transform.position);
                    }
                    lastTimePosition = nextTimePosition;
                }
            }
        }

        current = crrentLength;

       
        total = m_carriageTotalLength;
        

        // Max with 0.1 keeps the division defined when max HP is 0.
        return npc.GetHp() / Mathf.Max(0.1f, npc.GetMaxHp());
    }

    /// <summary>
    /// Pushes the initial win progress with "0", then evaluates every lose condition against zero
    /// progress through the private overload, which does not refresh the lose display. A TimeLimit
    /// or BehitLimit configured as 0 ends the battle right here.
    /// </summary>
    public void InitProcess()
    {
        UpdateWinProcess(m_pSceneInfo.GetWinCondition(), "0");

        string result = string.Empty;
        List<byte> loseConditions = m_pSceneInfo.GetLoseConditions();
        List<string> loseArgs = m_pSceneInfo.GetLoseArgs();
        int size = loseConditions.Count;
        for (int i = 0; i < size; ++i )
        {
            eBattleLoseCondition condition = (eBattleLoseCondition)loseConditions[i];
            UpdateLoseProcess(condition, loseArgs[i], "0", ref result);
        }
    }

    /// <summary>
    /// Turns a progress value for one win condition into a display string and may end the battle.
    /// Calls for any condition other than the scene's own are ignored, and so is every call after
    /// game over.
    /// </summary>
    public void UpdateWinProcess(eBattleWinCondition winCondition, string arg)
    {
        if (m_bGameOver)
        {
            return;
        }

        string result = string.Empty;
        if (m_pSceneInfo.GetWinCondition() == winCondition)
        {
            switch (winCondition)
            {
                case eBattleWinCondition.MagicTower:
                    {
                        string awardArg = m_pSceneInfo.GetWinArg();
                        // MagicTower shows arg, the award argument and the current monster count,
                        // joined by '$'.
                        result = arg + "$" + awardArg + "$" + GetMonsterNum();
                    }
                    break;

                case eBattleWinCondition.Wave:
                    {
                        string awardArg = m_pSceneInfo.GetWinArg();
                        result = arg + "$" + awardArg;
                    }
                    break;

                // Wins once the reported count reaches the configured one: with a win argument of
                // "20", arg "20" calls GameOver and shows "20$20", while arg "7" shows "7$20".
                case eBattleWinCondition.AppointMonsterNum:
                    {
                        int num1 = MyConvert_Convert.ToInt32(m_pSceneInfo.GetWinArg());
                        int num2 = MyConvert_Convert.ToInt32(arg);

                        if (num2 >= num1)
                        {
                            GameOver(true, true);
                        }
                        result = num2.ToString() + "$" + num1.ToString();
                    }
                    break;

                // The win argument is an npc id and a series count separated by '~'; arg is the
                // reported npc id and current series count separated by '$'. With a win argument
                // of "3001~2", arg "3001$1" ends the battle and shows "1$2". An arg without
                // exactly one '$' shows "0$2", and a current count of "0" shows nothing.
                case eBattleWinCondition.KillNpc:
                    {
                        string winArg = m_pSceneInfo.GetWinArg();
                        string[] winArgs = winArg.Split('~');
                        if (winArgs.Length != 2)
                        {
                            MyLog.LogError("map:" + m_pSceneInfo.GetKey() + "...appointArgs.Length != 2");
                            break;
                        }
                        string npcID = winArgs[0];
                        string seriesNum = winArgs[1];

                        string[] processArgs = arg.Split('$');
                        if (processArgs.Length != 2)
                        {
                            result = "0$" + seriesNum;
                        }
                        else
                        {
                            string curSeriesNpcID = processArgs[0];
                            string curSeriesNum = processArgs[1];

                            if (!curSeriesNpcID.Equals("0") && npcID.Equals(curSeriesNpcID))
                            {
                                GameOver(true, true);
                            }
                            if (!curSeriesNum.Equals("0"))
                            {
                                result = curSeriesNum + "$" + seriesNum;
                            }
                        }
                    }
                    break;

                // With a win argument of "60" and arg "12.5", 12 is below 60, so "47.5" remaining
                // is shown. Once the integer part of arg reaches 60, the battle is won and "0" is
                // shown.
                case eBattleWinCondition.SurvivalTimeLimit:
                    {
                        int leftTime1 = MyConvert_Convert.ToInt32(m_pSceneInfo.GetWinArg());
                        float leftTime2 = MyConvert_Convert.ToSingle(arg);

                        int leftTime3 = (int)leftTime2;
                        if (leftTime3 >= leftTime1)
                        {
                            GameOver(true, true);
                            result = "0";
                            break;
                        }
                        float leftTime4 = leftTime1 - leftTime2;
                        result = leftTime4.ToString();
                    }
                    break;

                // The win argument is a GUI text id, and that text is shown whatever arg is.
                case eBattleWinCondition.ArriveAppointArea:
                    {
                        uint id = MyConvert_Convert.ToUInt32(m_pSceneInfo.GetWinArg());
                        CGUITextLoader guiTextLoader = SingletonObject<CStaticDownload<CGUITextLoader>>.GetInst().GetStaticInfo(id);
                        if (guiTextLoader != null)
                        {
                            result = guiTextLoader.GetSimpleChinese();
                        }

                    }
                    break;

                // The award argument is the part after '~' (CreateCarriage reads the carriage id
                // before it). The display joins arg, the award, the monster count and the time to
                // the next wave with '$'.
                case eBattleWinCondition.ProtectNpc:
                    {
                        string awardArg = m_pSceneInfo.GetWinArg().Split('~')[1];
                        result = arg + "$" + awardArg + "$" + GetMonsterNum() +"$"+ GetNextWaveTime();
                    }
                    break;
                // Any arg other than "0" wins, and nothing is shown.
                case eBattleWinCondition.KillEnemyAvatar:
                    {
                        if (!arg.Equals("0"))
                        {
                            GameOver(true, true);
                        }
                    }
                    break;
            }

            // An empty result leaves the display as it was.
            if (!string.IsNullOrEmpty(result))
            {
                SingletonObject<BattleInfoMediator>.GetInst().RefreshWinProgress(winCondition, result);
            }
        }
    }

    /// <summary>
    /// Routes one lose-condition update to the private overload. AvatarDead is evaluated even when
    /// the scene does not list it, and it uses "0" in place of a configured argument. Every other
    /// condition is evaluated once for each configured entry of its type, with that entry's
    /// argument. A result is shown only when it is non-empty and the battle is still running.
    /// </summary>
    public void UpdateLoseProcess(eBattleLoseCondition loseCondition, string arg)
    {
        if (m_bGameOver)
        {
            return;
        }
        string result;

        List<byte> loseConditions = m_pSceneInfo.GetLoseConditions();
        List<string> loseArgs = m_pSceneInfo.GetLoseArgs();

        if (loseCondition == eBattleLoseCondition.AvatarDead)
        {
            result = string.Empty;
            UpdateLoseProcess(loseCondition, "0", arg, ref result);
            if (result != string.Empty && !IsGameOver())
            {
                SingletonObject<BattleInfoMediator>.GetInst().RefreshLoseProgress(loseCondition, result);
            }
        }
        else
        {
            int size = loseConditions.Count;
            for (int i = 0; i < size; ++i)
            {
                eBattleLoseCondition condition = (eBattleLoseCondition)loseConditions[i];
                if (condition == loseCondition)
                {
                    result = string.Empty;
                    UpdateLoseProcess(loseCondition, loseArgs[i], arg, ref result);
                    if (result != string.Empty && !IsGameOver())
                    {
                        SingletonObject<BattleInfoMediator>.GetInst().RefreshLoseProgress(loseCondition, result);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Evaluates one lose condition: it calls GameOver(true, false) when the limit is reached and
    /// writes the display text into result. A condition without a case leaves result unchanged.
    /// </summary>
    private void UpdateLoseProcess(eBattleLoseCondition loseCondition, string defaultArg, string arg, ref string result)
    {
        switch (loseCondition)
        {
            // defaultArg is the time limit and arg the elapsed time: a limit of "90" and an
            // elapsed time of "30.25" show "59.75". Once the integer part of the elapsed time
            // reaches 90, the battle is lost and "0" is shown.
            case eBattleLoseCondition.TimeLimit:
                {
                    int leftTime1 = MyConvert_Convert.ToInt32(defaultArg);
                    float leftTime2 = MyConvert_Convert.ToSingle(arg);
                    int leftTime3 = (int)leftTime2;
                    if (leftTime3 >= leftTime1)
                    {
                        GameOver(true, false);
                        result = "0";
                        break;
                    }
                    float leftTime4 = leftTime1 - leftTime2;
                    result = leftTime4.ToString();
                }
                break;

            // With a limit of "5", 3 hits show "3$5"; 5 or more hits lose the battle and show only
            // the count.
            case eBattleLoseCondition.BehitLimit:
                {
                    int totalBeHitNum = MyConvert_Convert.ToInt32(defaultArg);
                    int curBeHitNum = MyConvert_Convert.ToInt32(arg);
                    if (curBeHitNum >= totalBeHitNum)
                    {
                        GameOver(true, false);
                        result = curBeHitNum.ToString();
                    }
                    else
                    {
                        result = curBeHitNum.ToString() + "$" + totalBeHitNum.ToString();
                    }
                }
                break;

            case eBattleLoseCondition.AvatarDead:
                {
                    // int.Parse throws if arg is not an integer; any positive count loses the
                    // battle.
                    int num = int.Parse(arg);
                    if (num > 0)
                    {
                        result = "1";
                        this.GameOver(true, false);
                    }
                    else
                    {
                        result = "0";
                    }
                }
                break;

            // Loses when the reported npc id equals the configured one; the two are compared as
            // strings.
            case eBattleLoseCondition.NpcDead:
                {
                    string npcId = arg;
                    if (npcId.Equals(defaultArg))
                    {
                        this.GameOver(true, false);
                        result = "1";
                    }
                    else
                    {
                        result = "0";
                    }
                
                }
                break;
        }
    }

    /// <summary>
    /// Button callback for the popup that GameOver opens when the trigger manager does not end the
    /// battle; it makes the player leave all battles.
    /// </summary>
    private void CheckThirdPartyToolCallback()
    {
            CPlayer thePlayer = SingletonObject<CPlayer>.GetInst();
            thePlayer.ExitAllBattle();//通知服务器离开任务场景处理
    }

    /// <summary>
    /// Ends the battle. On success it first kills the remaining Evil monsters and refreshes
    /// progress; it then records the outcome and starts the success or failure sequence of camera
    /// effects, whose callbacks lead through PickUpBooty or BootyShow to the result screens. A
    /// second call with bOver true after the battle is over does nothing.
    /// </summary>
    public void GameOver(bool bOver, bool bSuccess)
    {
        if (m_bGameOver && bOver)
        {
            return;
        }

        if (bSuccess)
        {
            // Every living Evil monster in m_npcDict is killed through NpcDead.
            foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
            {
                if (kvp.Value.NpcSort == eNpcSort.Monster && !kvp.Value.IsDead() && kvp.Value.NpcGroup == eNpcGroup.Evil)
                {
                    kvp.Value.NpcDead();
                }
            }

            //怪物死亡生成掉落
            UpdateWinProcess(eBattleWinCondition.Wave, "-1");
            UpdateWinProcess(eBattleWinCondition.MagicTower, "-1");
            UpdateWinProcess(eBattleWinCondition.ProtectNpc, "-1");
            // These refreshes run before m_bGameOver is set, so the guard does not block them, and
            // only the one matching the scene's win condition has any effect. The KillNpc argument
            // "0$-1" carries npc id "0", so it cannot call GameOver again.
            UpdateWinProcess(eBattleWinCondition.KillNpc, "0" + "$" + "-1");
        }
        // The flags are set even when the popup below returns early, so progress updates are
        // ignored from here on.
        m_bGameOver = bOver;
        m_bSuccess = bSuccess;

        Avatar avatar = SingletonObject<Avatar>.GetInst();
        if (bOver)
        {
            if (m_bSuccess)
            {
                // Outside Arena and Plunder, the trigger manager must agree to end the battle. If
                // EndBattle returns false, a single-button popup opens whose button calls
                // CheckThirdPartyToolCallback, and none of the success handling below runs.
                if (BattleType != eBattleType.Arena && BattleType != eBattleType.Plunder
                    && !SingletonObject<TriggerManager>.GetInst().EndBattle())
                {
                    PopFrameMediator popFrame = SingletonObject<PopFrameMediator>.GetInst();
                    string strContent = CGUITextLoader.GetText(9100144);
                    popFrame.SetPopFrameText(strContent, PopFrameType.singleOkButton, CheckThirdPartyToolCallback);

                    return;
                }
                // ClimbingTowerLevel removes buff 9002 again when the next tower level reuses the
                // scene.
                avatar.AddBuff(9002);
                avatar.CurrTarget = null;
                if (avatar.IsInSoul())
                {
                    avatar.EndSoul();
                }
                // Picks the victory presentation from the scene's win condition.
                switch (m_pSceneInfo.GetWinCondition())
                {
                    case eBattleWinCondition.KillNpc:
                        {
                            string winArg = m_pSceneInfo.GetWinArg();
                            string[] winArgs = winArg.Split('~');
                            if (winArgs.Length != 2)
                            {
                                MyLog.LogError("map:" + m_pSceneInfo.GetKey() + "...appointArgs.Length != 2");
                                break;
                            }
                            // A boss win in the climbing tower skips the boss camera and goes
                            // straight to PickUpBooty.
                            if (this.BattleType == eBattleType.ClimbTower)
                            {
                                PickUpBooty();
                                break;
                            }
                            if (SingletonObject<CCamera>.GetInst().IsLock)
                            {
                                SingletonObject<CCamera>.GetInst().Unlock();
                            }

                            // Any existing camera lock is released first, so the boss sequence can
                            // take the lock with m_lockKillBoss.
                            SingletonObject<CCamera>.GetInst().Lock(m_lockKillBoss);
                            string npcID = winArgs[0];

                            SingletonObject<CCamera>.GetInst().PauseOtherCameraEffect(eCAMERATYPE.CAMERA_TYPE_SPECIAL_DESRIBE, m_lockKillBoss);
                            uint id = MyConvert_Convert.ToUInt32(npcID);
                            // The boss is found by the config id from the win argument, not by its
                            // runtime index.
                            CBaseNpc bossTrans = GetNpcTrans(id);

                            Transform bossModelParent = bossTrans.GetTransform();
                            if (bossModelParent != null)
                            {
                                GameObject modelObj = bossModelParent.gameObject;
                                SingletonObject<CCamera>.GetInst().SetCameraEffect(m_cameraID, m_lockKillBoss, null, modelObj, eCAMERAFOLLOW.DIRECT, false);
                            }

                            // When the bullet time ends it calls BackBossCameraEffect, which plays
                            // the return effect; that effect then calls
                            // BackBossCameraEffectComplete, which unlocks the camera and calls
                            // PickUpBooty.
                            SingletonObject<CCamera>.GetInst().SetCameraEffect(DEFINE.CAMERA_BOSS_NEW_BULLETTIME, m_lockKillBoss, BackBossCameraEffect);
                            SingletonObject<CCamera>.GetInst().SetCameraEffect(DEFINE.CAMERA_BOSS_NEW_DRAK, m_lockKillBoss);
                        }
                        break;

                    // These conditions close the battle info panel and go straight to PickUpBooty.
                    case eBattleWinCondition.Wave:
                    case eBattleWinCondition.AppointMonsterNum:
                    case eBattleWinCondition.SurvivalTimeLimit:
                    case eBattleWinCondition.ProtectNpc:
                    case eBattleWinCondition.MagicTower:
                        {
                            SingletonObject<BattleInfoMediator>.GetInst().Close();
                            PickUpBooty();
                            SingletonObject<CDropObjectManager>.GetInst().EscortIsSuc = 1;
                        }
                        break;

                    // Reaching the area resets the avatar's alpha, removes its HP panel and shows
                    // the results at once through BootyShow.
                    case eBattleWinCondition.ArriveAppointArea:
                        {
                            SingletonObject<Avatar>.GetInst().SetAlphaVertexColorOff(1f);
                            SingletonObject<Avatar>.GetInst().RemoveHpPanel();
                            BootyShow();
                        }
                        break;

                    // The bullet-time callback plays the return effect, and that effect calls
                    // BootyShow.
                    case eBattleWinCondition.KillEnemyAvatar:
                        {
                            SingletonObject<CCamera>.GetInst().SetCameraEffect(DEFINE.CAMERA_AVATER_DIE_BULLETTIME, null, EnemyAvatarDieCameraEffect);
                        }
                        break;
                    default:
                        {
                            BootyShow();
                        }
                        break;
                }

                // Saves the avatar's HP fraction, MP, mount use, death and trusteeship flags and
                // skill cooldowns, so CreateAvatar can restore them on the next tower level.
                if (BattleType == eBattleType.ClimbTower&&avatar != null)//爬塔处理位移过去的状态
                {
                    ClimbData.startClimb = true;
                    ClimbData.avatarLifePercent = avatar.AvatarLifePercent;
                    ClimbData.mp = avatar.GetMp();
                    ClimbData.mountUsed = avatar.UseRide;
                    ClimbData.isavatarDead = avatar.AvatarDead;
                    ClimbData.trusteeship = avatar.Trusteeship;
                    ClimbData.skillCDs = avatar.GetSkillCD();
                }
            }
            else
            {
                // On failure, the bullet time calls AvatarDieCameraEffect, which plays the return
                // effect and then BootyShow.
                SingletonObject<CCamera>.GetInst().SetCameraEffect(DEFINE.CAMERA_AVATER_DIE_BULLETTIME, null, AvatarDieCameraEffect);
                SingletonObject<CCamera>.GetInst().SetCameraEffect(DEFINE.CAMERA_AVATER_DIE_DARK, null, null);
                // A lost tower level clears the saved climb state and opens the tower result
                // screen directly.
                if (BattleType == eBattleType.ClimbTower)//爬塔战斗，战斗失败的状态
                {
                    ClimbData.ResetClimbData();

                    SingletonObject<CDropObjectManager>.GetInst().ClimbtowerIsSuc = 1;
                    SingletonObject<BattleResultMediator>.GetInst().SetTowerResult(m_bSuccess);
                    SingletonObject<ClimbTowerResultMediator>.GetInst().m_IsHuodong = false;
                    SingletonObject<ClimbTowerResultMediator>.GetInst().isBattleSuccess = false;
                    SingletonObject<ClimbTowerResultMediator>.GetInst().Open();
                }
                // A lost Activity battle reuses the tower result screen, with m_IsHuodong set.
                if(BattleType == eBattleType.Activity)
                {
                    SingletonObject<ClimbTowerResultMediator>.GetInst().m_IsHuodong = true;
                    SingletonObject<ClimbTowerResultMediator>.GetInst().isBattleSuccess = false;
                    SingletonObject<ClimbTowerResultMediator>.GetInst().Open();
                }

                if (BattleType == eBattleType.Escort)
                {
                    SingletonObject<CDropObjectManager>.GetInst().EscortIsSuc = 0;
                    Debug.Log("escort failed");
                }
            }
        }
    }

    private void EnemyAvatarDieCameraEffect(params object[] args)
    {
        SingletonObject<CCamera>.GetInst().SetCameraEffect(DEFINE.CAMERA_AVATER_DIE_BACK, null, BootyShow, args);
    }

    private void AvatarDieCameraEffect(params object[] args)
    {
        SingletonObject<CCamera>.GetInst().SetCameraEffect(DEFINE.CAMERA_AVATER_DIE_BACK, null, BootyShow, args);
    }

    /// <summary>
    /// Second step of the boss-kill camera sequence, still run under m_lockKillBoss.
    /// </summary>
    private void BackBossCameraEffect(params object[] args)
    {
        SingletonObject<CCamera>.GetInst().SetCameraEffect(DEFINE.CAMERA_BOSS_NEW_BACK, m_lockKillBoss, BackBossCameraEffectComplete);
    }

    /// <summary>
    /// Final step of the sequence: it returns the avatar to Idle, points the camera back at the
    /// avatar, releases the lock and moves on to PickUpBooty.
    /// </summary>
    private void BackBossCameraEffectComplete(params object[] args)
    {
        SingletonObject<Avatar>.GetInst().EnterState(eActionState.Idle);

        GameObject modelObj = SingletonObject<Avatar>.GetInst().GetTransform().gameObject;
        SingletonObject<CCamera>.GetInst().SetCameraEffect(m_cameraID, m_lockKillBoss, null, modelObj, eCAMERAFOLLOW.DIRECT, false);
        SingletonObject<CCamera>.GetInst().Unlock();
        PickUpBooty();
    }

    private void EnterGameOverCameraEffect(params object[] args)
    {
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.1f, DelayBulletTime);
    }

    private void DelayBulletTime(params object[] args)
    {
        SingletonObject<CCamera>.GetInst().SetCameraEffect(DEFINE.CAMERA_GAMEOVER_BULLETTIME_ID, null, DelayGameOver);
    }

    private void DelayGameOver(params object[] args)
    {
        SingletonObject<Avatar>.GetInst().EnterState(eActionState.Idle);
        SingletonObject<CCamera>.GetInst().SetCameraEffect(DEFINE.CAMERA_GAMEOVER_PULL_FAR_ID, null, PickUpBooty);
    }

    /// <summary>
    /// Plays the scene's end story before the results, unless the scene has none (id 0) or
    /// GetCurBattleInfo returns a non-zero mask for this map. Either way, ShowBattleResult follows.
    /// </summary>
    private void EnterGameOverStory(params object[] args)
    {
        uint storyID = m_pSceneInfo.fightEndText;
        uint mapID = m_pSceneInfo.GetKey();
        uint mask = SingletonObject<CPlayer>.GetInst().GetCurBattleInfo(mapID);
        if (storyID == 0 || mask > 0)
        {
            ShowBattleResult();
        }
        else
        {
            SingletonObject<CStoryManage>.GetInst().SetInitStoryEffect(storyID, ShowBattleResult);
        }
    }

    /// <summary>
    /// On success it waits one second before EnterGameOverStory; on failure it goes straight to
    /// BootyShow.
    /// </summary>
    private void PickUpBooty(params object[] args)
    {
        if (m_bSuccess)
        {
            SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1.0f, EnterGameOverStory);
        }
        else
        {
            BootyShow();
        }
    }

    /// <summary>
    /// ClimbTower, Escort, Activity and UnionTower go straight to BootyShow; every other battle
    /// type shows the floating result word through FlywordMediator.
    /// </summary>
    private void ShowBattleResult(params object[] args)
    {
        if (this.BattleType == eBattleType.ClimbTower)
        {
            BootyShow();
        }
        else if (this.BattleType == eBattleType.Escort)
        {
            BootyShow();
        }
        else if (this.BattleType == eBattleType.Activity)
        {
            BootyShow();
        }
        else if (this.BattleType == eBattleType.UnionTower)
        {
            BootyShow();
        }
        else
        {
            SingletonObject<FlywordMediator>.GetInst().ResultGame(m_bSuccess, FlyWordType.ResultWord);
        }
    }

    /// <summary>
    /// Shows the result for the battle type, then sends drops or exit requests. Does nothing before
    /// game over or during simulation. The first switch opens the result UI; ClimbTower, Arena and
    /// Plunder return from it, so the second switch never runs for them.
    /// </summary>
    public void BootyShow(params object[] args)
    {
        if (m_bGameOver && !IsSimulation)
        {
            switch (this.BattleType)
            {
                // Only a win sends the tower drops for the current layer and opens the tower
                // result; GameOver has already handled a loss.
                case eBattleType.ClimbTower://处理爬塔调用战斗
                    {
                        if (m_bSuccess)
                        {
                            uint layer = SingletonObject<ClimbTowerMediator>.GetInst().TowerLayer;
                            SingletonObject<CDropObjectManager>.GetInst().ClimbtowerIsSuc = 0;
                            SingletonObject<CDropObjectManager>.GetInst().SendDropListToServer(layer);
                            SingletonObject<ClimbTowerResultMediator>.GetInst().m_IsHuodong = false;
                            SingletonObject<ClimbTowerResultMediator>.GetInst().isBattleSuccess = m_bSuccess;
                            SingletonObject<ClimbTowerResultMediator>.GetInst().Open();
                        }
                    }
                    return;
                // The PVE result screen opens only for a non-zero chapter; chapter 0 is handled in
                // the second switch.
                case eBattleType.PVE:
                    {
                        CPlayer thePlayer = SingletonObject<CPlayer>.GetInst();
                        uint chapterId = thePlayer.GetCurChapter();
                        if (chapterId != 0)
                        {
                            SingletonObject<BattleResultMediator>.GetInst().SetBattlePveResult(m_bSuccess);
                            SingletonObject<BattleResultMediator>.GetInst().Open();

                            if (m_bSuccess)
                            {
                                // On Android builds whose platform type is one of the two listed,
                                // the completion or failure of the level is reported through
                                // ExternalInterface with the map scene id as a string.
                                if(Application.platform == RuntimePlatform.Android)
                                {
                                    if(SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle
                                       || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard)
                                    {
                                        SingletonBehaviour<ExternalInterface>.GetInst().UM_FinishLevel((SingletonObject<CBattleSceneLoading>.GetInst()).mapSceneID.ToString());
                                    }
                                }
                            }
                            else
                            {
                                if(Application.platform == RuntimePlatform.Android)
                                {
                                    if(SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle
                                       || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard)
                                    {
                                        SingletonBehaviour<ExternalInterface>.GetInst().UM_FailLevel((SingletonObject<CBattleSceneLoading>.GetInst()).mapSceneID.ToString());
                                    }
                                }
                            }
                        }
                    }

                    // Trusteeship is cleared for PVE whatever the chapter or the outcome.
                    SingletonObject<Avatar>.GetInst().Trusteeship = false;
                    break;
                // Activity opens the tower result screen on success. A failure only reaches the
                // Android report, because GameOver has already opened the screen for it.
                case eBattleType.Activity:
                    {
                        if (m_bSuccess)
                        {
                            SingletonObject<ClimbTowerResultMediator>.GetInst().m_IsHuodong = true;
                            SingletonObject<ClimbTowerResultMediator>.GetInst().isBattleSuccess = true;
                            SingletonObject<ClimbTowerResultMediator>.GetInst().Open();
                            SingletonObject<Avatar>.GetInst().Trusteeship = false;
						
                            if(Application.platform == RuntimePlatform.Android)
                            {
                                if(SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle
                                   || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard)
                                {
                                    SingletonBehaviour<ExternalInterface>.GetInst().UM_FinishLevel((SingletonObject<CBattleSceneLoading>.GetInst()).mapSceneID.ToString());
                                }
                            }
                        }
                        else
                        {
                            if(Application.platform == RuntimePlatform.Android)
                            {
                                if(SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle
                                   || SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard)
                                {
                                    SingletonBehaviour<ExternalInterface>.GetInst().UM_FailLevel((SingletonObject<CBattleSceneLoading>.GetInst()).mapSceneID.ToString());
                                }
                            }
                        }
                    }
                    break;
                // Escort and UnionTower both use the escort result screen.
                case eBattleType.Escort:
                    {
                        SingletonObject<BattleResultMediator>.GetInst().SetEscortResult(m_bSuccess);
                        SingletonObject<BattleResultMediator>.GetInst().Open();

                        SingletonObject<Avatar>.GetInst().Trusteeship = false;
                    }
                    break;
                case eBattleType.UnionTower:
                    { 
                        SingletonObject<BattleResultMediator>.GetInst().SetEscortResult(m_bSuccess);
                        SingletonObject<BattleResultMediator>.GetInst().Open();

                        SingletonObject<Avatar>.GetInst().Trusteeship = false;
                    }
                    break;
                // Arena and Plunder show their own results and return, skipping the second switch.
                case eBattleType.Arena:
                    {
                        ArenaResultMediator medator = SingletonObject<ArenaResultMediator>.GetInst();
                        medator.ShowArenaResult();

                        return;
                    }
            case eBattleType.Plunder:
                    {
                        ArenaResultMediator medator = SingletonObject<ArenaResultMediator>.GetInst();
                        medator.ShowPlunderResult();

                        return;
                    }
                // Reports the wasteland outcome to MoorManager as 1 for a win and 0 for a loss,
                // then fills the wasteland result screen.
                case eBattleType.Wasteland:
                    {
                        ushort mask = m_bSuccess ? (ushort)1 : (ushort)0;
                        SingletonObject<MoorManager>.GetInst().OnC2GFinishWildBattle(SingletonObject<MoorManager>.GetInst().battleID, mask);
                        SingletonObject<MoorResultMediator>.GetInst().SetInfo(MoorResultMediator.eMoorResultType.Result, m_bSuccess);
                    }
                    break;
                // A finished world-boss fight freezes every NPC before the outcome is reported.
                case eBattleType.GlobalBoss:
                    {
                        this.PauseAllNpc(true);

                        SingletonObject<WorldBossManager>.GetInst().CompleteBossBattle(m_bSuccess);

                    }
                    break;
                default:
                    break;
            }

            // Handles drops and exits once the result UI is open.
            switch (this.BattleType)
            {
                case eBattleType.PVE:
                case eBattleType.ClimbTower:
                case eBattleType.Escort:
                case eBattleType.Activity:
                case eBattleType.UnionTower:
                    {
                        if (m_bSuccess)
                        {
                            CPlayer thePlayer = SingletonObject<CPlayer>.GetInst();
                            uint chapterId = thePlayer.GetCurChapter();
                            // A win in chapter 0 sends C2GClearTeachChapter with the account id
                            // and leaves all battles, skipping the drop list.
                            if (chapterId == 0)
                            {
                                C2GClearTeachChapter clearChapter = new C2GClearTeachChapter();
                                clearChapter.uiAccountId = thePlayer.GetAccountID();
                                Network.NetworkClient.GetNetworkClient().SendMessage((ushort)EMSG_TYPE.EMSG_C2G_CLEARTEACHCHAPTER, clearChapter);
                                SingletonObject<CPlayer>.GetInst().ExitAllBattle();
                                break;
                            }
                            // Every other win sends the collected drops to the server.
                            SingletonObject<CDropObjectManager>.GetInst().SendDropListToServer();
                        }
                        else
                        {
                            // A loss exits the battle only when the player cannot resurrect.
                            if (SingletonObject<CPlayer>.GetInst().CanResurrect() == false)
                            {//玩家是否能复活
                                SingletonObject<CPlayer>.GetInst().OperCurBattle(EnumBattleOper.EnumBattleOper_Exit, null);
                            }
                        }
                    }
                    break;
                case eBattleType.Arena:
                    {
                    }
                    break;
                case eBattleType.Plunder:
                    {
                    }

                    break;
                case eBattleType.GlobalBoss:
                    {
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public bool IsGameOver()
    {
        return m_bGameOver;
    }

    /// <summary>
    /// Delayed removal that Update schedules about 0.1 seconds after releasing an NPC. args[0] is
    /// the index boxed as a uint; it is removed from m_npcDict if present there, otherwise from
    /// m_gameStoryNpc. Nothing is removed while m_npcDict is empty.
    /// </summary>
    private void DelayRemoveNpc(params object[] args)
    {
        if (null != m_npcDict && m_npcDict.Count > 0)
        {
            uint index = (uint)args[0];
            if (m_npcDict.ContainsKey(index))
            {
                m_npcDict.Remove(index);
            }
            else if (m_gameStoryNpc.ContainsKey(index))
            {
                m_gameStoryNpc.Remove(index);
            }
        }
    }

    /// <summary>
    /// Per-frame step: runs ForUpdate while the battle is on, applies queued deletions, moves
    /// queued NPCs into m_npcDict, and then updates every NPC. Deletions and additions are applied
    /// before the update loops, so m_npcDict is settled before it is enumerated.
    /// </summary>
    public override void Update()
    {
        base.Update();

        // After game over, ForUpdate, and with it the trigger manager update, is no longer called
        // here, but the NPCs keep updating.
        if (!m_bGameOver)
        {
            // Outside simulation, ForUpdate waits until the loading flow reports EnterBattle.
            eBattleSceneLoadingState state = SingletonObject<CBattleSceneLoading>.GetInst().UpdateExplorer();
            if (state == eBattleSceneLoadingState.EnterBattle || IsSimulation)
            {
                ForUpdate();
            }
        }

        // Each queued NPC is released now but stays in its dictionary until DelayRemoveNpc runs,
        // so it is still updated in the meantime. An index found in neither dictionary is dropped
        // without a message.
        int n = m_npcDeleteList.Count;
        for (int i = 0; i < n; i++)
        {
            uint index = m_npcDeleteList[i];
            if (m_npcDict.ContainsKey(index))
            {
                m_npcDict[index].Release(eObjectDestroyType.Memory);
                SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.1f, DelayRemoveNpc, index);
            }
            else if (m_gameStoryNpc.ContainsKey(index))
            {
                m_gameStoryNpc[index].Release(eObjectDestroyType.Memory);
                SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.1f, DelayRemoveNpc, index);
            }
        }
        if (n > 0)
        {
            m_npcDeleteList.Clear();
        }

        // Pending NPCs join m_npcDict here; an index that is already present is logged, and that
        // NPC is not added.
        int iSize = m_npcAddList.Count;
        for (int i = 0; i < iSize; i++)
        {
            CBaseNpc npc = m_npcAddList[i];
            if (!m_npcDict.ContainsKey(npc.Index))
            {
                m_npcDict.Add(npc.Index, npc);
            }
            else
            {
                MyLog.LogError(" error ! npcDict exist npcIndex : " + npc.Index + " already !");
            }
        }
        if (iSize > 0)
        {
            m_npcAddList.Clear();
        }

        if (m_npcDict.Count > 0)
        {
            // In Arena and Plunder, every ordered pair of distinct NPCs goes through
            // CheckNpcRange, n*(n-1) calls in all: 4 NPCs give 12.
            if (BattleType == eBattleType.Arena || BattleType == eBattleType.Plunder)
            {
                foreach (KeyValuePair<uint, CBaseNpc> srckvp in m_npcDict)
                {
                    foreach (KeyValuePair<uint, CBaseNpc> objkvp in m_npcDict)
                    {
                        if (objkvp.Key != srckvp.Key)
                        {
                            srckvp.Value.CheckNpcRange(objkvp.Value);
                        }
                    }
                }
            }
            foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
            {
                kvp.Value.Update();
            }
        }
        // Mechanisms update in every Update, even after game over.
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_mechanismDirect)
        {
            kvp.Value.Update();
        }
        if (m_gameStoryNpc.Count > 0)
        {
            foreach (KeyValuePair<uint, CBaseNpc> kvp in m_gameStoryNpc)
            {
                kvp.Value.Update();
            }
        }


        
        // Drop objects update once per Update, after all NPCs.
        SingletonObject<CDropObjectManager>.GetInst().Update();

        if(Input.GetKeyDown(KeyCode.F4) &&  m_npcDict.Count > 0 )
        {
            foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
            {
                if( kvp.Value is Monster)
                {
                    kvp.Value.AddHp(-99999);
                }
            }
        }
    }

    /// <summary>
    /// Runs the trigger manager and, for Arena, Plunder and Wasteland, prepares the two avatars for
    /// their duel.
    /// </summary>
    private void ForUpdate()
    {
        SingletonObject<TriggerManager>.GetInst().Update();

        Avatar avatar = SingletonObject<Avatar>.GetInst();
        EnemyAvatar enemyAvatar = SingletonObject<EnemyAvatar>.GetInst();
        if (BattleType == eBattleType.Arena || BattleType == eBattleType.Plunder)
        {
            // The Arena setup runs only on the first call, because m_bStartUpdate is set at the
            // end of every call. If ArenaManager or either avatar is missing on that call, the
            // setup is skipped for the whole battle.
            if (!m_bStartUpdate)
            {
                ArenaManager arena = SingletonObject<ArenaManager>.GetInst();
                if (arena != null && avatar != null && enemyAvatar != null)
                {
                    if (null != m_tempCameraAncher)
                    {
                        // The camera anchor sits halfway between the fighters: avatars at (0,0,0)
                        // and (10,0,4) put it at (5,0,2).
                        m_tempCameraAncher.transform.position = (avatar.GetPosition() + enemyAvatar.GetPosition()) / 2;
                    }
                    // Both fighters are projected, in the XZ plane, onto the line between the born
                    // and born1 triggers.
                    avatar.SetPosition(ArenaPosition(avatar.GetPosition()));
                    enemyAvatar.SetPosition(ArenaPosition(enemyAvatar.GetPosition()));
                    Vector3 avatarPosition = avatar.GetPosition(); avatarPosition.y = 0;
                    Vector3 enemyAvatarPosition = enemyAvatar.GetPosition(); enemyAvatarPosition.y = 0;

                    CBuffManager buffmanager = avatar.GetBuffManager();
                    // Buff 9997 marks a fighter as prepared. While it is missing, the fighter is
                    // switched to trusteeship and courageous, gets the buff and is healed to full.
                    if (buffmanager != null && (buffmanager.FindBuff(9997) == null))
                    {
                        avatar.Trusteeship = true;
                        avatar.Courageous = true;
                        avatar.AddBuff(9997);
                        avatar.AddHp(avatar.GetMaxHp() , false);
                    }
                    CBuffManager enemyBuffmanager = enemyAvatar.GetBuffManager();
                    if (enemyBuffmanager != null && (enemyBuffmanager.FindBuff(9997) == null))
                    {
                        enemyAvatar.Trusteeship = true;
                        enemyAvatar.Courageous = true;
                        enemyAvatar.AddBuff(9997);
                        enemyAvatar.AddHp(enemyAvatar.GetMaxHp() , false);
                    }
                    // Outside simulation, a challengeRst of 0 locks the enemy's HP, and any other
                    // value locks the player's, both with LockHPValue 1.
                    if (!IsSimulation)
                    {
                        if (SingletonObject<ArenaManager>.GetInst().challengeRst == 0)
                        {
                            enemyAvatar.LockHPValue = 1;
                        }
                        else
                        {
                            avatar.LockHPValue = 1;
                        }
                    }
                }
            }
        }
        else if(BattleType == eBattleType.Wasteland)
        {
            // Wasteland checks on every call and, whenever buff 9997 is missing, re-applies it
            // with a full heal.
            MoorManager moor = SingletonObject<MoorManager>.GetInst();
            if (moor != null && avatar != null && enemyAvatar != null)
            {
                CBuffManager buffmanager = avatar.GetBuffManager();
                if (buffmanager != null && (buffmanager.FindBuff(9997) == null))
                {
                    avatar.AddBuff(9997);
                    avatar.AddHp(avatar.GetMaxHp(), false);
                    avatar.AddHp(avatar.GetMaxHp(), false);//确保硬直状态重置并取消repel状态
                }
                CBuffManager enemyBuffmanager = enemyAvatar.GetBuffManager();
                if (enemyBuffmanager != null && (enemyBuffmanager.FindBuff(9997) == null))
                {
                    enemyAvatar.AddBuff(9997);
                    enemyAvatar.AddHp(enemyAvatar.GetMaxHp(), false);
                    enemyAvatar.AddHp(enemyAvatar.GetMaxHp(), false);//确保硬直状态重置并取消repel状态
                }
            }
        }
        m_bStartUpdate = true;
    }

    /// <summary>
    /// Tears down the battle: ends the avatar's soul, exits or pauses the newbie guide, releases
    /// every NPC in all three dictionaries, and releases the trigger, drop, shader and mechanism
    /// systems. The carriage route cache and m_bStartUpdate are reset for the next battle.
    /// </summary>
    public override void Release()
    {
        base.Release();
        //Soul清除
        if (SingletonObject<Avatar>.GetInst().IsInSoul())
            SingletonObject<Avatar>.GetInst().EndSoul();

        //清除新手引导
        if (SingletonObject<NewBieGuidManager>.GetInst().guidId != 0)
        {
            // The guide is exited only for an unlock-type guide whose loader has guidFinishNode 1;
            // the target of any active guide is passed to BattleGuide.Pause with both flags false.
            if (SingletonObject<NewBieGuidManager>.GetInst().guidType == eGuidType.UnLock
                && SingletonObject<NewBieGuidManager>.GetInst().guidLoader.guidFinishNode == 1)
            {
                SingletonObject<NewBieGuidManager>.GetInst().ExitNewGuid();
            }
            SingletonObject<BattleGuide>.GetInst().Pause(SingletonObject<NewBieGuidManager>.GetInst().guidTarget, false, false);
        }
		
        //退出战斗时重置新手检测状态
        SingletonObject<NewBieGuidManager>.GetInst().isCheckGuide = true;
        SingletonObject<NewBieGuidManager>.GetInst().bCurrentGuideIsFinished = false;

        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            kvp.Value.Release(eObjectDestroyType.Memory);
        }
        m_npcDict.Clear();  
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_mechanismDirect)
        {
            kvp.Value.Release(eObjectDestroyType.Memory);
        }
        m_mechanismDirect.Clear();

        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_gameStoryNpc)
        {
            kvp.Value.Release(eObjectDestroyType.Memory);
        }
        m_gameStoryNpc.Clear();
        SingletonObject<TriggerManager>.GetInst().Release();
        SingletonObject<CDropObjectManager>.GetInst().Release();
        DynamicShader.Release();
        SingletonObject<RainOrSnow>.GetInst().SetLeaveState();

        SingletonObject<CMechanismManage>.GetInst().Release(false);//释放机关
        m_carriageTotalLength = 0f;
        m_bStartUpdate = false;
    }

    /// <summary>
    /// Moves on to the next climbing-tower level. If the next scene uses the same map path as the
    /// loaded one, the loaded scene is reused: scene info and flags are replaced, the zones are
    /// switched, the triggers are paused, and the next loader goes to CBattleSceneLoading.
    /// Otherwise the battle is released and the new scene is entered from scratch. Nothing happens
    /// when either loader is missing.
    /// </summary>
    public void ClimbingTowerLevel(uint uiSceneID)
    {
        CSceneLoader sceneLoader = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(uiSceneID);
        if (sceneLoader != null)
        {
            uint uiMapID = sceneLoader.GetMapInfo();
            CSceneInfoLoader sceneInfoLoader = SingletonObject<CStaticDownload<CSceneInfoLoader>>.GetInst().GetStaticInfo(uiMapID);
            if (sceneInfoLoader != null)
            {
                if (m_pSceneLoaderInfo.GetPath().Equals(sceneInfoLoader.GetPath()))
                {
                    m_pSceneInfo = sceneLoader;
                    m_bGameOver = false;
                    m_bSuccess = false;
                    Avatar avatar = SingletonObject<Avatar>.GetInst();
                    // Removes the buff that GameOver added on the previous win.
                    avatar.DelBuff(9002);
                    SingletonObject<BattleInfoMediator>.GetInst().Open();

                    m_udtObj = GameObject.Find("__UDT__");
                    if (null != m_udtObj)
                    {

                        // Boundaries are moved to layer 15, the layer SummonPosition raycasts
                        // against.
                        m_groupFather = m_udtObj.transform.FindChild("Boundaries");
                        string triggerFatherName = m_pSceneInfo.GetTriggerFatherName();
                        if (null != m_groupFather)
                        {
                            Common.SetObjectAlllayer(m_groupFather.gameObject, 15);
                        }


                        // Only the zone child named after the new level's trigger father stays
                        // active.
                        Transform zonesParent = m_udtObj.transform.Find("Zones");
                        if (null != zonesParent)
                        {
                            Transform child = null;
                            int childCount = zonesParent.childCount;
                            for (int i = 0; i < childCount; ++i)
                            {
                                child = zonesParent.GetChild(i);
                                if (!child.name.Equals(triggerFatherName))
                                {
                                    child.gameObject.SetActive(false);
                                }
                                else
                                {
                                    child.gameObject.SetActive(true);
                                }
                            }
                            DynamicShader.ReplaceUnSupportShader(zonesParent.gameObject);
                        }
                        // Triggers are paused here; StartClimbingTowerLevel later re-enters the
                        // trigger world and starts the battle.
                        SingletonObject<TriggerManager>.GetInst().PauseAlltrigger(true);

                        Transform curZoneParent = m_udtObj.transform.Find("Zones/" + triggerFatherName);
                        if (null != curZoneParent)
                        {
                            Transform childTms = null;
                            GameObject childObj = null;
                            int childCount = curZoneParent.childCount;
                            for (int i = 0; i < childCount; ++i)
                            {
                                childTms = curZoneParent.GetChild(i);
                                childObj = childTms.gameObject;

                                // Children whose name contains "guangmu" get CGuangmuBehaviour and
                                // layer 15, and their renderers get SceneDynamicHide; "chuansong"
                                // children get only SceneDynamicHide on their renderers.
                                if (childTms.name.Contains("guangmu"))
                                {
                                    childObj.AddComponent<CGuangmuBehaviour>();
                                    Common.SetObjectAlllayer(childObj, 15);
                                    Renderer[] renderers = childObj.GetComponentsInChildren<Renderer>();
                                    for (int ri = 0, rcount = renderers.Length; ri < rcount; ++ri)
                                    {
                                        renderers[ri].gameObject.AddComponent<SceneDynamicHide>();
                                    }
                                }
                                else if (childTms.name.Contains("chuansong"))
                                {
                                    Renderer[] renderers = childObj.GetComponentsInChildren<Renderer>();
                                    for (int ri = 0, rcount = renderers.Length; ri < rcount; ++ri)
                                    {
                                        renderers[ri].gameObject.AddComponent<SceneDynamicHide>();
                                    }
                                }
                            }
                        }
                    }
                    SingletonObject<CBattleSceneLoading>.GetInst().SetNextSceneLoader(sceneLoader);
                }
                else
                {
                    Release();
                    SingletonObject<CBattleSceneLoading>.GetInst().EnterScene(uiSceneID, true);
                }
            }
        }
    }

    /// <summary>
    /// Second half of a reused tower level, called after ClimbingTowerLevel: it unpauses the NPCs,
    /// enters the new level's trigger world, starts the battle and pushes the initial progress.
    /// </summary>
    public void StartClimbingTowerLevel()
    {
        PauseAllNpc(false);
        SingletonObject<TriggerManager>.GetInst().EnterWorld(m_pSceneInfo.GetConfigName());
        SingletonObject<TriggerManager>.GetInst().StartBattle();
        InitProcess();
    }

    //求点在直线AB上的投影（XZ平面）
    private Vector3 MapPointToLine2D(Vector3 point, Vector3 linestart, Vector3 lineend)
    {
        float x = point.x;
        float y = point.z;

        float x1 = linestart.x;
        float y1 = linestart.z;

        float x2 = lineend.x;
        float y2 = lineend.z;


        // Projects the point onto the line through the two points in the XZ plane, written out in
        // coordinates. The denominator is the squared distance between the two points, so they
        // must differ. For the line (0,0)-(10,0) and the point (3,4), k = 300 / 100 = 3 and d = 0,
        // so the result is (3, point.y, 0).
        float k = (((x2 - x1) * y2 + (x1 - x2) * y1) * y + x1 * y2 * y2 + (-x2 - x1) * y1 * y2 + x2 * y1 * y1 + (x2 * x2 - 2 * x1 * x2 + x1 * x1) * x) / (y2 * y2 - 2 * y1 * y2 + y1 * y1 + x2 * x2 - 2 * x1 * x2 + x1 * x1);
        float d = ((y2 * y2 - 2 * y1 * y2 + y1 * y1) * y + ((x2 - x1) * x - x1 * x2 + x1 * x1) * y2 + ((x1 - x2) * x + x2 * x2 - x1 * x2) * y1) / (y2 * y2 - 2 * y1 * y2 + y1 * y1 + x2 * x2 - 2 * x1 * x2 + x1 * x1);

        return new Vector3(k, point.y, d);
    }

    /// <summary>
    /// Projects a fighter onto the line from born to born1. If either trigger is missing it returns
    /// Vector3.zero, which ForUpdate then applies as the fighter's position.
    /// </summary>
    private Vector3 ArenaPosition(Vector3 position)
    {
        GameObject avatarBornPos = FindTrigger("born");
        if (null == avatarBornPos)
        {
            return Vector3.zero;
        }
        GameObject enemyAvatarBornPos = FindTrigger("born1");
        if (null == enemyAvatarBornPos)
        {
            return Vector3.zero;
        }
        return MapPointToLine2D(position, avatarBornPos.transform.position, enemyAvatarBornPos.transform.position);
    }

    public CBaseNpc GetMechanism(uint index)
    {
        if (m_mechanismDirect.ContainsKey(index))
            return m_mechanismDirect[index];
        else
            return null;
    }

    public Dictionary<uint, CBaseNpc> GetMechanismDirect()
    {
        return m_mechanismDirect;
    }

    public CBaseNpc GetGameStoryNpc(uint index)
    {
        if (m_gameStoryNpc.ContainsKey(index))
            return m_gameStoryNpc[index];
        else
            return null;
    }

    /// <summary>
    /// Returns the first NPC in m_npcDict tagged Carriage, the tag CreateCarriage sets; story NPCs
    /// and mechanisms are not searched.
    /// </summary>
    public CBaseNpc GetCarriage()
    {
        foreach (KeyValuePair<uint, CBaseNpc> kvp in m_npcDict)
        {
            if (kvp.Value.NpcTag.Equals("Carriage"))
                return kvp.Value;
        }

        return null;
    }

    /// <summary>
    /// Plays an arena or plunder battle with no player input and reports the result. It loads a
    /// fixed scene's info and builds both sides, then runs up to 6000 fixed 0.05-second steps
    /// synchronously. Finally it releases everything and reports the win or loss to ArenaManager.
    /// </summary>
    public IEnumerator SimArenaFignt(eBattleType eType)
    {
        // IsSimulation is set before Init, so no camera anchor is created and the other simulation
        // checks apply from the start.
        IsSimulation = true;
        BattleType = eType;
        m_pSceneInfo = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(10010004);
        Init(m_pSceneInfo.GetKey());//初始化场景信息

        SingletonObject<LoadingCircleMediator>.GetInst().Open();
        SingletonObject<LoadingMediator>.GetInst().Open();
        // Yields one frame at a time until asset loading finishes.
        while (LoadHelp.IsSomethingInLoading())
        {
            yield return 0;
        }

        Avatar pavatar = CreateAvatar();
        EnemyAvatar penemyavatar = CreateEnemyAvatar();
        CreateEnemyYongbing();
        CreateEnemyPet();
        CreateAIYongbing();
        CreatePet();


        // Pending NPCs are moved into m_npcDict here instead of by Update; here Dictionary.Add
        // throws on a duplicate index, where Update only logs it.
        int i = 0;
        while (i < m_npcAddList.Count)
        {
            CBaseNpc baseNpc = m_npcAddList[i];
            m_npcDict.Add(baseNpc.Index, baseNpc);

            i++;
        }
        m_npcAddList.Clear();

        // Resumes the NPCs that were created paused for Arena and Plunder, calling through the
        // BattleScene singleton.
        SingletonObject<BattleScene>.GetInst().PauseAllNpc(false);
        while (LoadHelp.IsSomethingInLoading())
        {
            yield return 0;
        }
        //生成种子
        int now = (int)SingletonBehaviour<ClientMain>.GetInst().GetLongTime();
        // The seed is the client time truncated to int, and the same value is used again after the
        // fight.
        BattleRand = new System.Random(now);

        int tick = 0;
        SingletonObject<TriggerManager>.GetInst().StartBattle();
        // The loop never yields, so the whole fight runs within one frame: each step advances the
        // timer by 0.05, then runs delayed callbacks, particles and Update. 6000 steps cover 300
        // simulated seconds.
        while (!SingletonObject<BattleScene>.GetInst().IsGameOver() && tick < 6000)
        {
            TimerEx.UpdateTimeFrame(0.05f);
            SingletonObject<UnityCallBackManager>.GetInst().Update();
            SingletonObject<CParticleManager>.GetInst().Update();
            Update();

            tick++;
        }
        // Reaching the step limit without game over is only logged, and the report below still
        // uses m_bSuccess.
        if (tick >= 6000)
        {
            Debug.LogError("liu ju!!");
        }
        //战斗结束清理数据
        Release();
        LoadHelp.Clear();
        IsSimulation = false;


        //还原随机器种子
        BattleRand = new System.Random(now);
        SingletonObject<LoadingCircleMediator>.GetInst().Close();
        SingletonObject<LoadingMediator>.GetInst().Close();

        // Reports 1 for a win and 0 otherwise, together with the battle type.
        SingletonObject<ArenaManager>.GetInst().OnC2GReportChallenge(m_bSuccess ? (byte)1 : (byte)0, eType);
    }
}
