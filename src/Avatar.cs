/*
 * Drives the player's battle character from input: taps, double taps and holds become skill
 * commands through UseSkillManully, and the joystick, polled every Update, becomes a destination
 * ahead of the player relative to the camera. LoadAI builds the skill table handed to the AI and
 * the list of carried skills, which UpdateSkillPanel and SetSkillCD keep in step with the skill
 * bar. HP, energy, combos and cooldowns reach the UI mediators only when the battle scene is not a
 * simulation, and the static m_OffHandelClick flag blocks every input path while set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player in battle. Moves by the joystick (relative to the camera), attacks with its normal
/// attack chain and the skills carried on its skill bar, dodges by rolling, charges; in
/// trusteeship (auto battle) its AI fights for it. Its death loses the battle.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class Avatar : BaseBattlePlayer
{
    /// <summary>
    /// Set while an opening story holds the player's input back.
    /// </summary>
    public static bool m_OffHandelClick = false;

    /// <summary>
    /// True only while the current destination came from the joystick, so releasing the stick stops
    /// that move once and leaves a move set by OnClick untouched.
    /// </summary>
    private bool m_bJoystickMove;
    /// <summary>
    /// Carried active skills, rebuilt by LoadAI; the skill bar is bound to this same list and each
    /// entry's CD is updated in place.
    /// </summary>
    private List<CInitiativeSkill> m_initiativeSkills = new List<CInitiativeSkill>();

    public static Avatar GetInst()
    {
        return SingletonObject<Avatar>.GetInst();
    }

    public override void InitPlayer(BattleScene battlescene, uint index, uint npcTypeID, stCharacterCard playerAttr, eNpcSort sort, Vector3 position, Quaternion rotation, eNpcGroup group, int layer, PartnerSortItem partnerInfo, string tag = DEFINE.AVATAR_OBJECT_TAG)
    {
        // Static, so a flag left set by an earlier battle would otherwise still block input in
        // this one.
        m_OffHandelClick = false;
        m_bJoystickMove = false;
        // region triggers look for the player by its tag
        if (string.IsNullOrEmpty(tag) || tag == DEFINE.UNTAGGED_OBJECT_TAG)
        {
            tag = DEFINE.AVATAR_OBJECT_TAG;
        }
        base.InitPlayer(battlescene, index, npcTypeID, playerAttr, sort, position, rotation, group, layer, partnerInfo, tag);
    }

    /// <summary>
    /// The normal attack chain of the job, the skills carried on the bar and the passive skills
    /// learned.
    /// </summary>
    protected override void LoadAI()
    {
        base.LoadAI();
        // Skill id to level info for the AI; a later entry with the same id overwrites an earlier
        // one. The normal attack goes in with null info.
        Dictionary<uint, CSkillupInfo> skills = new Dictionary<uint, CSkillupInfo>();
        m_initiativeSkills.Clear();
        if (m_pPlayerLoader != null && m_pPlayerLoader.GetNormalSkill() != 0)
        {
            m_uiDefaultSkillID = m_pPlayerLoader.GetNormalSkill();
            skills[m_uiDefaultSkillID] = null;
        }
        List<stSkillInfo> learned = SingletonObject<SkillManager>.GetInst().GetAllSkill();
        if (learned != null)
        {
            for (int i = 0; i < learned.Count; i++)
            {
                stSkillInfo info = learned[i];
                CSkillUpLoader up = SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().GetStaticInfo(info.uiSkillID);
                if (up == null)
                {
                    continue;
                }
                CSkillupInfo upInfo = new CSkillupInfo(info.uiLvl, up);
                switch (up.GetType())
                {
                    case 1: // passive: worn as buffs
                        skills[info.uiSkillID] = upInfo;
                        break;
                    case 2: // active: usable when carried on the bar
                        // Only carried actives go on the bar; they are keyed by the battle skill
                        // id from the upgrade row, whereas passives above are keyed by the learned
                        // id itself.
                        if (info.isCarry && up.GetSkillId() != 0)
                        {
                            skills[up.GetSkillId()] = upInfo;
                            CInitiativeSkill skill = new CInitiativeSkill(up.GetSkillId(), upInfo, info.uiPos);
                            if (skill.GetSkillInfo() != null)
                            {
                                m_initiativeSkills.Add(skill);
                            }
                        }
                        break;
                }
            }
        }
        m_pAI.SetAI(0, null, skills);
    }

    /// <summary>
    /// Shows the carried skills on the skill bar, with their running cooldowns.
    /// </summary>
    public void UpdateSkillPanel()
    {
        for (int i = 0; i < m_initiativeSkills.Count; i++)
        {
            // Fills in the time left, so skills still cooling down when the bar is rebuilt show
            // their remaining cooldown.
            m_initiativeSkills[i].CD = GetSkillCDLeft(m_initiativeSkills[i].GetSkillID());
        }
        SingletonObject<SkillBarMediator>.GetInst().BindSkill(m_initiativeSkills);
    }

    public override void SetSkillCD(uint skillID, float cd)
    {
        base.SetSkillCD(skillID, cd);
        for (int i = 0; i < m_initiativeSkills.Count; i++)
        {
            if (m_initiativeSkills[i].GetSkillID() == skillID)
            {
                m_initiativeSkills[i].CD = cd;
                if (m_pBattleScene != null && !m_pBattleScene.IsSimulation)
                {
                    SingletonObject<SkillBarMediator>.GetInst().SetSkillCD(skillID, cd);
                }
            }
        }
    }

    /// <summary>
    /// A skill the player chose: aimed at whoever its judge range finds.
    /// </summary>
    public void UseSkillManully(uint skillID, bool bForce)
    {
        if (m_OffHandelClick || IsDead())
        {
            return;
        }
        eNpcBehaviour behaviour = eNpcBehaviour.None;
        List<CBaseNpc> targets = GetTargets(skillID, ref behaviour, eEffectRangeType.JudgeType);
        Command(eCommandType.UseSkill, new UseSkillCommandArg(skillID, targets, bForce));
    }

    /// <summary>
    /// Touch on the ground: run there.
    /// </summary>
    public void OnClick(Vector3 position)
    {
        // Touch moves are ignored while an action is playing, so they cannot break off an attack
        // or skill.
        if (m_OffHandelClick || IsDead() || !NotInAction())
        {
            return;
        }
        SetDestPosition(position, true);
    }

    /// <summary>
    /// Click: normal attack. Double click: dodge roll. Hold: the first charge skill.
    /// </summary>
    public void HandelClick(eMouseClick click)
    {
        if (m_OffHandelClick || IsDead())
        {
            return;
        }
        CPlayerConfig config = GetConfigLoader();
        switch (click)
        {
            case eMouseClick.Onclick:
                UseSkillManully(DefaultSkillID, false);
                break;
            case eMouseClick.OnDoubleClick:
                // A roll skill is used only when the config names one and the skill table has it;
                // otherwise the plain Roll state is entered, only when idle or attacking, so a
                // roll can cut into an attack but not other actions.
                if (config != null && config.GetRollID() != 0
                    && SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(config.GetRollID()) != null)
                {
                    UseSkillManully(config.GetRollID(), false);
                }
                else if (NotInAction() || GetCurrActState() == eActionState.Attack)
                {
                    EnterState(eActionState.Roll);
                }
                break;
            case eMouseClick.OnHoldClick:
                // A hold uses only the first entry of the charge list; an empty list or a 0 id
                // does nothing.
                if (config != null && config.GetChargeList().Count > 0 && config.GetChargeList()[0] != 0)
                {
                    UseSkillManully(config.GetChargeList()[0], false);
                }
                break;
        }
    }

    /// <summary>
    /// Full HP and energy (as on a new tower floor).
    /// </summary>
    public void SetAvatarFullState()
    {
        SetHp(GetMaxHp());
        SetMp(GetMaxMp());
        RrefeshHPComponent();
        if (m_pBattleScene != null && !m_pBattleScene.IsSimulation)
        {
            SingletonObject<RoleMediator>.GetInst().SetEnergyValue(m_nMp, m_pCard.nMaxMp);
        }
    }

    public override void RrefeshHPComponent()
    {
        base.RrefeshHPComponent();
        // the share of life is carried on to the next tower floor
        if (m_pCard.nMaxHp > 0)
        {
            // Example: 300 of 1200 HP gives 0.25. The check on nMaxHp keeps a card with no max HP
            // from dividing by zero.
            AvatarLifePercent = (float)m_nHp / m_pCard.nMaxHp;
        }
        if (m_pBattleScene != null && !m_pBattleScene.IsSimulation && m_myTrans != null)
        {
            SingletonObject<RoleMediator>.GetInst().SetHPValue(m_nHp, m_pCard.nMaxHp);
        }
    }

    protected override bool HasCost(CSkillLoader skill)
    {
        eCostType cost = skill.GetCostType();
        // JudgeMp only needs enough energy and is not paid in PayCost; CostMp needs it and spends
        // it. Example: cost 50 with 40 energy blocks both; with 60, JudgeMp leaves 60 and CostMp
        // leaves 10.
        if (cost == eCostType.CostMp || cost == eCostType.JudgeMp)
        {
            return m_nMp >= skill.GetCostValue();
        }
        return true;
    }

    protected override void PayCost(CSkillLoader skill)
    {
        if (skill.GetCostType() == eCostType.CostMp && skill.GetCostValue() > 0)
        {
            AddMp(-skill.GetCostValue());
        }
    }

    protected override void OnHitTarget(CBaseNpc target)
    {
        AddCombo();
        // The combo word appears from the second hit on, since m_wComboNum is 1 after the first.
        if (m_pBattleScene != null && !m_pBattleScene.IsSimulation && m_wComboNum > 1 && SingletonObject<FlywordMediator>.GetInst().IsOpen)
        {
            SingletonObject<FlywordMediator>.GetInst().CreateComboWord(m_wComboNum);
        }
    }

    public override void OnBeHit(CBaseNpc attacker, int damage, bool bCritical, CActionLoader action)
    {
        base.OnBeHit(attacker, damage, bCritical, action);
        SingletonObject<TriggerManager>.GetInst().AvatarBehit();
    }

    protected override void OnNaturalDeath()
    {
        SingletonObject<TriggerManager>.GetInst().AvatarDead();
    }

    protected override void InitModel(GameObject o)
    {
        base.InitModel(o);
        AddPlatformReceiveMessage(o);
    }

    protected override void LoadNpcCompleted(GameObject o, params object[] args)
    {
        base.LoadNpcCompleted(o, args);
        // the scene camera follows the player
        if (o != null && m_pBattleScene != null && !m_pBattleScene.IsSimulation)
        {
            SingletonObject<CCamera>.GetInst().SetCameraEffect(m_pBattleScene.CameraID, null, null, o, eCAMERAFOLLOW.DIRECT, true);
        }
    }

    public override void Update()
    {
        base.Update();
        if (m_ComboTimer != null && m_wComboNum > 0 && m_ComboTimer.IsExpired())
        {
            ClearCombo();
        }
        UpdateJoystick();
    }

    /// <summary>
    /// The joystick steers the player relative to the camera; letting go stops it.
    /// </summary>
    private void UpdateJoystick()
    {
        // In trusteeship the AI moves the player, so the joystick is ignored; a paused camera
        // holds the player along with all NPCs.
        if (m_myTrans == null || IsDead() || m_OffHandelClick || Trusteeship || !CanAct()
            || SingletonObject<CCamera>.GetInst().PauseAllNpc)
        {
            return;
        }
        if (Joystick.x == 0f && Joystick.y == 0f)
        {
            if (m_bJoystickMove)
            {
                m_bJoystickMove = false;
                StopMove();
            }
            return;
        }
        Vector3 forward = Vector3.forward;
        Vector3 right = Vector3.right;
        GameObject cameraObj = SingletonObject<CCamera>.GetInst().GetCameraObj();
        if (cameraObj != null)
        {
            forward = cameraObj.transform.forward;
            forward.y = 0f;
            // A camera looking straight down leaves almost no horizontal forward, so world forward
            // is used instead of normalizing a near-zero vector.
            forward = forward.sqrMagnitude > 0.0001f ? forward.normalized : Vector3.forward;
            // Turns forward a quarter turn clockwise seen from above: forward (0,0,1) gives right
            // (1,0,0), forward (1,0,0) gives right (0,0,-1).
            right = new Vector3(forward.z, 0f, -forward.x);
        }
        Vector3 dir = right * Joystick.x + forward * Joystick.y;
        if (!NotInAction())
        {
            return;
        }
        m_bJoystickMove = true;
        // The destination is reset three units ahead on every frame the stick is held, so the
        // player keeps running; since dir is normalized, the stick sets only the direction.
        SetDestPosition(GetPosition() + dir.normalized * 3f, true);
    }

    public override void Release(eObjectDestroyType type)
    {
        base.Release(type);
        m_bJoystickMove = false;
        m_initiativeSkills.Clear();
    }
}
