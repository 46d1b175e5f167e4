/*
 * Binds one numbered passive-skill slot on a panel and renders it from static skill data. The
 * constructor looks up the slot's widgets by index. SetData only stores the partner and skill
 * values, so SetBDSkillInfo must run afterwards to draw them. BDAddSuccess swaps in a new skill
 * key and redraws. The add button forwards a skill-up request to PartnerManager, and the icon
 * opens the team mediator's tip frame with this slot's key.
 */
#region using

using UnityEngine;
using XLua;

#endregion

[LuaCallCSharp]
[Hotfix]
public class BeiDongSkillComponent
{
    private CLabel labelBeidongSkillName;
    private CLabel labelBeidongSkillLevel;
    private CLabel labelDetail;
    private CButton btnBeidongSkillIcon;
    private CButton m_btnBeiDongAdd;
    private uint m_partnerLv;
    public uint m_skillKey;
    private uint m_skillLevel;
    private uint m_partnerId;
    private uint m_ActiveLevel;

    /// <summary>
    /// Element names use i + 1, so slot index 0 binds "(Button)skillIcon1", "(Label)skilllevel1"
    /// and so on.
    /// </summary>
    public BeiDongSkillComponent(CPanel panel, int i)
    {
        btnBeidongSkillIcon = panel.GetElementBase("(Button)skillIcon" + (i + 1).ToString()) as CButton;
        btnBeidongSkillIcon.SetClickDelegate(OnSkillIconClick);

        labelBeidongSkillLevel = panel.GetElementBase("(Label)skilllevel" + (i + 1).ToString()) as CLabel;
        labelBeidongSkillName = panel.GetElementBase("(Label)skillname" + (i + 1).ToString()) as CLabel;
        labelDetail = panel.GetElementBase("(Label)Detail" + (i + 1).ToString()) as CLabel;
        m_btnBeiDongAdd = panel.GetElementBase("(Button)add" + (i + 1).ToString()) as CButton;
        m_btnBeiDongAdd.SetClickDelegate(onAddClick);
    }

    /// <summary>
    /// Only stores values; nothing on screen changes until SetBDSkillInfo runs.
    /// </summary>
    public void SetData(uint partnerId, uint skillKey, uint partnerLv, uint skillLevel, uint activeLevel)
    {
        m_skillKey = skillKey;
        m_partnerId = partnerId;
        m_partnerLv = partnerLv;
        m_skillLevel = skillLevel;
        m_ActiveLevel = activeLevel;
    }

    private void onAddClick(CButton source)
    {
        PartnerManager.GetInst().OnC2GSkillUpPartner(m_partnerId, m_skillKey);
    }

    public void BDAddSuccess(uint key)
    {
        m_skillKey = key;
        SetBDSkillInfo();
    }

    public void SetBDSkillInfo()
    {
        CSkillUpLoader loader = CStaticDownload<CSkillUpLoader>.GetInst().GetStaticInfo(m_skillKey);
        labelBeidongSkillName.Text = loader.GetSkillName();
        btnBeidongSkillIcon.MySprite.spriteName = loader.GetSkillIcon();
        // This activation-level text stays only while the slot is locked; both unlocked branches
        // overwrite it.
        labelDetail.Text = CGUITextLoader.GetText(9999067) + m_ActiveLevel.ToString() + CGUITextLoader.GetText(9999068);

        // The slot unlocks once the partner level reaches the activation level, e.g. partner Lv 20
        // with activeLevel 20 is unlocked.
        if(m_partnerLv >= this.m_ActiveLevel)
        {
            labelBeidongSkillLevel.Text = "Lv." + loader.GetCurrentLv(1);
            m_btnBeiDongAdd.Enabled = true;

            if(loader.GetNextLevel() == 0)
            {
                labelDetail.Text = CGUITextLoader.GetText(9999165);
            }
            else
            {
                // Only the first required resource is shown: entry [0][0] is the item id looked up
                // for its name, and [0][1] is the count.
                CItemLoader itemLoader = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(loader.GetNeedResource()[0][0]);
                string text = itemLoader.GetItemColorName() + "x" + loader.GetNeedResource()[0][1];
                labelDetail.Text = text;
            }
        }
        else
        {
            labelBeidongSkillLevel.Text = CGUITextLoader.GetText(9999069);
            m_btnBeiDongAdd.Enabled = false;
        }
    }

    private void OnSkillIconClick(CButton source)
    {
        BuddiesTeamMediator mediator = SingletonObject<BuddiesTeamMediator>.GetInst();
        mediator.m_spBdSkillInfoFrame.SetActive(true);
        mediator.RefreshTip(m_skillKey);
    }
}
