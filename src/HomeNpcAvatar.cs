/*
 * Loads a home NPC's model from its loader's resource path and, when the model arrives, sets the
 * stored position, scale and rotation and starts a looping idle. InitAvatar stores the placement
 * before it asks CObject to load, because LoadNpcCompleted applies that placement later. A model
 * with no Animator whose path contains "_model" triggers a second load of the matching "_ctrl"
 * prefab, and LoadAnimatorCtrl copies that prefab's controller and avatar onto a new Animator.
 * Release clears the references after the base release has run.
 */
using UnityEngine;

/// <summary>
/// A town NPC (home NPC table row): its model stands where the row (or the caller) puts it, named
/// by its NPC id so a touch on it finds the NPC, playing its idle.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class HomeNpcAvatar : CHomeBaseNpc
{
    /// <summary>
    /// These hold the placement from InitAvatar until the load callback uses it. The scale stays
    /// one until InitAvatar sets it.
    /// </summary>
    private Vector3 m_scale = Vector3.one;
    private Vector3 m_eulerAngles;

    public HomeNpcAvatar(CHomeNPCLoader loader)
    {
        m_pNpcLoader = loader;
        m_animationState = eActionState.Idle;
        if (loader != null)
        {
            // A size of zero or less falls back to a body height of 2. With a null loader the
            // height is not set here at all.
            m_npcBodyHight = loader.size > 0f ? loader.size : 2f;
        }
    }

    public void InitAvatar(uint npcID, Vector3 position, Vector3 scale, Vector3 eulerAngles)
    {
        m_npcPostion = position;
        m_scale = scale;
        m_eulerAngles = eulerAngles;
        // When the loader or its path is missing, nothing is loaded and the model and animator
        // stay null, but the placement above is still stored.
        if (m_pNpcLoader == null || string.IsNullOrEmpty(m_pNpcLoader.resPath))
        {
            MyLog.LogError("home npc " + npcID + " has no model");
            return;
        }
        m_npcCObj = new CObject(m_pNpcLoader.resPath);
        m_npcCObj.Layer = DEFINE.HOMENPC_LAYER;
        // The object is named by the NPC id written as text; for example, id 1001 gives the name
        // "1001".
        m_npcCObj.Name = npcID.ToString();
        m_npcCObj.CallBack = new ObjectCallback(this.LoadNpcCompleted);
        m_npcCObj.IsMemoryFactory = true;
        m_npcCObj.ObjectType = eObjectType.Npc;
        // The loader also receives the born position and rotation. The callback sets them again
        // and adds the scale.
        m_npcCObj.BornPosition = position;
        m_npcCObj.BornRotation = Quaternion.Euler(eulerAngles);
        m_npcCObj.LoadObject();
    }

    private void LoadNpcCompleted(GameObject o, params object[] args)
    {
        if (o == null)
        {
            return;
        }
        m_npcGameObj = o;
        m_npcTrans = o.transform;
        // The stored placement is applied again here, since only this callback knows the scale.
        m_npcTrans.position = m_npcPostion;
        m_npcTrans.localScale = m_scale;
        m_npcTrans.rotation = Quaternion.Euler(m_eulerAngles);
        o.SetActive(true);
        Animator animator = o.GetComponent<Animator>();
        // A model that has its own Animator plays idle at once and loops it. Otherwise the
        // controller comes from a sibling prefab whose path swaps "_model" for "_ctrl", so
        // "npc01_model" becomes "npc01_ctrl".
        if (animator != null)
        {
            m_animator = new CAnimator(animator);
            m_animator.PlayAction(stStateData.GetActionName(eActionState.Idle), 1f, true);
        }
        else if (m_pNpcLoader.resPath.Contains("_model"))
        {
            LoadHelp.LoadObject(string.Empty, m_pNpcLoader.resPath.Replace("_model", "_ctrl"), ThreadPriority.Normal, LoadAnimatorCtrl);
        }
    }

    private void LoadAnimatorCtrl(string interim, Object asset)
    {
        GameObject prefab = asset as GameObject;
        // Once Release has run, m_npcTrans is null, so a controller that arrives late is dropped.
        if (prefab == null || m_npcTrans == null)
        {
            return;
        }
        Animator source = prefab.GetComponent<Animator>();
        if (source == null)
        {
            return;
        }
        // Only the controller and avatar are copied from the prefab. The prefab itself is never
        // placed in the scene.
        Animator animator = m_npcGameObj.AddComponent<Animator>();
        animator.runtimeAnimatorController = source.runtimeAnimatorController;
        animator.avatar = source.avatar;
        m_animator = new CAnimator(animator);
        m_animator.PlayAction(stStateData.GetActionName(eActionState.Idle), 1f, true);
    }

    public override void Release()
    {
        base.Release();
        m_animator = null;
        m_npcGameObj = null;
        m_npcTrans = null;
        m_npcCObj = null;
    }
}
