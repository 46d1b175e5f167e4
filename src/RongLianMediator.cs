/*
 * Runs the RongLian panel: a left grid of pack equipment built from EquipItemManager's sorted
 * list, a right grid of the items the selected ones yield, five quality buttons, two tip popups
 * and a confirm dialog. Open calls Reset, which rebuilds the left grid. Each selection change then
 * goes through AddRight, which refreshes the quality buttons and rebuilds the right grid from
 * scratch, and through CheckBtnRongLian, which enables the main button only while something is
 * selected. smeltLeftList is the shared state all of these read. Pressing the main button either
 * sends the selected pack indices to EquipItemManager.RongLian or first asks for confirmation.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;

public class RonglianMediator : BaseMediator
{
    private GameObject m_okObj;
    private CLabel m_okObjContent;
    private CButton m_okObjok;
    private CButton m_okObjcancel;
    private CButton m_okObjall;
    private GameObject m_tipObj;
    private CSprite m_spTipIcon;
    private CLabel m_labTipName;
    private CLabel m_labTipLevel;
    private CLabel m_labTipAttr1;
    private CLabel m_labTipAttr1Num;
    private CLabel m_labTipAttr2;
    private CLabel m_labTipAttr2Num;
    private CLabel m_labTipDes;
    private GameObject m_tipRightObj;
    private CSprite m_spTipRightIcon;
    private CLabel m_labTipRightName;
    private CLabel m_labTipRightDes;
    private CDynamicComponent m_leftdynamicPanel;
    private CDynamicComponent m_rightdynamicPanel;
    private UIScrollView m_leftScroll;
    private UIScrollView m_rightScroll;
    private CButton mExit;
    private CButton mMask;
    private CButton mDuiHuan;
    private CButton mRongLian;
    private CButton m_btnChooseN;
    private CButton m_btnChooseR;
    private CButton m_btnChooseS;
    private CButton m_btnChooseSS;
    private CButton m_btnChooseSSR;
    private GameObject ChooseNObj;
    private GameObject ChooseRObj;
    private GameObject ChooseSObj;
    private GameObject ChooseSSObj;
    private GameObject ChooseSSRObj;
    /// <summary>
    /// Left cells in grid order; their IsSelect flags are the only record of the current selection.
    /// </summary>
    private List<RongLianComponent> smeltLeftList = new List<RongLianComponent>();
    private List<RongLianComponent> smeltRightList = new List<RongLianComponent>();
    private List<PackItemInfo> packItemList = new List<PackItemInfo>();

    /// <summary>
    /// Quality values 1 to 5 map to the N, R, S, SS and SSR buttons, in that order.
    /// </summary>
    private bool allN
    {
        get
        {
            return CheckAllQuality(1);
        }
    }

    private bool allR
    {
        get
        {
            return CheckAllQuality(2);
        }
    }

    private bool allS
    {
        get
        {
            return CheckAllQuality(3);
        }
    }

    private bool allSS
    {
        get
        {
            return CheckAllQuality(4);
        }
    }

    private bool allSSR
    {
        get
        {
            return CheckAllQuality(5);
        }
    }

    /// <summary>
    /// Looks up elements by name and wires handlers; Reset, AddRight and both tips use the elements
    /// cached here, so they depend on this having run.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        m_leftdynamicPanel = panel.GetElementBase("(DynamicComponent)equipdynamic") as CDynamicComponent;
        m_rightdynamicPanel = panel.GetElementBase("(DynamicComponent)equipdynamic2") as CDynamicComponent;
        // Each scroll view sits on the parent of its dynamic component's element.
        m_leftScroll = m_leftdynamicPanel.ElementObj.transform.parent.GetComponent<UIScrollView>();
        m_rightScroll = m_rightdynamicPanel.ElementObj.transform.parent.GetComponent<UIScrollView>();
        mMask = panel.GetElementBase("(Button)mask") as CButton;
        mMask.SetActive(false);
        mExit = panel.GetElementBase("(Button)exit") as CButton;
        mExit.SetClickDelegate(new ClickDelegate(OnmExitClick));
        mDuiHuan = panel.GetElementBase("(Button)duihuan") as CButton;
        mDuiHuan.SetClickDelegate(new ClickDelegate(OnDuiHuanButton));
        mRongLian = panel.GetElementBase("(Button)ronglian") as CButton;
        mRongLian.SetClickDelegate(new ClickDelegate(OnRongLianButton));

        m_btnChooseN = panel.GetElementBase("(Button)choosen") as CButton;
        m_btnChooseR = panel.GetElementBase("(Button)chooser") as CButton;
        m_btnChooseS = panel.GetElementBase("(Button)chooses") as CButton;
        m_btnChooseSS = panel.GetElementBase("(Button)choosess") as CButton;
        m_btnChooseSSR = panel.GetElementBase("(Button)choosessr") as CButton;
        m_btnChooseN.SetClickDelegate(ChooseN);
        m_btnChooseR.SetClickDelegate(ChooseR);
        m_btnChooseS.SetClickDelegate(ChooseS);
        m_btnChooseSS.SetClickDelegate(ChooseSS);
        m_btnChooseSSR.SetClickDelegate(ChooseSSR);

        // Child 1 of each quality button is shown while that quality is only partly selected; see
        // AddRight.
        ChooseNObj = m_btnChooseN.ElementObj.transform.GetChild(1).gameObject;
        ChooseRObj = m_btnChooseR.ElementObj.transform.GetChild(1).gameObject;
        ChooseSObj = m_btnChooseS.ElementObj.transform.GetChild(1).gameObject;
        ChooseSSObj = m_btnChooseSS.ElementObj.transform.GetChild(1).gameObject;
        ChooseSSRObj = m_btnChooseSSR.ElementObj.transform.GetChild(1).gameObject;

        m_spTipIcon = panel.GetElementBase("(Sprite)Icon2") as CSprite;
        m_labTipName = panel.GetElementBase("(Label)Ename2") as CLabel;
        m_labTipDes = panel.GetElementBase("(Label)des2") as CLabel;
        m_labTipLevel = panel.GetElementBase("(Label)Level2") as CLabel;
        m_labTipAttr1 = panel.GetElementBase("(Label)EquippedAttr1") as CLabel;
        m_labTipAttr2 = panel.GetElementBase("(Label)EquippedAttr2") as CLabel;
        m_labTipAttr1Num = panel.GetElementBase("(Label)Equippednum1") as CLabel;
        m_labTipAttr2Num = panel.GetElementBase("(Label)Equippednum2") as CLabel;
        // The tip root is three levels above its icon; both tips start hidden.
        m_tipObj = m_spTipIcon.ElementObj.transform.parent.parent.parent.gameObject;
        m_tipObj.SetActive(false);

        m_spTipRightIcon = panel.GetElementBase("(Sprite)tipIcon1") as CSprite;
        m_labTipRightName = panel.GetElementBase("(Label)Ename") as CLabel;
        m_labTipRightDes = panel.GetElementBase("(Label)tipdes1") as CLabel;
        m_tipRightObj = m_spTipRightIcon.ElementObj.transform.parent.parent.parent.gameObject;
        m_tipRightObj.SetActive(false);

        m_okObjContent = panel.GetElementBase("(Label)messagecontent") as CLabel;
        m_okObjok = panel.GetElementBase("(Button)ok") as CButton;
        m_okObjcancel = panel.GetElementBase("(Button)cancel") as CButton;
        m_okObjall = panel.GetElementBase("(Button)closexuanyan") as CButton;
        // The confirm dialog's root is two levels above its message; cancel and closexuanyan both
        // just hide it.
        m_okObj = m_okObjContent.ElementObj.transform.parent.parent.gameObject;
        m_okObjok.SetClickDelegate(new ClickDelegate(OnSureOKObjButton));
        m_okObjcancel.SetClickDelegate(new ClickDelegate(OnCloseOKObjButton));
        m_okObjall.SetClickDelegate(new ClickDelegate(OnCloseOKObjButton));
        m_okObj.SetActive(false);
    }

    public override void Open()
    {
        base.Open();
        // The effect and the rebuild run only when the base Open actually left the panel open;
        // Close releases the same effect.
        if (IsOpen)
        {
            SingletonObject<ImageEffectManager>.GetInst().CreateUI1Effect();
            Reset();
        }
    }

    public void Reset()
    {
        // Scroll positions go back to the start before both grids are emptied.
        m_leftdynamicPanel.ElementObj.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        m_rightdynamicPanel.ElementObj.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        smeltLeftList.Clear();
        smeltRightList.Clear();
        m_leftdynamicPanel.ClearItem();
        m_rightdynamicPanel.ClearItem();
        mMask.SetActive(false);
        ChooseNObj.SetActive(false);
        ChooseRObj.SetActive(false);
        ChooseSObj.SetActive(false);
        ChooseSSObj.SetActive(false);
        ChooseSSRObj.SetActive(false);
        // All five quality buttons return to the jn00 sprite. After AddLeft nothing is selected,
        // so CheckBtnRongLian then disables the main button.
        m_btnChooseN.MySprite.spriteName = "jn00";
        m_btnChooseR.MySprite.spriteName = "jn00";
        m_btnChooseS.MySprite.spriteName = "jn00";
        m_btnChooseSS.MySprite.spriteName = "jn00";
        m_btnChooseSSR.MySprite.spriteName = "jn00";
        AddLeft();
        CheckBtnRongLian();
    }

    /// <summary>
    /// Each matching cell's Select rebuilds the right grid, so selecting four cells rebuilds it
    /// four times; with no match, the grid and quality buttons are left as they were.
    /// </summary>
    public void SelectAll(uint quality)
    {
        foreach (var item in smeltLeftList)
        {
            if (item.Loader.GetQuality() == quality)
            {
                item.Select(true);
            }
        }
        CheckBtnRongLian();
    }

    /// <summary>
    /// Each matching cell's Select rebuilds the right grid and the quality buttons.
    /// </summary>
    void UnSelectAll(uint quality)
    {
        foreach (var item in smeltLeftList)
        {
            if (item.Loader.GetQuality() == quality)
            {
                item.Select(false);
            }
        }
    }

    private void AddLeft()
    {
        // The grid is cleared before rebuilding so new cells start from an empty grid, with
        // indices restarting at 0.
        m_leftdynamicPanel.ClearItem();
        m_leftdynamicPanel.RepositionNow(true);
        smeltLeftList.Clear();
        // Grid index follows list order, so the order from GetRongLianSortList decides each cell's
        // place; each loader is looked up by uiItemId.
        packItemList = SingletonObject<EquipItemManager>.GetInst().GetRongLianSortList();
        for (int i = 0; i < packItemList.Count; i++)
        {
            CPartsLoader loader = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(packItemList[i].uiItemId);
            RongLianComponent rc = new RongLianComponent(m_leftdynamicPanel, this, true, i, loader, packItemList[i]);
            smeltLeftList.Add(rc);
        }
    }

    public void AddRight()
    {
        // A quality button shows jn02 only when that quality has at least one cell and all of them
        // are selected, and jn00 otherwise, including when it has none.
        if (allN)
        {
            m_btnChooseN.MySprite.spriteName = "jn02";
        }
        else
        {
            m_btnChooseN.MySprite.spriteName = "jn00";
        }
        if (allR)
        {
            m_btnChooseR.MySprite.spriteName = "jn02";
        }
        else
        {
            m_btnChooseR.MySprite.spriteName = "jn00";
        }
        if (allS)
        {
            m_btnChooseS.MySprite.spriteName = "jn02";
        }
        else
        {
            m_btnChooseS.MySprite.spriteName = "jn00";
        }
        if (allSS)
        {
            m_btnChooseSS.MySprite.spriteName = "jn02";
        }
        else
        {
            m_btnChooseSS.MySprite.spriteName = "jn00";
        }
        if (allSSR)
        {
            m_btnChooseSSR.MySprite.spriteName = "jn02";
        }
        else
        {
            m_btnChooseSSR.MySprite.spriteName = "jn00";
        }

        // The partial marker shows when some but not all cells of a quality are selected, so it
        // and jn02 are never shown together.
        ChooseNObj.SetActive(CheckSelectButNotAll(1));
        ChooseRObj.SetActive(CheckSelectButNotAll(2));
        ChooseSObj.SetActive(CheckSelectButNotAll(3));
        ChooseSSObj.SetActive(CheckSelectButNotAll(4));
        ChooseSSRObj.SetActive(CheckSelectButNotAll(5));
        
        m_rightdynamicPanel.ClearItem();
        m_rightdynamicPanel.RepositionNow(true);
        smeltRightList.Clear();
        // Each RongLianList entry holds an item id at [0] and a count at [1]. Counts for the same
        // id are summed over all selected cells, so two cells each giving (A, 3) plus one giving
        // (B, 1) yield A 6 and B 1.
        Dictionary<uint, uint> num = new Dictionary<uint, uint>();
        for (int i = 0; i < smeltLeftList.Count; i++)
        {
            if (smeltLeftList[i].IsSelect)
            {
                foreach (List<uint> item in ((CPartsLoader)smeltLeftList[i].Loader).RongLianList)
                {
                    if (num.ContainsKey(item[0]))
                    {
                        num[item[0]] += item[1];
                    }
                    else
                    {
                        num.Add(item[0], item[1]);
                    }

                }
            }
        }
        int j = 0;
        // One right cell per distinct id, laid out in the dictionary's enumeration order, with
        // CItemLoader loaders that SetRightTips relies on.
        foreach (var item in num)
        {
            CItemLoader loader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(item.Key);
            RongLianComponent rc = new RongLianComponent(m_rightdynamicPanel, this, false, j, loader, null, item.Value);
            smeltRightList.Add(rc);
            j++;
        }
    }

    /// <summary>
    /// Shows the left tip at the cell's local position while pressed and hides it otherwise; the
    /// loader must be a CPartsLoader.
    /// </summary>
    public void SetLeftTips(CItemBaseLoader loader, bool isPress, Vector3 pos, PackItemInfo info, PackItemInfo equipinfo)
    {
        if (isPress)
        {
            m_tipObj.transform.localPosition = pos;
            m_spTipIcon.SetSprite(loader.GetIcon(), false);
            m_labTipName.Text = loader.GetItemColorName();
            m_labTipLevel.Text = "lv." + ((CPartsLoader)loader).GetLevel();
            ShowAttName((CPartsLoader)loader, m_labTipAttr1, m_labTipAttr2);
            m_labTipAttr1Num.Text = info.uiBaseAtt[0].v3.ToString();
            // Base attribute colour is green when nothing is equipped or this value is higher, red
            // when lower, and white when equal; 120 against an equipped 100 is green.
            if (equipinfo == null || info.uiBaseAtt[0].v3 > equipinfo.uiBaseAtt[0].v3)
            {
                m_labTipAttr1Num.SetColor(Color.green);
            }
            else if (info.uiBaseAtt[0].v3 < equipinfo.uiBaseAtt[0].v3)
            {
                m_labTipAttr1Num.SetColor(Color.red);
            }
            else
            {
                m_labTipAttr1Num.SetColor(Color.white);
            }

            // The second attribute line appears only when the item has a non-zero first random
            // attribute; an equipped item without one makes it green.
            if (info.uiRandAtt.Count > 0 && info.uiRandAtt[0].v3 != 0)
            {
                m_labTipAttr2Num.Text = info.uiRandAtt[0].v3.ToString();
                m_labTipAttr2Num.SetActive(true);
                m_labTipAttr2.SetActive(true);
                if (equipinfo != null)
                {
                    if (equipinfo.uiRandAtt.Count > 0 && equipinfo.uiRandAtt[0].v3 != 0)
                    {
                        // When both items have the random attribute, the same green, red and white
                        // rule as the base attribute applies.
                        if (info.uiRandAtt[0].v3 > equipinfo.uiRandAtt[0].v3)
                        {
                            m_labTipAttr2Num.SetColor(Color.green);
                        }
                        else if (info.uiRandAtt[0].v3 < equipinfo.uiRandAtt[0].v3)
                        {
                            m_labTipAttr2Num.SetColor(Color.red);
                        }
                        else
                        {
                            m_labTipAttr2Num.SetColor(Color.white);
                        }
                    }
                    else
                    {
                        m_labTipAttr2Num.SetColor(Color.green);
                    }
                }
            }
            else
            {
                m_labTipAttr2.SetActive(false);
                m_labTipAttr2Num.SetActive(false);
            }
            m_labTipDes.Text = ((CPartsLoader)loader).GetDescribe();
        }
        // Visibility follows isPress on both paths, so a release hides the tip without touching
        // its contents.
        m_tipObj.SetActive(isPress);
    }

    /// <summary>
    /// Returns false on the first unselected cell of that quality, and also when no cell has that
    /// quality.
    /// </summary>
    private bool CheckAllQuality(uint quality)
    {
        int i = 0;
        foreach (var item in smeltLeftList)
        {
            if (item.Loader.GetQuality() == quality)
            {
                i++;
                if (item.IsSelect == false)
                {
                    return false;
                }
            }
        }
        if (i > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when 0 &lt; selected &lt; total: with three quality-2 cells, one selected gives
    /// true and three selected give false.
    /// </summary>
    private bool CheckSelectButNotAll(uint quality)
    {
        int z = 0;
        int i = 0;
        foreach (var item in smeltLeftList)
        {
            if (item.Loader.GetQuality() == quality)
            {
                z++;
                if (item.IsSelect)
                {
                    i++;
                }
            }
        }
        if (i > 0 && i < z)
        {
            return true;
        }
        return false;
    }

    private void ShowAttName(CPartsLoader myloader, CLabel label1, CLabel label2)
    {
        // Equip types 2 to 5 pick text ids for the two attribute names; types 4 and 5 also branch
        // on job limit 1–2 or 3–4. Any other type or job limit leaves the labels as they were.
        switch (myloader.GetEquipType())
        {
            case 2:
                label1.Text = CGUITextLoader.GetText(9999078);
                label2.Text = CGUITextLoader.GetText(9999079);
                break;
            case 3:
                label1.Text = CGUITextLoader.GetText(9999080);
                label2.Text = CGUITextLoader.GetText(9999081);
                break;
            case 4:
                label1.Text = CGUITextLoader.GetText(9999082);
                if (myloader.GetJobLimit() == 1 || myloader.GetJobLimit() == 2)
                {
                    label2.Text = CGUITextLoader.GetText(9999083);
                }
                else if (myloader.GetJobLimit() == 3 || myloader.GetJobLimit() == 4)
                {
                    label2.Text = CGUITextLoader.GetText(9999084);
                }
                break;
            case 5:
                if (myloader.GetJobLimit() == 1 || myloader.GetJobLimit() == 2)
                {
                    label1.Text = CGUITextLoader.GetText(9999085);
                    label2.Text = CGUITextLoader.GetText(9999083);
                }
                else if (myloader.GetJobLimit() == 3 || myloader.GetJobLimit() == 4)
                {
                    label1.Text = CGUITextLoader.GetText(9999082);
                    label2.Text = CGUITextLoader.GetText(9999084);
                }
                break;
            default:
                break;
        }
    }

    public void SetRightTips(CItemBaseLoader loader, bool isPress, Vector3 pos)
    {
        if (isPress)
        {
            m_tipRightObj.transform.localPosition = pos;
            m_spTipRightIcon.SetSprite(loader.GetIcon(), false);
            m_labTipRightName.Text = loader.GetItemColorName();
            // Right loaders are CItemLoader, whose describe id is turned into text.
            m_labTipRightDes.Text = CGUITextLoader.GetText(((CItemLoader)loader).GetDescribeID());
        }
        m_tipRightObj.SetActive(isPress);
    }

    /// <summary>
    /// Each Choose button toggles its quality: when every cell is selected it clears them all;
    /// otherwise it selects the rest, even when some are already selected.
    /// </summary>
    private void ChooseN(CButton source = null)
    {
        if (allN)
        {
            UnSelectAll(1);
        }
        else
        {
            SelectAll(1);
        }
    }

    private void ChooseR(CButton source = null)
    {
        if (allR)
        {
            UnSelectAll(2);
        }
        else
        {
            SelectAll(2);
        }
    }

    private void ChooseS(CButton source = null)
    {
        if (allS)
        {
            UnSelectAll(3);
        }
        else
        {
            SelectAll(3);
        }
    }

    private void ChooseSS(CButton source = null)
    {
        if (allSS)
        {
            UnSelectAll(4);
        }
        else
        {
            SelectAll(4);
        }
    }

    private void ChooseSSR(CButton source = null)
    {
        if (allSSR)
        {
            UnSelectAll(5);
        }
        else
        {
            SelectAll(5);
        }
    }

    /// <summary>
    /// Pairs with Open: releases the effect and empties both grids and lists.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);
        SingletonObject<ImageEffectManager>.GetInst().ReleaseUI1Effect();
        smeltLeftList.Clear();
        smeltRightList.Clear();
        m_leftdynamicPanel.ClearItem();
        m_rightdynamicPanel.ClearItem();
    }

    /// <summary>
    /// Pack indices of the selected left cells, in grid order; this is what RongLian sends.
    /// </summary>
    private List<ushort> GetRongLianList()
    {
        List<ushort> indexs = new List<ushort>();
        foreach (var item in smeltLeftList)
        {
            if (item.IsSelect)
            {
                indexs.Add(item.PackInfo.uiIndex);
            }
        }
        return indexs;
    }

    /// <summary>
    /// Stops at the first selected cell of quality 3 or higher and writes the confirm text as it
    /// returns true.
    /// </summary>
    private bool DoubleCheckQuality()
    {
        foreach (var item in smeltLeftList)
        {
            if (item.IsSelect)
            {
                if (item.Loader.GetQuality() >= 3)
                {
                    m_okObjContent.Text = CGUITextLoader.GetText(9999327);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Uses IsNiuBi, which is true for a selected item whose type has nothing equipped or whose
    /// CalPartsGS beats the equipped one.
    /// </summary>
    private bool DoubleCheckNiuBi()
    {
        foreach (var item in smeltLeftList)
        {
            if (item.IsSelect)
            {
                if (item.IsNiuBi())
                {
                    m_okObjContent.Text = CGUITextLoader.GetText(9999328);
                    return true;
                }
            }
        }
        return false;
    }

    public void CheckBtnRongLian()
    {
        // The main button is enabled exactly while at least one left cell is selected.
        if (GetRongLianList().Count > 0)
        {
            mRongLian.Enabled = true;
        }
        else
        {
            mRongLian.Enabled = false;
        }
    }

    private void OnDuiHuanButton(CButton button)
    {
        // The button handlers here ignore calls made without a source button.
        if (button == null)
        {
            return;
        }
        SingletonObject<UnionShopMediator>.GetInst().Open(4);
    }

    private void OnCloseOKObjButton(CButton button)
    {
        if (button == null)
        {
            return;
        }
        // Cancel and close only hide the dialog; the selection stays as it was.
        m_okObj.SetActive(false);
    }

    private void OnSureOKObjButton(CButton button)
    {
        if (button == null)
        {
            return;
        }
        m_okObj.SetActive(false);
        // The mask stays shown after the request; in this class, only AddEvent and Reset hide it.
        mMask.SetActive(true);
        // Sends the selection as it stands when OK is pressed.
        SingletonObject<EquipItemManager>.GetInst().RongLian(GetRongLianList());
    }

    private void OnRongLianButton(CButton source)
    {
        if (source == null)
        {
            return;
        }
        // DoubleCheckNiuBi runs first and short-circuits, so its text wins when both checks apply;
        // either one writes the dialog text before the dialog is shown.
        if (DoubleCheckNiuBi() || DoubleCheckQuality())
        {
            m_okObj.SetActive(true);
        }
        else
        {
            // With no reason to confirm, the request goes out at once, the same way
            // OnSureOKObjButton sends it.
            mMask.SetActive(true);
            SingletonObject<EquipItemManager>.GetInst().RongLian(GetRongLianList());
        }
    }

    private void OnmExitClick(CButton source)
    {
        Close();
    }
}
