/*
 * Drives the chapter-level selection screen shown over the world map: it flies the scene camera to
 * a chosen level, spawns one level button per level in the chapter, and shows chapter stars,
 * currencies, vigor and the three star reward boxes. SetCamera must run after CurrentChapter is
 * set, because it captures the camera's start pose, applies the chapter bounds and fills the
 * per-level position, camera-target and rotation lists. Entry goes through TweenOpen, which picks
 * a target level, tweens the camera there and on completion builds the level buttons and
 * re-enables input and buttons. ReturnInWorld and ReturnInHome reverse the camera move and tear
 * the level buttons down.
 */
using System;
using System.Collections.Generic;
using XLua;
using UnityEngine;

[LuaCallCSharp, Hotfix]
public class BattlePVELevelMediator : BaseMediator
{
    private const int groupCount = 8;

    /// <summary>
    /// Level the camera is currently aimed at; chosen in WorldTweenPVE or TeskFromPVE and read in
    /// OnMoveComplete, where 0 is replaced by a fixed default.
    /// </summary>
    private uint curPveID;

    private GameObject cameraObj;

    private Camera camera;

    public EasyDragCamera dragCamera;

    /// <summary>
    /// Cleared to 0 on return home and set to the chapter whenever CurrentChapter is assigned.
    /// </summary>
    private uint uLastChapter;

    private int curStar;

    /// <summary>
    /// World position of the camera captured in RefreshLevelPosition; ReturnInWorld tweens back to
    /// it, unlike cameraStartPos, which is the local position taken in SetCamera.
    /// </summary>
    private Vector3 startPostion;

    private stPlayerInfo playerInfo;

    private Quaternion startRotation;

    private CButton returnWorldMap;

    private CButton returnHome;

    private CLabel curLevelName;

    private CLabel curLevelStar;

    private CLabel powerLabel;

    private CButton powerAddButton;

    private CButton getReward;

    private CButton Star1Box;

    private CButton Star2Box;

    private CButton Star3Box;

    private CButton ClosePopUp;

    private CLabel curCoin;

    private CLabel curTotalStar;

    private CLabel popuptips;

    private CProgressBar m_StarRewardProcess;

    private GameObject mPopup;

    private CDynamicComponent rewardDynamic;

    private CDynamicComponent pveLevelDynamic;

    private int price;

    protected UIScrollNumber VigorUiScroll;

    /// <summary>
    /// Level requested from outside (for example a task); TeskFromPVE clamps it to what the player
    /// can reach and OnFormTaskMoveComplete opens the prewar panel for it.
    /// </summary>
    private uint jumpPveID;

    /// <summary>
    /// Filled by reference from CBattlePVELoader.GetChapterExtent at the start of each
    /// camera-target computation.
    /// </summary>
    private uint chapterMinPve;

    private uint chapterMaxPve;

    private uint uCurrentChapter = 1;

    private Vector3 cameraStartPos = Vector3.zero;

    /// <summary>
    /// Level ids already reported by IsPveFirstCreate; nothing in this class ever clears it, so
    /// each id reports true only once for the mediator's lifetime.
    /// </summary>
    private List<uint> playDashedAnimation = new List<uint>();

    /// <summary>
    /// Level id to scene position of its marker, for every level of the chapter whose marker
    /// exists; one LevelPveComponent is created per entry.
    /// </summary>
    private Dictionary<uint, Vector3> levelPostion = new Dictionary<uint, Vector3>();

    private Dictionary<uint, CBattlePVELoader> currentChapterPve = new Dictionary<uint, CBattlePVELoader>();

    private List<LevelPveComponent> levelPveList = new List<LevelPveComponent>();

    /// <summary>
    /// Zero-based star box chosen in the popup; OnGetRewardClick sends it plus one.
    /// </summary>
    private uint m_BoxIndex;

    /// <summary>
    /// Camera-to-level distance; replaced by a level's CameraHight when that is positive and
    /// recomputed after each move completes.
    /// </summary>
    private float cameraDistance = 35f;

    /// <summary>
    /// Starts at 1 and is overwritten by reference in InitBattlePve; it is the divisor of the star
    /// progress bar.
    /// </summary>
    private int allStar = 1;

    /// <summary>
    /// Chapter bounds extent and center, recomputed in the CurrentChapter setter and used both for
    /// the drag camera and for clamping camera targets.
    /// </summary>
    private Vector3 size = Vector3.zero;

    private Vector3 center = Vector3.zero;

    private List<Transform> movePostion = new List<Transform>();

    /// <summary>
    /// clickMovePosition and moveRotation are filled together in RefreshLevelPosition, so the same
    /// index selects a level's camera target and its rotation.
    /// </summary>
    private List<Vector3> clickMovePosition = new List<Vector3>();

    private List<Vector3[]> movePostionPath = new List<Vector3[]>();

    private List<Vector3> moveRotation = new List<Vector3>();

    /// <summary>
    /// Fixed 100 units below the captured camera start height.
    /// </summary>
    public float StartHeight
    {
        get
        {
            return this.startPostion.y - 100f;
        }
    }

    public float Height
    {
        get
        {
            return 50f;
        }
    }

    public eTweenCameraType tweenType;

    /// <summary>
    /// Running counter 0, 1, 2... mapped to the level id, in the order the levels were added.
    /// </summary>
    private Dictionary<uint, string> movePath = new Dictionary<uint, string>();

    private CChapterRewardLoader m_RewardLoader;

    /// <summary>
    /// Records the entry type and picks the camera path: WorldTween and FromBattle aim at the
    /// player's progress, while FromTask and the pet and mount food entries also honour JumpPveID.
    /// ClickPveTween neither moves the camera nor calls Open.
    /// </summary>
    public void TweenOpen(eTweenCameraType type)
    {
        this.tweenType = type;
        switch (this.tweenType)
        {
            case eTweenCameraType.None:
                {
                    this.Open();

                    break;
                }
            case eTweenCameraType.WorldTween:
                {
                    this.WorldTweenPVE();
                    this.Open();

                    break;
                }
            case eTweenCameraType.ClickPveTween:
                {
                    break;
                }
            case eTweenCameraType.FromTask:
                {
                    this.TeskFromPVE();
                    this.Open();

                    break;
                }
            case eTweenCameraType.FromBattle:
                {
                    this.WorldTweenPVE();
                    this.Open();

                    break;
                }
            case eTweenCameraType.FromPetFood:
            case eTweenCameraType.FromMountFood:
                {
                    this.TeskFromPVE();
                    this.Open();

                    break;
                }
        }
    }


    /// <summary>
    /// Each open fades the panel in and refreshes the chapter header, currencies and box states;
    /// the level buttons come later, when the camera move finishes.
    /// </summary>
    public override void Open()
    {
        base.Open();

        // Alpha is forced to 0 and then tweened to 1 over one second after a 0.3 second delay, so
        // the panel appears while the camera is already moving.
        if (panel.PanelAlpha >= 0f)
        {
            panel.PanelAlpha = 0f;
            TweenAlpha twAlpha = TweenAlpha.Begin(panel.ElementObj, 1f, 1f);
            twAlpha.delay = 0.3f;
            returnHome.SetActive(true);
        }

        InitBattlePve();

        RefreshChapterReward();
    }

    /// <summary>
    /// Looks up every widget by its element name and wires the click handlers; GetElementBase
    /// results are used without null checks, so these names must exist in the panel.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        returnWorldMap = panel.GetElementBase("(Button)shijieditu") as CButton;
        returnHome = panel.GetElementBase("(Button)zhucheng") as CButton;
        powerAddButton = panel.GetElementBase("(Button)addenargy") as CButton;

        getReward = panel.GetElementBase("(Button)signrewards_ok") as CButton;
        Star1Box = panel.GetElementBase("(Button)box1") as CButton;
        Star2Box = panel.GetElementBase("(Button)box2") as CButton;
        Star3Box = panel.GetElementBase("(Button)box3") as CButton;
        ClosePopUp = panel.GetElementBase("(Button)closepopup") as CButton;
        Star1Box.SetClickDelegate(OnStarBoxClick);
        Star2Box.SetClickDelegate(OnStarBoxClick);
        Star3Box.SetClickDelegate(OnStarBoxClick);
        getReward.SetClickDelegate(OnGetRewardClick);
        ClosePopUp.SetClickDelegate(OnClosePopUpClick);

        popuptips = panel.GetElementBase("(Label)tips") as CLabel;
        curLevelName = panel.GetElementBase("(Label)zhangjieming") as CLabel;
        curLevelStar = panel.GetElementBase("(Label)star") as CLabel;
        powerLabel = panel.GetElementBase("(Label)enargy") as CLabel;
        curTotalStar = panel.GetElementBase("(Label)totalstar") as CLabel;
        m_StarRewardProcess = panel.GetElementBase("(ProgressBar)process") as CProgressBar;
        rewardDynamic = panel.GetElementBase("(DynamicComponent)msgsignrewards") as CDynamicComponent;
        pveLevelDynamic = panel.GetElementBase("(DynamicComponent)levelbuttongrid") as CDynamicComponent;
        curCoin = panel.GetElementBase("(Label)sweepticket") as CLabel;
        // The reward popup is the parent object of the claim button and stays hidden until a star
        // box is clicked.
        mPopup = getReward.ElementObj.transform.parent.gameObject;
        mPopup.SetActive(false);
        // Reuses an existing UIScrollNumber on the vigor label or adds one.
        VigorUiScroll = powerLabel.ElementObj.GetComponent<UIScrollNumber>();
        if (VigorUiScroll == null)
        {
            VigorUiScroll = powerLabel.ElementObj.AddComponent<UIScrollNumber>();
        }
        returnWorldMap.SetClickDelegate(OnEnterWorldClick);
        returnHome.SetClickDelegate(OnEnterHomeClick);
        powerAddButton.SetClickDelegate(OnAddPowerClick);
        // Return buttons start disabled and are enabled only by the camera-move completion
        // callbacks.
        EnableButton(false);
    }

    /// <summary>
    /// Each frame after the regular update, every level button gets a chance to reposition itself.
    /// </summary>
    public override void LateUpdate()
    {
        base.LateUpdate();
        for (int i = 0, max = this.levelPveList.Count; i < max; i++)
        {
            this.levelPveList[i].UpdatePosition();
        }
    }


    public override void UpdatePanel()
    {
        base.UpdatePanel();
    }

    /// <summary>
    /// After the base close, the level buttons, their effects and the waypoints are removed.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);
        if (pveLevelDynamic != null)
        {
            RemoveDynamic();
        }
    }

    /// <summary>
    /// Fades the panel to 0.3 alpha over half a second, then closes it; the handler is added as
    /// one-shot so it fires only once per fade.
    /// </summary>
    public void PveToWorldClose()
    {
        if (IsOpen)
        {
            TweenAlpha twAlpha = TweenAlpha.Begin(panel.ElementObj, 0.5f, 0.3f);
            EventDelegate.Add(twAlpha.onFinished, OnPveToWorldAlphaFinish, true);
        }
    }

    /// <summary>
    /// Moves the camera in local space to a fixed point with zero rotation over one second, then
    /// continues into WorldTweenPVE to aim at the player's level.
    /// </summary>
    private void WorldToMapView()
    {
        iTween.MoveTo(cameraObj, iTween.Hash(
            "position", new Vector3(21, -25.8f, 78.2f),
            "time", 1f,
            "delay", 0f,
            "islocal", true,
            "loopType", iTween.LoopType.none,
            "easetype", iTween.EaseType.easeOutCubic,
            "oncomplete", new OnCallBack(this.OnMove3DComplete)
        ));

        iTween.RotateTo(cameraObj, iTween.Hash(
            "rotation", Vector3.zero,
            "time", 1f,
            "delay", 0f,
            "islocal", true,
            "loopType", iTween.LoopType.none,
            "easetype", iTween.EaseType.easeOutQuint
        ));
    }

    private void OnMove3DComplete(params object[] args)
    {
        WorldTweenPVE();
    }

    /// <summary>
    /// 世界地图过度战斗关卡
    /// </summary>
    private void WorldTweenPVE()
    {
        // Picks the level the camera should fly to from the player's cleared levels in this
        // chapter and refreshes the chapter's first and last level ids by reference.
        List<sBattleInfo> battleList = SingletonObject<CPlayer>.GetInst().GetChapterBattle(CurrentChapter);
        CBattlePVELoader.GetChapterExtent(CurrentChapter, ref chapterMinPve, ref chapterMaxPve);

        /// <summary>
        /// 没有通关时进入第一关
        /// </summary>
        if (battleList.Count <= 0)
        {
            // No cleared level yet: input is disabled for the flight and the camera goes to slot
            // 0, the first entry of clickMovePosition.
            EasyTouch.SetEnabled(false);
            curPveID = CBattlePVELoader.GetChapterFirstID(CurrentChapter);
            iTween.MoveTo(cameraObj, iTween.Hash(
                "position", clickMovePosition[0],
                "time", 1.2f,
                "delay", 0f,
                "easetype", iTween.EaseType.easeOutQuad,
                "oncomplete", new OnCallBack(this.OnMoveComplete)
            ));

            // The rotation waits 0.6 seconds and lasts 0.6 seconds, so it ends together with the
            // 1.2 second move.
            iTween.RotateTo(cameraObj, iTween.Hash(
                "rotation", moveRotation[0],
                "time", 0.6f,
                "delay", 0.6f,
                "easetype", iTween.EaseType.easeOutSine
            ));

            EnableButton(false);
        }
        else
        {
            /// <summary>
            /// 获取过关玩家的最后一关
            /// </summary>
            uint curPVEID = (uint)battleList[battleList.Count - 1].uiKey;

            // The last entry of the cleared list is treated as the furthest level; without its
            // config the method returns without moving the camera.
            CBattlePVELoader battlePVE = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(curPVEID);

            if (null == battlePVE)
            {
                MyLog.Log("the CBattlePVELoader is null " + curPVEID+" in "+this.GetType());
                return;
            }

            List<uint> unLockList = battlePVE.GetUnlockList();

            // The first unlock entry decides the target: 0 or an empty list keeps the cleared
            // level, 1 also keeps it, any other value is looked up as the next level and used only
            // when it lies in the current chapter.
            if (unLockList.Count > 0 && unLockList[0] != 0)
            {
                CBattlePVELoader nextLevel;

                if (unLockList[0] == 1)
                {
                    nextLevel = battlePVE;
                }
                else
                {
                    nextLevel = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(unLockList[0]);

                    if (null == nextLevel)
                    {
                        MyLog.Log("the next CBattlePVELoader UnlockList is null "+this.GetType());

                        nextLevel = battlePVE;
                    }
                }

                /// <summary>
                /// 玩家打开下一个章节的第一关
                /// </summary>
                if (nextLevel.GetChapter() == CurrentChapter)
                {
                    curPVEID = nextLevel.GetKey();
                }
                else
                {
                    MyLog.Log("the CBattlePVELoader  is next Chapter"+this.GetType());
                }

            }
            else
            {
                MyLog.Log("the CBattlePVELoader UnlockList is null"+this.GetType());
            }

            // Keeps the target inside the chapter when the next level would pass its last id.
            if (chapterMaxPve < curPVEID)
            {
                curPVEID = chapterMaxPve;
            }

            curPveID = curPVEID;

            // Slot index is the level id modulo 10000, then modulo 100, minus one; for example
            // 100105 gives 105, then 5, then 4. It is then clamped to the range of
            // clickMovePosition.
            int index = (int)(curPVEID % 10000);

            index = index % 100;

            index = index - 1;

            if (index >= clickMovePosition.Count)
            {
                index = clickMovePosition.Count-1;
            }

            if (index <= 0)
            {
                index = 0;
            }

            // Touch input and return buttons stay off until OnMoveComplete re-enables them.
            EasyTouch.SetEnabled(false);

            iTween.MoveTo(cameraObj, iTween.Hash(
                "position", clickMovePosition[index],
                "time", 1.2f,
                "delay", 0f,
                "easetype", iTween.EaseType.easeOutQuad,
                "oncomplete", new OnCallBack(this.OnMoveComplete)
            ));

            iTween.RotateTo(cameraObj, iTween.Hash(
                "rotation", moveRotation[index],
                "time", 0.6f,
                "delay", 0.6f,
                "easetype", iTween.EaseType.easeOutSine
            ));

            EnableButton(false);
        }
    }
       
    /// <summary>
    /// Same target choice as WorldTweenPVE, but it also honours JumpPveID and opens the prewar
    /// panel for it when the flight ends.
    /// </summary>
    public void TeskFromPVE()
    {
        List<sBattleInfo> battleList = SingletonObject<CPlayer>.GetInst().GetChapterBattle(CurrentChapter);
        CBattlePVELoader.GetChapterExtent(CurrentChapter, ref chapterMinPve, ref chapterMaxPve);

        /// <summary>
        /// 没有通关时进入第一关
        /// </summary>
        if (battleList.Count <= 0)
        {
            EasyTouch.SetEnabled(false);
            curPveID = CBattlePVELoader.GetChapterFirstID(CurrentChapter);
            iTween.MoveTo(cameraObj, iTween.Hash(
                "position", clickMovePosition[0], 
                "time", 1.2f, 
                "delay", 0f, 
                "easetype", iTween.EaseType.easeOutQuad, 
                "oncomplete", new OnCallBack(this.OnMoveComplete)
                ));

            iTween.RotateTo(cameraObj, iTween.Hash(
                "rotation", moveRotation[0], 
                "time", 0.6f, 
                "delay", 0.6f, 
                "easetype", iTween.EaseType.easeOutSine
            ));

            // With nothing cleared, the jump target becomes the chapter's first level, but
            // completion goes to OnMoveComplete, so the prewar panel is not opened here.
            JumpPveID = chapterMinPve;

            EnableButton(false);
        }
        else
        {
            /// <summary>
            /// 获取过关玩家的最后一关
            /// </summary>
            uint curPVEID = (uint)battleList[battleList.Count - 1].uiKey;

            CBattlePVELoader battlePVE = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(curPVEID);

            if (null == battlePVE)
            {
                MyLog.Log("the CBattlePVELoader is null"+ curPVEID+" in "+this.GetType());

                return;
            }

            List<uint> unLockList = battlePVE.GetUnlockList();

            CBattlePVELoader nextLevel;

            // Here an unlock value of 1 is looked up like any other id; a missing config falls
            // back to the cleared level.
            if (unLockList.Count > 0 && unLockList[0] != 0)
            {
                // 解锁的关卡配置
                nextLevel = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(unLockList[0]);

                if (null == nextLevel)
                {
                    MyLog.Log("the next CBattlePVELoader UnlockList is null"+this.GetType());

                    nextLevel = battlePVE;
                }

                /// <summary>
                /// 玩家打开下一个章节的第一关
                /// </summary>
                if (nextLevel.GetChapter() == CurrentChapter)
                {
                    curPVEID = nextLevel.GetKey();
                }
                else
                {
                    MyLog.Log("the CBattlePVELoader  is next Chapter "+this.GetType());
                }

            }
            else
            {
                // With no unlock entries the cleared level itself is the target, when it belongs
                // to this chapter.
                MyLog.Log("the CBattlePVELoader UnlockList is null"+this.GetType());

                nextLevel = battlePVE;
                if (nextLevel.GetChapter() == CurrentChapter)
                {
                    curPVEID = nextLevel.GetKey();
                }
            }

            // A jump beyond the last cleared level is kept only when it appears in that level's
            // unlock list; otherwise it falls back to the last cleared level. For example, with
            // last cleared 100105 unlocking only 100106, a request for 100108 becomes 100105.
            if (JumpPveID > battleList[battleList.Count - 1].uiKey)
            {
                bool bFind = false;

                uint curBattlePVEID = (uint)battleList[battleList.Count - 1].uiKey;

                CBattlePVELoader currentPve = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(curBattlePVEID);

                List<uint> currentList = currentPve.GetUnlockList();

                for (int i = 0, max = currentList.Count; i < max; i++)
                {
                    if (currentList[i] == JumpPveID)
                    {
                        JumpPveID = currentList[i];
                        bFind = true;
                        break;
                    }
                }

                if (!bFind)
                {
                    JumpPveID = (uint)battleList[battleList.Count - 1].uiKey;
                }
            }

            // A jump below the first cleared entry is raised to that entry.
            if (JumpPveID < battleList[0].uiKey)
            {
                JumpPveID = (uint)battleList[0].uiKey;
            }

            // The camera never aims past the jump target, so with last cleared 100105 and jump
            // 100105 the next level 100106 is lowered to 100105.
            if (curPVEID > JumpPveID)
            {
                curPVEID = JumpPveID;
            }

            curPveID = curPVEID;

            int index = (int)(curPVEID % 10000);

            index = index % 100;

            index = index - 1;

            if (index >= clickMovePosition.Count)
            {
                index = clickMovePosition.Count-1;
            }

            if (index <= 0)
            {
                index = 0;
            }

            EasyTouch.SetEnabled(false);

            // Without a scene camera there is nothing to tween, so the method returns before
            // starting the move.
            if (cameraObj == null)
            {
                MyLog.Log("the scene camera object is null "+this.GetType());
                return;
            }
            // Completion goes to OnFormTaskMoveComplete, which opens the prewar panel at
            // JumpPveID.
            iTween.MoveTo(cameraObj, iTween.Hash(
                "position", clickMovePosition[index],
                "time", 1.2f, 
                "delay", 0f,
                "easetype", iTween.EaseType.easeOutQuad,
                "oncomplete", new OnCallBack(this.OnFormTaskMoveComplete)
            ));

            iTween.RotateTo(cameraObj, iTween.Hash(
                "rotation", moveRotation[index], 
                "time", 0.6f, 
                "delay", 0.6f, 
                "easetype", iTween.EaseType.easeOutSine
            ));

            EnableButton(false);
        }
    }

    /// <summary>
    /// Flies the camera toward a level marker picked by the player, staying off input until the two
    /// second move ends.
    /// </summary>
    public void ClickTweenPVE(uint uPveID)
    {
        // Same slot arithmetic as the other camera paths, clamped to at least 0.
        int index = (int)(uPveID % 10000);

        index = index % 100;

        index = index - 1;

        if (index <= 0)
        {
            index = 0;
        }

        // Passes when the slot index is at most the number of recorded marker transforms.
        if (movePostion.Count >= index)
        {
            CBattlePVELoader battlePVE = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(uPveID);

            if (null == battlePVE)
            {
                MyLog.Log("the CBattlePVELoader is null "+ uPveID+" in "+this.GetType());
                return;
            }

            // A level's configured CameraHight replaces the remembered distance only when
            // positive.
            cameraDistance = battlePVE.CameraHight() > 0 ? battlePVE.CameraHight() : cameraDistance;

            GameObject pvePos = SingletonObject<WorldMapScene>.GetInst().FindPvePosition(uPveID.ToString());

            // Backs away from the marker along the camera's forward axis, then forces y to the
            // distance; for example forward (0, -0.6, 0.8) and distance 35 give an offset of (0,
            // 21, -28) and a final y of 35.
            Vector3 pos = (-camera.transform.forward) * cameraDistance + pvePos.transform.position;

            pos.y = cameraDistance;

            iTween.MoveTo(cameraObj, iTween.Hash(
                      "position", pos,
                      "time", 2f,
                      "delay", 0f,
                      "islocal", false,
                      "loopType", iTween.LoopType.none,
                      "easetype", iTween.EaseType.easeOutCubic,
                      "oncomplete", new OnCallBack(this.OnClickMoveComplete)
                 ));
        }
    }

    public void SetCameraForword()
    {
        if (camera != null)
        {
        }
    }

    /// <summary>
    /// Changes nothing unless both return buttons were found.
    /// </summary>
    private void EnableButton(bool bEnable)
    {
        if (returnHome != null && returnWorldMap != null)
        {
            returnHome.Enabled = bEnable;
            returnWorldMap.Enabled = bEnable;
        }
    }

    /// <summary>
    /// Fills the chapter header, star progress, currency labels and vigor; it needs the widgets
    /// from AddEvent and the chapter set through CurrentChapter.
    /// </summary>
    public void InitBattlePve()
    {
        // The chapter title text id is a base id plus the chapter number.
        curLevelName.Text = CGUITextLoader.GetText(9000010u + uCurrentChapter);
        // Returns earned stars and writes the chapter total into allStar by reference.
        curStar = CBattlePVELoader.GetChapterStar(uCurrentChapter, ref allStar);
        m_RewardLoader = SingletonObject<CStaticDownload<CChapterRewardLoader>>.GetInst().GetStaticInfo(uCurrentChapter);
        curTotalStar.Text = curStar + "/" + allStar;
        // For example 12 of 36 stars sets the bar to 0.333.
        m_StarRewardProcess.SetValue((float)curStar / (float)allStar);


        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        curCoin.Text = StrHelper.ToNumber(playerInfo.uiGoldCoin);
        // curLevelStar shows the player's diamond count, not stars.
        curLevelStar.Text = StrHelper.ToNumber(playerInfo.uiDiamond);
        powerLabel.Text = playerInfo.uiCurVigor.ToString() + '/' + playerInfo.uiMaxVigor.ToString();

        // Reapplies the chapter bounds in case the chapter changed after SetCamera.
        if (dragCamera != null)
        {
            dragCamera.SetBounds(center, size);
        }
    }

    /// <summary>
    /// Rebuilds the level buttons from scratch: old ones are released first, waypoints are shown,
    /// then one component is made per recorded level position.
    /// </summary>
    public void AddPveComponent()
    {
        RemoveDynamic();

        SingletonObject<WorldMapScene>.GetInst().SetWayPointActive(true);

        foreach (KeyValuePair<uint, Vector3> obj in levelPostion)
        {
            LevelPveComponent component = new LevelPveComponent(panel, this, obj.Key);

            levelPveList.Add(component);
        }

        // Runs one update right away so the new buttons are placed before the next frame.
        this.Update();

    }

    /// <summary>
    /// Returns true the first time an id is seen and false on every later call with the same id.
    /// </summary>
    public bool IsPveFirstCreate(uint uiPveID)
    {
        if (playDashedAnimation.Contains(uiPveID))
        {
            return false;
        }

        playDashedAnimation.Add(uiPveID);

        return true;
    }

    /// <summary>
    /// Rebuilds every per-level list for the current chapter from the scene markers; it requires
    /// cameraObj to be set, since the camera's start pose is captured here.
    /// </summary>
    private void RefreshLevelPosition()
    {
        levelPostion.Clear();
        movePostion.Clear();
        clickMovePosition.Clear();
        movePostionPath.Clear();
        movePath.Clear();
        moveRotation.Clear();
        // Replaces the chapter's level dictionary with a fresh one from the config.
        currentChapterPve =  CBattlePVELoader.GetChapterPve(uCurrentChapter);
        uint pathName = 0;
        startPostion = cameraObj.transform.position;
        startRotation = cameraObj.transform.rotation;
        // Levels whose scene marker is missing are skipped in every list, so list slots follow
        // only the levels found, in dictionary order.
        foreach (KeyValuePair<uint, CBattlePVELoader> obj in currentChapterPve)
        {
            GameObject currentBox = SingletonObject<WorldMapScene>.GetInst().FindPvePosition(obj.Key.ToString());

            if (currentBox != null)
            {
                levelPostion.Add(obj.Key, currentBox.transform.position);
                // Camera targets and rotations are recorded only when the camera object carries a
                // Camera component.
                if (camera!=null)
                {
                    movePostion.Add(currentBox.transform);

                    // The target sits CameraHight above the marker and CameraDistance back along
                    // x.
                    Vector3 clickPosition = currentBox.transform.position;
                    clickPosition.y+=obj.Value.CameraHight();
                    clickPosition.x-=obj.Value.CameraDistance();

                    // 约束xz坐标轴

                    float maxX = center.x + size.x / 2;
                    // x and z are clamped to the chapter box, center plus or minus half the size;
                    // for example center x 0 and size x 100 clamp an x of 60 to 50. y is not
                    // clamped.
                    float minX = center.x - size.x / 2;

                    float maxZ = center.z + size.z / 2;
                    float minZ = center.z - size.z / 2;

                    if (clickPosition.x >= maxX)
                    {
                        clickPosition.x = maxX;
                    }
                    if (clickPosition.x <= minX)
                    {
                        clickPosition.x = minX;
                    }

                    if (clickPosition.z >= maxZ)
                    {
                        clickPosition.z = maxZ;
                    }
                    if (clickPosition.z <= minZ)
                    {
                        clickPosition.z = minZ;
                    }

                    // Added in the same step as moveRotation so both lists share indices.
                    clickMovePosition.Add(clickPosition);

                    moveRotation.Add(obj.Value.CameraStayRotation());

                    movePath.Add(pathName, obj.Key.ToString());
                    pathName++;
                }
            }
        }
    }

    /// <summary>
    /// Builds a four-point path: start, a point a quarter of the way, a point halfway, and the end.
    /// Indices 0 to 3 are written directly, so iPath must be at least 4.
    /// </summary>
    private Vector3[] CalculateMovePath(Vector3 starPos, Vector3 endPos, float iPath = 4)
    {
        Vector3[] movePath = new Vector3[(int)iPath];

        movePath[0] = starPos;
        float halfDis = Vector3.Distance(starPos, endPos) / 3;

        float halfCount = iPath - 1;

        // With iPath 4, start times 3/4 plus end times 1/4 is the quarter point; the next point
        // mixes 2/4 and 2/4.
        movePath[1] = starPos * (iPath - 1) / iPath + endPos / iPath;
        // With iPath 4, halfCount is 3 and the squared term is 0.25, so y changes by 0.25 minus a
        // third of the distance; a distance of 30 lowers the point by 9.75.
        movePath[1].y -= -(((1 - (halfCount / 2)) * (1 - (halfCount / 2)))) + halfDis;
        movePath[2] = starPos * (iPath - 2) / iPath + endPos * 2 / iPath;
        movePath[2].y -= -(((2 - (halfCount / 2)) * (2 - (halfCount / 2)))) + halfDis;
        movePath[3] = endPos;
        return movePath;
    }


    /// <summary>
    /// Offers a vigor purchase, priced from how many purchases the player made today.
    /// </summary>
    public void AddPower()
    {
        stPlayerInfo playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();

        int time = playerInfo.uiTodayBuyVigorCount;

        // Price grows by 5 per purchase from 10 and is capped at 50; 3 earlier purchases give 25,
        // 8 or more give 50.
        this.price = 10 + time * 5;

        if (price > 50)
        {
            price = 50;
        }

        // Registers this mediator with the shop before the purchase.
        SingletonObject<ShopManager>.GetInst().baseMediator = this;

        string text = CGUITextLoader.GetTextS(9937012u, this.price.ToString());

        // On confirm, BuyVigorFinished checks diamonds against the price computed here.
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(text, PopFrameType.buyVigor, BuyVigorFinished);
    }

    private void BuyVigorFinished()
    {
        if (this.CheckDiamond(this.price))
        {
            // Sends the buy request with the fixed item id and count, only when CheckDiamond
            // passed.
            SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.Vigor, 82000001u, 120);
        }
    }

    /// <summary>
    /// Returns false and shows a popup whose confirm opens the VIP panel when the player's diamonds
    /// are below the price; an equal amount passes.
    /// </summary>
    public bool CheckDiamond(int price)
    {
        stPlayerInfo playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();

        if (price > playerInfo.uiDiamond)
        {
            string text = CGUITextLoader.GetText(9937014u);

            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(text, PopFrameType.shopingButton, OnBuyDiamond);

            return false;
        }

        return true;
    }

    private void OnBuyDiamond()
    {
        SingletonObject<VIPMediator>.GetInst().Open();
    }


    /// <summary>
    /// Reread the player info so each label reflects the latest server values.
    /// </summary>
    public void RefreshVigor()
    {
        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        powerLabel.Text = playerInfo.uiCurVigor.ToString() + '/' + playerInfo.uiMaxVigor.ToString();
    }

    public void RefreshCoin()
    {
        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        curCoin.Text = StrHelper.ToNumber(playerInfo.uiGoldCoin);
    }

    public void RefreshDiamond()
    {
        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        curLevelStar.Text = StrHelper.ToNumber(playerInfo.uiDiamond);
    }

    /// <summary>
    /// Flies the camera back to its captured world-map pose, clears the level buttons, fades and
    /// closes this panel, and closes the prewar panel.
    /// </summary>
    public void ReturnInWorld()
    {
        EasyTouch.SetEnabled(false);
        EnableButton(false);
        // Move completion re-enables the return buttons; rotation completion fades and resets the
        // world panel.
        iTween.MoveTo(cameraObj, iTween.Hash(
                  "position", startPostion,
                  "time", 1f,
                  "delay", 0f,
                  "islocal", true,
                  "loopType", iTween.LoopType.none,
                  "easetype", iTween.EaseType.easeOutCubic,
                  "oncomplete", new OnCallBack(this.OnInWorldeComplete)
             ));

        iTween.RotateTo(cameraObj, iTween.Hash(
                 "rotation", startRotation.eulerAngles,
                 "time", 0.8f,
                 "delay", 0f,
                 "islocal", true,
                 "loopType", iTween.LoopType.none,
                 "easetype", iTween.EaseType.easeOutCubic,
                 "oncomplete", new OnCallBack(this.OnInWorldRotationComplete)
            ));

        RemoveDynamic();

        PveToWorldClose();

        SingletonObject<BattlePrewarChoseMediator>.GetInst().Close();
    }

    public void ReturnInHome()
    {
        EasyTouch.SetEnabled(false);
        EnableButton(false);
        // Returns the camera to the local position saved in SetCamera; OnInHomeComplete then tears
        // down the map and loads home.
        iTween.MoveTo(cameraObj, iTween.Hash(
                   "position", cameraStartPos, 
                   "time", 0.5f,
                   "delay", 0f,
                   "islocal", true,
                   "easetype", iTween.EaseType.easeOutCubic,
                   "oncomplete", new OnCallBack(this.OnInHomeComplete)
               ));

        iTween.RotateTo(cameraObj, iTween.Hash(
          "rotation", startRotation.eulerAngles,
          "time", 0.3f,
          "delay", 0f,
          "islocal", true,
          "easetype", iTween.EaseType.easeOutCubic
          ));

        RemoveDynamic();

        if (SingletonObject<BattlePrewarChoseMediator>.GetInst().IsOpen)
        {
            SingletonObject<BattlePrewarChoseMediator>.GetInst().Close();
        }
    }

    /// <summary>
    /// Starts the battle map for JumpPveID; nothing happens when that level has no config. The type
    /// is stored for the next TweenOpen-style entry.
    /// </summary>
    public void JumpBattleMap(eTweenCameraType type)
    {
        CBattlePVELoader pveLoader = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(jumpPveID);

        if (null != pveLoader)
        {
            this.tweenType = type;

            // Loads the level's map and releases the home scene.
            SingletonObject<CPlayer>.GetInst().InitPve(pveLoader.PveMapID(), true);

            SingletonObject<HomeScene>.GetInst().Release();
        }
    }

    /// <summary>
    /// Drops the chapter level dictionary and the recorded positions, but not the camera target
    /// lists.
    /// </summary>
    private void Reset()
    {
        currentChapterPve.Clear();
        levelPostion.Clear();
    }

    /// <summary>
    /// Releases each level button's effect before clearing the list, then empties the grid and
    /// hides waypoints.
    /// </summary>
    private void RemoveDynamic()
    {
        for (int i = 0, max = this.levelPveList.Count; i < max; i++)
        {
            this.levelPveList[i].ReleaseEffect();
        }
        this.levelPveList.Clear();

        if (pveLevelDynamic != null)
        {
            pveLevelDynamic.ClearItem();
        }

        SingletonObject<WorldMapScene>.GetInst().SetWayPointActive(false);
    }

    /// <summary>
    /// Reset runs first, so the dictionaries are empty before the panel closes.
    /// </summary>
    public void CloseReset()
    {
        Reset();
        Close();
    }

    /// <summary>
    /// Finishes a flight to the player's level: builds level buttons, restores input and buttons,
    /// remembers the distance to the target level, and starts the first-chapter guide on the first
    /// button when needed.
    /// </summary>
    private void OnMoveComplete(params object[] args)
    {
        AddPveComponent();
        EasyTouch.SetEnabled(true);
        EnableButton(true);

        // With no target, a fixed default level id is used for the distance lookup.
        if (curPveID == 0)
        {
            curPveID = 100101;
        }
        // levelPostion must contain curPveID here, since the dictionary indexer is used directly.
        cameraDistance = Vector3.Distance(levelPostion[curPveID], cameraObj.transform.position);
        if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstChapter))
        {
			 SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(levelPveList[0].GetKeyValue(), (BaseMediator)this, false, true, 1);
        }
    }

    /// <summary>
    /// A click flight only restores touch input; the buttons are left as they were.
    /// </summary>
    private void OnClickMoveComplete(params object[] args)
    {
        EasyTouch.SetEnabled(true);
    }

    /// <summary>
    /// Like OnMoveComplete, but also opens the prewar panel positioned at JumpPveID; JumpPveID and
    /// curPveID must both be keys of levelPostion.
    /// </summary>
    private void OnFormTaskMoveComplete(params object[] args)
    {
        AddPveComponent();
        EasyTouch.SetEnabled(true);
        EnableButton(true);

        SingletonObject<BattlePrewarChoseMediator>.GetInst().Open();
        SingletonObject<BattlePrewarChoseMediator>.GetInst().PvePosition = levelPostion[JumpPveID];
        SingletonObject<BattlePrewarChoseMediator>.GetInst().SetBattlePVE(JumpPveID);
        cameraDistance = Vector3.Distance(levelPostion[curPveID], cameraObj.transform.position);
    }

    private void OnInWorldeComplete(params object[] args)
    {
        EnableButton(true);
    }

    /// <summary>
    /// Starts the world panel fade and resets it once the camera has finished rotating back.
    /// </summary>
    private void OnInWorldRotationComplete(params object[] args)
    {
        SingletonObject<WorldAreaMapMediator>.GetInst().PveToWorldTweenAphla(0.3f, 1f, 0.8f);
        SingletonObject<WorldAreaMapMediator>.GetInst().WorldPanelReset();
    }

    /// <summary>
    /// Closes and resets this panel, releases the world map scene, loads home, and clears
    /// LastChapter to 0.
    /// </summary>
    private void OnInHomeComplete(params object[] args)
    {
        CloseReset();
        SingletonObject<WorldMapScene>.GetInst().Release();
        SingletonObject<CPlayer>.GetInst().InitHome();
        LastChapter = 0;
        SingletonObject<WorldAreaMapMediator>.GetInst().WorldPanelReset();
    }

    /// <summary>
    /// Clears the level buttons only when the grid still holds items.
    /// </summary>
    public void OnDynamicAlphaFinish(TweenAlpha twAlpha)
    {
        if (pveLevelDynamic.GetList().Count > 0)
        {
            RemoveDynamic();
        }
    }

    private void OnEnterWorldClick(CButton button)
    {
        if (button == null)
        {
            return;
        }

        ReturnInWorld();
    }

    private void OnPveToWorldAlphaFinish()
    {
        Close();
    }

    /// <summary>
    /// Picks the box from the button name: the first of "1", "2", "3" found in it wins, and a name
    /// with none leaves the text argument empty and opens the popup without reward items.
    /// </summary>
    private void OnStarBoxClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
        string s = string.Empty;
        if (button.ElementName.Contains("1"))
        {
            s = "30";
            this.SetPopupReward(0);
        }
        else if (button.ElementName.Contains("2"))
        {
            s = "60";
            this.SetPopupReward(1);
        }
        else if (button.ElementName.Contains("3"))
        {
            s = "90";
            this.SetPopupReward(2);
        }
        // The box's star threshold is inserted into the popup tip text.
        this.popuptips.Text = CGUITextLoader.GetTextS(9999391u, s);
        this.mPopup.SetActive(true);
    }

    /// <summary>
    /// Remembers the box index for the claim button and adds one reward entry per config pair; an
    /// index outside 0 to 2 leaves the list empty.
    /// </summary>
    private void SetPopupReward(uint index)
    {
        this.m_BoxIndex = index;
        List<List<uint>> rewardL = new List<List<uint>>();
        switch (index)
        {
            case 0:
                rewardL = m_RewardLoader.GetBox1List();
                break;
            case 1:
                rewardL = m_RewardLoader.GetBox2List();
                break;
            case 2:
                rewardL = m_RewardLoader.GetBox3List();
                break;
            default:
                break;
        }

        // Each pair passes element 1 before element 0 to the component.
        for (int i = 0, max = rewardL.Count; i < max; i++)
        {
            ChapterRewardComponent component = new ChapterRewardComponent(rewardDynamic, i, rewardL[i][1],rewardL[i][0]);
        }
    }

    /// <summary>
    /// Hides the popup and sets each of the three boxes from the player's box state: false disables
    /// the box with its "02" sprite, true enables it with its "01" sprite.
    /// </summary>
    public void RefreshChapterReward()
    {
        this.mPopup.SetActive(false);
        if (!SingletonObject<CPlayer>.GetInst().GetChapterBoxOpened((int)uCurrentChapter, 0))
        {
            this.Star1Box.Enabled = false;
            Star1Box.MySprite.spriteName = "45000102";
        }
        else
        {
            this.Star1Box.Enabled = true;
            Star1Box.MySprite.spriteName = "45000101";
        }
        if (!SingletonObject<CPlayer>.GetInst().GetChapterBoxOpened((int)uCurrentChapter, 1))
        {
            this.Star2Box.Enabled = false;
            Star2Box.MySprite.spriteName = "45000202";
        }
        else
        {
            this.Star2Box.Enabled = true;
            Star2Box.MySprite.spriteName = "45000201";
        }
        if (!SingletonObject<CPlayer>.GetInst().GetChapterBoxOpened((int)uCurrentChapter, 2))
        {
            this.Star3Box.Enabled = false;
            Star3Box.MySprite.spriteName = "45000302";
        }
        else
        {
            this.Star3Box.Enabled = true;
            Star3Box.MySprite.spriteName = "45000301";
        }
    }

    private void OnGetRewardClick(CButton button = null)
    {
        // Box number is sent one-based; both chapter and box are cast to byte, so values above 255
        // wrap.
        SingletonObject<CPlayer>.GetInst().RequestGetChapterReward((byte)uCurrentChapter, (byte)(m_BoxIndex + 1));
    }

    /// <summary>
    /// Clears the reward items so the next box click starts from an empty list.
    /// </summary>
    private void OnClosePopUpClick(CButton button = null)
    {
        this.rewardDynamic.ClearItem();
        this.mPopup.SetActive(false);
    }

    private void OnEnterHomeClick(CButton button)
    {
        if (button == null)
        {
            return;
        }

        ReturnInHome();
    }

    private void OnAddPowerClick(CButton button)
    {
        if (button == null)
        {
            return;
        }

        AddPower();
    }

    public CDynamicComponent GetPveDynamic()
    {
        return pveLevelDynamic;
    }

    /// <summary>
    /// Setting the chapter recomputes the drag and clamp bounds and copies the chapter into
    /// LastChapter; set it before SetCamera so the bounds and level lists match.
    /// </summary>
    public uint CurrentChapter
    {
        get
        {
            return uCurrentChapter;
        }
        set
        {
            uCurrentChapter = value;
            // Returns the chapter size and writes its center by reference.
            size = CBattlePVELoader.GetChapterBounds(uCurrentChapter, ref center);
            LastChapter = uCurrentChapter;
        }
    }

    public uint LastChapter
    {
        get
        {
            return uLastChapter;
        }
        set
        {
            uLastChapter = value;
        }
    }

    public Dictionary<uint, Vector3> LevelPostion
    {
        get
        {
            return this.levelPostion;
        }
    }

    /// <summary>
    /// Binds the scene camera, adding an EasyDragCamera when missing, and disables two-finger
    /// gestures.
    /// </summary>
    public void SetCamera(GameObject cam)
    {
        cameraObj = cam;
        camera = cameraObj.GetComponent<Camera>();

        dragCamera = cameraObj.GetComponent<EasyDragCamera>();

        if (dragCamera == null)
        {
            dragCamera = cameraObj.AddComponent<EasyDragCamera>();
        }

        // Local start position used by ReturnInHome.
        cameraStartPos = cameraObj.transform.localPosition;
        EasyTouch.SetEnable2FingersGesture(false);

        dragCamera.SetBounds(center, size);

        // Must run after the camera is bound, since it reads its pose and Camera component.
        RefreshLevelPosition();
    }

    public Camera GetCamera()
    {
        return camera;
    }

    /// <summary>
    /// Returns Vector3.zero for an id that has no recorded marker, as TryGetValue leaves the
    /// default.
    /// </summary>
    public Vector3 PvePostion(uint pveID)
    {
        Vector3 pos = Vector3.zero;
        this.levelPostion.TryGetValue(pveID, out pos);
        return pos;
    }

    public uint JumpPveID
    {
        get
        {
            return jumpPveID;
        }
        set
        {
            jumpPveID = value;
        }
    }
}
