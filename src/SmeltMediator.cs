/*
 * Drives the smelt window, where the player combines required materials into another item.
 * AddEvent binds the widgets and splits the synthesis table into equip, partner and other recipe
 * lists. Open builds one SmeltComponent row per recipe in the matching scroll list and selects the
 * first equip recipe, and Close removes those rows again. Selecting a row goes through
 * SetCurrentComponent, which fills the material slots, costs and success rate, or the partner
 * progress bar. Smelt checks gold and diamonds, raises an input mask and sends the request; Sucess
 * or Failed then play a fill tween and a particle, and OpentEffectCompleted refreshes the view and
 * drops the mask.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmeltMediator : BaseMediator
{
    private CProgressBar smeltPartnerBar;
    private CLabel m_labSmeltPartnerCount;
    private CSprite m_spPartnerIcon;
    private CSprite m_spPartnerStar;
    private CSprite m_spPartnerFrame;

    private CLabel m_labSmeltPercent;
    private CLabel m_labSmeltNeedCoin;
    private CLabel m_labSmeltNeedDiamond1;
    private CLabel m_labSmeltNeedDiamond2;
    private CButton m_btnAutoBuy;
    private CSprite m_spAutoBuyGou;

    private CSprite m_spTargetIcon;
    private CLabel m_labTargetNum;

    private GameObject m_tipObj;
    private CSprite m_spTipIcon;
    private CLabel m_labTipName;
    private CLabel m_labTipDes;

    private CDynamicComponent m_equipdynamicPanel;
    private CDynamicComponent m_partnerdynamicPanel;
    private CDynamicComponent m_otherdynamicPanel;

    private UIScrollView m_equipScroll;
    private UIScrollView m_partnerScroll;
    private UIScrollView m_otherScroll;

    private CCheckbox equipCheckbox;
    private CCheckbox partnerCheckbox;
    private CCheckbox otherCheckbox;

    /// <summary>
    /// Recipes grouped by type, filled in AddEvent and reused by every Open.
    /// </summary>
    private List<CSynthesisLoader> m_EquipLoaderList = new List<CSynthesisLoader>();
    private List<CSynthesisLoader> m_PartnerLoaderList = new List<CSynthesisLoader>();
    private List<CSynthesisLoader> m_OtherLoaderList = new List<CSynthesisLoader>();

    /// <summary>
    /// Rows built by Open and cleared by Close. Index 0 of each list is what a tab switch selects.
    /// </summary>
    private List<SmeltComponent> smeltEquipList = new List<SmeltComponent>();
    private List<SmeltComponent> smeltPartnerList = new List<SmeltComponent>();
    private List<SmeltComponent> smeltOtherList = new List<SmeltComponent>();

    /// <summary>
    /// Material slots. A recipe can show at most these four, since SetCurrentComponent indexes them
    /// directly by needInfo position.
    /// </summary>
    private SmeltBaseComponent[] m_SmeltBase = new SmeltBaseComponent[4];

    private CButton mExit;
    private CButton mMask;

    /// <summary>
    /// The plain buttons sit on the equip/other page and the "1" buttons on the partner page, but
    /// each pair shares the same handlers.
    /// </summary>
    private CButton mSmelt, mSmeltMax, mSmelt1, mSmeltMax1;

    private GameObject m_equipandotherPage,m_partnerPage;

    private CSprite m_equipandotherPageEffect,m_partnerPageEffect;
    private TweenFillAmount m_equipandotherPageEffectTween, m_partnerPageEffectTween;
    private SmeltComponent m_CurrentComponent;
    /// <summary>
    /// Smelt count used by the max buttons; it is at least 1 once computed and is shared by the
    /// diamond label and Smelt.
    /// </summary>
    private uint m_Max;
    protected override void AddEvent()
    {
        base.AddEvent();

        smeltPartnerBar = panel.GetElementBase("(ProgressBar)exp") as CProgressBar;
        m_labSmeltPartnerCount = panel.GetElementBase("(Label)exp") as CLabel;
        m_spPartnerIcon = panel.GetElementBase("(Sprite)icon") as CSprite;
        m_spPartnerStar = panel.GetElementBase("(Sprite)star") as CSprite;
        m_spPartnerFrame = panel.GetElementBase("(Sprite)playerframe") as CSprite;

        m_equipdynamicPanel = panel.GetElementBase("(DynamicComponent)equipdynamic") as CDynamicComponent;
        m_partnerdynamicPanel = panel.GetElementBase("(DynamicComponent)partnerdynamic") as CDynamicComponent;
        m_otherdynamicPanel = panel.GetElementBase("(DynamicComponent)otherdynamic") as CDynamicComponent;

        // Each dynamic list's parent carries the UIScrollView that the tab handlers reset.
        m_equipScroll = m_equipdynamicPanel.ElementObj.transform.parent.GetComponent<UIScrollView>();
        m_partnerScroll = m_partnerdynamicPanel.ElementObj.transform.parent.GetComponent<UIScrollView>();
        m_otherScroll = m_otherdynamicPanel.ElementObj.transform.parent.GetComponent<UIScrollView>();

        mMask = panel.GetElementBase("(Button)mask") as CButton;
        mMask.SetActive(false);
        mExit = panel.GetElementBase("(Button)exit") as CButton;
        mExit.SetClickDelegate(OnmExitClick);

        mSmelt = panel.GetElementBase("(Button)equipsmelt") as CButton;
        mSmelt.SetClickDelegate(OnSmeltButton);

        mSmeltMax = panel.GetElementBase("(Button)equipsmeltmax") as CButton;
        mSmeltMax.SetClickDelegate(OnSmeltMax);

        mSmelt1 = panel.GetElementBase("(Button)equipsmelt1") as CButton;
        mSmelt1.SetClickDelegate(OnSmeltButton);

        mSmeltMax1 = panel.GetElementBase("(Button)equipsmeltmax1") as CButton;
        mSmeltMax1.SetClickDelegate(OnSmeltMax);

        // The page roots are the parents of the smelt buttons, so switching tabs toggles whole
        // pages.
        m_equipandotherPage = mSmelt.ElementObj.transform.parent.gameObject;
        m_partnerPage = mSmelt1.ElementObj.transform.parent.gameObject;

        equipCheckbox = panel.GetElementBase("(Toggle)equip") as CCheckbox;
        partnerCheckbox = panel.GetElementBase("(Toggle)partner") as CCheckbox;
        otherCheckbox = panel.GetElementBase("(Toggle)other") as CCheckbox;

        equipCheckbox.SetStateChange(OnEquipChange);
        partnerCheckbox.SetStateChange(OnPartnerChange);
        otherCheckbox.SetStateChange(OnOtherChange);

        #region 筛选物品
        var dicLoader = SingletonObject<CStaticDownload<CSynthesisLoader>>.GetInst().GetDict();
        foreach (var loader in dicLoader)
        {
            // Types 1, 2 and 3 go to the equip, partner and other lists; any other type value is
            // dropped and never listed.
            switch (loader.Value.type)
            {
                case 1:
                    m_EquipLoaderList.Add(loader.Value);
                    break;
                case 2:
                    m_PartnerLoaderList.Add(loader.Value);
                    break;
                case 3:
                    m_OtherLoaderList.Add(loader.Value);
                    break;
            }
        }
        #endregion

        m_labSmeltPercent = panel.GetElementBase("(Label)equippercent") as CLabel;
        m_labSmeltNeedCoin = panel.GetElementBase("(Label)equipcoinnum") as CLabel;
        m_labSmeltNeedDiamond1 = panel.GetElementBase("(Label)equipdiamond1num") as CLabel;
        m_labSmeltNeedDiamond2 = panel.GetElementBase("(Label)equipdiamond2num") as CLabel;

        m_btnAutoBuy = panel.GetElementBase("(Button)AutoBuy") as CButton;
        m_btnAutoBuy.SetClickDelegate(ClickAutoBuy);
        m_spAutoBuyGou = panel.GetElementBase("(Sprite)AutoBuyGou") as CSprite;
        // The tick sprite's visibility is itself the auto-buy flag; it starts off.
        m_spAutoBuyGou.SetActive(false);

        m_spTargetIcon = panel.GetElementBase("(Sprite)icon0") as CSprite;
        m_labTargetNum = panel.GetElementBase("(Label)targetnum") as CLabel;
        m_equipandotherPageEffect = panel.GetElementBase("(Sprite)Pagebg4") as CSprite;
        m_partnerPageEffect = panel.GetElementBase("(Sprite)Pagebg3") as CSprite;
        m_equipandotherPageEffect.SetActive(false);
        m_partnerPageEffect.SetActive(false);

        // These fill tweens run from 0 to 1 over half a second. Sucess and Failed replay them
        // before each result particle.
        m_equipandotherPageEffectTween = m_equipandotherPageEffect.ElementObj.AddComponent<TweenFillAmount>();
        m_partnerPageEffectTween = m_partnerPageEffect.ElementObj.AddComponent<TweenFillAmount>();

        m_equipandotherPageEffectTween.duration = 0.5f;
        m_equipandotherPageEffectTween.from = 0;
        m_equipandotherPageEffectTween.to = 1;

        m_partnerPageEffectTween.duration = 0.5f;
        m_partnerPageEffectTween.from = 0;
        m_partnerPageEffectTween.to = 1;

        for (int i = 0; i < m_SmeltBase.Length; i++)
        {
            // Slots take indices 1 to 4 to match the numbered element names, and they stay hidden
            // until a recipe needs them.
            m_SmeltBase[i] = new SmeltBaseComponent(panel, this, i + 1);
            m_SmeltBase[i].SetActive(false);
        }

        m_spTipIcon = panel.GetElementBase("(Sprite)tipIcon1") as CSprite;
        m_labTipName = panel.GetElementBase("(Label)Ename") as CLabel;
        m_labTipDes = panel.GetElementBase("(Label)tipdes1") as CLabel;
        // The tip root is three levels above its icon. It is shown only while a slot's tip button
        // is held.
        m_tipObj = m_spTipIcon.ElementObj.transform.parent.parent.parent.gameObject;
        m_tipObj.SetActive(false);
    }

    public override void Open()
    {
        base.Open();

        // Rows are built only when base.Open left the window open.
        if (IsOpen)
        {
            int i = 0;
            foreach (var loader in m_EquipLoaderList)
            {
                SmeltComponent component = new SmeltComponent(this,m_equipdynamicPanel);
                if (component.transform != null)
                {
                    // Rows stack 115 units apart downward, so the third row (i = 2) sits at y =
                    // -230. i advances even for a row without a panel, leaving a gap where that
                    // row would be.
                    component.transform.localPosition = new Vector3(0, -115 * i, 0);
                    component.SetInfo(loader);
                    smeltEquipList.Add(component);
                }
                i++;
            }
            i = 0;
            foreach (var loader in m_PartnerLoaderList)
            {
                SmeltComponent component = new SmeltComponent(this,m_partnerdynamicPanel);
                if (component.transform != null)
                {
                    component.transform.localPosition = new Vector3(0, -115 * i, 0);
                    component.SetInfo(loader);
                    smeltPartnerList.Add(component);
                }
                i++;
            }
            i = 0;
            foreach (var loader in m_OtherLoaderList)
            {
                SmeltComponent component = new SmeltComponent(this,m_otherdynamicPanel);
                if (component.transform != null)
                {
                    component.transform.localPosition = new Vector3(0, -115 * i, 0);
                    component.SetInfo(loader);
                    smeltOtherList.Add(component);
                }
                i++;
            }

            Reset();

            // This assumes there is at least one equip recipe; with an empty list, index 0 throws.
            equipCheckbox.IsChecked = true;
            smeltEquipList[0].itemCheckBox.IsChecked = true;
            SetCurrentComponent(smeltEquipList[0]);

            SingletonObject<ImageEffectManager>.GetInst().CreateUI1Effect();
        }
    }

    private void Reset()
    {
        mMask.SetActive(false);
        m_spTargetIcon.SetSprite(string.Empty, false);
    }

    public void Refresh()
    {
        // Re-applies the current selection so that counts, costs and button states reflect the
        // items held after a smelt.
        SetCurrentComponent(m_CurrentComponent);
    }

    public void Sucess()
    {
        // Which animation plays follows the partner tab toggle. Partner results animate the
        // partner page background, and everything else uses the shared equip/other one. The
        // finished handler is added as one-shot, so it fires once per play.
        if(partnerCheckbox.IsChecked)
        {
            m_equipandotherPageEffectTween.from = 0;
            m_partnerPageEffectTween.ResetToBeginning();
            m_partnerPageEffectTween.PlayForward();
            m_partnerPageEffect.SetActive(true);
            EventDelegate.Add(m_partnerPageEffectTween.onFinished, ShowSmeltPartnerEffect, true);
        }
        else
        {
            m_equipandotherPageEffectTween.from = 0;
            m_equipandotherPageEffectTween.ResetToBeginning();
            m_equipandotherPageEffectTween.PlayForward();
            m_equipandotherPageEffect.SetActive(true);
            EventDelegate.Add(m_equipandotherPageEffectTween.onFinished, ShowSmeltEquipEffect, true);
        }
    }
    public void Failed()
    {
        // Same flow as Sucess, but the tween ends in the failure particle handlers.
        if (partnerCheckbox.IsChecked)
        {
            m_equipandotherPageEffectTween.from = 0;
            m_partnerPageEffectTween.ResetToBeginning();
            m_partnerPageEffectTween.PlayForward();
            m_partnerPageEffect.SetActive(true);
            EventDelegate.Add(m_partnerPageEffectTween.onFinished, ShowSmeltPartnerFailedEffect, true);
        }
        else
        {
            m_equipandotherPageEffectTween.from = 0;
            m_equipandotherPageEffectTween.ResetToBeginning();
            m_equipandotherPageEffectTween.PlayForward();
            m_equipandotherPageEffect.SetActive(true);
            EventDelegate.Add(m_equipandotherPageEffectTween.onFinished, ShowSmeltEquipFailedEffect, true);
        }
    }

    /// <summary>
    /// Stores the selection and shows its details; the layout depends on the recipe type. Type
    /// values other than 1, 2 and 3 only update the stored selection.
    /// </summary>
    public void SetCurrentComponent(SmeltComponent component)
    {
        m_CurrentComponent = component;

        switch(m_CurrentComponent.Loader.type)
        {
            case 1:
            case 3:
                // All four slots are hidden first, so a recipe with fewer materials leaves no
                // stale slots from the previous one.
                foreach(var comp in m_SmeltBase)
                {
                    comp.SetActive(false);
                }
                for (int i = 0; i < m_CurrentComponent.Loader.needInfo.Count; i++)
                {
                    // Each needInfo entry is [item id, needed count].
                    m_SmeltBase[i].SetItem(m_CurrentComponent.Loader.needInfo[i][0], m_CurrentComponent.Loader.needInfo[i][1]);
                    m_SmeltBase[i].SetActive(true);
                }

                CItemLoader loader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(m_CurrentComponent.Loader.exchanageInfo[0]);
                m_spTargetIcon.SetSprite(loader.GetIcon(), false);
                // exchanageInfo holds [product id, product amount], and needCoin index 1 holds the
                // gold cost.
                m_labTargetNum.Text = m_CurrentComponent.Loader.exchanageInfo[1].ToString();
                m_labSmeltNeedCoin.Text = m_CurrentComponent.Loader.needCoin[1].ToString();
                // Shifts the label 5 units left per character, so "1200" lands at x = 255 instead
                // of 275.
                m_labSmeltNeedCoin.LocalPosition = new Vector3(275 - m_labSmeltNeedCoin.Text.Length * 5, -128.7f, 0);
                // The label divides successchange by 100, so 7500 shows as 成功率75%. At 10000 or
                // more, the auto-buy option is hidden.
                m_labSmeltPercent.Text = "成功率" + m_CurrentComponent.Loader.successchange / 100 + "%";
                if (m_CurrentComponent.Loader.successchange >= 10000)
                {
                    // With the tick hidden, CheckUseMaxPercent below also hides both diamond
                    // labels.
                    m_btnAutoBuy.SetActive(false);
                    m_spAutoBuyGou.SetActive(false);
                }
                else
                {
                    m_labSmeltNeedDiamond1.Text = m_CurrentComponent.Loader.needDiamond[1].ToString();
                    m_labSmeltNeedDiamond1.LocalPosition = new Vector3(155 - m_labSmeltNeedDiamond1.Text.Length * 5, -281.7f, 0);
                    // m_Max is clamped to 1 so the max-button label shows at least one smelt's
                    // diamond cost. Owning 2 full sets with a diamond cost of 30 shows 60.
                    m_Max = GetMaxSmelt(m_CurrentComponent.Loader.needInfo);
                    if (m_Max == 0)
                        m_Max = 1;
                    m_labSmeltNeedDiamond2.Text = (m_CurrentComponent.Loader.needDiamond[1] * m_Max).ToString();
                    m_labSmeltNeedDiamond2.LocalPosition = new Vector3(395 - m_labSmeltNeedDiamond2.Text.Length * 5, -281.7f, 0);
                    m_btnAutoBuy.SetActive(true);
                }
                // Recomputed without the clamp, so both buttons are disabled when not even one set
                // of materials is owned.
                if (GetMaxSmelt(m_CurrentComponent.Loader.needInfo) == 0)
                {
                    mSmelt.Enabled = false;
                    mSmeltMax.Enabled = false;
                }
                else
                {
                    mSmelt.Enabled = true;
                    mSmeltMax.Enabled = true;
                }
                CheckUseMaxPercent();
                break;
            case 2:
                // Partner recipes use only the first needInfo entry, [soul id, needed count].
                // Owning 30 of 50 shows "30/50" and fills the bar to 0.6.
                uint soulcount = m_CurrentComponent.Loader.needInfo[0][1];
                uint soulid = m_CurrentComponent.Loader.needInfo[0][0];
                uint itemcount = SingletonObject<ItemManager>.GetInst().GetItemNum(soulid, true);
                uint changeequipID = m_CurrentComponent.Loader.exchanageInfo[0];
                float num = itemcount / (float)soulcount;

                m_labSmeltPartnerCount.Text = itemcount.ToString() + "/" + soulcount.ToString();
                smeltPartnerBar.SetValue(num);

                CItemLoader loader2 = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(changeequipID);
                // The partner portrait uses the product icon name with "b" appended, plus frame
                // and star sprites chosen by the product's quality.
                m_spPartnerIcon.SetSprite(loader2.GetIcon()+"b", false);
                m_spPartnerFrame.SetSprite(Common.GetQualityFrame(loader2.GetQuality()), false);
                m_spPartnerStar.SetSprite(Common.GetQualityStar(loader2.GetQuality()), false);

                // Both partner buttons require a full stack of souls.
                if(itemcount<soulcount)
                {
                    mSmelt1.Enabled = false;
                    mSmeltMax1.Enabled = false;
                }
                else
                {
                    mSmelt1.Enabled = true;
                    mSmeltMax1.Enabled = true;
                }
                break;
        }
    }

    /// <summary>
    /// Counts the full material sets owned: the minimum over all entries of owned divided by
    /// needed, using integer division. Owning 7 of 3 gives 2 and 10 of 2 gives 5, so the result is
    /// 2. An empty list returns uint.MaxValue, and each needed count must be nonzero.
    /// </summary>
    private uint GetMaxSmelt(List<List<uint>> items)
    {
        uint max = uint.MaxValue;
        for (int i = 0; i < items.Count; i++)
        {
            uint num = SingletonObject<ItemManager>.GetInst().GetItemNum(items[i][0], true);
            uint count = num / items[i][1];
            if (max > count)
            {
                max = count;
            }
        }
        return max;
    }

    private void CheckUseMaxPercent()
    {
        // Diamond cost labels are visible exactly when the auto-buy tick is.
        m_labSmeltNeedDiamond1.SetActive(m_spAutoBuyGou.IsActive());
        m_labSmeltNeedDiamond2.SetActive(m_spAutoBuyGou.IsActive());
    }

    /// <summary>
    /// Called by the slots' tip buttons. On press, the tip moves to the slot's local position and
    /// shows that item; on release, it is only hidden.
    /// </summary>
    public void SetTips(CItemLoader loader, bool isPress, Vector3 pos)
    {
        if (isPress)
        {
            m_tipObj.transform.localPosition = pos;
            m_spTipIcon.SetSprite(loader.GetIcon(), false);
            m_labTipName.Text = loader.GetItemColorName();
            m_labTipDes.Text = CGUITextLoader.GetText(loader.GetDescribeID());
        }
        m_tipObj.SetActive(isPress);
    }

    public void Smelt(bool max)
    {
        // The mask goes up before any check and comes down here only when a check fails. After a
        // request is sent, it stays up until OpentEffectCompleted.
        mMask.SetActive(true);
        uint ID = m_CurrentComponent.Loader.GetKey();
        uint count = 1;
        // Max smelts as many times as full sets allow, clamped to 1, so it still requests one
        // smelt when no full set is owned.
        if (max)
        {
            m_Max = GetMaxSmelt(m_CurrentComponent.Loader.needInfo);
            if (m_Max == 0)
                m_Max = 1;
            count = m_Max;
        }
        if (count > 0)
        {
            // Gold and diamond checks run only when needCoin has a cost at index 1; needDiamond is
            // then read at the same index.
            if (m_CurrentComponent.Loader.needCoin.Count > 1)
            {
                // Costs scale with count, so 3 smelts at 200 gold need 600.
                uint coin = count * m_CurrentComponent.Loader.needCoin[1];
                uint good = count * m_CurrentComponent.Loader.needDiamond[1];

                if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGoldCoin >= coin)
                {
                    // With auto-buy ticked, the player's diamonds must cover count times the
                    // diamond price. The last argument tells HechengItem whether auto-buy applies.
                    if (m_spAutoBuyGou.IsActive())
                    {
                        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiDiamond >= good)
                        {
                            SingletonObject<ItemManager>.GetInst().HechengItem(ID, count,true);
                        }
                        else
                        {
                            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100056), Color.red);
                            mMask.SetActive(false);
                        }
                    }
                    else
                    {
                        SingletonObject<ItemManager>.GetInst().HechengItem(ID, count,false);
                    }
                }
                else
                {
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100055), Color.red);
                    mMask.SetActive(false);
                }
            }
            else
            {
                // Without a coin cost entry, no balance is checked here and the tick state is
                // passed through.
                SingletonObject<ItemManager>.GetInst().HechengItem(ID, count, m_spAutoBuyGou.IsActive());
            }
        }
        else
        {
            mMask.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the page fill and plays a particle on the target icon. It then schedules
    /// OpentEffectCompleted after the duration from the effect table, or 1 second when that
    /// duration is 0 or less. No callback is scheduled when the table entry is missing.
    /// </summary>
    private void ShowSmeltEquipFailedEffect()
    {
        m_equipandotherPageEffect.SetActive(false);

        m_spTargetIcon.CreateParticle(10002313, OnEffectLoadComplete, m_spTargetIcon);
        CUIEffectLoader effectLoader = SingletonObject<CStaticDownload<CUIEffectLoader>>.GetInst().GetStaticInfo(10002312);
        if (effectLoader != null)
        {
            SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(effectLoader.time <= 0 ? 1f : effectLoader.time, OpentEffectCompleted, m_spTargetIcon);
        }
    }

    /// <summary>
    /// Same as the equip failure flow, but on the partner icon.
    /// </summary>
    private void ShowSmeltPartnerFailedEffect()
    {
        m_partnerPageEffect.SetActive(false);

        m_spPartnerIcon.CreateParticle(10002313, OnEffectLoadComplete, m_spPartnerIcon);
        CUIEffectLoader effectLoader = SingletonObject<CStaticDownload<CUIEffectLoader>>.GetInst().GetStaticInfo(10002312);
        if (effectLoader != null)
        {
            SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(effectLoader.time <= 0 ? 1f : effectLoader.time, OpentEffectCompleted, m_spPartnerIcon);
        }
    }

    /// <summary>
    /// Success counterpart of the equip failure flow, also on the target icon.
    /// </summary>
    private void ShowSmeltEquipEffect()
    {
        m_equipandotherPageEffect.SetActive(false);

        m_spTargetIcon.CreateParticle(10002312, OnEffectLoadComplete, m_spTargetIcon);
        CUIEffectLoader effectLoader = SingletonObject<CStaticDownload<CUIEffectLoader>>.GetInst().GetStaticInfo(10002312);
        if (effectLoader != null)
        {
            SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(effectLoader.time <= 0 ? 1f : effectLoader.time, OpentEffectCompleted, m_spTargetIcon);
        }
    }
    /// <summary>
    /// Success flow for partner recipes, timed by its own effect table entry.
    /// </summary>
    private void ShowSmeltPartnerEffect()
    {
        m_partnerPageEffect.SetActive(false);
        m_spPartnerIcon.CreateParticle(10002311, OnEffectLoadComplete, m_spPartnerIcon);

        CUIEffectLoader effectLoader = SingletonObject<CStaticDownload<CUIEffectLoader>>.GetInst().GetStaticInfo(10002311);
        if (effectLoader != null)
        {
            SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(effectLoader.time <= 0 ? 1f : effectLoader.time, OpentEffectCompleted, m_spPartnerIcon);
        }
    }
    /// <summary>
    /// Receives the sprite that was passed when scheduling. It releases that sprite's particle,
    /// refreshes the selection for the new item counts, and then unblocks input.
    /// </summary>
    protected void OpentEffectCompleted(params object[] args)
    {
        CSprite sprite = (CSprite)args[0];
        sprite.ReleaceParticle(eObjectDestroyType.Memory);
        Refresh();
        mMask.SetActive(false);
    }
    private void OnEffectLoadComplete(params object[] args)
    {
        // Runs when a particle has loaded. The renderer-queue component sits on the first child of
        // the sprite's first child and is added if it is absent.
        CSprite sprite = (CSprite)(args[0]);
        UIEffectRendererQueueManage m_UIEffectRendererQueueManage = sprite.ElementObj.transform.GetChild(0).GetChild(0).GetComponent<UIEffectRendererQueueManage>();

        if (m_UIEffectRendererQueueManage == null)
        {
            m_UIEffectRendererQueueManage = sprite.ElementObj.transform.GetChild(0).GetChild(0).gameObject.AddComponent<UIEffectRendererQueueManage>();
        }

        // Offsets the effect from the sprite and sets the component's RendererQueue to 5000.
        sprite.EffectObj.EffectObj.transform.localPosition = new Vector3(19.5f, -115, 0);
        m_UIEffectRendererQueueManage.RendererQueue = 5000;
        // Disabling then enabling makes Unity call the component's OnDisable and OnEnable again,
        // so any enable-time setup runs after the queue value changes.
        m_UIEffectRendererQueueManage.enabled = false;
        m_UIEffectRendererQueueManage.enabled = true;
    }

    public override void Close(CButton source = null)
    {
        // Rows and their list items are removed on every close, so the next Open builds them again
        // from the recipe lists.
        base.Close(source);

        SingletonObject<ImageEffectManager>.GetInst().ReleaseUI1Effect();

        smeltEquipList.Clear();
        smeltPartnerList.Clear();
        smeltOtherList.Clear();

        m_equipdynamicPanel.ClearItem();
        m_partnerdynamicPanel.ClearItem();
        m_otherdynamicPanel.ClearItem();
    }

    #region 按钮事件
    private void ClickAutoBuy(CButton button)
    {
        // Flips the tick and then updates the diamond labels to match.
        if(m_spAutoBuyGou.IsActive())
        {
            m_spAutoBuyGou.SetActive(false);
        }
        else
        {
            m_spAutoBuyGou.SetActive(true);
        }
        CheckUseMaxPercent();
    }

    private void OnSmeltButton(CButton button)
    {
        // Both single-smelt buttons land here; a null source is ignored.
        if (button == null)
            return;
        Smelt(false);
    }

    private void OnSmeltMax(CButton source)
    {
        if (source == null)
            return;
        Smelt(true);
    }

    private void OnmExitClick(CButton source)
    {
        Close();
    }

    private void OnEquipChange(CCheckbox checkBox,bool state)
    {
        // Tab handlers act only on the checked state. Each one shows its page, scrolls its list
        // back and selects the first row, so each list needs at least one row.
        if(state)
        {
            m_equipandotherPage.SetActive(true);
            m_partnerPage.SetActive(false);
            m_equipScroll.ResetPosition();
            SetCurrentComponent(smeltEquipList[0]);
            smeltEquipList[0].itemCheckBox.IsChecked = true;
        }
    }
    private void OnPartnerChange(CCheckbox checkBox, bool state)
    {
        if (state)
        {
            m_equipandotherPage.SetActive(false);
            m_partnerPage.SetActive(true);
            // The auto-buy tick is cleared whenever the partner tab opens, so Smelt passes false
            // for it unless it is ticked again.
            m_spAutoBuyGou.SetActive(false);
            m_partnerScroll.ResetPosition();
            SetCurrentComponent(smeltPartnerList[0]);
            smeltPartnerList[0].itemCheckBox.IsChecked = true;
        }
    }
    private void OnOtherChange(CCheckbox checkBox, bool state)
    {
        if (state)
        {
            // Other recipes share the equip page layout and differ only in their list and scroll
            // view.
            m_equipandotherPage.SetActive(true);
            m_partnerPage.SetActive(false);
            m_otherScroll.ResetPosition();
            SetCurrentComponent(smeltOtherList[0]);
            smeltOtherList[0].itemCheckBox.IsChecked = true;
        }
    }
    #endregion
}
