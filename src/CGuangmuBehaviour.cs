/*
 * Controls one guangmu object. Awake finds the intact and broken effect children, hides the broken
 * one, and sets the BoxCollider's z centre and z size to zero. Active switches the intact effect
 * and the collider together, and the broken effect the opposite way.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CGuangmuBehaviour : MonoBehaviour
{
    Transform m_guangmu;
    Transform m_guangmu_po;
    BoxCollider m_boxCollider;

	void Awake ()
	{
        m_guangmu = transform.Find("effect_pinzhang");
        m_guangmu_po = transform.Find("effect_pingzhangposui");
        if (null != m_guangmu_po)
        {
            m_guangmu_po.gameObject.SetActive(false);
        }

        // Awake needs a BoxCollider on the same object.
        m_boxCollider = GetComponent<BoxCollider>();
	    m_boxCollider.center = new Vector3(m_boxCollider.center.x, m_boxCollider.center.y, 0);
        m_boxCollider.size = new Vector3(m_boxCollider.size.x, m_boxCollider.size.y, 0);
	}

    public BoxCollider MyBoxCollider
    {
        get { return m_boxCollider; }
    }

    public void Active(bool bActive)
    {
        if (null != m_guangmu)
        {
            m_guangmu.gameObject.SetActive(bActive);
        }
        if (null != m_guangmu_po)
        {
            m_guangmu_po.gameObject.SetActive(!bActive);
        }

        if (null != m_boxCollider)
        {
            m_boxCollider.enabled = bActive;
        }
    }
	
}
