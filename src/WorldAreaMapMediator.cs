/*
 * Shows a world map of 15 areas. On Open it loads a colour-key texture and refreshes the currency
 * labels, lock icons, star counts and progress bars up to the player's current chapter. While the
 * panel is open and no pop-up or VIP panel is showing, Update maps a held left mouse button to a
 * texture pixel and matches its colour against the area colour table to pick and highlight
 * areaIndex. Releasing the button after an area press calls OnBattleArea. It either shows a locked
 * tip, fades the panel out back to the last chapter, or releases the current scene and starts that
 * PVE chapter.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[LuaCallCSharp][Hotfix]
public class WorldAreaMapMediator : BaseMediator
{

    /// <summary>
    /// Sets the size of every per-area array. InitAreaColor adds exactly this many colours, and
    /// SetAreaType indexes areaColors up to passedAreaIcon.Length.
    /// </summary>
    public const int areaCount = 15;

    Texture2D worldColorTex;
    CUITexture worldColorBG;
    CLabel diamondCountLabel;
    CLabel powerCount;
    CButton addPowerButton;
    CLabel coinCount;
    CButton closeButton;
    CSprite[] lockIconSprite;
    CSprite[] passedAreaIcon;
    CSprite[] currentAreaIcon;
    CSprite[] areaNameIcon;
    CSprite[] areaProgress;
    CLabel[] areaStarCount;
    GameObject[] areaStarObj;
    Vector3[] areaParentPos;
    GameObject cameraObj;
    List<Color> areaColors = new List<Color>();
    /// <summary>
    /// True means the area can be entered. SetCurChapter sets indexes 0 through curChapter-1 to
    /// true and the rest to false.
    /// </summary>
    bool[] areaLock = new bool[areaCount];
    Dictionary<uint, Vector3> chapterCameraPosition = new Dictionary<uint, Vector3>();
    GameObject allStarObje;
    TweenColor[] twColor;

    enum MouseInputType
    {
        NormalType,
        HoverType,
        PrassType,
    }
    float scale;
    float curWidht;
    float curHeight;
    /// <summary>
    /// Screen rectangle of the scaled map, centred on screen and computed in AddEvent. Presses
    /// outside it are ignored.
    /// </summary>
    Rect mapRect = new Rect();
    //判定越界
    int maxLevel = 38;


    stPlayerInfo playerInfo;

    protected UIScrollNumber VigorUiScroll;
    /// <summary>
    /// -1 means no area is picked; otherwise it is a 0-based area index. SetCurChapter also sets it
    /// to the current chapter minus one.
    /// </summary>
    int areaIndex = -1;
    /// <summary>
    /// Compared against the pixel colour after its RGB has been multiplied by 255 and its alpha
    /// left as is, so it matches a fully transparent white pixel.
    /// </summary>
    Color emptyArea = new Color(255, 255, 255, 0);
    uint curChapter;
    /// <summary>
    /// Gates all mouse handling in Update. It is cleared while prompts or scene changes run and set
    /// again when they end.
    /// </summary>
    bool chackMouse = false;
    bool mouseUp;
    bool mouseLeftPrass;
    /// <summary>
    /// Set by SetAreaType when a pressed pixel matches an area colour. It is consumed on mouse
    /// release so OnBattleArea fires once per press.
    /// </summary>
    bool prassIsArea = false;
    public override void Open()
    {
        base.Open();
        // The load finishes later. Until OnTextureColorCompelet stores the texture, worldColorTex
        // stays null and presses do nothing.
        LoadHelp.LoadObject("world",
           "resources/uiresources/texture/2dmapcolour.tex",
           ThreadPriority.High, OnTextureColorCompelet);
        RefreshWorldMap();
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        InitAreaColor();
        scale = MyAnchorCamera.resolutionScale;
        // Example: with scale 1.5 on a 1920x1080 screen, the map is 1704x960 and its offset is
        // (108, 60).
        curWidht = 1136 * scale;
        curHeight = 640 * scale;
        float ox = (Screen.width - curWidht) / 2;
        float oy = (Screen.height - curHeight) / 2;
        mapRect = new Rect(ox, oy, curWidht, curHeight);


        worldColorBG = panel.GetElementBase("(Texture)mapcolor") as CUITexture;
        worldColorBG.SetActive(false);
        diamondCountLabel = panel.GetElementBase("(Label)star") as CLabel;
        powerCount = panel.GetElementBase("(Label)enargy") as CLabel;
        addPowerButton = panel.GetElementBase("(Button)addenargy") as CButton;
        coinCount = panel.GetElementBase("(Label)sweepticket") as CLabel;
        closeButton = panel.GetElementBase("(Button)fanhui") as CButton;
        addPowerButton.SetClickDelegate(OnAddPowerClick);
        closeButton.SetClickDelegate(OnCloseButton);


        lockIconSprite = new CSprite[areaCount];
        passedAreaIcon = new CSprite[areaCount];
        currentAreaIcon = new CSprite[areaCount];
        areaNameIcon = new CSprite[areaCount];
        areaProgress = new CSprite[areaCount];
        areaStarCount = new CLabel[areaCount];
        twColor = new TweenColor[areaCount];
        areaStarObj = new GameObject[areaCount];
        areaParentPos = new Vector3[areaCount];

        for (int i = 0; i < areaCount; i++)
        {
            lockIconSprite[i] = panel.GetElementBase("(Sprite)lock" + (i + 1)) as CSprite;
            passedAreaIcon[i] = panel.GetElementBase("(Sprite)1_" + (i + 1)) as CSprite;
            currentAreaIcon[i] = panel.GetElementBase("(Sprite)2_" + (i + 1)) as CSprite;
            areaNameIcon[i] = panel.GetElementBase("(Sprite)name" + (i + 1)) as CSprite;
            areaProgress[i] = panel.GetElementBase("(Sprite)starplan_" + (i + 1)) as CSprite;
            twColor[i] = passedAreaIcon[i].ElementObj.GetComponent<TweenColor>();
            areaStarCount[i] = panel.GetElementBase("(Label)levelstarnumber_" + (i + 1)) as CLabel;
            areaParentPos[i] = passedAreaIcon[i].ElementObj.transform.parent.localPosition;
            areaParentPos[i].y += currentAreaIcon[i].GetSpriteSize().y / 2;
            // Some areas may have no star label. Each found label's container is hidden here, and
            // allStarObje later shows the shared parent. That parent is taken from the first
            // area's label, so that label must exist.
            if (areaStarCount[i] != null)
            {
                areaStarObj[i] = areaStarCount[i].ElementObj.transform.parent.gameObject;
                areaStarObj[i].SetActive(false);
            }

        }
        chackMouse = true;
        allStarObje = areaStarCount[0].ElementObj.transform.parent.parent.gameObject;
    }

    public override void Update()
    {
        base.Update();
        // Skipping the whole block while the pop-up frame or VIP panel is open keeps clicks on
        // those panels from picking map areas.
        if (IsOpen && chackMouse && !SingletonObject<PopFrameMediator>.GetInst().IsOpen && !SingletonObject<VIPMediator>.GetInst().IsOpen)
        {
            // GetMouseButton stays true on every frame the button is held, so picking and
            // highlighting repeat while dragging. GetMouseButtonUp is true only on the release
            // frame.
            mouseLeftPrass = Input.GetMouseButton(0);
            mouseUp = Input.GetMouseButtonUp(0);
            if (mouseLeftPrass)
            {
                Vector3 mousePos = Input.mousePosition;
                mousePos.z = 0;

                if (!mapRect.Contains(mousePos))
                {
                    return;
                }

                if (worldColorTex != null)
                {
                    // Converts screen pixels to texture pixels by removing the map offset and
                    // dividing by scale. Example: scale 1.5 with offset (108, 60) turns a click at
                    // (858, 420) into the offset (750, 360) and the texel (500, 240).
                    float xOffset = (int)(mousePos.x - (Screen.width - curWidht) / 2);
                    float yOffset = (int)(mousePos.y - (Screen.height - curHeight) / 2);
                    int xx = (int)(xOffset / (scale));
                    int yy = (int)(yOffset / (scale));
                    Color areaType = worldColorTex.GetPixel(xx, yy);
                    // GetPixel gives channels from 0 to 1. Scaling RGB by 255 puts them on the
                    // same 0 to 255 range as areaColors.
                    areaType.r *= 255;
                    areaType.g *= 255;
                    areaType.b *= 255;
                    if (mouseLeftPrass)
                    {
                        SetAreaType(areaType, MouseInputType.PrassType);
                        // Highlights only a valid, unlocked area on a non-empty pixel. The loop
                        // below then hides every other highlight, so at most the picked one stays
                        // visible.
                        if (areaIndex >= 0 && areaIndex < areaCount && areaType!=emptyArea&& areaLock[areaIndex])
                        {
                            currentAreaIcon[areaIndex].SetActive(true);
                        }
                        for (int i = 0, imax = currentAreaIcon.Length; i < imax; i++)
                        {
                            if (i == areaIndex)
                            {
                                continue;
                            }
                            if (currentAreaIcon[i].IsActive())
                            {
                                currentAreaIcon[i].SetActive(false);
                            }

                        }
                    }
                }
            }
            ////////////////////////////////点击Mouse时释放
            if (mouseUp && prassIsArea)
            {
                // The selection is sent to OnBattleArea and then cleared to -1. Highlights are
                // hidden here only for indexes 0 through 11; the last three areas keep theirs.
                prassIsArea = false;
                OnBattleArea(areaIndex);
                if (areaIndex >= 0 && areaIndex < areaCount - 3)
                {
                    currentAreaIcon[areaIndex].SetActive(false);
                }
                areaIndex = 255;
                areaIndex = -1;

            }
            else if (mouseUp && !prassIsArea)//////////////鼠标放开抬起时  
            {
                // A release that did not start on an area only hides the current highlight, under
                // the same index limit as above.
                if (areaIndex >= 0 && areaIndex < areaCount - 3)
                {
                    currentAreaIcon[areaIndex].SetActive(false);
                }
            }
        }



    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
        LoadHelp.RemoveObject("resources/other/2dmapcolour.tex");
    }


    /// <summary>
    /// List order defines the area index: entry i is the key colour for area i. Values are on the 0
    /// to 255 scale, and SetAreaType matches them against scaled pixels with a tolerance of 30 per
    /// channel.
    /// </summary>
    private void InitAreaColor()
    {
        Color firstArea = new Color(0, 72, 16, 1);// 第一个海域地形颜色;
        Color secondArea = new Color(12, 24, 147, 1); //第二个海域地形颜色;
        Color thirdArea = new Color(255, 255, 0, 1);  //第三个海域地形颜色;
        Color fourthArea = new Color(255, 133, 0, 1); // 第四个海域地形颜色;
        Color fifthArea = new Color(143, 143, 143, 1); //第五个海域地形颜色;
        Color sixthArea = new Color(255, 255, 255, 1); //第六个海域地形颜色;
        Color seventhArea = new Color(0, 255, 90, 1); //第七个海域地形颜色;
        Color eighthArea = new Color(32, 114, 255, 1); //第八个海域地形颜色;
        Color ninthArea = new Color(96, 255, 235, 1); //第九个海域地形颜色;
        Color tenththArea = new Color(122, 0, 255, 1); //第十个海域地形颜色;
        Color eleventhArea = new Color(222, 0, 255, 1); //第十一个海域地形颜色;
        Color twelfthArea = new Color(154, 155, 99, 1); //第十二个海域地形颜色;
        Color thirteenthArea = new Color(-254, -254, -254, 1); //第十三个海域地形颜色;
        Color fourteenArea = new Color(-255, -156, -125, 1); //第十四个海域地形颜色;
        Color fifteenArea = new Color(255, 12, 0, 1); //第十五个海域地形颜色;
        areaColors.Clear();
        areaColors.Add(firstArea);
        areaColors.Add(secondArea);
        areaColors.Add(thirdArea);
        areaColors.Add(fourthArea);
        areaColors.Add(fifthArea);
        areaColors.Add(sixthArea);
        areaColors.Add(seventhArea);
        areaColors.Add(eighthArea);
        areaColors.Add(ninthArea);
        areaColors.Add(tenththArea);
        areaColors.Add(eleventhArea);
        areaColors.Add(twelfthArea);
        areaColors.Add(thirteenthArea);
        areaColors.Add(fourteenArea);
        areaColors.Add(fifteenArea);
    }

    private void RefreshWorldMap()
    {

        int testIndex = 0;
        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        SetCurChapter();
        diamondCountLabel.Text = StrHelper.ToNumber(playerInfo.uiDiamond);
        int curLevelCount = 0;
        int allLevelCount = 0;
        closeButton.Enabled = true;
        powerCount.Text = playerInfo.uiCurVigor.ToString() + "/" + playerInfo.uiMaxVigor.ToString();
        coinCount.Text = StrHelper.ToNumber(playerInfo.uiGoldCoin);

        // Each unlocked chapter gets its star count and a fill of stars over total; for example,
        // 12 of 30 stars gives 0.4. Only the current (last) chapter keeps its colour tween
        // running. Earlier chapters stop the tween and hide their highlight.
        for (uint i = 0; i < curChapter; i++)
        {
            testIndex = (int)i;
            // GetChapterStar takes a 1-based chapter number and writes that chapter's total into
            // allLevelCount through ref.
            curLevelCount = CBattlePVELoader.GetChapterStar(i + 1, ref allLevelCount);
            areaStarCount[i].Text = curLevelCount.ToString();
            float barValue = curLevelCount * 1f / allLevelCount;
            areaProgress[i].SetFillAmount(barValue);

            if (i == curChapter - 1)
            {
                lockIconSprite[i].SetActive(false);
                twColor[i].enabled = true;
                continue;

            }
            lockIconSprite[i].SetActive(false);
            currentAreaIcon[i].SetActive(false);
            twColor[i].enabled = false;
        }
        // Every area from curChapter up to the last one is greyed, shows its lock, stops its tween
        // and has an empty progress bar.
        for (int i = (int)curChapter, imax = areaCount; i < imax; i++)
        {
            passedAreaIcon[i].SetGrayMapscale(true);
            lockIconSprite[i].SetActive(true);
            twColor[i].enabled = false;
            areaProgress[i].SetFillAmount(0);

        }

        allStarObje.SetActive(true);
        chackMouse = true;
    }

    private void SetCurChapter()
    {
        curChapter = SingletonObject<CPlayer>.GetInst().GetCurPveChapter();
        // Clamping to at least 1 keeps the first area unlocked and areaIndex at 0 or above.
        // Example: chapter 3 gives areaIndex 2 and unlocks areas 0 through 2.
        if (curChapter < 1)
        {
            curChapter = 1;
        }

        areaIndex = ((int)curChapter) - 1;
        for (int i = 0; i < areaLock.Length; i++)
        {
            areaLock[i] = false;
        }
        for (int i = 0; i <= areaIndex; i++)
        {
            areaLock[i] = true;
        }

    }
    private void OnBattleArea(int index)
    {
        
        // Both -1 and 255 mean no selection.
        if (index == -1||index == 255)
        {
            return;
        }
        // For a locked area, a red tip is shown, built from a text entry chosen by the area index,
        // and the method returns without changing chapters.
        if (!areaLock[index])
        {

            chackMouse = false;
            string str = CGUITextLoader.GetTextS(9000029, CGUITextLoader.GetText((uint)(9931002 + index)));
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(str, Color.red);
            chackMouse = true;
            return;
        }
        closeButton.Enabled = false;
        areaIndex = index;
        uint chapter = (uint)(index + 1);
        BattlePVELevelMediator battle = SingletonObject<BattlePVELevelMediator>.GetInst();
        battle.tweenType = eTweenCameraType.WorldTween;

        // In the WorldMap state, choosing the chapter BattlePVELevelMediator last showed does not
        // reload it. The panel instead fades from 1 to 0.3 over 0.8 s, and the fade's finish
        // handler closes the panel and sets the WorldMap state. A LastChapter of 0 means there is
        // no such chapter.
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.WorldMap
            && chapter == battle.LastChapter && battle.LastChapter != 0)
        {


            WorldPanelTweenAphla(1f, 0.3f, 0.8f);
            chackMouse = false;
            return;
        }
        // The id passed to InitPve is offset by the area index.
        uint uid = (uint)(10010006 + index);

        battle.CurrentChapter = chapter;
        // In the 2D map state, the PVE chapter is started before HomeScene is released. In the
        // WorldMap state below, WorldMapScene is released first. Mouse input stays off in both
        // cases.
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.WorldMap2D)
        {
            SingletonObject<CPlayer>.GetInst().InitPve(uid);
            SingletonObject<HomeScene>.GetInst().Release();
            chackMouse = false;

        }
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.WorldMap)
        {
            SingletonObject<WorldMapScene>.GetInst().Release();
            SingletonObject<CPlayer>.GetInst().InitPve(uid);
            chackMouse = false;
        }


    }

    private void SetAreaType(Color aColor, MouseInputType type = MouseInputType.NormalType)
    {

        // A transparent pixel matches no area and leaves areaIndex and prassIsArea unchanged.
        if (aColor.a==0)
        {
            return;
        }
        // Every channel must differ by less than 30. The loop does not stop at a match, so if
        // several colours match, the last one wins. Example: the pixel (250, 130, 5) matches (255,
        // 133, 0) and gives index 3.
        for (int i = 0; i < passedAreaIcon.Length; i++)
        {
            if (Mathf.Abs(aColor.r - areaColors[i].r) < 30)
            {
                if (Mathf.Abs(aColor.g - areaColors[i].g) < 30)
                {
                    if (Mathf.Abs(aColor.b - areaColors[i].b) < 30)
                    {

                        prassIsArea = true;
                    
                        areaIndex = i;
                    }
                }
            }
        }


    }

    /// <summary>
    /// 仅在进入WorldMapMediator界面之后，重新打开PVEMediator界面

    /// </summary>
    public void WorldPanelReset()
    {
        // Nothing is reset while isFirstOpen is set.
        if (isFirstOpen)
        {
            return;
        }
        panel.LocalPosition = Vector3.zero;
        panel.PanelAlpha = 1;
        chackMouse = true;
    }

    //从pve地图返回到大世界，进行的tween
    public void PveToWorldTweenAphla(float fAphla, float tAphla, float fTime)
    {
        // Opens the panel if needed, then fades it from fAphla to tAphla over fTime. The Remove
        // before Add keeps the finish handler registered only once on a reused tween.
        if (!IsOpen)
        {
            Open();
        }
        TweenAlpha tw = TweenAlpha.Begin(panel.ElementObj, fTime, tAphla);
        tw.from = fAphla;
        tw.to = tAphla;
        EventDelegate.Remove(tw.onFinished, OnPveToWorldTweenAphlaFinish);
        EventDelegate.Add(tw.onFinished, OnPveToWorldTweenAphlaFinish);

    }

    /////     退出关卡
    public void WorldPanelTweenAphla(float fAphla, float tAphla, float fTime)
    {
        TweenAlpha tw = TweenAlpha.Begin(panel.ElementObj, fTime, tAphla);
        tw.from = fAphla;
        tw.to = tAphla;
        // The handler is added as one-shot, so each fade closes the panel and switches state only
        // once.
        EventDelegate.Add(tw.onFinished, OnWorldPanelTweenAphlaFinish, true);


    }

    private void OnWorldPanelTweenAphlaFinish()
    {
        Close();
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.WorldMap);
    }

    private void OnPveToWorldTweenAphlaFinish()
    {

    }
    /// <summary>
    /// 增加体力按钮
    /// </summary>
    public void AddPower()
    {
        stPlayerInfo playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        int buyVigorCount = playerInfo.uiTodayBuyVigorCount;
        // Price is 10 plus 5 for each purchase made today, capped at 50. For example, 3 purchases
        // give 25, and 9 give 55, which becomes 50. The price only appears in the prompt text; the
        // purchase request in BuyVigorFinished uses its own fixed arguments.
        int price = 10 + buyVigorCount * 5;
        if (price > 50)
        {
            price = 50;
        }
        SingletonObject<ShopManager>.GetInst().baseMediator = this;
        string str = CGUITextLoader.GetTextS(9937012, price.ToString());
        // Mouse picking stays off while the prompt is open. BuyVigorFinished turns it back on for
        // both agree and cancel.
        chackMouse = false;
        SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(PopFrameType.buyVigor, str, BuyVigorFinished);
    }

    /// <summary>
    /// 是否使用背包中的钻石购买体力
    /// </summary>
    private void BuyVigorFinished(PopFrameMediator.ClickType mClickType)
    {

        if (mClickType == PopFrameMediator.ClickType.clickAgree)
        {
            SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.Vigor, 82000001, 120);
            chackMouse = true;
        }
        if (mClickType == PopFrameMediator.ClickType.clickCancel)
        {
            chackMouse = true;
        }
    }

    public bool CheckDiamond(int price)
    {
        stPlayerInfo playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        // When the price exceeds the diamonds held, this returns false and shows a shop prompt
        // whose callback opens VIPMediator.
        if (price > playerInfo.uiDiamond)
        {
            string str = CGUITextLoader.GetText(9937014);
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(str, PopFrameType.shopingButton, OnBuyDiamond);
            return false;
        }
        return true;
    }

    private void OnBuyDiamond()
    {
        SingletonObject<VIPMediator>.GetInst().Open();

    }

    private void RefreshMediator()
    {
        RefreshWorldMap();
    }

    public void RefreshVigor()
    {
        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        powerCount.Text = playerInfo.uiCurVigor.ToString() + "/" + playerInfo.uiMaxVigor.ToString();
    }
    public void RefreshCoin()
    {
        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        coinCount.Text = StrHelper.ToNumber(playerInfo.uiGoldCoin);
    }
    public void RefreshDiamond()
    {
        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        diamondCountLabel.Text = StrHelper.ToNumber(playerInfo.uiDiamond);
    }
    #region 页面回调

    /// <summary>
    /// 关闭按钮回调
    /// </summary>
    /// <param name="button"></param>
    private void OnCloseButton(CButton button)
    {
        if (button == null)
        {
            return;
        }

        // The two state checks run one after the other. After the first branch sets Home, the
        // second no longer matches.
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.WorldMap2D)
        {
            Close();
            SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.Home);
        }
        if (SingletonBehaviour<ClientMain>.GetInst().GetCurrentState() == eGameState.WorldMap)
        {
            Close();
            SingletonObject<BattlePVELevelMediator>.GetInst().CloseReset();
            // Clearing LastChapter stops a later selection from taking the fade shortcut in
            // OnBattleArea.
            SingletonObject<BattlePVELevelMediator>.GetInst().LastChapter = 0;
            SingletonObject<WorldMapScene>.GetInst().Release();
            SingletonObject<CPlayer>.GetInst().InitHome();
        }
    }




    private void OnTextureColorCompelet(string intern, UnityEngine.Object assets)
    {
        // A null asset leaves worldColorTex null, so presses on the map continue to be ignored.
        if (assets == null)
        {
            return;
        }
        worldColorTex = assets as Texture2D;
        worldColorBG.texture = worldColorTex;
    }

    private void OnAddPowerClick(CButton button)
    {
        if (button == null)
        {

            return;

        }
        AddPower();
    }
    #endregion

    public int AreaIndex()
    {
        // Returns the current selection, or -1 when none is picked.
        return areaIndex;
    }


    public void SetCamera(GameObject cam)
    {
        cameraObj = cam;
    }
}
