/*
 * Singleton that owns the game's music, positional sounds and UI sounds. Init must run first: it
 * creates a persistent object with three music AudioSources and makes sure the given object has an
 * AudioListener. Music and positional sounds share one dictionary, keyed by an increasing counter.
 * UI sounds sit in a separate dictionary keyed by sound id. Each Update ticks every entry,
 * collects those in the Finish state and then releases and removes them.
 */
using System.Collections.Generic;
using UnityEngine;

[XLua.Hotfix]
[XLua.LuaCallCSharp]
public class CMusicManager : SingletonObject<CMusicManager>
{
    #region Private Members

    /// <summary>
    /// Counter behind GetEmptyIndex. The first key it hands out is 1.
    /// </summary>
    uint m_nIndex = 0;

    GameObject m_musicSourceObj = null;

    bool m_musicEnabled = false;

    bool m_soundEnabled = false;

    Dictionary<uint, CBaseAudio> m_AudioDict = new Dictionary<uint, CBaseAudio>();

    Dictionary<uint,CUISound> m_UIAudioDict = new Dictionary<uint,CUISound>();

    List<uint> m_DestorySoundList = new List<uint>();

    /// <summary>
    /// Three shared music sources that Init creates. CreateMusic only uses one that is not playing.
    /// </summary>
    AudioSource[] m_createMusic = new AudioSource[3];

    #endregion

    #region Constructors and Destructors

    #endregion

    #region Public Methods

    /// <summary>
    /// 初始音乐管理器
    /// </summary>
    /// <param name="go">应用程序GameRoot.gameObject地址</param>
    public void Init(GameObject go)
    {
        //初始化音乐管理器控制状态
        m_musicEnabled = true;

        m_soundEnabled = true;

        m_musicSourceObj = new GameObject("MusicSource");

        //在进入新场景时，不销毁播放音乐的gameobject
        Object.DontDestroyOnLoad(m_musicSourceObj);

        //创建多个AudioSource对象
        for (int i = 0, icount = this.m_createMusic.Length; i < icount; i++)
        {
            //获取audiosource组件
            AudioSource source = m_musicSourceObj.AddComponent<AudioSource>();

            this.m_createMusic[i] = source;
        }

        // The listener goes on the object passed in, and is added only when that object has none.
        AudioListener audioListener = go.GetComponent<AudioListener>();

        //判断当前对象是否含有听觉监听器
        if (null == audioListener)
        {
            //若没有则创建一个听觉监听器
            audioListener = go.AddComponent<AudioListener>();
        }
    }

    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="dwAudioID">音乐资源的ID</param>
    public void CreateMusic(uint dwAudioID)
    {
        //确保了场景中音乐的唯一性
        foreach (CBaseAudio i in m_AudioDict.Values)
        {
            if (i.AudioType == eAudioType.Music)
            {
                CMusic temp = i as CMusic;
                temp.InsertAnotherMusic = true;
            }
        }
        //获取要插入的下一个序列号
        uint nKey = GetEmptyIndex();

        // Audio id 1001 is stored under its own id instead of a fresh key, unless that key is
        // already present, since Dictionary.Add throws on a duplicate key.
        if (dwAudioID == 1001u && !m_AudioDict.ContainsKey(dwAudioID))
        {
            nKey = dwAudioID;
        }
        //遍历音乐队列
        for (int i = 0, icount = this.m_createMusic.Length; i < icount; i++)
        {
            AudioSource sourc = m_createMusic[i];

            //判断此队列是否正在播放音乐
            if (sourc.isPlaying == false)
            {
                CMusic music = new CMusic(sourc, dwAudioID, m_musicEnabled);

                m_AudioDict.Add(nKey, music);

                break;
            }
        }

    }

    public CSound CreateSound(GameObject gameobj, uint uiSoundID)
    {
        if (!m_soundEnabled)
        {
            return null;
        }

        if (null == gameobj)
        {
            return null;
        }

        //获取要插入的下一个序列号
        uint nKey = GetEmptyIndex();

        CSound sound = null;

        // Reuses the first AudioSource under gameobj that has no clip. Only when there is none is
        // a new source added to gameobj itself.
        AudioSource[] Sources = gameobj.GetComponentsInChildren<AudioSource>();

        for (int i = 0, icount = Sources.Length; i < icount; i++)
        {
            if (Sources[i].clip == null)
            {
                sound = new CSound(Sources[i], uiSoundID, m_soundEnabled);
                m_AudioDict.Add(nKey, sound);
                break;
            }
        }

        if (sound == null)
        {
            AudioSource source = gameobj.AddComponent<AudioSource>();

            sound = new CSound(source, uiSoundID, m_soundEnabled);

            m_AudioDict.Add(nKey, sound);
        }

        return sound;
    }

    public void CreateSound(uint uiSoundID)
    {
        if (!m_soundEnabled)
        {
            return;
        }

        // Keeps one UI sound per id. Further requests for an id already held do nothing.
        if (!m_UIAudioDict.ContainsKey(uiSoundID))
        {
            CUISound sound = null;
            
                sound = new CUISound(uiSoundID, true);

                m_UIAudioDict.Add(uiSoundID, sound);            
        }
    }

    public void StopAllMusic()
    {
        foreach (KeyValuePair<uint, CBaseAudio> pair in m_AudioDict)
        {
            if (pair.Value.AudioType == eAudioType.Music)
            {
                pair.Value.Stop();
            }

        }
    }
    public void StopUISound()
    {
        foreach (KeyValuePair<uint, CUISound> pair in m_UIAudioDict)
        {
            pair.Value.Releace();

        }
        // Clearing after release lets the next CreateSound for the same id load it again.
        m_UIAudioDict.Clear();
    }

    /// <summary>
    /// Reaches only the entries that exist now. A CSound created later takes its volume from the
    /// game config when it plays.
    /// </summary>
    public void SetVolume(eAudioType type,float volume)
    {
        foreach (KeyValuePair<uint, CBaseAudio> pair in m_AudioDict)
        {
            if (pair.Value.AudioType == type)
            {
                pair.Value.AudioVolume = volume;
            }

        }

    }

    /// <summary>
    /// 开启或关闭音乐
    /// </summary>
    public bool MusicEnabled
    {
        get { return m_musicEnabled; }
        // New music reads m_musicEnabled when it is created, so storing the value keeps later
        // music in line with this setting.
        set
        {
            foreach (CBaseAudio audio in m_AudioDict.Values)
            {
                //只处理音乐
                if (audio.AudioType == eAudioType.Music)
                {
                    audio.AudioEnabled = value;
                }
            }
            m_musicEnabled = value;
        }
    }

    /// <summary>
    /// 开启或关闭音效
    /// </summary>
    public bool SoundEnabled
    {
        get { return m_soundEnabled; }
        // Only controls whether new sounds are created. Sounds that already exist keep their
        // state.
        set { m_soundEnabled = value; }
    }

    /// <summary>
    /// 获取空索引
    /// </summary>
    /// <returns></returns>
    public uint GetEmptyIndex()
    {
        m_nIndex = m_nIndex + 1;

        return m_nIndex;
    }

    /// <summary>
    /// 移除一个资源
    /// </summary>
    /// <param name="dwIndex">音频资源的索引</param>
    public void RemoveSound(uint dwIndex)
    {
        if (m_AudioDict.ContainsKey(dwIndex))
        {
            m_AudioDict[dwIndex].Release();

            m_AudioDict.Remove(dwIndex);
        }

        return;
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Release()
    {
        // UI sounds in the separate dictionary are left alone here; StopUISound frees those.
        foreach (KeyValuePair<uint, CBaseAudio> pair in m_AudioDict)
        {
            pair.Value.Release();
        }

        m_AudioDict.Clear();

        m_DestorySoundList.Clear();
    }

    /// <summary>
    /// 系统更新，驱动CMusicManager实例的工作状态
    /// </summary>
    public void Update()
    {
        //判断音频字典不为空
        if (m_AudioDict.Count > 0)
        {
            // Finished keys are collected first and removed after the loop, because removing from
            // a Dictionary while enumerating it throws.
            foreach (KeyValuePair<uint, CBaseAudio> pair in m_AudioDict)
            {
                pair.Value.Update();

                if (pair.Value.AudioState == eAudioState.Finish)
                {
                    m_DestorySoundList.Add(pair.Key);
                }
            }

        }

        int count = m_DestorySoundList.Count;

        for (int i = 0; i < count; ++i)
        {
            RemoveSound(m_DestorySoundList[i]);
        }

        if (count > 0)
        {
            m_DestorySoundList.Clear();
        }
    }
    #endregion
    /// <summary>
    /// Returns null when the id was never requested or StopUISound has cleared it. The clip inside
    /// may still be null until its load completes.
    /// </summary>
    public CUISound GetUISound(uint uindex)
    {
        CUISound sound = null;

        m_UIAudioDict.TryGetValue(uindex, out sound);

        return sound;
    }
}
