/*
 * Drives the member and applicant tabs of a union panel. It binds the panel's widgets, fills the
 * member and application lists from dictionaries, and turns clicks into UnionManager requests for
 * duty changes, kicks, approvals, refusals, auto-approval settings and leaving. AddEvent must run
 * first, because it looks up every widget and wires every handler the other methods use. Shared
 * state lives mostly in the UnionManager singleton's CurrentUnionData and MyUnionData: InitPanel,
 * SetCondition and SetAuthorityUI read it, and the condition handlers write it before calling
 * RequestAutoApply. Leaving goes through a counted confirm dialog, and QuitUnionSuccess finishes
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

internal class UnionMemberMediator
{
    /// <summary>
    /// Mediator passed to AddEvent and handed on to every member and apply component built by
    /// SetMemberList and SetApplyList.
    /// </summary>
    private BaseMediator m_parentMediator;

    private CCheckbox m_cbxMember;
    private CCheckbox m_cbxApply;
    private CButton m_btnAllPass;
    private CButton m_btnClear;
    private CButton m_btnRMWFHZ;
    private CButton m_btnRMWZTL;
    private CButton m_btnRMWYTL;
    private CButton m_btnBMZW;

    private CButton m_btnFire;      //开除
    private CButton m_btnLeaveUnion;

    private CDynamicComponent m_cdyMemberList;
    private CDynamicComponent m_cdyApplyList;

    private CLabel m_labDuty1;
    private CLabel m_labDuty2;
    private CLabel m_labDuty3;
    private CLabel m_labDuty4;
    private CLabel m_labMyDuty;
    private CLabel m_labNoApply;

    private CCheckbox m_OpenAuto;
    private CCheckbox m_CloseAuto;
    /// <summary>
    /// Three popups edit the level, VIP and fight limits in sUnionAutoData. Each has five items,
    /// and its handler and SetCondition convert between item index and stored limit.
    /// </summary>
    private UIPopupList m_popCondition1;
    private UIPopupList m_popCondition2;
    private UIPopupList m_popCondition3;

    // 提示框
    private GameObject m_leaveUnionObj;
    private CButton m_btnConfirmLeave;
    private CButton m_btnCloseObj;
    private CLabel m_labTipsNum;
    private CLabel m_labTips;



    /// <summary>
    /// Member the duty and kick buttons act on. It is null until set through CurMemberComponent,
    /// and reset whenever the member list is rebuilt or the member tab toggles.
    /// </summary>
    private UnionMemberComponent m_curMemberComponent;
    /// <summary>
    /// Number of the prompt the leave dialog is on. It starts at 1 when the dialog opens, and each
    /// confirm click adds one.
    /// </summary>
    private int m_leaveCount;

    private UIScrollView m_memberScrollView;
    private UIScrollView m_applyScrollView;


    /// <summary>
    /// Components rebuilt by SetMemberList. SetAllHighLightUnActive walks this list to clear
    /// highlights.
    /// </summary>
    List<UnionMemberComponent> m_memberComponentList = new List<UnionMemberComponent>();
    List<UnionApplyComponent> m_applyComponentList = new List<UnionApplyComponent>();
    /// <summary>
    /// Applicant ids: the dictionary keys from the last SetApplyList, in the same order as
    /// m_applyComponentList. Approve-all and refuse-all send this whole list.
    /// </summary>
    List<ulong> m_unionApplyList = new List<ulong>();
    
    
    public UnionMemberMediator()
    {
       
    }

    /// <summary>
    /// Write-only. Code outside this class sets the selection here, and the duty and kick handlers
    /// then read its PlayerId.
    /// </summary>
    public UnionMemberComponent CurMemberComponent
    {
        set { m_curMemberComponent = value; }
    }

    /// <summary>
    /// Binds every widget field and handler. Every other method dereferences these fields, so this
    /// must run before them.
    /// </summary>
    public void AddEvent(BaseMediator baseMediator, CPanel panel)
    {
        m_parentMediator = baseMediator;

        m_cbxMember = panel.GetElementBase("(Toggle)chengyuanliebiao") as CCheckbox;
        m_cbxMember.SetStateChange(OnMemeberStateChange);
        m_cbxApply = panel.GetElementBase("(Toggle)shenqingliebiao") as CCheckbox;
        m_cbxApply.SetClickDelegate(onApplyClick);
        m_btnAllPass = panel.GetElementBase("(Button)allpass") as CButton;
        m_btnAllPass.SetClickDelegate(OnAllPassApplyClick);
        m_btnClear = panel.GetElementBase("(Button)clear") as CButton;
        m_btnClear.SetClickDelegate(OnClearApplyClick);
        m_btnRMWFHZ = panel.GetElementBase("(Button)fuhuizhang") as CButton;
        m_btnRMWFHZ.SetClickDelegate(OnRMFHZClick);
        m_btnRMWZTL = panel.GetElementBase("(Button)zuotongling") as CButton;
        m_btnRMWZTL.SetClickDelegate(OnRMZTLClick);
        m_btnRMWYTL = panel.GetElementBase("(Button)youtongling") as CButton;
        m_btnRMWYTL.SetClickDelegate(OnRMYTLClick);
        m_btnBMZW = panel.GetElementBase("(Button)bamian") as CButton;
        m_btnBMZW.SetClickDelegate(OnBMZWClick);
        m_btnFire = panel.GetElementBase("(Button)kaichu") as CButton;
        m_btnFire.SetClickDelegate(OnFireClick);
        m_btnLeaveUnion = panel.GetElementBase("(Button)tuichugonghui") as CButton;
        m_btnLeaveUnion.SetClickDelegate(OnLeaveUnionClick);

        m_cdyMemberList = panel.GetElementBase("(DynamicComponent)ghcylist") as CDynamicComponent;
        m_cdyApplyList = panel.GetElementBase("(DynamicComponent)sqghlist") as CDynamicComponent;

        m_labDuty1 = panel.GetElementBase("(Label)zhiwei1name") as CLabel;
        m_labDuty2 = panel.GetElementBase("(Label)zhiwei2name") as CLabel;
        m_labDuty3 = panel.GetElementBase("(Label)zhiwei3name") as CLabel;
        m_labDuty4 = panel.GetElementBase("(Label)zhiwei4name") as CLabel;
        m_labMyDuty = panel.GetElementBase("(Label)zhiwei") as CLabel;
        m_labNoApply = panel.GetElementBase("(Label)noapply") as CLabel;

        m_OpenAuto = panel.GetElementBase("(Toggle)open") as CCheckbox;
        m_OpenAuto.SetStateChange(OnOpenAutoChange);
        m_CloseAuto = panel.GetElementBase("(Toggle)close") as CCheckbox;

        // The popups are found by path, because they are UnityEngine components rather than panel
        // elements.
        m_popCondition1 = panel.FindChild("center/ghcycontainer/frame02/shengqing/bottom/(PopupList)condition1").GetComponent<UIPopupList>();
        m_popCondition2 = panel.FindChild("center/ghcycontainer/frame02/shengqing/bottom/(PopupList)condition2").GetComponent<UIPopupList>();
        m_popCondition3 = panel.FindChild("center/ghcycontainer/frame02/shengqing/bottom/(PopupList)condition3").GetComponent<UIPopupList>();

        EventDelegate.Add(m_popCondition1.onChange, ConditionChange1);
        EventDelegate.Add(m_popCondition2.onChange, ConditionChange2);
        EventDelegate.Add(m_popCondition3.onChange, ConditionChange3);

        // Each popup gets one item at index 0, then four threshold items. The handlers turn the
        // index into a stored value, so the order and count here must match their formulas.
        m_popCondition1.items.Clear();
        m_popCondition1.items.Add(CGUITextLoader.GetText(9999283));
        m_popCondition1.items.Add(CGUITextLoader.GetText(9999284) + ">=30");
        m_popCondition1.items.Add(CGUITextLoader.GetText(9999284) + ">=40");
        m_popCondition1.items.Add(CGUITextLoader.GetText(9999284) + ">=50");
        m_popCondition1.items.Add(CGUITextLoader.GetText(9999284) + ">=60");

        // The value is set while the popup is closed, so the isOpen guard in ConditionChange1
        // skips it and no request is sent.
        m_popCondition1.value = m_popCondition1.items[0];

        m_popCondition2.items.Clear();
        m_popCondition2.items.Add(CGUITextLoader.GetText(9999283));
        m_popCondition2.items.Add(CGUITextLoader.GetText(9999287) + ">=1");
        m_popCondition2.items.Add(CGUITextLoader.GetText(9999287) + ">=3");
        m_popCondition2.items.Add(CGUITextLoader.GetText(9999287) + ">=5");
        m_popCondition2.items.Add(CGUITextLoader.GetText(9999287) + ">=7");

        m_popCondition2.value = m_popCondition2.items[0];

        m_popCondition3.items.Clear();
        m_popCondition3.items.Add(CGUITextLoader.GetText(9999283));
        m_popCondition3.items.Add(CGUITextLoader.GetText(9999285) + ">=20000");
        m_popCondition3.items.Add(CGUITextLoader.GetText(9999285) + ">=30000");
        m_popCondition3.items.Add(CGUITextLoader.GetText(9999285) + ">=40000");
        m_popCondition3.items.Add(CGUITextLoader.GetText(9999285) + ">=50000");

        m_popCondition3.value = m_popCondition3.items[0];

        m_btnConfirmLeave = panel.GetElementBase("(Button)qrtc") as CButton;
        m_btnConfirmLeave.SetClickDelegate(new ClickDelegate(OnConfirmLeaveClick));
        m_btnCloseObj = panel.GetElementBase("(Button)closetuichu") as CButton;
        m_btnCloseObj.SetClickDelegate(new ClickDelegate(OnCloseUnionObjClick));

        // The dialog object is taken as the confirm button's parent, so the button must stay a
        // direct child of the dialog.
        m_leaveUnionObj = m_btnConfirmLeave.ElementObj.transform.parent.gameObject;

        m_labTipsNum = panel.GetElementBase("(Label)tip02") as CLabel;
        m_labTips = panel.GetElementBase("(Label)tip01") as CLabel;

        // Each list's parent holds the scroll view that SetMemberList and SetApplyList reset after
        // rebuilding.
        m_memberScrollView = m_cdyMemberList.ElementObj.transform.parent.GetComponent<UIScrollView>();
        m_applyScrollView = m_cdyApplyList.ElementObj.transform.parent.GetComponent<UIScrollView>();
    }

    /// <summary>
    /// Maps the chosen level item to uiLimitLv and sends the whole auto-apply data.
    /// </summary>
    private void ConditionChange1()
    {
        // UIPopupList raises onChange when value is assigned from code too. This guard acts only
        // while the list is open, so the value writes in AddEvent and SetCondition do not send
        // requests.
        if (!m_popCondition1.isOpen)
        {
            return;
        }

        // Finds the chosen item's position by string match. If nothing matches, index ends at
        // items.Count.
        int index = 0;
        foreach (string item in m_popCondition1.items)
        {
            if (m_popCondition1.value == item)
            {
                break;
            }
            index++;
        }

        if (index == 0)
        {
            SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitLv = 0;
        }
        else
        {
            // Index 1 gives (1+2)*10 = 30, and index 4 gives 60, matching the ">=30" to ">=60"
            // items.
            SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitLv = (ushort)((index + 2) * 10);
        }

        SingletonObject<UnionManager>.GetInst().RequestAutoApply(SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData);
       
    }

    /// <summary>
    /// Same flow as ConditionChange1, for the VIP limit in uiLimitVip.
    /// </summary>
    private void ConditionChange2()
    {
        if (!m_popCondition2.isOpen)
        {
            return;
        }

        int index = 0;
        foreach (string item in m_popCondition2.items)
        {
            if (m_popCondition2.value == item)
            {
                break;
            }
            index++;
        }

        if (index == 0)
        {
            SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitVip = 0;
        }
        else
        {
            // Index 1 gives 1, 2 gives 3, 3 gives 5 and 4 gives (4-1)*2+1 = 7, matching the ">=1"
            // to ">=7" items.
            SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitVip = (byte)((index - 1) * 2 + 1);
        }

        SingletonObject<UnionManager>.GetInst().RequestAutoApply(SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData);
    }

    /// <summary>
    /// Same flow as ConditionChange1, for the fight limit in uiLimitFight.
    /// </summary>
    private void ConditionChange3()
    {
        if (!m_popCondition3.isOpen)
        {
            return;
        }

        int index = 0;
        foreach (string item in m_popCondition3.items)
        {
            if (m_popCondition3.value == item)
            {
                break;
            }
            index++;
        }

        if (index == 0)
        {
            SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitFight = 0;
        }
        else
        {
            // Index 1 gives 20000, and index 4 gives (4+1)*10000 = 50000, which still fits in the
            // ushort's 65535.
            SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitFight = (ushort)((index + 1) * 10000);
        }

        SingletonObject<UnionManager>.GetInst().RequestAutoApply(SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData);
    }

    /// <summary>
    /// Shows the no-application label only when the apply list is empty.
    /// </summary>
    void onApplyClick(CCheckbox source)
    {
        if (m_applyComponentList.Count == 0)
        {
            m_labNoApply.SetActive(true);
        }
        else
        {
            m_labNoApply.SetActive(false);
        }
    }

    /// <summary>
    /// Switching tabs drops the selected member, so duty buttons cannot act on a row that is no
    /// longer in view.
    /// </summary>
    void OnMemeberStateChange(CCheckbox source, bool state)
    {
        m_curMemberComponent = null;
        if (state)
        {
            m_labNoApply.SetActive(false);
        }
    }

    /// <summary>
    /// Only the open toggle has a state handler. Checked sends uiAutoAgree 1, and unchecked sends
    /// 0, each time with the full auto-apply data.
    /// </summary>
    void OnOpenAutoChange(CCheckbox source, bool state)
    {
        byte autoAgree;

        if (state)
        {
            autoAgree = 1;
        }
        else
        {
            autoAgree = 0;
        }

        SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiAutoAgree = autoAgree;
        SingletonObject<UnionManager>.GetInst().RequestAutoApply(SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData);
    }

    /// <summary>
    /// Fills the four duty-holder labels and the player's own duty label, then syncs the auto-apply
    /// controls and the permission look of the buttons. Nothing happens while UnionMediator is
    /// closed.
    /// </summary>
    public void InitPanel()
    {
        if (!SingletonObject<UnionMediator>.GetInst().IsOpen)
        {
            return;
        }

        if (SingletonObject<UnionManager>.GetInst().CurrentUnionData == null)
        {
            Debug.LogError("CurrentUnionData is null");
        }

        // An empty holder name shows the text for id 9999275 instead of a player name. The same
        // rule applies to all four duty labels.
        if (string.IsNullOrEmpty(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strChairmanName))
        {
            m_labDuty1.Text = CGUITextLoader.GetText(9999275);
        }
        else
        {
            m_labDuty1.Text = Common.SetPlayerName(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strChairmanName);
        }


        if (string.IsNullOrEmpty(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strViceChairmanName))
        {
            m_labDuty2.Text = CGUITextLoader.GetText(9999275);
        }
        else
        {
            m_labDuty2.Text = Common.SetPlayerName(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strViceChairmanName);
        }

        if (string.IsNullOrEmpty(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strLeftLeadName))
        {
            m_labDuty3.Text = CGUITextLoader.GetText(9999275);
        }
        else
        {
            m_labDuty3.Text = Common.SetPlayerName(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strLeftLeadName);
        }

        if (string.IsNullOrEmpty(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strRightLeadName))
        {
            m_labDuty4.Text = CGUITextLoader.GetText(9999275);
        }
        else
        {
            m_labDuty4.Text = Common.SetPlayerName(SingletonObject<UnionManager>.GetInst().CurrentUnionData.strRightLeadName);
        }


        // Each known UnionDuty value picks its own text id. Any other value leaves the label
        // unchanged and logs an error.
        if (SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty == (byte)UnionDuty.Member)
        {
            m_labMyDuty.Text = CGUITextLoader.GetText(9999286);
        }
        else if (SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty == (byte)UnionDuty.LeftMinister)
        {
            m_labMyDuty.Text = CGUITextLoader.GetText(9999280);
        }
        else if (SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty == (byte)UnionDuty.RightMinister)
        {
            m_labMyDuty.Text = CGUITextLoader.GetText(9999281);
        }
        else if (SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty == (byte)UnionDuty.ViceLeader)
        {
            m_labMyDuty.Text = CGUITextLoader.GetText(9999279);
        }
        else if (SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty == (byte)UnionDuty.Leader)
        {
            m_labMyDuty.Text = CGUITextLoader.GetText(9999278);
        }
        else
        {
            Debug.LogError("没有这个职位");
        }

        SetCondition();
        SetAuthorityUI();
    }

    /// <summary>
    /// Permission rules: only LeftMinister, ViceLeader and Leader may edit auto-apply settings.
    /// Button sprites turn black for actions the duty cannot take, matching the duty checks in the
    /// click handlers.
    /// </summary>
    public void SetAuthorityUI()
    {
        // 有权限时按钮可用，无权限按钮不可用

        m_OpenAuto.Enable = true;
        // Everything is first enabled and made white, so a duty change from a restricted role to a
        // permitted one is reflected on the next call.
        m_CloseAuto.Enable = true;
        m_popCondition1.enabled = true;
        m_popCondition2.enabled = true;
        m_popCondition3.enabled = true;

        if (SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (byte)UnionDuty.LeftMinister
                && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (byte)UnionDuty.ViceLeader
                && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (byte)UnionDuty.Leader)
        {
            m_OpenAuto.Enable = false;
            m_CloseAuto.Enable = false;
            m_popCondition1.enabled = false;
            m_popCondition2.enabled = false;
            m_popCondition3.enabled = false;
        }

        m_btnRMWFHZ.MySprite.color = new Color(1, 1, 1);
        m_btnRMWZTL.MySprite.color = new Color(1, 1, 1);
        m_btnRMWYTL.MySprite.color = new Color(1, 1, 1);
        m_btnBMZW.MySprite.color = new Color(1, 1, 1);
        m_btnFire.MySprite.color = new Color(1, 1, 1);

        // Leader keeps all five buttons white. ViceLeader loses only the FHZ button. Both
        // ministers lose the four duty buttons but keep kick. Member loses all five.
        if (SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty == (byte)UnionDuty.ViceLeader)
        {
            m_btnRMWFHZ.MySprite.color = new Color(0, 0, 0);
        }
        else if (SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty == (byte)UnionDuty.RightMinister || SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty == (byte)UnionDuty.LeftMinister)
        {
            m_btnRMWFHZ.MySprite.color = new Color(0, 0, 0);
            m_btnRMWZTL.MySprite.color = new Color(0, 0, 0);
            m_btnRMWYTL.MySprite.color = new Color(0, 0, 0);
            m_btnBMZW.MySprite.color = new Color(0, 0, 0);
        }
        else if (SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty == (byte)UnionDuty.Member)
        {
            m_btnRMWFHZ.MySprite.color = new Color(0, 0, 0);
            m_btnRMWZTL.MySprite.color = new Color(0, 0, 0);
            m_btnRMWYTL.MySprite.color = new Color(0, 0, 0);
            m_btnBMZW.MySprite.color = new Color(0, 0, 0);
            m_btnFire.MySprite.color = new Color(0, 0, 0);
        }
    }

    /// <summary>
    /// Pushes the stored auto-apply data into the toggles and popups. Each index formula here is
    /// the inverse of the matching ConditionChange handler.
    /// </summary>
    public void SetCondition()
    {
        // Any uiAutoAgree other than 1 checks the close toggle.
        if (SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiAutoAgree == 1)
        {
            m_OpenAuto.IsChecked = true;
        }
        else
        {
            m_CloseAuto.IsChecked = true;
        }


        if (SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitLv == 0)
        {
            m_popCondition1.value = m_popCondition1.items[0];
        }
        else
        {
            // Inverse of ConditionChange1: a stored 30 gives 30/10-2 = 1, and 60 gives 4.
            int lvIndex = (int)(SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitLv / 10) - 2;
            m_popCondition1.value = m_popCondition1.items[lvIndex];
            
        }

        if (SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitVip == 0)
        {
            m_popCondition2.value = m_popCondition2.items[0];
        }
        else
        {
            // Inverse of ConditionChange2: a stored 7 gives (7-1)/2+1 = 4, and 1 gives 1.
            int vipIndex = (SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitVip - 1) / 2 + 1;
            m_popCondition2.value = m_popCondition2.items[vipIndex];
        }

        if (SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitFight == 0)
        {
            m_popCondition3.value = m_popCondition3.items[0];
        }
        else
        {
            // Inverse of ConditionChange3: a stored 20000 gives 1, and 50000 gives 4.
            int fightIndex = (int)(SingletonObject<UnionManager>.GetInst().CurrentUnionData.sUnionAutoData.uiLimitFight / 10000) - 1;
            m_popCondition3.value = m_popCondition3.items[fightIndex];
           
        }



    }

    public void SetAllHighLightUnActive()
    {
        foreach (UnionMemberComponent com in m_memberComponentList)
        {
            com.SetHightActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the member list from scratch. Every entry gets a component built with the list
    /// container, the parent mediator, its data and its position i in dictionary enumeration order.
    /// </summary>
    public void SetMemberList(Dictionary<ulong, Protocol.UnionMemberData> dataDic)
    {
        if (!SingletonObject<UnionMediator>.GetInst().IsOpen)
        {
            return;
        }

        // The old components are discarded below, so a selection pointing at one of them is
        // cleared first.
        m_curMemberComponent = null;

        m_memberComponentList.Clear();
        m_cdyMemberList.ClearItem();

        int i = 0;
        foreach (KeyValuePair<ulong, Protocol.UnionMemberData> pair in dataDic)
        {
            UnionMemberComponent component = new UnionMemberComponent(this.m_cdyMemberList, this.m_parentMediator, pair.Value, i);
            m_memberComponentList.Add(component);

            i++;
        }

        // The scroll view goes back to the top after the rebuild.
        m_memberScrollView.ResetPosition();
    }

    /// <summary>
    /// Rebuilds the application list and the parallel id list in one pass, then updates the empty
    /// label. Nothing happens while UnionMediator is closed.
    /// </summary>
    public void SetApplyList(Dictionary<ulong, Protocol.UnionApplyData> dataDic)
    {
        if (!SingletonObject<UnionMediator>.GetInst().IsOpen)
        {
            return;
        }

        int i = 0;

        m_applyComponentList.Clear();
        m_unionApplyList.Clear();
        m_cdyApplyList.ClearItem();

        foreach (KeyValuePair<ulong, Protocol.UnionApplyData> pair in dataDic)
        {
            UnionApplyComponent component = new UnionApplyComponent(this.m_cdyApplyList, this.m_parentMediator, pair.Value, i);
            // The id is added in the same loop as the component, which keeps the two lists in the
            // same order.
            m_unionApplyList.Add(pair.Key);
            m_applyComponentList.Add(component);

            i++;
        }


        // With no applications, the label shows only if the apply tab is checked. Otherwise it
        // would cover the member tab.
        if (m_applyComponentList.Count == 0)
        {

            if (m_cbxApply.IsChecked)
            {
                m_labNoApply.SetActive(true);
            }
        }
        else
        {
            m_labNoApply.SetActive(false);
        }

        m_applyScrollView.ResetPosition();
    }

    /// <summary>
    /// Approves every applicant from the last SetApplyList in one request. With none, nothing is
    /// sent.
    /// </summary>
    void OnAllPassApplyClick(CButton source = null)
    {
        
        if (m_unionApplyList.Count == 0)
        {
            return;
        }

        SingletonObject<UnionManager>.GetInst().RequestAgreeJoinUnion(m_unionApplyList);
    }

    /// <summary>
    /// Refuses every listed applicant in one request. With none, nothing is sent.
    /// </summary>
    void OnClearApplyClick(CButton source = null)
    {
        if (m_unionApplyList.Count == 0)
        {
            return;
        }

        SingletonObject<UnionManager>.GetInst().RequestRefuseJoinUnion(m_unionApplyList);
    }

   

    /// <summary>
    /// Only the Leader may name a vice leader. Others see the tip for id 9999322 in red. With no
    /// member selected, nothing is sent.
    /// </summary>
    void OnRMFHZClick(CButton source = null)
    {
        if (SingletonObject<UnionManager>.GetInst().MyUnionData!=null && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (byte)UnionDuty.Leader)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999322), Color.red);
            return;
        }

        if (m_curMemberComponent == null)
        {
            return;
        }

        SingletonObject<UnionManager>.GetInst().RequestModifyDuty(m_curMemberComponent.PlayerId, (byte)UnionDuty.ViceLeader);
    }

    /// <summary>
    /// Leader or ViceLeader may assign LeftMinister. The same check is used by the RightMinister
    /// and Member handlers below.
    /// </summary>
    void OnRMZTLClick(CButton source = null)
    {
        if (SingletonObject<UnionManager>.GetInst().MyUnionData != null && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (byte)UnionDuty.Leader && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (byte)UnionDuty.ViceLeader)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999322), Color.red);
            return;
        }

        if (m_curMemberComponent == null)
        {
            return;
        }

        SingletonObject<UnionManager>.GetInst().RequestModifyDuty(m_curMemberComponent.PlayerId, (byte)UnionDuty.LeftMinister);
    }

    void OnRMYTLClick(CButton source = null)
    {
        if (SingletonObject<UnionManager>.GetInst().MyUnionData != null && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (byte)UnionDuty.Leader && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (byte)UnionDuty.ViceLeader)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999322), Color.red);
            return;
        }

        if (m_curMemberComponent == null)
        {
            return;
        }

        SingletonObject<UnionManager>.GetInst().RequestModifyDuty(m_curMemberComponent.PlayerId, (byte)UnionDuty.RightMinister);
    }

    /// <summary>
    /// Sets the selected member's duty back to Member.
    /// </summary>
    void OnBMZWClick(CButton source = null)
    {
        if (SingletonObject<UnionManager>.GetInst().MyUnionData != null && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (byte)UnionDuty.Leader && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty != (byte)UnionDuty.ViceLeader)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999322), Color.red);
            return;
        }

        if (m_curMemberComponent == null)
        {
            return;
        }

        SingletonObject<UnionManager>.GetInst().RequestModifyDuty(m_curMemberComponent.PlayerId, (byte)UnionDuty.Member);
    }

    /// <summary>
    /// Any duty except Member may kick the selected player.
    /// </summary>
    void OnFireClick(CButton source = null)
    {
        if (SingletonObject<UnionManager>.GetInst().MyUnionData != null && SingletonObject<UnionManager>.GetInst().MyUnionData.uiDuty == (byte)UnionDuty.Member)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999322), Color.red);
            return;
        }

        if (m_curMemberComponent == null)
        {
            return;
        }

        SingletonObject<UnionManager>.GetInst().RequestKick(m_curMemberComponent.PlayerId);
    }

    /// <summary>
    /// Opens the leave dialog at prompt 1. The extra tip label appears only when the player is the
    /// union's sole member.
    /// </summary>
    void OnLeaveUnionClick(CButton source = null)
    {
       
        m_leaveCount = 1;
        m_labTipsNum.Text = "当前第[FF0000]" + m_leaveCount.ToString() + "[FFFFFF]次提示";
        if (SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiMemberNum == 1)
        {
            m_labTips.SetActive(true);
        }
        else
        {
            m_labTips.SetActive(false);
        }

        m_leaveUnionObj.SetActive(true);
    }


    /// <summary>
    /// Each confirm click moves to the next prompt. The quit request goes out when the count
    /// reaches 3, or 4 for a sole member. Opening at 1, a normal member therefore clicks twice (2,
    /// 3) and a sole member three times. Clicks after that pass the limit, so the == test sends no
    /// second request until the dialog is reopened.
    /// </summary>
    void OnConfirmLeaveClick(CButton source = null)
    {
        
        m_leaveCount++;
        m_labTipsNum.Text = "当前第[FF0000]" + m_leaveCount.ToString() + "[FFFFFF]次提示";

        int maxConfirmTip = 3;
        if (SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiMemberNum == 1)
        {
            maxConfirmTip = 4;
        }

        if (m_leaveCount == maxConfirmTip)
        {
            SingletonObject<UnionManager>.GetInst().RequestQuitUnion();
        }
    }

    /// <summary>
    /// Called once the quit succeeds. It hides the dialog, releases the union scene and returns the
    /// player home, in that order.
    /// </summary>
    public void QuitUnionSuccess()
    {
        m_leaveUnionObj.SetActive(false);

        SingletonObject<UnionScene>.GetInst().Release();
        SingletonObject<CPlayer>.GetInst().InitHome();
    }

    /// <summary>
    /// Hides the dialog without resetting the count. OnLeaveUnionClick resets it to 1 the next time
    /// the dialog opens.
    /// </summary>
    void OnCloseUnionObjClick(CButton source = null)
    {

        m_leaveUnionObj.SetActive(false);
    }


}
