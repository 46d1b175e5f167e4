using System;
using UnityEngine;
using XLua;

/// <summary>
/// The relic of the relic level-up screen, shown on the screen itself (no window texture): its
/// model turns slowly while it is in its original state, and its experience shows on it
/// (mUIEffectProgressBar). mRelicsLoadCallBack runs once the model is in.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class RelicsLoading : StageLoading
{
    // degrees per second
    private const float TURN_SPEED = 20f;

    public Action mRelicsLoadCallBack;
    public UIEffectProgressBar mUIEffectProgressBar = new UIEffectProgressBar();

    private BaseRelicsUpLevelState m_state;
    private bool m_active = true;

    public RelicsLoading() : base(true, false)
    {
        StageType = eObjectType.WELRETEC;
        LoadStage = false;
    }

    public void InitRelics(uint reliceID)
    {
        CReliceLoader loader = SingletonObject<CStaticDownload<CReliceLoader>>.GetInst().GetStaticInfo(reliceID);
        if (loader == null)
        {
            MyLog.LogError("RelicsLoading: no relic " + reliceID);
            return;
        }
        Init(reliceID);
        loadComplete = RelicsLoaded;
        LoadModel(loader.GetModle(), loader.GetReliceName(), null);
    }

    public void SetActive(bool active)
    {
        m_active = active;
        if (GetParent != null)
        {
            GetParent.gameObject.SetActive(active);
        }
    }

    public Transform GetRelicsTransform()
    {
        return StageModel != null ? StageModel.transform : null;
    }

    /// <summary>
    /// Whether the relic is on display: loaded and not hidden.
    /// </summary>
    public bool IsActivate()
    {
        return m_active && StageModel != null;
    }

    /// <summary>
    /// Turns the relic on by one frame's share.
    /// </summary>
    public void Rotation()
    {
        if (IsActivate())
        {
            StageModel.transform.Rotate(new Vector3(0f, TURN_SPEED * TimerEx.DeltaTime, 0f));
        }
    }

    public void Update()
    {
        if (m_state != null)
        {
            m_state.UpData();
        }
    }

    public override void Release(eObjectDestroyType destroyType)
    {
        if (m_state != null)
        {
            m_state.LeaveState();
            m_state = null;
        }
        mUIEffectProgressBar.Bind(null);
        base.Release(destroyType);
    }

    private void RelicsLoaded()
    {
        mUIEffectProgressBar.Bind(StageModel);
        m_state = new CRelicesOriginalState(default(RelicesUpLevelState));
        m_state.EnterState(this);
        if (mRelicsLoadCallBack != null)
        {
            mRelicsLoadCallBack();
        }
    }
}
