/*
 * Drives the weather of one scene at a time through a small state machine stepped by ForUpdate.
 * StartRain stores the transforms that the effects follow and requests Init. Init finds the
 * scene's weather objects, folds the scene loader's weather list into a bitmask, opens the
 * matching effects and starts loading their sounds. In the Update state, each tick counts down to
 * a random lightning flash and fades a plane attached to the camera. SetLeaveState closes
 * everything and passes through Leave to None, while ResetState binds the next scene and clears
 * the mask.
 */
using UnityEngine;
using XLua;
using System.Collections.Generic;
using System.Text;


/// <summary>
/// 下雨下雪管理
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class RainOrSnow : SingletonObject<RainOrSnow>
{
    #region 变量
    /// <summary>
    /// 当前气候
    /// </summary>
    eWeatherType m_weatherType;
    /// <summary>
    /// Bitwise OR of every weather type listed for the scene; the ground object and the sounds are
    /// chosen by testing bits of this mask.
    /// </summary>
    int m_werthers = 0;

    /// <summary>
    /// 下雨管理对象
    /// </summary>
    RainManage m_rainManage, m_snowManage;

    /// <summary>
    /// 场景摄像机最顶上的面片
    /// </summary>
    GameObject m_cube;
    /// <summary>
    /// Material of the flash plane; the alpha of its colour, copied from m_alpha, is what fades.
    /// </summary>
    Material m_cubeMat;

    /// <summary>
    /// 闪电alpha值
    /// </summary>
    float m_alpha = 0;
    /// <summary>
    /// 闪电的颜色
    /// </summary>
    Color m_color;
    /// <summary>
    /// 闪电的速度
    /// </summary>
    float m_speed = -1;
    /// <summary>
    /// 闪电时间
    /// </summary>
    float m_time = 0.65f;
    /// <summary>
    /// 随机闪电时间
    /// </summary>
    float m_randomThunderTime = 0;
    /// <summary>
    /// 闪电内部计时器
    /// </summary>
    float m_nowTime = 0;


    /// <summary>
    /// 下雨物体
    /// </summary>
    GameObject m_rain, m_snow, m_hail, m_other,m_ground;

    /// <summary>
    /// 下雨声音
    /// </summary>
    AudioSource m_audioSourceRain;
    /// <summary>
    /// 打雷声音
    /// </summary>
    AudioSource m_audioSourceThunder;

    /// <summary>
    /// 下雨音效
    /// </summary>
    AudioClip m_audioClipRain;
    /// <summary>
    /// 打雷音效
    /// </summary>
    AudioClip m_audioClipThunder;

    #region 场景下的气候
    GameObject m_sceneObject;
    CBaseScene m_baseScene;

    /// <summary>
    /// Targets handed to the rain and snow managers when they are opened; ResetTransform replaces
    /// them.
    /// </summary>
    Transform m_followTran, m_followCam;
    /// <summary>
    /// Path prefix of the form &lt;scene object name&gt;/weather/, under which the weather objects
    /// are looked up.
    /// </summary>
    string m_weatherName;
    #endregion

    #region 打雷处理
    StringBuilder stringBuilder = new StringBuilder();
    /// <summary>
    /// None keeps ForUpdate idle. Init runs once and moves on to Update, or to Leave when the scene
    /// has no weather. Leave falls back to None on the next tick.
    /// </summary>
    eWeatherState m_state = eWeatherState.None;
    /// <summary>
    /// Integer bounds for redrawing the wait between flashes; the scene loader can replace them
    /// with a two-entry list.
    /// </summary>
    int m_minRandom = 0;
    int m_maxRandom = 10;

    private enum eWeatherState
    {
        None = 0,
        Init = 1,
        Update = 2,
        Leave = 3,
    }


    #endregion
    #endregion

    #region 初始化
    void Init()
    {
        // Without a scene nothing is set up and ForUpdate stays idle.
        if (m_baseScene == null)
        {
            m_state = eWeatherState.None;
            m_werthers = 0;
            return;
        }

        m_sceneObject = m_baseScene.SceneObject;

        // If the scene object is missing, the lookup is skipped and the object fields keep
        // whatever they held before.
        if (m_sceneObject)
        {
            stringBuilder = new StringBuilder();
            stringBuilder.Append(m_sceneObject.name);
            stringBuilder.Append("/weather/");
            m_weatherName = stringBuilder.ToString();

            GetWerthers();
        }

        //获取场景天气
        List<int> werthers = m_baseScene.GetSceneLoader().GetWeatherType();
        // A missing list, or a list holding only 0, means no weather. The mask is zeroed before
        // SetLeaveState, so its sound loop stops nothing.
        if (werthers == null)
        {
            m_state = eWeatherState.None;
            m_werthers = 0;
            SetLeaveState();
            return;
        }
        else
        {
            //没有下雨天气
            int count = werthers.Count;
            if (count == 1 && werthers[0] == 0)
            {
                m_state = eWeatherState.None;
                m_werthers = 0;
                SetLeaveState();
                return;
            }
        }
        // m_werthers is ORed onto here, not reset; it starts at zero only after ResetState or an
        // early exit. m_weatherType keeps the last listed type, so for a list of RAIN then THUNDER
        // the mask holds both bits and m_weatherType is THUNDER.
        for (int i = 0; i < werthers.Count; i++)
        {
            m_weatherType = (eWeatherType)werthers[i];
            m_werthers |= werthers[i];
        }
        if ((m_werthers & (int)eWeatherType.RAIN) == (int)eWeatherType.RAIN)
        {
            if (m_ground != null)
                m_ground.SetActive(true);
        }
        else
        {
            if (m_ground != null)
                m_ground.SetActive(false);
        }

        //下雷时间的随机量
        List<int> randoms = m_baseScene.GetSceneLoader().GetThunderRandom();
        // Any other list length keeps the current range, which is 0 to 10 at first.
        if (randoms != null && randoms.Count == 2)
        {
            m_minRandom = randoms[0];
            m_maxRandom = randoms[1];
        }

        // Effects are opened before the sounds are requested, because LoadSoundComplete drops a
        // rain or snow clip unless that object's RainManage is already open.
        OpenOrCloseWeatherType(m_werthers, true);

        //初始化天气音效
        GetWeatherSound();

        m_state = eWeatherState.Update;
    }
    #endregion
    #region 获取天气对象
    void GetWerthers()
    {
        #region 雨
        stringBuilder = new StringBuilder(m_weatherName);
        stringBuilder.Append("rain");
        m_rain = GameObject.Find(stringBuilder.ToString());
        #endregion

        #region 雪
        stringBuilder = new StringBuilder(m_weatherName);
        stringBuilder.Append("snow");
        m_snow = GameObject.Find(stringBuilder.ToString());
        #endregion

        #region 雹
        stringBuilder = new StringBuilder(m_weatherName);
        stringBuilder.Append("hail");
        m_hail = GameObject.Find(stringBuilder.ToString());
        #endregion

        #region 迷雾笼罩（BOSs出场状态）
        stringBuilder = new StringBuilder(m_weatherName);
        stringBuilder.Append("other");
        m_other = GameObject.Find(stringBuilder.ToString());
        #endregion

        #region 雨中的地面
        stringBuilder = new StringBuilder(m_weatherName);
        stringBuilder.Append("ground");
        m_ground = GameObject.Find(stringBuilder.ToString());
        #endregion
    }
    #endregion

    #region 打开或关闭天气
    /// <summary>
    /// 打开或关闭天气
    /// </summary>
    /// <param name="type">天气类型</param>
    /// <param name="isopen">是否打开</param>
    void OpenOrCloseWeatherType(int type, bool isopen)
    {
        // Every enum member that shares a bit with the mask is opened or closed in turn; a member
        // equal to zero never passes the > 0 test.
        eWeatherType[] werthers = (eWeatherType[])System.Enum.GetValues(typeof(eWeatherType));
        int count = werthers.Length;
        for (int i = 0; i < count; ++i)
        {
            if ((werthers[i] & (eWeatherType)type) > 0)
            {
                OpenOrCloseWeatherType(werthers[i], isopen);
            }
        }
    }

    /// <summary>
    /// 打开或关闭指定的天气
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isopen"></param>
    bool OpenOrCloseWeatherType(eWeatherType type, bool isopen)
    {
        bool result = false;

        switch (type)
        {
            case eWeatherType.RAIN:
                if (m_rain != null)
                {
                    // The manager is reused if present and otherwise added, and it is set to fixed
                    // density, speed and range on every open or close.
                    m_rainManage = m_rain.GetComponent<RainManage>();
                    if (m_rainManage == null)
                    {
                        m_rainManage = m_rain.AddComponent<RainManage>();
                    }
                    m_rainManage.m_density = 1;
                    m_rainManage.m_speed = 10;
                    m_rainManage.m_rainRange = RainManage.eRainRange.Small;
                    if (isopen)
                    {
                        m_rainManage.OpenRain(m_followTran, m_followCam, "resources/effect/other/weather_rain.x");
                    }
                    else
                    {
                        m_rainManage.CloseRain();
                    }
                    // The result only reports whether the object exists, so thunder always returns
                    // false.
                    result = true;
                }
                break;
            case eWeatherType.SNOW:
                if (m_snow != null)
                {
                    m_snowManage = m_snow.GetComponent<RainManage>();
                    if (m_snowManage == null)
                    {
                        m_snowManage = m_snow.AddComponent<RainManage>();
                    }
                    m_snowManage.m_density = 1;
                    m_snowManage.m_speed = 10;
                    m_snowManage.m_rainRange = RainManage.eRainRange.Small;

                    if (isopen)
                    {
                        m_snowManage.OpenRain(m_followTran, m_followCam, "resources/effect/other/weather_snow.x");
                    }
                    else
                    {
                        m_snowManage.CloseRain();
                    }
                    result = true;
                }
                break;
            case eWeatherType.HAIL:
                if (m_hail != null)
                {
                    result = true;
                    m_hail.SetActive(isopen);
                }
                break;
            case eWeatherType.OTHER:
                if (m_other)
                {
                    result = true;
                    m_other.SetActive(isopen);
                }
                break;
            case eWeatherType.THUNDER:
                if (isopen)
                {
                    // Opening thunder turns on the flash logic in UpdateFuntion. With m_time at
                    // 0.65 the speed is about 1.54 alpha per second, so a flash that starts at 0.5
                    // fades out in about 0.33 seconds. Closing thunder leaves the speed as it is.
                    m_speed = 1 / m_time;
                    CreateCameraCoverPlane();
                }
                m_nowTime = 0;
                // The first wait is drawn as a float between 2 and 10 seconds; later waits come
                // from the integer range in UpdateFuntion.
                m_randomThunderTime = Random.Range(2f, 10f);
                break;
        }
        return result;
    }
    #endregion

    #region 打雷
    public void Thunder()
    {
        if (m_state != eWeatherState.Update)
        {
            return;
        }

        if (!m_cube)
        {
            CreateCameraCoverPlane();
        }
        // Each flash starts again at half alpha rather than full, and the thunder clip plays with
        // it.
        m_alpha = 0.5f;

        PlayWeatherSound(eWeatherType.THUNDER);
    }
    #endregion

    #region 创建闪电的物体
    void CreateCameraCoverPlane()
    {
        Shader shader = DynamicShader.GetShader("MyMobile/Color/Add");
        // Without the shader, no plane or material is made, and UpdateFuntion then returns before
        // fading because m_cubeMat is null.
        if (!shader)
        {
            return;
        }

        // An existing plane is kept along with its material, so calls from both Thunder and the
        // thunder opening create only one.
        if (m_cube)
        {
            return;
        }

        m_cubeMat = new Material(shader);
        m_color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        m_alpha = 0;
        m_cubeMat.color = m_color;

        Transform camTransform = SingletonObject<CCamera>.GetInst().GetCameraObj().transform;

        // The cube is made a child of the camera, placed 1.55 units along the camera's local z
        // axis in self space, so the flash moves with the camera.
        m_cube = SingletonObject<WeatherCommon>.GetInst().CreateUnityObject(PrimitiveType.Cube, m_cubeMat,
            new Vector3(0.0f, 0.0f, 1.55f), Quaternion.Euler(0.0f, 0.0f, 180.0f), new Vector3(2.4f, 1.5f, 1.5f),
            camTransform, Space.Self);
    }
    #endregion
    #region 更新函数
    public void ForUpdate()
    {
        if (m_state == eWeatherState.None)
        {
            return;
        }


        switch (m_state)
        {
            case eWeatherState.Init:
                Init();
                break;
            case eWeatherState.Update:
                UpdateFuntion();
                break;
            case eWeatherState.Leave:
                LeaveFuntion();
                break;
            default:
                break;
        }

    }

    void UpdateFuntion()
    {
        //当闪电的速度小于0时-不执行闪电渐变粒子效果
        if (m_speed <= 0)
        {
            // m_speed stays at or below zero until thunder is opened, and SetLeaveState sets it
            // back to -1, so only thunder weather reaches the code below.
            return;
        }

        // A wait shorter than one flash is redrawn and this frame is skipped. Random.Range with
        // ints excludes the maximum, so the default range 0 to 10 gives 0 to 9 whole seconds, and
        // a draw of 0 is redrawn on the next frame.
        if (m_randomThunderTime < m_time)
        {
            m_randomThunderTime = UnityEngine.Random.Range(m_minRandom, m_maxRandom);
            return;
        }

        //打雷
        m_nowTime += TimerEx.DeltaTime;

        // When the wait runs out, the timer restarts with a new wait and a flash begins; the fade
        // below already applies in the same frame.
        if (m_nowTime > m_randomThunderTime)
        {
            m_nowTime = 0;
            m_randomThunderTime = UnityEngine.Random.Range(m_minRandom, m_maxRandom);
            Thunder();
        }



        if (!m_cubeMat)
        {
            return;
        }

        if (m_alpha <= 0)
        {
            return;
        }

        // At 60 frames per second the alpha drops by about 0.026 each frame, so a flash starting
        // at 0.5 lasts about 19 or 20 frames.
        m_alpha = Mathf.Clamp01(m_alpha - TimerEx.DeltaTime * m_speed);
        m_color.a = m_alpha;
        m_cubeMat.color = m_color;
    }

    void LeaveFuntion()
    {
        // LeaveFuntion itself closes nothing; objects, sounds and the flash are shut down in
        // SetLeaveState.
        m_state = eWeatherState.None;
    }
    #endregion

    //重置场景，场景释放时触发-重新初始化天气状态
    public void ResetState(CBaseScene scene)
    {
        // Leaving here only sets None. The mask is zeroed so the next Init builds it from the new
        // scene's list alone, and StartRain must follow for the weather to start.
        if (m_state != eWeatherState.None)
        {
            LeaveFuntion();
        }
        m_baseScene = scene;
        m_werthers = 0;
    }

    /// <summary>
    /// 离开天气
    /// </summary>
    public void SetLeaveState()
    {
        m_state = eWeatherState.Leave;
        m_nowTime = 0;
        m_randomThunderTime = 0;
        // Zero alpha is written to the material so that no half-faded flash stays on screen, and
        // an m_speed of -1 stops all flash logic in UpdateFuntion.
        m_alpha = 0;
        m_speed = -1;
        m_color.a = m_alpha;

        if (m_cubeMat)
        {
            m_cubeMat.color = m_color;
        }
        if (m_ground)
        {
            m_ground.SetActive(false);
        }
        else {
            Debug.Log("ground is null");
        }
        m_weatherName = string.Empty;
        // Only m_weatherType, the last listed type, is closed as an object here; OpenOrCloseAll
        // then stops the sounds of every type in the mask.
        OpenOrCloseWeatherType(m_weatherType, false);
        OpenOrCloseAll(false);
        // With the rain manager dropped, ResetTransform does nothing until rain is opened again.
        m_rainManage = null;
    }

    /// <summary>
    /// 开始下雨
    /// </summary>
    /// <param name="followTran"></param>
    /// <param name="cameraTran"></param>
    public void StartRain(Transform followTran, Transform cameraTran)
    {
        m_followTran = followTran;
        m_followCam = cameraTran;
        m_state = eWeatherState.Init;
    }

    #region 获取加载完成后的声音资源
    /// <summary>
    /// 获取加载完成后的声音资源（多个资源）
    /// </summary>
    void GetWeatherSound()
    {
        List<string> soundInfo = m_baseScene.GetSceneLoader().GetWeatherSound();
        int cout = soundInfo.Count;
        string[] soundId = null;
        string intrm = "";
        uint chunkID = 0;
        CAudioLoader staticLoader = null;
        for (int i = 0; i < cout; ++i)
        {
            // Each entry is expected as <weather type>~<audio chunk id>. Entries without exactly
            // one separator, or whose chunk id has no audio info, are skipped.
            soundId = soundInfo[i].Split(new char[] { '~' });

            if (soundId.Length != 2)
            {
                continue;
            }

            intrm = soundId[0];
            chunkID = MyConvert_Convert.ToUInt32(soundId[1]);

            staticLoader = SingletonObject<CStaticDownload<CAudioLoader>>.GetInst().GetStaticInfo(chunkID);
            if (staticLoader == null)
            {
                continue;
            }

            // The type text travels with the load and comes back as the first argument of
            // LoadSoundComplete.
            LoadHelp.LoadObject(intrm, staticLoader.GetPath(), ThreadPriority.Normal, LoadSoundComplete, false, true);
        }
    }
    #endregion

    #region 加载完成后-设置声音音效
    /// <summary>
    /// 加载完成后-设置声音音效
    /// </summary>
    /// <param name="interim"></param>
    /// <param name="asset"></param>
    void LoadSoundComplete(string interim, Object asset)
    {
        // The returned text is read as a weather type number; if the asset is not an AudioClip,
        // clip is null.
        int type = MyConvert_Convert.ToInt32(interim);
        AudioClip clip = asset as AudioClip;
        switch ((eWeatherType)type)
        {
            case eWeatherType.RAIN:
                if (!m_rain)
                {
                    return;
                }
                RainManage rain = m_rain.GetComponent<RainManage>();
                if (rain == null || !rain.Open)
                {
                    return;
                }

                m_audioClipRain = clip;
                if ((m_werthers & (int)eWeatherType.RAIN) > 0)
                {
                    // The first AudioSource on the ClientMain object is reused only while it has
                    // no clip; otherwise a new one is added, so rain and thunder get separate
                    // sources.
                    m_audioSourceRain = SingletonBehaviour<ClientMain>.GetInst().GetComponent<AudioSource>();
                    if (m_audioSourceRain == null || m_audioSourceRain.clip != null)
                    {
                        m_audioSourceRain = SingletonBehaviour<ClientMain>.GetInst().gameObject.AddComponent<AudioSource>();
                    }
                    m_audioSourceRain.clip = clip;
                    m_audioSourceRain.loop = true;
                    PlayWeatherSound(eWeatherType.RAIN);
                }
                break;
            case eWeatherType.THUNDER:
                // The thunder source does not loop and is not played here; Thunder plays it once
                // per flash.
                m_audioClipThunder = clip;
                if ((m_werthers & (int)eWeatherType.THUNDER) > 0)
                {
                    m_audioSourceThunder = SingletonBehaviour<ClientMain>.GetInst().GetComponent<AudioSource>();
                    if (m_audioSourceThunder == null || m_audioSourceThunder.clip != null)
                    {
                        m_audioSourceThunder = SingletonBehaviour<ClientMain>.GetInst().gameObject.AddComponent<AudioSource>();
                    }
                    m_audioSourceThunder.clip = clip;
                    m_audioSourceThunder.loop = false;
                    m_audioSourceThunder.playOnAwake = false;
                }
                break;
            case eWeatherType.SNOW:
                if (!m_snow)
                {
                    return;
                }
                RainManage rainsnow = m_snow.GetComponent<RainManage>();
                if (rainsnow == null || !rainsnow.Open)
                {
                    return;
                }

                // Snow uses the same clip and source fields as rain.
                m_audioClipRain = clip;
                if ((m_werthers & (int)eWeatherType.SNOW) > 0)
                {
                    m_audioSourceRain = SingletonBehaviour<ClientMain>.GetInst().GetComponent<AudioSource>();
                    if (m_audioSourceRain == null || m_audioSourceRain.clip != null)
                    {
                        m_audioSourceRain = SingletonBehaviour<ClientMain>.GetInst().gameObject.AddComponent<AudioSource>();
                    }
                    m_audioSourceRain.clip = clip;
                    m_audioSourceRain.loop = true;
                    PlayWeatherSound(eWeatherType.SNOW);
                }
                break;
            default:
                break;
        }
    }
    #endregion

    #region 播放声音
    /// <summary>
    /// 播放声音
    /// </summary>
    void PlayWeatherSound(eWeatherType type)
    {
        // Nothing plays while music is disabled in CMusicManager.
        if (!SingletonObject<CMusicManager>.GetInst().MusicEnabled)
        {
            return;
        }

        switch (type)
        {
            case eWeatherType.RAIN:
                // Looping sources start only when silent, so repeated calls do not restart them,
                // whereas the thunder source plays on every call.
                if (m_audioSourceRain && !m_audioSourceRain.isPlaying)
                {
                    m_audioSourceRain.Play();
                }
                break;
            case eWeatherType.THUNDER:
                if (m_audioSourceThunder)
                {
                    m_audioSourceThunder.Play();
                }
                break;
            case eWeatherType.SNOW:
                if (m_audioSourceRain && !m_audioSourceRain.isPlaying)
                {
                    m_audioSourceRain.Play();
                }
                break;
            default:
                break;
        }
    }
    #endregion

    #region 关闭声音
    /// <summary>
    /// 关闭声音
    /// </summary>
    void CloseSound(eWeatherType type)
    {
        switch (type)
        {
            case eWeatherType.RAIN:
                if (m_audioSourceRain && m_audioSourceRain.isPlaying)
                {
                    m_audioSourceRain.Stop();
                }
                break;
            case eWeatherType.THUNDER:
                if (m_audioSourceThunder)
                {
                    m_audioSourceThunder.Stop();
                }
                break;
            case eWeatherType.SNOW:
                if (m_audioSourceRain && m_audioSourceRain.isPlaying)
                {
                    m_audioSourceRain.Stop();
                }
                break;
            default:
                break;
        }
    }
    #endregion

    #region 打开或关闭所有天气的声音
    /// <summary>
    /// 打开或关闭所有天气的声音
    /// </summary>
    /// <param name="open"></param>
    public void OpenOrCloseAll(bool open)
    {
        eWeatherType[] werthers = (eWeatherType[])System.Enum.GetValues(typeof(eWeatherType));
        int count = werthers.Length;
        for (int i = 0; i < count; ++i)
        {
            if ((werthers[i] & (eWeatherType)m_werthers) > 0)
            {
                if (open)
                {
                    // Opening skips thunder, which is heard only together with a flash; closing
                    // stops thunder as well.
                    if (werthers[i] == eWeatherType.THUNDER) continue;
                    PlayWeatherSound(werthers[i]);
                }
                else
                {
                    CloseSound(werthers[i]);
                }
            }
        }
    }
    #endregion
    #region 重新设置下雨位置
    public void ResetTransform(Transform followGameObject, Transform folllowCamera)
    {
        // Only the rain manager is moved, and the new targets are stored only when that manager
        // exists.
        if (m_rainManage != null)
        {
            m_followTran = followGameObject;
            m_followCam = folllowCamera;
            m_rainManage.ResetTransform(followGameObject, folllowCamera);
        }
    }
    #endregion
}
