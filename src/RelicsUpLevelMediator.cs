/*
 * Drives the relic upgrade panel. ShowRelics takes a snapshot of the pack's three gem counts and a
 * clone of the relic's hole data, then starts loading the relic model with Open as its load
 * callback. Open animates the three hole panels in and fills each hole's attribute text, exp bar
 * and level pips, while OnSetExp shows overall progress on the model's effect bar. Pressing a hole
 * spends one locally counted gem at a time, updates that hole's exp and level on the client at
 * once, spawns a flying gem animation and adds the gem to a batch. Releasing the hole button sends
 * the batch to the item manager as one upgrade request. Update advances the model and the gem
 * animations, and the isRelease flag decides whether Close tears everything down or only hides the
 * model while the diamond shop is open.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;

/// <summary>
/// 遗物升级
/// </summary>
public class RelicsUpLevelMediator : CommonAssetsMediator
{
    private CUITexture mTexture;
    private GameObject mTop;
    private CDynamicComponent mDynamicComponent;
    /// <summary>
    /// Gem buy buttons; all three open the same gem purchase mediator.
    /// </summary>
    private CButton[] addButton = new CButton[3];
    /// <summary>
    /// Gem icons, also used as the start sprite of each flying gem in AbsorbGem, which uses index 0
    /// for GREEN_GEM_ID, 1 for BULE_GEM_ID and 2 for RED_GEM_ID.
    /// </summary>
    private CSprite[] mGem = new CSprite[3];
    /// <summary>
    /// Gem count labels; every refresh writes the GREEN_GEM_ID count to index 0, BULE_GEM_ID to 1
    /// and RED_GEM_ID to 2.
    /// </summary>
    private CLabel[] mGemValue = new CLabel[3];
    /// <summary>
    /// Hole buttons; index i drives the hole whose uiType is i.
    /// </summary>
    private CButton[] mHole = new CButton[3];
    private CProgressBar[] mBar = new CProgressBar[3];
    private CLabel[] mAttribute = new CLabel[3];
    /// <summary>
    /// Five level pips per hole. Pip i is shown when i is below the hole level, so a level 3 hole
    /// shows pips 0 to 2.
    /// </summary>
    private CSprite[] mLevel1 = new CSprite[5];
    private CSprite[] mLevel2 = new CSprite[5];
    private CSprite[] mLevel3 = new CSprite[5];
    private CButton mClose;
    /// <summary>
    /// Item IDs of the three gem kinds; they key mGemDic and select the icon in AbsorbGem.
    /// </summary>
    public const uint BULE_GEM_ID = 44000201;
    public const uint GREEN_GEM_ID = 44000301;
    public const uint RED_GEM_ID = 44000101;

    /// <summary>
    /// The three hole panels that Open scales and moves into place.
    /// </summary>
    private GameObject[] mUplevel = new GameObject[3];

    /// <summary>
    /// Loads and shows the relic model; a new one is created by each ShowRelics call, and Release
    /// sets it to null.
    /// </summary>
    private RelicsLoading mRelicsLoading;

    /// <summary>
    /// Client-side gem counts keyed by gem ID. They are filled from the pack and drop by one for
    /// each gem a hole press spends, before any server request is sent.
    /// </summary>
    private Dictionary<uint, uint> mGemDic = new Dictionary<uint, uint>();

    /// <summary>
    /// Flying gem animations still running; Update removes each one once it reports done, using
    /// mRemoveList as scratch space.
    /// </summary>
    private List<GemComponent> mComponentList = new List<GemComponent>();
    private List<GemComponent> mRemoveList = new List<GemComponent>();

    private UITweenControl<TweenScale> mTweenScale;
    private UITweenControl<TweenPosition> mTweenPosition;
    private UITweenControl<TweenAlpha> mTweenAlpha;

    /// <summary>
    /// Holes of the current relic keyed by uiType (0, 1 or 2). Each full Open rebuilds it, and the
    /// press handlers edit its entries in place.
    /// </summary>
    private Dictionary<ushort, CReliceHoleInfo> mHoleInfo = new Dictionary<ushort, CReliceHoleInfo>();

    /// <summary>
    /// Gems spent since the last release of a hole button, one entry per gem ID with a count; it is
    /// sent and cleared on release.
    /// </summary>
    private stGemConsumeList mstGemConsumeList = new stGemConsumeList();

    private Camera mCamera3d;
    private Camera mCamera2d;

    private CReliceLoader mLoader;
    /// <summary>
    /// Result of Clone() on the pack's relic info; the press handlers' local exp and level changes
    /// are made on this object.
    /// </summary>
    private CReliceInfo mCurrentRelice;

    /// <summary>
    /// True by default. Only OnAddDiamondClick clears it, so that the following Close keeps the
    /// model and the next Open reuses it instead of rebuilding the panel.
    /// </summary>
    private bool isRelease = true;

    /// <summary>
    /// Binds widgets by their panel names and wires the callbacks; Open and the handlers index
    /// these arrays without null checks.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();

        // Element names carry their widget type in parentheses.
        addButton[0] = panel.GetElementBase("(Button)blueresouce") as CButton;
        addButton[1] = panel.GetElementBase("(Button)greenresouce") as CButton;
        addButton[2] = panel.GetElementBase("(Button)redresouce") as CButton;
        addButton[0].SetClickDelegate(OnBuyGem);
        addButton[1].SetClickDelegate(OnBuyGem);
        addButton[2].SetClickDelegate(OnBuyGem);

        mTexture = panel.GetElementBase("(Texture)modle") as CUITexture;

        mUplevel[0] = panel.FindChild("center/uplevel1");
        mUplevel[1] = panel.FindChild("center/uplevel2");
        mUplevel[2] = panel.FindChild("center/uplevel3");
        mTop = panel.FindChild("top");
        mDynamicComponent = panel.GetElementBase("(DynamicComponent)relics") as CDynamicComponent;
        mGemValue[0] = panel.GetElementBase("(Label)bluevalue") as CLabel;
        mGemValue[1] = panel.GetElementBase("(Label)greenvalue") as CLabel;
        mGemValue[2] = panel.GetElementBase("(Label)redvalue") as CLabel;
        mGem[0] = panel.GetElementBase("(Sprite)blueicon") as CSprite;
        mGem[1] = panel.GetElementBase("(Sprite)greenicon") as CSprite;
        mGem[2] = panel.GetElementBase("(Sprite)redicon") as CSprite;
        mHole[0] = panel.GetElementBase("(Button)holeclick1") as CButton;
        mHole[1] = panel.GetElementBase("(Button)holeclick2") as CButton;
        mHole[2] = panel.GetElementBase("(Button)holeclick3") as CButton;
        // A tap calls OnHole1Click. Holding uses the duration-press delegate with the PressTime
        // and IntervalTime set below. Both paths end in OnHole1Press.
        mHole[0].SetClickDelegate(OnHole1Click);
        mHole[0].SetDurationPressDelegate(OnHole1Press);
        mHole[0].PressTime = 0.2f;
        mHole[0].IntervalTime = 0.1f;
        mHole[1].SetClickDelegate(OnHole2Click);
        mHole[1].SetDurationPressDelegate(OnHole2Press);
        mHole[1].PressTime = 0.2f;
        mHole[1].IntervalTime = 0.1f;
        mHole[2].SetClickDelegate(OnHole3Click);
        mHole[2].SetDurationPressDelegate(OnHole3Press);
        mHole[2].PressTime = 0.2f;
        mHole[2].IntervalTime = 0.1f;
        mBar[0] = panel.GetElementBase("(ProgressBar)exp1") as CProgressBar;
        mBar[1] = panel.GetElementBase("(ProgressBar)exp2") as CProgressBar;
        mBar[2] = panel.GetElementBase("(ProgressBar)exp3") as CProgressBar;
        mAttribute[0] = panel.GetElementBase("(Label)attribute1") as CLabel;
        mAttribute[1] = panel.GetElementBase("(Label)attribute2") as CLabel;
        mAttribute[2] = panel.GetElementBase("(Label)attribute3") as CLabel;
        mLevel1[0] = panel.GetElementBase("(Sprite)lv1full1") as CSprite;
        mLevel1[1] = panel.GetElementBase("(Sprite)lv2full1") as CSprite;
        mLevel1[2] = panel.GetElementBase("(Sprite)lv3full1") as CSprite;
        mLevel1[3] = panel.GetElementBase("(Sprite)lv4full1") as CSprite;
        mLevel1[4] = panel.GetElementBase("(Sprite)lv5full1") as CSprite;
        mLevel2[0] = panel.GetElementBase("(Sprite)lv1full2") as CSprite;
        mLevel2[1] = panel.GetElementBase("(Sprite)lv2full2") as CSprite;
        mLevel2[2] = panel.GetElementBase("(Sprite)lv3full2") as CSprite;
        mLevel2[3] = panel.GetElementBase("(Sprite)lv4full2") as CSprite;
        mLevel2[4] = panel.GetElementBase("(Sprite)lv5full2") as CSprite;
        mLevel3[0] = panel.GetElementBase("(Sprite)lv1full3") as CSprite;
        mLevel3[1] = panel.GetElementBase("(Sprite)lv2full3") as CSprite;
        mLevel3[2] = panel.GetElementBase("(Sprite)lv3full3") as CSprite;
        mLevel3[3] = panel.GetElementBase("(Sprite)lv4full3") as CSprite;
        mLevel3[4] = panel.GetElementBase("(Sprite)lv5full3") as CSprite;

        mClose = panel.GetElementBase("(Button)close") as CButton;
        mClose.SetClickDelegate(OnCloseClick);
        // Close stays inert until OnTweenOpen runs at the end of the intro tween.
        mClose.EnabledEvent(false);

        // Cameras are found by scene object name; OnTweenOpen applies the blur to the 3D one.
        mCamera2d = GameObject.Find("UIRoot(3D)(10)/UICamera").GetComponent<Camera>();
        mCamera3d = GameObject.Find("UIRoot(3D)(3)/UICamera").GetComponent<Camera>();

        mTweenScale = panel.GetTweenScale();
        mTweenPosition = panel.GetTweenPosition();
        mTweenAlpha = panel.GetTweenAlpha();
    }

    private void OnCloseClick(CButton source)
    {
        Close();
    }

    private void OnBuyGem(CButton source)
    {
        // Every gem button opens the same purchase panel, whatever the source.
        SingletonObject<BuyGemMediator>.GetInst().Open();
    }

    protected override void OnAddDiamondClick(CButton button)
    {
        // Marks this close as temporary before the base handler runs. Close then only hides the
        // model, and the next Open reactivates it instead of replaying the intro.
        isRelease = false;
        base.OnAddDiamondClick(button);
    }

    #region 槽点击回调
    private void OnHole1Click(CButton source)
    {
        // A tap is one press followed by one release, so it spends a single gem and sends a
        // one-gem request at once.
        OnHole1Press(source, true);
        OnHole1Press(source, false);
    }

    /// <summary>
    /// On press, spends one gem on hole 0 locally; on release, sends the batched gems. A full or
    /// absent hole, or no usable gem, returns before anything is decremented or batched.
    /// </summary>
    private void OnHole1Press(CButton source, bool pressed)
    {
        if (pressed)
        {
            if (!mHoleInfo.ContainsKey(0))
            {
                return;
            }
            CReliceHoleInfo info = mHoleInfo[0];
            // Level 5 is the cap, matching the five pips.
            if (info.uiLevel >= 5)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100086), new Color(0, 1, 0));
                return;
            }
            // Rows of this table are (gem ID, exp gained). The first row whose gem has a positive
            // local count wins, so table order decides which gem is spent first.
            List<List<uint>> hole1Item = mLoader.Gethole1Item();
            if (hole1Item == null)
            {
                MyLog.LogError("Error : mUse can not null");
                return;
            }

            List<uint> mUse = null;
            for (int i = 0, cnt = hole1Item.Count; i < cnt; i++)
            {
                if (mGemDic.ContainsKey(hole1Item[i][0]) && mGemDic[hole1Item[i][0]] > 0)
                {
                    mUse = hole1Item[i];
                    // Only the local count drops here; the pack itself changes through the request
                    // sent on release.
                    mGemDic[hole1Item[i][0]]--;
                    break;
                }
            }
            if (mUse == null)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100085), new Color(0, 1, 0));
                return;
            }

            List<List<uint>> hole1Tech = mLoader.Gethole1Tech();

            // Example: level 2 with 80 exp, a gem worth 50 and a row 1 threshold of 100 gives 130,
            // so exp becomes 30 and the level becomes 3. At most one level is gained per gem, and
            // any surplus carries over.
            info.uiCurExp = (uint)(info.uiCurExp + mUse[1]);
            // Tech rows are indexed by level minus one. Column 1 is the exp needed to leave that
            // level, and column 2 is the tech ID whose attribute is shown.
            if (info.uiCurExp >= hole1Tech[info.uiLevel - 1][1])
            {
                info.uiCurExp -= hole1Tech[info.uiLevel - 1][1];
                info.uiLevel += 1;
            }
            // Runs after mGemDic was decremented, so the labels it refreshes already show the
            // spent gem.
            AbsorbGem(mUse[0]);

            // Uses the row of the level just reached, so a level-up shows the new attribute and
            // the bar restarts against the new threshold.
            CTechLoader mTechLoader = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(hole1Tech[info.uiLevel - 1][2]);
            if (mTechLoader != null)
            {
                string mAttribute0 = string.Empty;
                float mAttributefloat0 = mTechLoader.GetAttribute(ref mAttribute0);
                mAttribute[0].Text = mAttribute0 + "  +" + mAttributefloat0.ToString();
                // Fraction of the current level's threshold; for example, 30 of 100 fills 0.3 of
                // the bar.
                mBar[0].SetValue((float)info.uiCurExp / hole1Tech[info.uiLevel - 1][1]);
                for (int i = 0, cnt = mLevel1.Length; i < cnt; i++)
                {
                    if (i < info.uiLevel)
                    {
                        mLevel1[i].SetActive(true);
                    }
                    else
                    {
                        mLevel1[i].SetActive(false);
                    }
                }
            }

            // Adds one to the gem's existing batch entry, or appends a new entry with count 1.
            bool falg = false;
            for (int i = 0, cnt = mstGemConsumeList.Count; i < cnt; i++)
            {
                if (mUse[0] == mstGemConsumeList[i].uiGemId)
                {
                    mstGemConsumeList[i].uiNum += 1;
                    falg = true;
                }
            }
            if (!falg)
            {
                stGemConsumeInfo gemInfo = new stGemConsumeInfo();
                gemInfo.uiGemId = mUse[0];
                gemInfo.uiNum = 1;
                mstGemConsumeList.Add(gemInfo);
            }
        }
        else
        {
            // A release with nothing batched sends nothing, which covers presses that returned
            // early.
            if (mstGemConsumeList.Count > 0)
            {
                WELRETECItemManager packManager = SingletonObject<WELRETECItemManager>.GetInst();
                // The second argument selects the hole (0 here), and the batch is then cleared for
                // the next press.
                packManager.RequestUpRelice(mLoader.GetKey(), (uint)0, mstGemConsumeList);
                mstGemConsumeList.Clear();
            }

        }

    }

    private void OnHole2Click(CButton source)
    {
        OnHole2Press(source, true);
        OnHole2Press(source, false);
    }

    /// <summary>
    /// Same flow as OnHole1Press for the hole keyed 1, using the hole 2 tables, pips and labels.
    /// </summary>
    private void OnHole2Press(CButton source, bool pressed)
    {
        if (pressed)
        {
            if (!mHoleInfo.ContainsKey(1))
            {
                return;
            }
            CReliceHoleInfo info = mHoleInfo[1];
            if (info.uiLevel >= 5)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100086), new Color(0, 1, 0));
                return;
            }
            List<List<uint>> hole2Item = mLoader.Gethole2Item();
            if (hole2Item == null)
            {
                MyLog.LogError("Error : mUse can not null");
                return;
            }

            List<uint> mUse = null;
            for (int i = 0, cnt = hole2Item.Count; i < cnt; i++)
            {
                if (mGemDic.ContainsKey(hole2Item[i][0]) && mGemDic[hole2Item[i][0]] > 0)
                {
                    mUse = hole2Item[i];
                    mGemDic[hole2Item[i][0]]--;
                    break;
                }
            }
            if (mUse == null)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100085), new Color(0, 1, 0));
                return;
            }
            List<List<uint>> hole2Tech = mLoader.Gethole2Tech();
            info.uiCurExp = (uint)(info.uiCurExp + mUse[1]);
            if (info.uiCurExp >= hole2Tech[info.uiLevel - 1][1])
            {
                info.uiCurExp -= hole2Tech[info.uiLevel - 1][1];
                info.uiLevel += 1;
            }
            AbsorbGem(mUse[0]);
            CTechLoader mTechLoader = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(hole2Tech[info.uiLevel - 1][2]);
            if (mTechLoader != null)
            {
                string mAttribute0 = string.Empty;
                float mAttributefloat0 = mTechLoader.GetAttribute(ref mAttribute0);
                mAttribute[1].Text = mAttribute0 + "  +" + mAttributefloat0.ToString();
                mBar[1].SetValue((float)info.uiCurExp / hole2Tech[info.uiLevel - 1][1]);
                for (int i = 0, cnt = mLevel2.Length; i < cnt; i++)
                {
                    if (i < info.uiLevel)
                    {
                        mLevel2[i].SetActive(true);
                    }
                    else
                    {
                        mLevel2[i].SetActive(false);
                    }
                }
            }

            bool falg = false;
            for (int i = 0, cnt = mstGemConsumeList.Count; i < cnt; i++)
            {
                if (mUse[0] == mstGemConsumeList[i].uiGemId)
                {
                    mstGemConsumeList[i].uiNum += 1;
                    falg = true;
                }
            }
            if (!falg)
            {
                stGemConsumeInfo gemInfo = new stGemConsumeInfo();
                gemInfo.uiGemId = mUse[0];
                gemInfo.uiNum = 1;
                mstGemConsumeList.Add(gemInfo);
            }
        }
        else
        {
            if (mstGemConsumeList.Count > 0)
            {
                WELRETECItemManager packManager = SingletonObject<WELRETECItemManager>.GetInst();
                // Sent with hole index 1.
                packManager.RequestUpRelice(mLoader.GetKey(), (uint)1, mstGemConsumeList);
                mstGemConsumeList.Clear();
            }
        }

    }

    private void OnHole3Click(CButton source)
    {
        OnHole3Press(source, true);
        OnHole3Press(source, false);
    }

    /// <summary>
    /// Same flow as OnHole1Press for the hole keyed 2, using the hole 3 tables, pips and labels.
    /// </summary>
    private void OnHole3Press(CButton source, bool pressed)
    {
        if (pressed)
        {
            if (!mHoleInfo.ContainsKey(2))
            {
                return;
            }
            CReliceHoleInfo info = mHoleInfo[2];
            if (info.uiLevel >= 5)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100086), new Color(0, 1, 0));
                return;
            }
            List<List<uint>> hole3Item = mLoader.Gethole3Item();
            if (hole3Item == null)
            {
                MyLog.LogError("Error : mUse can not null");
                return;
            }

            List<uint> mUse = null;
            for (int i = 0, cnt = hole3Item.Count; i < cnt; i++)
            {
                if (mGemDic.ContainsKey(hole3Item[i][0]) && mGemDic[hole3Item[i][0]] > 0)
                {
                    mUse = hole3Item[i];
                    mGemDic[hole3Item[i][0]]--;
                    break;
                }
            }
            if (mUse == null)
            {
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100085), new Color(0, 1, 0));
                return;
            }
            List<List<uint>> hole3Tech = mLoader.Gethole3Tech();

            info.uiCurExp = (uint)(info.uiCurExp + mUse[1]);
            if (info.uiCurExp >= hole3Tech[info.uiLevel - 1][1])
            {
                info.uiCurExp -= hole3Tech[info.uiLevel - 1][1];
                info.uiLevel += 1;
            }
            AbsorbGem(mUse[0]);
            CTechLoader mTechLoader = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(hole3Tech[info.uiLevel - 1][2]);

            if (mTechLoader != null)
            {
                string mAttribute0 = string.Empty;
                float mAttributefloat0 = mTechLoader.GetAttribute(ref mAttribute0);
                mAttribute[2].Text = mAttribute0 + "  +" + mAttributefloat0.ToString();
                mBar[2].SetValue((float)info.uiCurExp / hole3Tech[info.uiLevel - 1][1]);
                for (int i = 0, cnt = mLevel3.Length; i < cnt; i++)
                {
                    if (i < info.uiLevel)
                    {
                        mLevel3[i].SetActive(true);
                    }
                    else
                    {
                        mLevel3[i].SetActive(false);
                    }
                }
            }

            bool falg = false;
            for (int i = 0, cnt = mstGemConsumeList.Count; i < cnt; i++)
            {
                if (mUse[0] == mstGemConsumeList[i].uiGemId)
                {
                    mstGemConsumeList[i].uiNum += 1;
                    falg = true;
                }
            }
            if (!falg)
            {
                stGemConsumeInfo gemInfo = new stGemConsumeInfo();
                gemInfo.uiGemId = mUse[0];
                gemInfo.uiNum = 1;
                mstGemConsumeList.Add(gemInfo);
            }
        }
        else
        {
            if (mstGemConsumeList.Count > 0)
            {
                WELRETECItemManager packManager = SingletonObject<WELRETECItemManager>.GetInst();
                // Sent with hole index 2.
                packManager.RequestUpRelice(mLoader.GetKey(), (uint)2, mstGemConsumeList);
                mstGemConsumeList.Clear();
            }
        }
    }
    #endregion
    #region public
    /// <summary>
    /// Does nothing until ShowRelics has set the loader and the relic, so calling Open before that
    /// has no effect.
    /// </summary>
    public override void Open()
    {
        if (mLoader == null ||
            mCurrentRelice == null)
        {
            return;
        }

        base.Open();

        // Returning from the diamond shop: only the hidden model is shown again, and the holes
        // keep their current state.
        if (!isRelease)
        {
            isRelease = true;
            mRelicsLoading.SetActive(true);
        }
        else
        {
            // Starting at zero scale keeps the panels hidden during the first frame of the 0.5 s
            // scale tween.
            mUplevel[0].transform.localScale = Vector3.zero;
            mUplevel[1].transform.localScale = Vector3.zero;
            mUplevel[2].transform.localScale = Vector3.zero;

            // Each panel grows to full size over 0.5 s.
            mTweenScale.Begin(mUplevel[0], Vector3.zero, Vector3.one, 0.5f);
            mTweenScale.Begin(mUplevel[1], Vector3.zero, Vector3.one, 0.5f);
            mTweenScale.Begin(mUplevel[2], Vector3.zero, Vector3.one, 0.5f);

            // Each panel flies from depth 2000 to its own slot, over the same 0.5 s as the scale
            // tween.
            mTweenPosition.Begin(mUplevel[0], new Vector3(0, 0, 2000), new Vector3(-500, -20, 0), 0.5f);
            mTweenPosition.Begin(mUplevel[1], new Vector3(0, 0, 2000), new Vector3(200, -155, 0), 0.5f);
            mTweenPosition.Begin(mUplevel[2], new Vector3(0, 0, 2000), new Vector3(200, 205, 0), 0.5f);

            // OnTweenOpen enables closing and spinning once the move finishes.
            mTweenPosition.SetFinishCallBack(OnTweenOpen, true);

            // Relies on ShowRelics having added all three gem keys.
            mGemValue[0].Text = mGemDic[GREEN_GEM_ID].ToString();
            mGemValue[1].Text = mGemDic[BULE_GEM_ID].ToString();
            mGemValue[2].Text = mGemDic[RED_GEM_ID].ToString();

            // Rebuilt from the relic clone, so a hole the relic lacks has no entry and shows the
            // empty state below.
            mHoleInfo.Clear();

            // Holes are sorted by uiType before they are keyed.
            mCurrentRelice.holeList.Sort(delegate (CReliceHoleInfo a, CReliceHoleInfo b)
            {
                return a.uiType.CompareTo(b.uiType);
            });

            for (int i = 0, cnt = mCurrentRelice.holeList.Count; i < cnt; i++)
            {
                if (i > mHole.Length)
                {
                    MyLog.LogError("Error : holeList error");
                    return;
                }
                // Keyed by uiType, so if two holes share a type, the later one is kept.
                mHoleInfo[mCurrentRelice.holeList[i].uiType] = mCurrentRelice.holeList[i];
            }
            // A missing hole 0 shows an empty attribute, while missing holes 1 and 2 show text ID
            // 9999177. All missing holes show an empty bar and no pips.
            if (mHoleInfo.ContainsKey(0))
            {
                CReliceHoleInfo info = mHoleInfo[0];
                List<List<uint>> hole1Tech = mLoader.Gethole1Tech();
                // Same row lookup as in the press handlers, indexed by level minus one.
                CTechLoader mTechLoader = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(hole1Tech[info.uiLevel - 1][2]);
                if (mTechLoader != null)
                {
                    string mAttribute0 = string.Empty;
                    float mAttributefloat0 = mTechLoader.GetAttribute(ref mAttribute0);
                    mAttribute[0].Text = mAttribute0 + "  +" + mAttributefloat0.ToString();
                    mBar[0].SetValue((float)info.uiCurExp / hole1Tech[info.uiLevel - 1][1]);
                    for (int i = 0, cnt = mLevel1.Length; i < cnt; i++)
                    {
                        if (i < info.uiLevel)
                        {
                            mLevel1[i].SetActive(true);
                        }
                        else
                        {
                            mLevel1[i].SetActive(false);
                        }
                    }
                }
            }
            else
            {
                mAttribute[0].Text = string.Empty;
                mBar[0].SetValue(0);
                for (int i = 0, cnt = mLevel1.Length; i < cnt; i++)
                {
                    mLevel1[i].SetActive(false);
                }
            }
            if (mHoleInfo.ContainsKey(1))
            {
                CReliceHoleInfo info = mHoleInfo[1];
                List<List<uint>> hole2Tech = mLoader.Gethole2Tech();
                CTechLoader mTechLoader = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(hole2Tech[info.uiLevel - 1][2]);
                if (mTechLoader != null)
                {
                    string mAttribute0 = string.Empty;
                    float mAttributefloat0 = mTechLoader.GetAttribute(ref mAttribute0);
                    mAttribute[1].Text = mAttribute0 + "  +" + mAttributefloat0.ToString();
                    mBar[1].SetValue((float)info.uiCurExp / hole2Tech[info.uiLevel - 1][1]);
                    for (int i = 0, cnt = mLevel2.Length; i < cnt; i++)
                    {
                        if (i < info.uiLevel)
                        {
                            mLevel2[i].SetActive(true);
                        }
                        else
                        {
                            mLevel2[i].SetActive(false);
                        }

                    }
                }
            }
            else
            {
                mAttribute[1].Text = CGUITextLoader.GetText(9999177);
                mBar[1].SetValue(0);
                for (int i = 0, cnt = mLevel2.Length; i < cnt; i++)
                {
                    mLevel2[i].SetActive(false);
                }
            }
            if (mHoleInfo.ContainsKey(2))
            {
                CReliceHoleInfo info = mHoleInfo[2];
                List<List<uint>> hole3Tech = mLoader.Gethole3Tech();
                CTechLoader mTechLoader = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(hole3Tech[info.uiLevel - 1][2]);
                if (mTechLoader != null)
                {
                    string mAttribute0 = string.Empty;
                    float mAttributefloat0 = mTechLoader.GetAttribute(ref mAttribute0);
                    mAttribute[2].Text = mAttribute0 + "  +" + mAttributefloat0.ToString();
                    mBar[2].SetValue((float)info.uiCurExp / hole3Tech[info.uiLevel - 1][1]);
                    for (int i = 0, cnt = mLevel3.Length; i < cnt; i++)
                    {
                        if (i < info.uiLevel)
                        {
                            mLevel3[i].SetActive(true);
                        }
                        else
                        {
                            mLevel3[i].SetActive(false);
                        }
                    }
                }
            }
            else
            {
                mAttribute[2].Text = CGUITextLoader.GetText(9999177);
                mBar[2].SetValue(0);
                for (int i = 0, cnt = mLevel3.Length; i < cnt; i++)
                {
                    mLevel3[i].SetActive(false);
                }
            }

            // Total progress is refreshed after the per-hole views.
            OnSetExp();
        }
        // Runs on both the full path and the reactivate path.
        SetValue();
    }

    /// <summary>
    /// Blurs the 3D camera, then makes the close button a full-screen collider carrying a
    /// RelicsSpinWithMouse aimed at the relic model. The component is added only once and is
    /// re-aimed on later opens.
    /// </summary>
    private void OnTweenOpen()
    {
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(mCamera3d, eImageEffect.FastBlur, 0);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3, 0.25f);
        mClose.EnabledEvent(true);
        mClose.SetFullScreenCollider();
        RelicsSpinWithMouse dragItem = mClose.ElementObj.GetComponent<RelicsSpinWithMouse>();
        if (dragItem == null)
        {
            dragItem = mClose.ElementObj.AddComponent<RelicsSpinWithMouse>();
        }
        dragItem.target = mRelicsLoading.GetRelicsTransform();
    }

    /// <summary>
    /// Must run before Open. It takes a snapshot of the three gem counts, with missing pack items
    /// counting as 0, clones the relic info and starts a new model load with Open registered as its
    /// callback.
    /// </summary>
    public void ShowRelics(CReliceLoader mReliceLoader)
    {
        mGemDic.Clear();
        mLoader = mReliceLoader;
        WELRETECItemManager packManager = SingletonObject<WELRETECItemManager>.GetInst();
        PackItemInfo itemInfo = packManager.GetPackItemToID(RED_GEM_ID);

        uint itemNum = itemInfo == null ? (uint)0 : itemInfo.uiItemNum;
        // Add cannot hit a duplicate key because mGemDic was cleared above.
        mGemDic.Add(RED_GEM_ID, itemNum);
        itemInfo = packManager.GetPackItemToID(BULE_GEM_ID);
        itemNum = itemInfo == null ? (uint)0 : itemInfo.uiItemNum;
        mGemDic.Add(BULE_GEM_ID, itemNum);
        itemInfo = packManager.GetPackItemToID(GREEN_GEM_ID);
        itemNum = itemInfo == null ? (uint)0 : itemInfo.uiItemNum;
        mGemDic.Add(GREEN_GEM_ID, itemNum);

        CReliceInfo reliceInfo = packManager.GetReliceInfo(mLoader.GetKey());
        mCurrentRelice = reliceInfo.Clone();

        // A new loader each time; Release frees it.
        mRelicsLoading = new RelicsLoading();
        mRelicsLoading.mRelicsLoadCallBack = Open;
        mRelicsLoading.InitRelics(mLoader.GetKey());
        mRelicsLoading.SetUITexture = null;
    }

    /// <summary>
    /// Fills the model's progress effect with the share of all exp the relic has absorbed. For each
    /// hole it adds the thresholds of every tech row whose level column is nonzero and below the
    /// hole level, plus the current exp. It then divides the sum by CReliceLoader.GetAllExp and
    /// clamps the result to 0..1.
    /// </summary>
    private void OnSetExp()
    {
        CReliceLoader loader = null;
        List<List<uint>> tech = null;
        float maxExp = 0;
        for (int i = 0, cnt = mCurrentRelice.holeList.Count; i < cnt; i++)
        {
            // The static loader for the current relic key supplies the tech tables, chosen by the
            // hole's uiType.
            loader = SingletonObject<CStaticDownload<CReliceLoader>>.GetInst().GetStaticInfo(mLoader.GetKey());
            switch (mCurrentRelice.holeList[i].uiType)
            {
                case 0:
                    tech = loader.Gethole1Tech();
                    break;
                case 1:
                    tech = loader.Gethole2Tech();
                    break;
                case 2:
                    tech = loader.Gethole3Tech();
                    break;
            }
            // Example: a level 3 hole with rows for levels 1, 2 and 3 needing 100, 200 and 300,
            // plus 50 current exp, adds 100 + 200 + 50 = 350. The loop stops at the first row at
            // or above the level.
            for (int j = 0, cnt1 = tech.Count; j < cnt1; j++)
            {
                // Rows whose level column is 0 are skipped.
                if (tech[j][0] == 0)
                {
                    continue;
                }
                if (tech[j][0] < mCurrentRelice.holeList[i].uiLevel)
                {
                    maxExp += (float)tech[j][1];
                }
                else
                {
                    break;
                }
            }
            // Current exp toward the next level counts as absorbed too.
            maxExp += (float)mCurrentRelice.holeList[i].uiCurExp;
        }
        // For example, if GetAllExp returns 1400, a total of 350 gives 0.25.
        maxExp /= (float)CReliceLoader.GetAllExp(mLoader.GetKey());
        mRelicsLoading.mUIEffectProgressBar.SetPercent(Mathf.Clamp(maxExp, 0, 1));
    }

    /// <summary>
    /// While the panel is open, re-reads gem counts from the pack, replacing the local counts along
    /// with any local decrements.
    /// </summary>
    public void SetGem()
    {
        if (!IsOpen)
        {
            return;
        }
        mGemDic.Clear();
        WELRETECItemManager packManager = SingletonObject<WELRETECItemManager>.GetInst();
        PackItemInfo itemInfo = packManager.GetPackItemToID(RED_GEM_ID);

        uint itemNum = itemInfo == null ? (uint)0 : itemInfo.uiItemNum;
        mGemDic.Add(RED_GEM_ID, itemNum);
        itemInfo = packManager.GetPackItemToID(BULE_GEM_ID);
        itemNum = itemInfo == null ? (uint)0 : itemInfo.uiItemNum;
        mGemDic.Add(BULE_GEM_ID, itemNum);
        itemInfo = packManager.GetPackItemToID(GREEN_GEM_ID);
        itemNum = itemInfo == null ? (uint)0 : itemInfo.uiItemNum;
        mGemDic.Add(GREEN_GEM_ID, itemNum);

        mGemValue[0].Text = mGemDic[GREEN_GEM_ID].ToString();
        mGemValue[1].Text = mGemDic[BULE_GEM_ID].ToString();
        mGemValue[2].Text = mGemDic[RED_GEM_ID].ToString();
    }

    /// <summary>
    /// Starts a flying gem from the icon that matches the gem ID, then refreshes the count labels
    /// from mGemDic and recomputes total progress. Update drives and removes the animation.
    /// </summary>
    public void AbsorbGem(uint mType)
    {
        GemComponent component = null;
        switch (mType)
        {
            case BULE_GEM_ID:
                component = new GemComponent(mDynamicComponent, mGem[1]);
                break;
            case GREEN_GEM_ID:
                component = new GemComponent(mDynamicComponent, mGem[0]);
                break;
            case RED_GEM_ID:
                component = new GemComponent(mDynamicComponent, mGem[2]);
                break;
        }
        // Every flying gem starts from this same panel position.
        component.Init(new Vector3(5, -300, 0));
        mComponentList.Add(component);

        mGemValue[0].Text = mGemDic[GREEN_GEM_ID].ToString();
        mGemValue[1].Text = mGemDic[BULE_GEM_ID].ToString();
        mGemValue[2].Text = mGemDic[RED_GEM_ID].ToString();

        OnSetExp();
    }

    /// <summary>
    /// Frees the model, texture and dynamic items and empties the local state. Afterwards
    /// mRelicsLoading is null, which Update checks, and the gem counts stay empty until ShowRelics
    /// or SetGem fills them.
    /// </summary>
    private void Release()
    {
        mRelicsLoading.Release();
        mRelicsLoading = null;
        mTexture.ResetTexture();
        mDynamicComponent.ClearItem();
        mGemDic.Clear();
        mComponentList.Clear();
        mRemoveList.Clear();
        mClose.EnabledEvent(false);
    }

    /// <summary>
    /// A full close clears the blur, reopens RelicsMediator and releases everything; a temporary
    /// close from the diamond shop only hides the model. The base close runs either way.
    /// </summary>
    public override void Close(CButton source = null)
    {
        if (isRelease)
        {
            SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
            SingletonObject<ImageEffectManager>.GetInst().Release();
            SingletonObject<RelicsMediator>.GetInst().Open();
            Release();
        }
        else
        {
            mRelicsLoading.SetActive(false);
        }
        base.Close(source);
    }

    /// <summary>
    /// Advances the model, then each gem animation. Animations whose Update returns true are
    /// released and collected.
    /// </summary>
    public override void Update()
    {
        if (mRelicsLoading != null)
        {
            mRelicsLoading.Update();
        }
        if (mComponentList != null)
        {
            // Finished items are removed after the loop, so the list is not changed while it is
            // being walked.
            mRemoveList.Clear();
            for (int i = 0, cnt = mComponentList.Count; i < cnt; i++)
            {

                if (mComponentList[i].Update())
                {
                    mComponentList[i].Release();
                    mRemoveList.Add(mComponentList[i]);
                }
            }
            for (int i = 0, cnt = mRemoveList.Count; i < cnt; i++)
            {
                mComponentList.Remove(mRemoveList[i]);
            }
        }
    }
    #endregion
}
