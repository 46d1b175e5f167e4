/*
 * Runs the soul and pet buttons on the battle HUD's left side, along with their cooldown overlays.
 * BattleInfoMediator calls AddEvent once to cache the widgets, InitButtonIcon on open,
 * UpdateSoulCD and UpdatePetCD every frame, and Regest on close. Each button carries an
 * eSkillState. A pet click sets its state to SkillCD, SetSoulState sets the soul state from
 * outside, and the per-frame update returns a state to SkillFree once the avatar's remaining
 * cooldown scales to zero. EnterSoul, EnterFly and InitButtonIcon pick a display state, and
 * CheckActive turns that state into button visibility.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class BattleLeftButtonMediator
{
    private BattleInfoMediator parentMediator;
    private CPanel parentPanel;
    private CButton soulButton;
    private CButton petButton;
    private CSprite m_spSoulCD;
    private CLabel m_labSoulCD;
    private CSprite m_csPetCD;
    private CLabel m_clPetCD;

    /// <summary>
    /// Parent of the soul button. BattleInfoMediator.ShowManager shows or hides this container per
    /// battle type.
    /// </summary>
    public GameObject leftObj;
    private eBattleLeftButtonState m_state;
    /// <summary>
    /// The per-frame cooldown updates run only while a state is SkillCD, and the pet click handler
    /// acts only while its state is SkillFree.
    /// </summary>
    private eSkillState m_soulState = eSkillState.SkillFree;
    private eSkillState m_petState = eSkillState.SkillFree;
    private Avatar pAvatar;
    private bool avatarDead = false;

    private Timer CDTimer;
    private Timer HPTimer;
    private Timer MountTimer;
    private Timer PetTimer;

    public BattleLeftButtonMediator()
    {

    }

    /// <summary>
    /// 注册事件
    /// </summary>
    /// <param name="mediator"></param>
    /// <param name="panel"></param>
    public void AddEvent(BattleInfoMediator mediator, CPanel panel)
    {
        parentMediator = mediator;
        parentPanel = panel;

        soulButton = panel.GetElementBase("(Button)zhaohuan") as CButton;
        soulButton.SetClickDelegate(OnMountClick);
        petButton = panel.GetElementBase("(Button)Pet") as CButton;
        petButton.SetClickDelegate(OnPetClick);

        m_spSoulCD = panel.GetElementBase("(Sprite)molingcd") as CSprite;
        m_labSoulCD = panel.GetElementBase("(Label)molingcd") as CLabel;

        m_csPetCD = panel.GetElementBase("(Sprite)Petcd") as CSprite;
        m_clPetCD = panel.GetElementBase("(Label)Petcd") as CLabel;

        // Runs after the widget lookups so both overlays start hidden and both buttons start
        // enabled. ResetCD returns early if the pet cooldown sprite was not found.
        ResetCD();
        leftObj = soulButton.ElementObj.transform.parent.gameObject;
        pAvatar = SingletonObject<Avatar>.GetInst();
        CDTimer = new Timer();
        CDTimer.SetTimer(1.0f);
        HPTimer = new Timer();
        HPTimer.SetTimer(1.0f);
        MountTimer = new Timer();
        // MountTimer and PetTimer are reset by the soul and pet click handlers.
        MountTimer.SetTimer(1.0f);
        PetTimer = new Timer();
        PetTimer.SetTimer(1.0f);
    }

    public void EnterSoul(bool bEnter)
    {
        if (bEnter)
        {
            EnterState(eBattleLeftButtonState.Mount);
        }
        else
        {
            EnterState(eBattleLeftButtonState.Avatar);
        }
        CheckActive();
    }

    public void EnterFly(bool bEnter)
    {
        if (bEnter)
        {
            EnterState(eBattleLeftButtonState.Pet);
        }
        else
        {
            EnterState(eBattleLeftButtonState.Avatar);
        }
        CheckActive();
    }

    /// <summary>
    /// 进入状态
    /// </summary>
    /// <param name="state"></param>
    private void EnterState(eBattleLeftButtonState state)
    {
        m_state = state;
        CheckActive();
    }

    #region 私有函数

    public void SetSoulState(eSkillState skillState)
    {
        m_soulState = skillState;
    }

    /// <summary>
    /// The fill is the remaining fraction of the avatar's soul cooldown. Example: SoulCDTime 10 and
    /// SoulCDTimeLeft 4.3 give fill 0.43. The int addition runs before the string concatenation, so
    /// the label reads (int)4.3 + 1 = "5s" rather than "41s". A zero total leaves the scale at 0,
    /// which counts as finished.
    /// </summary>
    public void UpdateSoulCD()
    {
        if (pAvatar != null && soulButton != null && m_spSoulCD != null && m_soulState == eSkillState.SkillCD)
        {
            float fScale = 0f;
            if (pAvatar.SoulCDTime != 0)
            {
                fScale = Mathf.Clamp01(pAvatar.SoulCDTimeLeft / pAvatar.SoulCDTime);
            }
            if (fScale > 0)
            {
                if (!m_spSoulCD.IsActive())
                {
                    m_spSoulCD.SetActive(true);
                }
                m_spSoulCD.SetFillAmount(fScale);
                m_labSoulCD.Text = (int)pAvatar.SoulCDTimeLeft + 1 + "s";
                soulButton.Enabled = false;
            }
            else
            {
                // On finish the overlay is cleared, the button is re-enabled, the avatar's UseRide
                // is reset and the state returns to SkillFree, so later frames skip the block.
                m_spSoulCD.SetActive(false);
                m_spSoulCD.SetFillAmount(0f);
                m_labSoulCD.Text = null;
                soulButton.Enabled = true;
                SingletonObject<Avatar>.GetInst().UseRide = false;
                m_soulState = eSkillState.SkillFree;
            }
        }
    }

    /// <summary>
    /// Same scheme as the soul cooldown but driven by the pet timings. On finish it does not touch
    /// UseRide.
    /// </summary>
    public void UpdatePetCD()
    {
        if (pAvatar != null && petButton != null && m_csPetCD != null && m_petState == eSkillState.SkillCD)
        {
            float fScale = 0f;
            if (pAvatar.PetCDTime != 0)
            {
                fScale = Mathf.Clamp01(pAvatar.PetCDTimeLeft / pAvatar.PetCDTime);
            }
            if (fScale > 0)
            {
                if (!m_csPetCD.IsActive())
                {
                    m_csPetCD.SetActive(true);
                }
                m_csPetCD.SetFillAmount(fScale);
                m_clPetCD.Text = (int)pAvatar.PetCDTimeLeft + 1 + "s";
                petButton.Enabled = false;
            }
            else
            {
                m_csPetCD.SetActive(false);
                m_csPetCD.SetFillAmount(0f);
                m_clPetCD.Text = null;
                petButton.Enabled = true;
                m_petState = eSkillState.SkillFree;
            }
        }
    }

    /// <summary>
    /// 检测显示
    /// </summary>
    private void CheckActive()
    {
        // Avatar shows the soul button only if the avatar can ride, and always shows the pet.
        // Mount affects only the soul button, while Pet hides the soul button and shows the pet.
        // After the switch, a current chapter of 0 hides both buttons whatever the state.
        switch (m_state)
        {
            case eBattleLeftButtonState.Avatar:
                if (SingletonObject<Avatar>.GetInst().CanUseRide())
                {
                    SetMountActive(true);
                }
                SetPetActive(true);
                break;

            case eBattleLeftButtonState.partner:
                SetMountActive(false);
                break;

            case eBattleLeftButtonState.Mount:
                SetMountActive(true);
                break;

            case eBattleLeftButtonState.Pet:
                SetMountActive(false);
                SetPetActive(true);
                break;

            default:
                break;
        }
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiCurChapter == 0)
        {
            SetMountActive(false);
            SetPetActive(false);
        }
    }

    private void SetMountActive(bool bActive)
    {
        // The soul button is shown only when a soul is equipped (a nonzero CurSoulID) and bActive
        // is true. OpenManager.CheckOpen then receives the button under 30001.
        uint id = SingletonObject<SoulManager>.GetInst().CurSoulID;
        if (id != 0 && bActive)
        {
            soulButton.SetActive(true);
        }
        else
        {
            soulButton.SetActive(false);
        }
        SingletonObject<OpenManager>.GetInst().CheckOpen(30001, soulButton);
    }

    private void SetPetActive(bool bActive)
    {
        uint id = SingletonObject<PetManager>.GetInst().CurPetID;
        // Pet visibility follows bActive even with no pet equipped. A nonzero pet id only
        // re-enables the button, and nothing here disables it.
        petButton.SetActive(bActive);
        if (id != 0 && bActive)
        {
            petButton.Enabled = true;
        }
        SingletonObject<OpenManager>.GetInst().CheckOpen(30002, petButton);
    }

    /// <summary>
    /// 初始化左下按钮
    /// </summary>
    public void InitButtonIcon()
    {
        // Refetches the avatar and copies its dead flag before entering the Avatar state, which
        // refreshes both buttons.
        pAvatar = SingletonObject<Avatar>.GetInst();
        avatarDead = pAvatar.AvatarDead;
        EnterState(eBattleLeftButtonState.Avatar);
    }

    private void OnMountClick(CButton button)
    {
        if (button == null)
            return;
        // Unlike the pet click, this does not check or change m_soulState. The soul cooldown state
        // comes only from SetSoulState.
        SingletonObject<Avatar>.GetInst().BeginSoul(false);
        MountTimer.ResetTimer();
    }

    public void ResetCD()
    {
        if (m_csPetCD == null)
        {
            return;
        }
        m_csPetCD.SetActive(false);
        m_csPetCD.SetFillAmount(0f);
        m_clPetCD.Text = null;
        petButton.Enabled = true;
        m_petState = eSkillState.SkillFree;

        m_spSoulCD.SetActive(false);
        m_spSoulCD.SetFillAmount(0f);
        m_labSoulCD.Text = null;
        soulButton.Enabled = true;
        m_soulState = eSkillState.SkillFree;
    }

    private void OnPetClick(CButton button)
    {
        if (button == null)
            return;

        // Clicks during a pet cooldown are ignored, so the pet skill cannot be reused until
        // UpdatePetCD sets the state back to SkillFree.
        if (m_petState != eSkillState.SkillFree)
            return;
        SingletonObject<Avatar>.GetInst().UsePetSkill();
        m_petState = eSkillState.SkillCD;
        PetTimer.ResetTimer();
    }

    private void OnPartnerClick(CButton button)
    {
        if (button == null)
            return;

        var pAvatar = SingletonObject<Avatar>.GetInst();
        if (pAvatar == null)
            return;
    }

    public void Regest()
    {
        // Called from BattleInfoMediator.Close to clear the dead flag between battles.
        avatarDead = false;
    }
    #endregion
}
