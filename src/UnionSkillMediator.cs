/*
 * Drives the union tech panel. AddEvent binds labels and the upgrade button and builds the list of
 * skill-up entries to show, Open creates one UnionSkillComponent per entry and selects the first,
 * and SetCurrentSkill fills the detail area for the chosen tile. UnionLevelUp sends an upgrade
 * request for the selected tech, and Refresh moves tiles to their learned level entries, replays a
 * particle on the selected tile and redraws the details. Refresh assumes Open has already selected
 * a tile.
 */
using System;
using System.Collections.Generic;
using Protocol;
using UnityEngine;

class UnionSkillMediator
{
    BaseMediator m_parentMediator;

    CLabel m_labSkillNote;

    CLabel m_labSkillLevel;

    CLabel m_labCurSkillEffect;

    CLabel m_labNextSkillEffect;

    CLabel m_labUnionDonate;

    CLabel m_labMaxLevel;

    CLabel m_labMyContribute;

    CButton m_btnLevelUp;

    GameObject m_BottomObj;

    CDynamicComponent m_cdySkillList;

    List<UnionSkillComponent> m_UnionSkillComponent = new List<UnionSkillComponent>();

    UnionSkillComponent m_CurrentComponent;

    /// <summary>
    /// Entries to show, one per base skill: either the learned level entry or the base entry
    /// itself.
    /// </summary>
    List<CSkillUpLoader> m_Loaders;

    public UnionSkillMediator() { }

    /// <summary>
    /// Must run before Open, which builds tiles from m_Loaders and writes to the labels bound here.
    /// </summary>
    public void AddEvent(BaseMediator baseMediator, CPanel panel)
    {
        m_parentMediator = baseMediator;
        m_labSkillNote = panel.GetElementBase("(Label)skillnote") as CLabel;
        m_labSkillLevel = panel.GetElementBase("(Label)hdlv") as CLabel;
        m_labCurSkillEffect = panel.GetElementBase("(Label)dqxg") as CLabel;
        m_labNextSkillEffect = panel.GetElementBase("(Label)xjxg") as CLabel;
        m_labUnionDonate = panel.GetElementBase("(Label)ghgx") as CLabel;
        m_labMaxLevel = panel.GetElementBase("(Label)manji") as CLabel;
        m_labMyContribute = panel.GetElementBase("(Label)wodegongxian") as CLabel;
        m_btnLevelUp = panel.GetElementBase("(Button)ghsj") as CButton;
        m_btnLevelUp.SetClickDelegate(UnionLevelUp);
        // The upgrade button's parent is hidden as a whole at max level.
        m_BottomObj = m_btnLevelUp.ElementObj.transform.parent.gameObject;
        m_cdySkillList = panel.GetElementBase("(DynamicComponent)ghskilllist") as CDynamicComponent;

        List<PetPassiveSkill> techList = SingletonObject<UnionManager>.GetInst().TechList;
        m_Loaders = new List<CSkillUpLoader>();
        foreach (KeyValuePair<UInt32, CSkillUpLoader> item in SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetDict())
        {
            UInt32 Key = item.Key;
            // Only entries with job value 7 whose key is a multiple of 100 count as base entries,
            // one per tech.
            if (item.Value.GetJob() == 7 && Key % 100 == 0)
            {
                bool HaveGot = false;
                for (int nIndex = 0; nIndex < techList.Count; ++nIndex)
                {
                    // The difference is computed in uint, so a tech id below Key wraps to a huge
                    // value and never matches. In effect, ids from Key to Key+39 match; for
                    // example, Key 700 matches a learned id of 712 but not 699.
                    if (Mathf.Abs(techList[nIndex].uiSkillId - Key) < 40)
                    {
                        m_Loaders.Add(SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(techList[nIndex].uiSkillId));
                        HaveGot = true;
                        break;
                    }
                }
                if (!HaveGot)
                {
                    m_Loaders.Add(item.Value);
                }
            }
        }
        
    }

    public void Open()
    {

        m_cdySkillList.ClearItem();
        m_UnionSkillComponent.Clear();
       
        // Text id 9999337 is formatted with the player's contribution.
        m_labMyContribute.Text = CGUITextLoader.GetTextS(9999337,SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiContribution);

        for (int i = 0; i < m_Loaders.Count;++i )
        {
            UnionSkillComponent component = new UnionSkillComponent(m_cdySkillList,this,m_Loaders[i],i);
            m_UnionSkillComponent.Add(component);
        }

        if (m_UnionSkillComponent.Count > 0)
        {
            // Selecting the first tile fills the detail area; with no entries, m_CurrentComponent
            // stays null.
            SetCurrentSkill(m_UnionSkillComponent[0]);
        }
    }

    public void SetCurrentSkill(UnionSkillComponent component)
    {
        // Clears the previous tile's highlight so only the chosen tile is lit.
        if (m_CurrentComponent != null)
            m_CurrentComponent.SetHighLightActive(false);

        m_CurrentComponent = component;
        m_CurrentComponent.SetHighLightActive(true);
        m_labSkillNote.Text = m_CurrentComponent.Loader.GetDescribe();
        if (SingletonObject<UnionManager>.GetInst().GetContainsTechID(m_CurrentComponent.Loader.GetKey()))
        {
            m_labSkillLevel.Text = m_CurrentComponent.Loader.GetCurrentLv() + "/30";
        }
        else
        {
            m_labSkillLevel.Text = "0/30";
        }
        // The description must have the form prefix[a~b]suffix, where a and b may carry a percent
        // sign; a missing bracket or tilde makes the indexing below throw. The shown value is a +
        // b × level. For example, "[5%~2%]" at level 3 gives 11, and the text becomes
        // prefix11%suffix.
        String Effect = m_CurrentComponent.Loader.GetCurrentDes();
        string[] EffectValue = Effect.Split('[');
        String[] EffectValue2 = EffectValue[1].Split(']');
        String[] EffectValue3 = EffectValue2[0].Split('~');
        EffectValue3[0] = EffectValue3[0].Replace("%", String.Empty);
        float value1 = float.Parse(EffectValue3[0]);
        EffectValue3[1] = EffectValue3[1].Replace("%", String.Empty);
        float value2 = float.Parse(EffectValue3[1]);
        float ValueFinal = value1 + value2 * m_CurrentComponent.Loader.GetCurrentLv();
        Effect = EffectValue[0] + ValueFinal.ToString() + "%" + EffectValue2[1];
        // #S and #E become an NGUI color tag and its closing [-].
        m_labCurSkillEffect.Text = Effect.Replace("#S", "[EA932A]").Replace("#E", "[-]");
        // A next level of 0 marks max level: the next-effect label shows text 9999111 and the
        // upgrade area is hidden.
        if (m_CurrentComponent.Loader.GetNextLevel() == 0)
        {
            m_labNextSkillEffect.Text = CGUITextLoader.GetText(9999111);
            m_labMaxLevel.SetActive(true);
            m_BottomObj.SetActive(false);
        }
        else
        {
            m_labMaxLevel.SetActive(false);
            m_BottomObj.SetActive(true);
            // The next-level entry is parsed the same way, using its own level.
            CSkillUpLoader NextLoader = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(m_CurrentComponent.Loader.GetNextLevel());
            Effect = NextLoader.GetCurrentDes();
            EffectValue = Effect.Split('[');
            EffectValue2 = EffectValue[1].Split(']');
            EffectValue3 = EffectValue2[0].Split('~');
            EffectValue3[0] = EffectValue3[0].Replace("%", String.Empty);
            value1 = float.Parse(EffectValue3[0]);
            EffectValue3[1] = EffectValue3[1].Replace("%", String.Empty);
            value2 = float.Parse(EffectValue3[1]);
            ValueFinal = value1 + value2 * NextLoader.GetCurrentLv();
            Effect = EffectValue[0] + ValueFinal.ToString() + "%" + EffectValue2[1];
            m_labNextSkillEffect.Text = Effect.Replace("#S", "[EA932A]").Replace("#E", "[-]");
            // Shows the second value of the first need-resource entry of the current level.
            m_labUnionDonate.Text = m_CurrentComponent.Loader.GetNeedResource()[0][1].ToString();
        }
    }

    /// <summary>
    /// Particle creation callback that places and shrinks the effect on the selected tile.
    /// </summary>
    void onComplete(params object[] args)
    {
        m_CurrentComponent.GetPanel().EffectObj.EffectObj.transform.localPosition = new UnityEngine.Vector3(12.1f, -77.6f, 0);
        m_CurrentComponent.GetPanel().EffectObj.EffectObj.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0);
    }

    public void Refresh()
    {
        m_labMyContribute.Text = CGUITextLoader.GetTextS(9999337,SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiContribution);

        List<PetPassiveSkill> techList = SingletonObject<UnionManager>.GetInst().TechList;
        // m_Loaders is rebuilt here so the next Open creates tiles from the updated levels.
        m_Loaders = new List<CSkillUpLoader>();
        foreach (KeyValuePair<UInt32, CSkillUpLoader> item in SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetDict())
        {
            UInt32 Key = item.Key;
            if (item.Value.GetJob() == 7 && Key % 100 == 0)
            {
                bool HaveGot = false;
                for (int nIndex = 0; nIndex < techList.Count; ++nIndex)
                {
                    if (Mathf.Abs(techList[nIndex].uiSkillId - Key) < 40)
                    {
                        m_Loaders.Add(SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(techList[nIndex].uiSkillId));
                        HaveGot = true;
                        break;
                    }
                }
                if (!HaveGot)
                {
                    m_Loaders.Add(item.Value);
                }
            }
        }

        // Existing tiles are updated in place: each tile takes the learned entry within the same
        // 40-id window and redraws its level. Tiles with no learned match keep their loader.
        foreach (UnionSkillComponent item in m_UnionSkillComponent)
        {
            uint Key = item.Loader.GetKey();
            for (int nIndex = 0; nIndex < techList.Count; ++nIndex)
            {
                if (Mathf.Abs(techList[nIndex].uiSkillId - Key) < 40)
                {
                    item.Loader = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(techList[nIndex].uiSkillId);
                    item.Refresh();
                    break;
                }
            }
        }

        // The old particle is released before a new one is created, so repeated refreshes do not
        // pile up effects.
        m_CurrentComponent.GetPanel().ReleaceParticle(eObjectDestroyType.Memory);
        m_CurrentComponent.GetPanel().CreateParticle(10002304, onComplete, new object[0]);

        // Redraws the details from the selected tile's updated Loader.
        SetCurrentSkill(m_CurrentComponent);
    }

    /// <summary>
    /// Does nothing when no tile is selected.
    /// </summary>
    void UnionLevelUp(CButton source = null)
    {
        if (m_CurrentComponent != null)
        {
            SingletonObject<UnionManager>.GetInst().RequestUpgradeTech(m_CurrentComponent.Loader.GetKey());
        }
    }
}
