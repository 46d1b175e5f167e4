/*
 * Builds one row of the member list from a member record: name, level, duty title, fight,
 * contribution, a head icon chosen by job id, and an online or offline state. Clicking the row's
 * drag button calls the member mediator's SetAllHighLightUnActive, records this row as its
 * CurMemberComponent, and then shows this row's highlight, so only the clicked row is lit.
 */
using UnityEngine;
using Protocol;

class UnionMemberComponent
{
    CPanel m_panel;

    CSprite m_spHeadIcon;
    CSprite m_spHight;
    CLabel m_labName;
    CLabel m_labLevel;
    CLabel m_labDuty;
    CLabel m_labFight;
    CLabel m_labDevote;
    CLabel m_labState;
    CLabel m_labTime;
    CButton m_drag;

    /// <summary>
    /// Public copy of the record's player id, readable through the mediator's CurMemberComponent.
    /// </summary>
    public ulong PlayerId;

    public UnionMemberComponent(CDynamicComponent dynamic, BaseMediator baseMediator, UnionMemberData memberData, int index)
    {
        m_panel = dynamic.AddItem("component_ghcyitem", true);

        m_spHeadIcon = m_panel.GetElementBase("(Sprite)headicon") as CSprite;
        m_spHight = m_panel.GetElementBase("(Sprite)highlight") as CSprite;
        // The highlight starts hidden; only OnDragClick and SetHightActive show it.
        m_spHight.SetActive(false);
        m_labName = m_panel.GetElementBase("(Label)name") as CLabel;
        m_labLevel = m_panel.GetElementBase("(Label)level") as CLabel;
        m_labDuty = m_panel.GetElementBase("(Label)chengwei") as CLabel;
        m_labFight = m_panel.GetElementBase("(Label)zhandouli") as CLabel;
        m_labDevote = m_panel.GetElementBase("(Label)lishigongxian") as CLabel;
        m_labState = m_panel.GetElementBase("(Label)state") as CLabel;
        m_labTime = m_panel.GetElementBase("(Label)time") as CLabel;
        m_drag = m_panel.GetElementBase("(Button)drag") as CButton;
        m_drag.SetClickDelegate(OnDragClick);

        Refresh(memberData);
        PlayerId = memberData.uiPlayerId;
        uint job = memberData.uiJob;
        string spriteName = null;
        // Any job id not listed leaves spriteName null.
        switch (job)
        {
            case 11000001 :
                spriteName = "ck";
                break;
            case 11000004 :
                spriteName = "professionicon_kuangzh";
                break;
            case 11000002 :
                spriteName = "zs";
                break;
            case 11000003 :
                spriteName = "fs";
                break;
        }
        m_spHeadIcon.spriteName = spriteName;
        // Rows are 120 units apart going down, the same spacing as the application list.
        m_panel.LocalPosition = new Vector3(0, index * -120);
    }

    void Refresh(UnionMemberData memberData)
    {
        m_labName.Text = Common.SetPlayerName(memberData.strName);
        m_labLevel.Text = "Lv." + memberData.uiLv.ToString();
        // An unlisted duty only logs an error and leaves the duty label's text unchanged.
        if (memberData.uiDuty == (uint)CGuildEnum.MEMBER)
        {
            m_labDuty.Text = CGUITextLoader.GetText(9999286);
        }
        else if (memberData.uiDuty == (uint)CGuildEnum.ELITE)
        {
            m_labDuty.Text = CGUITextLoader.GetText(9999280);
        }
        else if (memberData.uiDuty == (uint)CGuildEnum.DEACON)
        {
            m_labDuty.Text = CGUITextLoader.GetText(9999281);
        }
        else if (memberData.uiDuty == (uint)CGuildEnum.VICE_CHAIRMAN)
        {
            m_labDuty.Text = CGUITextLoader.GetText(9999279);
        }
        else if (memberData.uiDuty == (uint)CGuildEnum.CHAIRMAN)
        {
            m_labDuty.Text = CGUITextLoader.GetText(9999278);
        }
        else
        {
            Debug.LogError("没有这个职位");
        }


        m_labFight.Text = memberData.uiFight.ToString();
        m_labDevote.Text = memberData.uiContribution.ToString();

        // A nonzero logout time takes the red branch with an elapsed count; zero hides the time
        // label and sets the state text in green.
        if (memberData.uiLogoutTime > 0)
        {
            // Integer division by 3600 truncates, so a difference of 7500 gives 2.
            uint  time = (SingletonBehaviour<ClientMain>.GetInst().GetLongTime() - memberData.uiLogoutTime) / (60 * 60);
            m_labState.SetColor(new Color(1, 0, 0));
            m_labState.Text = CGUITextLoader.GetText(9999276);
            m_labTime.SetColor(new Color(1, 0, 0));
            m_labTime.Text = time.ToString() + CGUITextLoader.GetText(9999282);
        }
        else
        {
            m_labTime.SetActive(false);
            m_labState.SetColor(new Color(0, 1, 0));
            m_labState.Text = CGUITextLoader.GetText(9999277);
        }
    }

    void OnDragClick(CButton source = null)
    {
        // Clearing every highlight first keeps only this row lit.
        SingletonObject<UnionMemberMediator>.GetInst().SetAllHighLightUnActive();
        SingletonObject<UnionMemberMediator>.GetInst().CurMemberComponent = this;
        m_spHight.SetActive(true);
    }

    public void SetHightActive(bool bActive)
    {
        m_spHight.SetActive(bActive);
    }

}
