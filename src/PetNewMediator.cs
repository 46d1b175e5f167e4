/*
 * Runs a pet panel built from three cards that rotate with the left and right buttons: page 0
 * handles stage growth and upgrading, page 1 shows the active and passive skills with their tips,
 * and page 2 lists skins for preview and equipping. AddEvent binds every widget by element name
 * and wires the click handlers. Open then runs InitPanleUI, which reads the current pet from
 * PetManager, loads its static pet and skin rows, fills the stats, passive skills, growth
 * countdown and skin list, and lays out page 0. Upgrade and skill requests go to PetManager;
 * SetPreTotalExp must record the old bar state before DoGrowthTween computes the gain from it. The
 * methods share m_petLoader, m_pageIndex, AutoLevelUp and the single preview model in mAvataLoad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using XLua;

[LuaCallCSharp(GenFlag.No), Hotfix(HotfixFlag.Stateless)]
public class PetNewMediator : CommonAssetsMediator
{
    /// <summary>
    /// Default ids for the three passive slots. RefreshBeidongSkill overwrites each slot with the
    /// id received for it, and onAddClick and onTipClick read the slots by index. The defaults are
    /// never restored, so a slot keeps the last id it received.
    /// </summary>
    uint[] beidongjinengID = new uint[] { 902100, 902200, 902300 };

    /// <summary>
    /// Parent of the current-stage stat labels. GetDataByLoader moves it to the side when the pet
    /// is at its last stage.
    /// </summary>
    GameObject dangqianobj;
    /// <summary>
    /// Grandparent of the next-stage stat labels. It is hidden when there is no next stage.
    /// </summary>
    GameObject xiayijieobj;

    GameObject beidong1;
    GameObject beidong2;
    GameObject beidong3;
    /// <summary>
    /// Sized to match the loops in AddEvent: six digit sprites for the GS number, ten stars, and
    /// four stat arrows. GetDataByLoader shows one digit sprite per character of the GS value.
    /// </summary>
    CSprite[] GSsprite = new CSprite[6];//GS
    CSprite[] StarsSprites = new CSprite[10];//星星
    CSprite[] addupspr = new CSprite[4];//箭头
    CSprite beidong1icon;
    CSprite beidong2icon;
    CSprite beidong3icon;
    CLabel beidong1name;
    CLabel beidong2name;
    CLabel beidong3name;
    CLabel beidong1level;
    CLabel beidong2level;
    CLabel beidong3level;
    CLabel beidong1detail;
    CLabel beidong2detail;
    CLabel beidong3detail;
    CButton beidong1add;
    CButton beidong2add;
    CButton beidong3add;
    CButton zhudongtip;
    CButton beidong1tip;
    CButton beidong2tip;
    CButton beidong3tip;

    GameObject tip;
    CLabel tipname;
    CLabel tiplv;
    CLabel tipdes1;
    CLabel tipdes2;
    CLabel tipdes3;
    CLabel tiptitle2;
    CUITexture m_modelTexture;
    CLabel SpriteLevel;
    CLabel labelName;
    CSprite ZhudongSkillIcon;
    CLabel ZhudongSkillName;
    CLabel ZhudongSkillLevel;
    CSprite SpriteNeed1;
    CLabel LabelNeed1;
    CLabel maxLbl;
    CLabel dangqianLbl;
    CLabel labelLife;
    CLabel LabelLifeAdd;
    CLabel labelNuqi;
    CLabel labelNuqiAdd;
    CLabel labelShuanggong;
    CLabel labelShuanggongAdd;
    CLabel labelWF;
    CLabel labelWFAdd;
    CButton m_left;
    CButton m_right;
    CButton m_BtnLevelUp;
    CLabel m_labSJ;
    CProgressBar m_GrowthBar;
    CLabel m_GrowthPrecent;
    CLabel m_labGrowthTimeTip;
    CLabel m_labGrowthTime;
    CLabel m_labOwnNeed;
    CButton m_btnAutoBuy;
    CSprite m_spAutoBuyGou;
    CLabel m_labAutoBuy;
    CLabel m_labConsumeTip;
    CLabel m_labShengJieTip;
    CButton m_btnAutoSJ;
    CLabel m_labAutoSJ;
    /// <summary>
    /// Id of the shown pet, taken from PetManager. When it is 0, InitPanleUI stops before filling
    /// anything.
    /// </summary>
    uint petCurID;
    /// <summary>
    /// Quality index of the loaded pet row. upDataAvatar compares it with the new row's quality
    /// before GetDataByLoader overwrites it, to decide whether the model must be rebuilt.
    /// </summary>
    public int petCurQuality;
    /// <summary>
    /// Star level inside the current quality, from 0 to 10. At 10 the upgrade and auto labels
    /// switch to their stage-up keys.
    /// </summary>
    int petCurLevel;
    string petName;
    Color m_GreenText;
    Color m_RedText;
    /// <summary>
    /// Created once in AddEvent and reused by SetGrowthTimer for every countdown.
    /// </summary>
    Timer m_GrowthTimer;
    CountdownManager mtimeCountDown;
    PetPassiveSkillList CurPassiveSkill;
    PetManager petManager;
    PetLoading mAvataLoad;
    CPetLoader m_petLoader;
    CSkinLoader m_skinLoader;
    /// <summary>
    /// Home positions of the three card panels, captured in AddEvent before any tween moves them.
    /// onLeftClick moves the cards between these three slots.
    /// </summary>
    Vector3 m_firstPage;
    Vector3 m_secondPage;
    Vector3 m_thirdPage;
    /// <summary>
    /// While true, a click on the level-up button only cancels auto mode. CancleAutoLevelUp clears
    /// it on a page change, on a growth value of 0, or when a buy prompt appears.
    /// </summary>
    public bool AutoLevelUp = false;
    /// <summary>
    /// Index of the front card: 0 is growth, 1 is skills, 2 is skins. onLeftClick wraps it within 0
    /// to 2.
    /// </summary>
    int m_pageIndex; 
    CDynamicComponent m_dynSkinComponent;
    List<PetSkinComponent> m_petSkinList = new List<PetSkinComponent>();
    GameObject m_shuxingObj;
    GameObject m_skinActiveObj;
    GameObject m_needObj;
    CLabel m_lifeLabel;
    CLabel m_life;
    CLabel m_nqLabel;
    CLabel m_nq;
    CLabel m_wgLabel;
    CLabel m_wg;
    CLabel m_wfLabel;
    CLabel m_wf;
    /// <summary>
    /// Skin most recently selected through CheckSkin, SetSkinShuxing or SetActiveSkin.
    /// OnUseSkinClick sends this id.
    /// </summary>
    uint m_curChooseSkinId;
    CButton m_btnUseSkin;
    CSprite m_spCantUseSkin;
    CLabel m_labActiveTitle;
    CLabel m_labActiveDes;
    UIScrollView m_skinScrollView;
    CSprite m_spUsed;
    CLabel m_labUsed;
    CLabel m_labUseSkin;
    CLabel m_labCantUse;
    CLabel m_labNoShuxing;
    CButton m_btnCloseTip;
    HUDText m_ExpTip;
    /// <summary>
    /// Exp totals snapshotted by SetPreTotalExp. DoGrowthTween subtracts from them to work out the
    /// gain to display.
    /// </summary>
    uint m_preTotalExp;
    uint m_preExp;
    /// <summary>
    /// Tween controllers for the front, middle and back cards. onLeftClick replaces all six on
    /// every page change.
    /// </summary>
    UITweenControl<TweenPosition> positionChildPanel;
    UITweenControl<TweenPosition> positionChildPanel1;
    UITweenControl<TweenPosition> positionChildPanel2;
    UITweenControl<TweenAlpha> alphaChildPanel;
    UITweenControl<TweenAlpha> alphaChildPanel1;
    UITweenControl<TweenAlpha> alphaChildPanel2;
    /// <summary>
    /// Time of the last level-up click that was accepted, used for the 0.2 second debounce in
    /// ClickLevelUp.
    /// </summary>
    float clickTime;
    public bool IsInSkinPage
    {
        get
        {
            return m_pageIndex == 2;
        }
    }

    protected override void AddEvent()
    {
        // Runs the base binding before this panel looks up its own elements.
        base.AddEvent();

        // Element names carry the widget type in parentheses. The `as` cast yields null when the
        // element is of a different type.
        m_modelTexture = panel.GetElementBase("(Texture)pet") as CUITexture;
        SpriteLevel = panel.GetElementBase("(Label)dengj") as CLabel;
        labelName = panel.GetElementBase("(Label)name") as CLabel;
        maxLbl = panel.GetElementBase("(Label)maxlevel") as CLabel;
        labelLife = panel.GetElementBase("(Label)HPp") as CLabel;
        LabelLifeAdd = panel.GetElementBase("(Label)HPp1") as CLabel;
        labelNuqi = panel.GetElementBase("(Label)NQp") as CLabel;
        labelNuqiAdd = panel.GetElementBase("(Label)NQp1") as CLabel;
        labelShuanggong = panel.GetElementBase("(Label)SGp") as CLabel;
        labelShuanggongAdd = panel.GetElementBase("(Label)SGp1") as CLabel;
        labelWF = panel.GetElementBase("(Label)WFp") as CLabel;
        labelWFAdd = panel.GetElementBase("(Label)WFp1") as CLabel;
        dangqianLbl = panel.GetElementBase("(Label)DQ") as CLabel;
        // These containers are reached through the label hierarchy: the current-stat block is one
        // level up and the next-stage block is two levels up.
        dangqianobj = labelLife.ElementObj.transform.parent.gameObject;
        xiayijieobj = LabelLifeAdd.ElementObj.transform.parent.parent.gameObject;
        m_left = panel.GetElementBase("(Button)left_d") as CButton;
        // Both arrow buttons share onLeftClick. The handler picks the direction by comparing its
        // source with m_left and m_right.
        m_left.SetClickDelegate(onLeftClick);
        m_right = panel.GetElementBase("(Button)right_d") as CButton;
        m_right.SetClickDelegate(onLeftClick);
        // Read before any tween runs, so card 1 sits in the first slot, card 2 in the second and
        // card 3 in the third.
        m_firstPage = panel.GetElementBase("(Button)Panel_card_1").ElementObj.transform.localPosition;
        m_secondPage = panel.GetElementBase("(Button)Panel_card_2").ElementObj.transform.localPosition;
        m_thirdPage = panel.GetElementBase("(Button)Panel_card_3").ElementObj.transform.localPosition;
        // Cards 2 and 3 are forced active so that the page tweens can show them.
        panel.GetElementBase("(Button)Panel_card_2").ElementObj.SetActive(true);
        panel.GetElementBase("(Button)Panel_card_3").ElementObj.SetActive(true);
        ZhudongSkillIcon = panel.GetElementBase("(Sprite)skillIcon") as CSprite;
        ZhudongSkillName = panel.GetElementBase("(Label)skillname") as CLabel;
        ZhudongSkillLevel = panel.GetElementBase("(Label)skilllevel") as CLabel;
        SpriteNeed1 = panel.GetElementBase("(Sprite)need1") as CSprite;
        LabelNeed1 = panel.GetElementBase("(Label)need1") as CLabel;
        // Colors for the material count: green when the player owns enough, red when short.
        m_GreenText = new Color(0f, 1f, 0f);
        m_RedText = new Color(1f, 0f, 0f);
        m_BtnLevelUp = panel.GetElementBase("(Button)SJ") as CButton;
        m_BtnLevelUp.SetClickDelegate(ClickLevelUp);
        maxLbl.SetActive(false);
        // The numbered names are 1-based for the GS digits and the stars, but 0-based for the four
        // arrow sprites.
        for (int i = 0; i < 6; i++)
        {
            GSsprite[i] = panel.GetElementBase("(Sprite)num" + (i + 1)) as CSprite;
            GSsprite[i].SetActive(false);
        }
        for (int i = 0; i < 10; i++)
        {
            StarsSprites[i] = panel.GetElementBase("(Sprite)insidestar" + (i + 1)) as CSprite;
        }
        for (int i = 0; i < 4; i++)
        {
            addupspr[i] = panel.GetElementBase("(Sprite)skill_" + i) as CSprite;
        }
        beidong1icon = panel.GetElementBase("(Sprite)skillIcon1") as CSprite;
        beidong2icon = panel.GetElementBase("(Sprite)skillIcon2") as CSprite;
        beidong3icon = panel.GetElementBase("(Sprite)skillIcon3") as CSprite;
        beidong1name = panel.GetElementBase("(Label)skillname1") as CLabel;
        beidong2name = panel.GetElementBase("(Label)skillname2") as CLabel;
        beidong3name = panel.GetElementBase("(Label)skillname3") as CLabel;
        beidong1level = panel.GetElementBase("(Label)skilllevel1") as CLabel;
        beidong2level = panel.GetElementBase("(Label)skilllevel2") as CLabel;
        beidong3level = panel.GetElementBase("(Label)skilllevel3") as CLabel;
        beidong1detail = panel.GetElementBase("(Label)Detail1") as CLabel;
        beidong2detail = panel.GetElementBase("(Label)Detail2") as CLabel;
        beidong3detail = panel.GetElementBase("(Label)Detail3") as CLabel;
        beidong1add = panel.GetElementBase("(Button)add1") as CButton;
        beidong1add.SetClickDelegate(onAddClick);
        beidong2add = panel.GetElementBase("(Button)add2") as CButton;
        beidong2add.SetClickDelegate(onAddClick);
        beidong3add = panel.GetElementBase("(Button)add3") as CButton;
        beidong3add.SetClickDelegate(onAddClick);
        beidong1 = beidong1icon.ElementObj.transform.parent.gameObject;
        beidong2 = beidong2icon.ElementObj.transform.parent.gameObject;
        beidong3 = beidong3icon.ElementObj.transform.parent.gameObject;

        tipname = panel.GetElementBase("(Label)tipname") as CLabel;
        tiplv = panel.GetElementBase("(Label)tiplv") as CLabel;
        tipdes1 = panel.GetElementBase("(Label)tipdes1") as CLabel;
        tipdes2 = panel.GetElementBase("(Label)tipdes2") as CLabel;
        tipdes3 = panel.GetElementBase("(Label)tipdes3") as CLabel;
        tiptitle2 = panel.GetElementBase("(Label)tipnext") as CLabel;
        // The tip popup is the parent of the tip name label. It stays hidden until onTipClick
        // shows it.
        tip = tipname.ElementObj.transform.parent.gameObject;
        tip.SetActive(false);
        zhudongtip = panel.GetElementBase("(Button)tip0") as CButton;
        zhudongtip.SetClickDelegate(onTipClick);
        beidong1tip = panel.GetElementBase("(Button)tip1") as CButton;
        beidong1tip.SetClickDelegate(onTipClick);
        beidong2tip = panel.GetElementBase("(Button)tip2") as CButton;
        beidong2tip.SetClickDelegate(onTipClick);
        beidong3tip = panel.GetElementBase("(Button)tip3") as CButton;
        beidong3tip.SetClickDelegate(onTipClick);

        m_GrowthBar = panel.GetElementBase("(ProgressBar)growth") as CProgressBar;
        m_GrowthBar.FindChild("Foreground").SetActive(true);
        m_GrowthPrecent = panel.GetElementBase("(Label)growthprecent") as CLabel;
        m_labGrowthTimeTip = panel.GetElementBase("(Label)growthtimeTip") as CLabel;
        m_labGrowthTime = panel.GetElementBase("(Label)growthtime") as CLabel;
        m_labOwnNeed = panel.GetElementBase("(Label)ownneed") as CLabel;
        m_btnAutoBuy = panel.GetElementBase("(Button)AutoBuy") as CButton;
        m_btnAutoBuy.SetClickDelegate(ClickAutoBuy);
        m_spAutoBuyGou = panel.GetElementBase("(Sprite)AutoBuyGou") as CSprite;
        m_spAutoBuyGou.SetActive(false);
        m_labAutoBuy = panel.GetElementBase("(Label)AutoBuyTip") as CLabel;
        m_labConsumeTip = panel.GetElementBase("(Label)consumetip") as CLabel;
        m_labShengJieTip = panel.GetElementBase("(Label)sjietip") as CLabel;
        m_labAutoSJ = panel.GetElementBase("(Label)AutoSJ") as CLabel;
        // Sets the starting text key of the auto button and applies it at once.
        m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "zidongshengji";
        m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
        m_labSJ = panel.GetElementBase("(Label)SJ") as CLabel;
        m_btnAutoSJ = panel.GetElementBase("(Button)AutoSJ") as CButton;
        m_btnAutoSJ.SetClickDelegate(ClickAutoLevelUp);
        // Reuses a CountdownManager already on the label, or adds one if none is there. This keeps
        // a single countdown driving the label.
        mtimeCountDown = m_labGrowthTime.ElementObj.GetComponent<CountdownManager>();
        if (mtimeCountDown == null)
        {
            mtimeCountDown = m_labGrowthTime.ElementObj.AddComponent<CountdownManager>();
        }
        if (m_GrowthTimer == null)
        {
            m_GrowthTimer = new Timer();
        }

        m_dynSkinComponent = panel.GetElementBase("(DynamicComponent)soulskingrid") as CDynamicComponent;
        m_lifeLabel = panel.GetElementBase("(Label)lifelabel") as CLabel;
        m_life = panel.GetElementBase("(Label)life") as CLabel;
        // These four captions are placeholders: SetSkinShuxingLabel replaces each caption's text
        // with the name of the property it shows.
        m_lifeLabel.Text = "命中";
        m_nqLabel = panel.GetElementBase("(Label)nqlabel") as CLabel;
        m_nq = panel.GetElementBase("(Label)nq") as CLabel;
        m_nqLabel.Text = "闪避";
        m_wgLabel = panel.GetElementBase("(Label)wglabel") as CLabel;
        m_wg = panel.GetElementBase("(Label)wg") as CLabel;
        m_wgLabel.Text = "暴击";
        m_wfLabel = panel.GetElementBase("(Label)wflabel") as CLabel;
        m_wf = panel.GetElementBase("(Label)wf") as CLabel;
        m_wfLabel.Text = "韧性";
        // These three objects are found by hierarchy path rather than element name, so renaming
        // any node on those paths breaks the lookup.
        m_shuxingObj = panel.FindChild("center/card/shuxingobj");
        m_skinActiveObj = panel.FindChild("center/card/skinobj");
        m_ExpTip = panel.FindChild("center/card/ExpTips").GetComponent<HUDText>();
        // Parent of the level-up button, holding the cost display. GetDataByLoader hides it at the
        // last stage.
        m_needObj = m_BtnLevelUp.ElementObj.transform.parent.gameObject;
        m_btnUseSkin = panel.GetElementBase("(Button)useskin") as CButton;
        m_spCantUseSkin = panel.GetElementBase("(Sprite)CantUse") as CSprite;
        m_btnUseSkin.SetClickDelegate(OnUseSkinClick);
        m_labActiveTitle = panel.GetElementBase("(Label)skinobjtitle") as CLabel;
        m_labActiveDes = panel.GetElementBase("(Label)skinobjdes") as CLabel;
        // The scroll view is the skin grid's parent. onLeftClick enables it only while the skin
        // page is in front.
        m_skinScrollView = m_dynSkinComponent.ElementObj.transform.parent.GetComponent<UIScrollView>();
        m_spUsed = panel.GetElementBase("(Sprite)Used") as CSprite;
        m_labUseSkin = panel.GetElementBase("(Label)useskin") as CLabel;
        m_labCantUse = panel.GetElementBase("(Label)CantUse") as CLabel;
        m_labUsed = panel.GetElementBase("(Label)Used") as CLabel;

        m_labNoShuxing = panel.GetElementBase("(Label)noshuxing") as CLabel;
        m_labNoShuxing.SetActive(false);
        m_btnCloseTip = panel.GetElementBase("(Button)closetip") as CButton;
        m_btnCloseTip.SetClickDelegate(CloseTip);
    }

    /// <summary>
    /// Shows the stat bonuses of an owned skin for the player's job. skinProperty[jobIndex] is a
    /// list of rows, each holding the property kind at index 1 and the value at index 2.
    /// </summary>
    public void SetSkinShuxing(uint skinId)
    {
        m_curChooseSkinId = skinId;
        m_shuxingObj.SetActive(true);
        m_skinActiveObj.SetActive(false);
        int jobIndex = Common.GetJobIndex(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob);
        CSkinLoader skinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinId);
        // All four pairs are hidden first, so any pair with no row left to fill stays hidden.
        m_life.SetActive(false);
        m_lifeLabel.SetActive(false);
        m_nq.SetActive(false);
        m_nqLabel.SetActive(false);
        m_wg.SetActive(false);
        m_wgLabel.SetActive(false);
        m_wf.SetActive(false);
        m_wfLabel.SetActive(false);
        // A kind of 0 in the first row means the skin grants nothing. In that case only the
        // no-property label is shown.
        if (skinLoader.skinProperty[jobIndex][0][1] == 0)
        {
            m_labNoShuxing.SetActive(true);
            return;
        }
        m_labNoShuxing.SetActive(false);
        // Row i fills label pair i. The switch in the overload has cases only for positions 0 to
        // 3, so any further rows change nothing.
        for (int i = 0; i < skinLoader.skinProperty[jobIndex].Count; i++)
        {
            SetSkinShuxingLabel(i, skinLoader.skinProperty[jobIndex][i]);
        }
    }
    /// <summary>
    /// Maps a row position to one of the four label pairs and passes on the row's kind and value.
    /// </summary>
    void SetSkinShuxingLabel(int pos, List<uint> skinProperty)
    {
        switch (pos)
        {
            case 0:
                SetSkinShuxingLabel(m_lifeLabel, m_life, skinProperty[1], skinProperty[2]);
                break;
            case 1:
                SetSkinShuxingLabel(m_nqLabel, m_nq, skinProperty[1], skinProperty[2]);
                break;
            case 2:
                SetSkinShuxingLabel(m_wgLabel, m_wg, skinProperty[1], skinProperty[2]);
                break;
            case 3:
                SetSkinShuxingLabel(m_wfLabel, m_wf, skinProperty[1], skinProperty[2]);
                break;
        }
    }
    /// <summary>
    /// Shows the caption for the kind from Common.GetShuxingTipText next to the raw value.
    /// </summary>
    void SetSkinShuxingLabel(CLabel tipLabel, CLabel valueLabel, uint kind, uint value)
    {
        tipLabel.Text = Common.GetShuxingTipText(kind);
        valueLabel.Text = value.ToString();
        tipLabel.SetActive(true);
        valueLabel.SetActive(true);
    }
    /// <summary>
    /// Sums one property kind across every skin in SoulManager.SkinList with an id above 11200000,
    /// whether or not that skin is equipped. For example, owned skins with rows (kind 5, value 120)
    /// and (kind 5, value 80) give GetSkinShuxing(5) = 200. GetDataByLoader adds these sums to both
    /// the current and the next-stage stats.
    /// </summary>
    public float GetSkinShuxing(int kind)
    {
        float num = 0;
        int jobIndex = Common.GetJobIndex(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob);
        for(int i = 0;i<SingletonObject<SoulManager>.GetInst().SkinList.Count;++i)
        {
            // Uses the same id threshold that LoadSkinList applies when it builds the list.
            if (SingletonObject<SoulManager>.GetInst().SkinList[i] > 11200000)
            {
                CSkinLoader skinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(SingletonObject<SoulManager>.GetInst().SkinList[i]);
                for(int j = 0;j<skinLoader.skinProperty[jobIndex].Count;++j)
                {
                    if(skinLoader.skinProperty[jobIndex][j][1] == kind)
                    {
                        num += skinLoader.skinProperty[jobIndex][j][2];
                    }
                }
            }
        }
        return num;
    }
    /// <summary>
    /// For a skin the player does not own, shows its activation hint in place of the stat block.
    /// </summary>
    public void SetActiveSkin(uint skinId)
    {
        m_curChooseSkinId = skinId;
        CSkinLoader skinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinId);
        m_labActiveDes.Text = skinLoader.ActiveTip;
        m_skinActiveObj.SetActive(true);
        m_shuxingObj.SetActive(false);
    }

    public void HideUseSkinBtn()
    {
        m_btnUseSkin.SetActive(false);
        m_spUsed.SetActive(true);
    }

    /// <summary>
    /// Previews a skin on the model and sets the equip controls. An owned skin that is equipped
    /// shows the used mark; an owned skin that is not equipped shows the use button. An unowned
    /// skin shows its activation hint and the cannot-use sprite, with no button.
    /// </summary>
    public void CheckSkin(uint skinId)
    {
        ShowSkinModel(petCurID,skinId);
        // The used mark is cleared first, so only the equipped-skin branch can turn it back on.
        m_spUsed.SetActive(false);
        if (SingletonObject<SoulManager>.GetInst().SkinList.Contains(skinId))
        {
            m_spCantUseSkin.SetActive(false);
            if (skinId==petManager.CurPetSkinId)
            {
                m_btnUseSkin.SetActive(false);
                m_spUsed.SetActive(true);
            }
            else
            {   
                m_btnUseSkin.SetActive(true);
            }
            SetSkinShuxing(skinId);
        }
        else
        {
            SetActiveSkin(skinId);
            m_spCantUseSkin.SetActive(true);
            m_btnUseSkin.SetActive(false);
        }
    }

    /// <summary>
    /// The visibility of the cannot-use sprite, set by CheckSkin, acts as the ownership check here.
    /// When it is visible, no request is sent.
    /// </summary>
    void OnUseSkinClick(CButton source)
    {
        if (m_spCantUseSkin.IsActive())
        {
            return;
        }
        petManager.PetChangeSkinReq(m_curChooseSkinId);
    }

    /// <summary>
    /// 宠物界面打开时调用
    /// </summary>
    public override void Open()
    {
        // The base open runs first, then the panel content is filled.
        base.Open();
        InitPanleUI();
        // During the pet guide, the guide receives the level-up button together with ClickLevelUp
        // as the action it drives.
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Pet)
        {
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_BtnLevelUp.ElementObj, ClickLevelUp), this, false, false, 1);
        }
    }
    /// <summary>
    /// 宠物界面关闭时调用
    /// </summary>
    /// <param name="source"></param>
    public override void Close(CButton source = null)
    {
        // Besides the base close, releases the preview model so that it does not outlive the
        // panel.
        base.Close(source);
        releaseAvarta();
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitPanleUI()
    {
        // petManager must be set before GetPetInfoByPetID, because that method reads the current
        // skin id from it.
        SetValueImmediate();
        petManager = SingletonObject<PetManager>.GetInst();
        petCurID = petManager.CurPetID;
        CurPassiveSkill = petManager.CurPassiveSkill;
        // With no pet, the panel keeps the defaults from AddEvent: no model, no skin list, and no
        // page layout.
        if (petCurID == 0)
        {
            return;
        }
        GetPetInfoByPetID(petCurID, true, false);
        RefreshBeidongSkill(CurPassiveSkill);
        SingletonObject<TeamInfoCommonMediator>.GetInst().EnableEvent(true);
        // Resetting the index to 0 and then calling onLeftClick with no button lays out the growth
        // page without changing direction. The same call also cancels any auto upgrade that is
        // still on.
        m_pageIndex = 0;
        // The countdown length is the difference between two ClientMain clock values, passed on to
        // SetGrowthTimer.
        SetGrowthTimer(SingletonBehaviour<ClientMain>.GetInst().GetGrowthReduceTime() - SingletonBehaviour<ClientMain>.GetInst().GetLongTime());
        LoadSkinList();
        onLeftClick();
    }

    /// <summary>
    /// Rebuilds the skin entries from the static skin table, taking every id above 11200000. Both
    /// the list and the grid are cleared first, so repeated calls do not leave duplicates.
    /// </summary>
    public void LoadSkinList()
    {
        m_petSkinList.Clear();
        m_dynSkinComponent.ClearItem();
        Dictionary<uint, CSkinLoader> skinList = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetDict();
        foreach (KeyValuePair<uint,CSkinLoader> skin in skinList)
        {
            if(skin.Key>11200000)
            {
                PetSkinComponent item = new PetSkinComponent(this, m_dynSkinComponent, skin.Key);
                m_petSkinList.Add(item);
            }
        }
        // Lays the grid out again once all entries have been created.
        m_dynSkinComponent.RepositionNow(true);
    }
    public void SetAllSoulSkinUnCheck()
    {
        for (int i = 0; i < m_petSkinList.Count; i++)
        {
            m_petSkinList[i].SetUnCheck();
        }
    }
    /// <summary>
    /// 宠物升阶按钮
    /// </summary>
    /// <param name="button"></param>
    public void ClickLevelUp(CButton button)
    {
        if (AutoLevelUp)
        {
            CancleAutoLevelUp();
            return;
        }
        if (m_pageIndex != 0)
        {
            return;
        }
        if (TimerEx.CurTime < clickTime + 0.2f)
        {
            return;
        }
        // The time is recorded before the buy check, so a click that opens the buy prompt also
        // starts the debounce window.
        clickTime = TimerEx.CurTime;
        if (ShowBuyWindow())
        {
            return;
        }
        AbleCollider(false);
        petManager.SendPetUpgradeReq();
    }
    /// <summary>
    /// 引导升阶
    /// </summary>
    public void LevelUp()
    {
        if (ShowBuyWindow())
        {
            return;
        }
        petManager.SendPetUpgradeReq();
    }
    /// <summary>
    /// 取消自动升阶
    /// </summary>
    public void CancleAutoLevelUp()
    {
        if (AutoLevelUp == true)
        {
            AutoLevelUp = false;
            if(petCurLevel == 10)
            {
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "zidongshengjie";
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
            }
            else
            {
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "zidongshengji";
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
            }
        }
    }
    /// <summary>
    /// 宠物自动升阶按钮
    /// </summary>
    /// <param name="button"></param>
    public void ClickAutoLevelUp(CButton button)
    {
        if (m_pageIndex != 0)
        {
            return;
        }
        if (AutoLevelUp == true)
        {
            AutoLevelUp = false;
            if (petCurLevel == 10)
            {
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "zidongshengjie";
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
            }
            else
            {
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "zidongshengji";
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
            }
            return;
        }
        AutoLevelUp = true;
        m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "quxiaozidong";
        m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
        if (m_petLoader != null && ShowBuyWindow())
        {
            return;
        }
        if(m_petLoader != null)
        {
            AbleCollider(false);
            petManager.SendPetUpgradeReq();
        }
    }
    /// <summary>
    /// 升阶前设置升阶前事态
    /// </summary>
    public void SetPreTotalExp()
    {
        if (IsOpen == false)
        {
            return;
        }
        if (m_petLoader != null)
        {
            m_preTotalExp = m_petLoader.TotalExp;
        }
        m_preExp = petManager.CurPetExp;
    }
    /// <summary>
    /// 转动升阶条
    /// </summary>
    /// <param name="growth"></param>
    public void DoGrowthTween(uint growth)
    {
        uint addValue = 0;
        float preValue = m_GrowthBar.GetValuePercent();
        if (growth == 0)
        {
            addValue = m_preTotalExp - m_preExp;
            CancleAutoLevelUp();
        }
        else
        {
            addValue = growth - m_preExp;
        }
        if (addValue != 0)
        {
            // Critical gains use the crit text in yellow, while normal gains use the plain tip in
            // green. Nothing is shown when the gain is 0.
            if (petManager.IsCrit)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowCritText(CGUITextLoader.GetText(9999318) + " : " + addValue.ToString(), new Color(1f, 1f, 0f, 1f));
            }
            else
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999319) + " : " + addValue.ToString(), Color.green);
            }
        }
        // The target fraction and the "growth/total" label both use TotalExp from the pet row
        // currently loaded. The bar tweens from its present fill over 0.5 seconds.
        float value = (float)growth * 1f / (float)m_petLoader.TotalExp;
        SingletonBehaviour<ClientMain>.GetInst().GrowthTweenValueTo(m_GrowthBar.ElementObj, preValue, value, 0.5f);
        m_GrowthPrecent.Text = growth.ToString() + "/" + m_petLoader.TotalExp.ToString();
    }
    /// <summary>
    /// 显示购买弹框
    /// </summary>
    /// <returns></returns>
    bool ShowBuyWindow()
    {
        uint ownNum = SingletonObject<ItemManager>.GetInst().GetItemNum(m_petLoader.petitems[0][0], true);
        if (ownNum < m_petLoader.petitems[0][1])
        {
            if (m_spAutoBuyGou.IsActive() == false)
            {
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(GetWarnTipStrByID(84500019, (int)(m_petLoader.petitems[0][1] - ownNum))
                , PopFrameType.shopingButton, () => { SingletonObject<ShopManager>.GetInst().BuyItem(eBuyItemType.Pet, 84500019, (ushort)(m_petLoader.petitems[0][1] - ownNum)); });
                CancleAutoLevelUp();
            }
            else
            {
                SingletonObject<ShopManager>.GetInst().BuyItem(eBuyItemType.Pet, 84500019, (ushort)(m_petLoader.petitems[0][1] - ownNum));
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// 获取提示语
    /// </summary>
    /// <param name="shopid"></param>
    /// <param name="number"></param>
    /// <returns></returns>
    string GetWarnTipStrByID(uint shopid, int number)
    {
        CShopLoader cSHoperLoader = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(shopid);
        CItemLoader cItemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(cSHoperLoader.itemId);
        string itemName = cItemLoader.GetShowName();
        string price = cSHoperLoader.price.ToString();
        string spriteName = string.Empty;
        spriteName = CGUITextLoader.GetText(9937010);
        string spendStr = ((int.Parse(price) * number)).ToString();
        string buySpendStr = spendStr + spriteName;//花的钱数的字符串
        string getStr = number + CGUITextLoader.GetText(9999179) + itemName;//获得道具的字符串
        string resultStr = CGUITextLoader.GetTextS(9937009, new object[] { buySpendStr, getStr });
        return resultStr;
    }
    /// <summary>
    /// 点击是否自动购买升阶材料
    /// </summary>
    /// <param name="button"></param>
    public void ClickAutoBuy(CButton button)
    {
        if (m_pageIndex != 0)
        {
            return;
        }
        if (m_spAutoBuyGou.IsActive())
        {
            m_spAutoBuyGou.SetActive(false);
        }
        else
        {
            m_spAutoBuyGou.SetActive(true);
        }
    }
    /// <summary>
    /// 刷新被动技能
    /// </summary>
    /// <param name="skilllist"></param>
    public void RefreshBeidongSkill(PetPassiveSkillList skilllist)
    {

        CSkillUpLoader cSkillUpLoader = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(beidongjinengID[0]);
        beidong1icon.SetSprite(cSkillUpLoader.GetSkillIcon(), false);
        beidong1name.Text = cSkillUpLoader.GetSkillName();
        beidong1level.Text = CGUITextLoader.GetText(9999164);
        beidong1detail.Text = CGUITextLoader.GetText(9970012);
        beidong1add.SetActive(false);

        cSkillUpLoader = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(beidongjinengID[1]);
        beidong2icon.SetSprite(cSkillUpLoader.GetSkillIcon(), false);
        beidong2name.Text = cSkillUpLoader.GetSkillName();
        beidong2level.Text = CGUITextLoader.GetText(9999164);
        beidong2detail.Text = CGUITextLoader.GetText(9970013);
        beidong2add.SetActive(false);

        cSkillUpLoader = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(beidongjinengID[2]);
        beidong3icon.SetSprite(cSkillUpLoader.GetSkillIcon(), false);
        beidong3name.Text = cSkillUpLoader.GetSkillName();
        beidong3level.Text = CGUITextLoader.GetText(9999164);
        beidong3detail.Text = CGUITextLoader.GetText(9970014);
        beidong3add.SetActive(false);

        // A null list leaves only the default slot content. Entries past the third are never
        // shown.
        if (skilllist == null)
        {
            return;
        }
        PetPassiveSkill petpassiveSkill = null;
        if (skilllist.Count > 0)
        {
            petpassiveSkill = skilllist[0];
            beidongjinengID[0] = petpassiveSkill.uiSkillId;
        }
        if (petpassiveSkill != null)
        {
            CSkillUpLoader cSkillUpLoader1 = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(beidongjinengID[0]);
            beidong1icon.SetSprite(cSkillUpLoader1.GetSkillIcon(), false);
            beidong1name.Text = cSkillUpLoader1.GetSkillName();
            string lvStr = "Lv." + cSkillUpLoader1.GetCurrentLv(1);
            // The cost resource is looked up before the max-level check. Every shown skill row
            // therefore needs at least one resource entry, even at its last level.
            CItemLoader cItemLoader1 = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(cSkillUpLoader1.GetNeedResource()[0][0]);
            string needStr = cItemLoader1.GetItemColorName() + "x" + cSkillUpLoader1.GetNeedResource()[0][1];
            if (cSkillUpLoader1.GetNextLevel() == 0)
            {
                lvStr = lvStr + CGUITextLoader.GetText(9999165);
                needStr = CGUITextLoader.GetText(9999111);
            }
            else
            {
                beidong1add.SetActive(true);
            }
            beidong1level.Text = lvStr;
            beidong1detail.Text = needStr;
        }

        petpassiveSkill = null;
        if (skilllist.Count > 1)
        {
            petpassiveSkill = skilllist[1];
            beidongjinengID[1] = petpassiveSkill.uiSkillId;
        }
        if (petpassiveSkill != null)
        {
            CSkillUpLoader cSkillUpLoader2 = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(beidongjinengID[1]);
            beidong2icon.SetSprite(cSkillUpLoader2.GetSkillIcon(), false);
            beidong2name.Text = cSkillUpLoader2.GetSkillName();
            string lvStr = "Lv." + (cSkillUpLoader2.GetCurrentLv(1));
            CItemLoader cItemLoader2 = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(cSkillUpLoader2.GetNeedResource()[0][0]);
            string needStr = cItemLoader2.GetItemColorName() + "x" + cSkillUpLoader2.GetNeedResource()[0][1];
            if (cSkillUpLoader2.GetNextLevel() == 0)
            {
                lvStr = lvStr + CGUITextLoader.GetText(9999165);
                needStr = CGUITextLoader.GetText(9999111);
            }
            else
            {
                beidong2add.SetActive(true);
            }
            beidong2level.Text = lvStr;
            beidong2detail.Text = needStr;
        }


        petpassiveSkill = null;
        if (skilllist.Count > 2)
        {
            petpassiveSkill = skilllist[2];
            beidongjinengID[2] = petpassiveSkill.uiSkillId;
        }
        if (petpassiveSkill != null)
        {
            CSkillUpLoader cSkillUpLoader3 = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(beidongjinengID[2]);
            beidong3icon.SetSprite(cSkillUpLoader3.GetSkillIcon(), false);
            beidong3name.Text = cSkillUpLoader3.GetSkillName();
            string lvStr = "Lv." + (cSkillUpLoader3.GetCurrentLv(1));
            CItemLoader cItemLoader3 = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(cSkillUpLoader3.GetNeedResource()[0][0]);
            string needStr = cItemLoader3.GetItemColorName() + "x" + (cSkillUpLoader3.GetNeedResource()[0][1]);
            if (cSkillUpLoader3.GetNextLevel() == 0)
            {
                lvStr = lvStr + CGUITextLoader.GetText(9999165);
                needStr = CGUITextLoader.GetText(9999111);
            }
            else
            {
                beidong3add.SetActive(true);
            }
            beidong3level.Text = lvStr;
            beidong3detail.Text = needStr;
        }
    }

    /// <summary>
    /// Refreshes the passives from the list PetManager holds at the moment.
    /// </summary>
    public void UpdataSkill()
    {
        RefreshBeidongSkill(petManager.CurPassiveSkill);
    }

    /// <summary>
    /// 向左向右
    /// </summary>
    /// <param name="button"></param>
    void onLeftClick(CButton button = null)
    {
        CancleAutoLevelUp();
        m_skinScrollView.enabled = false;
        // This check runs before the index changes, so it fires only when the skin page was in
        // front before the click.
        if (m_pageIndex == 2)
        {
            if(mAvataLoad!=null)
            {
                mAvataLoad.Release(eObjectDestroyType.Memory);
            }
            ShowSkinModel(petCurID, petManager.CurPetSkinId);
        }
        if (button == m_right)
        {
            m_pageIndex++;
            m_pageIndex = (m_pageIndex > 2) ? 0 : m_pageIndex;
        }
        if (button == m_left)
        {
            m_pageIndex--;
            m_pageIndex = (m_pageIndex < 0) ? 2 : m_pageIndex;
        }
        m_shuxingObj.SetActive(false);
        m_skinActiveObj.SetActive(false);
        // The same tween set runs for both directions. The front card slides from the second slot
        // to the first and fades in from 0.3 to 1. The middle card slides from the third slot to
        // the second, going from 0.1 to 0.3. The back card jumps from the first slot to the third
        // and fades from 1 to 0.1. Each tween lasts 0.1 seconds.
        positionChildPanel = new UITweenControl<TweenPosition>();
        positionChildPanel1 = new UITweenControl<TweenPosition>();
        positionChildPanel2 = new UITweenControl<TweenPosition>();

        alphaChildPanel = new UITweenControl<TweenAlpha>();
        alphaChildPanel1 = new UITweenControl<TweenAlpha>();
        alphaChildPanel2 = new UITweenControl<TweenAlpha>();
        if (m_pageIndex == 0)
        {
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.GetComponent<UIPanel>().depth = 43;
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.GetComponent<UIPanel>().depth = 42;
            panel.GetElementBase("(Button)Panel_card_3").ElementObj.GetComponent<UIPanel>().depth = 41;
            //card1
            alphaChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj, 0.3f, 1, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            positionChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj, m_secondPage, m_firstPage, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            //card2
            alphaChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj, 0.1f, 0.3f, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            positionChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj, m_thirdPage, m_secondPage, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            //card3
            alphaChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj, 1, 0.1f, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            positionChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj, m_firstPage, m_thirdPage, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
        }
        else if (m_pageIndex == 1)
        {
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.GetComponent<UIPanel>().depth = 43;
            panel.GetElementBase("(Button)Panel_card_3").ElementObj.GetComponent<UIPanel>().depth = 42;
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.GetComponent<UIPanel>().depth = 41;
            alphaChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj, 0.3f, 1, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            positionChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj, m_secondPage, m_firstPage, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);

            alphaChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj, 0.1f, 0.3f, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            positionChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj, m_thirdPage, m_secondPage, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);

            alphaChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj, 1, 0.1f, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            positionChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj, m_firstPage, m_thirdPage, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
        }
        else if (m_pageIndex == 2)
        {
            // Refreshes the skin entry that matches the equipped skin before the page is shown,
            // then enables scrolling.
            for(int i = 0;i<m_petSkinList.Count;i++)
            {
                if (m_petSkinList[i].CompareId( SingletonObject<PetManager>.GetInst().CurPetSkinId))
                {
                    m_petSkinList[i].RefreshSkinUI();
                }
            }
            panel.GetElementBase("(Button)Panel_card_3").ElementObj.GetComponent<UIPanel>().depth = 43;
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.GetComponent<UIPanel>().depth = 42;
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.GetComponent<UIPanel>().depth = 41;
            alphaChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj, 0.3f, 1, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            positionChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj, m_secondPage, m_firstPage, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            alphaChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj, 0.1f, 0.3f, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            positionChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj, m_thirdPage, m_secondPage, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            alphaChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj, 1, 0.1f, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            positionChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj, m_firstPage, m_thirdPage, 0.1f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
            m_skinScrollView.enabled = true;
        }
    }
    /// <summary>
    /// 技能增加
    /// </summary>
    /// <param name="button"></param>
    void onAddClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
        if (button.ElementObj.transform.name.Contains("1"))
        {
            SingletonObject<PetManager>.GetInst().PetUpgradeSkillReq(beidongjinengID[0]);
        }
        else if (button.ElementObj.transform.name.Contains("2"))
        {
            SingletonObject<PetManager>.GetInst().PetUpgradeSkillReq(beidongjinengID[1]);
        }
        else if (button.ElementObj.transform.name.Contains("3"))
        {
            SingletonObject<PetManager>.GetInst().PetUpgradeSkillReq(beidongjinengID[2]);
        }
    }
    /// <summary>
    /// 技能TIP
    /// </summary>
    /// <param name="go"></param>
    void onTipClick(CButton go)
    {
        if (go == null)
            return;
        if (m_pageIndex != 1)
        {
            return;
        }
        if (go.ElementObj.transform.name.Contains("1"))
        {
            RefreshTip(beidongjinengID[0]);
        }
        else if (go.ElementObj.transform.name.Contains("2"))
        {
            RefreshTip(beidongjinengID[1]);
        }
        else if (go.ElementObj.transform.name.Contains("3"))
        {
            RefreshTip(beidongjinengID[2]);
        }
        else if (go.ElementObj.transform.name.Contains("0"))
        {
            // The active skill is the first skill of the pet row. Its level is (quality - 1) * 10
            // + stars, so quality 3 with 4 stars shows 24. The next-stage skill text is added only
            // when the row has a next id.
            uint skillid = m_petLoader.GetPetSkills()[0];
            CSkillLoader cSkillLoader1 = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(skillid);
            tipname.Text = cSkillLoader1.GetSkillName();
            tiplv.Text = CGUITextLoader.GetText(9999070) + ((m_petLoader.GetPetQualityIndex() - 1) * 10 + petCurLevel);
            tipdes1.Text = CGUITextLoader.GetText(9999166);
            tipdes2.Text = CGUITextLoader.GetText(9999071) + cSkillLoader1.GetDescribe();
            if (m_petLoader.nextID == 0)
            {
                tipdes3.SetActive(false);
            }
            else
            {
                tipdes3.SetActive(true);
                CPetLoader cPetLoader = SingletonObject<CStaticDownload<CPetLoader>>.GetInst().GetStaticInfo(m_petLoader.nextID);
                cSkillLoader1 = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(cPetLoader.GetPetSkills()[0]);
                tipdes3.Text = CGUITextLoader.GetText(9999073) + cSkillLoader1.GetDescribe();
            }
        }
        tip.SetActive(true);
    }
    /// <summary>
    /// 刷新技能TIP
    /// </summary>
    void RefreshTip(uint id)
    {
        CSkillUpLoader cSkillUpLoader1 = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(id);
        tipname.Text = cSkillUpLoader1.GetSkillName();
        tiplv.Text = CGUITextLoader.GetText(9999070) + cSkillUpLoader1.GetCurrentLv(1);
        tipdes1.Text = cSkillUpLoader1.GetDescribe();
        if (cSkillUpLoader1.GetCurrentDes().Contains("#S"))
        {
            string describe = cSkillUpLoader1.GetCurrentDes();
            string[] strarr1 = describe.Split('[');
            string[] strarr2 = strarr1[1].Split(']');
            string[] strarr3 = strarr2[0].Split('~');
            strarr3[0] = strarr3[0].Replace("%", string.Empty);
            float num1 = float.Parse(strarr3[0]);
            strarr3[1] = strarr3[1].Replace("%", string.Empty);
            float num2 = float.Parse(strarr3[1]);
            float f = num1 + num2 * (cSkillUpLoader1.GetCurrentLv(1));
            describe = strarr1[0] + f.ToString() + "%" + strarr2[1];
            tipdes2.Text = CGUITextLoader.GetText(9999071) + describe.Replace("#S", "[EA932A]").Replace("#E", "[-]");
        }
        else
        {
            tipdes2.Text = cSkillUpLoader1.GetNextDes(cSkillUpLoader1.GetCurrentLv(1));
        }

        // GetNextLevel gives the id of the next level's row, and 0 means the skill is maxed.
        // Otherwise the next row is loaded and its description is parsed the same way, using that
        // row's own level.
        if (cSkillUpLoader1.GetNextLevel() == 0)
        {
            tiptitle2.Text = CGUITextLoader.GetText(9999027);
            tipdes3.SetActive(false);
        }
        else
        {
            tiptitle2.Text = CGUITextLoader.GetText(9999073);
            tipdes3.SetActive(true);
            cSkillUpLoader1 = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(cSkillUpLoader1.GetNextLevel());

            if (cSkillUpLoader1.GetCurrentDes().Contains("#S"))
            {
                string describe = cSkillUpLoader1.GetCurrentDes();
                string[] strarr1 = describe.Split('[');
                string[] strarr2 = strarr1[1].Split(']');
                string[] strarr3 = strarr2[0].Split('~');
                strarr3[0] = strarr3[0].Replace("%", string.Empty);
                float num1 = float.Parse(strarr3[0]);
                strarr3[1] = strarr3[1].Replace("%", string.Empty);
                float num2 = float.Parse(strarr3[1]);
                float f = num1 + num2 * (cSkillUpLoader1.GetCurrentLv(1));
                describe = strarr1[0] + f.ToString() + "%" + strarr2[1];
                tipdes3.Text = CGUITextLoader.GetText(9999073) + describe.Replace("#S", "[EA932A]").Replace("#E", "[-]");
            }
            else
            {
                tipdes3.Text = cSkillUpLoader1.GetCurrentDes();
            }
        }
    }
    /// <summary>
    /// Loads the static pet row and the row for the equipped skin. It builds the model when
    /// isCreatFlag is set, and refreshes all stat widgets only when isShengJie is false. A pet id
    /// of 0 leaves everything unchanged.
    /// </summary>
    public void GetPetInfoByPetID(uint petid, bool isCreatFlag, bool isShengJie)
    {
        if (petid == 0)
            return;
        m_petLoader = SingletonObject<CStaticDownload<CPetLoader>>.GetInst().GetStaticInfo(petid);
        m_skinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(petManager.CurPetSkinId);
        if (isCreatFlag)
        {
            InitPetAvatar(petid,isShengJie);
        }
        if (isShengJie == false)
        {
            GetDataByLoader(m_petLoader, m_skinLoader);
        }
        
    }
    /// <summary>
    /// 初始化形象
    /// </summary>
    /// <param name="petid"></param>
    public void InitPetAvatar(uint petid, bool falg,bool shengjie = false)
    {
        mAvataLoad = new PetLoading(true, false);
        mAvataLoad.Init();
        mAvataLoad.SetPosition(new Vector3(100.0f, 100.0f, 0.0f));
        mAvataLoad.Depth = 29;
        mAvataLoad.GetCamera.transform.localPosition = new Vector3(0.27f, 0.0f, 0.0f);

        mAvataLoad.CreatePet(petid, petManager.CurPetSkinId, shengjie);
        mAvataLoad.SetAspect((float)m_modelTexture.MyTexture.width / (float)m_modelTexture.MyTexture.height);
        mAvataLoad.SetUITexture = m_modelTexture;
    }
    /// <summary>
    /// Like InitPetAvatar, but it releases the current model first, uses the given skin instead of
    /// the equipped one, and shows that skin's name in the name label.
    /// </summary>
    public void ShowSkinModel(uint petid, uint skinId)
    {
        if (mAvataLoad != null)
        {
            mAvataLoad.Release(eObjectDestroyType.Memory);
        }
        mAvataLoad = new PetLoading(true, false);
        mAvataLoad.Init();
        mAvataLoad.SetPosition(new Vector3(100.0f, 100.0f, 0.0f));
        mAvataLoad.Depth = 29;
        mAvataLoad.GetCamera.transform.localPosition = new Vector3(0.27f, 0.0f, 0.0f);

        mAvataLoad.CreatePet(petid, skinId, false);
        mAvataLoad.SetAspect((float)m_modelTexture.MyTexture.width / (float)m_modelTexture.MyTexture.height);
        mAvataLoad.SetUITexture = m_modelTexture;
        CSkinLoader skinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinId);
        labelName.Text = skinLoader.SkinName;
    }
    /// <summary>
    /// Applies an upgrade result. petCurQuality still holds the old quality at this point, because
    /// GetDataByLoader runs later. A change such as quality 2 to 3 releases and rebuilds the model
    /// with the stage-up flag. Without a change, effect 70000108 is played on the existing model,
    /// which must therefore exist. The stats and passives are then refreshed for the new row.
    /// </summary>
    public void upDataAvatar(uint petid, uint skinId, PetPassiveSkillList skilllist, bool falg)
    {
        CPetLoader petLoader = SingletonObject<CStaticDownload<CPetLoader>>.GetInst().GetStaticInfo(petid);
        CSkinLoader skinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinId);
        if (petCurQuality != petLoader.GetPetQualityIndex())
        {
            if (mAvataLoad != null)
            {
                mAvataLoad.Release(eObjectDestroyType.Memory);
            }
            InitPetAvatar(petid, false,true);
        }
        else
        {
            mAvataLoad.CreatEffect(70000108);
        }
        GetDataByLoader(petLoader, skinLoader);
        RefreshBeidongSkill(skilllist);
    }
    /// <summary>
    /// 通过是否升阶禁用Button
    /// </summary>
    /// <param name="enable"></param>
    public void AbleCollider(bool enable)
    {
        m_BtnLevelUp.Enabled = enable;
    }
    /// <summary>
    /// 通过宠物模版赋值
    /// </summary>
    /// <param name="_petLoader"></param>
    void GetDataByLoader(CPetLoader _petLoader, CSkinLoader skinLoader)
    {
        int jobIndex = Common.GetJobIndex(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob);
        m_petLoader = _petLoader;
        m_skinLoader = skinLoader;

        petCurQuality = _petLoader.GetPetQualityIndex();
        petCurLevel = _petLoader.GetPetLevel();
        petName = skinLoader.SkinName;
        SpriteLevel.Text = CGUITextLoader.GetTextS(9999317, new object[] { this.petCurQuality });
        // The star level must not exceed 10, the size of the star array. At 4 stars, stars 0 to 3
        // are turned on and 4 to 9 off.
        for (int i = 0; i < petCurLevel; i++)
        {
            StarsSprites[i].SetActive(true);
        }
        for (int i = petCurLevel; i < 10; i++)
        {
            StarsSprites[i].SetActive(false);
        }
        if (petCurLevel == 10)
        {
            m_labSJ.ElementObj.GetComponent<UILocalize>().key = "shengjie";
            m_labSJ.ElementObj.GetComponent<UILocalize>().Localize();
            if (AutoLevelUp)
            {
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "quxiaozidong";
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
            }
            else
            {
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "zidongshengjie";
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
            }
        }
        else
        {
            m_labSJ.ElementObj.GetComponent<UILocalize>().key = "shengji";
            m_labSJ.ElementObj.GetComponent<UILocalize>().Localize();
            if (AutoLevelUp)
            {
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "quxiaozidong";
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
            }
            else
            {
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "zidongshengji";
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
            }
        }
        labelName.Text = petName;
        string gs = SingletonObject<PetManager>.GetInst().GetPetGS(_petLoader.GetPetId()).ToString();
        int gsLength = gs.Length;
        for (int i = 0; i < 6; i++)
        {
            GSsprite[i].SetActive(false);
        }
        // Shows one digit sprite per character of the GS value. GS 12345 shows number_power_1 to
        // number_power_5 in the first five sprites and leaves the sixth hidden.
        for (int i = 0; i < gsLength; i++)
        {
            GSsprite[i].SetActive(true);
            GSsprite[i].SetSprite("number_power_" + gs[i], true);
        }
        ZhudongSkillLevel.Text = "Lv." + ((petCurQuality - 1) * 10 + petCurLevel);

        // Each stat is the job's base value from petProperty, row i, index 2, plus the summed skin
        // bonus for kinds 5, 7, 9 and 21 in that order.
        labelLife.Text = (_petLoader.petProperty[jobIndex][0][2]+GetSkinShuxing(5)).ToString();
        labelNuqi.Text = (_petLoader.petProperty[jobIndex][1][2]+GetSkinShuxing(7)).ToString();
        labelShuanggong.Text = (_petLoader.petProperty[jobIndex][2][2]+GetSkinShuxing(9)).ToString();
        labelWF.Text = (_petLoader.petProperty[jobIndex][3][2]+GetSkinShuxing(21)).ToString();
        SpriteNeed1.SetActive(false);
        LabelNeed1.SetActive(false);

        m_GrowthBar.SetValue((float)SingletonObject<PetManager>.GetInst().CurPetExp * 1f / m_petLoader.TotalExp);
        m_GrowthPrecent.Text = SingletonObject<PetManager>.GetInst().CurPetExp.ToString() + "/" + m_petLoader.TotalExp.ToString();
        // Parsed as 100 - (GrowthRetention / 100). A retention of 3000 gives 70, which goes into
        // the retention text. A retention of 10000 gives 0, which picks the other text and hides
        // the countdown.
        float growthTimes = 100 - m_petLoader.GrowthRetention * 1f / 100;
        if (growthTimes == 0)
        {
            m_labShengJieTip.Text = CGUITextLoader.GetText(9999270);
            m_labGrowthTime.SetActive(false);
            m_labGrowthTimeTip.SetActive(false);
        }
        else
        {
            m_labShengJieTip.Text = CGUITextLoader.GetTextS(9999271, new object[] { growthTimes.ToString() });
            // The countdown is shown only while some exp has been gained.
            if (SingletonObject<PetManager>.GetInst().CurPetExp != 0)
            {
                m_labGrowthTime.SetActive(true);
                m_labGrowthTimeTip.SetActive(true);
            }
            else
            {
                m_labGrowthTime.SetActive(false);
                m_labGrowthTimeTip.SetActive(false);
            }
        }
        uint nextid = _petLoader.nextID;
        // A next id of 0 marks the last stage. The current-stat block moves aside, and the
        // next-stage block, the cost area and the retention text are hidden in favour of the max
        // label.
        if (nextid == 0)
        {
            dangqianobj.transform.localPosition = new Vector3(80f, 30f, 0f);
            dangqianLbl.SetActive(false);
            xiayijieobj.SetActive(false);
            maxLbl.SetActive(true);
            m_needObj.SetActive(false);
            m_labShengJieTip.SetActive(false);
        }
        else
        {
            dangqianobj.transform.localPosition = Vector3.zero;
            dangqianLbl.SetActive(true);
            xiayijieobj.SetActive(true);
            maxLbl.SetActive(false);
            m_needObj.SetActive(true);
            m_labShengJieTip.SetActive(true);
            SpriteNeed1.SetActive(true);
            LabelNeed1.SetActive(true);
            LabelNeed1.Text = "" + (_petLoader.petitems[0][1]);
            uint OwnNum = SingletonObject<ItemManager>.GetInst().GetItemNum(_petLoader.petitems[0][0], true);
            m_labOwnNeed.Text = "已拥有 : " + OwnNum.ToString();
            // The required count turns green when the owned count covers it and red otherwise. The
            // same comparison decides whether ShowBuyWindow steps in.
            if (OwnNum >= _petLoader.petitems[0][1])
            {
                LabelNeed1.SetColor(m_GreenText);
            }
            else
            {
                LabelNeed1.SetColor(m_RedText);
            }

            CPetLoader cPetLoader = SingletonObject<CStaticDownload<CPetLoader>>.GetInst().GetStaticInfo(nextid);
            for (int i = 0; i < 4; i++)
            {
                addupspr[i].SetActive(true);
            }
            LabelLifeAdd.SetActive(true);
            labelNuqiAdd.SetActive(true);
            labelShuanggongAdd.SetActive(true);
            labelWFAdd.SetActive(true);
            // Next-stage stats add the same skin bonus sums as the current stats, so the arrows
            // compare like with like.
            LabelLifeAdd.Text = (cPetLoader.petProperty[jobIndex][0][2]+GetSkinShuxing(5)).ToString();
            labelNuqiAdd.Text = (cPetLoader.petProperty[jobIndex][1][2]+GetSkinShuxing(7)).ToString();
            labelShuanggongAdd.Text = (cPetLoader.petProperty[jobIndex][2][2]+GetSkinShuxing(9)).ToString();
            labelWFAdd.Text = (cPetLoader.petProperty[jobIndex][3][2]+GetSkinShuxing(21)).ToString();
        }
    }
    /// <summary>
    /// 更新当前钻石资源
    /// </summary>
    public void RefreshDiamond()
    {
        // Refreshes the currency display through the base class's SetValue.
        base.SetValue();
    }
    /// <summary>
    /// 释放宠物模型资源
    /// </summary>
    private void releaseAvarta()
    {
        if (mAvataLoad != null)
        {
            mAvataLoad.Release(eObjectDestroyType.Memory);
        }
    }

    /// <summary>
    /// Sets the shared timer from time, passes the remaining real time and the label to the
    /// countdown, and starts it. The label is also written at once through StrHelper.SecondToms, so
    /// it is not blank before the first countdown update.
    /// </summary>
    public void SetGrowthTimer(uint time)
    {
        m_GrowthTimer.SetDateTimer(time);
        var lefttime = m_GrowthTimer.GetLeftRealTime();
        mtimeCountDown.leftTimes = lefttime;
        mtimeCountDown.clabel = m_labGrowthTime;
        mtimeCountDown.Start();
        mtimeCountDown.timer = m_GrowthTimer;
        m_labGrowthTime.Text = StrHelper.SecondToms(lefttime);
    }

    /// <summary>
    /// Hides the skill tip popup. Its contents stay until the next onTipClick.
    /// </summary>
    void CloseTip(CButton source)
    {
        tip.SetActive(false);
    }
}
