/*
 * Loads a player character for a display stage from equipment tables: the clothes row gives the
 * body model, the job row its animator controller, and the weapon row up to two weapon models.
 * CreateAvatar prepares the stage and starts the body load, keeping the weapon paths until
 * OnModelLoaded loads each weapon, whose callback parents it to its hand bone. Release destroys
 * both weapons before the base release; a weapon that finishes after the model is gone is
 * destroyed instead of attached.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// A player character on a display stage: the body of its clothes, the animator of its job and
/// its weapons in the hands (left on Bip01_Prop2, right on Bip01_Prop1).
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class AvatarLoading : StageLoading
{
    private CObject m_leftWeapon;
    private CObject m_rightWeapon;
    private List<string> m_weaponPath;
    private bool m_bRotate;

    public AvatarLoading(bool bLoop, bool bLimit = true) : base(bLoop, bLimit)
    {
        StageType = eObjectType.HomeAvatar;
        // Default placement of the model until LocalAvatarPosition is set.
        localPosition = new Vector3(0f, -0.8f, 3.5f);
    }

    /// <summary>
    /// The transform of the stage camera.
    /// </summary>
    public Transform CameraTrans
    {
        get { return GetCamera != null ? GetCamera.transform : null; }
    }

    public Vector3 LocalAvatarPosition
    {
        set
        {
            localPosition = value;
            // Re-places the model at once, so the new offset also applies to a model already
            // loaded.
            PlaceModel();
        }
    }

    public Vector3 LocalAvatarRotation
    {
        set
        {
            localRotation = Quaternion.Euler(value);
            PlaceModel();
        }
    }

    public Vector3 LocalAvatarScale
    {
        set { ModelScale = value; }
    }

    /// <summary>
    /// Shows the player's own character as it is dressed now.
    /// </summary>
    public void InitAvatar(CPlayer player)
    {
        stHomeAvatarInfo info = player.GetHomeAvatarInfo();
        CreateAvatar(null, info.uiPlayerJob, info.uiClothesID, info.uiWeaponID, false);
    }

    /// <summary>
    /// Shows an arena opponent.
    /// </summary>
    public void CreateAvatar(EnemyInfoData enemy)
    {
        CreateAvatar(null, enemy.uiJob, enemy.uiEquipID, enemy.uiWeaponID, false);
    }

    /// <summary>
    /// Shows a character of job in the clothes and weapon given (equipment ids), on the stage
    /// model strStage if one is named. With bRotate the player can turn it by dragging.
    /// </summary>
    public void CreateAvatar(string strStage, uint job, uint clothes, uint weapon, bool bRotate)
    {
        Init(job);
        if (!string.IsNullOrEmpty(strStage))
        {
            CreateStage(strStage);
        }
        m_bRotate = bRotate;

        CEquipLoader clothesLoader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(clothes);
        List<string> bodyPath = clothesLoader != null ? clothesLoader.GetPath() : null;
        // Without a body path nothing is loaded, not even the weapons; "0" counts as no model.
        if (bodyPath == null || bodyPath.Count == 0 || bodyPath[0] == "0")
        {
            MyLog.LogError("AvatarLoading: no model for clothes " + clothes);
            return;
        }
        CEquipLoader weaponLoader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(weapon);
        // Kept for OnModelLoaded, since the weapons are attached only once the body exists; entry
        // 0 is the left weapon, entry 1 the right.
        m_weaponPath = weaponLoader != null ? weaponLoader.GetPath() : null;

        CPlayerLoader playerLoader = SingletonObject<CStaticDownload<CPlayerLoader>>.GetInst().GetStaticInfo(job);
        // May be null when the job row is missing; the model is loaded regardless.
        string ctrlPath = playerLoader != null ? playerLoader.GetAmimatorPath() : null;
        LoadModel(bodyPath[0], job.ToString(), ctrlPath);
    }

    /// <summary>
    /// The weapons are separate objects from the body, so they are destroyed here before the base
    /// release.
    /// </summary>
    public override void Release(eObjectDestroyType destroyType)
    {
        if (m_leftWeapon != null)
        {
            m_leftWeapon.DestroyGameObject(destroyType);
            m_leftWeapon = null;
        }
        if (m_rightWeapon != null)
        {
            m_rightWeapon.DestroyGameObject(destroyType);
            m_rightWeapon = null;
        }
        base.Release(destroyType);
    }

    protected override void OnModelLoaded(GameObject model)
    {
        // The check avoids adding SoulRotate twice to the same model.
        if (m_bRotate && model.GetComponent<SoulRotate>() == null)
        {
            model.AddComponent<SoulRotate>();
        }
        if (m_weaponPath == null)
        {
            return;
        }
        if (m_weaponPath.Count > 0 && m_weaponPath[0] != "0")
        {
            m_leftWeapon = LoadWeapon(m_weaponPath[0], LoadLeftWeaponCompleted);
        }
        if (m_weaponPath.Count > 1 && m_weaponPath[1] != "0")
        {
            m_rightWeapon = LoadWeapon(m_weaponPath[1], LoadRightWeaponCompleted);
        }
    }

    private CObject LoadWeapon(string path, ObjectCallback callback)
    {
        CObject weapon = new CObject(path);
        weapon.ObjectType = eObjectType.Weapon;
        weapon.IsMemoryFactory = true;
        // The weapon takes the stage parent's layer, the same one the character is on.
        weapon.Layer = GetParent.gameObject.layer;
        weapon.CallBack = callback;
        weapon.LoadObject();
        return weapon;
    }

    private void LoadLeftWeaponCompleted(GameObject o, params object[] args)
    {
        AttachWeapon(o, m_leftWeapon, "Bip01_Prop2");
    }

    private void LoadRightWeaponCompleted(GameObject o, params object[] args)
    {
        AttachWeapon(o, m_rightWeapon, "Bip01_Prop1");
    }

    private void AttachWeapon(GameObject o, CObject weapon, string boneName)
    {
        if (o == null)
        {
            return;
        }
        if (StageModel == null)
        {
            // the character went away while the weapon was loading
            if (weapon != null)
            {
                weapon.DestroyGameObject(eObjectDestroyType.Memory);
            }
            return;
        }
        // A missing bone falls back to the model root, so the weapon still follows the character.
        Transform bone = Common.GetBone(StageModel.transform, boneName);
        o.transform.parent = bone != null ? bone : StageModel.transform;
        // Zeroing the local transform puts the weapon at the bone's pivot, aligned and unscaled
        // relative to it.
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
    }
}
