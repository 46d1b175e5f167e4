using XLua;

/// <summary>
/// The pause and settings window (panel_ui_pause), opened from the home "system" button, the
/// battle pause button and when the game goes to the background during a battle. It switches
/// music and sound, and leaves the battle (in a battle) or goes back to role selection (at home).
/// </summary>
[LuaCallCSharp]
[Hotfix]
public class PauseGameMediator : BaseMediator
{
    private CButton m_btnContinue;
    private CButton m_btnExitBattle;
    private CButton m_btnChangeRole;
    private CCheckbox m_chkMusic;
    private CCheckbox m_chkSound;

    protected override void AddEvent()
    {
        base.AddEvent();
        m_btnContinue = panel.GetElementBase("(Button)continue") as CButton;
        m_btnExitBattle = panel.GetElementBase("(Button)exitbattle") as CButton;
        m_btnChangeRole = panel.GetElementBase("(Button)changerole") as CButton;
        m_chkMusic = panel.GetElementBase("(Toggle)music") as CCheckbox;
        m_chkSound = panel.GetElementBase("(Toggle)sound") as CCheckbox;

        m_btnContinue.SetClickDelegate(OnContinueClick);
        m_btnExitBattle.SetClickDelegate(OnExitBattleClick);
        m_btnChangeRole.SetClickDelegate(OnChangeRoleClick);
        m_chkMusic.SetStateChange(OnMusicChange);
        m_chkSound.SetStateChange(OnSoundChange);
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();
        bool inBattle = InBattle;
        m_btnExitBattle.SetActive(inBattle);
        m_btnChangeRole.SetActive(!inBattle);
        CMusicManager music = SingletonObject<CMusicManager>.GetInst();
        m_chkMusic.IsChecked = music.MusicEnabled;
        m_chkSound.IsChecked = music.SoundEnabled;
    }

    private static bool InBattle
    {
        get { return SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.Battle; }
    }

    /// <summary>
    /// Back to the game: a paused battle runs on, and a newbie guide in progress takes the UI
    /// input back.
    /// </summary>
    private void OnContinueClick(CButton button)
    {
        Close();
        if (InBattle)
        {
            SingletonObject<CGameConfig>.GetInst().Pause = false;
            SingletonObject<NewBieGuidManager>.GetInst().SetNGUILayerEventActive(false);
        }
    }

    private void OnExitBattleClick(CButton button)
    {
        Close();
        SingletonObject<CGameConfig>.GetInst().Pause = false;
        SingletonObject<CPlayer>.GetInst().ExitAllBattle();
    }

    /// <summary>
    /// Drops the role on the game server and logs in again, which brings the role selection back.
    /// </summary>
    private void OnChangeRoleClick(CButton button)
    {
        Close();
        // The town is left as every way out of it does: its player and NPCs released.
        SingletonObject<HomeScene>.GetInst().Release();
        SingletonObject<CPlayer>.GetInst().ChangeRoleRequest();
        SingletonObject<LoginScene>.GetInst().HomeBackToLogin();
    }

    private void OnMusicChange(CCheckbox checkbox, bool state)
    {
        SingletonObject<CMusicManager>.GetInst().MusicEnabled = state;
    }

    private void OnSoundChange(CCheckbox checkbox, bool state)
    {
        SingletonObject<CMusicManager>.GetInst().SoundEnabled = state;
    }
}
