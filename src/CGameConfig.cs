using XLua;

/// <summary>
/// Settings of the running game: the pause switch the main loop obeys, the sales platform the
/// build talks to, and the volumes sound and music play at.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CGameConfig
{
    private bool m_pause;
    private float m_maxMusicVolume = 1f;
    private float m_maxSoundVolume = 1f;
    private string m_googleSecret = string.Empty;

    public void Init()
    {
        m_pause = false;
        m_maxMusicVolume = 1f;
        m_maxSoundVolume = 1f;
    }

    /// <summary>
    /// While set, ClientMain skips the UI, loading, sound, effect and scene updates.
    /// </summary>
    public bool Pause
    {
        get { return m_pause; }
        set { m_pause = value; }
    }

    /// <summary>
    /// The sales channel of this build, as the login server knows it. The overseas builds sell
    /// through Google Play or MyCard; every other build is the debug channel.
    /// </summary>
    public Protocol.EnumPlatform GetPlatform()
    {
        ClientMain main = SingletonBehaviour<ClientMain>.GetInst();
        if (main == null)
        {
            return Protocol.EnumPlatform.EnumPlatform_debug;
        }
        switch (main.PlatformType)
        {
            case eVersionPlatform.HaiwaiGoogle:
                return Protocol.EnumPlatform.EnumPlatform_google;
            case eVersionPlatform.HaiwaiMyCard:
                return Protocol.EnumPlatform.EnumPlatform_mycard;
            default:
                return Protocol.EnumPlatform.EnumPlatform_debug;
        }
    }

    /// <summary>
    /// The key the Google Play purchase check is signed with; only a Google build carries one.
    /// </summary>
    public string GoogleSecret
    {
        get { return m_googleSecret; }
        set { m_googleSecret = value ?? string.Empty; }
    }

    public float GetMaxMusicVolume()
    {
        return m_maxMusicVolume;
    }

    public float GetMaxSoundVolume()
    {
        return m_maxSoundVolume;
    }
}
