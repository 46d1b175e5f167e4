/*
 * Positional sound effect on a caller-supplied AudioSource, played at the configured maximum sound
 * volume.
 */
using UnityEngine;

[XLua.Hotfix]
[XLua.LuaCallCSharp]
public class CSound : CBaseAudio
{
    #region Constructors and Destructors
    public CSound(AudioSource source, uint dwSoundID, bool canPlay)
        : base(source, dwSoundID, true, canPlay)
    {
        m_audioType = eAudioType.Sound;
    }
    #endregion

    #region Public Methods
    public override void Play()
    {
        AudioVolume = SingletonObject<CGameConfig>.GetInst().GetMaxSoundVolume();

        // The state becomes Play even when the object is inactive and nothing actually plays.
        if (m_AudioSource.gameObject.activeSelf)
        {
            m_AudioSource.Play();
        }

        m_state = eAudioState.Play;
    }

    public override void Stop()
    {
        base.Stop();
        if (m_AudioSource != null)
        {
            m_AudioSource.Stop();

        }

        m_state = eAudioState.Stop;
    }

    public override void Release()
    {
        base.Release();
    }
    #endregion
}
