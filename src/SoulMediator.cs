/*
 * Drives the soul panel. AddEvent binds the widgets by name once. Open then calls InitPanleUI,
 * which reads the current soul, skin and passive skills from SoulManager and lays out three
 * rotating cards: upgrade on page 0, skills on page 1 and skins on page 2. GetDataByLoader is the
 * central redraw for stats, stars, score digits and upgrade cost, and it adds the bonuses of owned
 * skins through GetSkinShuxing. Upgrade clicks pass through ShowBuyWindow, which may buy or ask
 * for missing items, before SoulUpgradeReq is sent. SetPreTotalExp must store the exp baseline
 * before DoGrowthTween runs so the gained amount can be shown. AutoLevelUp, m_pageIndex and the
 * shared model loader mAvataLoad are state that several handlers read and reset.
 */
using System;
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;

/// <summary>
/// XLua's Hotfix attribute lets these methods be replaced from Lua at runtime, and LuaCallCSharp
/// generates bindings so Lua scripts can call the public members.
/// </summary>
[Hotfix]
[LuaCallCSharp]
public class SoulMediator : CommonAssetsMediator
{
    /// <summary>
    /// Passive skill ids for the three slots. These defaults are shown until RefreshBeidongSkill
    /// overwrites an entry with the matching id from the server list. onAddClick and onTipClick
    /// read whatever is stored here, so slot N always uses index N-1.
    /// </summary>
    private uint[] beidongjinengID = new uint[3] { 901100U, 901200U, 901300U };

    /// <summary>
    /// Parent of the current-stage stat labels; it is moved to a fixed position when the soul has
    /// no next stage.
    /// </summary>
    private GameObject dangqianobj;
    /// <summary>
    /// Parent of the next-stage stat labels; it is hidden when the soul is at its last stage.
    /// </summary>
    private GameObject xiayijieobj;

    /// <summary>
    /// Parent objects of the three passive skill icons, taken from the icon sprites in AddEvent.
    /// </summary>
    GameObject beidong1;
    GameObject beidong2;
    GameObject beidong3;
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

    /// <summary>
    /// The active-skill tip button and the three passive tip buttons all route to onTipClick, which
    /// tells them apart by the digit in the object name.
    /// </summary>
    CButton zhudongtip;
    CButton beidong1tip;
    CButton beidong2tip;
    CButton beidong3tip;

    /// <summary>
    /// Root of the skill tip popup (the parent of tipname). It starts hidden, onTipClick shows it
    /// and CloseTip hides it.
    /// </summary>
    GameObject tip;
    CLabel tipname;
    CLabel tiplv;
    CLabel tiptitle2;
    CLabel tipdes1;
    CLabel tipdes2;
    CLabel tipdes3;

    CUITexture m_modelTexture;
    CLabel labelName;
    CLabel SpriteLevel;
    CSprite ZhudongSkillIcon;
    CLabel ZhudongSkillName;
    CLabel ZhudongSkillLevel;
    CSprite SpriteNeed1;
    CLabel LabelNeed1;
    CLabel maxLbl;
    CLabel dangqianLbl;

    CButton m_left;
    CButton m_right;

    /// <summary>
    /// Score digit sprites, filled left to right with one digit each by GetDataByLoader.
    /// </summary>
    CSprite[] GSsprite = new CSprite[6];

    //当前属性label
    CLabel labelLife;
    CLabel LabelLifeAdd;
    CLabel labelNuqi;
    CLabel labelNuqiAdd;
    CLabel labelShuanggong;
    CLabel labelShuanggongTitle;
    CLabel labelShuanggongAdd;
    CLabel labelWF;
    CLabel labelWFAdd;
    CLabel labelMF;
    CLabel labelMFAdd;
    /// <summary>
    /// Five marker sprites beside the next-stage values, switched on only when a next stage exists.
    /// </summary>
    CSprite[] addupspr = new CSprite[5];
    /// <summary>
    /// Ten star sprites; GetDataByLoader shows the first soulCurLevel of them and hides the rest.
    /// </summary>
    CSprite[] StarsSprites = new CSprite[10];

    //按钮
    CButton m_BtnLevelUp;
    //魂魄上
    CLabel m_labSJ;

    //成长值进度条
    CProgressBar m_GrowthBar;
    //成长值进度数值
    CLabel m_GrowthPrecent;
    //成长值提示
    CLabel m_labGrowthTimeTip;
    //成长值时间
    CLabel m_labGrowthTime;
    //拥有数量
    CLabel m_labOwnNeed;
    //自动购买
    CButton m_btnAutoBuy;
    //是否勾选
    CSprite m_spAutoBuyGou;
    //自动购买文字
    CLabel m_labAutoBuy;
    //消耗物品文字提示
    CLabel m_labConsumeTip;
    //升阶提示
    CLabel m_labShengJieTip;
    //自动升级按钮
    CButton m_btnAutoSJ;
    //自动升级文字
    CLabel m_labAutoSJ;

    /// <summary>
    /// Current soul id from SoulManager. Zero means there is no soul, and InitPanleUI stops before
    /// drawing anything.
    /// </summary>
    uint soulCurID;
    uint nCurExp;
    int maxCurExp;
    //当前rank
    public int soulCurQuality = 0;
    //当前等级
    int soulCurLevel;
    /// <summary>
    /// Display name, taken from the worn skin's SkinName rather than from the soul row.
    /// </summary>
    string soulName;

    /// <summary>
    /// Passive skill list captured on open and handed to RefreshBeidongSkill.
    /// </summary>
    PetPassiveSkillList CurPassiveSkill;

    /// <summary>
    /// Assigned in InitPanleUI; most handlers read soul and skin state through it afterwards.
    /// </summary>
    SoulManager soulManager;

    /// <summary>
    /// Model preview loader. It is replaced by InitSoulAvatar and ShowSkinModel, and released on
    /// close and when leaving the skin page.
    /// </summary>
    SoulLoading mAvataLoad;

    List<uint> m_petIdList = new List<uint>();

    /// <summary>
    /// Colours for the cost label: green when enough items are owned, red otherwise. Both are set
    /// in AddEvent.
    /// </summary>
    Color m_GreenText;
    Color m_RedText;

    //成长值定时器
    Timer m_GrowthTimer;
    //时间文本
    CountdownManager mtimeCountDown;

    /// <summary>
    /// Local positions of the three card slots, captured in AddEvent before any tween moves the
    /// cards. onLeftClick tweens the cards among these three points.
    /// </summary>
    private Vector3 m_firstPage;
    private Vector3 m_secondPage;
    private Vector3 m_thirdPage;

    /// <summary>
    /// True while auto upgrading. The level-up button then acts as cancel, and CancleAutoLevelUp
    /// clears it on page change, on a shortage of items, or on a growth result of zero.
    /// </summary>
    public bool AutoLevelUp = false;

    /// <summary>
    /// Front card index, always 0, 1 or 2 after onLeftClick wraps it.
    /// </summary>
    private int m_pageIndex = 0;

    /// <summary>
    /// Table row of the current soul stage. It is null until GetSoulInfoBySoulID runs, so the
    /// upgrade handlers check it before reading costs.
    /// </summary>
    private CSoulsLoader m_soulLoader = null;
    private CSkinLoader m_skinLoader = null;

    /// <summary>
    /// One component per listed skin, rebuilt by LoadSkinList and scanned on entering the skin
    /// page.
    /// </summary>
    private List<SoulSkinComponent> m_soulSkinList = new List<SoulSkinComponent>();
    private CDynamicComponent m_dynSkinComponent;

    private GameObject m_shuxingObj;
    private GameObject m_skinActiveObj;
    
    //药水
    private GameObject m_needObj;

    //属性label
    private CLabel m_lifeLabel;
    private CLabel m_life;
    private CLabel m_nqLabel;
    private CLabel m_nq;
    private CLabel m_wgLabel;
    private CLabel m_wg;
    private CLabel m_wfLabel;
    private CLabel m_wf;
    private CLabel m_mfLabel;
    private CLabel m_mf;

    /// <summary>
    /// Skin last passed to SetSkinShuxing or SetActiveSkin. OnUseSkinClick sends this id.
    /// </summary>
    private uint m_curChooseSkinId;
    private CButton m_btnUseSkin;
    private CSprite m_spCantUseSkin;
    private CLabel m_labActiveTitle;
    private CLabel m_labActiveDes;
    private UIScrollView m_skinScrollView;
    private CSprite m_spUsed;

    private CLabel m_labUsed;
    private CLabel m_labUseSkin;
    private CLabel m_labCantUse;
    private CLabel m_labNoShuxing;

    private CButton m_btnCloseTip;

    /// <summary>
    /// HUD text component found under the card in AddEvent.
    /// </summary>
    private HUDText m_ExpTip;
    /// <summary>
    /// Total exp of the stage and the current exp, both captured by SetPreTotalExp before an
    /// upgrade result. DoGrowthTween subtracts from them to get the gained amount.
    /// </summary>
    private uint m_preTotalExp;
    private uint m_preExp;

    /// <summary>
    /// Tween controllers for the three cards, recreated on every page change in onLeftClick.
    /// </summary>
    private UITweenControl<TweenPosition> positionChildPanel;
    private UITweenControl<TweenPosition> positionChildPanel1;
    private UITweenControl<TweenPosition> positionChildPanel2;

    private UITweenControl<TweenAlpha> alphaChildPanel;
    private UITweenControl<TweenAlpha> alphaChildPanel1;
    private UITweenControl<TweenAlpha> alphaChildPanel2;


    /// <summary>
    /// Time of the last accepted level-up click, used for a 0.2 second debounce.
    /// </summary>
    private float clickTime = 0;

    #region 元神

    /// <summary>
    /// Runs once per panel binding. Every later method relies on the fields filled here, so element
    /// names in the layout must match these strings.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();


        m_modelTexture = panel.GetElementBase("(Texture)pet") as CUITexture;
        SpriteLevel = panel.GetElementBase("(Label)dengj") as CLabel;
        labelName = panel.GetElementBase("(Label)name") as CLabel;

        maxLbl = panel.GetElementBase("(Label)maxlevel") as CLabel;

        // Both arrow buttons share onLeftClick, which decides the direction by comparing the
        // sender with m_left and m_right.
        m_left = panel.GetElementBase("(Button)left_d") as CButton;
        m_left.SetClickDelegate(onLeftClick);

        m_right = panel.GetElementBase("(Button)right_d") as CButton;
        
        // The pet button is hidden on this panel.
        var soulBtn = panel.GetElementBase("(Button)petButton") as CButton;
        soulBtn.SetActive(false);
        m_right.SetClickDelegate(onLeftClick);

        // Slot positions must be read before any tween runs, or a card's moved position would be
        // stored as a slot.
        m_firstPage = panel.GetElementBase("(Button)Panel_card_1").ElementObj.transform.localPosition;
        m_secondPage = panel.GetElementBase("(Button)Panel_card_2").ElementObj.transform.localPosition;
        m_thirdPage = panel.GetElementBase("(Button)Panel_card_3").ElementObj.transform.localPosition;
        // Cards 2 and 3 are switched on so that all three exist while they rotate.
        panel.GetElementBase("(Button)Panel_card_2").ElementObj.SetActive(true);
        panel.GetElementBase("(Button)Panel_card_3").ElementObj.SetActive(true);

        dangqianLbl = panel.GetElementBase("(Label)DQ") as CLabel;

        SpriteNeed1 = panel.GetElementBase("(Sprite)need1") as CSprite;
        LabelNeed1 = panel.GetElementBase("(Label)need1") as CLabel;
        // Pure green and pure red in RGB with default alpha.
        m_GreenText = new Color(0f, 1.0f, 0F);
        m_RedText = new Color(1.0f, 0F, 0F);
        ZhudongSkillIcon = panel.GetElementBase("(Sprite)skillIcon") as CSprite;
        ZhudongSkillName = panel.GetElementBase("(Label)skillname") as CLabel;
        ZhudongSkillLevel = panel.GetElementBase("(Label)skilllevel") as CLabel;
        // The active skill name is a fixed text id and does not depend on the soul.
        ZhudongSkillName.Text = CGUITextLoader.GetText(9999216);

        labelLife = panel.GetElementBase("(Label)HPp") as CLabel;
        LabelLifeAdd = panel.GetElementBase("(Label)HPp1") as CLabel;
        labelNuqi = panel.GetElementBase("(Label)NQp") as CLabel;
        labelNuqiAdd = panel.GetElementBase("(Label)NQp1") as CLabel;
        labelShuanggong = panel.GetElementBase("(Label)SGp") as CLabel;
        labelShuanggongTitle = panel.GetElementBase("(Label)SG") as CLabel;
        labelShuanggongAdd = panel.GetElementBase("(Label)SGp1") as CLabel;
        labelWF = panel.GetElementBase("(Label)WFp") as CLabel;
        labelWFAdd = panel.GetElementBase("(Label)WFp1") as CLabel;
        labelMF = panel.GetElementBase("(Label)MFp") as CLabel;
        labelMFAdd = panel.GetElementBase("(Label)MFp1") as CLabel;

        // Column parents are taken from the first label of each column, so the life labels must
        // stay direct children of their columns.
        dangqianobj = labelLife.ElementObj.transform.parent.gameObject;
        xiayijieobj = LabelLifeAdd.ElementObj.transform.parent.gameObject;

        tipname = panel.GetElementBase("(Label)tipname") as CLabel;
        tiplv = panel.GetElementBase("(Label)tiplv") as CLabel;
        tipdes1 = panel.GetElementBase("(Label)tipdes1") as CLabel;
        tipdes2 = panel.GetElementBase("(Label)tipdes2") as CLabel;
        tipdes3 = panel.GetElementBase("(Label)tipdes3") as CLabel;
        tiptitle2 = panel.GetElementBase("(Label)tipnext") as CLabel;
        // The tip root is the parent of its name label and starts hidden.
        tip = tipname.ElementObj.transform.parent.gameObject;
        tip.SetActive(false);

        maxLbl.SetActive(false);

        // Stars are named insidestar1 to insidestar10, so the name uses i + 1.
        for (int i = 0; i < 10; i++)
        {

            StarsSprites[i] = panel.GetElementBase("(Sprite)insidestar" + (i + 1).ToString()) as CSprite;

        }
        //评分级别
        for (int i = 0; i < 6; i++)
        {
            // Score digit sprites are named num1 to num6.
            GSsprite[i] = panel.GetElementBase("(Sprite)num" + (i + 1).ToString()) as CSprite;

        }

        for (int index = 0; index < 5; index++)
        {
            // Unlike the stars and digits, these sprites are named from skill_0, so the index is
            // used unchanged.
            addupspr[index] = panel.GetElementBase("(Sprite)skill_" + index.ToString()) as CSprite;

        }

        m_BtnLevelUp = panel.GetElementBase("(Button)SJ") as CButton;
        m_BtnLevelUp.SetClickDelegate(ClickLevelUp);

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

        // The three add buttons share onAddClick, which maps them back to slots by the digit in
        // their names.
        beidong1add = panel.GetElementBase("(Button)add1") as CButton;
        beidong1add.SetClickDelegate(onAddClick);
        beidong2add = panel.GetElementBase("(Button)add2") as CButton;
        beidong2add.SetClickDelegate(onAddClick);
        beidong3add = panel.GetElementBase("(Button)add3") as CButton;
        beidong3add.SetClickDelegate(onAddClick);

        beidong1 = beidong1icon.ElementObj.transform.parent.gameObject;
        beidong2 = beidong2icon.ElementObj.transform.parent.gameObject;
        beidong3 = beidong3icon.ElementObj.transform.parent.gameObject;

        zhudongtip = panel.GetElementBase("(Button)tip0") as CButton;
        zhudongtip.SetClickDelegate(onTipClick);

        beidong1tip = panel.GetElementBase("(Button)tip1") as CButton;
        beidong1tip.SetClickDelegate(onTipClick);
        beidong2tip = panel.GetElementBase("(Button)tip2") as CButton;
        beidong2tip.SetClickDelegate(onTipClick);
        beidong3tip = panel.GetElementBase("(Button)tip3") as CButton;
        beidong3tip.SetClickDelegate(onTipClick);

        m_GrowthBar = panel.GetElementBase("(ProgressBar)growth") as CProgressBar;
        // Forces the bar's foreground on so the growth tweens are visible.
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
        // Sets the auto button text through its localization key; CancleAutoLevelUp and
        // GetDataByLoader swap this key later.
        m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "zidongshengji";
        m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
        m_labSJ = panel.GetElementBase("(Label)SJ") as CLabel;
        m_btnAutoSJ = panel.GetElementBase("(Button)AutoSJ") as CButton;
        m_btnAutoSJ.SetClickDelegate(ClickAutoLevelUp);
        // Reuses an existing CountdownManager on the label so repeated binding does not stack
        // components.
        mtimeCountDown = m_labGrowthTime.ElementObj.GetComponent<CountdownManager>();
        if (mtimeCountDown == null)
            mtimeCountDown = m_labGrowthTime.ElementObj.AddComponent<CountdownManager>();
        // The growth timer is created only once and then reused by SetGrowthTimer.
        if (m_GrowthTimer == null)
            m_GrowthTimer = new Timer();

        m_dynSkinComponent = panel.GetElementBase("(DynamicComponent)soulskingrid") as CDynamicComponent;

        m_lifeLabel = panel.GetElementBase("(Label)lifelabel") as CLabel;
        m_life = panel.GetElementBase("(Label)life") as CLabel;
        m_nqLabel = panel.GetElementBase("(Label)nqlabel") as CLabel;
        m_nq = panel.GetElementBase("(Label)nq") as CLabel;
        m_wgLabel = panel.GetElementBase("(Label)wglabel") as CLabel;
        m_wg = panel.GetElementBase("(Label)wg") as CLabel;
        m_wfLabel = panel.GetElementBase("(Label)wflabel") as CLabel;
        m_wf = panel.GetElementBase("(Label)wf") as CLabel;
        m_mfLabel = panel.GetElementBase("(Label)mflabel") as CLabel;
        m_mf = panel.GetElementBase("(Label)mf") as CLabel;

        // Skin attribute and skin unlock areas sit under the card by path; at most one of them is
        // shown at a time.
        m_shuxingObj = panel.FindChild("center/card/shuxingobj");
        m_skinActiveObj = panel.FindChild("center/card/skinobj");
        m_ExpTip = panel.FindChild("center/card/ExpTips").GetComponent<HUDText>();
        // The cost area is the level-up button's parent and is hidden at the last stage.
        m_needObj = m_BtnLevelUp.ElementObj.transform.parent.gameObject;

        m_btnUseSkin = panel.GetElementBase("(Button)useskin") as CButton;
        m_spCantUseSkin = panel.GetElementBase("(Sprite)CantUse") as CSprite;
        m_btnUseSkin.SetClickDelegate(OnUseSkinClick);

        m_labActiveTitle = panel.GetElementBase("(Label)skinobjtitle") as CLabel;
        m_labActiveDes = panel.GetElementBase("(Label)skinobjdes") as CLabel;

        // The skin grid's parent scroll view is enabled only while the skin page is in front.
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

    //设置时装属性
    public void SetSkinShuxing(uint skinId)
    {
        // Shows an owned skin's attributes for the player's job. All five label pairs are hidden
        // first, so rows missing from the table stay hidden.
        m_curChooseSkinId = skinId;
        m_skinActiveObj.SetActive(false);
        m_shuxingObj.SetActive(true);
        int index = Common.GetJobIndex(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob);
        var skinData = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinId);
        m_life.SetActive(false);
        m_lifeLabel.SetActive(false);
        m_nq.SetActive(false);
        m_nqLabel.SetActive(false);
        m_wg.SetActive(false);
        m_wgLabel.SetActive(false);
        m_wf.SetActive(false);
        m_wfLabel.SetActive(false);
        m_mf.SetActive(false);
        m_mfLabel.SetActive(false);
        // A first row whose kind is 0 means the skin has no attributes for this job, so only the
        // no-attribute label is shown.
        if (skinData.skinProperty[index][0][1] == 0)
        {
            m_labNoShuxing.SetActive(true);
            return;
        }
        else
        {
            m_labNoShuxing.SetActive(false);
        }
        // Row i fills label pair i, in the order life, rage, attack, physical defence, magic
        // defence.
        for (int i = 0; i < skinData.skinProperty[index].Count; i++)
        {
            SetSkinShuxingLabel(i, skinData.skinProperty[index][i]);
        }
        
    }

    //设置时装属性
    private void SetSkinShuxingLabel(int pos, List<uint> skinProperty)
    {
        // Each row is a list whose element 1 is the attribute kind and element 2 its value. Rows
        // past index 4 match no case and are not shown.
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
            case 4:
                SetSkinShuxingLabel(m_mfLabel, m_mf, skinProperty[1], skinProperty[2]);
                break;
        }
    }

    private void SetSkinShuxingLabel(CLabel tipLabel, CLabel valueLabel, uint kind, uint value)
    {
        // The caption comes from the kind and the value is printed as given, so a row [x, 1, 50]
        // shows kind 1's caption and "50".
        tipLabel.Text = Common.GetShuxingTipText(kind);
        valueLabel.Text = value.ToString();
        tipLabel.SetActive(true);
        valueLabel.SetActive(true);
    }

    //返回所有时装属性值
    public float GetSkinShuxing(int kind)
    {
        // Sums one attribute kind over every skin the player owns, for the player's job. For
        // example, two owned skins that each have a row of kind 1 with value 50 give 100.
        float shuxing = 0f;
        int index = Common.GetJobIndex(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob);
        for (int i = 0; i < soulManager.SkinList.Count; i++)
        {
            uint skinId = soulManager.SkinList[i];
            // Skin ids at or above 11200000 are skipped, the same limit LoadSkinList uses.
            if (skinId >= 11200000)
            {
                continue;
            }
            CSkinLoader tempSkinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinId);
            // Owned ids with no table row add nothing.
            if (tempSkinLoader == null)
            {
                continue;
            }
            for (int j = 0; j < tempSkinLoader.skinProperty[index].Count; j++)
            {
                if (tempSkinLoader.skinProperty[index][j][1] == kind)
                {
                    shuxing += tempSkinLoader.skinProperty[index][j][2];
                }
            }
        }
        return shuxing;
    }

    //设置激活条件
    public void SetActiveSkin(uint skinId)
    {
        // Shows an unowned skin's unlock text in place of its attributes; the two areas are shown
        // one at a time.
        m_curChooseSkinId = skinId;
        var skinData = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinId);
        m_labActiveDes.Text = skinData.ActiveTip;
        m_skinActiveObj.SetActive(true);
        m_shuxingObj.SetActive(false);
    }

    /// <summary>
    /// Marks the selected skin as worn by hiding the use button and showing the used badge.
    /// </summary>
    public void HideUseSkinBtn()
    {
        m_btnUseSkin.SetActive(false);
        m_spUsed.SetActive(true);
    }

    /// <summary>
    /// Called when a skin entry is picked. The model always previews the chosen skin, whether or
    /// not it is owned.
    /// </summary>
    public void CheckSkin(uint skinId)
    {
        ShowSkinModel(soulCurID, skinId);
        m_spUsed.SetActive(false);
        // Owned skins show attributes and, unless already worn, a use button. Unowned skins show
        // the unlock text and the cannot-use sprite.
        if (soulManager.SkinList.Contains(skinId))
        {
            m_spCantUseSkin.SetActive(false);
            if (skinId == soulManager.CurSoulSkinID)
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
    /// The visible cannot-use sprite doubles as the ownership flag set by CheckSkin, so a click on
    /// an unowned skin sends nothing.
    /// </summary>
    private void OnUseSkinClick(CButton source)
    {
        if (m_spCantUseSkin.IsActive())
        {
            return;
        }
        soulManager.SoulChangeSkinReq(m_curChooseSkinId);
    }

    //第三页是否显示
    public bool IsInSkinPage
    {
        get
        {
            // Page 2 is the skin card, so this is true only while it is in front.
            return m_pageIndex == 2;
        }
    }

#endregion

#region override

/// <summary>
/// 打开界面
/// </summary>
public override void Open()
    {
        // The base open runs before InitPanleUI so the panel is active when the widgets are
        // filled.
        base.Open();

        InitPanleUI();

        //强制指引
        if(SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.MoLing)
        {
            // During the MoLing guide, the level-up button and its handler are given to the guide
            // manager so the tutorial leads the player to ClickLevelUp.
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_BtnLevelUp.ElementObj, ClickLevelUp), this);
        }
    }

    public override void Close(CButton source = null)
    {
        // The model preview is released after the base close so its resources do not outlive the
        // panel.
        base.Close(source);
        releaseAvarta();
    }
    #endregion
    //*********************************************开中闭关(End)***********************************************************//
    //*********************************************UI参数刷新(Begin)*********************************************************//
    #region 静态UI

    //刷新被动技能
    public void RefreshBeidongSkill(PetPassiveSkillList skilllist)
    {
        // Each slot is first reset to the defaults for the id in beidongjinengID, with placeholder
        // level text and a hidden add button. Skills present in the list then overwrite their
        // slot. A null or short list leaves the rest at those defaults.
        CSkillUpLoader tempinfo;
        //设置被动技能id
        tempinfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(beidongjinengID[0]);
        // Uses the id currently stored for slot 1, which may have come from an earlier call.
        beidong1icon.SetSprite(tempinfo.GetSkillIcon());
        beidong1name.Text = tempinfo.GetSkillName();
        beidong1level.Text = CGUITextLoader.GetText(9999164);
        beidong1detail.Text = CGUITextLoader.GetText(9970009);
        beidong1add.SetActive(false);
        tempinfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(beidongjinengID[1]);
        beidong2icon.SetSprite(tempinfo.GetSkillIcon());
        beidong2name.Text = tempinfo.GetSkillName();
        beidong2level.Text = CGUITextLoader.GetText(9999164);
        beidong2detail.Text = CGUITextLoader.GetText(9970010);
        beidong2add.SetActive(false);
        tempinfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(beidongjinengID[2]);
        beidong3icon.SetSprite(tempinfo.GetSkillIcon());
        beidong3name.Text = tempinfo.GetSkillName();
        beidong3level.Text = CGUITextLoader.GetText(9999164);
        beidong3detail.Text = CGUITextLoader.GetText(9970011);
        beidong3add.SetActive(false);

        if (skilllist != null)
        {
            // 第一个被动技能
            PetPassiveSkill tempSkillData = null;
            // Only the first list entry fills slot 1; the count checks stop a short list from
            // being indexed past its end.
            if (skilllist.Count > 0)
            {
                tempSkillData = skilllist[0];
                // Stores the id so the add and tip buttons of this slot act on the skill the
                // server reported.
                beidongjinengID[0] = tempSkillData.uiSkillId;
            }

            if (tempSkillData != null)
            {
                tempinfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(tempSkillData.uiSkillId);
                beidong1icon.SetSprite(tempinfo.GetSkillIcon());
                beidong1name.Text = tempinfo.GetSkillName();
                // Level text is "Lv." plus the skill's current level.
                string tt = "Lv." + tempinfo.GetCurrentLv(1);
                // The cost shown is the first entry of the skill's need list: an item id and a
                // count. For example, the entry [item, 3] gives that item's coloured name and
                // "x3".
                CItemLoader needItem = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(tempinfo.GetNeedResource()[0][0]);
                string tdes = needItem.GetItemColorName() + "x" + tempinfo.GetNeedResource()[0][1];
                // A next level of 0 means the skill is at its maximum, so a suffix is added, the
                // cost is replaced by a text, and the add button stays hidden.
                if (tempinfo.GetNextLevel() == 0)
                {
                    tt += CGUITextLoader.GetText(9999165);
                    tdes = CGUITextLoader.GetText(9999111);
                }
                else
                {
                    // The add button appears only when a further level exists.
                    beidong1add.SetActive(true);
                }
                beidong1level.Text = tt;
                beidong1detail.Text = tdes;
            }

            // 第二个被动技能
            tempSkillData = null;
            if (skilllist.Count > 1)
            {
                tempSkillData = skilllist[1];
                beidongjinengID[1] = tempSkillData.uiSkillId;
            }
            if (tempSkillData != null)
            {
                tempinfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(tempSkillData.uiSkillId);
                beidong2icon.SetSprite(tempinfo.GetSkillIcon());
                beidong2name.Text = tempinfo.GetSkillName();
                string tt = "Lv." + tempinfo.GetCurrentLv(1);
                CItemLoader needItem = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(tempinfo.GetNeedResource()[0][0]);
                string tdes = needItem.GetItemColorName() + "x" + tempinfo.GetNeedResource()[0][1];
                if (tempinfo.GetNextLevel() == 0)
                {
                    tt += CGUITextLoader.GetText(9999165);
                    tdes = CGUITextLoader.GetText(9999111);
                }
                else
                {
                    beidong2add.SetActive(true);
                }
                beidong2level.Text = tt;
                beidong2detail.Text = tdes;
            }

            // 第三个被动技能
            tempSkillData = null;
            if (skilllist.Count > 2)
            {
                tempSkillData = skilllist[2];
                beidongjinengID[2] = tempSkillData.uiSkillId;
            }

            if (tempSkillData != null)
            {
                tempinfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(tempSkillData.uiSkillId);
                beidong3icon.SetSprite(tempinfo.GetSkillIcon());
                beidong3name.Text = tempinfo.GetSkillName();
                string tt = "Lv." + tempinfo.GetCurrentLv(1);
                CItemLoader needItem = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(tempinfo.GetNeedResource()[0][0]);
                string tdes = needItem.GetItemColorName() + "x" + tempinfo.GetNeedResource()[0][1];
                if (tempinfo.GetNextLevel() == 0)
                {
                    tt += CGUITextLoader.GetText(9999165);
                    tdes = CGUITextLoader.GetText(9999111);
                }
                else
                {
                    beidong3add.SetActive(true);
                }
                beidong3level.Text = tt;
                beidong3detail.Text = tdes;
            }
        }
    }

    //界面左右按键事件
    void onLeftClick(CButton button = null)
    {   
        // Handles both arrows, and also a null call from InitPanleUI that keeps the index and
        // replays the layout. Any page change stops auto upgrading.
        CancleAutoLevelUp();
        m_skinScrollView.enabled = false;
        // The index is still the old one here, so this runs when leaving the skin page: it drops
        // the preview and rebuilds the model with the worn skin, so a skin that was only previewed
        // is not left on screen.
        if (m_pageIndex == 2) {
            if(mAvataLoad != null)
            {
                mAvataLoad.Release(eObjectDestroyType.Memory);
            }
            ShowSkinModel(soulCurID, soulManager.CurSoulSkinID);
        }
        // Right advances and wraps 2 to 0; left goes back and wraps 0 to 2. A null sender changes
        // neither.
        if (button == m_right) {
            ++m_pageIndex;
            m_pageIndex = m_pageIndex > 2 ? 0 : m_pageIndex;
        }
        if (button == m_left) {
            --m_pageIndex;
            m_pageIndex = m_pageIndex < 0 ? 2 : m_pageIndex;
        }
        // Both skin detail areas are hidden; CheckSkin shows one again after a skin is picked.
        m_shuxingObj.SetActive(false);
        m_skinActiveObj.SetActive(false);

        this.positionChildPanel = new UITweenControl<TweenPosition>();
        this.positionChildPanel1 = new UITweenControl<TweenPosition>();
        this.positionChildPanel2 = new UITweenControl<TweenPosition>();

        this.alphaChildPanel = new UITweenControl<TweenAlpha>();
        this.alphaChildPanel1 = new UITweenControl<TweenAlpha>();
        this.alphaChildPanel2 = new UITweenControl<TweenAlpha>();

        // For each front card, the front card gets depth 43 and is tweened between the second and
        // first slot with alpha between 0.3 and 1.0. The next card gets depth 42, the second slot
        // and alpha between 0.1 and 0.3. The last card gets depth 41 and the third slot. The three
        // branches differ only in which card has which role.
        if (m_pageIndex == 0)
        {
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.GetComponent<UIPanel>().depth = 43;
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.GetComponent<UIPanel>().depth = 42;
            panel.GetElementBase("(Button)Panel_card_3").ElementObj.GetComponent<UIPanel>().depth = 41;

            alphaChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj,
              0.3f, 1.0f, 0.1f, 0.0f);
            positionChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj,
                m_secondPage, m_firstPage, 0.1f);
            
            alphaChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj,
              0.1f, 0.3f, 0.1f, 0.0f);
            positionChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj,
                m_thirdPage, m_secondPage, 0.1f);
            
            alphaChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj,
              1f, 0.1f, 0.1f, 0.0f);
            positionChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj,
                m_firstPage, m_thirdPage, 0.1f);
        }
        else if (m_pageIndex == 1)
        {
            
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.GetComponent<UIPanel>().depth = 43;
            panel.GetElementBase("(Button)Panel_card_3").ElementObj.GetComponent<UIPanel>().depth = 42;
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.GetComponent<UIPanel>().depth = 41;

            alphaChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj,
              0.3f, 1.0f, 0.1f, 0.0f);
            positionChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj,
                m_secondPage, m_firstPage, 0.1f);
            
            alphaChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj,
               0.1f, 0.3f, 0.1f, 0.0f);
            positionChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj,
                m_thirdPage, m_secondPage, 0.1f);
            
            alphaChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj,
              1f, 0.1f, 0.1f, 0.0f);
            positionChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj,
                m_firstPage, m_thirdPage, 0.1f);
        }
        else if (m_pageIndex == 2)
        {
            // On entering the skin page, the entry that matches the worn skin refreshes its
            // display.
            for (int i = 0; i < m_soulSkinList.Count; i++)
            {
                if (m_soulSkinList[i].CompareId(SingletonObject<SoulManager>.GetInst().CurSoulSkinID))
                {
                    m_soulSkinList[i].RefreshSkinUI();
                }
                
            }
            
            panel.GetElementBase("(Button)Panel_card_3").ElementObj.GetComponent<UIPanel>().depth = 43;
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.GetComponent<UIPanel>().depth = 42;
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.GetComponent<UIPanel>().depth = 41;

            alphaChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj,
              0.3f, 1.0f, 0.1f, 0.0f);
            positionChildPanel.Begin(panel.GetElementBase("(Button)Panel_card_3").ElementObj,
                m_secondPage, m_firstPage, 0.1f);
            
            alphaChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj,
               0.1f, 0.3f, 0.1f, 0.0f);
            positionChildPanel1.Begin(panel.GetElementBase("(Button)Panel_card_1").ElementObj,
                m_thirdPage, m_secondPage, 0.1f);
            
            alphaChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj,
              1f, 0.1f, 0.1f, 0.0f);
            positionChildPanel2.Begin(panel.GetElementBase("(Button)Panel_card_2").ElementObj,
                m_firstPage, m_thirdPage, 0.1f);
            // Scrolling is enabled only on the skin page; every call disables it first.
            m_skinScrollView.enabled = true;
        }
    }

    void onAddClick(CButton button)
    {
        // A null sender is ignored.
        if (button == null)
            return;
        else
        {
            // The button name decides the slot: "add1" maps to index 0, and so on, and the request
            // carries the id stored for that slot.
            if (button.ElementObj.transform.name.Contains("1"))
            {
                SingletonObject<SoulManager>.GetInst().SoulUpgradeSkillReq(beidongjinengID[0]);
            }
            else if (button.ElementObj.transform.name.Contains("2"))
            {
                SingletonObject<SoulManager>.GetInst().SoulUpgradeSkillReq(beidongjinengID[1]);
            }
            else if (button.ElementObj.transform.name.Contains("3"))
            {
                SingletonObject<SoulManager>.GetInst().SoulUpgradeSkillReq(beidongjinengID[2]);
            }
        }
    }

    void onTipClick(CButton go)
    {
        if (go == null)
            return;
        // Tips respond only while the skill page (index 1) is in front.
        if (m_pageIndex != 1)
            return;
        // The digit in the name picks the tip. The digits 1 to 3 are tested before 0, so tip0
        // reaches the last branch, which is the active skill tip built from the soul row.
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
            tipname.Text = CGUITextLoader.GetText(9999216);
            // The active skill level is (quality - 1) * 10 + star level, so quality 3 at level 4
            // shows 24. The same formula sets ZhudongSkillLevel.
            tiplv.Text = CGUITextLoader.GetText(9999070) + ((m_soulLoader.soulsQualityIndex - 1) * 10 + soulCurLevel).ToString();
            tipdes1.Text = CGUITextLoader.GetText(9999217);
            // soulsAttack is stored multiplied by 100, so 1550 appears as 15.5 in the format text.
            tipdes2.Text = CGUITextLoader.GetText(9999071) + CGUITextLoader.GetTextS(9970018,
                new object[] { m_soulLoader.soulsAttack / 100.0f });
            // With no next stage, the next-level line is hidden; otherwise it shows the attack of
            // the next stage's row.
            if (m_soulLoader.soulsNextLevelId == 0)
            {
                tipdes3.SetActive(false);
            }
            else
            {
                tipdes3.SetActive(true);
                var temploader = SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().GetStaticInfo(m_soulLoader.soulsNextLevelId);
                tipdes3.Text = CGUITextLoader.GetText(9999073) + CGUITextLoader.GetTextS(9970018, new object[] {
                    temploader.soulsAttack / 100.0f });
            }
        }
        tip.SetActive(true);
    }

    /// <summary>
    /// Fills the tip for a passive skill id: name, current level and description, then the effect
    /// at this level and at the next level.
    /// </summary>
    private void RefreshTip(uint id)
    {
        var tempinfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(id);
        tipname.Text = tempinfo.GetSkillName();
        tiplv.Text = CGUITextLoader.GetText(9999070) + tempinfo.GetCurrentLv(1);
        tipdes1.Text = tempinfo.GetDescribe();
        // Descriptions containing #S hold a bracketed "[base~step]" range that is computed here.
        // For example, "+#S[5%~2%]#E" at level 3 gives 5 + 2 * 3 = 11 and becomes "+#S11%#E".
        if (tempinfo.GetCurrentDes().Contains("#S"))
        {
            string temp = tempinfo.GetCurrentDes();
            // Only the text before the first '[' and after the first ']' is kept around the
            // computed number.
            string[] str1 = temp.Split('[');
            string[] str2 = str1[1].Split(']');
            string[] str3 = str2[0].Split('~');
            str3[0] = str3[0].Replace("%", string.Empty);
            float value1 = float.Parse(str3[0]);
            str3[1] = str3[1].Replace("%", string.Empty);
            float value2 = float.Parse(str3[1]);
            float finalValue = value1 + value2 * tempinfo.GetCurrentLv(1);
            temp = str1[0] + finalValue.ToString() + "%" + str2[1];
            // #S and #E are then turned into NGUI colour markup: a coloured span opens at #S and
            // closes at #E.
            tipdes2.Text = CGUITextLoader.GetText(9999071) + temp.Replace("#S", "[EA932A]").Replace("#E", "[-]");
        }
        else
        {
            // Without the marker, the text comes from GetNextDes for the current level.
            tipdes2.Text = tempinfo.GetNextDes(tempinfo.GetCurrentLv(1));
        }
        //下一级
        if (tempinfo.GetNextLevel() == 0)
        {
            // At the maximum level the next-level title switches and the third line is hidden.
            tiptitle2.Text = CGUITextLoader.GetText(9999027);
            tipdes3.SetActive(false);
        }
        else
        {
            tiptitle2.Text = CGUITextLoader.GetText(9999073);
            tipdes3.SetActive(true);
            // tempinfo now points at the next level's row, so the range below is computed with
            // that row's own level.
            tempinfo = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(tempinfo.GetNextLevel());
            if (tempinfo.GetCurrentDes().Contains("#S"))
            {
                string temp = tempinfo.GetCurrentDes();
                string[] str1 = temp.Split('[');
                string[] str2 = str1[1].Split(']');
                string[] str3 = str2[0].Split('~');
                str3[0] = str3[0].Replace("%", string.Empty);
                float value1 = float.Parse(str3[0]);
                str3[1] = str3[1].Replace("%", string.Empty);
                float value2 = float.Parse(str3[1]);
                float finalValue = value1 + value2 * tempinfo.GetCurrentLv(1);
                temp = str1[0] + finalValue.ToString() + "%" + str2[1];
                tipdes3.Text = CGUITextLoader.GetText(9999073) + temp.Replace("#S", "[EA932A]").Replace("#E", "[-]");
            }
            else
            {
                tipdes3.Text = tempinfo.GetCurrentDes();
            }
        }
    }

    #endregion

    #region 动态刷新

    void InitPanleUI()
    {

        // 设置soul属性
        SetValueImmediate();

        // The manager is fetched after SetValueImmediate, and the methods below read it.
        soulManager = SingletonObject<SoulManager>.GetInst();
        soulCurID = soulManager.CurSoulID;
        CurPassiveSkill = soulManager.CurPassiveSkill;
        // Without a current soul the panel keeps its previous content and nothing below runs.
        if (soulCurID == 0)
            return;

        // Builds the model and loads the stage data; false marks this as not a rank-up.
        GetSoulInfoBySoulID(soulCurID, true, false);

        RefreshBeidongSkill(CurPassiveSkill);
        // Enables events on the team info mediator while this panel is open.
        SingletonObject<TeamInfoCommonMediator>.GetInst().EnableEvent(true);


        // The page is reset before onLeftClick(null) lays out the cards, so the panel always opens
        // on the upgrade card.
        m_pageIndex = 0;

        // Passes the seconds left until growth reduction: the reduction time minus the current
        // time from ClientMain.
        SetGrowthTimer(SingletonBehaviour<ClientMain>.GetInst().GetGrowthReduceTime() - SingletonBehaviour<ClientMain>.GetInst().GetLongTime());

        // The skin list is rebuilt on every open, before the cards are laid out.
        LoadSkinList();
        onLeftClick();
    }

    public void LoadSkinList()
    {
        // Clears both the component list and the grid items so that reopening does not duplicate
        // entries.
        m_soulSkinList.Clear();
        m_dynSkinComponent.ClearItem();
        Dictionary<uint, CSkinLoader> dict = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetDict();
        foreach(var pair in dict)
        {
            // Ids at or above 11200000 are not listed, the same limit GetSkinShuxing uses.
            if (pair.Key >= 11200000)
            {
                continue;
            }
            SoulSkinComponent component = new SoulSkinComponent(this, m_dynSkinComponent, pair.Key);
            m_soulSkinList.Add(component);
        }
        // Lays out the grid at once after all entries are added.
        m_dynSkinComponent.RepositionNow(true);
    }

    public void SetAllSoulSkinUnCheck()
    {
        // Calls SetUnCheck on every skin entry.
        for (int i = 0; i < m_soulSkinList.Count; i++)
        {
            m_soulSkinList[i].SetUnCheck();
        }
    }

    public void GetSoulInfoBySoulID(uint soulid, bool isCreatFlag, bool isShengJie)
    {

        // Id 0 is ignored, and the cached loaders stay as they were.
        if (soulid == 0)
            return;
        m_soulLoader = SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().GetStaticInfo(soulid);
        // The skin row always follows the worn skin, not the soul id passed in.
        m_skinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(soulManager.CurSoulSkinID);
        // isCreatFlag builds a new model; isShengJie is passed on as the rank-up flag.
        if (isCreatFlag) {
            InitSoulAvatar(soulid, isShengJie);
        }
        //升阶时不重新刷新数据
        if (!isShengJie)
        {
            // On a rank-up the stat redraw is skipped here; upDataAvatar redraws afterwards with
            // the new row.
            GetDataByLoader(m_soulLoader, m_skinLoader);
        }
         
    }

  
    //魂魄升级
    public void ClickLevelUp(CButton button = null)
    {
        // While auto upgrading, this button acts as cancel and sends nothing.
        if (AutoLevelUp)
        {
            CancleAutoLevelUp();
            return;
        }
        // Upgrades are accepted only from the upgrade card.
        if(m_pageIndex != 0)
                        return;

        // Clicks within 0.2 seconds of the last accepted one are dropped, so one tap cannot send
        // two requests.
        if(TimerEx.CurTime < clickTime + 0.2f)
            return;
        clickTime = TimerEx.CurTime;

        // If items are short, ShowBuyWindow has already prompted or bought them, and no upgrade is
        // sent on this click.
        if (m_soulLoader != null && ShowBuyWindow()) {
            return;
        }
        if (m_soulLoader != null) {
            // The button is disabled until a result re-enables it through AbleCollider, which
            // prevents overlapping requests.
            AbleCollider(false);              
            SingletonObject<SoulManager>.GetInst().SoulUpgradeReq();
		}

    }

    /// <summary>
    /// Sends an upgrade after the same item check, without the page, debounce or button guards of
    /// ClickLevelUp.
    /// </summary>
    public void LevelUp()
    {
        if (ShowBuyWindow()) {
            return;
        }
        SingletonObject<SoulManager>.GetInst().SoulUpgradeReq();
    }

    public void CancleAutoLevelUp()
    {
        // Restores the auto button's text. At star level 10 the next step is a rank-up, so the
        // rank-up wording is used.
        if (AutoLevelUp)
        {
            AutoLevelUp = false;
            //升阶
            if (soulCurLevel == 10)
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

    public void ClickAutoLevelUp(CButton button)
    {
        // Works only from the upgrade card. A second click turns auto mode off, with the same
        // label choice as CancleAutoLevelUp.
        if(m_pageIndex != 0)
                        return;

        if (AutoLevelUp)
        {
            AutoLevelUp = false;
            //升阶
            if (soulCurLevel == 10)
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
        // The flag and the cancel label are set before the item check, so a shortage that cancels
        // in ShowBuyWindow resets both.
        AutoLevelUp = true;
        m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "quxiaozidong";
        m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
        // The first request is sent here; nothing in this method repeats it.
        if (m_soulLoader != null && ShowBuyWindow())
        {
            return;
        }

        if (m_soulLoader != null)
        {
            AbleCollider(false);
            SingletonObject<SoulManager>.GetInst().SoulUpgradeReq();
        }
    }

    public void SetPreTotalExp()
    {
        // Does nothing while the panel is closed, so the baselines keep their last values.
        if (!IsOpen)
        {
            return;
        }
        //升阶取不到当前Loader，所以用preTotal
        if (m_soulLoader != null)
        {
            // Takes the total exp from the cached row while it is still the old stage, because the
            // new stage's row is not loaded yet at rank-up.
            m_preTotalExp = m_soulLoader.TotalExp;
        }
        
        // The exp before the upgrade; DoGrowthTween subtracts it to find the gain.
        m_preExp = soulManager.CurSoulExp;
    }

    public void DoGrowthTween(uint growth)
    {
        // A growth of 0 means the bar filled and the stage moved, so the gain is what was missing,
        // and auto mode stops. For example, total 100 and previous 80 give 20.
        uint change = 0;
        if (growth == 0)
        {
            change = m_preTotalExp - m_preExp;
            CancleAutoLevelUp();
        }
        else
        {
            // Otherwise the gain is new minus previous, so 80 to 95 shows 15.
            change = growth - m_preExp;
        }
        if (change != 0)
        {
            // A crit upgrade shows a yellow crit text; a normal one shows a green tip.
            if (soulManager.IsCrit)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowCritText(CGUITextLoader.GetText(9999318) + " : " + change.ToString(), new Color(1f, 1f, 0f, 1f));
            }
            else
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999319) + " : " +  change.ToString(), Color.green);
            }
        }
        // The bar animates over 0.5 seconds from its current fill to growth / TotalExp, for
        // example 95 / 100 = 0.95.
        float oldPercent = m_GrowthBar.GetValuePercent();
        float newPercent = (float)growth * 1.0f / (float)m_soulLoader.TotalExp;
        SingletonBehaviour<ClientMain>.GetInst().GrowthTweenValueTo(m_GrowthBar.ElementObj, oldPercent, newPercent, 0.5f);
        m_GrowthPrecent.Text = growth.ToString() + "/" + m_soulLoader.TotalExp.ToString();
    }

    //返回true则已经显示购买窗口
    private bool ShowBuyWindow()
    {
        // Only the first cost entry is checked: element 0 is the item id and element 1 the count
        // needed per upgrade.
        uint oneNeedItemNum = SingletonObject<ItemManager>.GetInst().GetItemNum(m_soulLoader.soulsItems[0][0], true);
        // When owned items are enough, this returns false and the caller sends the upgrade.
        if (oneNeedItemNum < m_soulLoader.soulsItems[0][1])
        {
            // With auto-buy unticked, a shop popup offers the shortfall (for example, need 5 and
            // own 2 offers 3) and auto mode is cancelled.
            if (!m_spAutoBuyGou.IsActive())
            {
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(GetWarnTipStrByID(84500020,
                    (int)(m_soulLoader.soulsItems[0][1] - oneNeedItemNum)),
                    PopFrameType.shopingButton,
                    delegate
                    {
                        // The purchase runs only if the player confirms in the popup.
                        SingletonObject<ShopManager>.GetInst().BuyItem(eBuyItemType.Mount, 84500020, (ushort)(m_soulLoader.soulsItems[0][1] - oneNeedItemNum));
                    });
                CancleAutoLevelUp();
            }
            else
            {
                // With auto-buy ticked, the shortfall is bought at once, without a prompt.
                SingletonObject<ShopManager>.GetInst().BuyItem(eBuyItemType.Mount, 84500020, (ushort)(m_soulLoader.soulsItems[0][1] - oneNeedItemNum));
            }
            // True in both cases, so the caller does not send an upgrade on the same click.
            return true;
        }
        return false;
    }

    private string GetWarnTipStrByID(uint shopid, int number)
    {
        // Builds the purchase prompt from shop row shopid. The total is price times count, so
        // price 20 and count 3 give "60" plus the currency text, alongside the count and item
        // name.
        CShopLoader shopload = SingletonObject<CStaticDownload<CShopLoader>>.GetInst().GetStaticInfo(shopid);
        CItemLoader itemload = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(shopload.itemId);
        string strItemName = itemload.GetShowName();
        string strItemprice = shopload.price.ToString();
        string strNumType = string.Empty;
        strNumType = CGUITextLoader.GetText(9937010);
        string strItemTotalPrice = (int.Parse(strItemprice) * number).ToString();
        string strTotalPrice = strItemTotalPrice + strNumType;
        string strItemNum = number + CGUITextLoader.GetText(9999179) + strItemName;
        string strWarn = CGUITextLoader.GetTextS(9937009, new object[] { strTotalPrice, strItemNum });
        return strWarn;
    }

    public void ClickAutoBuy(CButton button)
    {
        if(m_pageIndex != 0)
                        return;

        // Toggles the tick sprite, which is the auto-buy flag that ShowBuyWindow reads. This works
        // only on the upgrade card.
        if (m_spAutoBuyGou.IsActive())
        {
            m_spAutoBuyGou.SetActive(false);
        }
        else
        {
            m_spAutoBuyGou.SetActive(true);
        }
    }

    public void InitSoulAvatar(uint soulid, bool falg, bool shengjie = false)
    {
        // Creates a new model loader with the worn skin. The aspect ratio is taken from the target
        // texture so the model is not stretched.
        mAvataLoad = new SoulLoading(true,false);
        mAvataLoad.Init();
        mAvataLoad.SetPosition(new Vector3(100, 100, 0));
        mAvataLoad.Depth = 30;
        mAvataLoad.GetCamera.transform.localPosition = new Vector3(0f, 0f, 0f);
        mAvataLoad.CreateMount(soulid, soulManager.CurSoulSkinID, shengjie);
        mAvataLoad.SetAspect((float)m_modelTexture.MyTexture.width / m_modelTexture.MyTexture.height);
        mAvataLoad.SetUITexture = m_modelTexture;
    }

    public void ShowSkinModel(uint soulid, uint skinid)
    {
        // Drops the current model before building the preview for the chosen skin.
        if (mAvataLoad != null)
        {
            mAvataLoad.Release(eObjectDestroyType.Memory);
        }
        mAvataLoad = new SoulLoading(true,false);
        mAvataLoad.Init();
        mAvataLoad.SetPosition(new Vector3(100, 100, 0));
        mAvataLoad.Depth = 30;
        mAvataLoad.GetCamera.transform.localPosition = new Vector3(0f, 0f, 0f);
        mAvataLoad.CreateMount(soulid, skinid, false);
        mAvataLoad.SetAspect((float)m_modelTexture.MyTexture.width / m_modelTexture.MyTexture.height);
        mAvataLoad.SetUITexture = m_modelTexture;

        // The name label shows the previewed skin's name, which may differ from the worn one.
        var skinData = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinid);
        labelName.Text = skinData.SkinName;
    }

    public void UpdataSkill()
    {
        // Redraws the passive slots from the manager's current list.
        RefreshBeidongSkill(soulManager.CurPassiveSkill);
    }

    public void upDataAvatar(uint soulid, uint skinId, PetPassiveSkillList skilllist, bool falg)
    {
        var _loader = SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().GetStaticInfo(soulid);
        var _skinLoader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(skinId);
        // soulCurQuality still holds the old quality because GetDataByLoader has not run yet. A
        // change of quality rebuilds the model as a rank-up; otherwise effect 70000110 plays on
        // the existing model.
        if (soulCurQuality != _loader.soulsQualityIndex)
        {
            if (mAvataLoad != null)
            {
                mAvataLoad.Release(eObjectDestroyType.Memory);
            } 
            InitSoulAvatar(soulid, false, true);
            
        }
        else
        {
            mAvataLoad.CreatEffect(70000110);
        }

        // The stats are redrawn from the new rows, which also updates soulCurQuality for the next
        // comparison.
        GetDataByLoader(_loader, _skinLoader);

        RefreshBeidongSkill(skilllist);
    }


    public void AbleCollider(bool enable)
    {
        // Only the level-up button is toggled; ClickLevelUp and ClickAutoLevelUp disable it before
        // sending a request.
        m_BtnLevelUp.Enabled = enable;
    }

    private void GetDataByLoader(CSoulsLoader _soulLoader, CSkinLoader skinLoader)
    {
        // The job index selects which block of the property tables applies; rows within a block
        // are [?, kind, value] with the value at index 2.
        int index = Common.GetJobIndex(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob);
        m_soulLoader = _soulLoader;
        m_skinLoader = skinLoader;
        // The quality and star level cached here drive the button labels, the stars and the active
        // skill level across the class.
        soulCurQuality = _soulLoader.soulsQualityIndex;
        soulCurLevel = _soulLoader.soulsLevel;
        soulName = m_skinLoader.SkinName;
        SpriteLevel.Text = CGUITextLoader.GetTextS(9999317, new object[] { soulCurQuality});

        // Bar fill is current exp over stage total, so 30 of 120 gives 0.25 and the text "30/120".
        m_GrowthBar.SetValue((float)SingletonObject<SoulManager>.GetInst().CurSoulExp * 1.0f / (float)m_soulLoader.TotalExp);
        m_GrowthPrecent.Text = SingletonObject<SoulManager>.GetInst().CurSoulExp.ToString() + "/" + m_soulLoader.TotalExp.ToString();
        // GrowthRetention is stored multiplied by 100, so 5000 gives 100 - 50 = 50. A retention of
        // 10000 gives 0 and the other text.
        float shengjiePercent = 100.0f - (float)m_soulLoader.GrowthRetention * 1.0f / 100;
        // When the result is zero, the growth countdown labels are hidden.
        if (shengjiePercent == 0) {
            m_labShengJieTip.Text = CGUITextLoader.GetText(9999270);
            m_labGrowthTime.SetActive(false);
            m_labGrowthTimeTip.SetActive(false);
        } else {
            m_labShengJieTip.Text = CGUITextLoader.GetTextS(9999271, new object[] { shengjiePercent.ToString()});
            // Otherwise the countdown is shown only while some exp has been gained.
            if(SingletonObject<SoulManager>.GetInst().CurSoulExp != 0) {
				m_labGrowthTime.SetActive(true);
				m_labGrowthTimeTip.SetActive (true);
			} else {
				m_labGrowthTime.SetActive(false);
				m_labGrowthTimeTip.SetActive(false);
			}
        }

        // Shows stars for levels reached; level 3 lights stars 0 to 2 and hides 3 to 9.
        for (int i = 0; i < soulCurLevel; i++) {
            StarsSprites[i].SetActive (true);
        }
        for (int i = soulCurLevel; i < 10; i++) {
            StarsSprites[i].SetActive (false);
        }

        // At star level 10 the buttons read as rank-up, otherwise as level-up. The auto label
        // shows cancel while auto mode runs.
        if (soulCurLevel == 10) {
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
        } else {
            m_labSJ.ElementObj.GetComponent<UILocalize>().key = "shengji";
            m_labSJ.ElementObj.GetComponent<UILocalize>().Localize();
            if (AutoLevelUp) {
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "quxiaozidong";
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
            } else {
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().key = "zidongshengji";
                m_labAutoSJ.ElementObj.GetComponent<UILocalize>().Localize();
            }
        }

        labelName.Text = soulName;

        // The score is drawn digit by digit, so 12345 lights sprites 0 to 4 with number_power_1 to
        // number_power_5. All six are hidden first so a shorter score leaves no old digits.
        string m_GS = SingletonObject<SoulManager>.GetInst().GetSoulGS(_soulLoader.soulsID).ToString();
        int m_StrValues = m_GS.Length;
        for (int i = 0; i < 6; i++)
        {
            GSsprite[i].SetActive(false);
        }
        for (int i = 0; i < m_StrValues; i++)
        {
            GSsprite[i].SetActive(true);
            GSsprite[i].SetSprite("number_power_" + m_GS[i], true);
        }


        // Same formula as the tip: (quality - 1) * 10 + level.
        ZhudongSkillLevel.Text = "Lv." + ((soulCurQuality - 1) * 10 + soulCurLevel).ToString();

        //属性显示加上时装属性值
        labelLife.Text = (_soulLoader.soulsProperty[index][0][2] + GetSkinShuxing(1)).ToString();

        //根据职业显示属性
        int jobindex = Common.GetJobIndex(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob);
        string str = string.Empty;
        // Jobs 0 and 1 read property row 1 plus skin kind 3, and jobs 2 and 3 read row 3 plus kind
        // 19. For any other index the text stays empty.
        switch (jobindex)
        {
            case 0:
            case 1:
                str = (_soulLoader.soulsProperty[index][1][2] + GetSkinShuxing(3)).ToString();
                break;
            case 2:
            case 3:
                str = (_soulLoader.soulsProperty[index][3][2] + GetSkinShuxing(19)).ToString();
                break;
        }
        labelShuanggong.Text = str;

        // The attack caption follows the same split: indices above 1 use the "mogong" key.
        if(index > 1)
        {
            labelShuanggongTitle.ElementObj.GetComponent<UILocalize>().key = "mogong";
            labelShuanggongTitle.ElementObj.GetComponent<UILocalize>().Localize();
        }
        else
        {
            labelShuanggongTitle.ElementObj.GetComponent<UILocalize>().key = "wugong";
            labelShuanggongTitle.ElementObj.GetComponent<UILocalize>().Localize();
        }

        // Rows 2, 4 and 5 pair with skin kinds 4, 20 and 2; row 0 pairs with kind 1 above. Each
        // value adds the bonus summed over all owned skins.
        labelWF.Text = (_soulLoader.soulsProperty[index][2][2] + GetSkinShuxing(4)).ToString();
        labelMF.Text = (_soulLoader.soulsProperty[index][4][2] + GetSkinShuxing(20)).ToString();
        labelNuqi.Text = (_soulLoader.soulsProperty[index][5][2] + GetSkinShuxing(2)).ToString();

        SpriteNeed1.SetActive(false);
        LabelNeed1.SetActive(false);
        uint tempSoulNextLevelId = _soulLoader.soulsNextLevelId;
        // A next stage id of 0 marks the last stage: the next column, the cost area and the rank
        // tip are hidden and the max label is shown.
        if (tempSoulNextLevelId == 0)
        {
            dangqianobj.transform.localPosition = new Vector3(80, 30, 0);
            dangqianLbl.SetActive(false);
            xiayijieobj.SetActive(false);
            maxLbl.SetActive(true);
            m_needObj.SetActive(false);
            m_labShengJieTip.SetActive(false);
        }
        else
        {
            // With a next stage, the cost count, owned count and next-stage values are shown.
            dangqianLbl.SetActive(true);
            xiayijieobj.SetActive(true);
            maxLbl.SetActive(false);
            m_needObj.SetActive(true);
            m_labShengJieTip.SetActive(true);
            SpriteNeed1.SetActive(true);
            LabelNeed1.SetActive(true);
            LabelNeed1.Text = _soulLoader.soulsItems[0][1].ToString();
            // The owned count is shown next to the need; the need turns green when owned meets or
            // exceeds it and red otherwise.
            uint item = SingletonObject<ItemManager>.GetInst().GetItemNum(_soulLoader.soulsItems[0][0], true);
            m_labOwnNeed.Text = "已拥有 : " + item.ToString();
            if (item >= _soulLoader.soulsItems[0][1])
            {
                LabelNeed1.SetColor(m_GreenText);
            }
            else
            {
                LabelNeed1.SetColor(m_RedText);
            }
            // The next stage's row supplies the values in the next column, using the same job rows
            // and skin bonuses as the current column.
            CSoulsLoader temploader = SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().
                           GetStaticInfo(tempSoulNextLevelId);
            for (int i = 0; i < 5; i++)
            {
                addupspr[i].SetActive(true);

            }

            LabelLifeAdd.SetActive(true);
            labelNuqiAdd.SetActive(true);
            labelShuanggongAdd.SetActive(true);

            labelWFAdd.SetActive(true);
            labelMFAdd.SetActive(true);

            switch (jobindex)
            {
                case 0:
                case 1:
                    str = (temploader.soulsProperty[index][1][2] + GetSkinShuxing(3)).ToString();
                    break;
                case 2:
                case 3:
                    str = (temploader.soulsProperty[index][3][2] + GetSkinShuxing(19)).ToString();
                    break;
            }
            LabelLifeAdd.Text = (temploader.soulsProperty[index][0][2] + GetSkinShuxing(1)).ToString();
            labelShuanggongAdd.Text = str;

            labelWFAdd.Text = (temploader.soulsProperty[index][2][2] + GetSkinShuxing(4)).ToString();
            labelMFAdd.Text = (temploader.soulsProperty[index][4][2] + GetSkinShuxing(20)).ToString();
            labelNuqiAdd.Text = (temploader.soulsProperty[index][5][2] + GetSkinShuxing(2)).ToString();

        }
    }

    private void releaseAvarta()
    {
        // Releases the model if one exists; the reference itself is kept.
        if (mAvataLoad != null)
        {
            mAvataLoad.Release(eObjectDestroyType.Memory);
        }
    }

    //成长值定时器
    public void SetGrowthTimer(uint time)
    {
        // time is a count of seconds left, computed by InitPanleUI. The timer converts it to real
        // time left, and the countdown component then updates the label from it.
        m_GrowthTimer.SetDateTimer(time);
        float lefttime = m_GrowthTimer.GetLeftRealTime();
        mtimeCountDown.leftTimes = lefttime;
        mtimeCountDown.clabel = m_labGrowthTime;
        mtimeCountDown.Start();
        mtimeCountDown.timer = m_GrowthTimer;
        // The label is set right away so it does not stay blank until the first countdown tick.
        m_labGrowthTime.Text = StrHelper.SecondToms(lefttime);
    }


    private void CloseTip(CButton source)
    {
        // Hides the skill tip popup.
        tip.SetActive(false);
    }
    #endregion
}
