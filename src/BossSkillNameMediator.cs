/*
 * Shows a boss skill name as a short animated banner. SetSkillId filters the skill, opens the
 * panel and scales it from zero to full size. Finish callbacks then chain a hold, a leftward slide
 * and a close. The two tween controls are shared state, and each callback clears its control's
 * delegate before arming the next step, which fixes the order: scale, hold, slide, close.
 */
using UnityEngine;
using AnimationOrTween;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class BossSkillNameMediator : BaseMediator
{
	#region variable
	//UI
	private CLabel sikllText = null;
	private CSprite skillName = null;
	private UITweenControl<TweenScale> panelScale;
	private UITweenControl<TweenPosition> panelPosition;
	#endregion


	#region variable

	private string skillSprName = string.Empty;
	private Vector3 vMovefrom = new Vector3(0, 0, 0);
	/// <summary>
	/// The slide ends 700 units left of where it starts, and Reset moves the panel back to
	/// vMovefrom for the next showing.
	/// </summary>
	private Vector3 vMoveTo = new Vector3(-700, 0, 0);
	#endregion

	#region Init

	public override void Open()
	{
		base.Open();
	}

	protected override void AddEvent()
	{
		base.AddEvent();
		skillName = panel.GetElementBase("(Sprite)skill_name") as CSprite;
		sikllText = panel.GetElementBase("(Label)skill_name") as CLabel;
		panelScale = panel.GetTweenScale();
		panelPosition = panel.GetTweenPosition();
	}
	#endregion

	#region Function
	public override void Update()
	{
		base.Update();
	}

	public override void UpdatePanel()
	{
		base.UpdatePanel();
	}

	private void PlayNameTweener()
	{

	}

	private void OnSkillNameScaleFinish()
	{
		panelScale.RemoveEventDelegate();
		// A one-to-one scale changes nothing on screen; with times 0.2 and 0.8 it only keeps the
		// name visible before the slide begins.
		panelScale.Begin(panel.ElementObj, Vector3.one, Vector3.one, 0.2f, 0.8f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.EaseInOut, UITweener.Style.Once, 0, null);
		panelScale.SetFinishDelegate(OnSkillNameStandFinish, true);
	}

	private void OnSkillNameStandFinish()
	{
		panelScale.RemoveEventDelegate();
		panelPosition.Begin(panel.ElementObj, vMovefrom, vMoveTo, 0.5f, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.EaseInOut, UITweener.Style.Once, 0, null);
		panelPosition.SetFinishDelegate(OnPanelPositionFinish, true);
	}

	private void OnPanelPositionFinish()
	{
		Close(null);
		panelPosition.RemoveEventDelegate();
		Reset();
	}

	private void Reset()
	{
		// Zero scale keeps the closed panel hidden until the next opening tween grows it from
		// zero.
		panel.LocalScale = Vector3.zero;
		panel.LocalPosition = vMovefrom;
	}

	public override void Close(CButton source = null)
	{
		base.Close(source);
	}

	public void SetSkillId(uint id)
	{
		CSkillLoader skillLoader = SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().GetStaticInfo(id);
		if (skillLoader == null)
		{
			Close();
			return;
		}
		// Only a loader's first skill ID shows the banner; any other ID of the same loader is
		// ignored.
		if (skillLoader.GetFirstSkillID() != id) return;

		if (skillLoader.GetSkillName() == "攻击" || skillLoader.GetSkillName().Contains("普攻")) return;
		// A banner that is already playing is neither restarted nor relabelled.
		if (IsOpen) return;
		if (!IsOpen)
		{
			Open();
		}
		sikllText.Text = skillLoader.GetSkillName();

		panelScale.Begin(panel.ElementObj, Vector3.zero, Vector3.one, 1f, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.EaseInOut, UITweener.Style.Once, 0, null);
		panelScale.SetFinishDelegate(OnSkillNameScaleFinish, true);
	}
	#endregion
}
