/*
 * Loads a soul model for a stage display, places it under the stage parent, then adds an animator
 * and optional bound particle effects. CreateMount calls Init with the ID and starts an async
 * model load through CObject. Its callback LoadAvatarCompleted places the model, marks stageLoad
 * done and requests the animator controller. That request's callback, LoadAnimatorControl, copies
 * the controller and avatar and marks moduleLoad done. Effect indices are kept in fields so
 * Release can queue them for destruction.
 */
using System;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class SoulLoading : StageLoading
{
    string avatarPath = string.Empty;
    GameObject avatarObj;
    CObject avatarLoadObj;
    CharacterController control;
    private uint m_SoulEffectIndex;

    public SoulLoading(bool bLoop, bool bLimit = true) : base(bLoop, bLimit)
    {
        StageType = eObjectType.Mount;
    }

    public GameObject AvatarObj
    {
        get { return avatarObj; }
        set { avatarObj = value; }
    }

    /// <summary>
    /// Init runs first because LoadMount reads avatarID from the souls table. The shengjie flag is
    /// set before loading starts because the load callback reads it. Index 0 puts the model at x =
    /// -1.
    /// </summary>
    public void CreateMount(uint mountID, uint skinId, bool shengjie = false)
    {
        Init(mountID);
        m_isShengjie = shengjie;
        LoadMount(0, skinId);
    }

    /// <summary>
    /// 设置在场景表现
    /// </summary>
    public void CreatEffect(uint id)
    {
        // A nonzero index means an earlier effect exists, so it is queued for destruction before
        // being replaced.
        if (m_effectIndex != 0)
        {
            SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_effectIndex);
        }

        CParticleLoader particleLoader = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(id);
        string bindPoint = particleLoader.GetBindPoint();
        // The effect binds to the bone named by the particle's bind point on avatarObj, so this
        // expects the model to be loaded already.
        m_effectIndex = SingletonObject<CParticleManager>.GetInst().CreateBindEffect(id, Common.GetBone(avatarObj.transform, bindPoint).gameObject, false, false);
    }

    public void CreateBackStage(string stageEquip = null)
    {
        CreateStage(stageEquip);
    }

    private void LoadMount(int index, uint skinId)
    {
        CSoulsLoader soulInfo = SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().GetStaticInfo(avatarID);

        CSkinLoader skinInfo = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinId);

        // If either table entry is missing, nothing loads and no load states are added.
        if (soulInfo == null || skinInfo == null)
        {
            return;
        }
        avatarPath = skinInfo.SkinModelPath;
        
        // Both states start false; stageLoad is set true in LoadAvatarCompleted and moduleLoad in
        // LoadAnimatorControl.
        AddLoadState(eStageLoadState.stageLoad, false);
        AddLoadState(eStageLoadState.moduleLoad, false);
        avatarLoadObj = new CObject(avatarPath);
        avatarLoadObj.Name = soulInfo.soulsName;
        avatarLoadObj.CallBack = LoadAvatarCompleted;
        // The callback reads these back as args[0] for placement and args[1] for the skin effect.
        avatarLoadObj.Args = new object[] { index, skinId };
        avatarLoadObj.IsMemoryFactory = true;
        avatarLoadObj.ObjectType = StageType;
        avatarLoadObj.Layer = 11;
        avatarLoadObj.LoadObject();
        Modelpath = avatarPath;
    }

    public void RecoverPetObj()
    {
        // Expects a load to have started, since avatarLoadObj is only created in LoadMount.
        avatarLoadObj.DestroyGameObject(eObjectDestroyType.Memory);
    }

    private void LoadAvatarCompleted(GameObject o, params object[] args)
    {
        if (o == null)
            return;
        int i = MyConvert_Convert.ToInt32(args[0]);
        // Each index step moves the model 20 units along x: index 0 gives x = -1, and index 1
        // gives 19.
        localPosition = new Vector3((float)(i * 20 - 1), -2.2f, 8f);
        localRotation = Quaternion.Euler(new Vector3(0f, 170f, 0f));
        control = o.GetComponent<CharacterController>();
        o.transform.eulerAngles = Vector3.zero;
        SoulRotate s = o.GetComponent<SoulRotate>();
        if (s == null)
        {
            s = o.AddComponent<SoulRotate>();
        }
        s.enabled = true;
        if (control != null)
        {
            // The controller stays disabled while the model is displayed; Release enables it again
            // before destroying the object.
            control.enabled = false;
        }
        avatarObj = o;
        avatarObj.transform.parent = GetParent;
        avatarObj.transform.localPosition = localPosition;
        avatarObj.transform.localRotation = localRotation;
        avatarObj.transform.localScale = Vector3.one;
        DynamicShader.ReplaceUnSupportShader(avatarObj);

        // The animator asset path comes from the model path, so "a_model" becomes "a_ctrl".
        string animatorPath = avatarPath.Replace("_model", "_ctrl");
        LoadHelp.LoadObject("animator", animatorPath, ThreadPriority.Normal, LoadAnimatorControl);
        SetLoadState(eStageLoadState.stageLoad, true);

        CSoulsLoader info = SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().GetStaticInfo(avatarID);
        if (info == null)
            return;
        uint skinId = MyConvert_Convert.ToUInt32(args[1]);
        uint skinEffectId = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinId).GetSkinEffectId();
        // A zero effect id returns here, which also skips the shengjie effect below.
        if (skinEffectId == 0)
        {
            return;
        }

        CParticleLoader particleLoader = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(skinEffectId);
        string bindPoint = particleLoader.GetBindPoint();
        m_SoulEffectIndex = SingletonObject<CParticleManager>.GetInst().CreateBindEffect(skinEffectId, Common.GetBone(avatarObj.transform, bindPoint).gameObject, false, false);

        //超神时播特效
        if (m_isShengjie)
        {
            // The flag is cleared so the extra effect plays only once per CreateMount.
            m_isShengjie = false;
            CreatEffect(70000111);
        }
    }

    private void LoadAnimatorControl(string interim, UnityEngine.Object asset)
    {
        // The loaded asset only serves as a template; if it has no Animator, moduleLoad is never
        // set true.
        GameObject parent = (GameObject)asset;
        Animator sample = parent.GetComponent<Animator>();
        if (sample == null)
        {
            return;
        }
        Animator animator = avatarObj.GetComponent<Animator>();
        if (animator == null)
        {
            animator = avatarObj.AddComponent<Animator>();
        }
        animator.enabled = true;
        animator.runtimeAnimatorController = sample.runtimeAnimatorController;
        animator.avatar = sample.avatar;
        // Root motion is off so animations cannot move the model from the position set on load.
        animator.applyRootMotion = false;
        myAnimator = new CAnimator(animator);
        myAnimator.PlayAction("idle", 1);
        SetLoadState(eStageLoadState.moduleLoad, true);

    }

    private bool m_isShengjie = false;
    /// <summary>
    /// Index of the effect made by CreatEffect; 0 means none.
    /// </summary>
    private uint m_effectIndex = 0;

    /// <summary>
    /// Queues the scene effect, enables the controller again, destroys the model with the given
    /// type and queues the skin effect, all before the base release.
    /// </summary>
    public override void Release(eObjectDestroyType destroyType)
    {
        if (m_effectIndex != 0)
        {
            SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_effectIndex);
        }
        if (avatarLoadObj != null)
        {
            if (control != null)
            {
                control.enabled = true;
            }

            avatarLoadObj.DestroyGameObject(destroyType);
            SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_SoulEffectIndex);
        }
        base.Release(destroyType);
    }
}
