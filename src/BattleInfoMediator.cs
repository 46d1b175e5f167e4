/*
 * Drives the battle HUD panel. AddEvent fetches the shared role, auto-battle, left-button and
 * skill-bar helpers, hands each this mediator and the panel so they can look up their own widgets,
 * then caches this class's own widgets by name. Open lays out the HUD for sceneType, which
 * SetBattleType must set beforehand, and reinitialises the helpers. Update polls cooldowns each
 * frame and, in escort battles, the carriage health. Battle code pushes '$'-separated progress
 * strings into RefreshWinProgress and RefreshLoseProgress, which toggle the four wave-marker slots
 * and the countdown digits.
 */
using System;
using System.Collections.Generic;
using XLua;
using UnityEngine;

[Hotfix]
[LuaCallCSharp]
public class BattleInfoMediator : BaseMediator
{
    /// <summary>
    /// Helper singletons assigned in AddEvent. Open, Update, UpdatePanel and Close all forward to
    /// them, so AddEvent must have run before any of these.
    /// </summary>
    private RoleMediator roleBattleInfo;
    private AutoBattleMediator autoBattle;
    private BattleLeftButtonMediator leftInfo;
    private SkillBarMediator skillBarInfo;
    private CButton pauseButton;
    private CSprite m_spUnionTowerNpc;
    private CLabel m_lblUnionTowerWave;
    private CLabel m_lblUnionTowerNum;
    private CSprite m_spProtectNpc;
    private CProgressBar protectNpcHP;
    private CLabel m_lblWave;
    private CLabel m_lblNum;
    private CLabel m_lblTime;
    private CSprite m_towerAwardSum;
    private CLabel m_labLayerTip;
    private CLabel m_award;
    private GameObject countDownObj;
    private GameObject m_gBpass;
    /// <summary>
    /// Four parallel slots per array. Slot i holds the sprites named bo(i+3), bo(i+3)pass and
    /// limit(i+1), and RefreshWinProgress indexes all three arrays with the same i.
    /// </summary>
    private CSprite[] m_spBcao;
    private CSprite[] m_spLimit;
    private CSprite[] m_spBpass;
    private CSprite m_Boss;//bosslabel；
    /// <summary>
    /// Digit sprites time1 to time5. RefreshLoseProgress writes only indexes 0 to 3: minutes go in
    /// 0-1 and seconds in 2-3.
    /// </summary>
    private CSprite[] m_SpTime = new CSprite[5];
    /// <summary>
    /// Set to one second in AddEvent. Update reads the escort carriage health only when this timer
    /// reports expired.
    /// </summary>
    private Timer m_tProtectTimer;
    /// <summary>
    /// Holds the value returned by GetCarriageInfoReturnHPPercent. It is fed straight into
    /// protectNpcHP.
    /// </summary>
    private float m_uiProtectederHp;
    public uint m_uiProtecterid;
    /// <summary>
    /// Selects the ShowManager layout and whether Update polls escort health. It changes only
    /// through SetBattleType and defaults to PVE.
    /// </summary>
    private eBattleType sceneType = eBattleType.PVE;
    private GameObject m_topLeftObj;
    private GameObject m_topTimeObj;

    public BattleInfoMediator() { }

    public override void Open()
    {
        base.Open();
        // base.Open may leave the panel closed. Layout and helper init run only when it actually
        // opened.
        if (IsOpen)
        {
            // The layout runs before the helpers initialise, so InitButtonIcon and the auto-battle
            // Init see the containers already shown or hidden for this battle type.
            ShowManager();
            roleBattleInfo.Init();
            leftInfo.InitButtonIcon();
            autoBattle.Init();

            //技能面板刷新
            SingletonObject<Avatar>.GetInst().UpdateSkillPanel();
        }
    }

    protected override void AddEvent()
    {
        base.AddEvent();

        // Each helper receives this mediator and the panel. RoleMediator.AddEvent also runs its
        // Init straight away, before Open calls Init again.
        roleBattleInfo = SingletonObject<RoleMediator>.GetInst();
        roleBattleInfo.AddEvent(this, panel);
        autoBattle = SingletonObject<AutoBattleMediator>.GetInst();
        autoBattle.AddEvent(this, panel);
        leftInfo = SingletonObject<BattleLeftButtonMediator>.GetInst();
        leftInfo.AddEvent(this, panel);
        skillBarInfo = SingletonObject<SkillBarMediator>.GetInst();
        skillBarInfo.AddEvent(this, panel);

        m_spProtectNpc = panel.GetElementBase("(Sprite)unionguard") as CSprite;
        protectNpcHP = panel.GetElementBase("(ProgressBar)taskprotecthp") as CProgressBar;
        m_lblWave = panel.GetElementBase("(Label)unionguardwave") as CLabel;
        m_lblNum = panel.GetElementBase("(Label)unionguardnumber") as CLabel;
        m_lblTime = panel.GetElementBase("(Label)unionguardtime") as CLabel;
        // The guard and tower widgets start hidden. ShowManager turns on only the one that matches
        // the battle type.
        m_spProtectNpc.SetActive(false);

        m_spUnionTowerNpc = panel.GetElementBase("(Sprite)uniontower") as CSprite;
        m_lblUnionTowerWave = panel.GetElementBase("(Label)uniontowerwave") as CLabel;
        m_lblUnionTowerNum = panel.GetElementBase("(Label)uniontowernumber") as CLabel;
        m_spUnionTowerNpc.SetActive(false);

        m_towerAwardSum = panel.GetElementBase("(Sprite)towerawardsum") as CSprite;
        m_towerAwardSum.ElementObj.SetActive(false);
        //爬塔标签
        m_labLayerTip = panel.GetElementBase("(Label)Layer") as CLabel;
        m_award = panel.GetElementBase("(Label)Diamond") as CLabel;
        // Hides the whole container that holds the diamond label. Only the ClimbTower layout shows
        // it again.
        m_award.ElementObj.transform.parent.gameObject.SetActive(false);

        pauseButton = panel.GetElementBase("(Button)pause") as CButton;
        pauseButton.SetClickDelegate(OnPauseButton);
        //左上角根节点
        m_topLeftObj = panel.ElementObj.transform.FindChild("topleft").gameObject;
        //时间标签获取
        for (int i = 0; i < 5; i++) {
            m_SpTime[i] = panel.GetElementBase("(Sprite)time" + (i + 1).ToString()) as CSprite;
        }
        //时间根节点
        m_topTimeObj = m_SpTime[0].ElementObj.transform.parent.gameObject;

        m_spBcao = new CSprite[4];
        m_spBpass = new CSprite[4];
        m_spLimit = new CSprite[4];
        //赢取条件
        for (int i = 0; i < m_spBcao.Length; i++)
        {
            // For example, i = 0 looks up "(Sprite)bo3", "(Sprite)bo3pass" and "(Sprite)limit1",
            // and i = 3 looks up bo6, bo6pass and limit4.
            m_spBcao[i] = panel.GetElementBase("(Sprite)bo" + (i + 3)) as CSprite;
            m_spBpass[i] = panel.GetElementBase("(Sprite)bo" + (i + 3) + "pass") as CSprite;
            m_spLimit[i] = panel.GetElementBase("(Sprite)limit" + (i + 1).ToString()) as CSprite;
            // The container is taken from the first slot's parent. Later iterations skip this
            // because the field is already set.
            if (m_gBpass == null)
            {
                m_gBpass = m_spBcao[i].ElementObj.transform.parent.gameObject;
            }
        }
        m_gBpass.SetActive(false);
        m_Boss = panel.GetElementBase("(Sprite)smallboss") as CSprite;
        countDownObj = m_SpTime[0].ElementObj.transform.parent.gameObject;
        // The countdown stays hidden until a TimeLimit lose-progress refresh shows it.
        countDownObj.SetActive(false);
        m_Boss.SetActive(false);

        m_tProtectTimer = new Timer();
        m_tProtectTimer.SetTimer(1.0f);
    }

    public override void Close(CButton source = null)
    {
        // Hiding the countdown here means a reopened panel does not show it until a TimeLimit
        // refresh turns it on again. Both helpers' Regest run before the base close.
        countDownObj.SetActive(false);
        leftInfo.Regest();
        autoBattle.Regest();
        base.Close(source);
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();
        roleBattleInfo.UpdatePanel();
        // Pause visibility is decided in layers. On a nonzero chapter it is hidden in Arena and
        // shown otherwise. It is then forced hidden whenever the player info's uiCurChapter is 0.
        // Finally the button is passed to OpenManager.CheckOpen under 30004.
        if (SingletonObject<CPlayer>.GetInst().GetCurChapter() != 0)
        {
            CBattleSceneLoading battleLoader = SingletonObject<CBattleSceneLoading>.GetInst();
            if (battleLoader.BattleType == eBattleType.Arena)
                pauseButton.SetActive(false);
            else
                pauseButton.SetActive(true);
        }
        else
            pauseButton.SetActive(true);
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiCurChapter == 0)
            pauseButton.SetActive(false);
        SingletonObject<OpenManager>.GetInst().CheckOpen(30004, pauseButton);
    }

    public override void Update()
    {
        base.Update();
        // The escort health read is throttled by m_tProtectTimer. The out values fAngle and
        // hpPercent are discarded, and only the return value reaches the bar.
        if (sceneType == eBattleType.Escort && m_tProtectTimer.IsExpired())
        {
            float fAngle, hpPercent;
            m_uiProtectederHp = SingletonObject<BattleScene>.GetInst().GetCarriageInfoReturnHPPercent(out fAngle, out hpPercent);
            protectNpcHP.SetValue(m_uiProtectederHp);
        }
        // Cooldown overlays, skills and auto-battle refresh every frame whatever the battle type.
        leftInfo.UpdateSoulCD();
        leftInfo.UpdatePetCD();
        skillBarInfo.UpdateSkill();
        autoBattle.Update();
    }

    public void ShowManager()
    {
        // The top-left root is shown first for every type. Only the Arena case hides it again.
        m_topLeftObj.SetActive(true);

        // Each case sets visibility for the same group of widgets. An unlisted battle type falls
        // to default and leaves every widget as it was.
        switch (sceneType)
        {
            case eBattleType.ClimbTower:
                autoBattle.SetUnionGuardActive(false);
                m_spUnionTowerNpc.SetActive(false);
                m_spProtectNpc.SetActive(false);
                m_gBpass.SetActive(true);
                m_towerAwardSum.ElementObj.SetActive(true);
                autoBattle.bottomLeftObj.SetActive(true);
                leftInfo.leftObj.SetActive(true);
                skillBarInfo.rightObj.SetActive(true);
                // The layer label and the "x"-prefixed award count come from ClimbTowerMediator's
                // current TowerLayer and currSweepTowerAward.
                m_labLayerTip.Text = SingletonObject<ClimbTowerMediator>.GetInst().TowerLayer.ToString();
                m_award.ElementObj.transform.parent.gameObject.SetActive(true);
                uint gold = 0;
                uint diamond = 0;
                uint exp = 0;
                CPlayer info = SingletonObject<CPlayer>.GetInst();
                protectNpcHP.SetActive(false);
                m_award.Text = "x" + SingletonObject<ClimbTowerMediator>.GetInst().currSweepTowerAward.ToString();
                // Sums the tower award dictionary into three totals by item key. Entries whose key
                // matches none of the three are ignored. The totals are only written to the debug
                // log, not shown.
                foreach (KeyValuePair<uint, uint> item in info.towerAwardDic)
                {
                    if (item.Key == 41900104)
                        exp += item.Value;
                    else if (item.Key == 41900101)
                        gold += item.Value;
                    else if (item.Key == 41900102)
                        diamond += item.Value;
                }
                Debug.Log( "gold :" + gold + "exp : " + exp + "diamond : "  + diamond );

                break;
            case eBattleType.PVE:
            case eBattleType.Activity:
                autoBattle.SetUnionGuardActive(false);
                m_spUnionTowerNpc.SetActive(false);
                m_spProtectNpc.SetActive(false);
                autoBattle.bottomLeftObj.SetActive(true);
                leftInfo.leftObj.SetActive(true);
                skillBarInfo.rightObj.SetActive(true);
                m_towerAwardSum.ElementObj.SetActive(false);
                protectNpcHP.SetActive(false);
                break;
            case eBattleType.Escort:
                autoBattle.SetUnionGuardActive(true);
                m_spUnionTowerNpc.SetActive(false);
                m_spProtectNpc.SetActive(true);
                autoBattle.bottomLeftObj.SetActive(true);
                leftInfo.leftObj.SetActive(true);
                skillBarInfo.rightObj.SetActive(true);
                protectNpcHP.SetActive(true);
                m_towerAwardSum.ElementObj.SetActive(false);
                break;
            case eBattleType.Arena:
                autoBattle.SetUnionGuardActive(false);
                m_spUnionTowerNpc.SetActive(false);
                m_spProtectNpc.SetActive(false);
                // Arena hides every HUD container, including the top-left root and the countdown.
                m_topLeftObj.SetActive(false);
                m_gBpass.SetActive(false);
                autoBattle.bottomLeftObj.SetActive(false);
                leftInfo.leftObj.SetActive(false);
                skillBarInfo.rightObj.SetActive(false);
                countDownObj.SetActive(false);
                protectNpcHP.SetActive(false);
                m_towerAwardSum.ElementObj.SetActive(false);
                break;
            case eBattleType.Wasteland:
            case eBattleType.GlobalBoss:
                autoBattle.SetUnionGuardActive(false);
                m_spUnionTowerNpc.SetActive(false);
                m_spProtectNpc.SetActive(false);
                m_towerAwardSum.ElementObj.SetActive(false);
                m_gBpass.SetActive(false);
                autoBattle.bottomLeftObj.SetActive(true);
                leftInfo.leftObj.SetActive(true);
                skillBarInfo.rightObj.SetActive(true);
                protectNpcHP.SetActive(false);
                break;
            case eBattleType.UnionTower:
                autoBattle.SetUnionGuardActive(false);
                m_spUnionTowerNpc.SetActive(true);
                m_spProtectNpc.SetActive(false);
                autoBattle.bottomLeftObj.SetActive(true);
                leftInfo.leftObj.SetActive(true);
                skillBarInfo.rightObj.SetActive(true);
                protectNpcHP.SetActive(false);
                m_towerAwardSum.ElementObj.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// arg is split on '$'. Field 0 (big) must parse as an int, or int.Parse throws. Field 1
    /// (param1) is optional and defaults to 0. ProtectNpc and MagicTower also read field 2, and
    /// ProtectNpc reads field 3, so those strings need that many fields. Nothing happens while the
    /// panel is closed.
    /// </summary>
    public void RefreshWinProgress(eBattleWinCondition winCondition, string arg)
    {
        if (!isOpen)
            return;
        string[] param = arg.Split('$');
        int big = int.Parse(param[0]);
        int param1 = 0;
        if (param.Length > 1)
        {
            param1 = int.Parse(param[1]);
        }
        // Any value other than -1 first clears every marker, the boss sprite and the container
        // through ShowControl, and the cases below re-enable what they need. A -1 keeps the
        // current markers.
        if (big != -1)
            ShowControl();
        switch (winCondition)
        {
            case eBattleWinCondition.Wave:
                m_gBpass.SetActive(true);
                if (big == -1)
                {
                    m_spLimit[3].SetActive(true);
                    m_spBpass[3].SetActive(true);
                    m_spBcao[3].SetActive(false);
                }
                else
                {
                    // Markers are right-aligned: param1 slots occupy the last param1 of the four,
                    // and the first big-1 of those are marked passed. Example: param1 = 3, big = 2
                    // shows slots 1-3, and the second loop runs i from 1 to 2 exclusive, so only
                    // slot 1 gets its pass and limit sprites. A param1 above 4 would give a
                    // negative start index.
                    for (int i = 4-param1; i < 4; i++)
                    {
                        m_spBcao[i].SetActive(true);
                        m_spLimit[i].SetActive(false);
                    }
                    for (int i = 4 - param1; i < big + 3-param1; i++)
                    {
                        m_spLimit[i].SetActive(true);
                        m_spBpass[i].SetActive(true);
                        m_spBcao[i].SetActive(false);
                    }
                }
                break;

            case eBattleWinCondition.AppointMonsterNum:
                break;

            case eBattleWinCondition.KillNpc:

                m_gBpass.SetActive(true);
                // ShowControl hid the boss when big is not -1, so it is shown again here before
                // the slots are laid out.
                if (!m_Boss.IsActive())
                {
                    m_Boss.SetActive(true);
                }
                if (big == -1)
                {
                    m_spLimit[m_spLimit.Length - 1].SetActive(true);
                    m_Boss.SetActive(true);
                    break;
                }
                else
                {
                    // Only param1 values 4, 3 and 1 lay out slots, starting at slot 0, 1 and 3
                    // respectively. Any other count shows just the container and boss. Within a
                    // layout the first big-1 used slots are marked passed. Example: param1 = 4,
                    // big = 3 marks slots 0 and 1.
                    if (param1 == 4)
                    {
                        for (int i = 0; i < param1; i++)
                        {
                            m_spLimit[i].SetActive(false);
                            m_spBcao[i].SetActive(true);
                        }
                        for (int i = 0; i < big - 1; i++)
                        {
                            m_spLimit[i].SetActive(true);
                            m_spBpass[i].SetActive(true);
                            m_spBcao[i].SetActive(false);
                            if (i == param1 - 1)
                            {
                                m_spLimit[3].SetActive(true);
                                m_Boss.SetActive(false);
                            }
                        }
                    }

                    if (param1 == 3)
                    {
                        for (int i = 0; i < param1; i++)
                        {
                            m_spLimit[i + 1].SetActive(false);
                            m_spBcao[i + 1].SetActive(true);
                        }
                        for (int i = 0; i < big - 1; i++)
                        {
                            m_spLimit[i + 1].SetActive(true);
                            m_spBpass[i + 1].SetActive(true);
                            m_spBcao[i + 1].SetActive(false);
                            if (i == big - 1)
                            {
                                m_spLimit[3].SetActive(false);
                                m_Boss.SetActive(false);
                            }
                        }
                    }
                    if (param1 == 1)
                    {
                        for (int i = 0; i < param1; i++)
                        {
                            m_spLimit[i + 3].SetActive(false);
                            m_spBcao[i + 3].SetActive(true);
                        }
                        for (int i = 0; i < big - 1; i++)
                        {
                            m_spLimit[i + 3].SetActive(true);
                            m_spBpass[i + 3].SetActive(true);
                            m_spBcao[i + 3].SetActive(false);
                            if (i == param1 - 1)
                            {
                                m_spLimit[3].SetActive(true);
                                m_Boss.SetActive(false);
                            }
                        }
                    }
                }
                break;

            case eBattleWinCondition.SurvivalTimeLimit:
                break;

            case eBattleWinCondition.ArriveAppointArea:
                break;

            case eBattleWinCondition.ProtectNpc:
                if (big == -1)
                {
                    m_spProtectNpc.SetActive(false);
                    break;
                }
                // The wave line reads as a localized prefix plus "big/param1", for example "2/5"
                // for the string "2$5$...". The count line shows field 2 as given, and field 3 is
                // formatted into the time text.
                m_lblWave.Text = CGUITextLoader.GetText(9999304) + big + "/" + param1;
                m_lblNum.Text = CGUITextLoader.GetText(9999305) + param[2];
                m_lblTime.Text = CGUITextLoader.GetTextS(9999312, param[3]);
                break;

            case eBattleWinCondition.MagicTower:
                if (big == -1)
                {
                    m_spUnionTowerNpc.SetActive(false);
                    break;
                }
                // Uses the same wave and count format as ProtectNpc, but writes to the tower
                // labels and has no time field.
                m_lblUnionTowerWave.Text = CGUITextLoader.GetText(9999304) + big + "/" + param1;
                m_lblUnionTowerNum.Text = CGUITextLoader.GetText(9999305) + param[2];
                break;
            default:
                break;
        }
    }

    public void RefreshLoseProgress(eBattleLoseCondition loseCondition, string arg)
    {
        if (!isOpen)
            return;
        switch (loseCondition)
        {
            case eBattleLoseCondition.TimeLimit:
                // The countdown is made visible on the first TimeLimit update, but never in Arena
                // battles.
                if (countDownObj != null && !countDownObj.activeSelf && SingletonObject<CBattleSceneLoading>.GetInst().BattleType!=eBattleType.Arena)
                {
                    countDownObj.SetActive(true);
                }
                // arg is a time in seconds. Example: 125.7 gives minute 2 and second (int)5.7 = 5,
                // which are zero-padded to "02" and "05". The four digit sprites are then named
                // "0", "2", "0", "5".
                float time = MyConvert_Convert.ToSingle(arg);
                string minute =((int)(time/60.0f)).ToString();
                string second = ((int)(time % 60)).ToString();
                if (minute.Length == 1)
                {
                    minute = "0" + minute;
                }
                if (second.Length == 1)
                {
                    second = "0" + second;
                }
                // Only two characters of each string are used, so a minute value of 100 or more
                // shows just its first two digits.
                for (int i = 0; i < 2; i++)
                {
                    m_SpTime[i].spriteName = minute[i].ToString();
                }
                for (int i = 2; i < 4; i++)
                {
                    m_SpTime[i].spriteName = second[i - 2].ToString();
                }
                break;
            case eBattleLoseCondition.BehitLimit:
                break;

            case eBattleLoseCondition.AvatarDead:
                break;

            case eBattleLoseCondition.NpcDead:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Hides the boss, the marker container and all three sprites in every slot. The null checks
    /// let it run before AddEvent has cached these widgets.
    /// </summary>
    public void ShowControl()
    {
        if (m_Boss != null)
        {
            m_Boss.SetActive(false);
        }
        if (m_gBpass != null)
        {
            m_gBpass.SetActive(false);
            for (int i = 0; i < m_spBcao.Length; i++)
            {
                m_spBcao[i].SetActive(false);
            }
            for (int j = 0; j < m_spBcao.Length; j++)
            {
                m_spBpass[j].SetActive(false);
            }
            for (int m = 0; m < m_spLimit.Length; m++)
            {
                m_spLimit[m].SetActive(false);
            } 
        }
    }

    public void SetBattleType(eBattleType Type = eBattleType.PVE)
    {
        // Only stores the type. It takes effect at the next Open (through ShowManager) and in the
        // following Update calls.
        sceneType = Type;
    }

    public void OnPauseButton(CButton button)
    {
        if (button == null)
            return;
        // Presses are ignored while already paused, after the game is over, or during battle when
        // the climb-tower result screen is open.
        if (SingletonObject<CGameConfig>.GetInst().Pause)
            return;
        if (SingletonObject<BattleScene>.GetInst().IsGameOver())
            return;
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Battle)
        {
            CBattleSceneLoading battleLoader = SingletonObject<CBattleSceneLoading>.GetInst();
            eBattleType battleType = battleLoader.BattleType;
            if (battleType == eBattleType.ClimbTower)
            {
                if (SingletonObject<ClimbTowerResultMediator>.GetInst().IsOpen)
                    return;
            }
        }
        //战斗暂停
        SingletonObject<PauseGameMediator>.GetInst().Open();
        // Setting the flag after opening the pause screen makes the first guard above reject
        // further presses until something clears it.
        SingletonObject<CGameConfig>.GetInst().Pause = true;
    }
}
