using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// A pool of component panels (the list items of CDynamicComponent), by component name. New ones
/// are made from ElementDynamicManager's preloaded prefabs. A panel given back waits, hidden,
/// under the "Component" object; CElementBase.SetActive does not show a panel parked there.
/// </summary>
[Hotfix, LuaCallCSharp(GenFlag.No)]
public class ComponentFactory
{
    private GameObject m_root;
    private Dictionary<string, List<CPanel>> m_idle = new Dictionary<string, List<CPanel>>();

    public CPanel GetMemoryPanel(string itemName, GameObject parent)
    {
        CPanel panel = TakeIdle(itemName);
        if (panel == null)
        {
            GameObject obj = SingletonObject<ElementDynamicManager>.GetInst().GetPrefabInstance(itemName);
            panel = new CPanel();
            panel.ElementName = itemName;
            panel.ElementObj = obj;
            panel.SetLayer(parent != null ? parent.layer : obj.layer, true);
            // registers the panel's elements, so they can be looked up before it is first shown
            panel.FirstInit(null);
        }

        Transform trans = panel.ElementObj.transform;
        if (parent != null)
        {
            trans.parent = parent.transform;
            panel.SetLayer(parent.layer, true);
        }
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
        return panel;
    }

    public void RemoveMemoryPanel(CPanel panel)
    {
        if (panel == null || panel.ElementObj == null)
        {
            return;
        }
        panel.ElementObj.SetActive(false);
        panel.ElementObj.transform.parent = Root.transform;

        List<CPanel> idle;
        if (!m_idle.TryGetValue(panel.ElementName, out idle))
        {
            idle = new List<CPanel>();
            m_idle.Add(panel.ElementName, idle);
        }
        if (!idle.Contains(panel))
        {
            idle.Add(panel);
        }
    }

    private CPanel TakeIdle(string itemName)
    {
        List<CPanel> idle;
        if (!m_idle.TryGetValue(itemName, out idle))
        {
            return null;
        }
        while (idle.Count > 0)
        {
            CPanel panel = idle[idle.Count - 1];
            idle.RemoveAt(idle.Count - 1);
            if (panel.ElementObj != null)
            {
                // comes back as its view makes it: what its last list hid is shown again
                foreach (Transform t in panel.ElementObj.GetComponentsInChildren<Transform>(true)) t.gameObject.SetActive(true);
                return panel;
            }
        }
        return null;
    }

    private GameObject Root
    {
        get
        {
            if (m_root == null)
            {
                m_root = new GameObject("Component");
                m_root.SetActive(false);
                Object.DontDestroyOnLoad(m_root);
            }
            return m_root;
        }
    }
}
