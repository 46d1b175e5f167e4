/*
 * Drives one step of the newbie guide: ShowGuid reads a CGuidLoader, places the highlight effect
 * button over a world position, a skill button or the vigor bar, and sets the tip text, camera
 * effect, particles and ground effect. Update sorts mouse input into a swipe, double click, click
 * or held press. CheckTouchPosition compares that input with the target parsed from guidTargetArgs
 * and then moves, attacks, rolls, grabs or charges through BattleGuide and Avatar. BattleGuide
 * reports back through OnGuideHandler, which ends the guide or frees control. Timed callbacks are
 * kept by index in two fields, and Close removes them along with every effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class NewBieGuidMediator : BaseMediator
{
	private CButton m_btnEffect;
	private CLabel m_labTip;
	private GameObject m_centerObj;
	private CGuidLoader m_guidLoader;
	public delegate void OnGuidFinished();
	public OnGuidFinished onGuidFinished;
    private NewBieGuidManager m_NewBieGuidManager;
	/// <summary>
	/// Largest horizontal distance, checked with Common.GetHorizontalDis, between the touched world
	/// point and the guide target for Move, Attack, Dodge and Charge to accept the touch.
	/// </summary>
	private const float m_errorRadius = 500.0f;
	/// <summary>
	/// Largest angle in degrees between the swipe direction and the on-screen direction from the
	/// avatar to the target for a Crawl swipe to count.
	/// </summary>
	private const float m_errorAngle = 15.0f;
	/// <summary>
	/// Set in the Charge branch of CheckTouchPosition to the charge skill's last time plus 0.1.
	/// </summary>
	Timer m_skillTimer = new Timer();
	
	private Vector3 m_downPos;
	private Vector3 m_upPos;
	private float m_fUpTime;
	private float m_fDownTime;
	/// <summary>
	/// Two releases closer together than this, times Common.TimeScale, count as a double click; at
	/// TimeScale 1, releases 0.15 s apart give DoubleClick.
	/// </summary>
	private readonly float INTERVAL_TIME = 0.2f;
	
	private eGuidOperatingType guidOperatingType;
	private float lastTime = 0;
	/// <summary>
	/// Set once the guide effect has loaded and cleared when the Charge guide is handled; Update
	/// only reports Press while it is true.
	/// </summary>
	private bool m_bstartCheckCharge = false;
	/// <summary>
	/// Indices returned by UnityCallBackManager.AddCallBack; 0 means no callback is registered,
	/// which Close relies on before removing.
	/// </summary>
	private uint m_fristCallBackIndex = 0;
	private uint m_sceondCallBackIndex = 0;
	/// <summary>
	/// Charge progress: Start arms the charge, End means the charge skill has been fired and the
	/// mediator is waiting for it to finish, and None means the charge step is done.
	/// </summary>
	enum eChargeType
	{
		None = 0,
		Start = 1,
		End = 2,
	}
	
	private eChargeType chargeType = eChargeType.None;
	private NewBieCameraEffect m_NewBieCameraEffect;
	/// <summary>
	/// Once LoadOpenFunComplete sets this, ShowGuid no longer plays the open-function effect for
	/// later guides and goes straight to the guide effect.
	/// </summary>
	private bool isLoadOpenFunc = false;
	
	public bool IsLoadOpenFunc{
		set{
			isLoadOpenFunc = value;
		}
		get{
			return isLoadOpenFunc;
		}
	}
	
	protected override void AddEvent ()
	{
		base.AddEvent ();
		m_btnEffect = panel.GetElementBase("(Button)effect") as CButton;
		m_labTip = panel.GetElementBase("(Label)texttip") as CLabel;
		m_centerObj = panel.ElementObj.transform.FindChild("center").gameObject;
	}
	
	public override void Open ()
	{
		base.Open ();
        m_NewBieGuidManager = SingletonObject<NewBieGuidManager>.GetInst();
        // Turns off the panel root's collider when it has one, then shows the guide the manager
        // currently holds.
        BoxCollider coi = panel.ElementObj.GetComponent<BoxCollider>();
        if (coi != null)
        {
            coi.enabled = false;
        }
		ShowGuid(m_NewBieGuidManager.guidLoader);
	}
	
	public override void Close (CButton source = null)
	{
		base.Close (source);

		// Puts the effect button back under the center object and frees its particle and effect
		// object. It then resets the tip, release time and charge state, frees the camera effect,
		// removes pending callbacks and the ground effect, so the next ShowGuid starts from a
		// clean state.
		m_btnEffect.ElementObj.transform.parent = m_centerObj.transform;
		m_btnEffect.ReleaceParticle(eObjectDestroyType.Memory);
		if(m_btnEffect.EffectObj != null)
		{
			m_btnEffect.EffectObj.Release(eObjectDestroyType.Memory);
			m_btnEffect.EffectObj = null;
		}
		m_labTip.Text = string.Empty;
		m_fUpTime = 0;
		chargeType = eChargeType.None;
		if(m_NewBieCameraEffect != null)
			m_NewBieCameraEffect.Release();
		if(m_fristCallBackIndex != 0)
			SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_fristCallBackIndex);
		if(m_sceondCallBackIndex != 0)
			SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_sceondCallBackIndex);
		m_fristCallBackIndex = 0;
		m_sceondCallBackIndex = 0;
		ReleaseParticle();
	}

	public void ShowGuid(CGuidLoader loader)
	{
		if(!isOpen)
		{
			Open();
		}
        
        // For these three guide ids BattleGuide is put into Wait before the guide is shown.
        if(loader.guidId == 10004 || loader.guidId == 10006 || loader.guidId == 10008)
        {
            SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Wait;
        }
        // Replaces any earlier handler, so only the current mediator receives BattleGuide's state
        // reports.
        SingletonObject<BattleGuide>.GetInst().GuideHandler = new GuideStateHandler(OnGuideHandler);
		m_guidLoader = loader;
		// For world targets the args are "x~y~z", so "12.5~0~-3" becomes (12.5, 0, -3). For OpenUI
		// they are two parts, the second being an element name.
		string callArgs = loader.guidTargetArgs;
		Vector3 tempPos = Vector3.zero;
		// The branch is chosen by the manager's guidTarget, not by the loader. Every world target
		// attaches the position-tracking component, and Charge also arms chargeType.
		switch(m_NewBieGuidManager.guidTarget)
		{
		case eGuidTarget.Attack:
			tempPos = SplitStrToVector3(callArgs, '~');
			AddUpdataPosComponent(tempPos);
			break;
		case eGuidTarget.Charge:
			chargeType = eChargeType.Start;
			tempPos = SplitStrToVector3(callArgs, '~');
			AddUpdataPosComponent(tempPos);
			break;
		case eGuidTarget.Crawl:
			tempPos = SplitStrToVector3(callArgs, '~');
			AddUpdataPosComponent(tempPos);
			break;
		case eGuidTarget.Dodge:
			tempPos = SplitStrToVector3(callArgs, '~');
			AddUpdataPosComponent(tempPos);
			break;
		case eGuidTarget.Move:
			tempPos = SplitStrToVector3(callArgs, '~');
			AddUpdataPosComponent(tempPos);
			break;
		case eGuidTarget.OpenUI:
			string[] strs = callArgs.Split(new char[]{'~'});
			// A malformed OpenUI argument returns early, so the tip, camera effect and particles
			// are not set up for this guide.
			if(strs.Length != 2)
			{
				MyLog.LogError("error loader");
				return;
			}
			string elementName = strs[1];
            // Finds the skill button whose ElementName matches and stops the world-tracking
            // component so it cannot overwrite the placement. The button is briefly moved under
            // its panel's root so its localPosition is in panel space, that position is copied to
            // the effect button, and the original parent is restored. If several buttons match,
            // the last one wins.
            if (m_guidLoader.guidId == 10003)
            {
                //目标位置技能：10003
                SkillButtonComponent[] tempComponent = skillButtonsComponent();
                for (int i = 0, count = tempComponent.Length; i < count; ++i)
                {
                    if (tempComponent[i] != null && tempComponent[i].GetSkillButton().ElementName == elementName)
                    {
                        NewBieUIEffectUpdatePos coi = m_btnEffect.ElementObj.GetComponent<NewBieUIEffectUpdatePos>();
                        if (coi != null)
                        {
                            coi.enabled = false;
                        }
                        Transform tempNewBieTrans = tempComponent[i].GetSkillButton().ElementObj.transform.parent;
                        tempComponent[i].GetSkillButton().ElementObj.transform.parent = tempComponent[i].GetSkillButton().ParentPanel.ElementObj.transform;
                        m_btnEffect.ElementObj.transform.localPosition = tempComponent[i].GetSkillButton().ElementObj.transform.localPosition;
                        tempComponent[i].GetSkillButton().ElementObj.transform.parent = tempNewBieTrans;
                    }
                }
            }
            break;
            
        case eGuidTarget.Tutorials://引导靠近
            // Same placement as the skill-button case, but over the vigor bar, done only for
            // guides 10005 and 10007.
            if (m_guidLoader.guidId == 10005 || m_guidLoader.guidId == 10007)
            {
                CProgressBar progressBar = vigorBar;
                NewBieUIEffectUpdatePos coi = m_btnEffect.ElementObj.GetComponent<NewBieUIEffectUpdatePos>();
                if (coi != null)
                {
                    coi.enabled = false;
                }
                Transform tempNewBieTrans = progressBar.ElementObj.transform.parent;
                progressBar.ElementObj.transform.parent = progressBar.ParentPanel.ElementObj.transform;
                m_btnEffect.ElementObj.transform.localPosition = progressBar.ElementObj.transform.localPosition;
                progressBar.ElementObj.transform.parent = tempNewBieTrans;
            }
            break;
		}
		string tipText = m_guidLoader.guidTipText;
		// An empty tip leaves the label as it was; Close is what clears it.
		if(!string.IsNullOrEmpty(tipText))
        {
			m_labTip.Text = tipText;
        	m_labTip.ElementObj.transform.localPosition = m_guidLoader.guidTipTextPos;
        }
		if(m_guidLoader.guidNeedCameraEffect == 1)
		{
			m_NewBieCameraEffect = new NewBieCameraEffect(MyCamera, Vector2.one, Vector2.zero, new Color(0, 0, 0, 0), m_btnEffect);
		}
		// Entry 0 of openFunEffect equal to 1 means the open-function effect with id at entry 1
		// plays first and LoadOpenFunComplete swaps in the guide effect later. The list therefore
		// needs two entries in that case and at least one always.
		List<uint> openFunEffectArray = new List<uint>();
		openFunEffectArray = loader.openFunEffect;
		if(openFunEffectArray[0] == 1 && !isLoadOpenFunc)
		{
			m_btnEffect.CreateParticle(openFunEffectArray[1], LoadOpenFunComplete, loader.openFunEffect[1], loader.guidEffectID);
		}else{
			m_btnEffect.CreateParticle(loader.guidEffectID, onEffectLoadComplete, loader.guidEffectID, false);
		}
        // tempPos is still zero for OpenUI and Tutorials, so there the ground effect is created at
        // the origin; any earlier ground effect is freed first.
        if (m_guidLoader.guidePixiemodelres != 0)
        {
            ReleaseParticle();
            groudEffect = SingletonObject<CParticleManager>.GetInst().CreateGroundEffect(m_guidLoader.guidePixiemodelres, tempPos, Vector3.zero, true);
        }

	}
	/// <summary>
	/// args arrive as (open-function effect id, guide effect id), as passed to CreateParticle in
	/// ShowGuid. The flag is set even when the id is 0. With an effect time of 2.0, ShowSkill runs
	/// at 1.0 and the guide effect replaces the open-function effect at 2.0.
	/// </summary>
	private void LoadOpenFunComplete(params object[] args)
	{
		isLoadOpenFunc = true;
		uint randId = (uint)args[0];
		uint effectId = (uint)args[1];
		bool isShowEffectAndSkill = true;
		
		if(randId == 0)
			return ;
		CUIEffectLoader info = SingletonObject<CStaticDownload<CUIEffectLoader>>.GetInst().GetStaticInfo(randId);
		m_fristCallBackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(info.time / 2f, ShowSkill, null);
		m_sceondCallBackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(info.time, PlayeOpenFuncFinised, effectId, isShowEffectAndSkill);
	}
	private void ShowSkill(params object[] args)
	{
		// The skill panel is refreshed only for guide 10003; the callback then removes its own
		// registration by index.
		if(m_guidLoader.guidId == 10003)
		{
			SingletonObject<Avatar>.GetInst().UpdateSkillPanel();
		}
		SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_fristCallBackIndex);
	}
	
	private void PlayeOpenFuncFinised(params object[] args)
	{
		// An effect id of 0 returns early, leaving the open-function particle in place and the
		// second callback registered.
		uint effectId = (uint)args[0];
		bool isShowEffectAndSkill = (bool)args[1];
		if(effectId == 0)
			return ;
		m_btnEffect.ReleaceParticle(eObjectDestroyType.Memory);
		if(isShowEffectAndSkill)
			SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_sceondCallBackIndex);
		m_btnEffect.CreateParticle(effectId, onEffectLoadComplete, null);
	}
	private void onEffectLoadComplete(params object[] args)
	{
		// A Crawl guide tilts the effect by -20 degrees around z; every other guide resets its
		// rotation. Reaching this method enables Press detection in Update.
		bool isCrawl = m_NewBieGuidManager.guidTarget == eGuidTarget.Crawl ? true : false;
		if(m_btnEffect.EffectObj != null && m_btnEffect.EffectObj.EffectObj != null)
        {
			if(isCrawl)
				m_btnEffect.EffectObj.EffectObj.transform.eulerAngles = new Vector3(0 ,0 , -20);
			else
				m_btnEffect.EffectObj.EffectObj.transform.eulerAngles = Vector3.zero;
        	m_btnEffect.EffectObj.EffectObj.transform.localScale = Vector3.one;
        }
		m_bstartCheckCharge = true;
		
	}

	void AddUpdataPosComponent(Vector3 tempPos)
	{
		// The component is reused if present and always re-enabled, because the OpenUI and
		// Tutorials branches may have disabled it.
		NewBieUIEffectUpdatePos coi = m_btnEffect.ElementObj.GetComponent<NewBieUIEffectUpdatePos>();
		if(coi == null)
		{
			coi = m_btnEffect.ElementObj.AddComponent<NewBieUIEffectUpdatePos>();
		}
		coi.worldPos = tempPos;
		coi.m_transform = m_btnEffect;
		coi.enabled = true;
	}
	
	protected Vector3 SplitStrToVector3(string arg, char separator)
	{
		// Needs exactly three parts; any other count logs and returns Vector3.zero. float.Parse
		// throws on a non-numeric part and uses the current culture's number format.
		string[] strs = arg.Split(new char[]{separator});
		if(strs.Length != 3)
		{
			MyLog.LogError(" TransToVector3 error,strs.Length != 3:" + arg);
			return Vector3.zero;
		}
		float x = float.Parse(strs[0]);
		float y = float.Parse(strs[1]);
		float z = float.Parse(strs[2]);
		return new Vector3(x, y, z);
	}
	
	public override void Update ()
	{
		// While paused, nothing runs, including base.Update.
		if(SingletonObject<CGameConfig>.GetInst().Pause) return;
		base.Update ();
		// A press starting over NGUI is not recorded, so its release is measured against the
		// previous down position.
		if(Input.GetKeyDown(KeyCode.Mouse0) && !SingletonObject<UIManager>.GetInst().MouseInNGUI())
		{
			m_fDownTime = TimerEx.CurTime;
			m_downPos = Input.mousePosition;
		}
		if(Input.GetKeyUp(KeyCode.Mouse0))
		{
			m_upPos = Input.mousePosition;
			// A release more than 100 pixels from the press is a swipe. For example, down at
			// (100,100) and up at (250,100) gives 150. Otherwise the time since the previous
			// release decides between DoubleClick and Click, and m_fUpTime is only updated after
			// that check.
			if(Vector3.Distance(m_upPos, m_downPos) > 100)
			{
				guidOperatingType = eGuidOperatingType.Swap;
				CheckTouchPosition(m_NewBieGuidManager.guidTarget);
			}else if((TimerEx.CurTime - m_fUpTime) < INTERVAL_TIME * Common.TimeScale)
			{
				guidOperatingType = eGuidOperatingType.DoubleClick;
				CheckTouchPosition(m_NewBieGuidManager.guidTarget);
			}else
			{
				guidOperatingType = eGuidOperatingType.Click;
				CheckTouchPosition(m_NewBieGuidManager.guidTarget);
			}
			m_fUpTime = TimerEx.CurTime;
			// Each release re-arms the charge and puts BattleGuide back into Wait, so the next
			// hold can fire the charge skill again.
			if(m_NewBieGuidManager.guidTarget == eGuidTarget.Charge)
			{
				chargeType = eChargeType.Start;
				SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Wait;
			}
		}
		// Reported on every frame the button is held outside NGUI, but only after the guide effect
		// has loaded.
		if(Input.GetKey(KeyCode.Mouse0) && !SingletonObject<UIManager>.GetInst().MouseInNGUI() && m_bstartCheckCharge)
		{
			guidOperatingType = eGuidOperatingType.Press;
			CheckTouchPosition(m_NewBieGuidManager.guidTarget);
		}
	}
	
	private void OnGuideHandler(eGuidTarget state)
	{
		// Attack, Move and Charge end the guide; Move leaves control locked, while the other
		// handled states free it. Charge also stops Press detection.
		switch(state)
		{
		case eGuidTarget.Attack:
			m_NewBieGuidManager.ExitNewGuid();
			SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Free;
			break;
		case eGuidTarget.Move:
			m_NewBieGuidManager.ExitNewGuid();
			SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Lock;
			break;
		case eGuidTarget.Dodge:
			SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Free;
			break;
		case eGuidTarget.Tutorials:
			SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Free;
			break;
		case eGuidTarget.Crawl:
			SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Free;
			break;
		case eGuidTarget.Charge:
			m_bstartCheckCharge = false;
			m_NewBieGuidManager.ExitNewGuid();
			SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Free;
			break;
		}
	}
	
	void CheckTouchPosition(eGuidTarget targetType)
	{
		RaycastHit raycastHit;
		Camera m_cam = SingletonObject<CCamera>.GetInst().GetCamera();
		var ray = m_cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		Vector3 wordPosition = Vector3.zero;
		// Casts up to 1000 units with 1024 as the layer mask. On a miss, ScreenToWorldPoint with
		// depth 0 gives a point on the camera itself.
		if(Physics.Raycast(ray, out raycastHit, 1000, 1024))
		{
			wordPosition = raycastHit.point;
		}
		else
		{
			wordPosition = m_cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		}
		switch(targetType)
		{
		case eGuidTarget.Move:
			Vector3 guidPosition = SplitStrToVector3(m_guidLoader.guidTargetArgs, '~');
			// A touch within m_errorRadius of the target remembers it, asks BattleGuide to move
			// there with onFinishMove as the completion callback, locks control, unpauses the Move
			// step and clicks the avatar toward the target.
			if(Common.GetHorizontalDis(guidPosition, wordPosition) <= m_errorRadius)
			{
				MyLog.Log("开始移动" + guidOperatingType);
				tempTargetPos = guidPosition;
				SingletonObject<BattleGuide>.GetInst().SetMove(onFinishMove, guidPosition);
				SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Lock;
				SingletonObject<BattleGuide>.GetInst().Pause(eGuidTarget.Move, false, false);
				SingletonObject<Avatar>.GetInst().OnClick(guidPosition);
			}
			break;
		case eGuidTarget.Attack:
			guidPosition = SplitStrToVector3(m_guidLoader.guidTargetArgs, '~');
			if(Common.GetHorizontalDis(guidPosition, wordPosition) <= m_errorRadius)
			{
				MyLog.Log("开始攻击" + guidOperatingType);
				SingletonObject<BattleGuide>.GetInst().Behavior = eGuideBehavior.Lock;
				SingletonObject<BattleGuide>.GetInst().Pause(eGuidTarget.Attack, false, false);
				SingletonObject<Avatar>.GetInst().OnClick(guidPosition);
			}
			break;
		case eGuidTarget.OpenUI:
			break;
		case eGuidTarget.Dodge:
			// Dodge only accepts a double click that lands near the target.
			if(guidOperatingType == eGuidOperatingType.DoubleClick)
			{
				Vector3 guidPosition2 = SplitStrToVector3(m_guidLoader.guidTargetArgs, '~');
				if(Common.GetHorizontalDis(guidPosition2, wordPosition) <= m_errorRadius)
				{
					MyLog.Log("开始闪避" + guidOperatingType);
					tempTargetPos = guidPosition2;
					StartDodge(tempTargetPos);
				}
			}
			break;
		case eGuidTarget.Crawl:
			// Crawl compares the swipe direction with the screen-space direction from the avatar
			// to the target. For example, a swipe along (1,0,0) against a target direction 10
			// degrees off gives a dot of about 0.985 and an angle of 10, which is within 15, so
			// the grab starts.
			if(guidOperatingType == eGuidOperatingType.Swap)
			{
				Vector3 tempQueue = (m_upPos - m_downPos).normalized;
				Vector3 guidPosition2 = SplitStrToVector3(m_guidLoader.guidTargetArgs, '~');
				Vector3 screenPosition = SingletonObject<CCamera>.GetInst().GetCamera().WorldToScreenPoint(guidPosition2);
				Vector3 screenPosition2 = SingletonObject<CCamera>.GetInst().GetCamera().WorldToScreenPoint(SingletonObject<Avatar>.GetInst().GetPosition());
				Vector3 temp = (screenPosition - screenPosition2).normalized;
				float angle = Mathf.Acos(Vector3.Dot(tempQueue, temp)) * Mathf.Rad2Deg;
				if(angle <= m_errorAngle)
				{
					MyLog.Log("开始抓取" + guidOperatingType);
					tempTargetPos = guidPosition2;
					StartCrawl(tempTargetPos);
				}
			}
			break;
		case eGuidTarget.Charge:
			// Charge only reacts to a held press near the target.
			if(guidOperatingType == eGuidOperatingType.Press)
			{
				Vector3 guidPosition2 = SplitStrToVector3(m_guidLoader.guidTargetArgs, '~');
				if(Common.GetHorizontalDis(guidPosition2, wordPosition) <= m_errorRadius)
				{
					// After a hold longer than 0.6 s times TimeScale while armed, the first charge
					// skill is fired once and lastTime becomes its last time plus 0.1. With a last
					// time of 1.5, that is 1.6: the skill fires at about 0.6 s and the step ends
					// after 2.2 s. If no skill info is found, lastTime keeps its previous value,
					// starting at 0.
					if((TimerEx.CurTime - m_fDownTime) > 0.6f * Common.TimeScale
						&& chargeType == eChargeType.Start
						)
					{
						chargeType = eChargeType.End;
						MyLog.Log("开始蓄力"  + guidOperatingType);
						Avatar avatar = SingletonObject<Avatar>.GetInst();
						var config = avatar.GetConfigLoader();
						uint skillId = 0;
						if (config != null)
						{
							skillId = config.GetChargeList()[0];
							if (skillId != 0)
							{
								avatar.UseSkillManully(skillId, true);
							}
						}
						CSkillLoader skillInfo = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(skillId);
						if(skillInfo != null)
						{
							lastTime = skillInfo.GetlastTime() + 0.1f;
							m_skillTimer.SetTimer(lastTime);
							
						}
							
					}
					// Once the hold outlasts the 0.6 s threshold plus lastTime, the charge is
					// finished and BattleGuide's Charge step is unpaused.
					if((TimerEx.CurTime - m_fDownTime - 0.6f) > lastTime && chargeType == eChargeType.End)
					{
						chargeType = eChargeType.None;
						MyLog.Log("使用完成蓄力技能...");
						SingletonObject<BattleGuide>.GetInst().Pause(eGuidTarget.Charge, false, false);
					}
				}
			}
			break;
		}

	}

	void onFinishMove()
	{
        // Called by BattleGuide when the guided move ends; it removes the ground marker.
        if (groudEffect != 0)
        {
            ReleaseParticle();
        }
	}
	
	void StartDodge(params object[] args)
	{
		// args[0] must be the target Vector3. The avatar turns toward it and rolls, the guide
		// manager is exited and reinitialised, and onExitGuid is scheduled after guidLockTime,
		// overwriting the first callback index.
		Vector3 targetPostion = (Vector3)args[0];
		SingletonObject<BattleGuide>.GetInst().Pause(eGuidTarget.Dodge, false, false);
		SingletonObject<Avatar>.GetInst().UpdateTurn(targetPostion - SingletonObject<Avatar>.GetInst().GetPosition(), true, true);
		SingletonObject<Avatar>.GetInst().EnterState(eActionState.Roll);
        m_NewBieGuidManager.ExitNewGuid();
		m_NewBieGuidManager.InitNewBieGuid();
		m_fristCallBackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(m_guidLoader.guidLockTime, onExitGuid, null);
	}
	
	void onExitGuid(params object[] args)
	{
        // Exits the guide a second time after the lock time and removes its own callback by index.
        m_NewBieGuidManager.ExitNewGuid();
		SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_fristCallBackIndex);
	}
	
	void StartCrawl(params object[] args)
	{
		// Same sequence as StartDodge, except the avatar uses the grab skill instead of rolling.
		Vector3 targetPostion = (Vector3)args[0];
		SingletonObject<BattleGuide>.GetInst().Pause(eGuidTarget.Crawl, false, false);
		SingletonObject<Avatar>.GetInst().UpdateTurn(targetPostion - SingletonObject<Avatar>.GetInst().GetPosition(), true, true);
		NiewBieUseGrabSkill();
        m_NewBieGuidManager.ExitNewGuid();
		m_NewBieGuidManager.InitNewBieGuid();
		m_fristCallBackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(m_guidLoader.guidLockTime, onExitGuid, null);
	}
	
	public void SetSkillPanelActiveInGuide(bool flag)
	{
		SingletonObject<SkillBarMediator>.GetInst().SetSkillActiveInGuide(flag);
	}
	
	public SkillButtonComponent[] skillButtonsComponent()
    {
        // Entries of this array may be null; ShowGuid checks each one before use.
        return SingletonObject<SkillBarMediator>.GetInst().skllButtons;
    }

    public CProgressBar vigorBar
    {
        get
        {
            return SingletonObject<RoleMediator>.GetInst().vigorlProgressBar;
        }
    }
	
	//新手引导使用抓取技能
	public void NiewBieUseGrabSkill()
	{
		// Without a player config or skill info for the grab id, nothing is used; an id of 0 is
		// also skipped.
		CPlayerConfig config = SingletonObject<Avatar>.GetInst().GetConfigLoader();
		if (config == null)
		{
			return;
		}
		
		uint skillId = config.GetGrabID();
		CSkillLoader skillInfo = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(skillId);
		if(skillInfo == null)
		{
			return ;
		}
		if (skillId != 0)
		{
			SingletonObject<Avatar>.GetInst().UseSkillManully(skillId, true);
		}
	}
	
	
	/// <summary>
	/// Last accepted target of a Move, Dodge or Crawl touch.
	/// </summary>
	Vector3 tempTargetPos = Vector3.zero;
    /// <summary>
    /// Id of the ground effect from CParticleManager; 0 means there is none.
    /// </summary>
    uint groudEffect;
    void ReleaseParticle()
    {
        if (groudEffect != 0)
        {
            // Destroys the particle if the manager still has it and always clears the id.
            CParticle particle = SingletonObject<CParticleManager>.GetInst().GetParticle(groudEffect);
            if (particle != null)
                particle.Destory();
            groudEffect = 0;
        }
    }
	void OnEnable()
	{
		// EasyTouch handlers are attached here. Both OnDisable and OnDestroy detach them, and
		// removing a delegate that is already gone has no effect on a C# event.
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_TouchDown += On_TouchDown; 
		EasyTouch.On_TouchUp += On_TouchUp; 
	}
	
	void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	void OnDestroy()
	{
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchDown -= On_TouchDown; 
		EasyTouch.On_TouchUp -= On_TouchUp; 
	}
	
	public void On_TouchStart(Gesture gesture)
	{	
		// Only logs; the down and up handlers are empty.
		MyLog.Log("start....");
	}
	
	public void On_TouchDown(Gesture gesture)
	{
	}
	
	public void On_TouchUp(Gesture gesture)
	{
	}
}
