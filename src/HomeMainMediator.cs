/*
 * Runs the home screen's main panel. AddEvent looks up its buttons, sprites and labels by element
 * name and wires the click handlers; Open then resets the two collapsible button groups, fills in
 * player resources, the current quest and world boss state, and starts whichever tutorial step
 * BattleGuideManager allows. Guide steps are chained: OpenBattleGuide(int) either calls a Guide*
 * method at once or spawns a particle whose load callback schedules the Guide* method a second
 * later, and each Guide* method registers with BattleGuideManager the button and handler the
 * player must tap next. Update polls WorldBossManager every frame. Properties such as NewMailCount
 * and the New*Tips setters let other systems push badge state in.
 */
using System.Collections.Generic;
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class HomeMainMediator : BaseMediator
{
	/// <summary>
	/// Filled by AddEvent from panel elements looked up by name, so these stay null until AddEvent
	/// has run; most methods dereference them without a check and depend on that order.
	/// </summary>
	private CButton playerInfoButton;
	private CButton addPowerButton;
	private CButton addGoldButton;
	private CButton addDiamondButton;
	private CButton mailButton;
	private CButton systemButton;
	private CButton teamButton;
	private CButton firendButton;
	private CButton activityButton;
	private CButton backPackButton;
	private CButton battlePveButton;
	private CButton chatButton;
	private CButton m_cbBossEmerge;
	private CButton m_cbSSBossEmerge;
	private CButton taskButton;
	private CButton endlessButton;
	private CButton jiuguanButton;
	private CButton pvpButton;
	private CButton m_storeButton;
	private CButton m_vipButton;
	private CButton m_convoyButton;
	private CButton m_caijiButton;
	/// <summary>
	/// Public, unlike the other buttons. Open hides it when SignManager reports a signNum of 7, and
	/// nothing in this class shows it again.
	/// </summary>
	public CButton m_qiandaoButton;
	private CButton m_signButton;
	private CButton m_rightButton;
	private CButton m_rightTopButton;
	private CButton m_huodongButton;
	private CButton m_smeltButton;
	private CButton m_unionButton;
	private CButton m_ronglianButton;
	private CButton m_shouchongButton;
	private CButton m_jiangliButton;
	private CButton m_rankButton;
	private CSprite playerIcon;
	private CSprite playerExpBar;
	private CSprite newTipsSprite;
	private CSprite m_csSbossNew;
	private CSprite m_csSSbossNew;
	private CSprite achieveTips;
	/// <summary>
	/// Shown by Open only while the guide step is past 3 and the player level is under 30. AddEvent
	/// hides it when the panel is set up.
	/// </summary>
	private CSprite m_shouzhi;
	private CLabel playerName;
	private CLabel playerLevel;
	private CLabel powerValue;
	private CLabel goldValue;
	private CLabel diamondValue;
	private CLabel mailCount;
	private CLabel chatContain;
	private CLabel taskName;
	private CLabel taskContent;
	/// <summary>
	/// Hidden by AddEvent. After that it changes only through SetNewTipActive, which tolerates
	/// being called before AddEvent.
	/// </summary>
	private CSprite m_spNewTip;
	/// <summary>
	/// Icon and label pair filled by SetNextOpen from the COpenLoader entry chosen by the next
	/// guide step.
	/// </summary>
	private CSprite m_spNextOpen;
	private CLabel m_labNextOpenLevel;
	/// <summary>
	/// Grandparent of activityButton. RightButtonClick tweens its local y to 195 when m_rightOpen
	/// becomes true and to 24 when it becomes false, and Open snaps it to 24.
	/// </summary>
	private GameObject m_rightObj;
	/// <summary>
	/// Parent of m_signButton. RightTopButtonClick shows or hides the whole group with it.
	/// </summary>
	private GameObject m_rightTopObj;
	/// <summary>
	/// Parent object of the mailCount label. UpdateNewMail shows it only when newMailCount is above
	/// zero.
	/// </summary>
	private GameObject haveNewMail;
	/// <summary>
	/// Rolling-number components on the vigor, diamond and gold labels. AddEvent reuses one already
	/// on the label or adds a new one.
	/// </summary>
	protected UIScrollNumber VigorUiScroll;
	protected UIScrollNumber DiamondUiScroll;
	protected UIScrollNumber GoldCoinUiScroll;
	/// <summary>
	/// Created on the first RightButtonClick and reused on later toggles.
	/// </summary>
	private UITweenControl<TweenPosition> m_TweenBottomRight;
	private UITweenControl<TweenRotation> m_TweenBottomRightButton;
	/// <summary>
	/// Assigned only by OnAddPowerClick, so once the power button has been used, SetPlayerAssets
	/// takes its Vigor branch on every later call.
	/// </summary>
	private eShopKind buyItemType;
	/// <summary>
	/// Created by CreateAvatar and released by ReleaceAvatar, which Close calls. A non-null quad
	/// makes CreateAvatar return early, so both must be cleared together.
	/// </summary>
	private AvatarLoading avatarLoading;
	private GameObject quad;
	/// <summary>
	/// Cached in AddEvent. The tip setters fetch it again if it is still null, since they can run
	/// before AddEvent.
	/// </summary>
	private PlayerInfoCommonMediator playerInfoCommon;
	/// <summary>
	/// Scratch value: WorldSBossUpdate and WorldSSBossUpdate both overwrite it every frame, so it
	/// only holds the remaining time of whichever check ran last.
	/// </summary>
	private float m_fEscapeTime;
	/// <summary>
	/// Set from outside. Open clears it after deciding on the ADs popup, so that popup is
	/// considered once each time this is set to true.
	/// </summary>
	public bool FirstOpen;
	private int newMailCount;
	private bool newEquipTips;
	private bool newSkillTips;
	private bool newTreasureTips;
	private bool newAchieveTips;
	/// <summary>
	/// Toggled by the two group buttons. Open sets both to false and then toggles the top one once,
	/// so the top group ends up open and the bottom-right group closed.
	/// </summary>
	private bool m_rightOpen;
	private bool m_rightTopOpen;
	/// <summary>
	/// Field initializer, so the singleton is read when the mediator is constructed. The boss
	/// update and initial methods use this cached reference; other methods call GetInst() again.
	/// </summary>
	private WorldBossManager m_wbmManager = SingletonObject<WorldBossManager>.GetInst();

	/// <summary>
	/// Needs the references that AddEvent assigns. Steps run in this order: reset layout, unlock
	/// checks, resources, boss state, quest text, guide, ads, pay buttons, friend check, next-open
	/// hint.
	/// </summary>
	public override void Open()
	{
		base.Open();
		m_rightOpen = false;
		m_rightTopOpen = false;
		// Snaps the group to the closed y of 24 without a tween, and the next line sets the
		// lvzhuanlun sprite. Both match what RightButtonClick and ChangeButtonSprite produce for
		// m_rightOpen false, so the first click opens the group cleanly.
		m_rightObj.transform.localPosition = new Vector3(m_rightObj.transform.localPosition.x, 24f, m_rightObj.transform.localPosition.z);
		m_rightButton.ElementObj.transform.GetChild(0).GetComponent<UISprite>().spriteName = "lvzhuanlun";
		// m_rightTopOpen was just set to false, so this toggle makes it true, shows m_rightTopObj
		// and sets the button scale to (1,1,1).
		RightTopButtonClick(m_rightTopButton);

		RefreshUIOpen();
		SetAssets();
		WorldBossInitial();

		// The quest id is read once here and used both for the task labels and for the
		// quest-specific guide branches below.
		uint taskId = SingletonObject<CPlayer>.GetInst().CurQuestID;
		UpdateTask(taskId);

		if (SingletonObject<SignManager>.GetInst().signNum == 7)
		{
			m_qiandaoButton.ElementObj.SetActive(false);
		}

		// For example, uiGuideStep 5 at level 20 shows the sprite; uiGuideStep 5 at level 30, or
		// uiGuideStep 3 at any level, hides it.
		int nCurGuideProcess = (int)SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGuideStep;
		if (nCurGuideProcess > 3 && SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel < 30)
		{
			m_shouzhi.SetActive(true);
		}
		else
		{
			m_shouzhi.SetActive(false);
		}

		// FirstHomeMain takes priority. Only when it cannot be entered do the quest-specific
		// checks run. Every branch points the guide at taskButton with gotoTask as the required
		// click, with the same effect box and pointer offset.
		if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0f, 1f, 0f), new Vector3(1.8f, 1.3f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(taskButton.ElementObj, gotoTask), this, false, false, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(160f, -160f, 0f), 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(1, 1, 1));
		}
		else
		{
			if (taskId == 60000002)
			{
				if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstChapter))
				{
					SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0f, 1f, 0f), new Vector3(1.8f, 1.3f, 1f), new Vector3(0f, 0f, 0f));
					SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(taskButton.ElementObj, gotoTask), this, false, false, 1);
					SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(160f, -160f, 0f), 1);
					SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(1, 1, 1));
				}
			}
			else if (taskId == 60000003)
			{
				// SecondHomeMain also needs CurQuestState 1. For other states of quest 60000003,
				// no guide is started from Open.
				if (SingletonObject<CPlayer>.GetInst().CurQuestState == 1 && SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.SecondHomeMain))
				{
					if (SingletonObject<BattleGuideManager>.GetInst().CurStep == 1)
					{
						SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0f, 1f, 0f), new Vector3(1.8f, 1.3f, 1f), new Vector3(0f, 0f, 0f));
						SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(taskButton.ElementObj, gotoTask), this, false, false, 1);
						SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(160f, -160f, 0f), 1);
						SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(1, 1, 1));
					}
					else
					{
						// Any step other than 1 sets Gesture to Click and CurrentGuideType to
						// Finish before entering. Finish is one of the two states in which
						// OpenBattleGuide() is allowed to go on.
						SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0f, 1f, 0f), new Vector3(1.8f, 1.3f, 1f), new Vector3(0f, 0f, 0f));
						SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.Click;
						SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
						SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(taskButton.ElementObj, gotoTask), this, false, false, 1);
						SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(160f, -160f, 0f), 1);
						SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(1, 1, 1));
					}
				}
			}
		}

		if (FirstOpen)
		{
			FirstOpen = false;

			// Same test as RefreshPayActivity uses for m_shouchongButton: no recharge at all, or a
			// recharge while pay activity 121 is active with uiGetTimes 0. If activity 121 is
			// missing after a recharge, no popup is shown.
			if (SingletonObject<CPlayer>.GetInst().RechargeData.Count == 0 ||
				(SingletonObject<CPlayer>.GetInst().RechargeData.Count > 0 &&
				SingletonObject<HuodongManager>.GetInst().GetActivePayActivityByID(121) != null &&
				SingletonObject<HuodongManager>.GetInst().GetActivePayActivityByID(121).uiGetTimes == 0))
			{
				SingletonObject<ADsMediator>.GetInst().Open();
			}
		}
		// Pay buttons are refreshed on every Open, not only the first, so their visibility follows
		// the latest recharge data.
		RefreshPayActivity();
		SingletonObject<FriendManager>.GetInst().CheckHasNew();

		SetNextOpen();
	}

	/// <summary>
	/// Load callback given to CButton.CreateParticle. args[0] must be the CButton passed as the
	/// last CreateParticle argument, or the cast throws.
	/// </summary>
	private void onEffectLoadComplete(params object[] args)
	{
		CButton targetButton = (CButton)args[0];
		if (targetButton.EffectObj != null)
		{
			// GetComponentsInChildren includes the effect root itself, so the root and every
			// descendant are moved to local zero before the root is scaled to half size.
			Transform[] transArray = targetButton.EffectObj.EffectObj.GetComponentsInChildren<Transform>();
			int nCount = transArray.Length;
			for (int i = 0; i < nCount; ++i)
			{
				transArray[i].localPosition = Vector3.zero;
			}
			targetButton.EffectObj.EffectObj.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);

			// Expects the effect's first child to carry UIEffectRendererQueueManage. The queue
			// value is set before the component is enabled.
			UIEffectRendererQueueManage queue = targetButton.EffectObj.EffectObj.transform.GetChild(0).GetComponent<UIEffectRendererQueueManage>();
			queue.RendererQueue = 2999;
			queue.enabled = true;
		}
	}

	public void RefreshPayActivity()
	{
		// Example: RechargeData empty shows the button with no particle. Two recharges with
		// activity 121 at uiGetTimes 0 show it with the particle. uiGetTimes 1, or activity 121
		// missing, hides it.
		if (SingletonObject<CPlayer>.GetInst().RechargeData.Count == 0 ||
			(SingletonObject<CPlayer>.GetInst().RechargeData.Count > 0 &&
			SingletonObject<HuodongManager>.GetInst().GetActivePayActivityByID(121) != null && 
			SingletonObject<HuodongManager>.GetInst().GetActivePayActivityByID(121).uiGetTimes == 0))
		{
			m_shouchongButton.SetActive(true);
			// The existing particle is removed on every refresh before one may be created again,
			// so repeated calls leave at most the one made below.
			m_shouchongButton.ReleaceParticle();
			if ((SingletonObject<CPlayer>.GetInst().RechargeData.Count > 0 &&
			SingletonObject<HuodongManager>.GetInst().GetActivePayActivityByID(121) != null && 
			SingletonObject<HuodongManager>.GetInst().GetActivePayActivityByID(121).uiGetTimes == 0))
			{
				m_shouchongButton.CreateParticle(10002309, onEffectLoadComplete, m_shouchongButton);
			}
		}
		else
		{
			m_shouchongButton.SetActive(false);
		}

		// Shown whenever any pay activity is active. The particle is added only when
		// GetHavePayActivityReward reports a reward to collect.
		if (SingletonObject<HuodongManager>.GetInst().GetActivePayActivities().Count == 0)
		{
			m_jiangliButton.SetActive(false);
		}
		else
		{
			m_jiangliButton.SetActive(true);
			m_jiangliButton.ReleaceParticle();
			if (SingletonObject<HuodongManager>.GetInst().GetHavePayActivityReward())
			{
				m_jiangliButton.CreateParticle(10002309, onEffectLoadComplete, m_jiangliButton);
			}
		}
	}

	/// <summary>
	/// Does nothing while another guide is running, meaning any CurrentGuideType other than Null or
	/// Finish. Otherwise only quest 60000002 starts a guide here, the FirstChapter step on
	/// taskButton, set up the same way as in Open.
	/// </summary>
	public void OpenBattleGuide()
	{
		uint taskId = SingletonObject<CPlayer>.GetInst().CurQuestID;
		if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType != eGuideType.Null && SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType != eGuideType.Finish)
		{
			return;
		}

		if (taskId == 60000002)
		{
			if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstChapter))
			{
				SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0f, 1f, 0f), new Vector3(1.8f, 1.3f, 1f), new Vector3(0f, 0f, 0f));
				SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(taskButton.ElementObj, gotoTask), this, false, false, 1);
				SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(160f, -160f, 0f), 1);
				SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(1, 1, 1));
			}
		}
	}
	/// <summary>
	/// 重载开启引导，用于点击按钮后开启引导
	/// </summary>
	public void OpenBattleGuide(int type)
	{
		// Two paths. JiuGuan, Reiki, Convoy, Tower and Arena call their Guide* method at once.
		// Skill, Partner, FuLi, MoLing and Pet first spawn particle 10002308 on the button, with
		// type passed as args[0] so onEffectLoaded can choose the next step. Any other type closes
		// BattleGuideMediator.
		switch (type)
		{
			// 技能界面引导
			case (int)eGuideType.Skill:
				playerInfoButton.CreateParticle(10002308, onEffectLoaded, type);
				break;
			// 酒馆界面引导
			case (int)eGuideType.JiuGuan:
				GuideJiuGuan();
				break;
			// 伙伴引导
			case (int)eGuideType.Partner:
				teamButton.CreateParticle(10002308, onEffectLoaded, type);
				break;
			// 福利引导
			case (int)eGuideType.FuLi:
				m_signButton.CreateParticle(10002308, onEffectLoaded, type);
				break;
			// 模灵引导
			case (int)eGuideType.MoLing:
				teamButton.CreateParticle(10002308, onEffectLoaded, type);
				break;
			// 采集引导
			case (int)eGuideType.Reiki:
				GuideCaiji();
				break;
			// 宝宝引导
			case (int)eGuideType.Pet:
				teamButton.CreateParticle(10002308, onEffectLoaded, type);
				break;
			// 护送引导
			case (int)eGuideType.Convoy:
				GuideConvoy();
				break;
            case (int)eGuideType.Tower:
                GuideTower();
                break;
            // 斗剑
            case (int)eGuideType.Arena:
                GuideArena();
                break;
            default:
				SingletonObject<BattleGuideMediator>.GetInst().Close();
				break;
		}
		Debug.Log("type :" + type);
	}

	/// <summary>
	/// Runs when the particle from OpenBattleGuide(int) has loaded. It schedules the matching
	/// Guide* method 1 second later through UnityCallBackManager. args[0] must be a boxed int; a
	/// type with no case does nothing.
	/// </summary>
	public void onEffectLoaded(params object[] args)
	{
		int nType = (int)args[0];
		switch (nType)
		{
			case (int)eGuideType.Skill:
				SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, GuideSkill);
				break;
			case (int)eGuideType.Partner:
				SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, GuidePartner);
				break;
			case (int)eGuideType.FuLi:
				SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, GuideFuLi);
				break;
			case (int)eGuideType.MoLing:
				SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, GuideMoLing);
				break;
			case (int)eGuideType.Reiki:
				SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, GuideCaiji);
				break;
			case (int)eGuideType.Pet:
				SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, GuidePet);
				break;
			case (int)eGuideType.Convoy:
				SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1f, GuideConvoy);
				break;
		}
	}

	/// <summary>
	/// Each Guide* method first closes the current guide overlay and removes its button's particle.
	/// This one is gated on SecondHomeMain and then requires a tap on playerInfoButton routed to
	/// OnPlayerInfoClick, with pointer offset (100,-150).
	/// </summary>
	public void GuideSkill(params object[] args)
	{
		SingletonObject<BattleGuideMediator>.GetInst().Close();
		playerInfoButton.ReleaceParticle();

		if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.SecondHomeMain))
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(-6.3f, 18.94f, 0), new Vector3(1.3f, 2.8f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(playerInfoButton.ElementObj, OnPlayerInfoClick), this, false, false, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999350), new Vector3(64f, -436, 0f));
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(100f, -150f, 0f), 5);
        }
	}
	/// <summary>
	/// Gated on FuLi. Requires a tap on m_signButton handled by SIGNButtonClick, with a narrower
	/// effect box than the team-button guides.
	/// </summary>
	public void GuideFuLi(params object[] args)
	{
		SingletonObject<BattleGuideMediator>.GetInst().Close();
		m_signButton.ReleaceParticle();

		if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FuLi))
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(2.04f, 0, 0), new Vector3(0.6f, 1.4f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_signButton.ElementObj, SIGNButtonClick), this, false, false, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999355), new Vector3(-850f, 145f, 0f));
		}
	}

	/// <summary>
	/// First step of a two-tap chain: the guide targets m_rightButton. RightButtonClick then sees
	/// CurrentGuideType Reiki and moves the guide to m_caijiButton. Convoy, Tower and Arena follow
	/// the same pattern.
	/// </summary>
	public void GuideCaiji(params object[] args)
	{
		SingletonObject<BattleGuideMediator>.GetInst().Close();
		m_caijiButton.ReleaceParticle();

		if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.Reiki))
		{
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_rightButton.ElementObj, RightButtonClick), this, false, true, 1);
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(-22f, 91f, 0f), 2);
            // An x scale of -1 mirrors the pointer horizontally for the right-hand button, using
            // the same offset (-22,91) as the other right-button guides.
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(-1, 1, 1));
		}
	}

	/// <summary>
	/// Same two-step chain as GuideCaiji. RightButtonClick moves the guide on to m_convoyButton
	/// when CurrentGuideType is Convoy.
	/// </summary>
	public void GuideConvoy(params object[] args)
	{
		SingletonObject<BattleGuideMediator>.GetInst().Close();
		m_convoyButton.ReleaceParticle();

		if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.Convoy))
		{
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_rightButton.ElementObj, RightButtonClick), this, false, true, 1);
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(-22f, 91f, 0f), 2);
            SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(-1, 1, 1));
		}
	}

	/// <summary>
	/// Gated on MoLing. Points at teamButton with OnTeamClick and shows text 9999356 at the shared
	/// icon position.
	/// </summary>
	public void GuideMoLing(params object[] args)
	{
		SingletonObject<BattleGuideMediator>.GetInst().Close();

		teamButton.ReleaceParticle();

		if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.MoLing))
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(-3f, -0.5f, 0f), new Vector3(1.1f, 1.1f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(teamButton.ElementObj, OnTeamClick), this, false, true, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999356), new Vector3(-850f, 145f, 0f));
		}
	}

	/// <summary>
	/// Same as GuideMoLing but gated on Pet and showing text 9999358. Both end in OnTeamClick,
	/// which opens the partner tab of TeamInfoCommonMediator.
	/// </summary>
	public void GuidePet(params object[] args)
	{
		SingletonObject<BattleGuideMediator>.GetInst().Close();

		teamButton.ReleaceParticle();

		if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.Pet))
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(-3f, -0.5f, 0f), new Vector3(1.1f, 1.1f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(teamButton.ElementObj, OnTeamClick), this, false, true, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999358), new Vector3(-850f, 145f, 0f));
		}
	}

	/// <summary>
	/// Reached from the Partner particle callback, but entry is gated on the JiuGuan guide type. It
	/// then points at teamButton and shows text 9999354.
	/// </summary>
	public void GuidePartner(params object[] args)
	{
		SingletonObject<BattleGuideMediator>.GetInst().Close();

		teamButton.ReleaceParticle();

		if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.JiuGuan))
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(-3f, -0.5f, 0f), new Vector3(1.1f, 1.1f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(teamButton.ElementObj, OnTeamClick), this, false, true, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999354), new Vector3(-850f, 145f, 0f));
		}
	}

	/// <summary>
	/// Called directly without a particle. The required tap goes to OnJiuguanClick, which clears
	/// the guide target and fades the overlay when JiuGuan is the current type.
	/// </summary>
	public void GuideJiuGuan()
	{
		SingletonObject<BattleGuideMediator>.GetInst().Close();

		if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.JiuGuan))
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(-3f, -0.5f, 0f), new Vector3(1.1f, 1.1f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(jiuguanButton.ElementObj, OnJiuguanClick), this, false, true, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999353), new Vector3(-850f, 145f, 0f));
		}
		return;
	}

    /// <summary>
    /// Two-step chain through m_rightButton. RightButtonClick moves the guide on to endlessButton,
    /// and OnEndlessClick ends it. Unlike GuideArena it also shows text 9999360 on the first step.
    /// </summary>
    public void GuideTower( )
    {
        SingletonObject<BattleGuideMediator>.GetInst().Close();

        if ( SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide( eGuideType.Tower ) )
        {
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_rightButton.ElementObj, RightButtonClick), this, false, true, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(-22f, 91f, 0f), 2);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(-1, 1, 1));
			SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999360), new Vector3(-850f, 145f, 0f));
		}
    }

    /// <summary>
    /// Two-step chain ending at pvpButton. RightButtonClick shows text 9999361 on the second step,
    /// and OnPVPClick clears the guide.
    /// </summary>
    public void GuideArena( )
    {
        SingletonObject<BattleGuideMediator>.GetInst().Close();

        if ( SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide( eGuideType.Arena ) )
        {
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_rightButton.ElementObj, RightButtonClick), this, false, true, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(-22f, 91f, 0f), 2);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(-1, 1, 1));
		}
    }

	/// <summary>
	/// Pairs each OpenManager feature id with the button checked against it. Ids 10012, 20540 and
	/// 20550 also appear in SetNextOpen, which shows the icon of the feature that unlocks next.
	/// </summary>
	public void RefreshUIOpen()
	{
		SingletonObject<OpenManager>.GetInst().CheckOpen(10012, m_signButton, false);
		SingletonObject<OpenManager>.GetInst().CheckOpen(10002, teamButton, false);
		SingletonObject<OpenManager>.GetInst().CheckOpen(10003, firendButton, false);
		SingletonObject<OpenManager>.GetInst().CheckOpen(10004, activityButton, false);
		SingletonObject<OpenManager>.GetInst().CheckOpen(20540, m_convoyButton, false);
		SingletonObject<OpenManager>.GetInst().CheckOpen(20550, m_caijiButton, false);
		SingletonObject<OpenManager>.GetInst().CheckFirstOpen();
	}

    /// <summary>
    /// Elements are looked up by "(Type)name" keys. If an element is renamed, the as-cast yields
    /// null and the following SetClickDelegate or SetActive call throws.
    /// </summary>
    protected override void AddEvent()
	{
		base.AddEvent();

		playerInfoButton = panel.GetElementBase("(Button)playerinfo") as CButton;

		addPowerButton = panel.GetElementBase("(Button)powerresouce") as CButton;
		addGoldButton = panel.GetElementBase("(Button)goldresouce") as CButton;
		addDiamondButton = panel.GetElementBase("(Button)diamondresouce") as CButton;
		mailButton = panel.GetElementBase("(Button)mail") as CButton;
		systemButton = panel.GetElementBase("(Button)systemset") as CButton;
		teamButton = panel.GetElementBase("(Button)team") as CButton;
		firendButton = panel.GetElementBase("(Button)firend") as CButton;
		endlessButton = panel.GetElementBase("(Button)endless") as CButton;
		m_smeltButton = panel.GetElementBase("(Button)smelt") as CButton;
		m_unionButton = panel.GetElementBase("(Button)union") as CButton;
		m_ronglianButton = panel.GetElementBase("(Button)ronglian") as CButton;
		m_rankButton = panel.GetElementBase("(Button)paihangbang") as CButton;
		jiuguanButton = panel.GetElementBase("(Button)jiuguan") as CButton;
		pvpButton = panel.GetElementBase("(Button)pvp") as CButton;
		activityButton = panel.GetElementBase("(Button)activity") as CButton;
		backPackButton = panel.GetElementBase("(Button)backpack") as CButton;
		battlePveButton = panel.GetElementBase("(Button)battlepve") as CButton;
		chatButton = panel.GetElementBase("(Button)chat") as CButton;
		m_cbBossEmerge = panel.GetElementBase("(Button)worldboss") as CButton;
        m_cbSSBossEmerge = panel.GetElementBase("(Button)ssworldboss") as CButton;
        taskButton = panel.GetElementBase("(Button)maintask") as CButton;
		m_storeButton = panel.GetElementBase("(Button)store") as CButton;
		m_convoyButton = panel.GetElementBase("(Button)husong") as CButton;
		m_convoyButton.SetClickDelegate(ConvoyButtonClick);
		m_caijiButton = panel.GetElementBase("(Button)caiji") as CButton;
		m_caijiButton.SetClickDelegate(CaijiButtonClick);
		m_qiandaoButton = panel.GetElementBase("(Button)qiandao") as CButton;
		m_qiandaoButton.SetClickDelegate(QianDaoButtonClick);
		m_vipButton = panel.GetElementBase("(Button)vip") as CButton;
		m_vipButton.SetClickDelegate(VIPButtonClick);

		m_signButton = panel.GetElementBase("(Button)sign") as CButton;
		m_signButton.SetClickDelegate(SIGNButtonClick);
		m_shouchongButton = panel.GetElementBase("(Button)shouchong") as CButton;
		m_shouchongButton.SetClickDelegate(ShouChongButtonClick);
		m_jiangliButton = panel.GetElementBase("(Button)jiangli") as CButton;
		m_jiangliButton.SetClickDelegate(JiangLiButtonClick);
		m_huodongButton = panel.GetElementBase("(Button)huodong") as CButton;
		m_huodongButton.SetClickDelegate(HuodongClick);

		m_rightButton = panel.GetElementBase("(Button)right") as CButton;
		m_rightButton.SetClickDelegate(RightButtonClick);
		m_rightTopButton = panel.GetElementBase("(Button)righttop") as CButton;
		m_rightTopButton.SetClickDelegate(RightTopButtonClick);
		// Derived from the hierarchy. Moving activityButton or m_signButton in the prefab changes
		// which object the group toggles tween or hide.
		m_rightObj = activityButton.ElementObj.transform.parent.parent.gameObject;
		m_rightTopObj = m_signButton.ElementObj.transform.parent.gameObject;

		playerInfoButton.SetClickDelegate(OnPlayerInfoClick);
		addPowerButton.SetClickDelegate(OnAddPowerClick);
		addGoldButton.SetClickDelegate(OnAddGoldClick);
		addDiamondButton.SetClickDelegate(OnAddDiamondClick);
		mailButton.SetClickDelegate(OnMailClick);
		systemButton.SetClickDelegate(OnSystemClick);
		teamButton.SetClickDelegate(OnTeamClick);
		firendButton.SetClickDelegate(OnFirendClick);
		endlessButton.SetClickDelegate(OnEndlessClick);
		jiuguanButton.SetClickDelegate(OnJiuguanClick);
		pvpButton.SetClickDelegate(OnPVPClick);
		activityButton.SetClickDelegate(OnActivityClick);
		backPackButton.SetClickDelegate(OnBackPackClick);
		battlePveButton.SetClickDelegate(OnBattlePveClick);
		chatButton.SetClickDelegate(OnChatClick);
		m_cbBossEmerge.SetClickDelegate(OnSBoss);
		m_cbSSBossEmerge.SetClickDelegate(OnSSBoss);
		taskButton.SetClickDelegate(gotoTask);
		m_storeButton.SetClickDelegate(OnStroeClick);
		m_smeltButton.SetClickDelegate(OnSmeltClick);
		m_unionButton.SetClickDelegate(OnUnionClick);
		m_ronglianButton.SetClickDelegate(OnRongLianClick);
		m_rankButton.SetClickDelegate(OnRankClick);
		playerIcon = panel.GetElementBase("(Sprite)playericon") as CSprite;

		playerExpBar = panel.GetElementBase("(Sprite)playerexpprogressbar") as CSprite;

		m_csSSbossNew = panel.GetElementBase("(Sprite)newssbossicon") as CSprite;
		m_csSbossNew = panel.GetElementBase("(Sprite)newsbossicon") as CSprite;

		newTipsSprite = panel.GetElementBase("(Sprite)newtip") as CSprite;
		achieveTips = panel.GetElementBase("(Sprite)newachievetips") as CSprite;

		m_shouzhi = panel.GetElementBase("(Sprite)shouzhi") as CSprite;
		m_shouzhi.SetActive(false);

		playerName = panel.GetElementBase("(Label)playername") as CLabel;
		playerLevel = panel.GetElementBase("(Label)playerlevel") as CLabel;
		powerValue = panel.GetElementBase("(Label)pwoervalue") as CLabel;
		goldValue = panel.GetElementBase("(Label)goldvalue") as CLabel;
		diamondValue = panel.GetElementBase("(Label)diamondvalue") as CLabel;
		mailCount = panel.GetElementBase("(Label)mailcount") as CLabel;
		chatContain = panel.GetElementBase("(Label)chatcontain") as CLabel;
		taskName = panel.GetElementBase("(Label)taskname") as CLabel;
		taskContent = panel.GetElementBase("(Label)taskcontent") as CLabel;

		m_spNewTip = panel.GetElementBase("(Sprite)friendnewtip") as CSprite;
		m_spNewTip.SetActive(false);

		m_spNextOpen = panel.GetElementBase("(Sprite)nextopen") as CSprite;
		m_labNextOpenLevel = panel.GetElementBase("(Label)nextopenlevel") as CLabel;

		chatContain.Text = string.Empty;

		// Reuses a UIScrollNumber already on the label, so an element that carries one is not
		// given a second.
		GoldCoinUiScroll = goldValue.ElementObj.GetComponent<UIScrollNumber>();
		if (null == GoldCoinUiScroll)
		{
			GoldCoinUiScroll = goldValue.ElementObj.AddComponent<UIScrollNumber>();
		}
		DiamondUiScroll = diamondValue.ElementObj.GetComponent<UIScrollNumber>();
		if (null == DiamondUiScroll)
		{
			DiamondUiScroll = diamondValue.ElementObj.AddComponent<UIScrollNumber>();
		}
		VigorUiScroll = powerValue.ElementObj.GetComponent<UIScrollNumber>();
		if (null == VigorUiScroll)
		{
			VigorUiScroll = powerValue.ElementObj.AddComponent<UIScrollNumber>();
		}

		haveNewMail = mailCount.ElementObj.transform.parent.gameObject;
		if (SingletonObject<WorldBossManager>.GetInst().m_stbiBossInfoList.Count == 0)
		{
			m_cbBossEmerge.SetActive(false);
		}
		else
		{
			m_cbBossEmerge.SetActive(false);
		}

		playerInfoCommon = SingletonObject<PlayerInfoCommonMediator>.GetInst();

		CQuestLoader questLoader = SingletonObject<CStaticDownload<CQuestLoader>>.GetInst().GetStaticInfo(SingletonObject<CPlayer>.GetInst().CurQuestID);

		// Placeholder text until Open calls SetAssets with the real player values.
		powerValue.Text = "0/0";
		goldValue.Text = "0";
		diamondValue.Text = "0";
		playerLevel.Text = "1";
		playerName.Text = string.Empty;
	}

	public void SetNewTipActive(bool bActive)
	{
		if (m_spNewTip != null)
		{
			m_spNewTip.SetActive(bActive);
		}
	}
	/// <summary>
	/// Runs only while the panel is open. The next guide step (uiGuideStep + 1) picks a COpenLoader
	/// entry for the icon and a text id for the label. Steps outside 5 to 12 hide the hint.
	/// </summary>
	public void SetNextOpen()
	{
		if (!isOpen)
			return;

		// Example: uiGuideStep 6 gives nStep 7, which shows the icon of entry 20210 and text
		// 9999394. Being uint, uiGuideStep at uint.MaxValue wraps to 0 and falls to default.
		uint nStep = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiGuideStep + 1;

		m_spNextOpen.SetActive(true);
		switch (nStep)
		{
			case 5:
				COpenLoader info = SingletonObject<CStaticDownload<COpenLoader>>.GetInst().GetStaticInfo(12002);
				m_spNextOpen.spriteName = info.icon;
				m_labNextOpenLevel.Text = CGUITextLoader.GetText(9999392);
				break;
			case 6:
				info = SingletonObject<CStaticDownload<COpenLoader>>.GetInst().GetStaticInfo(10012);
				m_spNextOpen.spriteName = info.icon;
				m_labNextOpenLevel.Text = CGUITextLoader.GetText(9999393);
				break;
			case 7:
				info = SingletonObject<CStaticDownload<COpenLoader>>.GetInst().GetStaticInfo(20210);
				m_spNextOpen.spriteName = info.icon;
				m_labNextOpenLevel.Text = CGUITextLoader.GetText(9999394);
				break;
			case 8:
				info = SingletonObject<CStaticDownload<COpenLoader>>.GetInst().GetStaticInfo(20550);
				m_spNextOpen.spriteName = info.icon;
				m_labNextOpenLevel.Text = CGUITextLoader.GetText(9999395);
				break;
			case 9:
				info = SingletonObject<CStaticDownload<COpenLoader>>.GetInst().GetStaticInfo(20220);
				m_spNextOpen.spriteName = info.icon;
				m_labNextOpenLevel.Text = CGUITextLoader.GetText(9999396);
				break;
			case 10:
				info = SingletonObject<CStaticDownload<COpenLoader>>.GetInst().GetStaticInfo(20540);
				m_spNextOpen.spriteName = info.icon;
				m_labNextOpenLevel.Text = CGUITextLoader.GetText(9999397);
				break;
			case 11:
				info = SingletonObject<CStaticDownload<COpenLoader>>.GetInst().GetStaticInfo(12004);
				m_spNextOpen.spriteName = info.icon;
				m_labNextOpenLevel.Text = CGUITextLoader.GetText(9999398);
				break;
			case 12:
				info = SingletonObject<CStaticDownload<COpenLoader>>.GetInst().GetStaticInfo(12003);
				m_spNextOpen.spriteName = info.icon;
				m_labNextOpenLevel.Text = CGUITextLoader.GetText(9999399);
				break;
			default:
				m_spNextOpen.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// The source default of null lets the guide system register this as a ClickDelegate for
	/// m_rightButton. m_rightOpen flips before the tweens start, so ChangeButtonSprite sees the new
	/// state when the rotation finishes.
	/// </summary>
	private void RightButtonClick(CButton source = null)
	{
		m_rightOpen = !m_rightOpen;
		if (m_TweenBottomRight == null)
		{
			m_TweenBottomRight = new UITweenControl<TweenPosition>();
		}
		if (m_TweenBottomRightButton == null)
		{
			m_TweenBottomRightButton = new UITweenControl<TweenRotation>();
		}

		if (m_rightOpen)
		{
			// Moves only local y over 0.3 seconds: 195 when opening, 24 when closing. The rotation
			// tween runs from 360 to 180 degrees in both branches.
			m_TweenBottomRight.Begin(m_rightObj, m_rightObj.transform.localPosition,
				new Vector3(m_rightObj.transform.localPosition.x, 195f, m_rightObj.transform.localPosition.z), 0.3f);
			m_TweenBottomRightButton.Begin(m_rightButton.ElementObj,
				Quaternion.Euler(new Vector3(0f, 0f, 360f)), Quaternion.Euler(new Vector3(0f, 0f, 180f)), 0.3f);
			m_TweenBottomRightButton.SetFinishDelegate(ChangeButtonSprite, true);
		}
		else
		{
			m_TweenBottomRight.Begin(m_rightObj, m_rightObj.transform.localPosition,
				new Vector3(m_rightObj.transform.localPosition.x, 24f, m_rightObj.transform.localPosition.z), 0.3f);
			m_TweenBottomRightButton.Begin(m_rightButton.ElementObj,
				Quaternion.Euler(new Vector3(0f, 0f, 360f)), Quaternion.Euler(new Vector3(0f, 0f, 180f)), 0.3f);
			m_TweenBottomRightButton.SetFinishDelegate(ChangeButtonSprite, true);
		}

		// These follow-ups run on every toggle, opening or closing. Each passes the chained guide
		// from m_rightButton on to the feature button inside the group for the current guide type.
		if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Reiki)
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(-3f, -0.5f, 0f), new Vector3(1.1f, 1.1f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_caijiButton.ElementObj, CaijiButtonClick), this, false, true, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999357), new Vector3(-850f, 145f, 0f));
		}
		if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Convoy)
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(-3f, -0.5f, 0f), new Vector3(1.1f, 1.1f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(m_convoyButton.ElementObj, ConvoyButtonClick), this, false, true, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999359), new Vector3(-850f, 145f, 0f));
		}
		if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Tower)
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(-3f, -0.5f, 0f), new Vector3(1.1f, 1.1f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(endlessButton.ElementObj, OnEndlessClick), this, false, true, 1);
		}
		if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Arena)
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(-3f, -0.5f, 0f), new Vector3(1.1f, 1.1f, 1f), new Vector3(0f, 0f, 0f));
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(pvpButton.ElementObj, OnPVPClick), this, false, true, 1);
			SingletonObject<BattleGuideMediator>.GetInst().SetIcon(CGUITextLoader.GetText(9999361), new Vector3(-850f, 145f, 0f));
		}
	}

	/// <summary>
	/// Finish callback of the rotation tween: hongzhuanlun while the group is open, lvzhuanlun
	/// while closed. Open sets lvzhuanlun directly.
	/// </summary>
	private void ChangeButtonSprite()
	{
		if (m_rightOpen)
		{
			m_rightButton.ElementObj.transform.GetChild(0).GetComponent<UISprite>().spriteName = "hongzhuanlun";
		}
		else
		{
			m_rightButton.ElementObj.transform.GetChild(0).GetComponent<UISprite>().spriteName = "lvzhuanlun";
		}
	}

	/// <summary>
	/// When the group is closed, an x scale of -1 mirrors the toggle button instead of swapping its
	/// sprite. The group object is shown or hidden to match the flag.
	/// </summary>
	private void RightTopButtonClick(CButton source = null)
	{
		m_rightTopOpen = !m_rightTopOpen;
		if (m_rightTopOpen)
		{
			m_rightTopButton.ElementObj.transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
			m_rightTopButton.ElementObj.transform.localScale = new Vector3(-1, 1, 1);
		}
		m_rightTopObj.SetActive(m_rightTopOpen);
	}

	private void SIGNButtonClick(CButton source = null)
	{
		SingletonObject<SIGNMediator>.GetInst().Open();
	}
	private void ShouChongButtonClick(CButton source = null)
	{
		SingletonObject<ADsMediator>.GetInst().Open();
	}
	private void JiangLiButtonClick(CButton source = null)
	{
		SingletonObject<PayActivityMediator>.GetInst().Open();
	}

	private void HuodongClick(CButton source = null)
	{
		SingletonObject<HuodongMediator>.GetInst().Open();
	}

	private void VIPButtonClick(CButton source = null)
	{
		SingletonObject<VIPMediator>.GetInst().Open();
	}

	/// <summary>
	/// Requests reiki convoy info from ConvoyManager before opening CaijiMediator.
	/// </summary>
	private void CaijiButtonClick(CButton source = null)
	{
		SingletonObject<ConvoyManager>.GetInst().getConvoyInfo(Protocol.EnumConvoyType.EnumConvoyType_reiki);
		SingletonObject<CaijiMediator>.GetInst().Open();
	}

	private void QianDaoButtonClick(CButton source)
	{
		SingletonObject<SevendayMediator>.GetInst().Open();
	}

	/// <summary>
	/// Enters scene 10010015 first, then releases HomeScene. OnUnionClick uses the same two calls
	/// in the same order.
	/// </summary>
	private void ConvoyButtonClick(CButton source = null)
	{
		SingletonObject<CConvoyLoading>.GetInst().EnterScene(10010015);
		SingletonObject<HomeScene>.GetInst().Release();
	}

	/// <summary>
	/// taskId must exist in the quest table, because the loader result is used without a null
	/// check. The name gets suffix text 9999145 when CurQuestState is 1 and text 9999146 otherwise.
	/// </summary>
	public void UpdateTask(uint taskId)
	{
		CQuestLoader questLoader = SingletonObject<CStaticDownload<CQuestLoader>>.GetInst().GetStaticInfo(taskId);
		taskContent.Text = questLoader.desc;
		if (SingletonObject<CPlayer>.GetInst().CurQuestState == 1)
		{
			taskName.Text = questLoader.name + CGUITextLoader.GetText(9999145);
		}
		else
		{
			taskName.Text = questLoader.name + CGUITextLoader.GetText(9999146);
		}
	}

	/// <summary>
	/// Boss polling runs before the base update every frame, even while the boss lists are empty;
	/// the sub-updates return early in that case.
	/// </summary>
	public override void Update()
	{
		WorldBossUpdata();
		base.Update();
	}

	public override void UpdatePanel()
	{
		base.UpdatePanel();
	}

	/// <summary>
	/// Releasing the avatar after base.Close clears quad, so the next CreateAvatar call can build a
	/// new one.
	/// </summary>
	public override void Close(CButton button = null)
	{
		base.Close(button);

		ReleaceAvatar();
	}

	/// <summary>
	/// Labels below the thresholds roll through UIScrollNumber; larger values are written as
	/// formatted text. Gold 9,999,999 rolls and 10,000,000 goes through StrHelper.ToNumber. Vigor
	/// rolls only when both current and max are below 65535.
	/// </summary>
	public void SetValue()
	{
		CPlayer player = SingletonObject<CPlayer>.GetInst();
		if (player == null)
		{
			return;
		}
		stPlayerInfo player_info = player.GetPlayerInfo();

		if (goldValue != null)
		{
			if (player_info.uiGoldCoin < 10000000)
			{
				GoldCoinUiScroll.StartScroll(player_info.uiGoldCoin);
			}
			else
			{
				goldValue.Text = StrHelper.ToNumber(player_info.uiGoldCoin);
			}
		}

		if (diamondValue != null)
		{
			if (player_info.uiDiamond < 10000000)
			{
				DiamondUiScroll.StartScroll(player_info.uiDiamond);
			}
			else
			{
				// Above the threshold, diamond and vigor labels are recoloured through UIManager
				// before the text is written; the gold label is not.
				SingletonObject<UIManager>.GetInst().SetLabelColorTo(diamondValue);
				diamondValue.Text = StrHelper.ToNumber(player_info.uiDiamond);
			}
		}

		if (powerValue != null)
		{
			if (player_info.uiCurVigor < 65535 && player_info.uiMaxVigor < 65535)
			{
				VigorUiScroll.StartScroll(player_info.uiCurVigor, player_info.uiMaxVigor);
			}
			else
			{
				SingletonObject<UIManager>.GetInst().SetLabelColorTo(powerValue);
				powerValue.Text = StrHelper.ToNumber(player_info.uiCurVigor) + "/" + StrHelper.ToNumber(player_info.uiMaxVigor);
			}
		}
	}

	/// <summary>
	/// Level, name and exp bar are refreshed every time. Which currency labels roll depends on
	/// buyItemType. Mail, last chat line and head icon are then refreshed as in SetAssets.
	/// </summary>
	public void SetPlayerAssets()
	{
		CPlayer player = SingletonObject<CPlayer>.GetInst();
		if (player != null)
		{
			stPlayerInfo player_info = player.GetPlayerInfo();
			playerLevel.Text = player.GetHomeAvatarInfo().uiPlayerLevel.ToString();
			playerName.Text = Common.SetPlayerName(player.GetHomeAvatarInfo().szPlayerName);
			// Float division: 300 exp of a needed 1200 fills a quarter. A needed amount of 0
			// yields Infinity or NaN rather than an exception.
			playerExpBar.SetFillAmount((float)player_info.uiExp / (float)CLevelUpLoader.GetNeedExp());

			// Vigor branch: vigor and diamond may roll, gold is written as text. Any other
			// buyItemType writes all three as text.
			if (buyItemType == eShopKind.Vigor)
			{
				if (player_info.uiCurVigor < 65535 && player_info.uiMaxVigor < 65535)
				{
					VigorUiScroll.StartScroll(player_info.uiCurVigor, player_info.uiMaxVigor);
				}
				else
				{
					powerValue.Text = StrHelper.ToNumber(player_info.uiCurVigor) + "/" + StrHelper.ToNumber(player_info.uiMaxVigor);
				}
				
				goldValue.Text = StrHelper.ToNumber(player_info.uiGoldCoin);

				if (player_info.uiDiamond < 10000000)
				{
					DiamondUiScroll.StartScroll(player_info.uiDiamond);
				}
				else
				{
					diamondValue.Text = StrHelper.ToNumber(player_info.uiDiamond);
				}
			}
			else
			{
				powerValue.Text = StrHelper.ToNumber(player_info.uiCurVigor) + "/" + StrHelper.ToNumber(player_info.uiMaxVigor);
				goldValue.Text = StrHelper.ToNumber(player_info.uiGoldCoin);
				diamondValue.Text = StrHelper.ToNumber(player_info.uiDiamond);
			}
		}

		UpdateNewMail();

		// Only the newest entry of the All channel is shown; an empty or null list leaves the chat
		// line as it was.
		List<stChatData> lstWorld = SingletonObject<ChatRoomManager>.GetInst().GetChatData(eChatType.All);
		if (null != lstWorld && lstWorld.Count > 0 && lstWorld.Count > 0)
		{
			stChatData stData = lstWorld[lstWorld.Count - 1];
			SetNewChatText(stData.szPlayerName, stData.szContent);
		}

		SetHeadIcon();
	}


	/// <summary>
	/// Returns early while quad exists. Otherwise any previous AvatarLoading is released before a
	/// new one is built.
	/// </summary>
	public void CreateAvatar()
	{
		if (quad != null)
		{
			return;
		}

		if (avatarLoading != null)
		{
			avatarLoading.Release();
			avatarLoading = null;
		}

		avatarLoading = new AvatarLoading(true, true);

		avatarLoading.LoadStage = false;

		CPlayer player = SingletonObject<CPlayer>.GetInst();
		// If CPlayer is null, the new AvatarLoading is kept uninitialised and no quad is made, so
		// a later call builds everything again.
		if (player != null)
		{
			avatarLoading.Init();

			avatarLoading.InitAvatar(player);

			stHomeAvatarInfo homeAvatar = player.GetHomeAvatarInfo();
			avatarLoading.GetCamera.fieldOfView = 10;
			avatarLoading.Depth = 14;
			// The avatar is placed at (3000,3000,0) and drawn by its own camera with a 10 degree
			// field of view at depth 14.
			avatarLoading.SetPosition(new Vector3(3000, 3000, 0));

			Vector3 pos = Vector3.zero;
			// Camera offset per job. A job not listed keeps Vector3.zero.
			switch (homeAvatar.uiPlayerJob)
			{
				case (uint)eRoleFather.CICI:
					pos = new Vector3(-0.1062622f, 0.3366356f, 0.4586384f);
					break;
				case (uint)eRoleFather.SWORDER:
					pos = new Vector3(0.0000000f, 0.7460988f, 1.143022f);
					break;
				case (uint)eRoleFather.FIGHTER:
					pos = new Vector3(0.05126953f, 1.121293f, 0.7878485f);
					break;
				case (uint)eRoleFather.MAGICION:
					pos = new Vector3(0.01013184f, 0.895183f, 0.7878485f);
					break;
			}

			Shader shader = DynamicShader.GetShader("MyMobile/Color/Blend");
            Material quadMat = new Material(shader);
            quadMat.color = new Color(0.09803922f, 0.1254902f, 0.14509805f, 1f);

			// A 2 by 3 quad in a flat colour using the MyMobile/Color/Blend shader, parented to
			// the avatar camera at a fixed local offset.
			quad = SingletonObject<WeatherCommon>.GetInst().CreateUnityObject(PrimitiveType.Quad, quadMat, new Vector3(0.06f, -0.3956627f, 3.78647f), Quaternion.identity, new Vector3(2f, 3f, 1f), avatarLoading.GetCamera.transform, Space.Self);

			if (quad != null)
			{
				// Put on the camera object's layer.
				quad.layer = avatarLoading.GetCamera.transform.gameObject.layer;
			}

			// Set last, after the quad has been attached to the camera transform.
			avatarLoading.GetCamera.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// The quad is destroyed only when an AvatarLoading exists. Clearing both fields re-arms the
	/// early-return check in CreateAvatar.
	/// </summary>
	public void ReleaceAvatar()
	{
		if (avatarLoading != null)
		{
			UnityEngine.Object.Destroy(quad);
			quad = null;
			avatarLoading.Release();
			avatarLoading = null;
		}
	}

	/// <summary>
	/// Writes plain text for every value without rolling, then refreshes mail, chat, head icon and
	/// both badges. It re-enables the pack and player-info buttons, which their click handlers
	/// disable.
	/// </summary>
	private void SetAssets()
	{
		CPlayer player = SingletonObject<CPlayer>.GetInst();
		if (player != null)
		{
			stPlayerInfo player_info = player.GetPlayerInfo();
			powerValue.Text = StrHelper.ToNumber(player_info.uiCurVigor) + "/" + StrHelper.ToNumber(player_info.uiMaxVigor);
			goldValue.Text = StrHelper.ToNumber(player_info.uiGoldCoin);
			diamondValue.Text = StrHelper.ToNumber(player_info.uiDiamond);
			playerLevel.Text = player.GetHomeAvatarInfo().uiPlayerLevel.ToString();
			playerName.Text = Common.SetPlayerName(player.GetHomeAvatarInfo().szPlayerName);
			playerExpBar.SetFillAmount((float)player_info.uiExp / (float)CLevelUpLoader.GetNeedExp());
		}

		UpdateNewMail();

		List<stChatData> lstWorld = SingletonObject<ChatRoomManager>.GetInst().GetChatData(eChatType.All);
		if (null != lstWorld && lstWorld.Count > 0 && lstWorld.Count > 0)
		{
			stChatData stData = lstWorld[lstWorld.Count - 1];
			SetNewChatText(stData.szPlayerName, stData.szContent);
		}

		SetHeadIcon();

		ChackNewTips();

		ChackNewAchieve();

		SetPackEbable(true);
		SetPlayerInfoEbable(true);
	}

	/// <summary>
	/// Callback-shaped wrapper, matching the params object[] signature used with
	/// UnityCallBackManager, around CreateAvatar.
	/// </summary>
	private void DelayCreateAvatar(params object[] args)
	{
		CreateAvatar();
	}

	/// <summary>
	/// One badge covers three flags: it shows when any of skill, equip or treasure tips is set.
	/// </summary>
	private void ChackNewTips()
	{
		if (newSkillTips || newEquipTips || newTreasureTips)
		{
			if (newTipsSprite != null)
			{
				newTipsSprite.SetActive(true);
			}
		}
		else
		{
			if (newTipsSprite != null)
			{
				newTipsSprite.SetActive(false);
			}
		}
	}

	private void ChackNewAchieve()
	{
		if (achieveTips != null)
		{
			achieveTips.SetActive(newAchieveTips);
		}
	}

	/// <summary>
	/// Returns while the panel is closed. A count pushed then is shown on the next Open, through
	/// SetAssets. Example: 0 hides the badge, 3 shows it with the text 3.
	/// </summary>
	private void UpdateNewMail()
	{
		if (!IsOpen)
		{
			return;
		}
		if (newMailCount <= 0)
		{
			haveNewMail.SetActive(false);
		}
		else
		{
			haveNewMail.SetActive(true);
			mailCount.Text = newMailCount.ToString();
		}
	}

	/// <summary>
	/// Either argument null leaves the chat line unchanged. Content over 14 characters is cut to 14
	/// and followed by " ...". The sender is compared with the local player's name after both pass
	/// through Common.SetPlayerName.
	/// </summary>
	public void SetNewChatText(string playerName, string content)
	{
		if (playerName == null || content == null)
		{
			return;
		}

		string pNameLocal = Common.SetPlayerName(SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().szPlayerName);
		playerName = Common.SetPlayerName(playerName);

		if (content.Length > 14)
		{
			content = content.Substring(0, 14);
			if (playerName == pNameLocal)
			{
				// NGUI colour tags: [ffffff] for the local player's own messages, [5F63C3] for
				// others, each closed by [-].
				string text = "[ffffff]" + Common.SetPlayerName(playerName) + "[-] : [ffffff]" + content + "[-] ...";
				chatContain.Text = text;
			}
			else
			{
				string text = "[5F63C3]" + Common.SetPlayerName(playerName) + "[-] : [ffffff]" + content + "[-] ...";
				chatContain.Text = text;
			}
		}
		else
		{
			if (playerName == pNameLocal)
			{
				string text = "[ffffff]" + Common.SetPlayerName(playerName) + "[-] : [ffffff]" + content + "[-] ";
				chatContain.Text = text;
			}
			else
			{
				string text = "[5F63C3]" + Common.SetPlayerName(playerName) + "[-] : [ffffff]" + content + "[-] ";
				chatContain.Text = text;
			}
		}
	}

	/// <summary>
	/// Toggles the parent of the chat label, so the whole chat strip hides. OnChatClick hides it
	/// when the chat window opens.
	/// </summary>
	public void ChatButtonEnable(bool bEnable)
	{
		chatContain.ElementObj.transform.parent.gameObject.SetActive(bEnable);
	}

	public void SetHeadIcon()
	{
		CPlayer player = SingletonObject<CPlayer>.GetInst();

		uint job = player.GetHomeAvatarInfo().uiPlayerJob;

		// SWORDER and CICI share one sprite name. An unlisted job logs an error and leaves the
		// current icon.
		switch (job)
		{
			case (uint)eRoleFather.SWORDER:
				playerIcon.SetSprite("game__0000_刺客", false);
				break;
			case (uint)eRoleFather.CICI:
				playerIcon.SetSprite("game__0000_刺客", false);
				break;
			case (uint)eRoleFather.FIGHTER:
				playerIcon.SetSprite("game__0001_战士", false);
				break;
			case (uint)eRoleFather.MAGICION:
				playerIcon.SetSprite("game__0002_法师", false);
				break;
			default:
				MyLog.LogError("Error: have no this job id");
				break;
		}
	}

	/// <summary>
	/// Vigor uses a confirmation popup rather than the shop. Other kinds reuse the
	/// ShopDetailsMediator singleton: it is opened if closed, or re-initialised with the new kind
	/// and parent if already open.
	/// </summary>
	private void OpenShopDetailsMediator(CommonMediator mate, eShopKind type)
	{
		if (type == eShopKind.Vigor)
		{
			stPlayerInfo player_info = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
			// Price grows by 5 per purchase today and is capped at 50. Counts 0, 3 and 8 give 10,
			// 25 and 50; count 10 would give 60, capped to 50.
			int have_count = (int)player_info.uiTodayBuyVigorCount;
			int price = 10 + have_count * 5;
			if (price > 50)
			{
				price = 50;
			}
			string text = CGUITextLoader.GetTextS(9937012, new object[] { price.ToString() });
			SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(text, PopFrameType.buyVigor, OnBuyVigor);
		}
		else
		{
			ShopDetailsMediator shopmate = SingletonObject<ShopDetailsMediator>.GetInst();
			if (!shopmate.IsOpen)
			{
				shopmate.pShopKind = type;
				shopmate.pParentMdediator = mate;
				shopmate.Open();
			}
			else
			{
				shopmate.pShopKind = type;
				shopmate.pParentMdediator = mate;
				shopmate.ReInitPanel();
			}
			// Set on both paths so the shop calls BuyFinished when a purchase ends.
			shopmate.onBuyFinished = BuyFinished;
		}
	}

	/// <summary>
	/// Recomputes the price from the current count when the popup is confirmed. The price is used
	/// only for the diamond check; the buy request sends item 82000001 with 120.
	/// </summary>
	private void OnBuyVigor()
	{
		stPlayerInfo player_info = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
		int have_count = (int)player_info.uiTodayBuyVigorCount;
		int price = 10 + have_count * 5;
		if (price > 50)
		{
			price = 50;
		}
		if (CheckDiamond(price))
		{
			SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.Vigor, 82000001, 120);
		}
	}

	/// <summary>
	/// int and uint are compared as long, so a negative price always passes. If diamonds are short,
	/// it shows a popup wired to OnBuyDiamond and returns false.
	/// </summary>
	public bool CheckDiamond(int price)
	{
		stPlayerInfo player_info = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
		if (price > player_info.uiDiamond)
		{
			string text = CGUITextLoader.GetText(9937014);
			SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(text, PopFrameType.shopingButton, OnBuyDiamond);
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Shows the gold-shop offer when price exceeds gold, but returns nothing, so callers cannot
	/// tell whether the check passed.
	/// </summary>
	public void CheckGoldCoin(int price)
	{
		stPlayerInfo player_info = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
		if (price > player_info.uiGoldCoin)
		{
			string text = CGUITextLoader.GetText(9937015);
			SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(text, PopFrameType.okCancelButton, OnBuyGoldCoin);
			return;
		}
	}

	private void OnBuyGoldCoin()
	{
		SingletonObject<GoldShopMediator>.GetInst().OpenBuyGoldCoin(null, this);
	}

	private void OnBuyDiamond()
	{

	}

	/// <summary>
	/// Reopens the home panel through its singleton after a shop purchase if it is closed.
	/// </summary>
	private void BuyFinished()
	{
		if (!SingletonObject<HomeMainMediator>.GetInst().IsOpen)
		{
			SingletonObject<HomeMainMediator>.GetInst().Open();
		}
	}

	/// <summary>
	/// SetActive is called only when the requested state differs from the current one. The null
	/// guard covers calls that arrive before AddEvent.
	/// </summary>
	public void BossEmerge(bool isemerge)
	{
		if (m_cbBossEmerge == null)
		{
			return;
		}

		if (isemerge)
		{
			if (!m_cbBossEmerge.IsActive())
			{
				m_cbBossEmerge.SetActive(isemerge);
			}
		}
		else
		{
			if (m_cbBossEmerge.IsActive())
			{
				m_cbBossEmerge.SetActive(isemerge);
			}
		}
	}

	public void SetNew(bool enable)
	{
		m_csSbossNew.SetActive(enable);
	}

	public void SetSNew(bool enable)
	{
		m_csSSbossNew.SetActive(enable);
	}

	public void SSBossEmerge(bool isemerge)
	{
        isemerge = false;

        if (m_cbSSBossEmerge == null)
		{
			return;
		}

		if (isemerge)
		{
			if (!m_cbSSBossEmerge.IsActive())
			{
				m_cbSSBossEmerge.SetActive(isemerge);
			}
		}
		else
		{
			if (m_cbSSBossEmerge.IsActive())
			{
				m_cbSSBossEmerge.SetActive(isemerge);
			}
		}
	}

	/// <summary>
	/// Requests boss info and sets m_bAsk and m_bIsS true. WorldBossUpdata later passes m_bIsS to
	/// WorldBossCheckMediator.InitResource. OnSSBoss does the same with m_bIsS false.
	/// </summary>
	private void OnSBoss(CButton button)
	{
		if (button == null)
		{
			return;
		}
		m_csSbossNew.SetActive(false);
		SingletonObject<WorldBossManager>.GetInst().RequerBossInfo();
		SingletonObject<WorldBossManager>.GetInst().m_bisnew = false;
		SingletonObject<WorldBossManager>.GetInst().m_bAsk = true;
		SingletonObject<WorldBossManager>.GetInst().m_bIsS = true;
	}

	private void OnSSBoss(CButton button)
	{
		if (button == null)
		{
			return;
		}
		m_csSSbossNew.SetActive(false);
		SingletonObject<WorldBossManager>.GetInst().RequerBossInfo();
		SingletonObject<WorldBossManager>.GetInst().m_bissnew = false;
		SingletonObject<WorldBossManager>.GetInst().m_bAsk = true;
		SingletonObject<WorldBossManager>.GetInst().m_bIsS = false;
	}

	private void gotoTask(CButton button)
	{
		SingletonObject<NpcTaskManager>.GetInst().GoToTask();
	}

	/// <summary>
	/// Returns the GameObject and handler pairs in the form EnterBattleGuide takes. Any other type
	/// returns a default pair with null key and value.
	/// </summary>
	public KeyValuePair<GameObject, ClickDelegate> GetKeyValue(eButtonType type)
	{
		switch (type)
		{
			case eButtonType.QiRi:
				return new KeyValuePair<GameObject, ClickDelegate>(m_qiandaoButton.ElementObj, QianDaoButtonClick);
			case eButtonType.Pack:
				{
					return new KeyValuePair<GameObject, ClickDelegate>(backPackButton.ElementObj, OnBackPackClick);
				}
			case eButtonType.PlayerInfo:
				return new KeyValuePair<GameObject, ClickDelegate>(playerInfoButton.ElementObj, OnPlayerInfoClick);
			default:
				return new KeyValuePair<GameObject, ClickDelegate>();
		}
	}

	/// <summary>
	/// Syncs button visibility and new badges with WorldBossManager's flags, then has it
	/// recalculate remaining time.
	/// </summary>
	private void WorldBossInitial()
	{
		BossEmerge(SingletonObject<WorldBossManager>.GetInst().BossEmerge);
		SSBossEmerge(SingletonObject<WorldBossManager>.GetInst().SSBossEmerge);
		SetNew(SingletonObject<WorldBossManager>.GetInst().m_bisnew);
		SetSNew(SingletonObject<WorldBossManager>.GetInst().m_bissnew);
		m_wbmManager.Calculatelesstime();
	}

	/// <summary>
	/// m_bOpenTip is a one-shot request. The check window is opened and configured in this order,
	/// then the flag is cleared so it opens once per request.
	/// </summary>
	private void WorldBossUpdata()
	{
		WorldSBossUpdate();
		WorldSSBossUpdate();

		if(SingletonObject<WorldBossManager>.GetInst().m_bOpenTip)
		{
			SingletonObject<WorldBossCheckMediator>.GetInst().Open ();
			SingletonObject<WorldBossCheckMediator>.GetInst().SetBossInfo(SingletonObject<WorldBossManager>.GetInst().m_stbfPreBossinfo);
			SingletonObject<WorldBossCheckMediator>.GetInst ().SetModel(false,false,true);
			SingletonObject<WorldBossCheckMediator>.GetInst ().InitResource(SingletonObject<WorldBossManager>.GetInst().m_bIsS);
			SingletonObject<WorldBossCheckMediator>.GetInst ().InitComponent();
			SingletonObject<WorldBossCheckMediator>.GetInst ().Init(false);
			SingletonObject<WorldBossManager>.GetInst ().m_bOpenTip = false;
		}
	}

	/// <summary>
	/// When the boss list is non-empty and GetSBossTime returns exactly 0, CalculateRemoveItem
	/// runs, and it runs again on every frame that stays at 0.
	/// </summary>
	private void WorldSBossUpdate()
	{
		if (m_wbmManager.m_stbiBossInfoList.Count == 0)
		{
			return;
		}
		m_fEscapeTime = m_wbmManager.GetSBossTime();
		if (m_fEscapeTime != 0)
		{
			return;
		}
		m_wbmManager.CalculateRemoveItem();
	}
	/// <summary>
	/// Same as WorldSBossUpdate for the SS list, using GetSSBossTime and CalculateRemoveSSItem.
	/// </summary>
	private void WorldSSBossUpdate()
	{
		if (m_wbmManager.m_stbiSSBossInfoList.Count == 0)
		{
			return;
		}
		m_fEscapeTime = m_wbmManager.GetSSBossTime();
		if (m_fEscapeTime != 0)
		{
			return;
		}
		m_wbmManager.CalculateRemoveSSItem();
	}

	/// <summary>
	/// Setter only. It stores the count and refreshes the badge at once, which does nothing while
	/// the panel is closed.
	/// </summary>
	public int NewMailCount
	{
		set
		{
			newMailCount = value;
			UpdateNewMail();
		}
	}

	/// <summary>
	/// The badge is recomputed only when the value changes, but the value is forwarded to
	/// PlayerInfoCommonMediator on every set. NewSkillTips and NewTreasureTips behave the same way.
	/// </summary>
	public bool NewEquipTips
	{
		set
		{
			if (newEquipTips != value)
			{
				newEquipTips = value;
				ChackNewTips();
			}
			if (playerInfoCommon == null)
			{
				playerInfoCommon = SingletonObject<PlayerInfoCommonMediator>.GetInst();
			}
			playerInfoCommon.NewEquipTips = value;
		}
	}

	public bool NewSkillTips
	{
		set
		{
			if (newSkillTips != value)
			{
				newSkillTips = value;
				ChackNewTips();
			}
			if (playerInfoCommon == null)
			{
				playerInfoCommon = SingletonObject<PlayerInfoCommonMediator>.GetInst();
			}
			playerInfoCommon.NewSkillTips = value;
		}
	}

	public bool NewTreasureTips
	{
		set
		{
			if (newTreasureTips != value)
			{
				newTreasureTips = value;
				ChackNewTips();
			}
			if (playerInfoCommon == null)
			{
				playerInfoCommon = SingletonObject<PlayerInfoCommonMediator>.GetInst();
			}
			playerInfoCommon.NewTreasureTips = value;
		}
	}

	/// <summary>
	/// Unlike the other tip setters, this one is not forwarded to PlayerInfoCommonMediator.
	/// </summary>
	public bool NewAchieveTips
	{
		set
		{
			if (newAchieveTips != value)
			{
				newAchieveTips = value;
				ChackNewAchieve();
			}
		}
	}

	/// <summary>
	/// Null-guarded so it can run before AddEvent. OnBackPackClick disables the button and
	/// SetAssets re-enables it.
	/// </summary>
	public void SetPackEbable(bool bEnable)
	{
		if (backPackButton != null)
		{
			backPackButton.Enabled = bEnable;
		}
	}

	public void SetPlayerInfoEbable(bool bEnable)
	{
		if (playerInfoButton != null)
		{
			playerInfoButton.Enabled = bEnable;
		}
	}

	/// <summary>
	/// The button stays disabled after opening the character view until SetAssets or
	/// SetPlayerInfoEbable(true) runs. Like the other handlers the guide can register, it has no
	/// null-button guard.
	/// </summary>
	private void OnPlayerInfoClick(CButton button = null)
	{
		SetPlayerInfoEbable(false);
		playerInfoCommon.OpenType(RoleType.CharacterInfo);
	}

	private void OnAddPowerClick(CButton button = null)
	{
		if (button == null)
		{
			return;
		}

		//购买活力
		buyItemType = eShopKind.Vigor;
		// The assignment above makes later SetPlayerAssets calls take the Vigor branch.
		OpenShopDetailsMediator(null, buyItemType);
	}

	private void OnAddGoldClick(CButton button = null)
	{
		if (button == null)
		{
			return;
		}
		SingletonObject<GoldShopMediator>.GetInst().OpenBuyGoldCoin(null, this);
	}

	private void OnAddDiamondClick(CButton button = null)
	{
		if (button == null)
		{
			return;
		}
		SingletonObject<VIPMediator>.GetInst().OpenDiamond(this);
	}

	private void OnMailClick(CButton button = null)
	{
		if (button == null)
		{
			return;
		}
		SingletonObject<MailMediator>.GetInst().Open();
	}

	private void OnSystemClick(CButton button = null)
	{
		if (button == null)
		{
			return;
		}
		// The player is put into the Idle action state before the pause window opens.
		SingletonObject<CPlayer>.GetInst().EnterState(eActionState.Idle);
		SingletonObject<PauseGameMediator>.GetInst().Open();
	}

	private void OnTeamClick(CButton button)
	{
		SingletonObject<TeamInfoCommonMediator>.GetInst().OpenType(TeamType.PartnerInfo);
	}

	/// <summary>
	/// During the Tower guide, the tap ends the guide: the target is cleared with an empty pair,
	/// the pointer is hidden and the overlay fades. The player is then sent to destination
	/// 15000003. The Jiuguan and PVP handlers follow the same pattern.
	/// </summary>
	private void OnEndlessClick(CButton button = null)
	{
		if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Tower)
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetTweenAlpha();
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(null, null), this, false);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiActive(false);
			SingletonObject<BattleGuideMediator>.GetInst().SetBGAlpha();
		}
		SingletonObject<NpcUIManager>.GetInst().SetDestPosition(15000003);
	}

	private void OnJiuguanClick(CButton button = null)
	{
		if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetTweenAlpha();
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(null, null), this, false);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiActive(false);
			SingletonObject<BattleGuideMediator>.GetInst().SetBGAlpha();
		}
		SingletonObject<NpcUIManager>.GetInst().SetDestPosition(15000002);
	}

	private void OnPVPClick(CButton button = null)
	{
		if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Arena)
		{
			SingletonObject<BattleGuideMediator>.GetInst().SetTweenAlpha();
			SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(null, null), this, false);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiActive(false);
			SingletonObject<BattleGuideMediator>.GetInst().SetBGAlpha();
		}
		SingletonObject<NpcUIManager>.GetInst().SetDestPosition(15000004);
	}

	private void OnFirendClick(CButton button)
	{
		if (button == null)
		{
			return;
		}

		SingletonObject<FriendWindowMediator>.GetInst().Open();
	}

	/// <summary>
	/// Opens AchieveMediator only if it is not already open, so repeated taps do not reopen it.
	/// </summary>
	private void OnActivityClick(CButton button)
	{
		if (button == null)
		{
			return;
		}

		if (!SingletonObject<AchieveMediator>.GetInst().IsOpen)
		{
			SingletonObject<AchieveMediator>.GetInst().Open();
		}
	}

	/// <summary>
	/// Clears the shop's parent mediator before opening, then sets onBuyFinished so BuyFinished
	/// runs after a purchase.
	/// </summary>
	private void OnStroeClick(CButton button)
	{
		if (button == null)
		{
			return;
		}

		SingletonObject<ShopDetailsMediator>.GetInst().parentMdediator = null;
		SingletonObject<ShopDetailsMediator>.GetInst().Open();
		SingletonObject<ShopDetailsMediator>.GetInst().onBuyFinished = BuyFinished;
	}

	private void OnSmeltClick(CButton button)
	{
		if (button == null)
		{
			return;
		}
		SingletonObject<NpcUIManager>.GetInst().SetDestPosition(15000001);
	}

	private void OnRongLianClick( CButton button )
	{
		if ( button == null )
		{
			return;
		}
		SingletonObject<RonglianMediator>.GetInst().Open();
	}

	private void OnRankClick( CButton button )
	{
		if ( button == null )
		{
			return;
		}

		SingletonObject<RankMediator>.GetInst().Open();
	}

	public void OnUnionClick(CButton button = null)
	{
        // Blocked while less than 3600 has passed since uiLeaveUnionTime. For example, leaving at
        // 1000 and tapping at 4000 shows red text 9999303; tapping at 4600 goes on.
        if (SingletonBehaviour<ClientMain>.GetInst().GetLongTime() - SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiLeaveUnionTime < 3600)
        {
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999303), Color.red);
            return;
        }
        // A uiUnionId of 0 opens union creation. Any other value enters scene 10010019 and
        // releases HomeScene.
        if (SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiUnionId == 0) //判断是否已经有公会
        {
			SingletonObject<CreateUnionMediator>.GetInst().Open();
		}
		else
		{
			SingletonObject<CUnionLoading>.GetInst().EnterScene(10010019);
			SingletonObject<HomeScene>.GetInst().Release();
		}
	}

	private void OnChatClick(CButton button)
	{
		if (button == null)
		{
			return;
		}
		SingletonObject<ChattingMediator>.GetInst().Open();
		ChatButtonEnable(false);
	}

	private void OnBackPackClick(CButton button = null)
	{
		SingletonObject<PackMediator>.GetInst().Open();
		SetPackEbable(false);
	}

	/// <summary>
	/// Ignored during an in-game story. Otherwise the chat window is closed and this mediator
	/// closed, which also releases the avatar, before the game state switches to WorldMap2D.
	/// </summary>
	private void OnBattlePveClick(CButton button = null)
	{
		if (button == null)
		{
			return;
		}

		if (CBaseStory.IsInGameStory)
		{
			return;
		}
		
		SingletonObject<ChattingMediator>.GetInst().CloseWindow();

		Close();
		
		SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.WorldMap2D);
	}
}
