/*
 * Builds the activity tab: one selectable entry for each row of the activity table cached in
 * AddEvent, plus a detail area showing the selected entry's name, description and reward icons.
 * AddEvent must run before Open, because Open reads the cached table and SetComponent writes to
 * the labels and lists that AddEvent looks up. Entries receive this mediator and call SetComponent
 * on it, and SetComponent turns the previous entry's highlight off before lighting the new one.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;

class UnionActivityMediator
{
    BaseMediator m_parentMediator;
    CDynamicComponent m_cdyUnionActiviyList;
    CDynamicComponent m_cdyUnionActiviyAwardList;
    CLabel m_labActivityNote;
    CLabel m_labActivityTitle;

    List<UnionActivityComponent> m_UnionSkillComponent = new List<UnionActivityComponent>();
    UnionActivityComponent m_CurrentComponent;

    /// <summary>
    /// Activity rows keyed by id, replaced in AddEvent with whatever the static-data download
    /// returns.
    /// </summary>
    Dictionary<uint, CGuildActivityLoader> m_Loaders = new Dictionary<uint, CGuildActivityLoader>();

    public void AddEvent(BaseMediator baseMediator, CPanel panel)
    {
        m_parentMediator = baseMediator;
        m_cdyUnionActiviyList = panel.GetElementBase("(DynamicComponent)huodong") as CDynamicComponent;
        m_cdyUnionActiviyAwardList = panel.GetElementBase("(DynamicComponent)ghhdaward") as CDynamicComponent;
        m_labActivityNote = panel.GetElementBase("(Label)huodongshuoming") as CLabel;
        m_labActivityTitle = panel.GetElementBase("(Label)huodongtitle") as CLabel;

        m_Loaders = SingletonObject<CStaticDownload<CGuildActivityLoader>>.GetInst().GetDict();
    }

    public void Open()
    {
        m_cdyUnionActiviyList.ClearItem();
        m_UnionSkillComponent.Clear();
        m_CurrentComponent = null;
        // Keys are looked up as 1 through Count, so the table is expected to hold consecutive ids
        // starting at 1; with three rows, ids 1, 2 and 3 become entries at positions 0, 1 and 2.
        for (int i = 0; i < m_Loaders.Count; i++)
        {
            UnionActivityComponent t_component = new UnionActivityComponent(m_cdyUnionActiviyList, this, m_Loaders[(uint)(i +1)], i);
            m_UnionSkillComponent.Add(t_component);
        }

        // An empty table leaves nothing selected and the detail area untouched.
        if (m_UnionSkillComponent.Count > 0)
        {
            SetComponent(m_UnionSkillComponent[0]);
        }
    }

    public void SetComponent(UnionActivityComponent component)
    {
        // Null only right after Open clears the selection.
        if (m_CurrentComponent != null)
        {
            m_CurrentComponent.SetHighLightActive(false);
        }
        m_CurrentComponent = component;
        m_CurrentComponent.SetHighLightActive(true);
        m_labActivityTitle.Text = m_CurrentComponent.Loader.ActivityName;
        m_labActivityNote.Text = m_CurrentComponent.Loader.ActivityDes;

        // The award list is rebuilt on every selection; each UnionAwardComponent adds and places
        // its own item with the default grid layout, so the object need not be kept.
        m_cdyUnionActiviyAwardList.ClearItem();
        int index = 0;
        foreach (uint value in m_CurrentComponent.Loader.Rewards)
        {
            UnionAwardComponent award = new UnionAwardComponent(m_cdyUnionActiviyAwardList, value, index);
            index++;
        }
    }

    public void Refresh()
    {
        foreach (UnionActivityComponent item in m_UnionSkillComponent)
        {
            item.Refresh();
        }
    }
}
