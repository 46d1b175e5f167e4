/*
 * Loads one UI particle effect by id and attaches it under a parent object. The constructor looks
 * up the effect's static row, and when there is no row the state becomes None. LoadUIEffect starts
 * an asynchronous load. Its callback parents, activates and resets the object, marks LoadComplete,
 * and then runs the caller's delegate. Release hides and destroys the loaded object, returns the
 * state to UnLoad, and drops the delegate.
 */
using System;
using UnityEngine;
using XLua;

/// <summary>
/// UIEFFECT负责loading，释放
/// </summary>
[Hotfix]
[LuaCallCSharp]
public class CUIEffectLoading
{
    public enum EffectType
    {
        Loading,
        LoadComplete,
        UnLoad,
        // No effect row for the id: there is nothing to load.
        None,
        /// <summary>
        /// The aliases share the underlying values, so LoadIng and LoadWaiting compare equal to
        /// Loading, and Empty equals None.
        /// </summary>
        LoadIng = Loading,
        LoadWaiting = Loading,
        Empty = None
    }


    public delegate void EffectLoadCompleteDelegate(params object[] args);
    public EffectLoadCompleteDelegate OnEffectLoadComplete;

    private CObject m_ParticleObj;
    private CUIEffectLoader effectInfo;

    private GameObject parentObj;
    private GameObject effectObj;
    /// <summary>
    /// When the row exists, the state stays UnLoad after construction, and only LoadUIEffect moves
    /// it to Loading.
    /// </summary>
    private EffectType effectState = EffectType.UnLoad;

    private uint effectID;

    public CUIEffectLoading(uint effectID, GameObject parent, EffectLoadCompleteDelegate callback = null, params object[] args)
    {
        effectInfo = SingletonObject<CStaticDownload<CUIEffectLoader>>.GetInst().GetStaticInfo(effectID);

        this.effectID = effectID;
        this.parentObj = parent;
        this.OnEffectLoadComplete = callback;
        if(effectInfo == null)
        {
            effectState = EffectType.None;
            return;
        }
    }

    public void LoadUIEffect(params object[] args)
    {
        effectState = EffectType.Loading;
        m_ParticleObj = new CObject(effectInfo.EffectPath);
        if (parentObj != null)
        {
            m_ParticleObj.Layer = parentObj.layer;
        }
        m_ParticleObj.CallBack = LoadUIEffectCompleted;
        m_ParticleObj.ObjectType = eObjectType.Particle;
        m_ParticleObj.Args = args;
        m_ParticleObj.IsMemoryFactory = true;
        // The object name is the path with the effect folder prefix removed, so
        // "resources/uiresources/effect/fx_hit" becomes "fx_hit".
        m_ParticleObj.Name = effectInfo.EffectPath.Replace("resources/uiresources/effect/", string.Empty);
        m_ParticleObj.LoadObject();
    }

    /// <summary>
    /// load complete, attach the effect to its parent
    /// </summary>
    private void LoadUIEffectCompleted(GameObject effect, params object[] args)
    {
        if (effect == null)
        {
            // A failed load returns here, so the state stays Loading and the delegate is not
            // called.
            return;
        }

        if (parentObj != null)
        {
            effect.transform.parent = parentObj.transform;
        }

        effectObj = effect;
        effectObj.SetActive(true);
        // Position and scale are reset after parenting, so the effect sits at the parent's origin
        // at unit scale in local space.
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
        DynamicShader.ReplaceUnSupportShader(effect);
        // The state is set before the delegate runs, so a callback reading EffectStage sees
        // LoadComplete.
        effectState = EffectType.LoadComplete;

        if (OnEffectLoadComplete != null)
        {
            OnEffectLoadComplete(args);
        }
    }

    public void Release(eObjectDestroyType destroyType = eObjectDestroyType.Memory)
    {
        if (effectObj != null)
        {
            effectObj.SetActive(false);
        }

        if (m_ParticleObj != null)
        {
            m_ParticleObj.DestroyGameObject(destroyType);
        }

        // The delegate is cleared, so a load that completes after Release does not call the
        // previous caller back.
        effectState = EffectType.UnLoad;
        effectInfo = null;
        OnEffectLoadComplete = null;
    }

    public EffectType EffectStage
    {
        get { return effectState; }
    }

    public GameObject EffectObj
    {
        get { return effectObj; }
    }
    public void SetActive(bool bActive)
    {
        if (effectObj == null)
        {
            return;
        }
        effectObj.SetActive(bActive);
    }
}
