/*
 * Drives the battle HUD's control buttons: toggling automatic battle through the avatar's
 * Trusteeship flag, using the default skill on attack, a shangbi action, and a union guard skill
 * with a limited use count. It also runs two cooldown displays. AddEvent has to run first because
 * it looks up every button, sprite and label the other methods use. Init then syncs the state from
 * the avatar, player and union singletons. SetRollCD and SetUnionGuardCD start timers that Update
 * counts down, so Update has to be called repeatedly for the labels and shades to change and then
 * hide.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;

[LuaCallCSharp(Gen = GenFlag.No)]
[Hotfix(Flag = HotfixFlag.Stateless)]
public class AutoBattleMediator
{
    // 自动战斗按钮
    private CButton autoBattleButton = null;
    private CButton attackButton = null;
    private CButton shangbiButtton = null;
    private CButton BtnUnionGuard = null;
    private CSprite m_csAuto = null;
    private CSprite m_forbid = null;
    public GameObject bottomLeftObj = null;        /// 底部左侧对象，用于控制摇杆和技能，arena悬浮等界面的关闭

    /// 新手引导部分
    public Joystick battleJoystick;

    private bool m_bIsAuto;
    CSprite m_shangbiIcon;

    public int attackCount = 0;      //已经攻击的次数

    // 技能CD
    private Timer m_CDTimer;
    CLabel cdCountDown;
    CSprite CDShade;
    /// <summary>
    /// Full length of the current roll cooldown; Update divides the time left by it to get the
    /// shade fill.
    /// </summary>
    float m_CD = 0f;

    // 互助CD
    private Timer m_UnionGuardCDTimer;
    CLabel cdUnionGuardCountDown;
    CLabel cdUnionGuardLeftTime;
    CSprite UnionGuardCDShade;
    /// <summary>
    /// Full length of the current union guard cooldown, used the same way as m_CD.
    /// </summary>
    float m_UnionGuardCD = 0f;
    /// <summary>
    /// Remaining union guard uses. Init loads the count from UnionManager.SkillUseTimes and
    /// SetUnionGuardLeftTime decrements it.
    /// </summary>
    uint m_UnionGuardLeftTime = 0;
    public uint UnionGuardLeftTime
    {
        get { return m_UnionGuardLeftTime; }
        set { m_UnionGuardLeftTime = value; }
    }
    /// <summary>
    /// Passed by ref to GetTargets on every attack, so whatever value it holds carries over from
    /// one attack to the next.
    /// </summary>
    private eNpcBehaviour eBehaviour;

    /// <summary>
    /// m_bIsAuto is reset to false here, so the auto sprite always starts as "war_auto_off_btn" and
    /// the auto button starts hidden; Init later corrects both.
    /// </summary>
    public void AddEvent(BattleInfoMediator mediator, CPanel panel)
    {
        m_bIsAuto = false;
        autoBattleButton = panel.GetElementBase("(Button)auto") as CButton;
        attackButton = panel.GetElementBase("(Button)Attack") as CButton;
        shangbiButtton = panel.GetElementBase("(Button)Shangbi") as CButton;
        BtnUnionGuard = panel.GetElementBase("(Button)AddHP") as CButton;

        autoBattleButton.SetClickDelegate(OnAutoBattleClick);
        autoBattleButton.SetActive(false);

        attackButton.SetClickDelegate(Attack);
        attackButton.SetDurationPressDelegate(OnAttackPress);
        attackButton.IntervalTime = 0.1f; ///< CD 
        attackButton.PressTime = 0.05f;   ///< 每次触发前等待
        BtnUnionGuard.SetClickDelegate(UnionGuard);
        shangbiButtton.SetClickDelegate(Shangbi);
        m_csAuto = panel.GetElementBase("(Sprite)background") as CSprite;
        m_shangbiIcon = panel.GetElementBase("(Sprite)shangbi") as CSprite;

        m_forbid = panel.GetElementBase("(Sprite)forbid") as CSprite;
        m_forbid.SetActive(false);

        CDShade = panel.GetElementBase("(Sprite)sbcd") as CSprite;
        // 初始化战斗技能CD
        CDShade.SetFillAmount(0f);
        cdCountDown = panel.GetElementBase("(Label)sbcdtime") as CLabel;

        cdUnionGuardLeftTime = panel.GetElementBase("(Label)AddHPlefttime") as CLabel;
        cdUnionGuardCountDown = panel.GetElementBase("(Label)AddHPcdtime") as CLabel;
        UnionGuardCDShade = panel.GetElementBase("(Sprite)AddHPcd") as CSprite;
        UnionGuardCDShade.SetFillAmount(0f);

        if (m_bIsAuto)
        {
            m_csAuto.SetSprite("war_auto_on_btn", false);
        }
        else
        {
            m_csAuto.SetSprite("war_auto_off_btn", false);
        }

        // bottomLeftObj is the auto button's parent. The joystick is looked up at
        // bottomleft/NguiJoystick under the panel's UI root.
        bottomLeftObj = autoBattleButton.ElementObj.transform.parent.gameObject;
        battleJoystick = panel.GetUIPanel.transform.Find("bottomleft").Find("NguiJoystick").gameObject.GetComponent<Joystick>();
    }

    public void SetShangBiActive(bool bActive)
    {
        shangbiButtton.SetActive(bActive);
    }

    /// <summary>
    /// Pairs the shangbi button object with a new delegate to Shangbi, so the caller can run the
    /// same action as clicking that button.
    /// </summary>
    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(shangbiButtton.ElementObj, new ClickDelegate(Shangbi));
    }

    /// <summary>
    /// True shows the forbid sprite, turns the shangbi icon black and disables the button; false
    /// restores a white icon and enables it. The same flag goes to SkillBarMediator so both bars
    /// change together.
    /// </summary>
    public void SetForbidActive(bool bHide)
    {
        m_forbid.SetActive(bHide);

        if (bHide)
        {
            m_shangbiIcon.SetSpriteColor(new Color(0, 0, 0, 1f));
            shangbiButtton.Enabled = false;
        }
        else
        {
            m_shangbiIcon.SetSpriteColor(new Color(1f, 1f, 1f, 1f));
            shangbiButtton.Enabled = true;
        }
        SingletonObject<SkillBarMediator>.GetInst().SetForbidActive(bHide);
    }

    /// <summary>
    /// m_bIsAuto is copied from Trusteeship, but the sprite is redrawn only for the listed battle
    /// types; other types keep the sprite set in AddEvent. A current chapter of 0 hides the auto
    /// and shangbi buttons; any other chapter shows them.
    /// </summary>
    public void Init()
    {
        if (autoBattleButton != null && m_csAuto != null)
        {
            CBattleSceneLoading battleScene = SingletonObject<CBattleSceneLoading>.GetInst();
            m_bIsAuto = SingletonObject<Avatar>.GetInst().Trusteeship;
            if (battleScene.BattleType == eBattleType.PVE
                || battleScene.BattleType == eBattleType.UnionTower
                || battleScene.BattleType == eBattleType.GlobalBoss
                || battleScene.BattleType == eBattleType.Arena
                || battleScene.BattleType == eBattleType.Escort
                || battleScene.BattleType == eBattleType.Wasteland
                || battleScene.BattleType == eBattleType.Activity
                || battleScene.BattleType == eBattleType.ClimbTower
                    )
            {
                if (!m_bIsAuto)
                {
                    m_csAuto.SetSprite("war_auto_off_btn", false);
                }
                else
                {
                    m_csAuto.SetSprite("war_auto_on_btn", false);
                }
            }

        }

        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiCurChapter == 0)
        {
            autoBattleButton.SetActive(false);
            shangbiButtton.SetActive(false);
        }
        else
        {
            if (!autoBattleButton.IsActive())
            {
                autoBattleButton.SetActive(true);
            }
            shangbiButtton.SetActive(true);
        }
        SingletonObject<OpenManager>.GetInst().CheckOpen(30003u, autoBattleButton, false);

        //设置创建时获取服务器剩余次数
        m_UnionGuardLeftTime = (uint)SingletonObject<UnionManager>.GetInst().SkillUseTimes;
        cdUnionGuardLeftTime.Text = this.m_UnionGuardLeftTime.ToString();
        // Both cooldown displays start hidden; SetRollCD and SetUnionGuardCD show them again.
        cdUnionGuardCountDown.SetActive(false);
        UnionGuardCDShade.SetActive(false);

        cdCountDown.SetActive(false);
        CDShade.SetActive(false);
    }

    /// <summary>
    /// Only the sprite changes here; m_bIsAuto and the avatar's Trusteeship are left as they are.
    /// </summary>
    public void Regest()
    {
        if (SingletonObject<CBattleSceneLoading>.GetInst().BattleType == eBattleType.ClimbTower)
        {
            //爬塔默认关闭自动战斗
            m_csAuto.SetSprite("war_auto_off_btn", false);
        }
    }

    /// <summary>
    /// The button is hidden on the call after the count reaches zero, not on the call that reaches
    /// it. For example, a count of 1 drops to 0 and shows "0" while the button stays; the next call
    /// finds 0 and hides the button. Because the count is a uint, it never goes below zero.
    /// </summary>
    public void SetUnionGuardLeftTime()
    {
        if (this.m_UnionGuardLeftTime == 0)
        {
            this.SetUnionGuardActive(false);
        }
        else
        {
            this.m_UnionGuardLeftTime--;
        }
        cdUnionGuardLeftTime.Text = this.m_UnionGuardLeftTime.ToString();
    }
    /// <summary>
    /// Only the flag changes; the sprite and Trusteeship stay as they are until the next click or
    /// Init.
    /// </summary>
    public bool IsAuto
    {
        set { m_bIsAuto = value; }
    }

    /// <summary>
    /// The flag and sprite flip before the story check. During a story, or while PauseAllNpc is
    /// set, switching off updates the flag and sprite but returns before Trusteeship is changed.
    /// Switching on still reaches the avatar.
    /// </summary>
    private void OnAutoBattleClick(CButton button)
    {
        m_bIsAuto = !m_bIsAuto;

        // 根据按钮设置精灵
        if (!m_bIsAuto)
        {
            m_csAuto.SetSprite("war_auto_off_btn", false);
        }
        else
        {
            m_csAuto.SetSprite("war_auto_on_btn", false);
        }

        // 播放剧情的时候不让操作
        if (CBaseStory.IsInGameStory || SingletonObject<CCamera>.GetInst().PauseAllNpc)
        {
            if (!m_bIsAuto)
            {
                return;
            }
        }

        Avatar avatar = SingletonObject<Avatar>.GetInst();
        if (avatar != null)
        {
            avatar.Trusteeship = m_bIsAuto;
        }

    }

    /// <summary>
    /// The static Joystick axes are cleared before acting. attackCount grows even when the avatar
    /// is busy and no skill is sent. Otherwise the targets for DefaultSkillID are gathered and
    /// passed in a UseSkill command.
    /// </summary>
    private void Attack(CButton button)
    {
        //正式移动前，将保持移动状态重置
        Joystick.x = 0f;
        Joystick.y = 0f;
        Avatar avatar = SingletonObject<Avatar>.GetInst();

        attackCount++;

        if (avatar.NotInAction())
        {
            List<CBaseNpc> targetNpc = avatar.GetTargets(avatar.DefaultSkillID, ref eBehaviour, eEffectRangeType.JudgeType);
            avatar.Command(eCommandType.UseSkill, new UseSkillCommandArg(avatar.DefaultSkillID, targetNpc));
        }
    }

    /// <summary>
    /// Repeats the Attack steps for press events, using the timing set in AddEvent; bPress is not
    /// checked, so every press callback counts and may attack.
    /// </summary>
    private void OnAttackPress(CButton button, bool bPress)
    {
        //正式移动前，将保持移动状态重置
        Joystick.x = 0f;
        Joystick.y = 0f;
        Avatar avatar = SingletonObject<Avatar>.GetInst();

        attackCount++;

        if (avatar.NotInAction())
        {
            List<CBaseNpc> targetNpc = avatar.GetTargets(avatar.DefaultSkillID, ref eBehaviour, eEffectRangeType.JudgeType);
            avatar.Command(eCommandType.UseSkill, new UseSkillCommandArg(avatar.DefaultSkillID, targetNpc));
        }
    }

    /// <summary>
    /// Forwards the action to the avatar as a double click.
    /// </summary>
    private void Shangbi(CButton button)
    {
        Avatar avatar = SingletonObject<Avatar>.GetInst();
        avatar.HandelClick(eMouseClick.OnDoubleClick);
    }

    /// <summary>
    /// Uses UnionManager's EscortSkillID with an empty target list. The use count is neither
    /// checked nor decremented here.
    /// </summary>
    private void UnionGuard(CButton button)
    {
        Avatar avatar = SingletonObject<Avatar>.GetInst();
        avatar.Command(eCommandType.UseSkill, new UseSkillCommandArg(SingletonObject<UnionManager>.GetInst().EscortSkillID, new List<CBaseNpc>()
        {
        }));
    }

    public void SetUnionGuardActive(bool active)
    {
        BtnUnionGuard.SetActive(active);
    }

    /// <summary>
    /// Returns true, starting a timer and showing the countdown and shade, when no timer exists or
    /// the previous one has run out. It returns false and keeps the running timer while time is
    /// left; for example, a call with 3 s still left returns false.
    /// </summary>
    public bool SetUnionGuardCD(float cd)
    {
        m_UnionGuardCD = cd;
        if (m_UnionGuardCDTimer == null)
        {
            m_UnionGuardCDTimer = new Timer();
            m_UnionGuardCDTimer.SetTimer(cd);
            cdUnionGuardCountDown.SetActive(true);
            UnionGuardCDShade.SetActive(true);
            return true;



        }
        else
        {
            if (m_UnionGuardCDTimer.GetLeftTime() > 0f) //上一次没有冷却完毕，然后，需要重置时间
            {
                return false;
            }
            else
            {
                m_UnionGuardCDTimer = new Timer();
                m_UnionGuardCDTimer.SetTimer(cd);
                cdUnionGuardCountDown.SetActive(true);
                UnionGuardCDShade.SetActive(true);
                return true;
            }

        }
    }

    /// <summary>
    /// Same rule as SetUnionGuardCD, applied to the roll cooldown display.
    /// </summary>
    public bool SetRollCD(float cd)
    {
        m_CD = cd;
        if (m_CDTimer == null)
        {
            m_CDTimer = new Timer();
            m_CDTimer.SetTimer(cd);
            cdCountDown.SetActive(true);
            CDShade.SetActive(true);
            return true;
        }
        else
        {
            if (m_CDTimer.GetLeftTime() > 0f) //上一次没有冷却完毕，然后，需要重置时间
            {
                return false;
            }
            else
            {
                m_CDTimer = new Timer();
                m_CDTimer.SetTimer(cd);
                cdCountDown.SetActive(true);
                CDShade.SetActive(true);
                return true;
            }
        }
    }

    /// <summary>
    /// When a timer expires, its label and shade are hidden and the timer is dropped. The label
    /// shows the time left rounded up, and the fill is time left over total. For example, a 5 s
    /// cooldown with 1.2 s left shows "2" with a fill of 0.24.
    /// </summary>
    public void Update()
    {
        if (m_CDTimer != null)
        {
            if (m_CDTimer.IsExpired(false))
            {
                cdCountDown.SetActive(false);
                CDShade.SetActive(false);
                m_CDTimer = null;
            }
            if (cdCountDown.IsActive())
            {
                cdCountDown.Text = Mathf.CeilToInt(m_CDTimer.GetLeftTime()).ToString();
            }
            if (CDShade.IsActive())
            {
                CDShade.SetFillAmount(m_CDTimer.GetLeftTime() / m_CD);
            }
        }
        if (m_UnionGuardCDTimer != null)
        {
            if (m_UnionGuardCDTimer.IsExpired(false))
            {
                cdUnionGuardCountDown.SetActive(false);
                UnionGuardCDShade.SetActive(false);
                m_UnionGuardCDTimer = null;
            }
            if (cdUnionGuardCountDown.IsActive())
            {
                cdUnionGuardCountDown.Text = Mathf.CeilToInt(m_UnionGuardCDTimer.GetLeftTime()).ToString();
            }
            if (UnionGuardCDShade.IsActive())
            {
                UnionGuardCDShade.SetFillAmount(m_UnionGuardCDTimer.GetLeftTime() / m_UnionGuardCD);
            }
        }

    }



}
