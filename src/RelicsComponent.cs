/*
 * One relic card in a scrolling list. The constructor adds a "component_relics" item, binds its
 * texture, button, name label and progress bar, makes the button drag the scroll view, and fills
 * the card through ChangeInfo. ChangeInfo can be called again later to show another CReliceLoader.
 * A click centers an off-center card; on the centered card it either opens RelicsUpLevelMediator
 * for an open relic or shows a popup. Release frees the model and texture and drops references.
 */
using System;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class RelicsComponent
{
    private CPanel mPanel;
    private CUITexture mTexture;
    private CButton mButton;
    private CLabel nameText;
    private CProgressBar mBar;

    private CDynamicComponent mCDynamicComponent;

    private CReliceLoader mLoader;

    private WELRETECLoading mModle;

    private UITweenControl<TweenPosition> mTweenPosition;

    public RelicsComponent(CDynamicComponent parent, CReliceLoader mLoader)
    {
        mCDynamicComponent = parent;
        mPanel = mCDynamicComponent.AddItem("component_relics", true);
        mTexture = mPanel.GetElementBase("(Texture)relics") as CUITexture;
        mButton = mPanel.GetElementBase("(Button)relicsclick") as CButton;
        nameText = mPanel.GetElementBase("(Label)relicsname") as CLabel;
        mBar = mPanel.GetElementBase("(ProgressBar)relicsplan") as CProgressBar;
        mTweenPosition = mPanel.GetTweenPosition();

        mButton.SetClickDelegate(OnRelicsClick);
        // With UIDragScrollView on the button, drags that start on it still scroll the list; an
        // existing one is reused rather than added twice.
        UIDragScrollView temp = mButton.ElementObj.GetComponent<UIDragScrollView>();
        if (temp == null)
        {
            temp = mButton.ElementObj.AddComponent<UIDragScrollView>();
        }

        ChangeInfo(mLoader);

    }
    /// <summary>
    /// Static, so the click cooldown in OnRelicsClick is shared by all cards, not kept per card.
    /// </summary>
    private static float ClickTime = 0;
    public void ChangeInfo(CReliceLoader mLoader)
    {
        this.mLoader = mLoader;
        WELRETECItemManager instace = SingletonObject<WELRETECItemManager>.GetInst();

        // The previous model is released before a new one is built, so repeated ChangeInfo calls
        // don't keep old models.
        if (mModle != null)
        {
            mModle.Release(eObjectDestroyType.Memory);
        }

        mModle = new WELRETECLoading(false);

        mModle.InitWELRETEC(mLoader);
        mModle.SetUITexture = mTexture;


        nameText.Text = mLoader.GetReliceName();
        // Fill is current exp over total exp for this key, both as float; for example, 30 of 120
        // gives 0.25. A total of zero yields infinity or NaN rather than an exception.
        mBar.SetValue((float)instace.GetCurrentExp(mLoader.GetKey()) / (float)CReliceLoader.GetAllExp(mLoader.GetKey()));
    }

    public void SetDepth(int mDepth)
    {
        if (mPanel != null)
        {
            mPanel.Depth = mDepth;
        }
    }

    public void SetPosition(Vector3 mPosition)
    {
        mPanel.LocalPosition = mPosition;
    }

    public void SetRotation(Vector3 mRotation)
    {
        mPanel.LocalRotation = Quaternion.Euler(mRotation);
    }

    /// <summary>
    /// Once Release has cleared mPanel, this getter and transform return null, and localPosition
    /// returns Vector3.zero.
    /// </summary>
    public GameObject GetRelicsGameObject()
    {
        if (mPanel != null)
        {
            return mPanel.ElementObj;
        }
        return null;
    }

    public Transform transform
    {
        get
        {
            if (mPanel != null)
            {
                return mPanel.ElementObj.transform;
            }
            return null;
        }
    }

    public Vector3 localPosition
    {
        get
        {
            if (mPanel == null)
            {
                return Vector3.zero;
            }
            return mPanel.ElementObj.transform.localPosition;
        }
    }

    public void SetButtonEnable(bool enable)
    {
        mButton.EnabledEvent(enable);
    }

    private void OnRelicsClick(CButton source)
    {
        if (mPanel == null)
        {
            return;
        }

        RelicsMediator mRelicsMediator = SingletonObject<RelicsMediator>.GetInst();
        RelicsScrollView ScrollView = mRelicsMediator.ScrollView;
        WELRETECItemManager instance = SingletonObject<WELRETECItemManager>.GetInst();

        // A click on an off-center card only centers it; only a click on the centered card acts.
        if (ScrollView.isCenter(mPanel.ElementObj.transform))
        {
            uint mID = mLoader.GetKey();
            if (instance.IsOpenRelics(mID))
            {
                // Clicks less than 2 units of TimerEx.CurTime after the last accepted one are
                // dropped.
                if (TimerEx.CurTime - ClickTime < 2)
                    return;
                ClickTime = TimerEx.CurTime;
                mRelicsMediator.TweenPositionClose();
                SingletonObject<RelicsUpLevelMediator>.GetInst().ShowRelics(mLoader);

            }
            else
            {
                // A relic that is not open only gets a single-OK popup with text id 9100089.
                SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100089), PopFrameType.singleOkButton, null);
            }
        }
        else
        {
            mRelicsMediator.CenterOn(mPanel.ElementObj.transform);
        }
    }

    public void SetActive(bool show)
    {
        mPanel.SetActive(show);
    }

    /// <summary>
    /// Frees the model, resets the texture and nulls the references; afterwards the members that
    /// check mPanel return early or give a default.
    /// </summary>
    public void Release()
    {
        mModle.Release(eObjectDestroyType.Memory);
        mModle = null;
        mTexture.ResetTexture();
        mTexture = null;
        mPanel = null;
        mLoader = null;
        mCDynamicComponent = null;
    }
}
