/*
 * Plays configured sounds and music through a Unity AudioSource as a small state machine driven by
 * repeated Update calls. The constructor looks up the sound's config, rolls a play chance and
 * starts an asynchronous load. The load callback then assigns the clip and arms a start delay.
 * Update moves from Wait to playback when that timer expires and handles the Stop and Loop states,
 * while subclasses decide what Play and Stop do. The music subclass layers a volume fade-in and
 * fade-out on top of the base Update, then either ends the track or queues it again according to
 * the loop flag.
 */
using UnityEngine;
using System;
using XLua;



    [LuaCallCSharp(GenFlag.No)]
    [Hotfix(HotfixFlag.Stateless)]
    public class CBaseAudio
    {
        protected AudioSource m_AudioSource = null;
        /// <summary>
        /// Config record for the sound ID. It is null when the ID is unknown, and in that case
        /// Update returns at once and nothing plays.
        /// </summary>
        protected CAudioLoader m_pAudioInfo = null;

        protected eAudioState m_state;
        /// <summary>
        /// One timer serves the start delay, the playback length and the loop interval. Each stage
        /// rearms it with SetTimer and Update polls IsExpired.
        /// </summary>
        protected Timer m_pTimer = null;

        protected eAudioType m_audioType = eAudioType.None;

        protected bool m_bSaveInMemory = false;
        protected bool m_bCanPlay = false;

        /// <summary>
        /// Last requested volume. It is kept even while playback is disabled so that AudioEnabled
        /// can restore it.
        /// </summary>
        protected float m_volume = 0f;

        public CBaseAudio(AudioSource source, UInt32 dwSoundID, bool bSaveInMemory, bool canPlay)
        {
            m_AudioSource = source;
            m_bSaveInMemory = bSaveInMemory;
            m_bCanPlay = canPlay;
            m_pAudioInfo = SingletonObject<CStaticDownload<CAudioLoader>>.GetInst().GetStaticInfo(dwSoundID);
            if (m_pAudioInfo == null)
            {
                MyLog.LogError("can't find audio:" + dwSoundID.ToString());
                m_pTimer = new Timer();
                m_state = eAudioState.Finish;
                return;
            }
            m_state = eAudioState.Loading;

            m_pTimer = new Timer();

            // The configured chance is divided by 100 and compared with an inclusive 0 to 100
            // roll. For example, a configured 5000 gives 50, so the clip loads only when the roll
            // is 50 or lower (51 of 101 outcomes); otherwise the audio finishes without loading.
            byte uiRandom = (byte)(m_pAudioInfo.GetRandom() / 100);
            int iResult = UnityEngine.Random.Range(0, 101);

            if (uiRandom < iResult)
            {
                m_state = eAudioState.Finish;
            }
            else
            {
                LoadHelp.LoadObject(string.Empty, m_pAudioInfo.GetPath(), ThreadPriority.Normal, LoadSoundCompleted, false, m_bSaveInMemory);
            }
        }

        /// <summary>
        /// Load callback: installs the clip, switches to Wait, starts the configured delay and sets
        /// linear rolloff between 0 and 100 units with no Doppler. If the asset is not an
        /// AudioClip, the clip becomes null and Update skips all state handling from then on.
        /// </summary>
        void LoadSoundCompleted(string interim, UnityEngine.Object asset)
        {
			if (m_pAudioInfo == null)
			{
				return;
			}

			if (null == m_AudioSource)
			{
				return;
			}

            AudioClip obj = asset as AudioClip;
            m_AudioSource.clip = obj;

            m_state = eAudioState.Wait;
            m_pTimer.SetTimer(m_pAudioInfo.GetDelayTime());

            m_AudioSource.rolloffMode = AudioRolloffMode.Linear;
            m_AudioSource.minDistance = 0;
            m_AudioSource.maxDistance = 100;
            m_AudioSource.dopplerLevel = 0;
        }

        public CAudioLoader GetAudioLoader() { return m_pAudioInfo; }

        public eAudioType AudioType
        {
            get { return m_audioType; }
        }

        public eAudioState AudioState
        {
            get { return m_state; }
        }

        public AudioSource AudioSource
        {
            get { return m_AudioSource; }
        }

        /// <summary>
        /// Reading returns the source's actual volume, which is 0 while playback is disabled.
        /// Writing always records the value but applies it only while playback is enabled.
        /// </summary>
        public float AudioVolume
        {
            get
            {
                return m_AudioSource.volume;
            }
            set
            {
                if (m_bCanPlay)
                {
                    m_volume = value;
                    m_AudioSource.volume = value;
                }
                else
                {
                    m_volume = value;
                    m_AudioSource.volume = 0;
                }
            }
        }

        public bool AudioEnabled
        {
            set
            {
                if (value)
                {
                    m_AudioSource.volume = m_volume;
                }
                else
                {
                    m_AudioSource.volume = 0;
                }

                m_bCanPlay = value;
            }
        }

        public bool IsPlay() { return ((AudioState == eAudioState.Play)); }

        public virtual void Release()
        {
            if (null != m_AudioSource && null != m_AudioSource.clip)
            {
                m_AudioSource.clip = null;
            }
        }

        public virtual void Play()
        {
        }

        public virtual void Stop()
        {
        }

        /// <summary>
        /// Runs when the Wait timer expires. It rearms the timer with the clip length so the Play
        /// state knows when to call Stop, then invokes the subclass Play.
        /// </summary>
        public void WaitToPlay()
        {
            if (null == m_AudioSource || null == m_AudioSource.clip)
            {
                MyLog.LogError(" WaitToPlay :: AudioSouce or Clip is null ! ");
                return;
            }

            float fTime = m_AudioSource.clip.length;

            // Music longer than 8 seconds stops its timer 8 seconds early so the fade-out overlaps
            // the clip's tail. A 60 second track arms 52 seconds; a 6 second track keeps 6.
            if (fTime > 8f && this is CMusic)//长尾音特殊处理
            {
                fTime -= 8f;
            }

            m_pTimer.SetTimer(fTime);
            Play();
        }

        /// <summary>
        /// Does nothing until config, source and clip all exist. Loop rearms the timer with the
        /// configured interval and returns to Wait, so a looping track replays after that gap. Stop
        /// becomes Finish one call later.
        /// </summary>
        public virtual void Update()
        {
            if (m_pAudioInfo == null)
            {
                return;
            }
			
			if (null == m_AudioSource)
			{
				return;
			}
			
			if (null == m_AudioSource.clip)
			{
				return;
			}

            switch (m_state)
            {
                case eAudioState.Loading:
                    break;

                case eAudioState.Wait:
                    if (m_pTimer.IsExpired(false) == true)
                    {
                        WaitToPlay();
                    }
                    break;

                case eAudioState.Play:
                    if (m_pTimer.IsExpired(false) == true)
                    {
                        Stop();
                    }
                    break;

                case eAudioState.Stop:
                    m_state = eAudioState.Finish;
                    break;

                case eAudioState.Loop:
                    m_pTimer.SetTimer(m_pAudioInfo.GetInterval());
                    m_state = eAudioState.Wait;
                    break;

                case eAudioState.Finish:
                    break;
            }
        }
    }



    [LuaCallCSharp(GenFlag.No)]
    [Hotfix(HotfixFlag.Stateless)]
    public class CMusic : CBaseAudio
    {
        float m_fLerpValue = 0;

        /// <summary>
        /// Fade steps are applied per Update call: fade-in takes 500 calls to go from 0 to 1 and
        /// fade-out takes 250 calls back to 0. Fade speed therefore follows how often Update runs.
        /// </summary>
        float FadeIn_Volocity = 0.002f;
        float FadeOut_Volocity = 0.004f;
        float m_fMaxVolume = 0;

        protected bool m_bHasInsertAnother = false;

        public CMusic(AudioSource source, UInt32 dwSoundID, bool canPlay) :
            base(source, dwSoundID, false, canPlay)
        {
            m_bHasInsertAnother = false;
            m_audioType = eAudioType.Music;
        }

        /// <summary>
        /// Setting either value starts a fade-out. While the value is true, that fade-out ends the
        /// track instead of looping it.
        /// </summary>
        public bool InsertAnotherMusic
        {
            get { return m_bHasInsertAnother; }
            set
            {
                m_bHasInsertAnother = value;

                Stop();
            }
        }

        /// <summary>
        /// Playback starts silent and fades towards the maximum music volume read at this moment.
        /// </summary>
        public override void Play()
        {
            m_fLerpValue = 0;
            m_AudioSource.Play();

            m_fMaxVolume = SingletonObject<CGameConfig>.GetInst().GetMaxMusicVolume();
            m_state = eAudioState.FadeIn;
        }

        //使用该方法记得设置InsertAnotherMusic为 False
        public override void Stop()
        {
            // Fades from the current volume rather than the configured maximum, so stopping mid
            // fade-in never jumps the volume upward.
            m_fMaxVolume = AudioVolume;
            m_fLerpValue = 1;
            m_state = eAudioState.FadeOut;
        }

        public override void Release()
        {
            base.Release();
        }

        public override void Update()
        {
            // The base Update runs first, so an expired Play timer has already switched the state
            // to FadeOut through Stop before this switch runs.
            base.Update();

            switch (m_state)
            {
                case eAudioState.FadeIn:
                    {
                        m_fLerpValue += FadeIn_Volocity;
                        // Lerp clamps its factor to 1. With a maximum of 0.8 the volume is 0.4
                        // after 250 calls and reaches 0.8 after 500, when the state becomes Play.
                        AudioVolume = Mathf.Lerp(0, m_fMaxVolume, m_fLerpValue);

                        if (AudioVolume >= m_fMaxVolume)
                        {
                            AudioVolume = m_fMaxVolume;
                            m_state = eAudioState.Play;
                        }
                    }
                    break;
                case eAudioState.FadeOut:
                    {
                        m_fLerpValue -= FadeOut_Volocity;
                        AudioVolume = Mathf.Lerp(0, m_fMaxVolume, m_fLerpValue);

                        // This check reads the source volume, which is 0 while playback is
                        // disabled, so a muted track completes its fade-out on the first call.
                        if (AudioVolume <= 0)
                        {
                            AudioVolume = 0;

                            // Ending here leads to Stop and then Finish in the base Update.
                            // Otherwise Loop makes the base Update wait the configured interval
                            // and play again.
                            if (m_bHasInsertAnother || !m_pAudioInfo.IsLoop())
                            {
                                m_AudioSource.Stop();
                                m_state = eAudioState.Stop;
                            }
                            else
                            {
                                m_state = eAudioState.Loop;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
