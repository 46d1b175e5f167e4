/*
 * Builds and drives a figure in the home town from its stHomeAvatarInfo. The body model loads
 * asynchronously, and only when it arrives are the animator, weapons, pet, soul and name tag
 * attached to it. Every change call first stores its id in the info, so a change made before the
 * body exists is picked up by LoadAvatarCompleted. Update runs the animator, steps the walk toward
 * the destination, lets the pet catch up and keeps the name tag above the head. Visibility and
 * animator flags are remembered, so parts that load later come up in the state last asked for.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player figure in the home town (the player itself or another player): its model dressed in
/// its clothes and weapons, its pet following it and its soul on its back, the name tag above it,
/// and its walk to a destination.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CBaseHomeAvatar
{
    /// <summary>
    /// Walk speed in units per second; the pet catches up at 1.2 times this.
    /// </summary>
    private const float MoveSpeed = 5f;
    /// <summary>
    /// The pet is placed this far behind the avatar, and it starts following once it is more than
    /// twice this distance away.
    /// </summary>
    private const float PetFollowDistance = 1.5f;

    protected stHomeAvatarInfo m_pHomeAvatarInfo = new stHomeAvatarInfo();
    protected Transform m_myTrans;
    protected CAnimator m_pAnimator;
    protected float m_fBodyHeight = 2f;
    protected eActionState m_actionState = eActionState.IdelInHome;

    private CObject m_pAvatarObj;
    private CObject m_pLeftWeaponObj;
    private CObject m_pRightWeaponObj;
    private CObject m_pPetObj;
    private CObject m_pSoulObj;
    private CPanel m_namePanel;
    private bool m_bMoving;
    private Vector3 m_destPosition;
    /// <summary>
    /// Remembered settings, applied to the animator, pet and tag when they arrive after the call
    /// that set them.
    /// </summary>
    private bool m_bAnimatorEnabled = true;
    private bool m_bPetActive = true;
    private bool m_bNameActive = true;

    public GameObject gameObject
    {
        get { return m_myTrans != null ? m_myTrans.gameObject : null; }
    }

    /// <summary>
    /// The name tag above the avatar.
    /// </summary>
    public CPanel cPanel
    {
        get { return m_namePanel; }
        set
        {
            // A replaced or cleared tag is handed back to the mediator; assigning the same panel
            // again keeps it.
            if (m_namePanel != null && m_namePanel != value)
            {
                SingletonObject<HomeAvatarNameMediator>.GetInst().RemoveItem(m_namePanel);
            }
            m_namePanel = value;
            if (m_namePanel != null)
            {
                // A new tag takes the remembered visibility, so a hide requested earlier still
                // holds.
                m_namePanel.SetActive(m_bNameActive);
            }
        }
    }

    public stHomeAvatarInfo GetHomeAvatarInfo()
    {
        return m_pHomeAvatarInfo;
    }

    public ulong GetAccountID()
    {
        return m_pHomeAvatarInfo.m_llAccountID;
    }

    /// <summary>
    /// Puts the avatar in the town: its model at the position, with weapons, pet and soul.
    /// </summary>
    public void Init(Vector3 position, Quaternion rotation)
    {
        LoadBody(m_pHomeAvatarInfo.uiClothesID, position, rotation);
    }

    private void LoadBody(uint clothesID, Vector3 position, Quaternion rotation)
    {
        CEquipLoader clothes = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(clothesID);
        // A missing row, an empty path list or a first path of "0" means the clothes have no body
        // model; nothing loads and the avatar stays without a transform, so the other change calls
        // only store their ids.
        if (clothes == null || clothes.GetPath().Count == 0 || clothes.GetPath()[0] == "0")
        {
            MyLog.LogError("home avatar " + m_pHomeAvatarInfo.m_llAccountID + ": clothes " + clothesID + " has no model");
            return;
        }
        // The account id names the object, and the load finishes in LoadAvatarCompleted.
        m_pAvatarObj = new CObject(clothes.GetPath()[0]);
        m_pAvatarObj.Layer = DEFINE.HOMEAVATAR_LAYER;
        m_pAvatarObj.Name = m_pHomeAvatarInfo.m_llAccountID.ToString();
        m_pAvatarObj.CallBack = new ObjectCallback(this.LoadAvatarCompleted);
        m_pAvatarObj.IsMemoryFactory = true;
        m_pAvatarObj.ObjectType = eObjectType.HomeAvatar;
        m_pAvatarObj.BornPosition = position;
        m_pAvatarObj.BornRotation = rotation;
        m_pAvatarObj.LoadObject();
    }

    protected virtual void LoadAvatarCompleted(GameObject o, params object[] args)
    {
        if (o == null)
        {
            return;
        }
        m_myTrans = o.transform;
        // The controller is switched off because Update moves the avatar by setting its transform
        // directly.
        CharacterController ctrl = o.GetComponent<CharacterController>();
        if (ctrl != null)
        {
            ctrl.enabled = false;
        }
        Animator animator = o.GetComponent<Animator>();
        if (animator != null)
        {
            m_pAnimator = new CAnimator(animator);
            // Plays the state that was remembered while the model was loading.
            EnterState(m_actionState);
        }
        else
        {
            // A model without its own Animator gets the controller of its job's player row, loaded
            // separately; until then m_pAnimator stays null and EnterState only records the state.
            CPlayerLoader player = SingletonObject<CStaticDownload<CPlayerLoader>>.GetInst().GetStaticInfo(m_pHomeAvatarInfo.uiPlayerJob);
            if (player != null && !string.IsNullOrEmpty(player.GetAmimatorPath()))
            {
                LoadHelp.LoadObject(string.Empty, player.GetAmimatorPath(), ThreadPriority.Normal, LoadAnimatorCtrl);
            }
        }
        // Weapons, pet and soul load from the ids stored in the info, including ids changed before
        // the body arrived.
        UpdateWeapon(m_pHomeAvatarInfo.uiWeaponID);
        if (m_pHomeAvatarInfo.uiPetID != 0)
        {
            ReLoadPet(m_pHomeAvatarInfo.uiPetID);
        }
        if (m_pHomeAvatarInfo.uiSoulID != 0)
        {
            ReLoadSoul(m_pHomeAvatarInfo.uiSoulID);
        }
        // The name tag is created the first time and refreshed afterwards.
        UpdateAvatarInfoComponent();
    }

    private void LoadAnimatorCtrl(string interim, Object asset)
    {
        GameObject prefab = asset as GameObject;
        // The body may have been released while the prefab was loading; then nothing is added.
        if (prefab == null || m_myTrans == null)
        {
            return;
        }
        Animator source = prefab.GetComponent<Animator>();
        if (source == null)
        {
            return;
        }
        // Controller and avatar are copied from the prefab's Animator onto a new Animator on the
        // body. Root motion stays off because Update moves the transform itself.
        Animator animator = m_myTrans.gameObject.AddComponent<Animator>();
        animator.runtimeAnimatorController = source.runtimeAnimatorController;
        animator.avatar = source.avatar;
        animator.applyRootMotion = false;
        m_pAnimator = new CAnimator(animator);
        // Applies a pause requested before the animator existed, then the remembered state.
        EnableAnimator(m_bAnimatorEnabled);
        EnterState(m_actionState);
    }

    /// <summary>
    /// Changes the weapons (equipment row: left and right model paths, "0" for none).
    /// </summary>
    public void UpdateWeapon(uint weaponID)
    {
        // The id is stored before the model check, so LoadAvatarCompleted can load these weapons
        // later.
        m_pHomeAvatarInfo.uiWeaponID = weaponID;
        // Old weapons go first, so a weapon id without a row leaves the avatar unarmed.
        DestroyObj(ref m_pLeftWeaponObj);
        DestroyObj(ref m_pRightWeaponObj);
        if (m_myTrans == null)
        {
            return;
        }
        CEquipLoader weapon = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(weaponID);
        if (weapon == null)
        {
            return;
        }
        List<string> paths = weapon.GetPath();
        // Path 0 is the left-hand model and path 1 the right; "0" or an empty path leaves that
        // hand empty.
        if (paths.Count > 0 && paths[0] != "0" && paths[0].Length > 0)
        {
            m_pLeftWeaponObj = LoadPart(paths[0], eObjectType.Weapon, LoadLeftWeaponCompleted);
        }
        if (paths.Count > 1 && paths[1] != "0" && paths[1].Length > 0)
        {
            m_pRightWeaponObj = LoadPart(paths[1], eObjectType.Weapon, LoadRightWeaponCompleted);
        }
    }

    /// <summary>
    /// Changes the clothes: the body is loaded again where it stands.
    /// </summary>
    public void UpdateCloth(uint clothesID, Vector3 position, Quaternion rotation)
    {
        m_pHomeAvatarInfo.uiClothesID = clothesID;
        // Releasing the model drops the weapons and the soul as well; the new body's completion
        // reloads them from the stored ids. The pet object is not released here, and ReLoadPet on
        // the new body replaces it.
        ReleaseModel(eObjectDestroyType.Memory);
        LoadBody(clothesID, position, rotation);
    }

    /// <summary>
    /// Shows the pet of the skin beside the avatar.
    /// </summary>
    public void ReLoadPet(uint petSkinID)
    {
        m_pHomeAvatarInfo.uiPetID = petSkinID;
        // The old pet is destroyed first, so a skin without a row leaves no pet. With no body yet,
        // the id is only stored for LoadAvatarCompleted.
        DestroyObj(ref m_pPetObj);
        CSkinLoader skin = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(petSkinID);
        if (skin == null || m_myTrans == null)
        {
            return;
        }
        m_pPetObj = LoadPart(skin.SkinModelPath, eObjectType.Pet, LoadPetCompleted);
    }

    /// <summary>
    /// Shows the soul of the skin on the avatar's back.
    /// </summary>
    public void ReLoadSoul(uint soulSkinID)
    {
        m_pHomeAvatarInfo.uiSoulID = soulSkinID;
        // As for the pet: the old soul goes first, and without a body only the id is kept.
        DestroyObj(ref m_pSoulObj);
        CSkinLoader skin = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(soulSkinID);
        if (skin == null || m_myTrans == null)
        {
            return;
        }
        m_pSoulObj = LoadPart(skin.SkinModelPath, eObjectType.Soul, LoadSoulCompleted);
    }

    private CObject LoadPart(string path, eObjectType type, ObjectCallback callback)
    {
        CObject obj = new CObject(path);
        obj.Layer = DEFINE.HOMEAVATAR_LAYER;
        obj.Name = path;
        obj.CallBack = callback;
        obj.IsMemoryFactory = true;
        obj.ObjectType = type;
        // Parts are born at the body's position; their completion callback then moves or parents
        // them.
        obj.BornPosition = m_myTrans != null ? m_myTrans.position : Vector3.zero;
        obj.LoadObject();
        return obj;
    }

    private void LoadLeftWeaponCompleted(GameObject o, params object[] args)
    {
        // The left-hand weapon goes on the "Bip01_Prop2" bone and the right-hand one on
        // "Bip01_Prop1".
        Attach(o, "Bip01_Prop2", Vector3.zero, Vector3.one);
    }

    private void LoadRightWeaponCompleted(GameObject o, params object[] args)
    {
        Attach(o, "Bip01_Prop1", Vector3.zero, Vector3.one);
    }

    private void LoadSoulCompleted(GameObject o, params object[] args)
    {
        // small, beside and behind the "BP_Soul" bone, as in battle
        Attach(o, "BP_Soul", new Vector3(0.4f, 0.8f, -0.4f), Vector3.one * 0.3f);
    }

    private void LoadPetCompleted(GameObject o, params object[] args)
    {
        if (o == null)
        {
            return;
        }
        // The body was released while the pet was loading, so the pet is hidden rather than left
        // standing alone.
        if (m_myTrans == null)
        {
            o.SetActive(false);
            return;
        }
        // The pet is placed PetFollowDistance behind the avatar's facing (1.5 units behind when it
        // faces +z) and shown only if pets are enabled.
        o.transform.position = m_myTrans.position - m_myTrans.forward * PetFollowDistance;
        o.SetActive(m_bPetActive);
    }

    private void Attach(GameObject o, string boneName, Vector3 localPosition, Vector3 localScale)
    {
        if (o == null)
        {
            return;
        }
        if (m_myTrans == null)
        {
            o.SetActive(false);
            return;
        }
        Transform bone = Common.GetBone(m_myTrans, boneName);
        // A missing bone attaches the part to the model root instead, so it still moves with the
        // avatar.
        o.transform.parent = bone != null ? bone : m_myTrans;
        o.transform.localPosition = localPosition;
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = localScale;
        o.SetActive(true);
    }

    public void SetLevel(ushort level)
    {
        m_pHomeAvatarInfo.uiPlayerLevel = level;
        UpdateAvatarInfoComponent();
    }

    /// <summary>
    /// Makes or refreshes the name tag (name and level).
    /// </summary>
    public void UpdateAvatarInfoComponent()
    {
        HomeAvatarNameMediator mediator = SingletonObject<HomeAvatarNameMediator>.GetInst();
        if (m_namePanel == null)
        {
            // Assigning through cPanel applies the remembered visibility to the new tag.
            cPanel = mediator.AddNameComponent(m_pHomeAvatarInfo.szPlayerName, m_pHomeAvatarInfo.uiPlayerLevel);
            return;
        }
        mediator.UpdateName(m_namePanel, m_pHomeAvatarInfo.szPlayerName);
        mediator.UpdateLevel(m_namePanel, m_pHomeAvatarInfo.uiPlayerLevel);
    }

    public void setNamePanelActive(bool bActive)
    {
        m_bNameActive = bActive;
        if (m_namePanel != null)
        {
            m_namePanel.SetActive(bActive);
        }
    }

    public void setPetActive(bool bActive)
    {
        m_bPetActive = bActive;
        // A pet that is still loading picks up the flag in LoadPetCompleted.
        if (m_pPetObj != null && m_pPetObj.GetObj() != null)
        {
            m_pPetObj.GetObj().SetActive(bActive);
        }
    }

    public void EnableAnimator(bool bEnable)
    {
        m_bAnimatorEnabled = bEnable;
        if (m_pAnimator != null)
        {
            // Pausing, rather than dropping the animator, keeps its current action; Update also
            // skips animator updates while it is disabled.
            m_pAnimator.Pause(!bEnable);
        }
    }

    public void EnterState(eActionState state)
    {
        m_actionState = state;
        if (m_pAnimator == null)
        {
            return;
        }
        // Idle, home idle, walk and run loop; every other state plays once.
        bool bLoop = state == eActionState.Idle || state == eActionState.IdelInHome || state == eActionState.Walk || state == eActionState.Run;
        m_pAnimator.PlayAction(stStateData.GetActionName(state), 1f, bLoop);
    }

    /// <summary>
    /// Walks (runs) to the position.
    /// </summary>
    public void SetDestPosition(Vector3 position)
    {
        m_destPosition = position;
        // Only the first call starts the run action; later calls made while moving just change the
        // target.
        if (!m_bMoving)
        {
            m_bMoving = true;
            EnterState(eActionState.Run);
        }
    }

    /// <summary>
    /// Stops where it stands, keeping its action.
    /// </summary>
    public void StopNavMeshAgent()
    {
        // The current action keeps playing, so a running avatar keeps its run animation until
        // another state is entered.
        m_bMoving = false;
    }

    public void stopRunInHome()
    {
        StopNavMeshAgent();
        EnterState(eActionState.IdelInHome);
    }

    public virtual void Update()
    {
        if (m_pAnimator != null && m_bAnimatorEnabled)
        {
            m_pAnimator.Update();
        }
        if (m_myTrans == null)
        {
            return;
        }
        if (m_bMoving)
        {
            // Distance is measured on the ground plane; the avatar keeps its own height.
            Vector3 delta = m_destPosition - m_myTrans.position;
            delta.y = 0f;
            float step = MoveSpeed * TimerEx.DeltaTime;
            // The avatar has arrived when it is within one frame's step or 0.05. At 5 units/s and
            // a 0.02 s frame the step is 0.1, so it snaps onto the target from 0.1 away instead of
            // overshooting.
            if (delta.magnitude <= Mathf.Max(0.05f, step))
            {
                m_myTrans.position = new Vector3(m_destPosition.x, m_myTrans.position.y, m_destPosition.z);
                stopRunInHome();
            }
            else
            {
                // Faces the flat direction and moves exactly one step along it.
                m_myTrans.rotation = Quaternion.LookRotation(delta.normalized);
                m_myTrans.position += delta.normalized * step;
            }
        }
        UpdatePet();
        if (m_namePanel != null)
        {
            // The tag follows m_fBodyHeight above the feet and is placed after the move.
            SingletonObject<HomeAvatarNameMediator>.GetInst().UpdatePosition(m_namePanel, m_myTrans.position + Vector3.up * m_fBodyHeight);
        }
    }

    private void UpdatePet()
    {
        GameObject pet = m_pPetObj != null ? m_pPetObj.GetObj() : null;
        if (pet == null || !m_bPetActive)
        {
            return;
        }
        // m_myTrans is non-null here, because Update returns before this call when the body is
        // gone.
        Vector3 delta = m_myTrans.position - pet.transform.position;
        delta.y = 0f;
        // The pet waits until it is more than 3 units away, then moves at 1.2 times the avatar's
        // speed but never closer than 1.5 units. At 4 units away and a 0.1 s frame it moves
        // min(0.6, 2.5) = 0.6.
        if (delta.magnitude > PetFollowDistance * 2f)
        {
            float step = MoveSpeed * 1.2f * TimerEx.DeltaTime;
            pet.transform.rotation = Quaternion.LookRotation(delta.normalized);
            pet.transform.position += delta.normalized * Mathf.Min(step, delta.magnitude - PetFollowDistance);
        }
    }

    private void DestroyObj(ref CObject obj)
    {
        // Clears the caller's reference, so a later call does not destroy the object twice.
        if (obj != null)
        {
            obj.DestroyGameObject(eObjectDestroyType.Memory);
            obj = null;
        }
    }

    /// <summary>
    /// Only body parts are taken down here; the pet and the name tag survive. Movement stops
    /// because there is no transform left to move.
    /// </summary>
    private void ReleaseModel(eObjectDestroyType type)
    {
        DestroyObj(ref m_pLeftWeaponObj);
        DestroyObj(ref m_pRightWeaponObj);
        DestroyObj(ref m_pSoulObj);
        if (m_pAvatarObj != null)
        {
            m_pAvatarObj.DestroyGameObject(type);
            m_pAvatarObj = null;
        }
        m_myTrans = null;
        m_pAnimator = null;
        m_bMoving = false;
    }

    public virtual void Release(eObjectDestroyType type)
    {
        // Body parts go first, then the pet, then the tag through cPanel so that the mediator
        // removes it.
        ReleaseModel(type);
        DestroyObj(ref m_pPetObj);
        cPanel = null;
    }
}
