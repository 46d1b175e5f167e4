/*
 * Shows the partner stored in partnerManager.fightId. AddEvent looks up every widget once and
 * wires the buttons. Open builds the 3D model preview, puts the two stacked cards into their
 * default order, and calls SetBuddyInfo, which fills in name, level, stars, power digits, stats
 * and skills. Static rows come from CPartnerLoader, CSkillLoader and CSkillUpLoader by id, and
 * live values come from the PartnerSortItem in m_CurBuddy. The level-up, evolve and choose-partner
 * buttons pass m_CurBuddy or control to other mediators, while EvolveSucess and BDAddSuccess take
 * results back in. AddEvent has to run before the other members, because the fields it sets are
 * used without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;
using UnityEngine;
using XLua;

/// <summary>
/// These are XLua attributes: LuaCallCSharp lets Lua scripts call this type, and Hotfix lets Lua
/// replace its methods at runtime.
/// </summary>
[LuaCallCSharp, Hotfix]
public class BuddiesTeamMediator : CommonAssetsMediator
{
    #region 反射脚本中的控件
    //反射panel中的控件
    private const int BeiDongSkillCount = 3;

    //角色模型TEXTURE
    private CUITexture m_modelTexture;

    //角色姓名文本
    private CLabel labelName;

    //角色等级文本
    private CLabel labelLevel;

    //角色职业图标
    private CSprite SpriteJob;

    //角色品质图标
    private CSprite SpriteQuality;

    //被动技能详情栏
    public CSprite m_spBdSkillInfoFrame;

    //主动技能详情栏的技能名称文本
    private CLabel tipname;

    //技能描述1
    private CLabel tipdes1;

    //当前技能级数
    private CLabel tiplv;

    //技能描述2的小标题
    private CLabel tiptitle2;

    //技能描述2
    private CLabel tipdes2;

    //技能描述3
    private CLabel tipdes3;

    //主动技能图标
    private CSprite ZhudongSkillIcon;

    //主动技能名称
    private CLabel ZhudongSkillName;

    //主动技能等级
    private CLabel ZhudongSkillLevel;

    //左箭头按钮
    private CButton m_left;

    //右箭头按钮
    private CButton m_right;

    //升级按钮
    private CButton m_btnLevelUp;

    //满级文字
    private CButton m_btnMaxLevel;

    //进化按钮
    private CButton m_btnevolve;

    //文字满级
    private CLabel labelMaxLevel;

    //任命按钮
    private CButton m_btnChooseBuddy;

    //放大图片按
    private CButton zoom;

    //角色星级图标
    private CSprite[] GSsprite = new CSprite[6];

    //角色生命值等级文本
    private CLabel labelLife;

    //角色生命值等级文本满级
    private CLabel labelManjiLife;

    //角色生命值加值文本
    private CLabel LabelLifeAdd;

    //双攻标题
    private CLabel labelShuanggongTitle;

    //双攻标题
    private CLabel labelManjiShuanggongTitle;

    //角色攻击文本
    private CLabel labelShuanggong;

    //角色攻击文本满级
    private CLabel labelManjiShuanggong;

    //角色攻击加值文本
    private CLabel labelShuanggongAdd;

    //角色物防文本
    private CLabel labelWF;

    //角色物防文本满级
    private CLabel labelManjiWF;

    //角色物防加值文本
    private CLabel labelWFAdd;

    //角色魔防文本
    private CLabel labelMF;

    //角色魔防文本满级
    private CLabel labelManjiMF;

    //角色魔防加值文本
    private CLabel labelMFAdd;

    //角色命中文本
    private CLabel labelMZ;

    //角色命中文本满级
    private CLabel labelManjiMZ;

    //角色命中加值文本
    private CLabel labelMZAdd;

    //角色神秘文本
    private CLabel labelSB;

    //角色神秘文本满级
    private CLabel labelManjiSB;

    //角色神秘加值文本
    private CLabel labelSBAdd;

    //角色必杀文本
    private CLabel labelBJ;

    //角色必杀文本满级
    private CLabel labelManjiBJ;

    //角色必杀加值文本
    private CLabel labelBJAdd;

    //角色韧性文本
    private CLabel labelRX;

    //角色韧性文本满级
    private CLabel labelManjiRX;

    //角色韧性加值文本
    private CLabel labelRXAdd;

    //角色突破等级图标
    private CSprite[] addupspr = new CSprite[5];

    //侦查隐藏星级
    private CSprite[] StarsSprites = new CSprite[10];

    //角色星级显示，用于侦查显示
    private CSprite[] OutStarsSprites = new CSprite[10];

    //关闭列表中提示窗口
    private CButton m_btnCloseTip;

    //满级卡片
    private GameObject m_manjiCard;

    //未满级卡片
    private GameObject m_card1;

    //右侧信息界面
    private GameObject m_rightObj;

    //卡牌界面
    private GameObject m_cardObj;

    //中心显示
    private GameObject m_centerObj;

    //获取被动技能cs组件
    private BeiDongSkillComponent[] m_beidongSkillComponent = new BeiDongSkillComponent[BeiDongSkillCount];

    #endregion

    #region 显示前端使用的值
    //卡片第一个位置
    private Vector3 m_firstPage;

    //卡片第二个位置
    private Vector3 m_secondPage;

    //武将管理器
    private PartnerManager partnerManager;

    //武将加载
    private BuddiesLoading mAvataLoad;

    //武将序列
    private bool m_isLeft;

    //职业类型图标类型
    private string[] jobIcons = new string[] { "game_Occupation_Assassin_licon", "game_Occupation_warrior_licon", "game_Occupation_Master_licon", "game_Occupation_Kae_licon" };

    //当前显示武将
    public PartnerSortItem m_CurBuddy;
    #endregion

    /// <summary>
    /// 添加事件及初始化
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();

        // This singleton is cached because SetBuddyInfo, ZoomAvatar, InitPartnerAvatar and Open
        // all read fightId from it.
        partnerManager = SingletonObject<PartnerManager>.GetInst();

        // InitPartnerAvatar renders the partner model into this texture and takes its aspect ratio
        // from the texture's width and height.
        m_modelTexture = panel.GetElementBase("(Texture)pet") as CUITexture;

        labelLevel = panel.GetElementBase("(Label)level") as CLabel;
        labelLevel.SetColor(Color.white);

        SpriteJob = panel.GetElementBase("(Sprite)job") as CSprite;
        SpriteQuality = panel.GetElementBase("(Sprite)quality") as CSprite;
        labelName = panel.GetElementBase("(Label)name") as CLabel;

        m_left = panel.GetElementBase("(Button)left_d") as CButton;
        // The left arrow is hidden straight away, so during normal use the card order is switched
        // by the calls to onLeftClick from Open and InitPanleUI.
        m_left.SetClickDelegate(onLeftClick);
        m_right = panel.GetElementBase("(Button)right_d") as CButton;
        // The right arrow also goes to onLeftClick, which flips the card order on every call
        // whichever button fired it.
        m_right.SetClickDelegate(onLeftClick);
        m_left.SetActive(false);
        m_right.SetActive(false);
        // SetInfoActive shows or hides m_rightObj and m_cardObj together, and HideMainBorad pairs
        // m_rightObj with m_centerObj instead.
        m_rightObj = panel.FindChild("right");
        m_cardObj = panel.FindChild("center/card");
        m_centerObj = panel.FindChild("center");
       
        //放到到底升级按钮
        m_btnLevelUp = panel.GetElementBase("(Button)SJ") as CButton;
        // Clicking opens the level-up window for m_CurBuddy. SetBuddyInfo later decides whether
        // this button is visible and where it sits.
        m_btnLevelUp.SetClickDelegate(LevelUp);
        m_btnLevelUp.SetActive(true);

        // Evolve starts hidden, and SetBuddyInfo or SetBuddyMJInfo turn it on when the partner's
        // star count is below the table maximum.
        m_btnevolve = panel.GetElementBase("(Button)SJie") as CButton;
        m_btnevolve.SetClickDelegate(Evolve);
        m_btnevolve.SetActive(false);

        m_btnMaxLevel = panel.GetElementBase("(Button)yimanji") as CButton;
        // The max-level button is disabled, so it only marks the state and cannot be clicked.
        m_btnMaxLevel.Enabled = false;
        m_btnMaxLevel.SetActive(false);

        labelMaxLevel = panel.GetElementBase("(Label)manji") as CLabel;
        labelMaxLevel.SetActive(false);

        m_btnChooseBuddy = panel.GetElementBase("(Button)choosebuddy") as CButton;
        m_btnChooseBuddy.SetClickDelegate(onChooseBuddyClick);
        // card_1 is the normal card under Panel_card_1. SetPartnerInfo shows it and SetBuddyMJInfo
        // hides it.
        m_card1 = panel.GetElementBase("(Button)Panel_card_1").ElementObj.transform.Find("card_1").gameObject;

        // Both card panel positions are saved here, before onLeftClick first moves the panels.
        // Afterwards onLeftClick only swaps the panels between these two saved points.
        m_firstPage = panel.GetElementBase("(Button)Panel_card_1").ElementObj.transform.localPosition;
        m_secondPage = panel.GetElementBase("(Button)Panel_card_2").ElementObj.transform.localPosition;

        //为了显示
        panel.GetElementBase("(Button)Panel_card_2").ElementObj.SetActive(true);

        // card_manji shares Panel_card_1 with card_1, and after a refresh exactly one of the two
        // is active.
        m_manjiCard = panel.GetElementBase("(Button)Panel_card_1").ElementObj.transform.Find("card_manji").gameObject;
        m_manjiCard.SetActive(false);
        zoom = panel.GetElementBase("(Button)zoom") as CButton;
        zoom.SetClickDelegate(ZoomAvatar);


        //技能
        ZhudongSkillIcon = panel.GetElementBase("(Sprite)skillIcon") as CSprite;
        ZhudongSkillName = panel.GetElementBase("(Label)skillname") as CLabel;
        ZhudongSkillLevel = panel.GetElementBase("(Label)skilllevel") as CLabel;

        // Each stat has three labels: the current value on the normal card, the next-level value
        // (names ending in 1), and the value on the max card (names containing manji).
        labelLife = panel.GetElementBase("(Label)HPp") as CLabel;
        labelManjiLife = panel.GetElementBase("(Label)HPpmanji") as CLabel;
        LabelLifeAdd = panel.GetElementBase("(Label)HPp1") as CLabel;
        // SetPartnerInfo and SetBuddyMJInfo rewrite these attack titles according to the job,
        // choosing physical attack for jobIndex 1 or 2 and magic attack otherwise.
        labelShuanggongTitle = panel.GetElementBase("(Label)WG") as CLabel;
        labelManjiShuanggongTitle = panel.GetElementBase("(Label)WGmanji") as CLabel;
        labelShuanggong = panel.GetElementBase("(Label)WGp") as CLabel;
        labelManjiShuanggong = panel.GetElementBase("(Label)WGpmanji") as CLabel;
        labelShuanggongAdd = panel.GetElementBase("(Label)WGp1") as CLabel;
        labelWF = panel.GetElementBase("(Label)WFp") as CLabel;
        labelManjiWF = panel.GetElementBase("(Label)WFpmanji") as CLabel;
        labelWFAdd = panel.GetElementBase("(Label)WFp1") as CLabel;
        labelMF = panel.GetElementBase("(Label)MFp") as CLabel;
        labelManjiMF = panel.GetElementBase("(Label)MFpmanji") as CLabel;
        labelMFAdd = panel.GetElementBase("(Label)MFp1") as CLabel;
        labelMZ = panel.GetElementBase("(Label)MZp") as CLabel;
        labelManjiMZ = panel.GetElementBase("(Label)MZpmanji") as CLabel;
        labelMZAdd = panel.GetElementBase("(Label)MZp1") as CLabel;
        labelSB = panel.GetElementBase("(Label)SBp") as CLabel;
        labelManjiSB = panel.GetElementBase("(Label)SBpmanji") as CLabel;
        labelSBAdd = panel.GetElementBase("(Label)SBp1") as CLabel;
        labelBJ = panel.GetElementBase("(Label)BJp") as CLabel;
        labelManjiBJ = panel.GetElementBase("(Label)BJpmanji") as CLabel;
        labelBJAdd = panel.GetElementBase("(Label)BJp1") as CLabel;
        labelRX = panel.GetElementBase("(Label)RXp") as CLabel;
        labelManjiRX = panel.GetElementBase("(Label)RXpmanji") as CLabel;
        labelRXAdd = panel.GetElementBase("(Label)RXp1") as CLabel;

        // insidestar1 to insidestar10 show the partner's current stars. The star1 to star10
        // sprites in the next loop show the table's maximum stars.
        for (int j = 0; j < 10; j++)
        { StarsSprites[j] = panel.GetElementBase("(Sprite)insidestar" + (j + 1)) as CSprite; }
        for (int j = 0; j < 10; j++)
        { OutStarsSprites[j] = panel.GetElementBase("(Sprite)star" + (j + 1)) as CSprite; }

        // The six sprites num1 to num6 hold the power digits, which SetUiPartnerFight aligns to
        // the right.
        for (int i = 0; i < 6; i++)
        { GSsprite[i] = panel.GetElementBase("(Sprite)num" + (i + 1)) as CSprite; }

        // These names count from skill_0, while the star and digit names above count from 1.
        for (int i = 0; i < 5; i++)
        { addupspr[i] = panel.GetElementBase("(Sprite)skill_" + i) as CSprite; }

        //获取被动技能CS组件
        for (int i = 0; i < BeiDongSkillCount; i++)
        {
            // Each component gets the panel and its slot index from 0 to 2. SetBuddyInfo fills the
            // slots with data, and BDAddSuccess finds a slot by its m_skillKey.
            m_beidongSkillComponent[i] = new BeiDongSkillComponent(panel, i);
        }


        // The tip frame starts hidden. RefreshTip fills its labels, and CloseTip hides it again.
        m_spBdSkillInfoFrame = panel.GetElementBase("(Sprite)skill_frame") as CSprite;
        m_spBdSkillInfoFrame.SetActive(false);
        tipname = panel.GetElementBase("(Label)tipname") as CLabel;
        tiplv = panel.GetElementBase("(Label)tiplv") as CLabel;
        tipdes1 = panel.GetElementBase("(Label)tipdes1") as CLabel;
        tipdes2 = panel.GetElementBase("(Label)tipdes2") as CLabel;
        tipdes3 = panel.GetElementBase("(Label)tipdes3") as CLabel;
        tiptitle2 = panel.GetElementBase("(Label)tipnext") as CLabel;

        m_btnCloseTip = panel.GetElementBase("(Button)closetip") as CButton;
        m_btnCloseTip.SetClickDelegate(CloseTip);

        partnerManager = SingletonObject<PartnerManager>.GetInst();
        // Panel_card_2 is left inactive at the end of setup, but onLeftClick still changes its
        // depth, alpha and position.
        panel.GetElementBase("(Button)Panel_card_2").ElementObj.SetActive(false);
    }

    /// <summary>
    /// 关闭技能提示
    /// </summary>
    /// <param name="source"></param>
    private void CloseTip(CButton source)
    {
        // Only the frame is hidden, so the tip labels keep their text until RefreshTip runs again.
        m_spBdSkillInfoFrame.SetActive(false);
    }

    /// <summary>
    /// 武将战力值处理
    /// </summary>
    /// <param name="fightValue"></param>
    private void SetUiPartnerFight(int fightValue)
    {

        // The digits are right-aligned. For 1234 the string has 4 characters, so temp is 2, all
        // six sprites are hidden, then slots 2 to 5 show number_power_1 to number_power_4.
        string fightStr = fightValue.ToString();
        int temp = 6 - fightStr.Length;
        for (int a = 0; a < 6; a++)
        {
            GSsprite[a].SetActive(false);
        }
        // The value may have at most six characters. With seven, temp becomes -1 and GSsprite[-1]
        // throws IndexOutOfRangeException.
        for (int i = temp; i < (temp + fightStr.Length); i++)
        {
            GSsprite[i].SetActive(true);
            GSsprite[i].SetSprite("number_power_" + fightStr[i - temp], false);
        }
    }

    /// <summary>
    /// 武将放大图
    /// </summary>
    /// <param name="button"></param>
    private void ZoomAvatar(CButton button = null)
    {
        // The zoomed picture uses fightId, so it shows the partner currently in the fight slot
        // rather than CurrentKey.
        SingletonObject<ShowPicMediator>.GetInst().SetRole(ShowPicType.Partner, partnerManager.fightId);
    }

    #region 显示
    /// <summary>
    /// 信息界面显示
    /// </summary>
    /// <param name="bActive"></param>
    public void SetInfoActive(bool bActive)
    {
        // The center node itself stays active; only the card and the right-hand panel are toggled.
        m_cardObj.SetActive(bActive);
        m_rightObj.SetActive(bActive);
    }

    /// <summary>
    /// 显示技能信息
    /// </summary>
    /// <param name="id"></param>
    public void RefreshTip(uint id)
    {
        // Loads the skill-upgrade row for this id. Its current description goes into tipdes2, and
        // the row named by GetNextLevel goes into tipdes3.
        CSkillUpLoader curSkill = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(id);

        tipname.Text = curSkill.GetSkillName();
        // The level line is UI text 9999070 followed by GetCurrentLv(1). The same argument is used
        // again below to scale the description.
        tiplv.Text = CGUITextLoader.GetText(9999070) + curSkill.GetCurrentLv(1);
        tipdes1.Text = curSkill.GetDescribe();

        //检测是否所有的level字段 里面有无S，有的话处理 然后赋值
        if (curSkill.GetCurrentDes().Contains("#S"))
        {
            //下个level或者丛中获得的内容
            string tempContent = curSkill.GetCurrentDes();
            // A #S description must contain one "[min~max]" range. Without a '[' the read of
            // tempStr1[1] throws, and without a '~' the read of tempNumber[1] throws.
            string[] tempStr1 = tempContent.Split('[');
            string[] tempStr2 = tempStr1[1].Split(']');
            string[] tempNumber = tempStr2[0].Split('~');
            tempNumber[0] = tempNumber[0].Replace("%", String.Empty);
            // The % signs are removed before parsing, so "5%" becomes 5 and can be read by
            // float.Parse.
            float tempmin = float.Parse(tempNumber[0]);
            tempNumber[1] = tempNumber[1].Replace("%", String.Empty);
            float tempmax = float.Parse(tempNumber[1]);
            // The range is turned into one number. For "[5%~2%]" at level 3 it gives 5 + 2 * 3 =
            // 11, so the text reads "11%".
            float tempNext = tempmin + (tempmax * curSkill.GetCurrentLv(1));
            //组合一切
            tempContent = tempStr1[0] + tempNext.ToString() + "%" + tempStr2[1];
            // After the UI text 9999071 prefix, #S and #E are replaced with an opening colour tag
            // and the closing [-] tag, which colours the marked span.
            tipdes2.Text = CGUITextLoader.GetText(9999071) + tempContent.Replace("#S", "[EA932A]").Replace("#E", "[-]");
        }
        else
        {
            //获取下一个level
            tipdes2.Text = curSkill.GetNextDes(curSkill.GetCurrentLv(1));
        }


        // A next level of 0 means the skill cannot be upgraded further. The second title then uses
        // text 9999072 and tipdes3 is hidden.
        if (curSkill.GetNextLevel() == 0)
        {
            tiptitle2.Text = CGUITextLoader.GetText(9999072);
            tipdes3.SetActive(false);
        }
        else
        {
            tiptitle2.Text = CGUITextLoader.GetText(9999073);
            tipdes3.SetActive(true);

            // curSkill now points at the next level's row, so the parse below uses that row's
            // description and its own GetCurrentLv(1).
            curSkill = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(curSkill.GetNextLevel());

            //检测是否所有的level字段 里面有无S，有的话处理 然后赋值
            if (curSkill.GetCurrentDes().Contains("#S"))
            {
                //下个level或者丛中获得的内容
                string tempContent = curSkill.GetCurrentDes();
                string[] tempStr1 = tempContent.Split('[');
                string[] tempStr2 = tempStr1[1].Split(']');
                string[] tempNumber = tempStr2[0].Split('~');
                tempNumber[0] = tempNumber[0].Replace("%", String.Empty);
                float tempmin = float.Parse(tempNumber[0]);
                tempNumber[1] = tempNumber[1].Replace("%", String.Empty);
                float tempmax = float.Parse(tempNumber[1]);
                float tempNext = tempmin + (tempmax * curSkill.GetCurrentLv(1));
                //组合一切
                tempContent = tempStr1[0] + tempNext.ToString() + "%" + tempStr2[1];
                // This prefix uses text 9999073, the same text the second title was given above.
                tipdes3.Text = CGUITextLoader.GetText(9999073) + tempContent.Replace("#S", "[EA932A]").Replace("#E", "[-]");
            }
            else
            {
                //获取下一个level
                tipdes3.Text = curSkill.GetCurrentDes();
            }
        }
    }

    /// <summary>
    /// 武将的进化成功
    /// </summary>
    public void EvolveSucess()
    {

        // mAvataLoad must already exist here; InitPartnerAvatar creates it during Open. After the
        // effect, the whole panel is rebuilt from fresh partner data.
        mAvataLoad.CreatEffect(70000109);

        SetBuddyInfo();

    }

    /// <summary>
    /// 设置武将的信息
    /// </summary>
    public void SetBuddyInfo()
    {

        // This call runs before the early returns below, so it also happens when fightId is 0.
        SingletonObject<PlayerInfoBgMediator>.GetInst().OpenWindow(false, partnerManager.fightId);

        // A fightId of 0 means no partner is assigned. m_CurBuddy is cleared, so CurrentKey,
        // CurrentLevel and CurrentExp all return 0.
        if (partnerManager.fightId == 0)
        {
            m_CurBuddy = null;
            SetInfoActive(false);
            return;
        }

        // Every live value below (level, stars, passive skills) is read from this entry, which is
        // kept in m_CurBuddy for the level-up and evolve windows.
        m_CurBuddy = partnerManager.GetPartnerInfo(partnerManager.fightId);

        if (m_CurBuddy == null)
        {
            SetInfoActive(false);
            return;
        }

        SetInfoActive(true);

        // The static partner row gives the name, job, quality, maximum star count, level cap, stat
        // pairs and skill lists.
        CPartnerLoader loader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(partnerManager.fightId);

        // Combat power comes from PartnerManager and is drawn as digit sprites rather than label
        // text.
        int fightli = SingletonObject<PartnerManager>.GetInst().GetPartnerGS(partnerManager.fightId);
        SetUiPartnerFight(fightli);

        uint lv = m_CurBuddy.info.uiPartnerLv;

        labelName.Text = loader.name;
        // Builds a level string such as "Lv.30/40". At 30 out of 40 with stars below the maximum,
        // both parts are green; once the stars reach the maximum, the cap is red.
        labelLevel.Text = "[00ff00]Lv." + lv + "/[-]";

        if (m_CurBuddy.info.uiStar >= loader.GetMaxStar())
        {
            labelLevel.Text += "[ff0000]" + loader.TotalMaxLevel(m_CurBuddy.info.uiStar) + "[-]";
        }

        else
            labelLevel.Text += "[00ff00]" + loader.TotalMaxLevel(m_CurBuddy.info.uiStar) + "[-]";

        // jobIndex 1 to 4 selects jobIcons[0] to jobIcons[3]. Any value outside 1 to 4 throws.
        SpriteJob.spriteName = jobIcons[loader.jobIndex - 1];

        SpriteQuality.SetSprite(Common.GetYongBingQuality(loader.quality), true);

        //显示星级
        for (int j = 0; j < loader.GetMaxStar(); j++)
        { OutStarsSprites[j].SetActive(true); }

        // Outer stars from the maximum star count up to 10 are hidden. With a maximum of 5 and 3
        // current stars, outer stars 0 to 4 and inner stars 0 to 2 are shown.
        for (int j = (int)loader.GetMaxStar(); j < 10; j++)
        { OutStarsSprites[j].SetActive(false); }

        // Both star loops assume the star counts never exceed the ten sprites; a higher count
        // would index past the array.
        for (int j = 0; j < m_CurBuddy.info.uiStar; j++)
        { StarsSprites[j].SetActive(true); }

        for (int j = m_CurBuddy.info.uiStar; j < 10; j++)
        { StarsSprites[j].SetActive(false); }

        // Case: below the level cap and below the maximum stars. Level-up sits at x -70 next to
        // the evolve button, and the normal card shows current and next-level stats.
        if (m_CurBuddy.info.uiPartnerLv < loader.TotalMaxLevel(m_CurBuddy.info.uiStar) && m_CurBuddy.info.uiStar < loader.GetMaxStar())
        {
            m_btnLevelUp.LocalPosition = new Vector3(-70, m_btnLevelUp.LocalPosition.y, 0);
            m_btnLevelUp.SetActive(true);
            m_btnMaxLevel.SetActive(false);
            m_btnevolve.SetActive(true);
            SetPartnerInfo(partnerManager.fightId, lv);//普通卡牌
        }

        else if (m_CurBuddy.info.uiPartnerLv < loader.TotalMaxLevel(m_CurBuddy.info.uiStar) && m_CurBuddy.info.uiStar == loader.GetMaxStar())
        {
            // Case: below the level cap at the maximum stars. Evolve is hidden and level-up is
            // centred at x 0, keeping its z value.
            m_btnLevelUp.LocalPosition = new Vector3(0, m_btnLevelUp.LocalPosition.y, m_btnLevelUp.LocalPosition.z);
            m_btnLevelUp.SetActive(true);
            m_btnMaxLevel.SetActive(false);
            m_btnevolve.SetActive(false);
            SetPartnerInfo(partnerManager.fightId, lv);//普通卡牌
        }
        else if (m_CurBuddy.info.uiPartnerLv == loader.TotalMaxLevel(m_CurBuddy.info.uiStar) && m_CurBuddy.info.uiStar < loader.GetMaxStar())
        {
            // Case: at the level cap with stars left to gain, for example level 40 of 40 at 3 of 5
            // stars. The disabled max-level button and evolve are shown in place of level-up.
            m_btnLevelUp.LocalPosition = new Vector3(-70, m_btnLevelUp.LocalPosition.y, 0);
            m_btnLevelUp.SetActive(false);
            m_btnMaxLevel.SetActive(true);
            m_btnevolve.SetActive(true);
            SetPartnerInfo(partnerManager.fightId, lv);//普通卡牌
        }
        else
        {
            // Any other combination, including at the cap with maximum stars, hides all three
            // buttons and shows the max card. SetBuddyMJInfo turns evolve back on if the stars are
            // below the maximum.
            m_btnLevelUp.LocalPosition = new Vector3(-70, m_btnLevelUp.LocalPosition.y, 0);
            m_btnLevelUp.SetActive(false);
            m_btnMaxLevel.SetActive(false);
            m_btnevolve.SetActive(false);
            SetBuddyMJInfo(partnerManager.fightId, lv);//满级卡牌
        }

        //显示主动技能
        //新技能信息表中的主动技能
        CSkillLoader newSkill = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(loader.activeSkill);
        // The active skill's name and icon come from the CSkillLoader row named by
        // loader.activeSkill.
        ZhudongSkillName.Text = newSkill.GetSkillName();
        // The active skill's level label shows the partner's level.
        ZhudongSkillLevel.Text = "Lv." + m_CurBuddy.info.uiPartnerLv;
        ZhudongSkillIcon.spriteName = newSkill.GetIcon();

        //显示被动技能
        //获取表格中当前武将所有被动技能信息
        List<List<uint>> listBeiDongSkillInfo = loader.inactskillLVandID();

        //取得武将被动技能，不考虑解锁数量顺序
        PetPassiveSkillList pertPassSkillList = new PetPassiveSkillList();
        //将表格中信息添加到临时链上
        uint[] temDifficultyLevel = new uint[BeiDongSkillCount];
        // In each table row, element 0 goes into temDifficultyLevel and element 1 is the skill id.
        // More than three rows would overflow temDifficultyLevel.
        for (int i = 0; i < listBeiDongSkillInfo.Count; i++)
        {
            temDifficultyLevel[i] = listBeiDongSkillInfo[i][0];
            PetPassiveSkill petPassSkill = new PetPassiveSkill();
            petPassSkill.uiSkillId = listBeiDongSkillInfo[i][1];
            // Table skills start at level 0, so a skill the server does not report is shown at
            // level 0.
            petPassSkill.uiSkillLv = 0;
            pertPassSkillList.Add(petPassSkill);
        }
        //将服务器中消息添加到临时链上
        PetPassiveSkillList petPassSkillList = m_CurBuddy.info.passiveSkillList;
        // Server skills replace table entries of the same family, meaning the same id divided by
        // 100. For example, 120103 from the server replaces table id 120100 along with its level.
        for (int i = 0; i < petPassSkillList.Count; i++)
        {
            for (int j = 0; j < pertPassSkillList.Count; j++)
            {
                //判断被动技能KEY主KEY是否相同，相同的话将服从器中得到的信息替换临时链
                if ((pertPassSkillList[j].uiSkillId / 100) == (petPassSkillList[i].uiSkillId / 100))
                {
                    // Every table slot in the matching family is overwritten. If two server skills
                    // share a family, the one later in the server list wins.
                    pertPassSkillList[j].uiSkillId = petPassSkillList[i].uiSkillId;
                    pertPassSkillList[j].uiSkillLv = petPassSkillList[i].uiSkillLv;
                }
            }
        }

        for (int i = 0; i < pertPassSkillList.Count; i++)
        {
            // Each slot receives the partner id, the merged skill id, the partner level, the skill
            // level and the table value from temDifficultyLevel. Slots beyond the table's count
            // are not touched and keep their earlier data.
            m_beidongSkillComponent[i].SetData(m_CurBuddy.info.uiPartnerId, pertPassSkillList[i].uiSkillId
                , m_CurBuddy.info.uiPartnerLv, pertPassSkillList[i].uiSkillLv, temDifficultyLevel[i]);
            m_beidongSkillComponent[i].SetBDSkillInfo();
        }



    }


    /// <summary>
    /// 武将显示方法
    /// </summary>
    private void SetPartnerInfo(uint ukey, uint level)
    {
        // Shows the normal card and hides the max card. SetBuddyMJInfo does the reverse.
        m_manjiCard.SetActive(false);
        m_card1.SetActive(true);
        CPartnerLoader loader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(ukey);
        // Jobs 1 and 2 show physical attack and all other jobs show magic attack. The value pair
        // is chosen with the same test further down.
        if (loader.jobIndex == 1 || loader.jobIndex == 2)
        {
            labelShuanggongTitle.Text = CGUITextLoader.GetText(9999089);//攻击力
        }
        else
        {
            labelShuanggongTitle.Text = CGUITextLoader.GetText(9999090);//魔攻
        }

        // Each stat is ShuxingCal on a two-element table pair. It is called once at the current
        // level and once at level + 1 to fill the next-level column.
        labelLife.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.hp[0], loader.hp[1], level).ToString();
        LabelLifeAdd.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.hp[0], loader.hp[1], level + 1).ToString();
        if (loader.jobIndex == 1 || loader.jobIndex == 2)
        {
            labelShuanggong.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.phyattack[0], loader.phyattack[1], level).ToString();
            labelShuanggongAdd.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.phyattack[0], loader.phyattack[1], level + 1).ToString();
        }
        else
        {
            labelShuanggong.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.magattack[0], loader.magattack[1], level).ToString();
            labelShuanggongAdd.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.magattack[0], loader.magattack[1], level + 1).ToString();
        }

        labelWF.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.phydefense[0], loader.phydefense[1], level).ToString();
        labelWFAdd.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.phydefense[0], loader.phydefense[1], level + 1).ToString();

        labelMF.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.magdefence[0], loader.magdefence[1], level).ToString();
        labelMFAdd.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.magdefence[0], loader.magdefence[1], level + 1).ToString();

        labelMZ.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.hitvalue[0], loader.hitvalue[1], level).ToString();
        labelMZAdd.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.hitvalue[0], loader.hitvalue[1], level + 1).ToString();

        labelSB.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.dodgevalue[0], loader.dodgevalue[1], level).ToString();
        labelSBAdd.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.dodgevalue[0], loader.dodgevalue[1], level + 1).ToString();

        labelBJ.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.critvalue[0], loader.critvalue[1], level).ToString();
        labelBJAdd.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.critvalue[0], loader.critvalue[1], level + 1).ToString();

        labelRX.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.tougthnessvalue[0], loader.tougthnessvalue[1], level).ToString();
        labelRXAdd.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.tougthnessvalue[0], loader.tougthnessvalue[1], level + 1).ToString();

    }


    /// <summary>
    /// 武将显示方法
    /// </summary>
    private void SetBuddyMJInfo(uint ukey, uint level = 10)
    {
        // Shows the max card, which has one value per stat and no next-level column.
        m_card1.SetActive(false);
        m_manjiCard.SetActive(true);

        CPartnerLoader loader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(ukey);
        // The level argument is replaced by loader.levelmax, so every value here is computed at
        // the table's maximum level.
        level = (uint)loader.levelmax;
        // Partners below the maximum stars can still evolve. Otherwise the max-level label is
        // shown in place of the evolve button.
        if (m_CurBuddy.info.uiStar < loader.GetMaxStar())
        {
            m_btnevolve.SetActive(true);
            labelMaxLevel.SetActive(false);
        }
        else
        {
            m_btnevolve.SetActive(false);
            labelMaxLevel.SetActive(true);
        }
        if (loader.jobIndex == 1 || loader.jobIndex == 2)
        {
            labelManjiShuanggongTitle.Text = CGUITextLoader.GetText(9999089);//攻击力
        }
        else
        {
            labelManjiShuanggongTitle.Text = CGUITextLoader.GetText(9999090);//魔攻
        }

        // Uses the same ShuxingCal pairs as SetPartnerInfo, so the max card matches the normal
        // card's formula at loader.levelmax.
        labelManjiLife.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.hp[0], loader.hp[1], level).ToString();
        if (loader.jobIndex == 1 || loader.jobIndex == 2)
        {
            labelManjiShuanggong.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.phyattack[0], loader.phyattack[1], level).ToString();
        }
        else
        {
            labelManjiShuanggong.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.magattack[0], loader.magattack[1], level).ToString();
        }

        labelManjiWF.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.phydefense[0], loader.phydefense[1], level).ToString();

        labelManjiMF.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.magdefence[0], loader.magdefence[1], level).ToString();

        labelManjiMZ.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.hitvalue[0], loader.hitvalue[1], level).ToString();

        labelManjiSB.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.dodgevalue[0], loader.dodgevalue[1], level).ToString();

        labelManjiBJ.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.critvalue[0], loader.critvalue[1], level).ToString();

        labelManjiRX.Text = SingletonObject<PartnerManager>.GetInst().ShuxingCal(loader.tougthnessvalue[0], loader.tougthnessvalue[1], level).ToString();

    }
    #endregion


    /// <summary>
    /// 打开
    /// </summary>
    public override void Open()
    {
        base.Open();
        if (panel != null)
        {
            // The panel's alpha is forced back to fully opaque each time the panel opens.
            panel.PanelAlpha = 1;
        }
        m_isLeft = false;
        // With m_isLeft false, onLeftClick brings card 1 to the front and sets m_isLeft to true.
        // InitPanleUI then repeats the same reset.
        onLeftClick(m_right);
        // Builds the model for the current partner. It does this only when CurrentKey is non-zero,
        // and that depends on m_CurBuddy being set.
        InitPanleUI();

        // m_CurBuddy comes from FirstOpen or an earlier SetBuddyInfo, and SetBuddyInfo reloads it
        // from fightId.
        if (m_CurBuddy != null)
        {
            SetInfoActive(true);
            SetBuddyInfo();
        }
        else
        {
            SetInfoActive(false);
        }

        // The flag is true when no partner is in the fight slot.
        SingletonObject<TeamInfoCommonMediator>.GetInst().WenhaoActive(partnerManager.fightId == 0);

        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            // During the JiuGuan guide, the choose-partner button and its handler are passed to
            // the guide manager, so the guide can drive that click.
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_btnChooseBuddy.ElementObj, onChooseBuddyClick), this);
        }

    }

    /// <summary>
    /// 第一次打开
    /// </summary>
    protected override void FirstOpen()
    {
        base.FirstOpen();
        // Sets m_CurBuddy, which Open checks for null and InitPanleUI reads through CurrentKey.
        m_CurBuddy = partnerManager.GetFightBuddy();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="source"></param>
    public override void Close(CButton source = null)
    {
        base.Close(null);
        // Frees the model preview created by InitPartnerAvatar.
        releaseAvarta();

    }

    /// <summary>
    /// 初始化显示
    /// </summary>
    private void InitPanleUI()
    {
        // If no partner is selected, CurrentKey is 0 and no model is created.
        GetPartnerInfoByID(CurrentKey, true);

        m_isLeft = false;
        // Resets the card order again, leaving card 1 in front and m_isLeft true.
        onLeftClick(m_right);
    }



    //根据ID，显示该武将信息
    private void GetPartnerInfoByID(uint partnerId, bool isCreatFlag)
    {
        // Id 0 means no partner, so nothing is loaded or created.
        if (partnerId == 0)
            return;

        CPartnerLoader loader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(partnerId);

        if (isCreatFlag)
        {
            Debug.Log("partnerId==" + partnerId);
            // The model is built from fightId, not from partnerId.
            InitPartnerAvatar();
        }
    }

    /// <summary>
    /// 初始化武将模型
    /// </summary>
    public void InitPartnerAvatar()
    {
        uint ukey = partnerManager.fightId;

        // 是否显示待命武将
        SingletonObject<TeamInfoCommonMediator>.GetInst().WenhaoActive(partnerManager.fightId == 0);

        // Each call creates a new BuddiesLoading. The previous one is released only through
        // releaseAvarta, which Close and onChooseBuddyClick call.
        mAvataLoad = new BuddiesLoading();
        mAvataLoad.Init();
        mAvataLoad.SetPosition(new Vector3(100f, 100f, 0));
        mAvataLoad.Depth = 29;
        // The camera offset and the CreatePartner arguments frame the model inside m_modelTexture.
        mAvataLoad.GetCamera.transform.localPosition = new Vector3(-0.5f, -1.5f, 3.5f);
        mAvataLoad.CreatePartner(ukey, 0f, 120, 0);
        // The float cast avoids integer division. A 512 by 1024 texture gives 0.5, where integer
        // division would give 0.
        mAvataLoad.SetAspect((float)m_modelTexture.MyTexture.width / m_modelTexture.MyTexture.height);
        mAvataLoad.SetUITexture = m_modelTexture;
    }


    /// <summary>
    /// 当前选中的ID
    /// </summary>
    public uint CurrentKey
    {
        // The id comes from m_CurBuddy itself, while CurrentLevel and CurrentExp read from its
        // info record.
        get
        {
            if (m_CurBuddy != null)
                return m_CurBuddy.uiPartnerId;
            return 0;
        }
    }

    /// <summary>
    /// 当前的选中等级
    /// </summary>
    public uint CurrentLevel
    {
        get
        {
            if (m_CurBuddy != null)
                return m_CurBuddy.info.uiPartnerLv;
            return 0;
        }
    }

    /// <summary>
    /// 当前选中的Exp
    /// </summary>
    public uint CurrentExp
    {
        get
        {
            if (m_CurBuddy != null)
                return m_CurBuddy.info.uiPartnerExp;
            return 0;
        }
    }

    /// <summary>
    /// 升级武将
    /// </summary>
    /// <param name="source"></param>
    public void LevelUp(CButton source = null)
    {
        // The window is opened first, then given m_CurBuddy, which is null when no partner is
        // assigned.
        SingletonObject<BuddiesLevelUpMediator>.GetInst().Open();

        SingletonObject<BuddiesLevelUpMediator>.GetInst().SetBuddyLevelUpInfo(m_CurBuddy);
    }

    /// <summary>
    /// 进化武将
    /// </summary>
    /// <param name="source"></param>
    void Evolve(CButton source = null)
    {
        // Works the same way as LevelUp: the window opens, then receives m_CurBuddy.
        SingletonObject<EvolveBuddiesMediator>.GetInst().Open();
        SingletonObject<EvolveBuddiesMediator>.GetInst().SetBuddyEvolveInfo(m_CurBuddy);
    }

    /// <summary>
    /// 被动技能升级成功
    /// </summary>
    /// <param name="key"></param>
    /// <param name="nextKey"></param>
    public void BDAddSuccess(uint key, uint nextKey)
    {
        // Every component whose m_skillKey equals key is moved to nextKey, not just the first one
        // found.
        for (int i = 0; i < BeiDongSkillCount; i++)
        {
            if (m_beidongSkillComponent[i].m_skillKey == key)
            {
                m_beidongSkillComponent[i].BDAddSuccess(nextKey);
            }
        }
    }

    //向左侧卡牌走
    private void onLeftClick(CButton button)
    {
        // When m_isLeft is true, card 2 moves to the first position with depth 43 and full alpha,
        // while card 1 goes to the second position at depth 42 and 0.3 alpha.
        if (m_isLeft)
        {
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.GetComponent<UIPanel>().depth = 42;
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.GetComponent<UIPanel>().depth = 43;
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.GetComponent<UIPanel>().alpha = 0.3f;
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.GetComponent<UIPanel>().alpha = 1;
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.transform.localPosition = m_firstPage;
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.transform.localPosition = m_secondPage;
        }
        else
        {
            // Otherwise card 1 goes in front at the first position and card 2 is dimmed at the
            // second.
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.GetComponent<UIPanel>().depth = 43;
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.GetComponent<UIPanel>().depth = 42;
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.GetComponent<UIPanel>().alpha = 1f;
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.GetComponent<UIPanel>().alpha = 0.3f;
            panel.GetElementBase("(Button)Panel_card_2").ElementObj.transform.localPosition = m_secondPage;
            panel.GetElementBase("(Button)Panel_card_1").ElementObj.transform.localPosition = m_firstPage;
        }
        // Flipping at the end means consecutive calls alternate between the two orders.
        m_isLeft = !m_isLeft;
    }

    #region 选择武将任命
    /// <summary>
    /// 选择出战武将
    /// </summary>
    /// <param name="button"></param>
    private void onChooseBuddyClick(CButton button)
    {
        // Hides the shared top bar and this board, and frees the model before handing control to
        // the partner chooser.
        SingletonObject<TeamInfoCommonMediator>.GetInst().SetTopObjActive(false);
        HideMainBorad(false);
        releaseAvarta();
        // The Home type tells ChooseBuddiesMediator which screen the selection was started from.
        SingletonObject<ChooseBuddiesMediator>.GetInst().SelectPartner(eSelectParnterType.Home);
    }

    /// <summary>
    /// 隐藏父节点
    /// </summary>
    /// <param name="bActive"></param>
    public void HideMainBorad(bool bActive)
    {
        // The card node sits under m_centerObj, so hiding the center hides both cards too.
        m_rightObj.SetActive(bActive);
        m_centerObj.SetActive(bActive);
    }
    #endregion

    #region 销毁动态资源
    /// <summary>
    /// 动态资源销毁
    /// </summary>
    public void releaseAvarta()
    {
        // Does nothing when no model has been created yet. The field keeps its reference after
        // release.
        if (mAvataLoad != null)
            mAvataLoad.Release(eObjectDestroyType.Memory);
    }
    #endregion
}
