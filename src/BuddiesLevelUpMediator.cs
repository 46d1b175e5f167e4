/*
 * Drives the partner level-up window, where pack items are chosen as experience material and the
 * resulting level is previewed before a request is sent. AddEvent binds the widgets, Open resets
 * the quality filters and rebuilds both item grids through Refresh, and SetBuddyLevelUpInfo loads
 * the partner's level, experience and cap. AddExp and DecreaseExp, fed one item unit at a time,
 * keep usedDic and animate a preview bar whose integer part counts levels crossed. LevelUp sends
 * usedDic to PartnerManager, and LevelUpSuccess commits the preview, rebuilds the grids and
 * reselects the same item by id.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;
using UnityEngine;
using XLua;

#endregion



[Hotfix]
class BuddiesLevelUpMediator : BaseMediator
{
    #region 字段

    private CButton m_btnBg;

    private CCheckbox m_btnYBQY;
    private CCheckbox m_btnQYSP;

    private CButton m_btnLevelUp;
    private CButton m_btnAdd;
    private CButton m_btnDecrease;
    private CButton m_btnAutoChoose;

    private CButton m_btnChooseN;
    private CButton m_btnChooseR;
    private CButton m_btnChooseS;
    private CButton m_btnChooseSS;
    private CButton m_btnChooseSSR;

    private CSprite m_checkN;
    private CSprite m_checkR;
    private CSprite m_checkS;
    private CSprite m_checkSS;
    private CSprite m_checkSSR;


    private CSprite m_arrow;
    private CSprite m_spIcon;
    private CSprite m_spStar;
    private CSprite m_spFrame;

    private CSprite m_spExpline1;
    private CSprite m_thumb;
    private CSprite m_spExpline2;

    private CButton m_btnevolve;

    private CLabel labelMaxLevel;

    private CLabel m_lb1;
    private CLabel m_lbExp;
    private CLabel m_lbName;
    private CLabel m_lbLevel;
    private CLabel m_lbNextLevel;
    private CLabel m_lbQiYueNumber;
    private CLabel m_lbChooseQiYueNumber;

    private GameObject m_expprogress;
    private GameObject m_numberObj;

    private UIScrollView m_scrollView;

    private uint m_LevelMax;

    /// <summary>
    /// Reloaded from ItemManager at the start of every AddQiYue, so each rebuild uses the current
    /// pack.
    /// </summary>
    private PackItemInfoVec packItemList = new PackItemInfoVec();

    /// <summary>
    /// Experience needed to finish curLevel, always computed as level times baseExp; e.g. Lv 3 with
    /// base 100 needs 300.
    /// </summary>
    private uint totalExp;
    /// <summary>
    /// Signed so DecreaseExp can drop below zero while it borrows from lower levels.
    /// </summary>
    private int curExp;
    private uint curLevel;
    private uint baseExp;
    /// <summary>
    /// Number of levels the current preview crosses; while above zero the old-level bar and thumb
    /// stay hidden.
    /// </summary>
    private uint levelcount;

    /// <summary>
    /// Item id to number of units queued for the level-up request; an entry is removed when its
    /// count returns to zero.
    /// </summary>
    private Dictionary<uint, int> usedDic = new Dictionary<uint, int>();

    private uint partnerId;
    /// <summary>
    /// Id of the selected item, kept apart from the component so the selection can be found again
    /// after the grids are rebuilt.
    /// </summary>
    private uint curItemId;

    private PartnerManager partnerManager;

    private List<QiYueGrounp> m_qiyueList = new List<QiYueGrounp>();
    private List<QiYueGrounp> m_suipianList = new List<QiYueGrounp>();

    /// <summary>
    /// Preview values: curExpAmount is where the next tween starts and nextExpAmount where it ends,
    /// the integer part being levels crossed and the fraction the progress within the level.
    /// curExpValue is the committed fraction the progress slider last moved to.
    /// </summary>
    private float curExpAmount;
    private float nextExpAmount;
    private float curExpValue;

    private bool bCheckN;
    private bool bCheckR;
    private bool bCheckS;
    private bool bCheckSS;
    private bool bCheckSSR;

    private CDynamicComponent m_QiYueItemsComponent;
    private CDynamicComponent m_SuiPianItemsComponent;

    private QiYueComponent m_curQiYueComponent;
    private PartnerSortItem m_Partner;

    /// <summary>
    /// Setting the component also records its item id in curItemId, which FindCurComponent uses to
    /// restore the selection.
    /// </summary>
    public QiYueComponent CurQiYueComponent
    {
        get { return m_curQiYueComponent; }
        set
        {
            m_curQiYueComponent = value;
            curItemId = m_curQiYueComponent.GetId();
        }
    }

    #endregion

    #region 属性

    /// <summary>
    /// Compares the previewed level, so it turns true as soon as queued experience reaches the cap,
    /// not only after a confirmed level-up.
    /// </summary>
    public bool IfManji
    {
        get
        {
            return curLevel >= m_LevelMax;
        }
    }

    #endregion

    #region 方法

    protected override void AddEvent()
    {
        base.AddEvent();

        m_QiYueItemsComponent = panel.GetElementBase("(DynamicComponent)qyitem") as CDynamicComponent;
        m_SuiPianItemsComponent = panel.GetElementBase("(DynamicComponent)spitem") as CDynamicComponent;
        m_SuiPianItemsComponent.ClearItem();
        m_QiYueItemsComponent.ClearItem();

        m_btnBg = panel.GetElementBase("(Button)close") as CButton;
        m_btnBg.SetClickDelegate(CloseWindow);
        // Sets the depth of the camera two levels above this panel's object.
        panel.ElementObj.transform.parent.parent.GetComponent<Camera>().depth = 32;

        m_btnYBQY = panel.GetElementBase("(Toggle)ybqy") as CCheckbox;
        m_btnYBQY.SetClickDelegate(OnQiYueClick);

        m_btnQYSP = panel.GetElementBase("(Toggle)qysp") as CCheckbox;
        m_btnQYSP.SetClickDelegate(OnSuiPianClick);



        m_btnLevelUp = panel.GetElementBase("(Button)shengji") as CButton;

        m_btnevolve = panel.GetElementBase("(Button)SJie") as CButton;
        m_btnevolve.SetClickDelegate(Evolve);
        m_btnevolve.SetActive(false);

        labelMaxLevel = panel.GetElementBase("(Label)manji") as CLabel;
        labelMaxLevel.SetActive(false);

        m_btnAdd = panel.GetElementBase("(Button)addnumber") as CButton;
        m_btnAdd.SetDurationPressDelegate(OnAddPress);
        m_btnAdd.SetClickDelegate(OnAddClick);

        m_btnAdd.IntervalTime = 0.3f;
        m_btnAdd.PressTime = 0.2f;

        m_btnDecrease = panel.GetElementBase("(Button)decreasenumber") as CButton;
        m_btnDecrease.SetDurationPressDelegate(OnDecreasePress);
        m_btnDecrease.SetClickDelegate(OnDecreaseClick);

        m_btnDecrease.IntervalTime = 0.3f;
        m_btnDecrease.PressTime = 0.2f;

        m_btnLevelUp.SetClickDelegate(LevelUp);

        m_btnAutoChoose = panel.GetElementBase("(Button)autochoose") as CButton;
        m_btnAutoChoose.SetClickDelegate(OnAutoChooseClick);

        m_spFrame = panel.GetElementBase("(Sprite)playerframe") as CSprite;
        m_spIcon = panel.GetElementBase("(Sprite)icon") as CSprite;
        m_spStar = panel.GetElementBase("(Sprite)star") as CSprite;

        m_lbExp = panel.GetElementBase("(Label)explabel") as CLabel;
        m_lbName = panel.GetElementBase("(Label)name") as CLabel;
        m_lbLevel = panel.GetElementBase("(Label)level") as CLabel;

        m_lbNextLevel = panel.GetElementBase("(Label)Nextlevel") as CLabel;
        m_lbQiYueNumber = panel.GetElementBase("(Label)qynumber") as CLabel;
        m_lbChooseQiYueNumber = panel.GetElementBase("(Label)itemnumber") as CLabel;

        m_lb1 = panel.GetElementBase("(Label)Label1") as CLabel;
        m_lb1.Text = "品质筛选";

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

        m_checkN = panel.GetElementBase("(Sprite)checkn") as CSprite;
        m_checkR = panel.GetElementBase("(Sprite)checkr") as CSprite;
        m_checkS = panel.GetElementBase("(Sprite)checks") as CSprite;
        m_checkSS = panel.GetElementBase("(Sprite)checkss") as CSprite;
        m_checkSSR = panel.GetElementBase("(Sprite)checkssr") as CSprite;

        m_arrow = panel.GetElementBase("(Sprite)arrow") as CSprite;

        //动画相关
        m_spExpline1 = panel.GetElementBase("(Sprite)expline") as CSprite;
        m_spExpline2 = panel.GetElementBase("(Sprite)expline2") as CSprite;
        m_thumb = panel.GetElementBase("(Sprite)thumb") as CSprite;
        m_expprogress = m_spExpline1.ElementObj.transform.parent.gameObject;
        // Chosen-count panel; hidden here and on Open, shown by SetQiYueNumber or when SetCheck
        // finds the selected item.
        m_numberObj = panel.FindChild("center/number");
        m_numberObj.SetActive(false);
        //动画相关



        packItemList = ItemManager.GetInst().GetPackItemList();

        // Scroll view holding the grids; its position is reset on Open and on each tab switch.
        m_scrollView = m_QiYueItemsComponent.ElementObj.transform.parent.GetComponent<UIScrollView>();



        partnerManager = PartnerManager.GetInst();
    }

    /// <summary>
    /// Filters default to quality 1 to 3 checked (N, R, S). The selection is cleared before
    /// Refresh, so no item is highlighted after reopening.
    /// </summary>
    public override void Open()
    {
        base.Open();
        bCheckN = true;
        bCheckR = true;
        bCheckS = true;
        bCheckSS = false;
        bCheckSSR = false;
        m_checkN.SetActive(true);
        m_checkR.SetActive(true);
        m_checkS.SetActive(true);
        m_checkSS.SetActive(false);
        m_checkSSR.SetActive(false);
        levelcount = 0;

        usedDic.Clear();

        m_thumb.SetActive(true);
        m_spExpline1.SetActive(true);
        m_curQiYueComponent = null;
        curItemId = 0;
        Refresh();
        m_numberObj.SetActive(false);
        m_scrollView.ResetPosition();
    }

    public void Refresh()
    {

        // Both grids are rebuilt, each with its own item kind and group list.
        AddQiYue(m_QiYueItemsComponent, 46, m_qiyueList);

        AddQiYue(m_SuiPianItemsComponent, 47, m_suipianList);
    }

    /// <summary>
    /// Setting the number also reveals the chosen-count panel.
    /// </summary>
    public void SetQiYueNumber(uint number)
    {
        m_numberObj.SetActive(true);
        m_lbQiYueNumber.Text = number.ToString();
    }

    public void SetChooseQiYueNumber(uint number)
    {
        m_lbChooseQiYueNumber.Text = number.ToString();
    }

    public void SetBuddyLevelUpInfo(PartnerSortItem item)
    {
        m_Partner = item;
        CPartnerLoader loader = CStaticDownload<CPartnerLoader>.GetInst().GetStaticInfo((item.info).uiPartnerId);

        m_spFrame.SetSprite(Common.GetQualityFrame(loader.quality));

        m_spIcon.SetSprite(loader.GetIcon());

        SetStars((uint)loader.quality);

        partnerId = item.info.uiPartnerId;

        // The level cap depends on the partner's current star count.
        m_LevelMax = loader.TotalMaxLevel(item.info.uiStar);

        m_lbName.Text = loader.name;

        baseExp = loader.lvupbase;

        // E.g. Lv 3 with lvupbase 100 gives 300, shown as "250/300" when the partner holds 250
        // exp.
        totalExp = item.info.uiPartnerLv * loader.lvupbase;
        curExp = (int)item.info.uiPartnerExp;

        m_lbExp.Text = item.info.uiPartnerExp.ToString() + "/" + totalExp.ToString();

        curLevel = item.info.uiPartnerLv;
        m_lbLevel.Text = "Lv." + item.info.uiPartnerLv.ToString();
        m_lbNextLevel.Text = "Lv." + (item.info.uiPartnerLv + 1).ToString();

        // At the cap, the evolve button appears only while stars are below the maximum, otherwise
        // the max-level label; the level label moves to x 0 because the arrow and next-level label
        // are hidden.
        if (curLevel >= m_LevelMax)
        {
            if (item.info.uiStar < loader.GetMaxStar())
            {
                m_btnevolve.SetActive(true);
                labelMaxLevel.SetActive(false);
            }
            else
            {
                m_btnevolve.SetActive(false);
                labelMaxLevel.SetActive(true);
            }

            m_btnLevelUp.SetActive(false);
            m_lbLevel.LocalPosition = new Vector3(0, 160, 0);
            m_arrow.SetActive(false);
            m_lbNextLevel.SetActive(false);
        }
        else
        {
            m_btnevolve.SetActive(false);
            labelMaxLevel.SetActive(false);
            m_btnLevelUp.SetActive(true);
            m_lbLevel.LocalPosition = new Vector3(-80, 160, 0);
            m_arrow.SetActive(true);
            m_lbNextLevel.SetActive(true);
        }

        // Fraction of the level already filled, e.g. 250 / 300 ≈ 0.833; it seeds the committed
        // value and both preview ends so the first tween starts from the real state.
        float exp = item.info.uiPartnerExp * 1.0f / this.totalExp;
        m_spExpline2.ElementObj.GetComponent<UISprite>().fillAmount = exp;
        m_expprogress.GetComponent<UISlider>().value = exp;
        curExpValue = exp;
        curExpAmount = nextExpAmount = exp;
    }

    /// <summary>
    /// Receives the partner's quality value; values outside 1 to 5 leave the sprite unchanged.
    /// </summary>
    private void SetStars(uint index)
    {
        switch (index)
        {
            case 1:
                m_spStar.SetSprite("game__0008_一星");
                break;
            case 2:
                m_spStar.SetSprite("game__0007_二星");
                break;
            case 3:
                m_spStar.SetSprite("game__0006_三星");
                break;
            case 4:
                m_spStar.SetSprite("game__0005_四星");
                break;
            case 5:
                m_spStar.SetSprite("game__0004_五星");
                break;

        }
    }

    private void Evolve(CButton source = null)
    {
        EvolveBuddiesMediator evolveMediator = SingletonObject<EvolveBuddiesMediator>.GetInst();
        evolveMediator.Open();
        evolveMediator.SetBuddyEvolveInfo(m_Partner);
    }

    /// <summary>
    /// Each Choose handler toggles one quality filter. If that would leave none checked, the flag
    /// is put back to true and nothing is refreshed; otherwise the check mark follows the flag and
    /// both grids are rebuilt.
    /// </summary>
    private void ChooseN(CButton source = null)
    {
        bCheckN = !bCheckN;
        if(!CheckOnlyOneChoose())
        {
            bCheckN = true;
            return;
        }
        m_checkN.SetActive(bCheckN);
        Refresh();
    }

    private void ChooseR(CButton source = null)
    {
        bCheckR = !bCheckR;
        if(!CheckOnlyOneChoose())
        {
            bCheckR = true;
            return;
        }
        m_checkR.SetActive(bCheckR);
        Refresh();
    }

    private void ChooseS(CButton source = null)
    {
        bCheckS = !bCheckS;
        if(!CheckOnlyOneChoose())
        {
            bCheckS = true;
            return;
        }
        m_checkS.SetActive(bCheckS);
        Refresh();
    }

    private void ChooseSS(CButton source = null)
    {
        bCheckSS = !bCheckSS;
        if(!CheckOnlyOneChoose())
        {
            bCheckSS = true;
            return;
        }
        m_checkSS.SetActive(bCheckSS);
        Refresh();
    }

    private void ChooseSSR(CButton source = null)
    {
        bCheckSSR = !bCheckSSR;
        if(!CheckOnlyOneChoose())
        {
            bCheckSSR = true;
            return;
        }
        m_checkSSR.SetActive(bCheckSSR);
        Refresh();
    }

    private void CloseWindow(CButton source = null)
    {
        base.Close();
    }

    /// <summary>
    /// Returns false, after a red tip, only when every quality filter is off.
    /// </summary>
    private bool CheckOnlyOneChoose()
    {
        if(!bCheckN && !bCheckR && !bCheckS && !bCheckSS && !bCheckSSR)
        {
            HUDTextMediator mediator = SingletonObject<HUDTextMediator>.GetInst();
            mediator.ShowTextTip("至少需要选择一种品质", Color.red);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Keeps pack items whose id divided by 1,000,000 equals kind (e.g. id 46001234 gives 46),
    /// whose count is above zero and whose quality passes the filter. Distinct ids are packed into
    /// groups of four, so 10 matching ids give groups of 4, 4 and 2.
    /// </summary>
    private void AddQiYue(CDynamicComponent component, int kind, List<QiYueGrounp> qiyueList)
    {
        component.ClearItem();
        component.RepositionNow(true);
        qiyueList.Clear();

        Dictionary<uint, uint> itemDic = new Dictionary<uint, uint>();

        #region 刷新物品
        packItemList = ItemManager.GetInst().GetPackItemList();
        for (int i = 0; i < packItemList.Count; i++)
        {
            // The ContainsKey test skips a repeated id, which Dictionary.Add would otherwise
            // reject with an exception.
            if(packItemList[i].uiItemId / 1000000 == kind && packItemList[i].uiItemNum > 0 
                && CheckChooseQuality(packItemList[i].uiItemId) && (!itemDic.ContainsKey(packItemList[i].uiItemId)))
            {
                        itemDic.Add(packItemList[i].uiItemId, packItemList[i].uiItemNum);              
            }

            // Checked after every pack entry, so a group is cut as soon as a fourth distinct id
            // arrives.
            if(itemDic.Count == 4)
            {
                QiYueGrounp grounp = new QiYueGrounp(this, component, itemDic, kind, "component_qyitem");
                FindCurComponent(grounp);
                qiyueList.Add(grounp);

                itemDic.Clear();
            }
        }

        // Flushes the remaining one to three items as a last, shorter group.
        if(itemDic.Count > 0)
        {
            QiYueGrounp grounp = new QiYueGrounp(this, component, itemDic, kind, "component_qyitem");
            FindCurComponent(grounp);
            qiyueList.Add(grounp);
            itemDic.Clear();
        }
        #endregion
    }

    /// <summary>
    /// Maps quality 1 to 5 onto the N, R, S, SS and SSR flags; items with no loader or any other
    /// quality are excluded.
    /// </summary>
    private bool CheckChooseQuality(uint id)
    {
        CItemLoader itemLoader = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(id);
        if(itemLoader != null)
        {
            switch(itemLoader.GetQuality())
            {
                case 1:
                    return bCheckN;
                case 2:
                    return bCheckR;
                case 3:
                    return bCheckS;
                case 4:
                    return bCheckSS;
                case 5:
                    return bCheckSSR;
            }

        }
        return false;
    }

    /// <summary>
    /// Reads the first four slots of the group; with no selection (curItemId 0) nothing matches.
    /// The match becomes the current component and is highlighted.
    /// </summary>
    private void FindCurComponent(QiYueGrounp grounp)
    {
        for (int i = 0; i < 4; i ++ )
        {
            if(curItemId != 0 && grounp.itemList[i].GetId() == curItemId)
            {
                m_curQiYueComponent = grounp.itemList[i];
                m_curQiYueComponent.SetHighLightActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// Queues one unit of an item and adds its experience to the preview, rolling over levels. E.g.
    /// Lv 3 at 250/300, base 100, adding 120: curExp 370 ≥ 300, so curExp 70, Lv 4, total 400; the
    /// bar end goes from 0.833 to floor 0 + 1 + 70/400 = 1.175, and levelcount becomes 1.
    /// </summary>
    public void AddExp(uint exp, uint key, QiYueComponent component)
    {
        if(usedDic.Keys.Contains(key))
        {
            usedDic[key] = usedDic[key] + 1;
        }
        else
        {
            usedDic.Add(key, 1);
        }

        curExpAmount = nextExpAmount;
        curExp += (int)exp;
        if(curExp >= totalExp)
        {
            while(curExp >= totalExp)
            {
                curExp -= (int)totalExp;
                // exp is reused as the leftover within the new level, for the fraction computed
                // below.
                exp = (uint)curExp;

                curLevel++;
                totalExp = baseExp * curLevel;


                // Moves the bar to the start of the next level; the leftover fraction is added
                // only after the last level crossed, so the integer part counts levels crossed.
                nextExpAmount = Mathf.Floor(nextExpAmount) + 1;
                levelcount++;
                m_lbExp.Text = curExp.ToString() + "/" + totalExp.ToString();
                m_lbLevel.Text = "Lv." + curLevel.ToString();
                m_lbNextLevel.Text = "Lv." + (curLevel + 1).ToString();

                // While another whole level is still reachable the fraction is held at 0, so the
                // next pass's floor-plus-one counts that level cleanly.
                float temp = curExp >= totalExp ? 0f : exp * 1.0f / this.totalExp;
                nextExpAmount += temp;
            }
        }
        else
        {
            m_lbExp.Text = curExp.ToString() + "/" + totalExp.ToString();
            m_lbLevel.Text = "Lv." + curLevel.ToString();
            m_lbNextLevel.Text = "Lv." + (curLevel + 1).ToString();

            float temp = exp * 1.0f / this.totalExp;
            nextExpAmount += temp;
        }

        // Once any level is crossed, the old-level bar and thumb hide so only the tweened bar
        // shows progress.
        if(levelcount > 0)
        {
            m_spExpline1.SetActive(false);
            m_thumb.SetActive(false);
        }
        // Animates the preview bar from the previous end point to the new one.
        ClientMain.GetInst().TweenValueTo(m_spExpline2.ElementObj, curExpAmount, nextExpAmount);
    }


    /// <summary>
    /// Mirror of AddExp that removes one unit and borrows from lower levels. Continuing the
    /// example, removing 120 at Lv 4 with 70/400: curExp -50, so Lv 3, total 300, curExp 250; the
    /// bar end floors 1.175 to 1, then subtracts 50/300, ending at 0.833 with levelcount 0.
    /// </summary>
    public void DecreaseExp(uint exp, uint key)
    {
        if (usedDic.Keys.Contains(key))
        {
            usedDic[key] = usedDic[key] - 1;
            // Dropping the entry at zero lets usedDic.Count reach zero, which makes LevelUp do
            // nothing.
            if(usedDic[key] == 0)
                usedDic.Remove(key);
        }

        curExpAmount = nextExpAmount;
        curExp -= (int)exp;
        if (curExp < 0)
        {
            while (curExp < 0)
            {
                curLevel--;
                totalExp = curLevel * baseExp;

                exp = (uint)Mathf.Abs(curExp);
                curExp = (int)totalExp + curExp;

                nextExpAmount = Mathf.Floor(nextExpAmount);
                levelcount--;
                // Back on the starting level, the old-level bar and thumb are shown again.
                if(levelcount == 0)
                {
                    m_spExpline1.SetActive(true);
                    m_thumb.SetActive(true);
                }
                        
                m_lbExp.Text = curExp.ToString() + "/" + totalExp.ToString();
                m_lbLevel.Text = "Lv." + curLevel.ToString();
                m_lbNextLevel.Text = "Lv." + (curLevel + 1).ToString();

                // If curExp is still negative, a whole level is taken off and the loop borrows
                // again.
                float temp = curExp < 0 ? 1f : exp * 1.0f / this.totalExp;
                nextExpAmount -= temp;
            }
        }
        else
        {
            m_lbExp.Text = curExp.ToString() + "/" + totalExp.ToString();
            m_lbLevel.Text = "Lv." + curLevel.ToString();
            m_lbNextLevel.Text = "Lv." + (curLevel + 1).ToString();

            float temp = exp * 1.0f / this.totalExp;
            nextExpAmount -= temp;
        }

        ClientMain.GetInst().TweenValueTo(m_spExpline2.ElementObj, curExpAmount, nextExpAmount);
    }



    /// <summary>
    /// Sends nothing unless at least one item unit is queued; otherwise passes partnerId with the
    /// item-to-count map.
    /// </summary>
    private void LevelUp(CButton source = null)
    {
        if(this.usedDic.Count == 0)
            return;
        
        partnerManager.OnC2GQualityUpPartner(partnerId, usedDic);
    }

    /// <summary>
    /// Commits the previewed level-up: the slider tweens from the committed value to the preview
    /// end, which then becomes the committed value. The selected item's id is read before the
    /// component is dropped, because Refresh builds new components and FindCurComponent reselects
    /// by id; if the item is gone, the count panel is hidden.
    /// </summary>
    public void LevelUpSuccess()
    {
        m_spExpline1.SetActive(true);
        m_thumb.SetActive(true);
        ClientMain.GetInst().LevelUpTweenValueTo(m_expprogress, curExpValue, nextExpAmount);

        levelcount = 0;
        curExpValue = nextExpAmount;
        curItemId = m_curQiYueComponent.GetId();
        m_curQiYueComponent = null;
        Refresh();
        if(m_curQiYueComponent == null)
        {
            m_numberObj.SetActive(false);
        }

        SingletonObject<BuddiesTeamMediator>.GetInst().SetBuddyInfo();

        // The queue is cleared before the reselected component redraws its number.
        usedDic.Clear();
        if(m_curQiYueComponent != null)
        {
            m_curQiYueComponent.SetNumber();
        }
    }

    private void OnAddPress(CButton source, bool pressed)
    {
        // At the cap a tip is shown and no unit is added; both add handlers share this check.
        if(curLevel >= m_LevelMax)
        {
            HUDTextMediator mediator = SingletonObject<HUDTextMediator>.GetInst();
            mediator.ShowTextTip(CGUITextLoader.GetText(9999066), Color.red);
            return;
        }
        m_curQiYueComponent.AddChooseQiYueNumber();
    }

    private void OnAddClick(CButton source)
    {
        if(curLevel >= m_LevelMax)
        {
            HUDTextMediator mediator = SingletonObject<HUDTextMediator>.GetInst();
            mediator.ShowTextTip(CGUITextLoader.GetText(9999066), Color.red);
            return;
        }
        m_curQiYueComponent.AddChooseQiYueNumber();
    }

    private void OnDecreasePress(CButton source, bool pressed)
    {
        m_curQiYueComponent.DecreaseChooseQiYueNumber();
    }

    private void OnDecreaseClick(CButton source)
    {
        m_curQiYueComponent.DecreaseChooseQiYueNumber();
    }

    private void OnQiYueClick(CCheckbox source)
    {
        m_scrollView.ResetPosition();
        SetCheck(m_qiyueList);
    }

    /// <summary>
    /// Turns off the highlight on the first four slots of every group in both grids.
    /// </summary>
    public void SetHighLight()
    {
        for (int i = 0; i < m_qiyueList.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                m_qiyueList[i].itemList[j].SetHighLightActive(false);
            }
        }

        for (int i = 0; i < m_suipianList.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                m_suipianList[i].itemList[j].SetHighLightActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the chosen-count panel only if the selected item is in the tab just opened.
    /// </summary>
    private void SetCheck(List<QiYueGrounp> qiyueList)
    {
        m_numberObj.SetActive(false);
        for (int j = 0; j < qiyueList.Count; j++)
        {
            for (int h = 0; h < 4; h++)
            {
                if(qiyueList[j].itemList[h].Compare(curItemId))
                {
                    m_numberObj.SetActive(true);
                }
            }
        }
    }

    private void OnSuiPianClick(CCheckbox source)
    {
        m_scrollView.ResetPosition();
        SetCheck(m_suipianList);
    }

    /// <summary>
    /// For each checked tab, calls AutoChoose on every slot with a non-zero id, in grid order; the
    /// first false result stops the whole pass, including the second tab.
    /// </summary>
    private void OnAutoChooseClick(CButton source)
    {
        if(m_btnYBQY.IsChecked)
        {
            for (int i = 0; i < m_qiyueList.Count; i++)
            {
                for (int j = 0; j < m_qiyueList[i].itemList.Length; j++)
                {
                    if(m_qiyueList[i].itemList[j].GetId() == 0)
                        continue;
                    if(!m_qiyueList[i].itemList[j].AutoChoose())
                        return;
                }
            }
        }

        if(m_btnQYSP.IsChecked)
        {
            for (int i = 0; i < m_suipianList.Count; i++)
            {
                for (int j = 0; j < m_suipianList[i].itemList.Length; j++)
                {
                    if(m_suipianList[i].itemList[j].GetId() == 0)
                        continue;
                    if(!m_suipianList[i].itemList[j].AutoChoose())
                        return;
                }
            }
        }
    }

    #endregion
}
