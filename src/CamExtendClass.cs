/*
 * Two camera effects that run through the CCameraBase state flow: Init reads parameters, Enter
 * starts the effect, UpdateMovement runs each update and Leave ends it. CDrakEffect widens the
 * camera's field of view from its current value up to a configured maximum over a configured time,
 * then leaves by itself. CLightingEffect reads bloom settings and an RGB colour and applies them
 * to a MobileBloom1 component while active. Both read their parameters by position from the
 * loader's extra-argument list, so Init must run before Enter.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// time stretch class
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CDrakEffect : CCameraBase
{
	//effect param
	private float			m_stretchTimes;//stretch time 
	private eCameraStretch	m_camStretch;
	private float			m_min;
	private float			m_max;
	private List<string >	m_list;
	private Camera			m_camera;
	private float			m_fieldOfView;

	/// <summary>
	/// init class
	/// </summary>
	public CDrakEffect()
	{
		m_CameraType		=	eCAMERATYPE.CAMERA_TYPE_DRAG_BACK;
		m_stretchTimes		=	-1.0f;
		m_max				=	-1.0f;
		m_min				=	-1.0f;
		m_list				=	new List<string>();
		m_camStretch		=	eCameraStretch.NONE;
		m_bSpecialEffect	=	false;
		m_ignoreTimeScale	=	true;
	}

	public override void Init( CCameraLoader pInfo, GameObject cameraObj ,RegisterEvent callback,params object[] args	)
	{
		base.Init( pInfo,cameraObj,callback,args );
		m_camera			=	cameraObj.camera;
		m_list				=	m_pCameraInfo.GetExtraArgToSingleList();
		// Extra args are positional: index 0 is the stretch time, 1 the minimum and 2 the maximum
		// field of view; fewer than three entries makes the list indexer throw.
		m_stretchTimes		=	MyConvert_Convert.ToSingle( m_list[0]	);                                               
		m_min				=	MyConvert_Convert.ToSingle( m_list[1]	);                                                 
		m_max				=	MyConvert_Convert.ToSingle( m_list[2]	);    
	}

	/// <summary>
	/// if Back effect, call this function
	/// </summary>
	protected override void UpdateMovement()
	{
		// m_camStretch stays NONE until Enter sets BACK and is reset by Leave, so the field of
		// view only changes between those two calls.
		if( eCameraStretch.NONE != m_camStretch )
		{
			ChangeFildOfView();
		}
	}

	/// <summary>
	/// enter state
	/// </summary>
	protected override void Enter()
	{
		//this condition in case repeat call this function
		if( eCameraStretch.NONE == m_camStretch )
		{	
			// The stretch starts from the camera's current field of view rather than m_min; m_min
			// is used only to compute the rate.
			base.Enter();
			//记录摄像机Fild值
			m_fieldOfView					=	m_camera.fieldOfView;
			//总开关
			m_camStretch					=	eCameraStretch.BACK;

			// If a drag effect reports that it is moving forward, it is force-paused when this
			// effect starts.
			CCameraBase pExistEffect = SingletonObject<CCamera>.GetInst().GetExistEffect(eCAMERATYPE.CAMERA_TYPE_DRAG);
			
			if(pExistEffect.IsForward())
				SingletonObject<CCamera>.GetInst().ForcePauseCameraEffect(eCAMERATYPE.CAMERA_TYPE_DRAG, null);
		}
	}

	/// <summary>
	/// leave state
	/// </summary>
	protected override void Leave()
	{
		m_camStretch	=	eCameraStretch.NONE;
		
		if( null != m_camera  )
		{
			// Leave snaps the field of view to m_max however far the stretch got, and m_camStretch
			// is reset first so UpdateMovement stops changing it.
			m_camera.fieldOfView	=	m_max;
		}
		else
		{
			Debug.LogError ("CDrakEffect Leave Camera is null");
		}

		base.Leave();
	}

	private void ChangeFildOfView()
	{
		if( null == m_camera )
		{
			Debug.LogError("CDrakEffect ChangeFildOfView Camera is null");
			
			SetState(eCameraState.CAMERA_STATE_LEAVE);
			
			return;
		}

		// Each update adds the rate (m_max - m_min) / m_stretchTimes, converted by
		// Timer.GetTimeForDateTime and scaled by the frame delta; with min 40, max 60 and time 2
		// the raw rate is 10.
		m_fieldOfView				+=	TimerEx.DeltaTime * Timer.GetTimeForDateTime( (m_max - m_min ) / m_stretchTimes );
		// Clamping keeps the value from passing m_max, and reaching m_max moves the effect to the
		// leave state.
		m_fieldOfView				= 	Mathf.Min(m_max,m_fieldOfView);//calUse for max value
		m_camera.fieldOfView		=	m_fieldOfView;
		
		if( m_camera.fieldOfView >= m_max	)
		{
			SetState( eCameraState.CAMERA_STATE_LEAVE );
		}
	}
}

/// <summary>
/// lighting class
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CLightingEffect : CCameraBase
{
	//effect param
	private List<string>	m_list		= new List<string>();
	private float			m_intensity = -1.0f;
	private float			m_colorMixBlend = -1.0f;
	private float			m_agonyTint	= -1.0f;
	private Color			m_color		= Color.black;
	private MobileBloom1	m_mb;
	
	public CLightingEffect()
	{
		m_CameraType			=	eCAMERATYPE.CAMERA_TYPE_LIGHTING;
		m_bSpecialEffect		=	false;
	}
	
	/// <summary>
	/// init class 
	/// </summary>
	public override void Init(CCameraLoader pInfo, GameObject cameraObj,RegisterEvent callback,params object[] args)
	{
		base.Init( pInfo,cameraObj,callback,args );
		m_list				=	m_pCameraInfo.GetExtraArgToSingleList();
		// Positional args: 0 intensity, 1 colour mix blend, 2 agony tint, and 3 to 5 red, green
		// and blue on a 0 to 255 scale; these are divided into 0 to 1 with alpha fixed at 1, so
		// 255, 128, 0 gives (1, 0.502, 0, 1).
		m_intensity			=	MyConvert_Convert.ToSingle( m_list[0]	);                                               
		m_colorMixBlend		=	MyConvert_Convert.ToSingle( m_list[1]	);                                                 
		m_agonyTint			=	MyConvert_Convert.ToSingle( m_list[2]	);      
		m_color				=	new Color(	MyConvert_Convert.ToSingle( m_list[3] ) /255.0f,
											MyConvert_Convert.ToSingle( m_list[4]) / 255.0f,	
											MyConvert_Convert.ToSingle( m_list[5]) / 255.0f	, 1.0f);
		
	}
	
	/// <summary>
	/// enter state
	/// </summary>
	protected override void Enter()
	{
		base.Enter();
		
		// The bloom component is looked up only while m_mb is null, so later Enters reuse the
		// cached reference.
		if( null == m_mb )	m_mb	= m_pCameraObj.GetComponent<MobileBloom1>();
		
		if( m_mb != null	)
		{
			m_mb.enabled		=	true;
			m_mb.intensity		=	m_intensity;
			m_mb.colorMixBlend	=	m_colorMixBlend;
			m_mb.agonyTint		=	m_agonyTint;
			m_mb.colorMix		=	m_color;
		}
		else
		{
			MyLog.Log("Can not get the MobileBloom1 form m_pCameraObj : ClightingEffect.cs  Enter() Fun");
		}
	}
	
	
	protected override void Leave()
	{
		base.Leave();


		if( m_mb != null	)
		{
			// Leave only disables the bloom; the values set in Enter stay on the component.
			m_mb.enabled		=	false;
		}
	}
}
