/*
 * Top-level union window: AddEvent obtains the hall, member, activity, skill and shop mediators as
 * singletons, passes this mediator and the shared panel to the first four, and wires the close
 * button, four tab toggles and the shop button. Opening the window requests member, union and
 * application data from the union manager and checks the hall toggle, and each toggle click
 * rebuilds its tab. Closing also releases the union scene and sends the player home. Skill and
 * shop access is gated by the guild level table row for the union's level.
 */
using UnityEngine;
using Protocol;

class UnionMediator : BaseMediator
{
    CButton m_btnClose;

    UnionDaTingMediator datingMediator;
    UnionMemberMediator memberMediator;
    UnionActivityMediator activityMediator;
    UnionSkillMediator skillMediator;
    UnionShopMediator shopMediator;

    CCheckbox m_cbxGHDT;
    CCheckbox m_cbxGHCY;
    CCheckbox m_cbxGHHD;
    CCheckbox m_cbxGHKJ;
    CButton m_btnShop;

    protected override void AddEvent()
    {
        datingMediator = SingletonObject<UnionDaTingMediator>.GetInst();
        datingMediator.AddEvent(this, panel);

        memberMediator = SingletonObject<UnionMemberMediator>.GetInst();
        memberMediator.AddEvent(this, panel);

        activityMediator = SingletonObject<UnionActivityMediator>.GetInst();
        activityMediator.AddEvent(this, panel);

        skillMediator = SingletonObject<UnionSkillMediator>.GetInst();
        skillMediator.AddEvent(this, panel);

        // The shop mediator is only fetched here; it is entered through Open with a shop type when
        // the shop button is clicked.
        shopMediator = SingletonObject<UnionShopMediator>.GetInst();

        m_btnClose = panel.GetElementBase("(Button)fanhui") as CButton;
        m_btnClose.SetClickDelegate(onCloseClick);

        m_cbxGHDT = panel.GetElementBase("(Toggle)ghdt") as CCheckbox;
        m_cbxGHDT.SetClickDelegate(OnGHDTStateClick);

        m_cbxGHCY = panel.GetElementBase("(Toggle)ghcy") as CCheckbox;
        m_cbxGHCY.SetClickDelegate(OnGHCYStateClick);

        m_cbxGHHD = panel.GetElementBase("(Toggle)ghhd") as CCheckbox;
        m_cbxGHHD.SetClickDelegate(OnGHHDStateClick);

        m_cbxGHKJ = panel.GetElementBase("(Toggle)ghjn") as CCheckbox;
        m_cbxGHKJ.SetClickDelegate(OnGHKJStateClick);

        m_btnShop = panel.GetElementBase("(Button)ghsd") as CButton;
        m_btnShop.SetClickDelegate(OnShopClick);
    }

    public override void Open()
    {
        base.Open();
        SingletonObject<UnionManager>.GetInst().RequestGetMemberList();
        SingletonObject<UnionManager>.GetInst().RequestGetUnionData();
        SingletonObject<UnionManager>.GetInst().RequestGetApplyList();
        m_cbxGHDT.IsChecked = true;
    }

    public void onCloseClick(CButton source = null)
    {
        base.Close(source);
        SingletonObject<UnionScene>.GetInst().Release();
        SingletonObject<CPlayer>.GetInst().InitHome();
    }

    void OnGHDTStateClick(CCheckbox source)
    {
        datingMediator.InitPanel();
    }

    void OnGHCYStateClick(CCheckbox source)
    {
        memberMediator.InitPanel();
    }

    void OnGHHDStateClick(CCheckbox source)
    {
        activityMediator.Open();
    }

    void OnGHKJStateClick(CCheckbox source)
    {
        // GuildOpen of the level row is compared numerically with the enum: the skill tab opens
        // only when it is at least SKILL, and otherwise a red tip is shown.
        if (SingletonObject<CStaticDownload<CGuildLoader>>.GetInst().GetStaticInfo(SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiLv).GuildOpen >= (uint)CGuildEnum.SKILL)
        {
            skillMediator.Open();
        }
        else 
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999324), Color.red);
        }
    }

    void OnShopClick(CButton source = null)
    {
        if (SingletonObject<CStaticDownload<CGuildLoader>>.GetInst().GetStaticInfo(SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiLv).GuildOpen >= (uint)CGuildEnum.SHOP)
        {
            // Same gate against SHOP; the shop opens with the OFFER type.
            shopMediator.Open((int)CGuildEnum.OFFER);
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999324), Color.red);
        }
    }

    /// <summary>
    /// These forwarding methods let outside code refresh the skill and activity tabs without
    /// holding those mediators.
    /// </summary>
    public void UpgradeTechComplete()
    {
        skillMediator.Refresh();
    }

    public void RefreshUnionActivity()
    {
        activityMediator.Refresh();
    }

}
