/*
 * Builds one role figure for the role-select stage. Creat looks up the job row and the clothes row
 * and loads the clothes model. When the model arrives, LoadAvatarCompleted parents it under the
 * stage, places it by its job's stage angle, and sets up its Animator, copying one from a
 * controller prefab if the model has none. It then loads up to two weapons, which Attach hangs on
 * hand bones. A pose asked for before the animator exists is kept in m_state and played once the
 * animator is ready. Updata must run every frame to drive the animator, and Release destroys the
 * weapons and the model.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One of the four job figures on the role-select stage: the role's (or the job's show) clothes
/// and weapons, standing at its job's place on the stage, playing the stage's poses.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class LoginAvatar
{
    /// <summary>
    /// Where the shown job stands on the stage: in front, facing the camera. The stage turns to
    /// show a job, so each job stands at this place turned back by its stage angle.
    /// </summary>
    private static readonly Vector3 FrontPlace = new Vector3(0f, 0f, -2.5f);
    private const int AvatarLayer = DEFINE.AVATAR_LAYER;

    private CCharacterInfo m_roleInfo;
    private CPlayerLoader m_pPlayerLoader;
    private Transform m_parent;
    private CObject m_pAvatarObj;
    private CObject m_pLeftWeaponObj;
    private CObject m_pRightWeaponObj;
    private Transform m_myTrans;
    private CAnimator m_pAnimator;
    /// <summary>
    /// This is the pose to play once the animator is ready. It starts as the login idle.
    /// </summary>
    private eloginActionState m_state = eloginActionState.dengLu_Idle;

    public void Creat(CCharacterInfo roleInfo, Transform parent)
    {
        m_roleInfo = roleInfo;
        m_parent = parent;
        m_pPlayerLoader = SingletonObject<CStaticDownload<CPlayerLoader>>.GetInst().GetStaticInfo(roleInfo.uiPlayerJob);
        CEquipLoader clothes = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(roleInfo.uiClothesId);
        // If the clothes row is missing, has no paths, or has "0" as its first path, nothing
        // loads, and the figure never appears or gets an animator.
        if (clothes == null || clothes.GetPath().Count == 0 || clothes.GetPath()[0] == "0")
        {
            MyLog.LogError("LoginAvatar: job " + roleInfo.uiPlayerJob + " clothes " + roleInfo.uiClothesId + " has no model");
            return;
        }
        m_pAvatarObj = new CObject(clothes.GetPath()[0]);
        m_pAvatarObj.Layer = AvatarLayer;
        // The model is named by its job id written as text.
        m_pAvatarObj.Name = roleInfo.uiPlayerJob.ToString();
        m_pAvatarObj.CallBack = new ObjectCallback(this.LoadAvatarCompleted);
        m_pAvatarObj.IsMemoryFactory = true;
        m_pAvatarObj.ObjectType = eObjectType.HomeAvatar;
        m_pAvatarObj.LoadObject();
    }

    private void LoadAvatarCompleted(GameObject o, params object[] args)
    {
        if (o == null)
        {
            return;
        }
        m_myTrans = o.transform;
        // For example, the faShi angle of 90 gives a -90° turn about y, which moves (0,0,-2.5) to
        // (2.5,0,0). Turning the parent by +90° brings that point back to the front place.
        float angle = StageAngle(GetLoginAvatarjob());
        Quaternion back = Quaternion.Euler(0f, -angle, 0f);
        m_myTrans.parent = m_parent;
        m_myTrans.localPosition = back * FrontPlace;
        // The 180° turn is combined with the turn back, so at every place the figure faces outward
        // from the stage centre.
        m_myTrans.localRotation = back * Quaternion.Euler(0f, 180f, 0f);
        m_myTrans.localScale = Vector3.one;
        Common.SetObjectAlllayer(o, AvatarLayer);
        o.SetActive(true);
        CharacterController ctrl = o.GetComponent<CharacterController>();
        if (ctrl != null)
        {
            ctrl.enabled = false;
        }

        Animator animator = o.GetComponent<Animator>();
        if (animator != null)
        {
            m_pAnimator = new CAnimator(animator);
            // This plays whatever pose was asked for while the model was still loading.
            EnterState(m_state);
        }
        else if (m_pPlayerLoader != null && !string.IsNullOrEmpty(m_pPlayerLoader.GetAmimatorPath()))
        {
            LoadHelp.LoadObject(string.Empty, m_pPlayerLoader.GetAmimatorPath(), ThreadPriority.Normal, LoadAnimatorCtrl);
        }

        // Weapons load only after the body exists, so Attach normally finds m_myTrans set.
        CEquipLoader weapon = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(m_roleInfo.uiWeaponId);
        if (weapon != null)
        {
            List<string> paths = weapon.GetPath();
            // The first path is the weapon on Bip01_Prop2 and the second is the one on
            // Bip01_Prop1. An empty path or "0" skips that hand.
            if (paths.Count > 0 && paths[0].Length > 0 && paths[0] != "0")
            {
                m_pLeftWeaponObj = LoadWeapon(paths[0], LoadLeftWeaponCompleted);
            }
            if (paths.Count > 1 && paths[1].Length > 0 && paths[1] != "0")
            {
                m_pRightWeaponObj = LoadWeapon(paths[1], LoadRightWeaponCompleted);
            }
        }
    }

    private CObject LoadWeapon(string path, ObjectCallback callback)
    {
        CObject weapon = new CObject(path);
        weapon.Layer = AvatarLayer;
        weapon.Name = path;
        weapon.CallBack = callback;
        weapon.IsMemoryFactory = true;
        weapon.ObjectType = eObjectType.Weapon;
        weapon.LoadObject();
        return weapon;
    }

    private void LoadLeftWeaponCompleted(GameObject o, params object[] args)
    {
        Attach(o, "Bip01_Prop2");
    }

    private void LoadRightWeaponCompleted(GameObject o, params object[] args)
    {
        Attach(o, "Bip01_Prop1");
    }

    private void Attach(GameObject o, string boneName)
    {
        if (o == null)
        {
            return;
        }
        // After Release, m_myTrans is null, so a weapon that arrives late is hidden instead of
        // being left unparented.
        if (m_myTrans == null)
        {
            o.SetActive(false);
            return;
        }
        Transform bone = Common.GetBone(m_myTrans, boneName);
        // If the bone is not found, the weapon hangs on the model root instead.
        o.transform.parent = bone != null ? bone : m_myTrans;
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
        Common.SetObjectAlllayer(o, AvatarLayer);
        o.SetActive(true);
    }

    private void LoadAnimatorCtrl(string interim, Object asset)
    {
        GameObject prefab = asset as GameObject;
        if (prefab == null || m_myTrans == null)
        {
            return;
        }
        Animator source = prefab.GetComponent<Animator>();
        if (source == null)
        {
            return;
        }
        Animator animator = m_myTrans.gameObject.AddComponent<Animator>();
        animator.runtimeAnimatorController = source.runtimeAnimatorController;
        animator.avatar = source.avatar;
        // With root motion off, the animations never move the figure away from its stage place.
        animator.applyRootMotion = false;
        m_pAnimator = new CAnimator(animator);
        EnterState(m_state);
    }

    /// <summary>
    /// Plays a pose of the stage. The pose and the turn back are played once and then go on into
    /// the standing pose and the idle.
    /// </summary>
    public void EnterState(eloginActionState state)
    {
        // The state is stored even without an animator, so the load callbacks can play it later.
        m_state = state;
        if (m_pAnimator == null)
        {
            return;
        }
        // The animation name is the enum name in lower case; for example, dengLu_Pos gives
        // "denglu_pos".
        string name = state.ToString().ToLower();
        switch (state)
        {
            case eloginActionState.dengLu_Pos:
                // dengLu_Pos plays once and then enters dengLu_PoseIdle, and degnlu_HuiWei plays
                // once and then enters dengLu_Idle. dengLu_null plays nothing, and every other
                // pose loops.
                m_pAnimator.PlayAction(name, 1f, false, OnActionFinished, new object[] { eloginActionState.dengLu_PoseIdle });
                break;
            case eloginActionState.degnlu_HuiWei:
                m_pAnimator.PlayAction(name, 1f, false, OnActionFinished, new object[] { eloginActionState.dengLu_Idle });
                break;
            case eloginActionState.dengLu_null:
                break;
            default:
                m_pAnimator.PlayAction(name, 1f, true);
                break;
        }
    }

    private void OnActionFinished(object[] parms)
    {
        // Only an eloginActionState in the first slot starts a next pose. Anything else ends the
        // chain.
        if (parms != null && parms.Length > 0 && parms[0] is eloginActionState)
        {
            EnterState((eloginActionState)parms[0]);
        }
    }

    public void Updata()
    {
        if (m_pAnimator != null)
        {
            m_pAnimator.Update();
        }
    }

    public CCharacterInfo GetRoleInfo()
    {
        return m_roleInfo;
    }

    public uint GetJobId()
    {
        // The result is 0 when there is no role info.
        return m_roleInfo != null ? m_roleInfo.uiPlayerJob : 0;
    }

    public uint GetJobID()
    {
        return GetJobId();
    }

    public uint GetLevel()
    {
        return m_roleInfo != null ? m_roleInfo.uiPlayerLevel : 0u;
    }

    public string GetJobName()
    {
        return m_pPlayerLoader != null ? m_pPlayerLoader.GetNpcName() : string.Empty;
    }

    public string GetJobInfo()
    {
        return m_pPlayerLoader != null ? m_pPlayerLoader.GetDescribe() : null;
    }

    /// <summary>
    /// The stage job of the role's job id.
    /// </summary>
    public CharacterJob GetLoginAvatarjob()
    {
        // Three job ids map to their own stage job. Any other id, including 0 when there is no
        // role, falls to shengwushi.
        switch (GetJobId())
        {
            case 11000001:
                return CharacterJob.chiKe;
            case 11000003:
                return CharacterJob.faShi;
            case 11000004:
                return CharacterJob.zhaohuanshi;
            default:
                return CharacterJob.shengwushi;
        }
    }

    /// <summary>
    /// How far the stage is turned when the job is shown (as LoginScene turns it).
    /// </summary>
    private static float StageAngle(CharacterJob job)
    {
        // shengwushi, and any other job, gets 0, so it stands at the front place unturned.
        switch (job)
        {
            case CharacterJob.chiKe:
                return 270f;
            case CharacterJob.faShi:
                return 90f;
            case CharacterJob.zhaohuanshi:
                return 180f;
            default:
                return 0f;
        }
    }

    public void Release(eObjectDestroyType type)
    {
        // The weapons are destroyed before the body. Clearing m_pAnimator makes Updata do nothing
        // afterwards.
        if (m_pLeftWeaponObj != null)
        {
            m_pLeftWeaponObj.DestroyGameObject(type);
            m_pLeftWeaponObj = null;
        }
        if (m_pRightWeaponObj != null)
        {
            m_pRightWeaponObj.DestroyGameObject(type);
            m_pRightWeaponObj = null;
        }
        if (m_pAvatarObj != null)
        {
            m_pAvatarObj.DestroyGameObject(type);
            m_pAvatarObj = null;
        }
        m_myTrans = null;
        m_pAnimator = null;
    }
}
