/// <summary>
/// 创建公会面板（没有公会）
/// </summary>

using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using XLua;

/// <summary>
/// Lists the unions the player can join and holds the create-union subpanel. Opening the panel
/// requests the union list and subscribes to union id changes. Every filter toggle or zero-id
/// update rebuilds the rows from UnionManager's current data.
/// </summary>
public class CreateUnionMediator : BaseMediator
{
    private CButton creatButton;
    private CButton closeButton;
    private CButton creatUnionButton;
    private CButton closeUnionButton;
    private CButton condition1Button;
    private CButton condition2Button;
    private CDynamicComponent unionListDynamic;
    private CInput m_ciInput;
    private UIScrollView m_ScrollView;
    private GameObject creatUnionPanelObj;

    /// <summary>
    /// Both flags start true, and Close sets them back to true, because Open toggles each one once;
    /// the panel therefore always opens with both filters off and their check marks hidden.
    /// </summary>
    private bool m_bCondition1 = true;  //不显示成员满的公会
    private bool m_bCondition2 = true; //不显示不能自动加入的公会

    /// <summary>
    /// Rebuilt from scratch by each CreatUnionList call; each entry's bShow starts true and the
    /// filters only ever turn it off.
    /// </summary>
    List<LocalUnionData> m_UnionDataList = new List<LocalUnionData>();
    /// <summary>
    /// Holds only the rows currently shown, in the order their index was given; RefreshComponent
    /// walks this list.
    /// </summary>
    List<UnionComponent> m_UnionComponentList = new List<UnionComponent>();
   

    protected override void AddEvent()
	{
        unionListDynamic = panel.GetElementBase("(DynamicComponent)unionlist") as CDynamicComponent;
        creatButton = panel.GetElementBase("(Button)createunion") as CButton;
        creatButton.SetClickDelegate(ClickCreat);
        closeButton = panel.GetElementBase("(Button)closepanel") as CButton;
        closeButton.SetClickDelegate(Close);
        creatUnionButton = panel.GetElementBase("(Button)cjgh") as CButton;
        creatUnionButton.SetClickDelegate(ClickCreatUnion);
        closeUnionButton = panel.GetElementBase("(Button)closequming") as CButton;
        closeUnionButton.SetClickDelegate(ClickCloseCreat);
        condition1Button = panel.GetElementBase("(Button)condition1") as CButton;
        condition1Button.SetClickDelegate(ClickCondition1);
        condition2Button = panel.GetElementBase("(Button)condition2") as CButton;
        condition2Button.SetClickDelegate(ClickCondition2);
        m_ciInput = panel.GetElementBase("(Input)cjgh") as CInput;
        // The scroll view is the parent of the list's object; CreatUnionList resets it after each
        // rebuild.
        m_ScrollView = unionListDynamic.ElementObj.transform.parent.GetComponent<UIScrollView>();
        // The whole parent of the confirm button is what ClickCreat, ClickCloseCreat and
        // CreatUnionComplete show and hide; the line below starts it hidden.
        creatUnionPanelObj = creatUnionButton.ElementObj.transform.parent.gameObject;
        SetCreatUnionPanelActive(false);
    }

    /// <summary>
    /// Handler for CPlayer.UpdatePlayerUnionID while the panel is open: a nonzero uiUnionId hands
    /// off to CreatUnionComplete, which closes this panel and calls HomeMainMediator.OnUnionClick;
    /// zero rebuilds the list from current data.
    /// </summary>
    private void JoinUnionComplete()
    {
        if(SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiUnionId!=0)
        {
            CreatUnionComplete();
        }
        else
        {
            CreatUnionList();
        }
    }

    public override void Open()
	{
        base.Open();
        // Each call flips its flag from true to false and rebuilds the list, so the list is built
        // twice from whatever UnionManager already holds, before the fresh request below is sent.
        ClickCondition1();
        ClickCondition2();
        SingletonObject<UnionManager>.GetInst().RequestGetUnionList();
        // Close removes this same handler, so Open and Close must stay paired; two Opens without a
        // Close would add the handler twice and run it twice per update.
        SingletonObject<CPlayer>.GetInst().UpdatePlayerUnionID += JoinUnionComplete;
    }

    public void CreatUnionList()
    {
        // A new list each time, so bShow flags from an earlier build do not carry over.
        m_UnionDataList = new List<LocalUnionData>();
        foreach (var data in SingletonObject<UnionManager>.GetInst().UnionDataList)
        {
            m_UnionDataList.Add(new LocalUnionData(data));
        }

        // Rows from the previous build are dropped before the filters run and new rows are made.
        m_UnionComponentList.Clear();
        unionListDynamic.ClearItem();

        if (m_bCondition1)
        {
            foreach (var data in m_UnionDataList)
            {
                // This filter hides only unions whose uiMemberNum equals exactly 100; a union
                // above 100 passes it, though UnionComponent.Refresh still shows the full label
                // since it tests >= 100.
                if (data.Data.uiMemberNum == 100)
                {
                    data.bShow = false;
                }
            }
        }

        if (m_bCondition2)
        {
            foreach (var data in m_UnionDataList)
            {
                // Hides unions whose auto-agree value is 0; with both filters on, a union is shown
                // only if it passes both.
                if (!data.GetAutoAgree())
                {
                    data.bShow = false;
                }
            }
        }

        // index counts shown rows only, so positions and ranks have no gaps: with four unions
        // where the second is hidden, the rest get index 0, 1 and 2, sit at y 0, -118 and -236,
        // and show ranks 1, 2 and 3.
        int index = 0;
        for(int i=0;i<m_UnionDataList.Count;i++)
        {
            if (m_UnionDataList[i].bShow)
            {
                UnionComponent com = new UnionComponent(this, unionListDynamic, m_UnionDataList[i].Data,index);
                m_UnionComponentList.Add(com);
                index++;
            }  
        }
        // Scrolls back to the start after the row set changes.
        m_ScrollView.ResetPosition();
    }

    /// <summary>
    /// Redraws the existing rows in place without filtering or reordering, so each row's apply,
    /// cancel or full state follows current data.
    /// </summary>
    public void RefreshComponent()
    {
        foreach(var item in  m_UnionComponentList)
        {
            item.Refresh();
        }
    }

    private void SetCreatUnionPanelActive(bool active)
    {
        creatUnionPanelObj.SetActive(active);
    }

    /// <summary>
    /// Closing here also unsubscribes JoinUnionComplete, so the handler does not fire again for
    /// this panel until the next Open.
    /// </summary>
    public void CreatUnionComplete()
    {
        SetCreatUnionPanelActive(false);
        Close();
        SingletonObject<HomeMainMediator>.GetInst().OnUnionClick();
    }

    private void ClickCondition1(CButton source = null)
    {
        m_bCondition1 = !m_bCondition1;
        // The button's first child is its check mark and mirrors the flag.
        condition1Button.ElementObj.transform.GetChild(0).gameObject.SetActive(m_bCondition1);
        CreatUnionList();
    }

    private void ClickCondition2(CButton source = null)
    {
        m_bCondition2 =! m_bCondition2;
        condition2Button.ElementObj.transform.GetChild(0).gameObject.SetActive(m_bCondition2);
        CreatUnionList();
    }

    private void ClickCreat(CButton source = null)
    {     
        SetCreatUnionPanelActive(true);
    }

    private void ClickCreatUnion(CButton source = null)
    {
        // Surrounding spaces are trimmed; the result goes to RequestCreatUnion unchanged, even
        // when empty.
        string name = m_ciInput.Text.Trim();
        SingletonObject<UnionManager>.GetInst().RequestCreatUnion(name);
    }

    private void ClickCloseCreat(CButton source = null)
    {
        SetCreatUnionPanelActive(false);
    }

    /// <summary>
    /// Flags go back to true to match the toggles in Open, and rows are cleared so a reopen starts
    /// without old rows.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);
        SingletonObject<CPlayer>.GetInst().UpdatePlayerUnionID -= JoinUnionComplete;
        m_bCondition1 = true;
        m_bCondition2 = true;
        m_UnionComponentList.Clear();
        unionListDynamic.ClearItem();
    }

}

/// <summary>
/// One row in the union list: it keeps the UnionData it was built with and redraws from it, with
/// index fixing both its vertical position and its rank label.
/// </summary>
public class UnionComponent
{
    private CreateUnionMediator m_mediator;
    private CPanel mPanel;
    private CDynamicComponent mComponent;
    private CSprite m_Icon;
    private CLabel m_LblName;
    private CLabel m_LblMasterName;
    private CLabel m_LblRank;
    private CLabel m_LblLevel;
    private CLabel m_LblCity;
    private CLabel m_LblCount;
    private CLabel m_LblDes;
    private CButton m_BtnApply;
    private CButton m_BtnCancel;
    private CLabel m_LblFull;

    private int m_index;

    UnionData m_Data = new UnionData();
    public UnionComponent(CreateUnionMediator mediator, CDynamicComponent  component,UnionData data,int index)
    {
        m_mediator = mediator;
        mComponent = component;
        m_Data = data;
        m_index = index;
        mPanel = mComponent.AddItem("component_union",true);
        // Rows are 118 units apart going down, so index 2 sits at y -236.
        mPanel.LocalPosition = new Vector3(0,(-118*index),0);
        m_Icon = mPanel.GetElementBase("(Sprite)ghicon") as CSprite;
        m_LblName = mPanel.GetElementBase("(Label)unionname") as CLabel;
        m_LblMasterName = mPanel.GetElementBase("(Label)huizhangname") as CLabel;
        m_LblRank = mPanel.GetElementBase("(Label)ghpm") as CLabel;
        m_LblLevel = mPanel.GetElementBase("(Label)ghlv") as CLabel;
        m_LblCity = mPanel.GetElementBase("(Label)ghcc") as CLabel;
        m_LblCount = mPanel.GetElementBase("(Label)unionnum") as CLabel;
        m_LblDes = mPanel.GetElementBase("(Label)ghxy") as CLabel;
        m_BtnApply = mPanel.GetElementBase("(Button)sqjr") as CButton;
        m_BtnCancel = mPanel.GetElementBase("(Button)sqz") as CButton;
        m_LblFull = mPanel.GetElementBase("(Label)ryym") as CLabel;
        m_BtnApply.SetClickDelegate(ClickApply);
        m_BtnCancel.SetClickDelegate(ClickCancel);
        Refresh();
    }

    private void ClickApply(CButton source = null)
    {
        // A join request is sent only while fewer than 3 apply entries are held; with 3 or more
        // the click does nothing.
        if(SingletonObject<UnionManager>.GetInst().PlayerUnionApplyDataList.Count<3)
        {
            SingletonObject<UnionManager>.GetInst().RequestJoinUnion(m_Data.uiId);  
        }      
    }

    private void ClickCancel(CButton source = null)
    {
        // Cancelling needs CheckTime() of at least 900, which is 15*60. Below that, the tip shows
        // 15 - CheckTime()/60 in whole numbers: 300 elapsed gives 15 - 5 = 10. Since elapsed is
        // under 900 here, the shown value stays between 1 and 15.
        if (CheckTime() >= 900)
        {
            SingletonObject<UnionManager>.GetInst().RequestCancelJoinUnion(m_Data.uiId);
        }
        else
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetTextS(9999302, 15 - (CheckTime() / 60)), Color.red);
        }
    }

    /// <summary>
    /// Elapsed value: GetLongTime() minus the stamp stored for this union's apply entry, both uint.
    /// </summary>
    private uint CheckTime()
    {
        uint time = SingletonObject<UnionManager>.GetInst().PlayerUnionApplyDataList[m_Data.uiId];
        return SingletonBehaviour<ClientMain>.GetInst().GetLongTime() - time;
    }

    public void Refresh()
    {
        m_LblName.Text = m_Data.strName;
        m_LblMasterName.Text = Common.SetPlayerName(m_Data.strChairmanName);
        m_LblRank.Text = (m_index+1).ToString();
        m_LblLevel.Text = m_Data.uiLv.ToString();
        m_LblCity.Text = "无";
        // Shows members over the MaxMember of the CGuildLoader entry for the union's level, for
        // example "37/50".
        m_LblCount.Text = m_Data.uiMemberNum + "/" + SingletonObject<CStaticDownload<CGuildLoader>>.GetInst().GetStaticInfo(m_Data.uiLv).MaxMember;
        m_LblDes.Text = m_Data.strManifesto;

        // All three controls are hidden first, so exactly one of cancel, apply or the full label
        // ends up visible.
        m_BtnApply.SetActive(false);
        m_BtnCancel.SetActive(false);
        m_LblFull.SetActive(false);
        if (SingletonObject<UnionManager>.GetInst().GetAppliedUnion(m_Data.uiId))
        {
            m_BtnCancel.SetActive(true);
        }
        else
        {
            m_BtnApply.SetActive(true);
        }

        // From 100 members on, the full label replaces whichever button was chosen above.
        if(m_Data.uiMemberNum>=100)
        {
            m_BtnApply.SetActive(false);
            m_BtnCancel.SetActive(false);
            m_LblFull.SetActive(true);
        }
    }
}

/// <summary>
/// 用于比较是否满足条件
/// </summary>
public class LocalUnionData
{
    /// <summary>
    /// Wraps UnionData with the bShow flag that CreatUnionList's filters clear.
    /// </summary>
    public UnionData Data = new UnionData();
    public bool bShow = true;
    public LocalUnionData(UnionData data)
    {
        Data = data;
        bShow = true;
    }

    /// <summary>
    /// Any nonzero uiAutoAgree counts as true.
    /// </summary>
    public bool GetAutoAgree()
    {
        if (Data.sUnionAutoData.uiAutoAgree == 0)
        {
            return false;
        }
        return true;
    }
}
