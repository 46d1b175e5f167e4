/*
 * Holds a growing list of child panels under one grid object. Init must run first, because
 * AddItem, RemoveItem and ClearItem all go through a factory stored in a static field shared by
 * every instance. Added panels are tracked in m_list until they are removed or cleared, and each
 * is handed back to the factory's memory pool. The Set helpers fill named elements inside one
 * panel. RepositionNow lays the grid out again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No), XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CDynamicComponent : CElementBase
{
    /// <summary>
    /// Static, so the first Init on any instance sets it for all of them; AddItem before any Init
    /// dereferences null.
    /// </summary>
    private static ComponentFactory componentFactory;
    private UIGrid uiGrid;


    /// <summary>
    /// Tracks every panel handed out by AddItem so that ClearItem can return each one to the
    /// factory.
    /// </summary>
    private List<CPanel> m_list = new List<CPanel>();

    public CDynamicComponent()
    {
        m_elementType = EElementType.DynamicComponent;
    }


    public UIGrid CDynamicUIGrid
    {
        get
        {
            // Cached only once found; while the object has no UIGrid, every read queries again and
            // returns null.
            if (ElementObj != null && uiGrid == null)
            {
                uiGrid = ElementObj.GetComponent<UIGrid>();
            }
            return uiGrid;
        }
    }

    public override void Init()
    {
        if (componentFactory == null)
        {
            componentFactory = SingletonObject<ComponentFactory>.GetInst();
        }
    }
    //添加Item
    public CPanel AddItem(string itemName, bool bShow = true)
    {
        CPanel component = componentFactory.GetMemoryPanel(itemName, ElementObj);
        component.SetActive(bShow);
        m_list.Add(component);
        return component;
    }

    //删除Item
    public void RemoveItem(CPanel panel)
    {
        // The break right after Remove keeps the loop off the shrunken list. A panel that is not
        // in the list is ignored. A listed panel whose ElementObj is null is only dropped from the
        // list and is not returned to the factory.
        for (int i = 0, ilength = m_list.Count; i < ilength; i++)
        {
            if (m_list[i] == panel)
            {
                m_list.Remove(panel);
                if (panel.ElementObj != null)
                {
                    panel.ReleaseAllParticle(eObjectDestroyType.Memory);
                    componentFactory.RemoveMemoryPanel(panel);
                }
                break;
            }
        }
    }

    public void Update()
    {

    }

    public void SetProgressBar(CPanel panel, string elementName, float value)
    {
        if (panel == null)
        {
            return;
        }
        // An element that is missing or of another type fails the cast to null and is skipped
        // silently; SetSprite and SetText do the same.
        CProgressBar bar = panel.GetElementBase(elementName) as CProgressBar;
        if (bar != null)
        {
            bar.SetValue(value);
        }
    }

    public void SetSprite(CPanel panel, string elementName, string atlasName, string spriteName, bool bIcon, bool bNeedPerfect)
    {
        if (panel == null)
        {
            return;
        }
        CSprite sprite = panel.GetElementBase(elementName) as CSprite;
        if (sprite != null)
        {
            UITool.LoadSprite(sprite, atlasName, spriteName, bIcon, bNeedPerfect);
        }
    }

    public void SetText(CPanel panel, string elementName, string text)
    {
        if (panel == null)
        {
            return;
        }
        CLabel label = panel.GetElementBase(elementName) as CLabel;
        if (label != null)
        {
            label.Text = text;
        }
    }



    //清除所有Item
    public void ClearItem()
    {
        // Each panel's Index is reset to an empty string before it goes back to the pool.
        for (int i = 0, ilength = m_list.Count; i < ilength; i++)
        {
            m_list[i].ReleaseAllParticle(eObjectDestroyType.Memory);
            m_list[i].Index = string.Empty;
            componentFactory.RemoveMemoryPanel(m_list[i]);
        }
        m_list.Clear();
    }

    public void RepositionNow(bool reposition = true)
    {
        if (CDynamicUIGrid != null)
        {
            CDynamicUIGrid.repositionNow = reposition;
            CDynamicUIGrid.Reposition();
        }
    }

    public void RepositionNow(bool reposition, bool issorted)
    {
        if (CDynamicUIGrid != null)
        {
            CDynamicUIGrid.repositionNow = reposition;
            CDynamicUIGrid.Reposition();
            // sorted is set after Reposition has already run, so the new value only affects later
            // layouts.
            CDynamicUIGrid.sorted = issorted;
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy, so a caller that edits it also changes what
    /// ClearItem will release.
    /// </summary>
    public List<CPanel> GetList()
    {
        if (this.m_list != null)
        {
            return this.m_list;
        }
        Debug.LogError("dynamic panel list is null ,pleace check code .");
        return null;
    }
}
