/*
 * Runs an in-game guide overlay in two modes. Open loads a panel prefab once and caches its
 * children, then fades in a dark mask; OpenGuide clones the target control on top of it, and
 * OnEffectLoadComplete places a highlight effect and an animated pointer around the clone.
 * OpenNewOpen reuses the same panel for an unlock popup: it pops up with a scale animation,
 * shrinks on a mask click, and then hands over to the home screen. The Set* methods store one-shot
 * flags and layout values that OpenGuide or the effect callback read and then clear. Clicks and
 * drags on the clone or mask tear the guide down and fire the callbacks held by
 * BattleGuideManager.
 */
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
class BattleGuideMediator
{
    private GameObject m_GuidePanel;
    private Transform m_shouzhi;
    private TweenPosition m_tween;
    private GameObject m_button;
    private GameObject m_joystick;
    private Transform m_background;

    private Transform m_mask;
    private Transform m_shouzhipanel;
    private Transform m_tipObj;

    private GameObject m_OpenObj;
    private UISprite m_OpenIcon;

    private UILabel m_tip;

    private UILocalize m_namelocal;



    private Transform m_bg;
    private Transform m_mask1;
    private Transform m_mask2;
    private Transform m_mask3;
    private Transform m_mask4;
    /// <summary>
    /// Which BattleGuideManager callback onClick fires; set on every Open call.
    /// </summary>
    eDelegateType delegateType;

    /// <summary>
    /// Loader shown by the unlock popup; OpenCloseCheck reads it and then clears it to null.
    /// </summary>
    COpenLoader m_CurrentLoader;

    /// <summary>
    /// Override transform for the next highlight effect, used only while m_bReset is true (see
    /// SetEffect).
    /// </summary>
    private Vector3 m_effectPos;
    private Vector3 m_effectScale;
    private Vector3 m_effectRotate;
    private bool m_bReset;
    /// <summary>
    /// True once SetShouZhiPos has placed the pointer, so OnEffectLoadComplete keeps that position
    /// instead of computing one from the clone's collider. Open sets it back to false.
    /// </summary>
    private bool m_bResetShouzhi = false;

    /// <summary>
    /// Open sets this to true; SetShouZhiActive(false) keeps OnEffectLoadComplete from showing the
    /// pointer again.
    /// </summary>
    private bool m_bShowShouzhi = true;
    private bool m_bShowTip;
    private bool m_bShowIcon;
    /// <summary>
    /// Pointer side for automatic placement: 1, 2 and 3 are handled in OnEffectLoadComplete, and
    /// any other value leaves the pointer where it is.
    /// </summary>
    private int m_dir;
    /// <summary>
    /// Handle of the callback scheduled by TweenFinish; 0 means none is pending, and it is removed
    /// before a new guide starts or after a swipe.
    /// </summary>
    private uint m_callbackIndex;
    /// <summary>
    /// Source control that OpenGuide clones into m_button; null means a guide with no highlighted
    /// control.
    /// </summary>
    GameObject copyObj;

    /// <summary>
    /// Effect loader for the current guide or popup; each new guide or popup releases it before
    /// reuse.
    /// </summary>
    CUIEffectLoading effectLoad;

    /// <summary>
    /// When true, the guide panel is parented four levels above copyObj instead of to its direct
    /// parent.
    /// </summary>
    private bool dynamic;
    private bool bCircle;

    /// <summary>
    /// Set by SetMaskPos1-3 and SetCaiji; OpenGuide then makes the mask nearly transparent, shows
    /// the four-piece bg, and clears the flag.
    /// </summary>
    private bool bMask;

    /// <summary>
    /// One-shot flag: SetTweenAlpha turns it off, and Open turns it back on after skipping the fade
    /// once.
    /// </summary>
    bool bShowTweenAlpha = true;

    /// <summary>
    /// When set, Open skips the fade and calls OpenGuide directly at its end, then clears the flag.
    /// </summary>
    bool bCaiji;

    private CPanel panel;

    private UITweenControl<TweenScale> scaleChildPanel;

    TweenAlpha tweenAlpha;

    Transform m_icon;
    UILabel m_chatText;
    UISprite m_chatBg;

    string m_dialogText;
    /// <summary>
    /// Tracks whether the prefab has been instantiated and its child references cached; loading
    /// happens only in the NotLoad state.
    /// </summary>
    public enum eLoadState
    {
        Load,
        NotLoad
    }
    eLoadState state = eLoadState.NotLoad;

    /// <summary>
    /// Stores a transform that OnEffectLoadComplete applies to the next effect in place of its
    /// size-based fit. It must be called before that effect finishes loading, and it is used only
    /// once.
    /// </summary>
    public void SetEffect(Vector3 pos, Vector3 scale, Vector3 rotate)
    {
        m_effectPos = pos;
        m_effectScale = scale;
        m_effectRotate = rotate;
        m_bReset = true;
    }

    /// <summary>
    /// Starts a guide on copyObj (or on the panel when o is null). The mask fade ends in OpenGuide,
    /// which builds the highlight. Settings made before this call, such as SetCaiji, SetTweenAlpha
    /// and SetEffect, are read here or in OpenGuide. SetShouZhiPos must come after this call,
    /// because this call resets m_bResetShouzhi.
    /// </summary>
    public void Open(CPanel Panel, GameObject o,
        eDelegateType delegateType = eDelegateType.Click, bool dynamic = false,bool bCircle=false, int dir=1)
    {
        panel = Panel;
        this.delegateType = delegateType;
        m_dir = dir;
        // Clearing this lets OnEffectLoadComplete place the pointer automatically unless
        // SetShouZhiPos runs after this call.
        m_bResetShouzhi = false;
        copyObj = o;
        this.dynamic = dynamic;
        this.bCircle = bCircle;

        if (state==eLoadState.NotLoad)
        {
            // The child lookups below read m_GuidePanel as soon as LoadPanel returns, so
            // LoadPanelComplete must already have assigned it by then.
            LoadPanel();
            m_background = m_GuidePanel.transform.Find("background");
            m_bg = m_background.Find("bg");
            m_mask1 = m_bg.Find("mask1");
            m_mask2 = m_bg.Find("mask2");
            m_mask3 = m_bg.Find("mask3");
            m_mask4 = m_bg.Find("mask4");

            m_icon = m_GuidePanel.transform.Find("icon");
            m_chatText = m_icon.Find("chattext").GetComponent<UILabel>();
            m_chatBg = m_icon.Find("chatbg").GetComponent<UISprite>();

                m_mask = m_GuidePanel.transform.Find("mask");
            m_shouzhipanel = m_GuidePanel.transform.Find("shouzhipanel");
            m_shouzhi = m_shouzhipanel.Find("shouzhi");
            m_tween = m_shouzhi.GetComponent<TweenPosition>();
            m_OpenObj = m_GuidePanel.transform.Find("background2").gameObject;
            m_GuidePanel.transform.Find("background2").GetComponent<UIPanel>().depth = 6000;
            m_OpenObj.transform.GetComponent<UIPanel>().startingRenderQueue = 5000;
            m_OpenIcon = m_OpenObj.transform.Find("icon").GetComponent<UISprite>();
            m_namelocal = m_OpenIcon.transform.GetChild(0).GetComponent<UILocalize>();
            m_OpenObj.SetActive(false);
            m_tipObj = m_background.Find("tip");
            m_tip = m_tipObj.GetComponent<UILabel>();
            
            state = eLoadState.Load;

            tweenAlpha = m_mask.GetComponent<TweenAlpha>();
            if (tweenAlpha== null)
            {
                // The mask fade below needs a TweenAlpha, so one is added if the prefab has none.
                tweenAlpha = m_mask.gameObject.AddComponent<TweenAlpha>();
            }
        }
        // Parenting here, then zeroing the local position and scale, puts the panel at the
        // parent's origin and scale. The later `parent = null` keeps that world pose, because the
        // Transform.parent setter preserves world position.
        if (copyObj!=null)
        {
            if (dynamic)
            {
                m_GuidePanel.transform.parent = copyObj.transform.parent.parent.parent.parent;
            }
            else
            {
                m_GuidePanel.transform.parent = copyObj.transform.parent;
            }
        } 
        else
        {
            m_GuidePanel.transform.parent = panel.ElementObj.transform;
        }
        m_bShowShouzhi = true;
        m_shouzhi.gameObject.SetActive(false);
        m_icon.gameObject.SetActive(false);
        m_GuidePanel.transform.localPosition = Vector3.zero;
        m_GuidePanel.transform.localScale =Vector3.one;

        // Clears handlers such as TweenFinish left by an earlier looping pointer, so the old loop
        // does not restart.
        m_tween.onFinished.Clear();


        // Removing first stops OpenGuide from being registered twice when Open is called again
        // before the fade ends.
        EventDelegate.Remove(tweenAlpha.onFinished, OpenGuide);
        if (m_callbackIndex!=0)
        {
            SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_callbackIndex);
            m_callbackIndex = 0;
        }
 
        // 200/255 is the dimmed level that the fade below ends at.
        m_mask.GetComponent<UISprite>().alpha = 200 / 255f;

        if (!bCaiji)
        {
            if (bShowTweenAlpha)
            {
                tweenAlpha.enabled = true;
                // Fades the mask from almost invisible to 200/255 over 0.5 seconds; OpenGuide runs
                // when the fade finishes.
                tweenAlpha.from = 1 / 255f;
                tweenAlpha.to = 200 / 255f;
                tweenAlpha.duration = 0.5f;
                tweenAlpha.ResetToBeginning();
                EventDelegate.Add(tweenAlpha.onFinished, OpenGuide);
            }
            else
            {
                // No OpenGuide handler is attached in this branch. The flag is turned back on so
                // the skip affects only this one Open call.
                m_mask.GetComponent<UISprite>().alpha = 1 / 255f;
                bShowTweenAlpha = true;
            }
           
        }
        m_bg.gameObject.SetActive(false);
        m_tipObj.gameObject.SetActive(false);
        // Gives the overlay the same layer as the owning panel, so that panel's camera draws it.
        Common.SetObjectAlllayer(m_GuidePanel, Panel.GetLayer());

        m_GuidePanel.transform.Find("background2").GetComponent<UIPanel>().depth = 6000;
        m_GuidePanel.transform.parent = null;
        m_GuidePanel.SetActive(true);
        m_background.gameObject.SetActive(true);
        m_shouzhipanel.gameObject.SetActive(true);
        m_OpenObj.SetActive(false);

        // Drops mask handlers left by an earlier guide or popup; OpenGuide attaches new ones for
        // this guide.
        if (UIEventListener.Get(m_mask.gameObject).onClick != null)
        {
            UIEventListener.Get(m_mask.gameObject).onClick = null;
        }
        if (UIEventListener.Get(m_mask.gameObject).onDrag != null)
        {
            UIEventListener.Get(m_mask.gameObject).onDrag = null;
        }

        // A clone left by an earlier guide is destroyed, so each guide shows only one clone.
        if (m_button != null)
        {
            GameObject.DestroyImmediate(m_button);
            m_button = null;
        }

        if (effectLoad!=null)
        {
            effectLoad.Release(eObjectDestroyType.Memory);
        }

        m_shouzhi.localRotation = Quaternion.Euler(Vector3.zero);

        m_shouzhi.localScale = new Vector3(1, 1, 1);

        // Mask 1001 sits under the background 1002, which holds the clone. The icon and the
        // pointer panel sit on top at 1003, and background2 at 6000 is above all of them.
        m_background.GetComponent<UIPanel>().depth = 1002;
        m_mask.GetComponent<UIPanel>().depth = 1001;
        m_icon.GetComponent<UIPanel>().depth = 1003;
        m_shouzhipanel.GetComponent<UIPanel>().depth = 1003;

        if (bCaiji)
        {
            OpenGuide();
            bCaiji = false; 
        }
    }

    public void SetTweenAlpha()
    {
        bShowTweenAlpha = false;
    }

    /// <summary>
    /// Runs when the mask fade finishes, or directly from Open in the SetCaiji case. It builds the
    /// clickable clone and starts its effect load, wires gestures from BattleGuideManager, and
    /// shows the tip and icon queued by SetTipText and SetIcon.
    /// </summary>
    private void OpenGuide()
    {
        if (bMask)
        {
            m_mask.GetComponent<UISprite>().alpha = 1 / 255f;
            m_bg.gameObject.SetActive(true);
            bMask = false;
        }
    
        if (copyObj!=null)
        {
            if (dynamic)
            {
                // Reparents again, because Open detached the panel; this matches the parent chosen
                // in Open.
                m_GuidePanel.transform.parent = copyObj.transform.parent.parent.parent.parent;
            }
            else
            {
                m_GuidePanel.transform.parent = copyObj.transform.parent;
            }

            // The clone's UIDragScrollView is turned off so dragging it does not scroll a scroll
            // view.
            m_button = GameObject.Instantiate(copyObj) as GameObject;
            UIDragScrollView dragScrollView = m_button.GetComponent<UIDragScrollView>();
            if (dragScrollView != null)
            {
                dragScrollView.enabled = false;
            }

            // For these two source names every collider in the clone, including its root, is
            // disabled, so the clone itself cannot be clicked.
            if (copyObj.name == "buttonbg" ||
                copyObj.name == "dt")
            {
                BoxCollider[] box = m_button.transform.GetComponentsInChildren<BoxCollider>();
                for (int i = 0; i < box.Length; i++)
                {
                    box[i].enabled = false;
                }
            }
            // Position is set before reparenting, and the reparent keeps it. The local scale is
            // copied afterwards so it is read relative to m_background.
            m_button.transform.position = copyObj.transform.position;
            m_button.transform.parent = m_background;
            m_button.transform.localScale = copyObj.transform.localScale;
            UIEventListener.Get(m_button).onClick = onClick;
            uint effectId = 0;
            if (bCircle)
            {
                effectId = 10002306;
            }
            else
            {
                effectId = 10002305;
            }
            // bCircle picks the effect asset, and the same bool is handed back as the first
            // argument of OnEffectLoadComplete to select its scale formula.
            effectLoad = new CUIEffectLoading(effectId, m_button, OnEffectLoadComplete, bCircle);
            effectLoad.LoadUIEffect(bCircle);
        }

        if (SingletonObject<BattleGuideManager>.GetInst().Gesture == eGestureType.Click)
        {
            UIEventListener.Get(m_mask.gameObject).onClick = onClick;
        }
        // In scroll mode the gesture is reset to None, so the drag hookup happens once per guide;
        // onDrag finishes on a left swipe of the clone or, when the equip screen is open, of the
        // mask.
        if (SingletonObject<BattleGuideManager>.GetInst().Gesture == eGestureType.Scroll)
        {
           if(SingletonObject<EquipMainMediator>.GetInst().IsOpen)
            {
                // While the equip screen is open the overlay moves to layers 20 and 19.
                Common.SetObjectAlllayer(m_background.gameObject, 20);
                Common.SetObjectAlllayer(m_shouzhipanel.gameObject, 20);
                  
                m_GuidePanel.layer = 19;
               UIEventListener.Get(m_mask.gameObject).onDrag = onDrag;
            }
           

            m_button.GetComponent<UIDragScrollView>().enabled = false;
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.None;   
           
            UIEventListener.Get(m_button).onDrag = onDrag;
        }
     
        // The tip and icon shown here stay hidden until the fade ends, because Open turns them
        // off. Each flag is cleared so the next guide does not reuse it.
        if (m_bShowTip)
        {
            m_tipObj.gameObject.SetActive(true);
            m_bShowTip = false;
        }

        if (m_bShowIcon)
        {
            m_icon.gameObject.SetActive(true);
            SetText();
            m_bShowIcon = false;
        }
    }

    /// <summary>
    /// Shows the unlock popup for loader on the home screen's layer and parent. The mask is dimmed
    /// and the highlight and pointer panels are hidden. background2 scales up, and once the pop-in
    /// ends, ScaleFinished makes the mask clickable.
    /// </summary>
    public void OpenNewOpen(COpenLoader loader)
    {
        m_CurrentLoader = loader;
        if (state == eLoadState.NotLoad)
        {
            LoadPanel();
            m_background = m_GuidePanel.transform.Find("background");
            m_bg = m_background.Find("bg");
            m_mask1 = m_bg.Find("mask1");
            m_mask2 = m_bg.Find("mask2");
            m_mask3 = m_bg.Find("mask3");
            m_mask4 = m_bg.Find("mask4");
            m_icon = m_GuidePanel.transform.Find("icon");
            m_chatText = m_icon.Find("chattext").GetComponent<UILabel>();
            m_chatBg = m_icon.Find("chatbg").GetComponent<UISprite>();

            m_mask = m_GuidePanel.transform.Find("mask");
            m_shouzhipanel = m_GuidePanel.transform.Find("shouzhipanel");
            m_shouzhi = m_shouzhipanel.Find("shouzhi");
            m_tween = m_shouzhi.GetComponent<TweenPosition>();
            m_OpenObj = m_GuidePanel.transform.Find("background2").gameObject;
            m_GuidePanel.transform.Find("background2").GetComponent<UIPanel>().depth = 6000;
            m_OpenObj.transform.GetComponent<UIPanel>().startingRenderQueue = 5000;
            m_OpenIcon = m_OpenObj.transform.Find("icon").GetComponent<UISprite>();
            m_namelocal = m_OpenIcon.transform.GetChild(0).GetComponent<UILocalize>();
            m_OpenObj.SetActive(false);
            m_tipObj = m_background.Find("tip");
            m_tip = m_tipObj.GetComponent<UILabel>();
            tweenAlpha = m_mask.GetComponent<TweenAlpha>();
            if (tweenAlpha == null)
            {
                tweenAlpha = m_mask.gameObject.AddComponent<TweenAlpha>();
            }
            state = eLoadState.Load;
        }
        if (effectLoad != null)
        {
            effectLoad.Release(eObjectDestroyType.Memory);
        }
        m_icon.gameObject.SetActive(false);
        tweenAlpha.enabled = false;

        m_mask.GetComponent<UISprite>().alpha = 200 / 255f;

        // Uses the home main panel's layer instead of a battle panel's, since this popup is shown
        // over the home screen.
        Common.SetObjectAlllayer(m_GuidePanel, SingletonObject<HomeMainMediator>.GetInst().panel.GetLayer());

        // The effect is loaded onto the popup icon; OnOpenEffectLoadComplete sizes it and sets its
        // render queue.
        effectLoad = new CUIEffectLoading(10002307, m_OpenObj.transform.Find("icon").gameObject, OnOpenEffectLoadComplete, null);
        effectLoad.LoadUIEffect();
        m_GuidePanel.transform.Find("background2").GetComponent<UIPanel>().depth = 6000;
        // Cleared so a click during the pop-in is ignored; ScaleFinished attaches onClickOpen
        // afterwards.
        UIEventListener.Get(m_mask.gameObject).onClick = null;
        m_GuidePanel.transform.parent = SingletonObject<HomeMainMediator>.GetInst().panel.ElementObj.transform.parent;
        m_GuidePanel.transform.localPosition = Vector3.zero;
        m_GuidePanel.transform.localScale = Vector3.one;
        m_OpenIcon.spriteName = m_CurrentLoader.icon;
        m_OpenIcon.MakePixelPerfect();
        m_namelocal.key = m_CurrentLoader.LocalName;
        m_GuidePanel.SetActive(true);
        m_background.gameObject.SetActive(false);
        m_shouzhipanel.gameObject.SetActive(false);
        m_OpenObj.SetActive(true);
        scaleChildPanel = new UITweenControl<TweenScale>();
        // Keys: size 0 at time 0, full size at 0.2, a dip to 0.9 at 0.4, and back to 1 at 0.5,
        // which gives a small bounce.
        AnimationCurve curveScaleChildPanel = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1f), new Keyframe(0.4f, 0.9f), new Keyframe(0.5f, 1f));
        scaleChildPanel.Begin(m_OpenObj, Vector3.zero, Vector3.one, 1, 0.0f, AnimationCurveTool.CurveBaseType.ConstantCurve, UITweener.Method.EaseIn, UITweener.Style.Once, 0, curveScaleChildPanel);
        scaleChildPanel.SetFinishDelegate(new EventDelegate.Callback(ScaleFinished), true);
    }

    /// <summary>
    /// Enables the mask click only after the pop-in has finished.
    /// </summary>
    private void ScaleFinished()
    {
        UIEventListener.Get(m_mask.gameObject).onClick = onClickOpen;
    }

    /// <summary>
    /// Ends a scroll-mode guide on a left swipe. Only a drag with more than 10 units of leftward
    /// movement in one event counts, so a delta.x of -12 triggers it and -8 does not. It hides the
    /// pointer, tip and icon, cancels the pending pointer callback and drag handler, and calls the
    /// button callback with null.
    /// </summary>
    private void onDrag(GameObject go, Vector2 delta)
    {
        if (delta.x < -10)
        {
            if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType==eGuideType.Finish)
            {
                Close();
            }
            if (m_button!=null)
            {
                GameObject.DestroyImmediate(m_button);
            }
            m_shouzhi.gameObject.SetActive(false);
            m_tip.gameObject.SetActive(false);
            m_icon.gameObject.SetActive(false);
                if (m_callbackIndex!=0)
            {
                SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_callbackIndex);
                m_callbackIndex = 0;
            }
            if (UIEventListener.Get(m_mask.gameObject).onDrag!=null)
            {
                UIEventListener.Get(m_mask.gameObject).onDrag = null;
            }
            SingletonObject<BattleGuideManager>.GetInst().ButtonKeyValue.Value(null);
        }
    }

    /// <summary>
    /// Ends a click guide. The panel is closed only for the BattleGuide and Finish guide types;
    /// other types just get a hidden pointer and a transparent mask. Battle guides also resume NPCs
    /// and re-enable the joystick. The BattleGuideManager callback chosen by delegateType is then
    /// called if it is set, and game pause is lifted.
    /// </summary>
    private void onClick(GameObject o)
    {
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.BattleGuide||
             SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Finish  )
        {
            Close();
        }
   
     
        m_shouzhi.gameObject.SetActive(false);
        m_mask.GetComponent<UISprite>().alpha =  1/255f;

        if (m_button!=null)
        {
            GameObject.DestroyImmediate(m_button);
            m_button = null;
        }
        if (m_joystick!=null)
        {
            GameObject.DestroyImmediate(m_joystick);
        }
        if (SingletonObject<BattleGuideManager>.GetInst().Gesture == eGestureType.Click)
        {    
            // Click gestures are cleared here so later guides do not inherit them.
            SingletonObject<BattleGuideManager>.GetInst().Gesture = eGestureType.None;  
        }
 
        if (effectLoad != null)
        {
            effectLoad.Release(eObjectDestroyType.Memory);
        }
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType==eGuideType.BattleGuide)
        {
            SingletonObject<BattleScene>.GetInst().PauseAllNpc(false);
            SingletonObject<AutoBattleMediator>.GetInst().battleJoystick.enabled = true;
        }
        
        switch (delegateType)
        {
            case eDelegateType.Click:
                if (SingletonObject<BattleGuideManager>.GetInst().ButtonKeyValue.Value != null)
                {
                    SingletonObject<BattleGuideManager>.GetInst().ButtonKeyValue.Value(null);
                }
                break;
            case eDelegateType.CheckboxClick:
                if (SingletonObject<BattleGuideManager>.GetInst().CheckBoxKeyValue.Value != null)
                {
                    SingletonObject<BattleGuideManager>.GetInst().CheckBoxKeyValue.Value(null);
                }
                break;
            case eDelegateType.OnStateChange:
                if (SingletonObject<BattleGuideManager>.GetInst().OnStateChangeKeyValue.Value != null)
                {
                    SingletonObject<BattleGuideManager>.GetInst().OnStateChangeKeyValue.Value(null,true);
                }
                break;
        }
        if (SingletonObject<CGameConfig>.GetInst().Pause)
        {
            SingletonObject<CGameConfig>.GetInst().Pause = false;
        }
    }

    /// <summary>
    /// Handles a click on the popup's mask: the handler is removed first so extra clicks do
    /// nothing, and background2 shrinks to zero over 0.3 seconds before OpenCloseCheck runs.
    /// </summary>
    private void onClickOpen(GameObject o)
    {
        UIEventListener.Get(m_mask.gameObject).onClick = null;
        scaleChildPanel = new UITweenControl<TweenScale>();
        scaleChildPanel.Begin(m_OpenObj.gameObject, new Vector3(1, 1, 1), Vector3.zero, 0.3f, 0.0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
        scaleChildPanel.SetFinishDelegate(new EventDelegate.Callback(OpenCloseCheck), true);
    }

    /// <summary>
    /// Loads the guide prefab through LoadHelp; LoadPanelComplete receives the asset.
    /// </summary>
    public virtual void LoadPanel()
    {
        var path = "resources/uiresources/panel/battleguide.x";
        LoadHelp.LoadObject("battleguide", path, ThreadPriority.Normal, LoadPanelComplete, true, false);
    }

    /// <summary>
    /// Instantiates the loaded asset, renames the copy to the load name, and stores it as the guide
    /// root.
    /// </summary>
    public void LoadPanelComplete(string name, Object asset)
    {
        GameObject obj = (GameObject)Object.Instantiate(asset);
        obj.name = name;
        m_GuidePanel = obj;
    }

    /// <summary>
    /// Runs after the popup has shrunk: hides it, leaves the mask nearly transparent, and opens the
    /// home screen's battle guide for the loader's modle, at most once per loader.
    /// </summary>
    private void OpenCloseCheck()
    {
        m_mask.GetComponent<UISprite>().alpha =  1/255f;
        m_OpenObj.SetActive(false);
        if (m_CurrentLoader!=null)
        {
            SingletonObject<HomeMainMediator>.GetInst().OpenBattleGuide((int)m_CurrentLoader.modle);
            m_CurrentLoader = null;
        }
    }

    /// <summary>
    /// Only deactivates the root object. The clone, effect and listeners stay until the next Open
    /// or OpenNewOpen clears them.
    /// </summary>
    public void Close()
    {
        m_GuidePanel.SetActive(false);
    }


    /// <summary>
    /// Sizes the popup effect at 6x on the icon, offset by (10, 15), and adds the renderer-queue
    /// component if it is missing. Queue 4950 is below background2's starting queue of 5000.
    /// </summary>
    private void OnOpenEffectLoadComplete(params object[] args)
    {
        UIEffectRendererQueueManage manager = effectLoad.EffectObj.GetComponent<UIEffectRendererQueueManage>();

        if (manager == null)
        {
            manager = effectLoad.EffectObj.AddComponent<UIEffectRendererQueueManage>();
        }
        manager.RendererQueue = 4950;
        manager.enabled = true;

        effectLoad.EffectObj.transform.localScale = new Vector3(6, 6, 1);
        effectLoad.EffectObj.transform.localPosition = new Vector3(10, 15, 0);
    }


    /// <summary>
    /// Fits the highlight effect to the clone unless SetEffect supplied a transform. It then places
    /// the pointer unless SetShouZhiPos already has, shows the pointer if allowed, and starts its
    /// tween.
    /// </summary>
    private void OnEffectLoadComplete(params object[] args)
    {
        if (!m_bReset)
        {
            effectLoad.EffectObj.transform.localPosition = Vector3.zero;
            effectLoad.EffectObj.transform.localRotation =  Quaternion.Euler(Vector3.zero);
            effectLoad.EffectObj.transform.localScale = new Vector3(1, 1, 1);

            BoxCollider effectBoxCollider = effectLoad.EffectObj.transform.parent.GetComponent<BoxCollider>();
            bool bCircle = (bool)args[0];
            if (effectBoxCollider != null)
            {
                if (bCircle)
                {
                    // Scale works from a base size (94 for circles; 224 by 80 for rectangles)
                    // times a margin. A circle with a 94x94 collider gives 1.45 on each axis. A
                    // rectangle with a 224x80 collider gives (1.8, 1.6), and one of 112x40 gives
                    // (0.9, 0.8).
                    effectLoad.EffectObj.transform.localScale = new Vector3(effectBoxCollider.size.x/94 * 1.45f, effectBoxCollider.size.y/94 * 1.45f, 1);
                }
                else
                {
                    effectLoad.EffectObj.transform.localScale = new Vector3(effectBoxCollider.size.x /224 * 1.8f, effectBoxCollider.size.y/80 * 1.6f, 1);
                }
              
                effectLoad.EffectObj.transform.localPosition = effectBoxCollider.center;
            }
            else
            {
                // Without a collider the sprite size is used with smaller margins. A 112x40
                // rectangular sprite gives (0.8, 0.7).
                UISprite sprite = effectLoad.EffectObj.transform.parent.GetComponent<UISprite>();
                if (sprite != null)
                {
                    if (bCircle)
                    {
                        effectLoad.EffectObj.transform.localScale = new Vector3(sprite.width / 94f * 1.35f, sprite.height / 94f * 1.35f, 1);
                    }
                    else
                    {
                        effectLoad.EffectObj.transform.localScale = new Vector3(sprite.width / 224f * 1.6f, sprite.height / 80f * 1.4f, 1);
                    }
                }
            }
        }
        else
        {
            effectLoad.EffectObj.transform.localPosition =  m_effectPos;
            effectLoad.EffectObj.transform.localRotation = Quaternion.Euler(m_effectRotate);
            effectLoad.EffectObj.transform.localScale = m_effectScale;
            m_bReset = false;
        }

        // Unlike the popup callback, this one assumes the component is already on the effect and
        // does not add it.
        UIEffectRendererQueueManage manager = effectLoad.EffectObj.GetComponent<UIEffectRendererQueueManage>();
        manager.RendererQueue = 4950;
        manager.enabled = true;

        if (!m_bResetShouzhi)
        {
            BoxCollider boxCollider = m_button.GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                // The pointer starts at the clone's world position and is then offset in local
                // units by half the collider size plus 29 on each axis. A 100x60 collider with dir
                // 1 gives (+79, +59), above and to the right.
                m_shouzhi.position = m_button.transform.position;
                if (m_dir == 1)
                {
                    m_shouzhi.localPosition += new Vector3(boxCollider.size.x / 2 + 29, boxCollider.size.y / 2 + 29, 0);
                }
                else if (m_dir == 2)
                {
                    // Dir 2 mirrors the pointer and moves it above-left. Dir 3 also turns it 90
                    // degrees and moves it below-left.
                    m_shouzhi.localScale = new Vector3(-1, 1, 1);
                    m_shouzhi.localPosition += new Vector3(-boxCollider.size.x / 2 - 29, boxCollider.size.y / 2 + 29, 0);
                }
                else if (m_dir == 3)
                {
                    m_shouzhi.localRotation = Quaternion.Euler(new Vector3(0,0,90));
                    m_shouzhi.localScale = new Vector3(-1, 1, 1);
                    m_shouzhi.localPosition += new Vector3(-boxCollider.size.x / 2 - 29, -boxCollider.size.y / 2 - 29, 0);
                }
                // Passing the computed position through SetShouZhiPos sets up the tween around it.
                SetShouZhiPos(m_shouzhi.localPosition,m_dir);
            }
          
        }
   

        if (m_bShowShouzhi)
        {
            m_shouzhi.gameObject.SetActive(true);
        }
       
        // Starts the pointer tween. With dir 4 this also starts the one-shot slide that
        // SetShouZhiPos set up disabled.
        m_tween.enabled = true;
    }

    /// <summary>
    /// Stores a tip to show when OpenGuide runs. It needs the cached m_tipObj, so call it after the
    /// first Open and before the fade ends, because Open hides the tip.
    /// </summary>
    public void SetTipText(string text,Vector3 pos = default(Vector3))
    {
        m_tipObj.localPosition = pos;
        m_tip.text = text;
        m_bShowTip = true;
    }

    /// <summary>
    /// Prepares the speech icon; the text is applied in SetText when OpenGuide shows it. Each call
    /// first restores the defaults: bubble not mirrored, text at (132, 179), scale 1. A pos2 other
    /// than the zero vector moves the text and mirrors the bubble; an exact zero pos2 counts as not
    /// given. bShow false hides the bubble, and bScale enlarges the icon to 1.2.
    /// </summary>
    public void SetIcon(string text, Vector3 pos = default(Vector3), Vector3 pos2 = default(Vector3), bool bShow = true,bool bScale=false)
    {
        m_icon.localPosition = pos;
        m_dialogText = text;
        m_chatBg.transform.localScale = new Vector3(1, 1, 1);
        m_chatText.transform.localPosition = new Vector3(132, 179, 0);
        m_icon.localScale = new Vector3(1, 1, 1);
        m_chatText.gameObject.SetActive(true);
        m_chatBg.gameObject.SetActive(true);
        if (pos2!=default(Vector3))
        {
            m_chatText.transform.localPosition = pos2;
            m_chatBg.transform.localScale= new Vector3(-1, 1, 1);
        }
        if (!bShow)
        {
            m_chatText.gameObject.SetActive(false);
            m_chatBg.gameObject.SetActive(false);
        }
        if (bScale)
        {
            m_icon.localScale =new Vector3(1.2f, 1.2f, 1);
        }
        m_bShowIcon = true;

    }

    /// <summary>
    /// Sizes the bubble to the printed text plus 50 units of padding per axis, so text measuring
    /// 200x40 gives a 250x90 bubble. The bubble sits 20 left and 15 up from the text, or at the
    /// fixed position (1.2, 230) when it is mirrored.
    /// </summary>
    public void SetText()
    {
        m_chatText.text = m_dialogText;
        var size = CalculatePrintedSize();
        m_chatBg.width = (int)size.x + 50;
        m_chatBg.height = (int)size.y + 50;
        m_chatBg.transform.localPosition = m_chatText.transform.localPosition + new Vector3(-20, 15);
        if (m_chatBg.transform.localScale.x== -1)
        {
            m_chatBg.transform.localPosition = new Vector3(1.2f, 230);
        }
    }

    /// <summary>
    /// Sets NGUIText's shared static settings from the label (wrap width, font size adjusted for
    /// pixel density, no extra spacing) before measuring, because the measurement reads those
    /// statics.
    /// </summary>
    public Vector2 CalculatePrintedSize()
    {
        NGUIText.rectWidth =m_chatText.width;
        NGUIText.finalSize = Mathf.RoundToInt(m_chatText.fontSize / NGUIText.pixelDensity);
        NGUIText.finalSpacingX =0;
        return NGUIText.CalculatePrintedSize(m_chatText.text);
    }

    /// <summary>
    /// Sets the pointer position and its tween and marks the pointer as placed. Dirs 1, 2, 3 and 5
    /// ping-pong every 0.3 seconds toward a 10-unit diagonal; for example, dir 1 at (100, 50) moves
    /// between (100, 50) and (90, 40). Dir 4 instead slides 150 units left once over 1 second and
    /// then loops through TweenFinish and BeginTween. Any other dir keeps the from point and the
    /// 0.3-second ping-pong, with `to` left unchanged.
    /// </summary>
    public void SetShouZhiPos(Vector3 pos,int dir=1)
    {
        m_shouzhi.localPosition = pos;
        m_tween.from = (pos);
        m_tween.duration = 0.3f;
        m_tween.style = UITweener.Style.PingPong;
        switch (dir)
        {
            case 1:
                m_tween.to = (new Vector3(pos.x-10, pos.y-10, 0));
                break;
            case 2:
                m_shouzhi.localScale = new Vector3(-1, 1, 1);
                 m_tween.to = (new Vector3(pos.x+10, pos.y-10, 0));
                break;
            case 3:
                m_tween.to = (new Vector3(pos.x+10, pos.y+10, 0));
                break;
            case 4:
                m_tween.to = (new Vector3(pos.x-150, pos.y, 0));
                m_tween.duration = 1f;
                m_tween.style = UITweener.Style.Once;
                m_tween.tweenFactor = 0;
                // The slide is left disabled here; OnEffectLoadComplete enables it when the effect
                // is ready.
                m_tween.enabled = false;
                m_tween.onFinished.Clear();
                EventDelegate.Add(m_tween.onFinished, TweenFinish);       
                break;
            case 5:
                m_shouzhi.localRotation = Quaternion.Euler(new Vector3(0,0,-90));

                m_tween.to = (new Vector3(pos.x - 10, pos.y + 10, 0));
                break;
        }
        m_bResetShouzhi = true;
    }

    /// <summary>
    /// End of one dir-4 slide: hides the pointer and schedules BeginTween through
    /// UnityCallBackManager, keeping the handle so Open or onDrag can cancel it.
    /// </summary>
    private void TweenFinish()
    {
        Debug.Log("1111");
        m_shouzhi.gameObject.SetActive(false);
        m_callbackIndex =SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1, BeginTween);

    }

    /// <summary>
    /// Restarts the slide from its start point, shows the pointer, and registers TweenFinish again,
    /// which continues the slide-pause loop.
    /// </summary>
    private void BeginTween(params object[] args)
    {
        Debug.Log("2222");
        m_tween.ResetToBeginning();
        m_shouzhi.gameObject.SetActive(true);
        EventDelegate.Add(m_tween.onFinished, TweenFinish);
        m_tween.PlayForward();
    }

    public void SetShouZhiScale(Vector3 scale)
    {
        m_shouzhi.localScale = scale;
    }

    public void SetShouZhiRotate(Vector3 rotate)
    {
        m_shouzhi.localRotation = Quaternion.Euler(rotate);
    }
    /// <summary>
    /// SetMaskPos1-5 place the four bg pieces at preset offsets and heights around a gap and make
    /// the main mask nearly transparent. Only presets 1-3 set bMask, so only those have OpenGuide
    /// reveal the bg pieces. Presets 2 and 3 also flip mask2 vertically, and no preset resets that
    /// flip.
    /// </summary>
    public void SetMaskPos1()
    {
        m_mask.GetComponent<UISprite>().alpha = 1/255f;
        m_mask1.localPosition =new Vector3(0, 720, 0);
        m_mask2.localPosition= new Vector3(0, -720, 0);
        m_mask3.localPosition= new Vector3(1287f, 0, 0);
        m_mask4.localPosition= new Vector3(-1287f, 0, 0);
        m_mask3.GetComponent<UISprite>().height = 440;
        m_mask4.GetComponent<UISprite>().height = 440;
        bMask = true;
    }

    public void SetMaskPos2()
    {
        m_mask.GetComponent<UISprite>().alpha = 1 / 255f;

        m_mask1.localPosition = new Vector3(0, 730, 0);
        m_mask2.localPosition= new Vector3(0, -730, 0);
        m_mask2.localScale = new Vector3(1, -1, 1);
        m_mask3.localPosition= new Vector3(1314f, 0, 0);
        m_mask4.localPosition= new Vector3(-579f, 0, 0);
        m_mask3.GetComponent<UISprite>().height = 460;
        m_mask4.GetComponent<UISprite>().height = 460;
        bMask = true;
    }

    public void SetMaskPos3()
    {
        m_mask.GetComponent<UISprite>().alpha = 1 / 255f;

        m_mask1.localPosition= new Vector3(0, 830, 0);
        m_mask2.localPosition= new Vector3(0, -830, 0);
        m_mask2.localScale = new Vector3(1, -1, 1);
        m_mask3.localPosition= new Vector3(1433f, 0, 0);
        m_mask4.localPosition= new Vector3(-620f, 0, 0);
        m_mask3.GetComponent<UISprite>().height = 664;
        m_mask4.GetComponent<UISprite>().height = 664;
        bMask = true;
    }

    public void SetMaskPos4()
    {
        m_mask.GetComponent<UISprite>().alpha = 1 / 255f;
        m_mask1.localPosition= new Vector3(0, 790, 0);
        m_mask2.localPosition= new Vector3(0, -650, 0);
        m_mask3.localPosition= new Vector3(1200f, 69.2f, 0);
        m_mask4.localPosition= new Vector3(-1200f, 69.2f, 0);
        m_mask3.GetComponent<UISprite>().height = 443;
        m_mask4.GetComponent<UISprite>().height = 443;
    }

    public void SetMaskPos5()
    {
        m_mask.GetComponent<UISprite>().alpha = 1 / 255f;
        m_mask1.localPosition= new Vector3(0, 816, 0);
        m_mask2.localPosition= new Vector3(0, -630, 0);
        m_mask3.localPosition= new Vector3(1200f, 92.3f, 0);
        m_mask4.localPosition= new Vector3(-1200f, 92.3f, 0);
        m_mask3.GetComponent<UISprite>().height = 448;
        m_mask4.GetComponent<UISprite>().height = 448;
    }

    /// <summary>
    /// Makes the next Open skip the mask fade, call OpenGuide at once, and reveal the bg pieces.
    /// </summary>
    public void SetCaiji()
    {
        bCaiji = true;
        bMask = true;
    }

    /// <summary>
    /// Applies now and stores the choice, so the pointer stays hidden when the effect finishes
    /// loading. Open sets it back to shown.
    /// </summary>
    public void SetShouZhiActive(bool bActive)
    {
        m_shouzhi.gameObject.SetActive(bActive);
        m_bShowShouzhi = bActive;
    }

    /// <summary>
    /// Makes the dark mask nearly transparent (1/255) without changing anything else.
    /// </summary>
    public void SetBGAlpha()
    {
        m_mask.GetComponent<UISprite>().alpha = 1 / 255f;
    }
}
