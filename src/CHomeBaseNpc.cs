/*
 * Holds the state of a home NPC: loader, transform, game object, position, body height, animator,
 * action state and animation timer. Most of these are exposed as settable properties so other code
 * can drive the NPC. The transform, gameObject and npcCObj properties are read-only here and
 * return null until their fields are set. Release destroys the loaded object with the Memory
 * destroy type but keeps the reference. Show switches the object on or off only when both the
 * CObject and its loaded object exist.
 */
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CHomeBaseNpc 
{
    protected CHomeNPCLoader        m_pNpcLoader;
    protected Transform             m_npcTrans = null;
    protected GameObject            m_npcGameObj = null;
    protected Vector3               m_npcPostion;
    protected CObject               m_npcCObj = null;

    protected float                 m_npcBodyHight;
    protected CAnimator             m_animator;
    protected eActionState          m_animationState;
    /// <summary>
    /// Each NPC gets its own timer, and the property can replace it.
    /// </summary>
    protected Timer                 m_animationTimer = new Timer();

    public Timer animationTimer
    {
        get{ return m_animationTimer; }
        set{ m_animationTimer = value;}
    }

    public eActionState animationState
    {
        set{ m_animationState = value; }
        get{ return m_animationState; }
    }

    public CAnimator npcAnimator
    {
        get { return m_animator; }
        set { m_animator = value; }
    }

    public virtual CHomeNPCLoader homeNpcLoader 
    {
      get { return m_pNpcLoader; }
    }

    public Transform transform
    {
        get { return m_npcTrans; }
    }

    public GameObject gameObject
    {
        get { return m_npcGameObj; }
    }

    public Vector3 npcposition
    {
        get { return m_npcPostion; }
        set { m_npcPostion = value; }
    }

    public float npcBodyHight
    {
        set { m_npcBodyHight = value; }
        get { return m_npcBodyHight; }
    }

    public CObject npcCObj
    {
        get { return m_npcCObj; }
    }

    public virtual void Release()
    {
        if (m_npcCObj != null)
        {
            m_npcCObj.DestroyGameObject(eObjectDestroyType.Memory);
        }
    }

    public void Show(bool bShow)
    {
        if (m_npcCObj != null && m_npcCObj.GetObj() != null)
        {
            var obj = m_npcCObj.GetObj();
            obj.SetActive(bShow);
        }
    }
}
