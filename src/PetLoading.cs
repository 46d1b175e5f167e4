/*
 * Shows a pet on a display stage. CreatePet takes the model path from the skin row, or from the
 * pet row when there is no skin row, and hands it with the matching "_ctrl" path to the base
 * loader. When the base reports the model loaded, OnModelLoaded makes sure a SoulRotate is enabled
 * on it. It then binds the skin effect, the ascension effect once, and any effects asked for
 * before the model existed. Every handle CreateBindEffect returns is kept, so Release can pass
 * them to CParticleManager before the base release runs.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// A pet on a display stage in one of its skins, turnable by dragging, with the skin's effect
/// and, when it has just ascended, the ascension effect.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class PetLoading : StageLoading
{
    // played on a pet that has just ascended
    private const uint ASCEND_EFFECT = 70000111;

    private uint m_skinID;
    /// <summary>
    /// This is cleared once the ascension effect has been played, so a later model load does not
    /// replay it.
    /// </summary>
    private bool m_shengjie;
    private List<uint> m_effects = new List<uint>();
    /// <summary>
    /// Effect ids asked for before the model exists wait here until OnModelLoaded.
    /// </summary>
    private List<uint> m_pendingEffects = new List<uint>();

    public PetLoading(bool bLoop, bool bLimit = true) : base(bLoop, bLimit)
    {
        StageType = eObjectType.Pet;
    }

    public GameObject AvatarObj
    {
        get { return StageModel; }
    }

    public void CreatePet(uint petID, uint skinID, bool shengjie)
    {
        Init(petID);
        m_skinID = skinID;
        m_shengjie = shengjie;
        CPetLoader petLoader = SingletonObject<CStaticDownload<CPetLoader>>.GetInst().GetStaticInfo(petID);
        CSkinLoader skinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinID);
        // The skin row wins over the pet row. An empty path or "0" loads nothing.
        string path = skinLoader != null ? skinLoader.SkinModelPath : (petLoader != null ? petLoader.GetPath() : null);
        if (string.IsNullOrEmpty(path) || path == "0")
        {
            MyLog.LogError("PetLoading: no model for pet " + petID + " skin " + skinID);
            return;
        }
        // The display name is the pet row's name, or the pet id as text when there is no pet row.
        LoadModel(path, petLoader != null ? petLoader.GetPetName() : petID.ToString(), path.Replace("_model", "_ctrl"));
    }

    /// <summary>
    /// Plays an effect on the pet, at the bone its particle row names; waits for the model.
    /// </summary>
    public void CreatEffect(int id)
    {
        if (StageModel == null)
        {
            // The int id is cast to uint unchanged for positive ids.
            m_pendingEffects.Add((uint)id);
            return;
        }
        BindEffect((uint)id);
    }

    public override void Release(eObjectDestroyType destroyType)
    {
        // Effects are handed over for destruction before the base release runs.
        for (int i = 0; i < m_effects.Count; i++)
        {
            SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_effects[i]);
        }
        m_effects.Clear();
        m_pendingEffects.Clear();
        base.Release(destroyType);
    }

    protected override void OnModelLoaded(GameObject model)
    {
        SoulRotate rotate = model.GetComponent<SoulRotate>();
        if (rotate == null)
        {
            rotate = model.AddComponent<SoulRotate>();
        }
        rotate.enabled = true;

        CSkinLoader skinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(m_skinID);
        if (skinLoader != null && skinLoader.GetSkinEffectId() != 0)
        {
            BindEffect(skinLoader.GetSkinEffectId());
        }
        if (m_shengjie)
        {
            m_shengjie = false;
            BindEffect(ASCEND_EFFECT);
        }
        // Pending effects play after the skin and ascension effects, in the order they were asked
        // for.
        for (int i = 0; i < m_pendingEffects.Count; i++)
        {
            BindEffect(m_pendingEffects[i]);
        }
        m_pendingEffects.Clear();
    }

    private void BindEffect(uint id)
    {
        CParticleLoader particleLoader = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(id);
        if (particleLoader == null)
        {
            MyLog.LogError("PetLoading: no effect " + id);
            return;
        }
        // The effect binds to the bone its particle row names, or to the model root if that bone
        // is missing.
        Transform bone = Common.GetBone(StageModel.transform, particleLoader.GetBindPoint());
        GameObject parent = bone != null ? bone.gameObject : StageModel;
        m_effects.Add(SingletonObject<CParticleManager>.GetInst().CreateBindEffect(id, parent, false, false));
    }
}
