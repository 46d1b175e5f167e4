/*
 * Drives a four-slot battle skill bar: SkillBarMediator builds one SkillButtonComponent per slot
 * from panel elements, binds the player's active skills to slots in ascending order of upgrade ID,
 * and passes visibility, forbid and cooldown calls on to the buttons. AddEvent must run first,
 * since it creates the button array the other methods walk. BindSkill records skillNumber, which
 * later guide and forbid calls use to keep unused slots hidden or unforbidden. Each button keeps
 * its own Timer, and every UpdateSkill call while the parent mediator is open turns the time left
 * into a fill shade, a whole-second label and a state that ends at CanFree.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class SkillBarMediator
{
    private BattleInfoMediator parentMediator = null;      
    private CPanel parentPanel = null;      
    private SkillButtonComponent[] skillButton = null;
    /// <summary>
    /// Count of skills last passed to BindSkill; slots at or past this index are treated as unused.
    /// </summary>
    private int skillNumber = 0;

    //--------------------------------------------------------------------------
    /// 如果角色处于塔中，隐藏技能界面以外元素路径
    public GameObject rightObj;

    public SkillBarMediator()
    {
    }

    /// <summary>
    /// Stores the parent mediator and panel, then creates the four slot components that every other
    /// method here indexes into.
    /// </summary>
    public void AddEvent(BattleInfoMediator mediator, CPanel panel)
    {
        parentMediator = mediator;
        parentPanel = panel;

        //--------------------------------------------------------------------------
        skillButton = new SkillButtonComponent[4];
        // Element names are 1-based, so slot 0 looks up "(Button)Skill1", slot 3 looks up
        // "(Button)Skill4".
        for (int i = 0; i < skillButton.Length; ++i)
            skillButton[i] = new SkillButtonComponent(panel, this, i + 1);
        
        // rightObj is the grandparent of the first button's scene object.
        if (skillButton[0].GetSkillButton() != null)
            rightObj = skillButton[0].GetSkillButton().ElementObj.transform.parent.parent.gameObject;
    }

    /// <summary>
    /// Slots past skillNumber are always hidden whatever the flag; used slots follow the flag.
    /// </summary>
    public void SetSkillActiveInGuide(bool flag)
    {
        if (skillButton != null)
        {
            for (int i = 0, c = skillButton.Length; i < c; ++i)
            {
                if (skillButton[i] != null)
                {
                    if (i >= skillNumber)
                    {
                        skillButton[i].Show(false);
                    }
                    else
                    {
                        skillButton[i].Show(flag);
                    }
                }
            }
        }
    }

    public SkillButtonComponent[] skllButtons
    {
        get { return skillButton; }
    }

    public void BindSkill(List<CInitiativeSkill> skillList)
    {
        if (skillButton == null)
            return;
        //
        List<CInitiativeSkill> sortList = new List<CInitiativeSkill>();
        foreach (CInitiativeSkill skill in skillList)
        {
            sortList.Add(skill);
        }

        // Recorded before the guide check, so the count is kept even when the guide branch below
        // returns early.
        skillNumber = skillList.Count;

        //没升过级的技能排在前面
        Avatar avatar = SingletonObject<Avatar>.GetInst();
        if (avatar.IsInSoul())
        {
            sortList.Sort(Compare);
        }
        else
        {
            sortList.Sort(Compare);
        }

        //-------------guideSkillhide
        CBattleSceneLoading sceneLoading = SingletonObject<CBattleSceneLoading>.GetInst();
        NewBieGuidManager guideHelper = SingletonObject<NewBieGuidManager>.GetInst();
        // During an early guide step (a nonzero ID below 10003 that CheckTriggerGuideByID
        // accepts), outside tower climbing and test mode, every slot is hidden and no skill is
        // bound.
        if (sceneLoading.BattleType != eBattleType.ClimbTower &&
            SingletonBehaviour<ClientMain>.GetInst().GameMode != eGameMode.Test &&
            guideHelper.guidId < 10003u && guideHelper.guidId != 0 &&
            guideHelper.CheckTriggerGuideByID() && guideHelper.guidId < 10003u)
        {
            for (int i = 0, c = skillButton.Length; i < c; ++i)
            {
                skillButton[i].Show(false);
            }
            return;
        }

        // With three skills, slots 0 to 2 show and bind the first three sorted skills and slot 3
        // is hidden; skills beyond four are left unbound.
        for (int i = 0, c = skillButton.Length; i < c; ++i)
        {
            if (i >= sortList.Count)
                skillButton[i].Show(false);
            else
            {
                skillButton[i].Show(true);
                skillButton[i].BindSkill(sortList[i]);
            }
        }
    }
    /// <summary>
    /// true forbids only the used slots and clears forbid on the rest; false clears it on all four.
    /// </summary>
    public void SetForbidActive(bool bActive)
    {
        if (bActive)
        {
            for (int i = 0, c = skillButton.Length; i < c; ++i)
            {
                if (i >= skillNumber)
                {
                    skillButton[i].SetForbidActive(false);
                }
                else
                {
                    skillButton[i].SetForbidActive(true);
                }
            }
        }
        else
        {
            for (int i = 0, c = skillButton.Length; i < c; ++i)
            {
                skillButton[i].SetForbidActive(false);
            }
        }


    }
    /// <summary>
    /// Only the first slot holding the matching skill ID is restarted; passing cd as both time and
    /// maximum makes the shade start full.
    /// </summary>
    public void SetSkillCD(uint uiSkillID, float cd)
    {
        if (skillButton == null)
            return;
        for (int i = 0, c = skillButton.Length; i < c; ++i)
        {
            CInitiativeSkill skill = skillButton[i].GetSkill();
            if ((skill != null) && (skill.GetSkillID() == uiSkillID))
            {
                skillButton[i].SetCountDown(cd, cd);
                break;
            }
        }
    }
    /// <summary>
    /// Orders by GetSkillUpID ascending and returns 0 on ties; List.Sort is not stable, so skills
    /// with equal IDs may swap slots.
    /// </summary>
    int Compare(CInitiativeSkill a, CInitiativeSkill b)
    {
        int ret = 0;
        if (a.GetSkillUpID() > b.GetSkillUpID())
        {
            ret = 1;
        }
        else if (a.GetSkillUpID() < b.GetSkillUpID())
        {
            ret = -1;
        }

        return ret;
    }
    /// <summary>
    /// Buttons only tick while the parent mediator reports IsOpen, so cooldown display freezes
    /// while it is closed.
    /// </summary>
    public void UpdateSkill()
    {
        if (parentMediator.IsOpen)
        {
            for (int i = 0, c = skillButton.Length; i < c; ++i)
            {
                skillButton[i].UpdateSkillState();
            }
        }
    }
}

[LuaCallCSharp]
[Hotfix]
public class SkillButtonComponent
{
    #region Public

    /// <summary>
    /// 技能状态(未冷却，冷却中，已冷却)
    /// </summary>
    public enum SkillState { None = 0, CoolDowning, CooledDown, CanFree }

    #endregion

    #region Private

    private CButton skillButton = null;		//button
    private CSprite CDShade = null;			//CD遮罩
    private CSprite skillSprite = null;	    //技能图标
    private CLabel cdCountDown = null;		//冷却读秒

    public SkillState skillState;				//状态

    private CPanel panel = null;				//父窗口
    private SkillBarMediator mediator = null;		//技能Mediator
    /// <summary>
    /// Never reassigned, so it stays 0 and acts as the "no time left" threshold.
    /// </summary>
    private float cooledDownTime = 0.0f;	//冷却时间
    /// <summary>
    /// Full cooldown length, used as the denominator of the shade fraction.
    /// </summary>
    private float countDown;				//冷却倒计时
    private int iCountDown = 0;
    private float remainTime;			//剩余时间
    private int skillID = 0;						//技能ID
    private int indexOf = 0;						//index

    private Timer timeControl;						//计时器
    private CSprite m_forbid;
    /// <summary>
    /// Set when the ready transition runs and cleared by SetCountDown, so an expired timer triggers
    /// that transition once per cooldown.
    /// </summary>
    private bool isLight = false;
    private CInitiativeSkill m_pSkill;              // 该技能按钮对应的技能结构
    #endregion

    /// <summary>
    /// Looks up the button, shade, icon, label and forbid sprite by name plus the 1-based index,
    /// resets shade, icon and forbid, and wires the click handler.
    /// </summary>
    public SkillButtonComponent(CPanel panel, SkillBarMediator mediator, int index)
    {
        this.panel = panel;
        this.mediator = mediator;
        indexOf = index;
        skillButton = panel.GetElementBase("(Button)Skill" + index) as CButton;
        skillButton.SetClickDelegate(OnSkillButton);
        skillButton.Enabled = true;

        CDShade = panel.GetElementBase("(Sprite)CD" + index) as CSprite;
        CDShade.SetFillAmount(0.0f);

        skillSprite = panel.GetElementBase("(Sprite)icon" + index) as CSprite;
        skillSprite.spriteName = string.Empty;

        cdCountDown = panel.GetElementBase("(Label)CDTime" + index) as CLabel;

        m_forbid = panel.GetElementBase("(Sprite)forbid" + index) as CSprite;
        m_forbid.SetActive(false);

        skillSprite.ElementObj.transform.localPosition = new Vector3(0.0f, 3.0f, 1.5f);

        //----计时器
        timeControl = new Timer();
    }

    //得到这个skillbutton的键值对
    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        // Pairs the button's scene object with the same OnSkillButton handler set in the
        // constructor.
        return new KeyValuePair<GameObject, ClickDelegate>(skillButton.ElementObj, OnSkillButton);    
    }

    #region Public Function

    //改变显示状态
    public void Show(bool bVisible)
    {
        // The button is re-enabled on every call; while the avatar's soul switch time is above
        // zero the icon is tinted black and the forbid overlay shown.
        skillButton.SetActive(bVisible);
        skillButton.Enabled = true;

        CDShade.SetActive(bVisible);
        skillSprite.SetActive(bVisible);
        if (SingletonObject<Avatar>.GetInst().SoulSwitchTimeLeft > 0.0f)
        {
            skillSprite.SetSpriteColor(new Color(0.0f, 0.0f, 0.0f, 1.0f));
            m_forbid.SetActive(true);
        }
        else
        {
            skillSprite.SetSpriteColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
            m_forbid.SetActive(false);
        }
    }
    public void SetForbidActive(bool bActive)
    {
        m_forbid.SetActive(bActive);
        // A forbidden button is disabled and its icon tinted black; clearing forbid restores white
        // and re-enables it.
        skillButton.Enabled = !bActive;
        if (bActive)
        {
            skillSprite.SetSpriteColor(new Color(0.0f, 0.0f, 0.0f, 1.0f));
        }
        else
        {
            skillSprite.SetSpriteColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
        }
    }
    //绑定技能
    public void BindSkill(CInitiativeSkill pSkill)
    {
        m_pSkill = pSkill;

        if (m_pSkill != null)
        {
            CSkillLoader loader = m_pSkill.GetSkillInfo();
            if (loader != null)
            {
                SetSkillIcon(loader.GetIcon());
                // The skill's own CD is the time left and the loader's CD the full length; a null
                // skill or loader leaves icon and timer untouched.
                SetCountDown(pSkill.CD,loader.GetCD());
            }
        }
    }

    //更新技能冷却时间
    public void UpdateCDShade()
    {
        // With 3 s left of a 10 s cooldown the shade fill is 0.3.
        float percent = remainTime / countDown;
        SetCDShade(percent);
    }

    public void UpdateSkillState()
    {
        if (timeControl != null)
        {
            remainTime = timeControl.GetLeftTime();
            if (timeControl.IsExpired(false))
            {
                // The isLight check keeps an expired timer from re-entering the ready transition
                // on every update.
                if (skillState != SkillState.CooledDown && !isLight)
                {
                    SetSkillState(SkillState.CooledDown);
                }

                if (cdCountDown != null)
                {
                    cdCountDown.Text = string.Empty;
                }
            }
            else
            {
                // Shade and CoolDowning state only update while time left is above cooledDownTime
                // (0).
                if (remainTime > cooledDownTime)
                {
                    if (skillState != SkillState.CoolDowning)
                    {
                        SetSkillState(SkillState.CoolDowning);
                    }

                    UpdateCDShade();
                }
            }

            //更新文字倒计时
            if (remainTime > 0.0f)
            {
                // Rounds up to whole seconds: 2.3 s left shows "3s", 0.4 s shows "1s".
                iCountDown = (int)(remainTime) + 1;

                if (iCountDown > 0)
                {
                    if (cdCountDown != null)
                    {
                        cdCountDown.Text = iCountDown.ToString() + "s";
                    }
                }
            }
        }
    }
    //设置技能状态
    private void SetSkillState(SkillState state)
    {
        // Entering CooledDown zeroes the timer, marks isLight, empties the shade and then recurses
        // once into CanFree, so the state never stays CooledDown.
        skillState = state;
        if (skillState == SkillState.CooledDown)
        {
            //----timer
            timeControl.SetTimer(0.0f);

            isLight = true;

            SetCDShade(0.0f);

            if (skillState != SkillState.CanFree)
            {
                SetSkillState(SkillState.CanFree);
            }
        }
    }
    //设置读秒
    public void SetCountDown(float time, float maxTime)
    {
        if (timeControl == null)
        {
            return;
        }

        // Clearing isLight lets the next expiry run the ready transition again.
        isLight = false;

        countDown = maxTime;
        remainTime = cooledDownTime;

        // A time of 0 marks the button ready at once, before the timer is set to that same 0.
        if (time == cooledDownTime)
        {
            SetSkillState(SkillState.CooledDown);
        }

        timeControl.SetTimer(time);
    }
    //设置CD遮幅
    public void SetCDShade(float fValue)
    {
        // Clamps to 0..1: -0.2 becomes 0 and 1.3 becomes 1.
        if (fValue < 0.0f)
        {
            fValue = 0.0f;
        }

        if (fValue > 1.0f)
        {
            fValue = 1.0f;
        }

        CDShade.SetFillAmount(fValue);
    }
    //设置技能图片
    public void SetSkillIcon(string spriteName)
    {
        // A null or empty name keeps the current icon instead of loading from the atlas.
        if (string.IsNullOrEmpty(spriteName))
        {
            return;
        }

        UITool.LoadSprite(skillSprite, "atlas_ui_battles_v2", spriteName, false, false);
    }
    #endregion

    #region Getter
    public CInitiativeSkill GetSkill()
    {
        return m_pSkill;
    }

    public CButton GetSkillButton()
    {
        return skillButton;
    }

    private void OnTweenFinished()
    {
        if (skillState != SkillState.CanFree)
        {
            SetSkillState(SkillState.CanFree);
        }
    }

	//当按下技能按钮时的响应，正常情况下是使用技能
    private void OnSkillButton(CButton button)
    {
        // Clicks are ignored while the forbid overlay is active, with no bound skill, or while the
        // avatar is dead; otherwise the bound skill ID is sent for manual use.
        if (m_forbid.IsActive())
        {
            return;
        }

        if (m_pSkill == null)
        {
            return;
        }
        
        if (SingletonObject<Avatar>.GetInst().IsDead())
        {
            return;
        }
        
        SingletonObject<Avatar>.GetInst().UseSkillManully(m_pSkill.GetSkillID(), false);
    }
    #endregion
}
