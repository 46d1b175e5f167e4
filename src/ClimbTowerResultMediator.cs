/*
 * Shows the climbing tower battle result and runs a three-step countdown before leaving it. Open
 * resets the counter, lets SetResult pick what happens next and register it with
 * UnityCallBackManager, and starts the per-second tick that Update uses to rewrite the countdown
 * label. On a win outside m_IsHuodong mode, the next layer is prepared and LoadNextBattle runs
 * when the callback fires; every other outcome ends in ExitBattle. Close removes the pending
 * callback and releases the result particle.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using BattleResultItem = BattleResultMediator.BattleResultItem;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class ClimbTowerResultMediator : BaseMediator
{
	bool m_isSuccess;
	int index;
	uint m_callBackIndex;
	GameObject m_timeObj;
	CSprite m_sprTime;
	UITweenControl<TweenScale> tweenScaleControl;
	CLabel m_labLayerTip;
	CLabel m_TimeTip;
	GameObject m_sucObj;

	private const float MOVE_X = 175f;
	private const float MOVE_Z = 30f;
	private const float ROTATIONG_Y = 45.0f;


	List<BattleResultItem> awardItem = new List<BattleResultItem>();
	List<CPanel> rewardItemList = new List<CPanel>();
	private const byte DEPTH_OFFSET = 11;

	public bool m_IsHuodong = false;
	int time = 3;
	float m_time = 0;

	uint particleID = 0;
	CUIEffectLoading effectLoad = null;

	public ClimbTowerResultMediator()
	{
	}

	protected override void AddEvent()
	{
		base.AddEvent();

		CSprite sprBg = panel.GetElementBase("(Sprite)background") as CSprite;
		sprBg.SetActive(false);
		m_sprTime = panel.GetElementBase("(Sprite)time") as CSprite;
		// m_timeObj and m_sucObj both point to the parent of the time sprite, so the countdown and
		// the result particle share one object.
		m_timeObj = m_sprTime.ElementObj.transform.parent.gameObject;
		tweenScaleControl = this.panel.GetTweenScale();
		m_sprTime.SetSprite("combo_" + time.ToString(), false);
		m_sprTime.SetActive(false);

		m_sucObj = m_sprTime.ElementObj.transform.parent.gameObject;

		m_labLayerTip = panel.GetElementBase("(Label)layertip") as CLabel;
		m_labLayerTip.SetActive(false);

		m_TimeTip = panel.GetElementBase("(Label)timetip") as CLabel;
		m_TimeTip.MyLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
	}

	public bool isBattleSuccess
	{
		get
		{
			return m_isSuccess;
		}
		set
		{
			m_isSuccess = value;
		}
	}

	public override void Open()
	{
		base.Open();

		time = 3;
		SetResult();
		// SetResult runs before m_time is set, so it registers its callback with time still at 3;
		// the first tick comes 1.0 later on TimerEx.CurTime.
		m_time = TimerEx.CurTime + 1.0f;
		m_sprTime.SetSprite("combo_" + time.ToString(), false);

		SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);

		// This tip choice is repeated in Update and must stay in step with it: only a win outside
		// m_IsHuodong mode uses text 9999100.
		if (m_IsHuodong)
		{
			m_TimeTip.Text = time + CGUITextLoader.GetText(9999099);
		}
        else
        {
            if (isBattleSuccess)
            {
                m_TimeTip.Text = time + CGUITextLoader.GetText(9999100);
            }
            else
            {
                m_TimeTip.Text = time + CGUITextLoader.GetText(9999099);
            }
        }
	}

	public override void Update()
	{
		base.Update();
		// An m_time of zero means the countdown is stopped. From 3, the ticks show 2 and then 1;
		// on the third tick time reaches 0, the countdown stops with the label left at 1, and time
		// is reset to 3 for the next Open.
		if (TimerEx.CurTime > m_time && m_time != 0)
		{
			time--;
			m_time = TimerEx.CurTime + 1.0f;
			if (time == 0)
			{
				m_time = 0;
				time = 3;
			}
			else
			{
				if (m_IsHuodong)
				{
					m_TimeTip.Text = time + CGUITextLoader.GetText(9999099);
				}
				else
				{
					if (isBattleSuccess)
					{
						m_TimeTip.Text = time + CGUITextLoader.GetText(9999100);
					}
					else
					{
						m_TimeTip.Text = time + CGUITextLoader.GetText(9999099);
					}
				}
			}
		}
	}

	// battle result window close down
	public override void Close(CButton source = null)
	{
		base.Close(source);

		ReleaceParticle();

		// Removing the callback keeps a closed window from later loading a level or exiting the
		// battle.
		SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_callBackIndex);

		awardItem.Clear();
		rewardItemList.Clear();
		EasyTouch.SetEnabled(false);
	}

	void LoadNextBattle()
	{
		// Close runs first, so the pending callback and the particle are cleared before the next
		// layer starts.
		Close();
		SingletonObject<BattleScene>.GetInst().StartClimbingTowerLevel();
	}

	void SetResult()
	{
		if (isBattleSuccess)
		{
			if (!m_IsHuodong)
			{
				SingletonObject<Avatar>.GetInst().SetAvatarFullState();

				// The tip adds one to the layer before the increment below, so it shows the number
				// of the layer being entered.
				uint towerLayer = SingletonObject<ClimbTowerMediator>.GetInst().TowerLayer;
				m_labLayerTip.Text = CGUITextLoader.GetTextS(9946002U, (towerLayer + 1).ToString());

				// Disabling the panel's collider stops it from receiving touches during the
				// countdown.
				BoxCollider boxColl = panel.ElementObj.GetComponent<BoxCollider>();
				boxColl.enabled = false;
				this.m_callBackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(time, LoadNextBattle, null);

				SingletonObject<CDropObjectManager>.GetInst().ReSetTowerUnitData();
				SingletonObject<ClimbTowerMediator>.GetInst().AccumulateSweepAward();
				//进入下一层
				SingletonObject<ClimbTowerMediator>.GetInst().TowerLayer++;

				// The level ID is a fixed offset plus the incremented layer, so going from layer 4
				// to 5 gives 11000005. The ID is handed to ClimbingTowerLevel now, while
				// StartClimbingTowerLevel is called only from LoadNextBattle.
				uint levelID = 11000000 + SingletonObject<ClimbTowerMediator>.GetInst().TowerLayer;

				SingletonObject<CBattleSceneLoading>.GetInst().BattleType = eBattleType.ClimbTower;
				SingletonObject<BattleScene>.GetInst().ClimbingTowerLevel(levelID);
			}
			else
			{
				this.m_callBackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(time, ExitBattle, null);
			}

			m_timeObj.SetActive(true);
			CreateParticle(10001501, m_sucObj);
		}
		else
		{
			m_timeObj.SetActive(true);
			this.m_callBackIndex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(time, ExitBattle, null);

			CreateParticle(10001502, m_sucObj);
		}
	}

	public void CreateParticle(uint id, GameObject parent)
	{
		particleID = id;
		// An ID of 0 is stored but nothing is loaded. With an existing loader, a load is started
		// again only when it is neither waiting nor already loaded.
		if (particleID == 0)
			return;
		if (effectLoad == null)
		{
			effectLoad = new CUIEffectLoading(particleID, parent, LoadParticleComplete);
			effectLoad.LoadUIEffect();
		}
		else
		{
			if (effectLoad.EffectStage == CUIEffectLoading.EffectType.LoadWaiting ||
				effectLoad.EffectStage == CUIEffectLoading.EffectType.LoadComplete)
				return;
			effectLoad.LoadUIEffect();
		}
	}

	public void ReleaceParticle(eObjectDestroyType destroyType = eObjectDestroyType.Memory)
	{
		if (effectLoad != null)
		{
			// A loader already in the UnLoad stage is left as it is and keeps its reference.
			if(effectLoad.EffectStage == CUIEffectLoading.EffectType.UnLoad)
				return;
			effectLoad.Release(destroyType);
			effectLoad = null;
		}
	}

	private void LoadParticleComplete(params object[] args)
	{
		effectLoad.EffectObj.transform.localPosition = new Vector3(0, 100, 0);
	}

	void LoadNextBattle(params object[] args)
	{
		LoadNextBattle();
	}

	void ExitBattle(params object[] args)
	{ 
		// Only a win in m_IsHuodong mode calls ExitActivity; every other exit goes through
		// ExitAllBattle.
		if (m_IsHuodong)
		{
			if (isBattleSuccess)
			{
				SingletonObject<CPlayer>.GetInst().ExitActivity();
			}
			else
			{
				SingletonObject<CPlayer>.GetInst().ExitAllBattle();
			}
		}
		else
		{
			SingletonObject<CPlayer>.GetInst().ExitAllBattle();
		}
	}


	
	private delegate void TimeOver();




}
