/*
 * Builds one skill tile from the component_ghskill template inside the given container, shows the
 * icon, name and a level out of 30 for the CSkillUpLoader it holds, and forwards clicks to its
 * UnionSkillMediator, which owns the highlight and the detail panel.
 */
using Protocol;

class UnionSkillComponent
{
    CPanel m_panel;

    CSprite m_spSkillIcon;

    CLabel m_labSkillName;

    CLabel m_labLevel;

    CButton m_btnSkill;

    CSprite m_spHighLight;

    /// <summary>
    /// Public so the mediator can swap in a newer level entry before calling Refresh.
    /// </summary>
    public CSkillUpLoader Loader;

    UnionSkillMediator m_parentMediator;

    public UnionSkillComponent(CDynamicComponent dynamic, UnionSkillMediator baseMediator, CSkillUpLoader loader, int index)
    {
        Loader = loader;
        m_parentMediator = baseMediator;
        m_panel = dynamic.AddItem("component_ghskill");
        m_spSkillIcon = m_panel.GetElementBase("(Sprite)icon") as CSprite;
        m_labSkillName = m_panel.GetElementBase("(Label)name") as CLabel;
        m_labLevel = m_panel.GetElementBase("(Label)skilllevel") as CLabel;
        m_btnSkill = m_panel.GetElementBase("(Button)skillitem") as CButton;
        m_btnSkill.SetClickDelegate(OnSkillClick);
        m_spHighLight = m_panel.GetElementBase("(Sprite)highlight") as CSprite;

        // Tiles sit in a four-column grid, 160 apart across and 220 down. Index 5 gives column 1,
        // row 1, at (160, -220).
        m_panel.LocalPosition = new UnityEngine.Vector3(160 * (index % 4), -220 * (index / 4), 0);
        m_spSkillIcon.SetSprite(Loader.GetSkillIcon());
        m_labSkillName.Text = Loader.GetSkillName();

        // The current level is shown only when UnionManager reports this key as a learned tech;
        // otherwise the tile shows 0/30.
        if (SingletonObject<UnionManager>.GetInst().GetContainsTechID(Loader.GetKey()))
        {
            m_labLevel.Text = Loader.GetCurrentLv() + "/30";
        }
        else
        {
            m_labLevel.Text = "0/30";
        }
        SetHighLightActive(false);
    }

    public CPanel GetPanel()
    {
        return m_panel;
    }

    public void SetHighLightActive(bool active)
    {
        m_spHighLight.SetActive(active);
    }

    /// <summary>
    /// Repeats the constructor's level check against the current Loader, so it must run after
    /// Loader is replaced.
    /// </summary>
    public void Refresh()
    {
        if (SingletonObject<UnionManager>.GetInst().GetContainsTechID(Loader.GetKey()))
        {
            m_labLevel.Text = Loader.GetCurrentLv() + "/30";
        }
        else
        {
            m_labLevel.Text = "0/30";
        }
    }

    /// <summary>
    /// The mediator clears the previous tile's highlight before lighting this one, so at most one
    /// tile is highlighted through this path.
    /// </summary>
    void OnSkillClick(CButton source)
    {
        m_parentMediator.SetCurrentSkill(this);
    }
}
