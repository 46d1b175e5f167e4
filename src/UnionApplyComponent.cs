/*
 * Builds one row of the join-application list from an application record and, on its agree button,
 * asks the union manager to accept that one applicant. The player id is copied at construction so
 * the click handler needs no reference to the record.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;

class UnionApplyComponent
{
    CPanel m_panel;

    CSprite m_spHeadIcon;
    CLabel m_labName;
    CLabel m_labLevel;
    CLabel m_labFight;
    CLabel m_labDevote;
    CButton m_btnAgree;

    ulong playerId;

    public UnionApplyComponent(CDynamicComponent dynamic, BaseMediator baseMediator, UnionApplyData memberData, int index)
    {
        m_panel = dynamic.AddItem("component_ghsqitem", true);

        m_spHeadIcon = m_panel.GetElementBase("(Sprite)headicon") as CSprite;
        m_labName = m_panel.GetElementBase("(Label)name") as CLabel;
        m_labLevel = m_panel.GetElementBase("(Label)level") as CLabel;
        m_labFight = m_panel.GetElementBase("(Label)zhandouli") as CLabel;
        m_labDevote = m_panel.GetElementBase("(Label)lishigongxian") as CLabel;
        m_btnAgree = m_panel.GetElementBase("(Button)agree") as CButton;
        m_btnAgree.SetClickDelegate(OnAgreeClick);

        playerId = memberData.uiPlayerId;
        Refresh(memberData);

        // Rows stack downward 120 units apart, so index 2 sits at y = -240.
        m_panel.LocalPosition = new Vector3(0, index * -120);
    }

    void OnAgreeClick(CButton source)
    {
        // The request takes a list, so the single applicant is wrapped in a one-element list.
        List<ulong> applyPlayer = new List<ulong>();
        applyPlayer.Add(playerId);
        SingletonObject<UnionManager>.GetInst().RequestAgreeJoinUnion(applyPlayer);
    }

    void Refresh(UnionApplyData memberData)
    {
        m_labName.Text = Common.SetPlayerName(memberData.strName);
        m_labLevel.Text = "Lv." + memberData.uiLv.ToString();
        m_labFight.Text = memberData.uiFight.ToString();
    }

}
