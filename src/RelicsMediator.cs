/*
 * Runs the relic carousel screen: it builds seven card components from the loaded relic data,
 * hands them to a RelicsScrollView that recycles cards while scrolling, and animates them fanning
 * out on open and collapsing on close. Open picks a center index, lays the cards out and calls
 * TweenPositionOpen; the scroll view reports each recycled card back through MoveCenterCallBack,
 * which loads the loader at that card's x slot. The center field persists between opens: it is
 * counted from opened relics on the first open and saved from the centered card's x in Close.
 * Release must run on close so the next Open can rebuild the card list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RelicsMediator : CommonAssetsMediator
{
    private CLabel l_desc, l_DQdesc, l_Needlevel, l_Needgold, l_Needstone1, l_Needstone2;
    private CDynamicComponent relics;
    private RelicsScrollView mRelicsScrollView;
    private UICenterOnChild mCenterScrollView;
    private List<RelicsComponent> mRelicsComponentList = new List<RelicsComponent>();
    private List<CReliceLoader> mReliceLoaderList = new List<CReliceLoader>();
    private UITweenControl<TweenPosition> mTweenPosition;
    private UITweenControl<TweenAlpha> mTweenAlpha;
    /// <summary>
    /// Card index at the carousel center; -1 before the first open so counting opened relics yields
    /// a zero-based index.
    /// </summary>
    public int center = -1;//记录上次更改的中心

    public RelicsMediator()
    {
    }

    public RelicsScrollView ScrollView
    {
        get { return mRelicsScrollView; }
    }

    /// <summary>
    /// Finds the labels and ensures the panel child carries a RelicsScrollView and the relics
    /// element a UICenterOnChild, adding either when the prefab lacks it.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        relics = panel.GetElementBase("(DynamicComponent)relics") as CDynamicComponent;
        l_desc = panel.GetElementBase("(Label)desc") as CLabel;
        l_DQdesc = panel.GetElementBase("(Label)nextdesc") as CLabel;
        l_Needlevel = panel.GetElementBase("(Label)needlevel") as CLabel;
        l_Needgold = panel.GetElementBase("(Label)costgold") as CLabel;
        l_Needstone1 = panel.GetElementBase("(Label)coststone1") as CLabel;
        l_Needstone2 = panel.GetElementBase("(Label)coststone2") as CLabel;

        GameObject RelicsPanel = panel.FindChild("Panel");
        mRelicsScrollView = RelicsPanel.GetComponent<RelicsScrollView>();
        if (mRelicsScrollView == null)
        {
            mRelicsScrollView = RelicsPanel.AddComponent<RelicsScrollView>();
        }
        UIPanel tempPanel = RelicsPanel.GetComponent<UIPanel>();
        if (tempPanel != null)
        {
            //修改裁剪模式（尤其是预制体中是否设置过，设置了记得再改回来），使之不影响本UI的显示
            tempPanel.clipping = UIDrawCall.Clipping.None;
    
        }
        mCenterScrollView = relics.ElementObj.GetComponent<UICenterOnChild>();
        if (mCenterScrollView == null)
        {
            mCenterScrollView = relics.ElementObj.AddComponent<UICenterOnChild>();
        }
        mTweenPosition = panel.GetTweenPosition();
        mTweenAlpha = panel.GetTweenAlpha();
    }

    public override void Open()
    {
        if (panel != null)
        {
            panel.PanelAlpha = 1f;
        }
        // Captured before base.Open runs, and only this captured value decides whether opened
        // relics are counted to place the center.
        bool backIsFirstOpen = isFirstOpen;
        base.Open();
        if (IsOpen)//如果是打开状态才会根据设置生成
        {
            WELRETECItemManager itemManager = SingletonObject<WELRETECItemManager>.GetInst();
            Dictionary<uint, CReliceLoader> dict = SingletonObject<CStaticDownload<CReliceLoader>>.GetInst().GetDict();
            mReliceLoaderList.Clear();
            foreach (var item in dict)
            {
                mReliceLoaderList.Add(item.Value);

                if (!backIsFirstOpen)//非初次进入后面的不会执行
                {
                    continue;
                }

                //如果中心点没有初始化，设置中心点
                if (itemManager.IsOpenRelics(item.Key))
                {
                    // Each opened relic moves the center one slot right, so three opened relics
                    // give center 2.
                    center++;
                }
            }

            //防止索引越界
            center = center < 0 ? 0 : center;

            // Scrolls the view to x = center * -165, one card spacing per index, and clears the
            // view's cached card list so it re-reads the new cards.
            mRelicsScrollView.CenterOnFirst(new Vector3(center * -165, 0f, 0f));
            mRelicsScrollView.maxCount = mReliceLoaderList.Count;//如果数据不够时，总计数防止崩溃
            mRelicsScrollView.mCallBack = MoveCenterCallBack;
            float z = 300f;
            mRelicsComponentList.Clear();
            // Base card depth sits above the panel's own depth; cards then count up to the center
            // card and back down after it.
            int depth = panel.Depth + 2 + 10;
            mRelicsScrollView.mDepth = depth;
            int index = center - 6;
            int rIndex = center - 3;
            // leftStart is the loader index shown in the first of the seven cards and max is the
            // card slot holding the center. With 10 loaders and center 5: rIndex 2, min(2, max(3,
            // 0)) gives leftStart 2, max 3. With center 2, leftStart is 0 and max 2; with center
            // 8, leftStart 3 and max 5.
            int leftStart = center > 3 ? Mathf.Min(rIndex, Mathf.Max(mReliceLoaderList.Count - 7, 0)) : 0, max = center - leftStart;
            for (int i = 0; i < 7; i++)
            {
                RelicsComponent tempItem = new RelicsComponent(relics, mReliceLoaderList[i + leftStart]);
                // Depth rises up to the center slot and falls after it: with max 3 the seven cards
                // get base+1, +2, +3, +4, +3, +2, +1, so the center card draws on top.
                if (i <= max)
                {
                    tempItem.SetDepth(++depth);
                }
                else
                {
                    tempItem.SetDepth(--depth);
                }
                tempItem.SetPosition(new Vector3(center * -165, 0, z * Mathf.Abs(i - center)));
                mRelicsComponentList.Add(tempItem);
            }

            TweenPositionOpen(center, max);
        }
    }

    /// <summary>
    /// The recycled card's x divided by 165 and truncated picks the loader index, e.g. x = 1320
    /// gives loader 8. Only a transform belonging to one of this mediator's cards is updated, and
    /// the description labels follow it.
    /// </summary>
    private void MoveCenterCallBack(Transform mTrans)
    {
        int x = (int)(mTrans.localPosition.x / 165f);
        for (int i = 0, max = mRelicsComponentList.Count; i < max; i++)
        {
            if (mTrans == mRelicsComponentList[i].transform)
            {
                mRelicsComponentList[i].ChangeInfo(mReliceLoaderList[x]);
                InitSSinfo(mReliceLoaderList[x]);
                break;
            }
        }
    }

    private void InitSSinfo(CReliceLoader mLoader)
    {
        l_desc.Text = "描述还没有哇";
        l_DQdesc.Text = "策划说还没想好。。。。我先去做装备了";
    }

    /// <summary>
    /// Runs when the open tween finishes; it turns back on the player-info events and card buttons
    /// that TweenPositionClose turns off.
    /// </summary>
    private void OnTweenPositionOpen()
    {
        SingletonObject<PlayerInfoCommonMediator>.GetInst().EnableEvent(true);
        for (int i = 0, max = mRelicsComponentList.Count; i < max; i++)
        {
            mRelicsComponentList[i].SetButtonEnable(true);
        }
    }

    public void TweenAlphaClose()
    {
        mTweenAlpha.Begin(panel.ElementObj, 1f, 1f, 1f, 0, AnimationCurveTool.CurveBaseType.ConstantCurve, UITweener.Method.EaseInOut, UITweener.Style.Once, 0, null);
        mTweenAlpha.SetFinishCallBack(OnCloseFinish, true);
        // Close runs right away here rather than from the fade's finish callback.
        Close();
    }

    /// <summary>
    /// center sets the x every card starts from; tmpCenter is the slot that stays in place. Each
    /// card moves 165 * distance left or right of that slot, sits at z = 300 * distance and starts
    /// 0.05 * distance seconds later, so cards fan out from the middle. With tmpCenter 3, slot 0
    /// has distance 3: it ends 495 left at z 900 after a 0.15 s delay.
    /// </summary>
    public void TweenPositionOpen(int center, int tmpCenter)
    {
        float z = 300f;
        float x = 165f;
        float delay = 0.05f;
        for (int i = 0, max = mRelicsComponentList.Count; i < max; i++)
        {
            int distance = Mathf.Abs(tmpCenter - i);
            if (i <= tmpCenter)
            {
                mTweenPosition.Begin(mRelicsComponentList[i].GetRelicsGameObject(),
                    new Vector3(center * 165, 0f, z * distance), new Vector3(center * 165 - x * distance, 0f, z * distance), 0.2f, delay * distance,
                    AnimationCurveTool.CurveBaseType.ConstantCurve, UITweener.Method.EaseInOut, UITweener.Style.Once, 0, null);
            }
            else if (i > tmpCenter)
            {
                mTweenPosition.Begin(mRelicsComponentList[i].GetRelicsGameObject(),
                    new Vector3(center * 165, 0f, z * distance), new Vector3(center * 165 + x * distance, 0f, z * distance), 0.2f, delay * distance,
                    AnimationCurveTool.CurveBaseType.ConstantCurve, UITweener.Method.EaseInOut, UITweener.Style.Once, 0, null);
            }

            mRelicsComponentList[i].SetRotation(i == tmpCenter ? new Vector3(0, 0, 0) : new Vector3(0, 30, 0));
        }
        // Stops any SpringPanel on the scroll view so it does not move the panel while the cards
        // tween.
        SpringPanel spring = mRelicsScrollView.gameObject.GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.enabled = false;
        }
        mTweenPosition.SetFinishCallBack(OnTweenPositionOpen, true);
    }

    public void TweenPositionClose()
    {
        // Does nothing when the scroll view has no cards, so the panel stays open.
        Transform centerTf = mRelicsScrollView.GetCenter();
        if (null != centerTf)
        {
            SingletonObject<PlayerInfoCommonMediator>.GetInst().EnableEvent(false);
            SpringPanel spring = mRelicsScrollView.gameObject.GetComponent<SpringPanel>();
            if (spring != null)
            {
                spring.enabled = false;
            }

            //排序时选择从正常到偏移
            mRelicsComponentList.Sort((a, b) =>
            {
                float a_dis = Mathf.Abs(a.localPosition.x - centerTf.localPosition.x),
                b_dis = Mathf.Abs(b.localPosition.x - centerTf.localPosition.x);

                if (a_dis > b_dis)
                {
                    return -1;
                }
                else if (a_dis == b_dis)
                {
                    return 0;
                }
                else if (a_dis < b_dis)
                {
                    return 1;
                }
                return 0;
            });

            //正常归位动画(动画得一步一步显现)
            float distance = Mathf.Abs(mRelicsComponentList[0].localPosition.x - centerTf.localPosition.x), delay = 0;
            // The delay grows by 0.05 s only when the distance changes, so cards at equal distance
            // move together. Distances 495, 495, 330, 330, 165, 165, 0 give delays 0, 0, 0.05,
            // 0.05, 0.1, 0.1, 0.15. Each card slides in 0.1 s onto the center card's x, keeping
            // its y and z.
            for (int i = 0, max = mRelicsComponentList.Count; i < max; i++)
            {
                mRelicsComponentList[i].SetButtonEnable(false);
                float newDis = Mathf.Abs(mRelicsComponentList[i].localPosition.x - centerTf.localPosition.x);
                if (newDis != distance)
                {
                    delay += 0.05f;
                    distance = newDis;
                }

                mTweenPosition.Begin(mRelicsComponentList[i].GetRelicsGameObject(),
                    mRelicsComponentList[i].localPosition, new Vector3(centerTf.localPosition.x, mRelicsComponentList[i].localPosition.y, mRelicsComponentList[i].localPosition.z), 0.1f, delay,
                     AnimationCurveTool.CurveBaseType.ConstantCurve, UITweener.Method.EaseInOut, UITweener.Style.Once, 0, null);
            }

            //界面渐渐关闭	
            mTweenAlpha.Begin(panel.ElementObj, 1f, 0f, 0.3f, 0.1f,
                AnimationCurveTool.CurveBaseType.ConstantCurve, UITweener.Method.EaseInOut, UITweener.Style.Once, 0, null);
            // After the 0.1 s delay the panel fades out over 0.3 s, and only then does
            // OnCloseFinish close it.
            mTweenAlpha.SetFinishCallBack(OnCloseFinish, true);
        }
    }

    public void CenterOn(Transform target)
    {
        // No-op when AddEvent has not yet found or added the UICenterOnChild.
        if (mCenterScrollView == null)
        {
            return;
        }
        mCenterScrollView.CenterOn(target);
    }

    private void OnCloseFinish()
    {
        Close();
    }

    public override void Close(CButton source = null)
    {
        Transform centerTf = mRelicsScrollView.GetCenter();
        if (centerTf != null)
        {
            // Saves the centered card's slot, x / 165 truncated, so the next Open, which skips the
            // counting, centers on it again.
            center = (int)(centerTf.localPosition.x / 165f);
        }
        base.Close();
        Release();
    }

    /// <summary>
    /// Releases each card component and clears the dynamic component's items; Open creates a fresh
    /// set every time.
    /// </summary>
    public void Release()
    {
        for (int i = 0, max = mRelicsComponentList.Count; i < max; i++)
        {
            mRelicsComponentList[i].Release();
        }
        mRelicsComponentList.Clear();
        relics.ClearItem();
    }

    public override void Update()
    {
        base.Update();
    }
}
