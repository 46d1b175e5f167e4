/*
 * Runs a three-second countdown before a tower battle. Open shows digit 3 and pauses all NPCs, and
 * Update steps the digit down once per second of TimerEx time. When the count reaches zero, Update
 * unpauses the NPCs and closes the countdown.
 */
using UnityEngine;

internal class ClimbTowerCountdown : BaseMediator
{
	private CSprite m_sprTime;
	private int time;
	private GameObject m_timeObj;
	private float m_time;

	protected override void AddEvent()
	{
		base.AddEvent();
		this.m_sprTime = (this.panel.GetElementBase("(Sprite)countdowntime") as CSprite);
		this.m_timeObj = this.m_sprTime.ElementObj.transform.parent.gameObject;
	}

	public override void Open()
	{
		base.Open();
		this.time = 3;
		this.m_time = TimerEx.CurTime + 1f;
		this.m_sprTime.SetSprite("combo_" + this.time.ToString(), false);
		SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);
	}

	public override void Update()
	{
		base.Update();
		// The pause is reapplied every frame, so NPCs stay frozen for as long as the countdown is
		// open.
		SingletonObject<BattleScene>.GetInst().PauseAllNpc(true);
		if (TimerEx.CurTime > this.m_time && this.m_time != 0f)
		{
			this.time--;
			this.m_time = TimerEx.CurTime + 1f;
			if (this.time == 0)
			{
				// Setting m_time to zero disables the timing check above until the next Open, and
				// time goes back to 3 so the countdown can run again.
				this.m_time = 0f;
				this.time = 3;
				SingletonObject<BattleScene>.GetInst().PauseAllNpc(false);

				this.Close(null);
			}
			else
			{
				this.m_sprTime.SetSprite("combo_" + this.time.ToString(), false);
			}
		}
	}

	public override void Close(CButton source = null)
	{
		base.Close(source);
	}
}
