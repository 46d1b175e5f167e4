/*
 * Loads a game scene by ID and sets it up. Init reads scene and map data from static tables, then
 * starts the scene load, the music and the story check. LoadSceneCompleted then sets layers,
 * colliders and the camera, prepares the triggers under the __UDT__ object, and saves the current
 * fog and lightmaps. LoadUIScene can place a UI scene on top; its two callbacks apply fog from the
 * table and then a lightmap, and ExitUIScene restores the saved values. ActiveDynamic later
 * switches triggers by name, and Release takes the scene down and empties the shared factory
 * caches.
 */
using UnityEngine;
using System.Collections.Generic;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CBaseScene
{
	protected CSceneLoader m_pSceneInfo;
	protected CObject m_pSceneObj;
	protected CSceneInfoLoader m_pSceneLoaderInfo;
	protected uint m_cameraID;
    protected GameObject m_udtObj;
    protected Transform m_groupFather;
    /// <summary>
    /// Filled with the BoxColliders of guangmu objects as they are created. Emptied each time
    /// LoadUDTModeObject runs.
    /// </summary>
    protected List<BoxCollider> m_guangmuList = new List<BoxCollider>();
	
	/// <summary>
	/// Shared by every collider named "dimian" in LoadSceneCompleted. Init sets its friction to
	/// zero and its bounciness to 0.2.
	/// </summary>
	private PhysicMaterial m_phyMat = new PhysicMaterial ("PhysicMaterial");
	private PlatformMove m_platformMove;
	
	/// <summary>
	/// Fog settings saved after the main scene loads. ExitUIScene reapplies them after a UI scene
	/// has changed the fog.
	/// </summary>
	private stSceneFog m_pFog;
	private LightmapData[] m_lightmapData;
	/// <summary>
	/// Holds the current UI scene request, so that the load and lightmap callbacks can read its ID,
	/// position, callbacks and interim string.
	/// </summary>
	private stUIScene m_pUIScene;
    private Camera uiSceneCam = null;
	
	public CBaseScene (){}
	
	public CSceneInfoLoader PSceneLoaderInfo
	{
		get{ return m_pSceneLoaderInfo; }
	}
	
	public uint CameraID
	{
		get{ return m_cameraID; }
	}
	
	public virtual void Init(uint uiSceneID)
	{
	    Reuse();
		
		m_phyMat.dynamicFriction = 0f;
		m_phyMat.staticFriction = 0f;
		m_phyMat.bounciness = 0.2f;

		// The scene ID gives a map ID, and the map ID gives the loader with the path, music and
		// camera data. If that loader is null, an error is logged and loading goes on: the path
		// becomes "resources/scenes/scene/.scene", the music ID is 0, and m_cameraID keeps its
		// earlier value.
		m_pSceneInfo = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(uiSceneID);
		uint mapID = m_pSceneInfo.GetMapInfo();
		
		m_pSceneLoaderInfo = SingletonObject<CStaticDownload<CSceneInfoLoader>>.GetInst().GetStaticInfo(mapID);

        string strSceneName = string.Empty; uint nMusicID = 0;
		
		if(m_pSceneLoaderInfo != null)
		{
            strSceneName = m_pSceneLoaderInfo.GetPath();
            nMusicID = m_pSceneLoaderInfo.GetMusicTypeID();
            m_cameraID = m_pSceneLoaderInfo.GetCameraID();
        }
		else
		{
			MyLog.LogError("CBaseSceneLoading::Init()  CSceneInfoLoader is null");
		}
		m_pSceneObj = new CObject("resources/scenes/scene/" + strSceneName + ".scene");
		m_pSceneObj.ObjectType = eObjectType.Scene;
		// The callback is set before LoadObject is called, so LoadSceneCompleted is ready when the
		// load finishes.
		m_pSceneObj.CallBack = LoadSceneCompleted;
		m_pSceneObj.LoadObject();
		//music
		SingletonObject<CMusicManager>.GetInst().CreateMusic(nMusicID);
		//story
		SingletonObject<CStoryManage>.GetInst().CheckState();
		SingletonObject<CCamera>.GetInst().PauseAllNpc = false;
	}
	
	/// <summary>
	/// Clears the scene data and scene object before Init fills them again. It is virtual, so
	/// derived scenes can reset more state here.
	/// </summary>
	protected virtual void Reuse()
	{
        m_pSceneInfo = null;
        m_pSceneObj = null;
	}
	
	public CSceneLoader GetSceneLoader()
	{
		return m_pSceneInfo;
	}
	
	protected virtual void LoadSceneCompleted(GameObject o, params object[] args)
	{
	    //尝试获取触发器
	    m_udtObj = GameObject.Find("__UDT__");

	    if (ClientMain.IsSupportShadowRunTime)
	    {
            // GetComponentsInChildren includes o itself, which is why o is skipped. Only the first
            // other child whose name contains the root's name gets a ReceiverEx, because of the
            // break.
            Transform[] transChilds = o.GetComponentsInChildren<Transform>(true);
            int count = transChilds.Length;
            string name = o.name;

            for (int i = 0; i < count; i++)
            {
                if(transChilds[i].gameObject != o && transChilds[i].name.Contains(name))
                {
                    //这里添加身上的ReceiverEx
                    transChilds[i].gameObject.AddComponent<ReceiverEx>();
                    break;
                }
            }
        }
	    if (m_udtObj != null)
	    {
            // Hands the "Boundaries" child and layer 15 to Common.SetObjectAlllayer, then builds
            // the Zones triggers.
            m_groupFather = m_udtObj.transform.FindChild("Boundaries");
	        if (m_groupFather != null)
	        {
	            Common.SetObjectAlllayer(m_groupFather.gameObject, 15);
	        }

            LoadUDTModeObject(m_udtObj.transform);
	    }

        Transform boundaries = o.transform.Find("pengzhuang_zong");
		if(boundaries != null)
		{
		    // Looks only at direct children of "pengzhuang_zong". Names containing "dimian" go to
		    // layer 10 and get the shared physics material. All other children go to layer 15.
		    for (int i = 0, max = boundaries.childCount; i < max; i++)
		    {
		        Transform trans = boundaries.GetChild(i);
		        if (trans.name.Contains("dimian"))
		        {
		            trans.gameObject.layer = 10;

		            if (null != trans.GetComponent<BoxCollider>())
		            {
		                //we only handle Y axle translation and scaling
		                if (trans.localEulerAngles.y != 0)
		                {
		                    MyLog.LogWarning(" transform name : " + trans.name + " localEulerAngel Y axle is not correct.");
		                }
		                else
		                {
		                    float height = 20;
		                    // The box is stretched to height 20 and moved down by half the height
		                    // it gains. Example: a local scale y of 2 gives a shift of 20/2 - 2/2
		                    // = 9 along trans.up, so the box grows downward.
		                    trans.localPosition -= trans.up*(height/2 - trans.localScale.y/2);
		                    trans.localScale = new Vector3(trans.localScale.x, height, trans.localScale.z);
		                }
		            }
		            else if (null != trans.GetComponent<MeshCollider>())
		            {
		                
		            }
		            Collider pCollider = trans.GetComponent<Collider>();
		            if (null != pCollider)
		            {
		                pCollider.material = m_phyMat;
		            }
		        }
		        else
		        {
		            trans.gameObject.layer = 15;
		        }
		    }
		}
		
		
		PlatformMove[] platForms = o.GetComponentsInChildren<PlatformMove>();
		// Only the first PlatformMove found is kept; it is put on layer 10.
		if(platForms.Length > 0)
		{
            m_platformMove = platForms[0];
            m_platformMove.gameObject.layer = 10;
		}
		
		Transform mainCame = o.transform.Find("Main Camera");
		if(mainCame != null)
		{
			SingletonObject<CCamera>.GetInst().EnterScene(mainCame.gameObject, m_cameraID);
		}
		
		// Saved after the scene's own RenderSettings and lightmaps are active, so ExitUIScene can
		// return to them.
		m_pFog = new stSceneFog();
		m_pFog.m_mode = RenderSettings.fogMode;
		m_pFog.m_color = RenderSettings.fogColor;
		m_pFog.m_density = RenderSettings.fogDensity;
		m_pFog.m_linearStart = RenderSettings.fogStartDistance;
		m_pFog.m_linearEnd = RenderSettings.fogEndDistance;
		
		m_lightmapData = LightmapSettings.lightmaps;

	    DynamicShader.ReplaceUnSupportShader(o);


        SingletonObject<RainOrSnow>.GetInst().ResetState(this);
    }

    /// <summary>
    /// 扩展场景动态阻断
    /// </summary>
    public void ActiveDynamic(string name, bool bActive)
    {
        if (null == m_udtObj)
        {
            return;
        }

        // Builds the path "Zones/<trigger father>/<name>". Names containing "guangmu" switch
        // through CGuangmuBehaviour, names containing "chuansong" set the object active, and any
        // other name has no effect.
        string fatherName = m_pSceneInfo.GetTriggerFatherName();
        var transform = m_udtObj.transform.Find("Zones/"+ fatherName + "/" + name);
        if (null == transform)
        {
            MyLog.LogError("map:" + m_pSceneInfo.GetKey() + " can't find dynamic:" + name);
            return;
        }

        if (name.Contains("guangmu"))
        {
            var guangmu = transform.GetComponent<CGuangmuBehaviour>();
            if (guangmu != null) guangmu.Active(bActive);
        }
        else if(name.Contains("chuansong"))
        {
            transform.gameObject.SetActive(bActive);
        }
    }
	
	/// <summary>
	/// Searches under the loaded scene root, not the UDT object that FindTrigger uses.
	/// </summary>
	public Transform FindChild(string name)
	{
		GameObject obj = m_pSceneObj.GetObj();
		Transform trans = obj.transform.Find(name);
		return trans;
	}
	
	public GameObject FindTrigger(string name)
	{
        if (null == m_udtObj)
        {
            return null;
        }

	    // "0" and the empty string count as no trigger and return null.
	    if (name.CompareTo("0") == 0 || name.CompareTo(string.Empty) == 0)
	    {
	        return null;
	    }

        string path = "Zones/" + m_pSceneInfo.GetTriggerFatherName() + "/" + name;
        Transform trans = m_udtObj.transform.Find(path);
        if (null == trans)
        {
            return null;
        }
        return trans.gameObject;
	}
	
	/// <summary>
	/// Gives the same result as GetSceneObj: null while no scene object exists.
	/// </summary>
	public GameObject SceneObject { get {
			if(m_pSceneObj == null)
			{
				return null;
			}
			return m_pSceneObj.GetObj();
		}
	}
	
	public void LoadUIScene(uint uiSceneID, Vector3 position, LoadDelegate callback, string interim, LoadDelegate loadCallBack = null)
	{
		CUISceneLoader pInfo = SingletonObject<CStaticDownload<CUISceneLoader>>.GetInst().GetStaticInfo(uiSceneID);
		// An unknown ID returns without loading and leaves the earlier m_pUIScene in place.
		if(pInfo == null)
		{
			return;
		}
		m_pUIScene = new stUIScene();
		m_pUIScene.uiSceneID = uiSceneID;
		m_pUIScene.position = position;
		m_pUIScene.callback = callback;
		m_pUIScene.loadComplete = loadCallBack;
		m_pUIScene.interim = interim;
		// Loaded on layer 10 at the given position, with IsMemoryFactory set. The loadCallBack
		// runs once the object is loaded; callback runs later, after the lightmap is applied.
		m_pUIScene.pScene = new CObject(pInfo.GetScenePath());
		m_pUIScene.pScene.Layer = 10;
		m_pUIScene.pScene.Name = "UiScene";
		m_pUIScene.pScene.CallBack = LoadUISceneCompleted;
		m_pUIScene.pScene.IsMemoryFactory = true;
		m_pUIScene.pScene.ObjectType = eObjectType.UiScene;
		m_pUIScene.pScene.BornPosition = position;
		m_pUIScene.pScene.LoadObject();
	}
	
	public void ExitUIScene()
	{
		// SetFog always turns fog on, because the saved fog holds no on/off flag.
		SetFog(m_pFog);
		ResetLightmap();
		if(m_pUIScene.pScene != null)
		{
			m_pUIScene.pScene.DestroyGameObject(eObjectDestroyType.Memory);
			// Setting pScene to null makes a lightmap callback that arrives late return early.
			m_pUIScene.pScene = null;
			
		}
        if (uiSceneCam != null)
            uiSceneCam = null;
    }
	
	public void ResetLightmap()
	{
		LightmapSettings.lightmaps = m_lightmapData;
	}
	
	private void LoadUISceneCompleted(GameObject o, params object[] args)
	{
		// Reads the table again using the stored ID. The fog colour string is split on
		// SceneDefine.START_FALG by Common.GetColor.
		CUISceneLoader pInfo = SingletonObject<CStaticDownload<CUISceneLoader>>.GetInst().GetStaticInfo(m_pUIScene.uiSceneID);
		if(pInfo == null)
		{
			return;
		}
		stSceneFog fog = new stSceneFog();
		fog.m_mode = (FogMode)pInfo.GetFogMode();
		fog.m_color = Common.GetColor(pInfo.GetFogColor(), new char[]{SceneDefine.START_FALG});
		fog.m_density = pInfo.GetFogDensity();
		fog.m_linearStart = pInfo.GetFogStart();
		fog.m_linearEnd = pInfo.GetFogEnd();
		SetFog(fog);
		
		AudioListener[] listeners = o.GetComponentsInChildren<AudioListener>();
		// Turns off every AudioListener inside the UI scene.
		for(int i = 0, max = listeners.Length; i < max; i++)
		{
            listeners[i].enabled = false;
		}

	    DynamicShader.ReplaceUnSupportShader(o);

        // loadComplete runs before the lightmap is requested. The camera is looked up only the
        // first time and stays cached until ExitUIScene.
        if (m_pUIScene.loadComplete != null)
	    {
	        m_pUIScene.loadComplete(m_pUIScene.interim, m_pUIScene.pScene.gameCObject);
	    }
		
		LoadHelp.LoadObject(string.Empty, pInfo.GetLightmapPath(), ThreadPriority.High, LoadLightmapCompleted);
		if(uiSceneCam == null)
			uiSceneCam = o.transform.FindChild("Main Camera").gameObject.GetComponent<Camera>();
	}
	
	private void LoadLightmapCompleted(string interim, Object asset)
	{
		if(m_pUIScene.pScene == null)
		{
			return;
		}
		LightMapAsset lightMapAsset = asset as LightMapAsset;
		// The count comes from lightmapFar, and far and near maps are paired by index.
		// lightmapNear must therefore have at least as many entries.
		int count = lightMapAsset.lightmapFar.Length;
		LightmapData[] data = new LightmapData[count];
		for(int i = 0; i < count; i++)
		{
			LightmapData _data = new LightmapData();
			_data.lightmapFar = lightMapAsset.lightmapFar[i];
			_data.lightmapNear = lightMapAsset.lightmapNear[i];
			data[i] = _data;			
		}
		LightmapSettings.lightmaps = data;
		
		if(m_pUIScene.callback != null)
		{
			m_pUIScene.callback(m_pUIScene.interim, m_pUIScene.pScene.gameCObject);
		}
	}
	
	private void SetFog(stSceneFog fog)
	{
		RenderSettings.fog = true;
		RenderSettings.fogMode = fog.m_mode;
		RenderSettings.fogColor = fog.m_color;
		RenderSettings.fogDensity = fog.m_density;
		RenderSettings.fogStartDistance = fog.m_linearStart;
		RenderSettings.fogEndDistance = fog.m_linearEnd;
	}
	
	public virtual void Update()
	{
        SingletonObject<RainOrSnow>.GetInst().ForUpdate();
 	}
	
	public GameObject GetSceneObj()
	{
		if(m_pSceneObj == null)
			return null;
		return m_pSceneObj.GetObj();
	}
	
	/// <summary>
	/// Leaves the camera, unloads the scene with UnloadAll, destroys the UDT root, then releases
	/// the particles and clears the shared factory caches. The UI scene is not touched here.
	/// </summary>
	public virtual void Release()
	{
        SingletonObject<CCamera>.GetInst().LeaveScene();

        if (m_pSceneObj != null)
		{
			m_pSceneObj.DestroyGameObject(eObjectDestroyType.UnloadAll);
		}

	    if (null != m_udtObj)
	    {
            Object.Destroy(m_udtObj);
	    }

		SingletonObject<CParticleManager>.GetInst().Release();
		
		SingletonObject<PartnerFactory>.GetInst().ClearAllMemory();
		SingletonObject<TextureFactory>.GetInst().ClearAllMemory();
		SingletonObject<HomeAvatarFactory>.GetInst().ClearAllMemory();

        SingletonObject<WeaponFactory>.GetInst().ClearAllMemory();
	}

    private void LoadUDTModeObject(Transform objTran)
    {
        Transform zones = objTran.FindChild("Zones");
        if (null == zones)
        {
            return;
        }

        string fatherName = m_pSceneInfo.GetTriggerFatherName();
        Transform triggerFather = null;
        Transform actorFather;
        int num = zones.childCount;
        // Keeps the Zones child whose name equals the trigger father name and turns off all the
        // others. If several children match, the last one is kept.
        for (int i = 0; i < num; ++i)
        {
            actorFather = zones.GetChild(i);
            if (actorFather.name.Equals(fatherName))
            {
                triggerFather = actorFather;
            }
            else
            {
                actorFather.gameObject.SetActive(false);
            }
        }

        if (null == triggerFather)
        {
            return;
        }


        num = triggerFather.childCount;
        List<Transform> guangmu = new List<Transform>();
        List<Transform> chuansongmen = new List<Transform>();
        m_guangmuList.Clear();

        for (int i = 0; i < num; ++i)
        {
            actorFather = triggerFather.GetChild(i);
            
            //强制机关处理
            if (actorFather.name.Contains("guangmu"))
            {
                guangmu.Add(actorFather);
            }
            //传送门处理
            else if (actorFather.name.Contains("chuansong"))
            {
                chuansongmen.Add(actorFather);
            }
        }

        for (int i=0; i < guangmu.Count; ++i)
        {
            // The placeholder's name is passed as the interim string, so the completion callback
            // can find the placeholder again through FindTrigger.
            LoadHelp.LoadObject(guangmu[i].name, "resources/effect/other/other_guangmu.x", ThreadPriority.Normal, LoadUDTModeObjectCompleted, false, true);
        }
        for (int i = 0; i < chuansongmen.Count; ++i)
        {
            LoadHelp.LoadObject(chuansongmen[i].name, "resources/effect/other/other_chuansongmen.x", ThreadPriority.Normal, LoadUDTModeObjectCompleted, false, true);
        }

        SingletonObject<CMechanismManage>.GetInst().Init(triggerFather, 2048);
    }

    private void LoadUDTModeObjectCompleted(string interim, Object assect)
    {
        if (assect == null)
        { return; }

        GameObject transDest = FindTrigger(interim);
        if (null == transDest)
        {
            return;
        }

        // The copy takes the placeholder's parent, local transform values and name, and the
        // placeholder is destroyed. SetActive(true) runs before AddComponent, so
        // CGuangmuBehaviour.Awake has already set MyBoxCollider when it is read.
        GameObject goOther = Object.Instantiate(assect) as GameObject;
        goOther.SetActive(true);
        DynamicShader.ReplaceUnSupportShader(goOther);

        Transform transOther = goOther.transform;

        transOther.parent = transDest.transform.parent;
        transOther.localPosition = transDest.transform.localPosition;
        transOther.localRotation = transDest.transform.localRotation;
        transOther.localScale = transDest.transform.localScale;
        transOther.name = transDest.name;
        Object.Destroy(transDest);

        //增加动态开启光幕处理逻辑
        if (goOther.name.Contains("guangmu"))
        {
            var guang = goOther.AddComponent<CGuangmuBehaviour>();
            m_guangmuList.Add(guang.MyBoxCollider);

            Common.SetObjectAlllayer(goOther, 15);

            Renderer[] trans = goOther.GetComponentsInChildren<Renderer>();
            for (int i = 0, max = trans.Length; i < max; i++)
            {
                trans[i].gameObject.AddComponent<SceneDynamicHide>();
            }
        }
        //传送门处理
        else if (goOther.name.Contains("chuansong"))
        {
            Renderer[] trans = goOther.GetComponentsInChildren<Renderer>();
            for (int i = 0, max = trans.Length; i < max; i++)
            {
                trans[i].gameObject.AddComponent<SceneDynamicHide>();
            }
        }
    }

    /// <summary>
    /// Returns null before a UI scene has loaded and after ExitUIScene.
    /// </summary>
    public Camera UISceneCamera()
    {
        return uiSceneCam;
    }
}
