/*
 * Builds a partner character for display in a stage by loading its model, animator controller,
 * weapons, weapon textures and particle effects asynchronously from static config records.
 * Loadpartner registers the Model and Ctrl load states and starts the model load. Its completion
 * callback places the model and then starts the weapon chain, the ground effects and the animator
 * load, and each callback marks its own state through SetLoadState. A weapon may load its texture
 * first, and that texture's callback then loads the weapon model. Release tears everything down
 * and sets a deleted flag that late weapon callbacks check before attaching.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


class BuddiesLoading : StageLoading
{
    /// <summary>
    /// Model resource path from the partner record; LoadAvatarCompleted derives the animator
    /// controller path from it by swapping "_model" for "_ctrl".
    /// </summary>
    string avatarPath = string.Empty;

    GameObject avatarObj;
    /// <summary>
    /// Loader handle for the model; once set, Loadpartner only reactivates it instead of loading
    /// again, and Release returns it to the memory pool.
    /// </summary>
    CObject avatarLoadObj;
    /// <summary>
    /// Controller found on the loaded model; it is kept disabled while the model is displayed and
    /// is enabled again in Release before the model is pooled.
    /// </summary>
    CharacterController control;

    CObject m_leftWeaponTexture;
    CObject m_rigthWeaponTexture;


    protected CObject weaponRight;
    protected CObject weaponLeft;

    private bool m_bDeleted; // 标识是否已经销毁
    /// <summary>
    /// Weapon equip id copied from the partner record in Loadpartner; it is read only after the
    /// model has loaded, in LoadWeapon.
    /// </summary>
    uint uiWeaponId;
    /// <summary>
    /// Handle of the bone-bound effect from CreatEffect; 0 means no such effect is active.
    /// </summary>
    uint m_effectIndex;
    /// <summary>
    /// Handles of the ground effects from ShowParticle; each call replaces the whole list.
    /// </summary>
    List<uint> particleList = new List<uint>();
	
    public BuddiesLoading(bool bLoop = true, bool bLimit = true) : base(bLoop, bLimit)
    {
        m_bDeleted = false;
        StageType = eObjectType.Partner;
    }

    public void InitPartner(uint partnerId,int index)
    {
        // Init runs before Loadpartner, which looks up the partner record by avatarID.
        Init(partnerId);
        Loadpartner(index);
    }

    /// <summary>
    /// 创建宠物
    /// </summary>
    /// <param name="partnerId"></param>
    public void CreatePartner(uint partnerId, float rotationX = 0, float rotationY = 120, float rotationZ = 0)
    {
        Init(partnerId);
        // Cleared so that the weapon callbacks of this new load are not discarded after an earlier
        // Release has set it.
        m_bDeleted = false;
		
        Loadpartner(0, rotationX, rotationY, rotationZ);
    }

    /// <summary>
    /// 创建背景
    /// </summary>
    public void CreateBackStage(string stageEquip = null)
    {
        CreateStage(stageEquip);
    }
    /// <summary>
    /// 创建特效
    /// </summary>
    /// <param name="id"></param>
    public void CreatEffect(uint id)
    {
        // Only one bound effect is kept, so the previous one is queued for destruction before the
        // new one is created.
        if (m_effectIndex != 0)
        {
            CParticleManager.GetInst().AddDestroyParticle(m_effectIndex);
        }
        CParticleLoader pLoader = CClientSystem<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(id);
        string bindheight = pLoader.GetBindPoint();
        // Needs the model loaded, because the effect is bound to the avatar bone named by the
        // particle record's bind point.
        m_effectIndex = CParticleManager.GetInst().CreateBindEffect(id, Common.GetBone(avatarObj.transform, bindheight).gameObject);

    }
    #region 战魂
    /// <summary>
    /// 加载战魂
    /// </summary>
    /// <param name="index">位置</param>
    void Loadpartner(int index,float rotationX = 0, float rotationY = 120, float rotationZ = 0)
    {

        // Repeated calls reuse the existing model by reactivating it; the index and rotation
        // arguments are then ignored and no load state is added.
        if (avatarLoadObj != null)
        {
            avatarLoadObj.gameCObject.SetActive(true);
            return;
        }
        CPartnerLoader petLoader = CClientSystem<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(avatarID);
        // With no partner record, no load states are added and nothing loads.
        if (petLoader == null)
        {
            return;
        }
        avatarPath = petLoader.modelRes;

        // Both states stay pending until LoadAvatarCompleted and LoadAnimatorControl mark them
        // with SetLoadState.
        AddLoadState((int)eLoadStageMode.Model);
        AddLoadState((int)eLoadStageMode.Ctrl);

        avatarLoadObj = new CObject(avatarPath);
        avatarLoadObj.Name = petLoader.name;
        avatarLoadObj.CallBack = LoadAvatarCompleted;
        // Placement values travel with the request and come back as args in LoadAvatarCompleted,
        // where args[1] to args[3] are cast back to float.
        avatarLoadObj.Args = new object[] { index, rotationX, rotationY, rotationZ };
        avatarLoadObj.IsMemoryFactory = true;
        avatarLoadObj.ObjectType = StageType;
         avatarLoadObj.Layer = (int)eObjectLayerType.PartnerAvatar;
        uiWeaponId = petLoader.weaponID;
        avatarLoadObj.LoadObject();
        Modelpath = avatarPath;
    }
    #endregion

    public void RecoverPetObj()
    {
        // Pools the model but keeps avatarLoadObj, so a later Loadpartner takes its reactivate
        // path.
        avatarLoadObj.DestroyGameObject(eObjectDestroyType.Memory);
    }

    void LoadAvatarCompleted(GameObject o, params object[] args)
    {
        if (o == null)
        {
            // A failed load returns before SetLoadState, which leaves the Model state pending.
            return;
        }
        int index = MyConvert_Convert.ToInt32(args[0]);

        // Each slot sits 20 units further along x: index 0 gives x = -1, index 1 gives 19 and
        // index 2 gives 39, while y and z stay fixed.
        localPosition = new Vector3(index * 20-1, -2.75f, 9);
        localRotation = Quaternion.Euler(new Vector3((float)args[1],(float)args[2], (float)args[3]));

        DynamicShader.SetMaterialToToonOutline(o, eNpcRenderType.SkinMeshRender);
        control = o.GetComponent<CharacterController>();

        o.transform.eulerAngles = Vector3.zero;

        SoulRotate sr = o.GetComponent<SoulRotate>();
        if (sr == null)
        {
            o.AddComponent<SoulRotate>();
        }
        // Disabled while shown; Release enables it again before returning the model to the pool.
        if (control != null)
            control.enabled = false;

        avatarObj = o;

        // Local position and rotation are applied after parenting, so they are relative to the
        // stage parent.
        avatarObj.transform.parent = GetParent;
        avatarObj.transform.localPosition = localPosition;
        avatarObj.transform.localRotation = localRotation;
        avatarObj.transform.localScale = Vector3.one;

        // Weapons, effects and animator all need avatarObj, so they start only here, once the
        // model exists.
        LoadWeapon();
        ShowParticle(avatarID);
        // For example, a path "a_model" becomes "a_ctrl"; the animator result arrives later in
        // LoadAnimatorControl.
        string ctrl = avatarPath.Replace("_model", "_ctrl");

        LoadHelp.LoadObject("animator", ctrl, ThreadPriority.Normal, LoadAnimatorControl);


        SetLoadState((int)eLoadStageMode.Model);

    }
    #region 加载显示特效
    public void ShowParticle(uint partnerId)
    {
        // Old ground effects are queued for destruction before the new ones replace the list.
        for (int i = 0; i < particleList.Count; i++)
        {
            CParticleManager.GetInst().AddDestroyParticle(particleList[i]);
        }

        CPartnerLoader petInfo = CClientSystem<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(partnerId);
        List<uint> newList = new List<uint>();

        for (int i = 0; i < petInfo.texiao.Count; i++)
        {
            uint effectID = petInfo.texiao[i];
            // Zero entries in the effect list are skipped, so the handle list can be shorter than
            // texiao.
            if (effectID != 0)
            {
                uint index = CParticleManager.GetInst().CreateGroundEffect(effectID, avatarObj.transform, true);
                newList.Add(index);
            }
        }
        particleList=newList;
    }
    //清除特效
    void ReleaseParticle()
    {
        // Queues every current ground effect for destruction; Release calls this.
        for (int i = 0; i < particleList.Count; i++)
        {
            CParticleManager.GetInst().AddDestroyParticle(particleList[i]);
        }
    }
    #endregion
    #region 加载动作控制器
    void LoadAnimatorControl(string interim, UnityEngine.Object asset)
    {
        // The loaded asset serves only as a source of a controller and an avatar, which are copied
        // onto the model's own Animator.
        GameObject pObj = (GameObject)asset;
        Animator ctrl = pObj.GetComponent<Animator>();
        if (ctrl == null)
        {
            // If the asset has no Animator, this returns before the Ctrl state is marked.
            return;
        }
        Animator animator = avatarObj.GetComponent<Animator>();
        if (animator == null)
        {
            animator = avatarObj.AddComponent<Animator>();
        }
        animator.enabled = true;
        animator.runtimeAnimatorController = ctrl.runtimeAnimatorController;
        animator.avatar = ctrl.avatar;

        myAnimator = new CAnimator(animator,(int)AvatarMask.Animation);
        myAnimator.PlayAction("idle",1);
        
        
        SetLoadState((int)eLoadStageMode.Ctrl);
    }
    #endregion

    public override void Release(eObjectDestroyType destroyType)
    {
        // Each effect, weapon and texture handle is reset after it is destroyed, so a repeated
        // Release skips it.
        if (m_effectIndex != 0)
        {
            CParticleManager.GetInst().AddDestroyParticle(m_effectIndex);
            m_effectIndex = 0;
        }
        if (weaponLeft != null)
        {
            weaponLeft.DestroyGameObject(eObjectDestroyType.Memory);
            weaponLeft = null;
        }
        if (weaponRight != null)
        {
            weaponRight.DestroyGameObject(eObjectDestroyType.Memory);
            weaponRight = null;
        }
        if (m_leftWeaponTexture != null)
        {
            m_leftWeaponTexture.DestroyGameObject(eObjectDestroyType.Memory);
            m_leftWeaponTexture = null;
        }
        if (m_rigthWeaponTexture != null)
        {
            m_rigthWeaponTexture.DestroyGameObject(eObjectDestroyType.Memory);
            m_rigthWeaponTexture = null;
        }
        if (avatarLoadObj != null)
        {
            if (control != null)
                control.enabled = true;

            avatarLoadObj.DestroyGameObject(eObjectDestroyType.Memory);
            avatarObj = null;
        }
        // Weapon loads that finish after this point are dropped by the m_bDeleted checks in the
        // completion callbacks.
        m_bDeleted = true;
        ReleaseParticle();
        base.Release(destroyType);
    }

    #region 加载武器
    void LoadWeapon()
    {
        LoadWeaponTexture(uiWeaponId);
    }
    void LoadWeaponTexture(uint weaponID)
    {

        CEquipLoader equipData = null;
        equipData = CClientSystem<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(weaponID);

        // With no equip record, both weapon states are marked done so they do not hold up loading.
        if (equipData == null)
        {
            SetLoadState((int)eLoadStageMode.LeftWeapon);
            SetLoadState((int)eLoadStageMode.RightWeapon);
            return;
        }

        List<string> texturePath = equipData.GetTexturePath();
        List<string> strPath = equipData.GetPath();
        int iPath = strPath.Count;

        // With exactly two texture paths, each side that has a model path and whose texture is not
        // "0" loads its texture first; the side and the model path ride in Args to
        // LoadWeaponTextureComplete.
        if (texturePath != null && texturePath.Count == 2)
        {
            if (iPath >= 1 && !texturePath[0].Equals("0"))
            {
                m_leftWeaponTexture = new CObject(texturePath[0]);

                m_leftWeaponTexture.IsMemoryFactory = true;
                m_leftWeaponTexture.Args = new object[] { true,strPath[0] };
                m_leftWeaponTexture.ObjectType = eObjectType.Texture;
                m_leftWeaponTexture.CallBack = LoadWeaponTextureComplete;
                m_leftWeaponTexture.LoadObject();
            }
            if (iPath >= 2 && !texturePath[1].Equals("0"))
            {
                m_rigthWeaponTexture = new CObject(texturePath[1]);
                m_rigthWeaponTexture.IsMemoryFactory = true;
                m_rigthWeaponTexture.Args = new object[] { false,strPath[1] };
                m_rigthWeaponTexture.ObjectType = eObjectType.Texture;
                m_rigthWeaponTexture.CallBack = LoadWeaponTextureComplete;
                m_rigthWeaponTexture.LoadObject();
            }
        }
        else
        {
            // Without a texture pair, the outcome follows the model path count: 0 marks both sides
            // done, 1 loads only the left side and marks the right done, and 2 loads both; a "0"
            // entry marks its side done instead of loading.
            if (iPath <= 0)
            {
                SetLoadState((int)eLoadStageMode.LeftWeapon);
                SetLoadState((int)eLoadStageMode.RightWeapon);
            }
            else if (iPath <= 1)
            {
                if (strPath[0].Equals("0"))
                {
                    SetLoadState((int)eLoadStageMode.LeftWeapon);
                }
                else
                {
                    LoadWeapon(true, strPath[0]);
                }
                SetLoadState((int)eLoadStageMode.RightWeapon);
            }
            else if (iPath <= 2)
            {
                if (strPath[0].Equals("0"))
                {
                    SetLoadState((int)eLoadStageMode.LeftWeapon);
                }
                else
                {
                    LoadWeapon(true, strPath[0]);
                }

                if (strPath[1].Equals("0"))
                {
                    SetLoadState((int)eLoadStageMode.RightWeapon);
                }
                else
                {
                    LoadWeapon(false, strPath[1]);
                }
            }
        }


    }

    /// <summary>
    /// Runs when a weapon texture has loaded and starts the matching weapon model; the weapon
    /// completion callback reads the texture object later.
    /// </summary>
    void LoadWeaponTextureComplete(GameObject obj, params object[] args)
    {
        bool left = (bool)args[0];
        string path = (string)args[1];
        LoadWeapon(left, path);
    }
	
    public void LoadWeapon(bool left, string path)
    {
        // "0" means no weapon on that side, so that side is marked done at once.
        if(path.Equals("0"))
        {
            if (left)
            {
                SetLoadState((int)eLoadStageMode.LeftWeapon);
            }
            else
            {
                SetLoadState((int)eLoadStageMode.RightWeapon);
            }
            return;
        }
        if (left)
        {
            // A previous weapon on the same side is pooled before its handle is replaced.
            if (weaponLeft != null)
            {
                weaponLeft.DestroyGameObject(eObjectDestroyType.Memory);
            }
            weaponLeft = new CObject(path);
            weaponLeft.CallBack = LoadWeaponLeftCompleted;
            weaponLeft.IsMemoryFactory = true;
            weaponLeft.ObjectType = eObjectType.Weapon;
            weaponLeft.Layer = (int)eObjectLayerType.PartnerAvatar;
            weaponLeft.LoadObject();
        }
        else
        {
            if (weaponRight != null)
            {
                weaponRight.DestroyGameObject(eObjectDestroyType.Memory);
            }
            weaponRight = new CObject(path);
            weaponRight.CallBack = LoadWeaponRightCompleted;
            weaponRight.IsMemoryFactory = true;
            weaponRight.ObjectType = eObjectType.Weapon;
            weaponRight.Layer = (int)eObjectLayerType.PartnerAvatar;
            weaponRight.LoadObject();
        }
    }
    public virtual void LoadWeaponLeftCompleted(GameObject weapon, params object[] args)
    {
        // Callbacks that arrive after Release find avatarObj null or m_bDeleted true and drop the
        // weapon without marking its state.
        if (avatarObj == null)
        {
            return;
        }
        if (m_bDeleted)
        {
            // 已经被销毁了
            return;
        }
        // The left weapon prefers Bip01_Prop2 and falls back to Bip01_Prop1; the right callback
        // uses the opposite order.
        Transform bone = Common.GetBone(avatarObj.transform, "Bip01_Prop2");
        if (bone == null)
        {
            bone = Common.GetBone(avatarObj.transform, "Bip01_Prop1");
        }
        weapon.transform.parent = bone;

        // Reset so the weapon sits at the bone origin, aligned with the bone and at unit scale.
        weapon.transform.localPosition = Vector3.zero;
        weapon.transform.localRotation = Quaternion.identity;
        weapon.transform.localScale = Vector3.one;
        DynamicShader.ReplaceUnSupportShader(weapon);

        // The texture applies only when this side loaded one first in LoadWeaponTexture.
        if (m_leftWeaponTexture != null)
        {
            weapon.renderer.material.mainTexture = m_leftWeaponTexture.PTexture2D;
        }
        if (avatarObj != null)
        {
            DynamicShader.SetMaterialToToonOutline(weapon, eNpcRenderType.MeshRender);
        }
        SetLoadState((int)eLoadStageMode.LeftWeapon);
    }
    public virtual void LoadWeaponRightCompleted(GameObject weapon, params object[] args)
    {
        if (avatarObj == null)
        {
            return;
        }

        if (m_bDeleted)
        {
            // 已经被销毁了
            return;
        }
        // Mirrors the left callback with the bone preference swapped: Bip01_Prop1 first, then
        // Bip01_Prop2.
        Transform bone = Common.GetBone(avatarObj.transform, "Bip01_Prop1");
        if (bone == null)
        {
            bone = Common.GetBone(avatarObj.transform, "Bip01_Prop2");
        }
        weapon.transform.parent = bone;

        weapon.transform.localPosition = Vector3.zero;
        weapon.transform.localRotation = Quaternion.identity;
        weapon.transform.localScale = Vector3.one;
        DynamicShader.ReplaceUnSupportShader(weapon);
        if (m_rigthWeaponTexture != null)
        {
            weapon.renderer.material.mainTexture = m_rigthWeaponTexture.PTexture2D;
        }
        if (avatarObj != null)
        {
            DynamicShader.SetMaterialToToonOutline(weapon, eNpcRenderType.MeshRender);
        }
        SetLoadState((int)eLoadStageMode.RightWeapon);
    }
    #endregion
}
