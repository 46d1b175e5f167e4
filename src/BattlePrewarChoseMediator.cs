/*
 * Drives the pre-battle panel for one PVE level. AddEvent binds the widgets and handlers, and
 * SetBattlePVE loads the level and the player's record for it. SetTypeSprite and then
 * SetBattlePveInfo turn that record into lit stars, unlocked tiers, a preselected tier, cost,
 * targets, rewards and the mop-up button state. The selected tier is kept in battlePveMapID and
 * pveType; the checkbox handlers change these fields, and OnEnterLevelClick and OnMopUpClick send
 * them onward. Opening blurs the UI camera and closing puts fog of war back on the world camera,
 * while the partner and friend slots are redrawn on each Show call and in SetBattlePVE.
 */
using Microsoft.Win32;
using Protocol;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No), Hotfix(HotfixFlag.Stateless)]
public class BattlePrewarChoseMediator : BaseMediator
{
  private CButton enterLevel;
  private CLabel levelName;
  private CLabel levelInfo;
  private CLabel goldReward;
  private CLabel diamondReward;
  private CSprite diamondRewardIcon;
  private CSprite normalLock;
  private CSprite difficultyLock;
  private CSprite hellLock;
  private CSprite normalUnLock;
  private CSprite difficultyUnLock;
  private CSprite hellUnLock;
  private CCheckbox normalCheck;
  private CCheckbox difficultyCheck;
  private CCheckbox hellCheck;
  private CLabel useResource;
  /// <summary>
  /// Label filled in SetBattlePveInfo from the scene's times limit.
  /// </summary>
  private CLabel shengyutiaozhan;
  private CButton mopUPButton;
  private GameObject normalLockObj;
  private GameObject difficultyLockObj;
  private GameObject hellLockObj;
  private GameObject normalUnLockObj;
  private GameObject difficultyUnLockObj;
  private GameObject hellUnLockObj;
  /// <summary>
  /// Selected tier. It starts at Normal_Battle, ResetTypeSprite sets it back to that, and then
  /// SetTypeSprite or the checkbox handlers move it up. It is sent as a uint with the enter
  /// request.
  /// </summary>
  private BattlePVEType pveType = BattlePVEType.Normal_Battle;
  /// <summary>
  /// Gate flags read by OnDifficultyChange and OnHellChange. ResetTypeSprite sets both to true and
  /// SetTypeSprite clears them from the star record.
  /// </summary>
  private bool diffcultyLocked = true;
  private bool hellLocked = true;
  /// <summary>
  /// World point the panel follows in UpdatePosition; Close resets it to zero.
  /// </summary>
  private Vector3 pvePosition = new Vector3(0, 0, 0);
  private CBattlePVELoader battlePVE;
  /// <summary>
  /// Scene ID of the selected tier. It is used to look up cost, name, targets and rewards, and it
  /// is sent when entering or sweeping.
  /// </summary>
  private uint battlePveMapID;
  private Camera worldCamera;
  /// <summary>
  /// The player's record for this level, or default (uiKey 0) when no entry matched, which
  /// SetTypeSprite treats as no stars.
  /// </summary>
  private sBattleInfo curBattleInfo;
  /// <summary>
  /// Cost of the selected scene, compared with current vigor before entering. It keeps its previous
  /// value if the scene lookup fails.
  /// </summary>
  private float usePower;
  /// <summary>
  /// UI camera that receives the blur on Open; AddEvent finds it by scene path.
  /// </summary>
  private Camera imageCamera;
  private CButton m_cbClose;
  public BattlePrewarChoseMediator()
  {
  }
  public override void Open()
  {
    base.Open();
    this.Show(true);
    // The blur stays on the UI camera while this panel is up, and Close swaps the world camera
    // back to fog of war.
    SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(this.imageCamera, eImageEffect.FastBlur, 0);
    SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3f, 0.25f);
    // Clears any friend chosen earlier, so a later enter request uses the default friend's player
    // ID unless a new friend is picked. Show already ran above, so the friend slot is only redrawn
    // on the next Show or SetBattlePVE.
    SingletonObject<FriendManager>.GetInst().SetFightFriend(default(stFriendInfo));
    // During the first-chapter guide, the enter button is handed to the guide with
    // OnEnterLevelClick as its click action.
    if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstChapter))
    {
        SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, ClickDelegate>(this.enterLevel.ElementObj, new ClickDelegate(this.OnEnterLevelClick)), this, false, false, 1);
    }
  }

  /// <summary>
  /// Looks up the widgets by their panel names and wires the handlers. Show, SetTypeSprite and the
  /// Set*Grounp methods use these fields, so they rely on AddEvent having run.
  /// </summary>
  protected override void AddEvent()
  {
    base.AddEvent();
    this.enterLevel = (this.panel.GetElementBase("(Button)level") as CButton);
    this.levelName = (this.panel.GetElementBase("(Label)title") as CLabel);
    this.levelInfo = (this.panel.GetElementBase("(Label)levelstate") as CLabel);
    this.goldReward = (this.panel.GetElementBase("(Label)reward2") as CLabel);
    this.diamondReward = (this.panel.GetElementBase("(Label)reward3") as CLabel);
    this.diamondRewardIcon = (this.panel.GetElementBase("(Sprite)reward3") as CSprite);
    this.m_cbClose = (this.panel.GetElementBase("(Button)Close") as CButton);
    // The close button is made full-screen and routed to CloseThis, which refuses to close while
    // the sweep panel is open.
    this.m_cbClose.SetFullScreenButton();
    m_cbClose.SetClickDelegate(new ClickDelegate(CloseThis));

    // allObj, the close button's parent, is the object that Show toggles.
    this.allObj = m_cbClose.ElementObj.transform.parent.gameObject;
    this.normalLock = (this.panel.GetElementBase("(Sprite)easylock") as CSprite);
    this.difficultyLock = (this.panel.GetElementBase("(Sprite)normallock") as CSprite);
    this.hellLock = (this.panel.GetElementBase("(Sprite)hardlock") as CSprite);
    this.normalUnLock = (this.panel.GetElementBase("(Sprite)easyicon") as CSprite);
    this.difficultyUnLock = (this.panel.GetElementBase("(Sprite)normalicon") as CSprite);
    this.hellUnLock = (this.panel.GetElementBase("(Sprite)hardicon1") as CSprite);
    this.normalCheck = (this.panel.GetElementBase("(Toggle)1easy") as CCheckbox);
    this.difficultyCheck = (this.panel.GetElementBase("(Toggle)2normal") as CCheckbox);
    this.hellCheck = (this.panel.GetElementBase("(Toggle)3hard") as CCheckbox);
    this.useResource = (this.panel.GetElementBase("(Label)enargnumber") as CLabel);
    this.shengyutiaozhan = (this.panel.GetElementBase("(Label)shengyu") as CLabel);
    this.mopUPButton = (this.panel.GetElementBase("(Button)mopup") as CButton);
    this.mopUPButton.SetClickDelegate(new ClickDelegate(this.OnMopUpClick));
    // Lock and unlock state is toggled on each sprite's parent object, not on the sprite itself.
    this.normalLockObj = this.normalLock.ElementObj.transform.parent.gameObject;
    this.difficultyLockObj = this.difficultyLock.ElementObj.transform.parent.gameObject;
    this.hellLockObj = this.hellLock.ElementObj.transform.parent.gameObject;
    this.normalUnLockObj = this.normalUnLock.ElementObj.transform.parent.gameObject;
    this.difficultyUnLockObj = this.difficultyUnLock.ElementObj.transform.parent.gameObject;
    this.hellUnLockObj = this.hellUnLock.ElementObj.transform.parent.gameObject;
    this.enterLevel.SetClickDelegate(new ClickDelegate(this.OnEnterLevelClick));
    this.normalCheck.SetStateChange(new OnCheckBoxStateChange(this.OnNormalChange));
    this.difficultyCheck.SetStateChange(new OnCheckBoxStateChange(this.OnDifficultyChange));
    this.hellCheck.SetStateChange(new OnCheckBoxStateChange(this.OnHellChange));
    this.imageCamera = GameObject.Find("UIRoot(3D)(3)/UICamera").GetComponent<Camera>();
    this.noFriendIcon = (this.panel.GetElementBase("(Sprite)friendadd") as CSprite);
    this.FriendIcon = (this.panel.GetElementBase("(Sprite)friendicon") as CSprite);
    this.FriendName = (this.panel.GetElementBase("(Label)name") as CLabel);
    this.FriendLevel = (this.panel.GetElementBase("(Label)friendlevel") as CLabel);
    this.friendInfo = this.FriendIcon.ElementObj.transform.parent.gameObject;
    // Three star sprites per tier, named full1..full3 with the suffix none, normal or hardstar.
    // All of them start hidden until SetTypeSprite lights them.
    this.fullStarEasy = new CSprite[3];
    for (int i = 0; i < 3; i++)
    {
        this.fullStarEasy[i] = (this.panel.GetElementBase("(Sprite)full" + (i + 1).ToString()) as CSprite);
        this.fullStarEasy[i].SetActive(false);
    }
    this.fullStarNormal = new CSprite[3];
    for (int j = 0; j < 3; j++)
    {
        this.fullStarNormal[j] = (this.panel.GetElementBase("(Sprite)full" + (j + 1).ToString() + "normal") as CSprite);
        this.fullStarNormal[j].SetActive(false);
    }
    this.fullStarHard = new CSprite[3];
    for (int k = 0; k < 3; k++)
    {
        this.fullStarHard[k] = (this.panel.GetElementBase("(Sprite)full" + (k + 1).ToString() + "hardstar") as CSprite);
        this.fullStarHard[k].SetActive(false);
    }
    // Condition labels start visible, while their frame and check sprites start hidden.
    this.conditions = new CLabel[3];
    for (int l = 0; l < 3; l++)
    {
        this.conditions[l] = (this.panel.GetElementBase("(Label)condition" + (l + 1).ToString()) as CLabel);
        this.conditions[l].SetActive(true);
    }
    this.conditionsframe = new CSprite[3];
    for (int m = 0; m < 3; m++)
    {
        this.conditionsframe[m] = (this.panel.GetElementBase("(Sprite)condition" + (m + 1).ToString()) as CSprite);
        this.conditionsframe[m].SetActive(false);
    }
    this.conditionsRight = new CSprite[3];
    for (int l = 0; l < 3; l++)
    {
        this.conditionsRight[l] = (this.panel.GetElementBase("(Sprite)conditioncheck" + (l + 1).ToString()) as CSprite);
        this.conditionsRight[l].SetActive(false);
    }
    this.PartnerSelectButton = (this.panel.GetElementBase("(Button)partner") as CButton);
    this.PartnerSelectButton.SetClickDelegate(new ClickDelegate(this.OnPartnerClick));
    this.PartnerIcon = (this.panel.GetElementBase("(Sprite)partnericon") as CSprite);
    this.NoPartnerIcon = (this.panel.GetElementBase("(Sprite)partneradd") as CSprite);
    this.m_partnerObj = this.PartnerIcon.ElementObj.transform.parent.gameObject;
    this.PartnerName = (this.panel.GetElementBase("(Label)partnername") as CLabel);
    this.PartnerLevel = (this.panel.GetElementBase("(Label)partnerlevel") as CLabel);
    this.FriendSelectButton = (this.panel.GetElementBase("(Button)friend") as CButton);
    this.FriendSelectButton.SetClickDelegate(new ClickDelegate(this.OnFriendClick));
  }
  public override void Update()
  {
    base.Update();
  }
  /// <summary>
  /// Hides or shows the panel content without closing the mediator. The partner and friend slots
  /// are redrawn either way, and each redraw is skipped when the mediator is not open.
  /// </summary>
  public void Show(bool show = true)
  {
    this.allObj.SetActive(show);
    this.SetFriendGrounp();
    this.SetPartnerGrounp();
  }
  public override void UpdatePanel()
  {
    base.UpdatePanel();
  }
  /// <summary>
  /// Handler for the full-screen close. It does nothing while the sweep panel is open, because
  /// OnMopUpClick only hides this panel and opens the sweep over it.
  /// </summary>
  private void CloseThis(CButton source = null)
  {
    if (SingletonObject<FightSweepMediator>.GetInst().IsOpen)
    {
      return;
    }
    Close(null);
  }
  /// <summary>
  /// The IsOpen guard stops a second call from reapplying fog of war. The method puts the
  /// fog-of-war effect back on the world camera in place of the blur, closes, and then clears the
  /// follow position.
  /// </summary>
  public override void Close(CButton source = null)
  {
    if (!this.IsOpen)
    {
      return;
    }
    SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(SingletonObject<CCamera>.GetInst().GetCamera(), eImageEffect.FogOfWar, 0);
    SingletonObject<WorldMapScene>.GetInst().SetFogOfWar();
    base.Close(source);
    this.pvePosition = Vector3.zero;
  }
  /// <summary>
  /// Projects pvePosition through worldCamera and maps it onto a 1136x640 panel space with y
  /// growing downward. Example: on a 1920x1080 screen, screen point (960, 270) flips to (960, 810),
  /// giving ratios (0.5, 0.75) and panel position (568, 480). Nothing happens until SetCamera has
  /// been called.
  /// </summary>
  public void UpdatePosition()
  {
    if (this.worldCamera != null)
    {
      Vector3 vector = new Vector3(this.pvePosition.x, this.pvePosition.y, this.pvePosition.z);
      Vector3 vector2 = this.worldCamera.WorldToScreenPoint(vector);
      Vector3 vector3 = new Vector3(vector2.x, (float)Screen.height - vector2.y, vector2.z);
      float num = vector3.x / (float)Screen.width;
      float num2 = vector3.y / (float)Screen.height;
      Vector2 pos = new Vector2(num * 1136f, num2 * 640f);
      this.panel.Position = pos;
    }
  }
  public Vector3 PvePosition
  {
    get
    {
      return this.pvePosition;
    }
    set
    {
      this.pvePosition = value;
    }
  }
  /// <summary>
  /// Starts on the normal tier's scene and takes the first record whose uiKey equals the level's
  /// PVE index, or the default if none matches. It then resets and reapplies tier state before
  /// loading scene info. The order matters because SetTypeSprite may move battlePveMapID to a
  /// higher tier, and SetBattlePveInfo reads that value.
  /// </summary>
  public void SetBattlePVE(uint index)
  {
    this.battlePVE = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(index);
    this.battlePveMapID = this.battlePVE.GetNormalID();
    List<sBattleInfo> battleInfoList = SingletonObject<CPlayer>.GetInst().GetBattleInfoList();
    this.curBattleInfo = default(sBattleInfo);
    for (int i = 0; i < battleInfoList.Count; i++)
    {
      if (battleInfoList[i].uiKey == this.battlePVE.GetPVEIndex())
      {
        this.curBattleInfo = battleInfoList[i];
        break;
      }
    }
    CSceneLoader staticInfo = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(this.battlePveMapID);
    if (staticInfo != null)
    {
      this.useResource.Text = staticInfo.GetCostValue().ToString();
    }
    this.ResetTypeSprite();
    this.SetTypeSprite(this.curBattleInfo);
    this.SetBattlePveInfo();
    this.SetFriendGrounp();
    this.SetPartnerGrounp();
  }
  /// <summary>
  /// Makes the three tier checkboxes behave like a radio group: 0 is normal, 1 is difficulty and 2
  /// is hell. Any other value leaves the boxes unchanged.
  /// </summary>
  private void SetCheckState(byte flag)
  {
    switch (flag)
    {
      case 0:
        this.normalCheck.IsChecked = true;
        this.difficultyCheck.IsChecked = false;
        this.hellCheck.IsChecked = false;
        return;
      case 1:
        this.normalCheck.IsChecked = false;
        this.difficultyCheck.IsChecked = true;
        this.hellCheck.IsChecked = false;
        return;
      case 2:
        this.normalCheck.IsChecked = false;
        this.difficultyCheck.IsChecked = false;
        this.hellCheck.IsChecked = true;
        return;
      default:
        return;
    }
  }
  /// <summary>
  /// Fills at most three condition labels from the target list. Each entry's first value picks the
  /// text (1, 2 or 3), and its second value fills the 2 and 3 texts. Entries of other types take no
  /// slot, and labels past the last filled one keep their earlier text.
  /// </summary>
  private void SetTarget(List<List<uint>> list, string stars)
  {
    int num = 0;
    foreach (List<uint> current in list)
    {
      if (num >= 3)
      {
        break;
      }
      switch (current[0])
      {
        case 1u:
          this.conditions[num].Text = CGUITextLoader.GetText(9970015u);
          num++;
          break;
        case 2u:
          this.conditions[num].Text = CGUITextLoader.GetTextS(9970016u, new object[]
          {
                current[1]
          });
          num++;
          break;
        case 3u:
          this.conditions[num].Text = CGUITextLoader.GetTextS(9970017u, new object[]
          {
                current[1]
          });
          num++;
          break;
      }
    }
  }
  /// <summary>
  /// Sets the baseline before SetTypeSprite: only the normal tier is unlocked and checked, both
  /// lock flags are set, pveType is normal, and mop-up is drawn black. It does not touch
  /// battlePveMapID or the mop-up Enabled flag.
  /// </summary>
  private void ResetTypeSprite()
  {
    this.normalLockObj.SetActive(false);
    this.difficultyLockObj.SetActive(true);
    this.hellLockObj.SetActive(true);
    this.normalUnLockObj.SetActive(true);
    this.difficultyUnLockObj.SetActive(false);
    this.hellUnLockObj.SetActive(false);
    this.diffcultyLocked = true;
    this.hellLocked = true;
    this.SetCheckState(0);
    this.pveType = BattlePVEType.Normal_Battle;
    this.mopUPButton.MySprite.color = Color.black;
  }
  /// <summary>
  /// Reads the record's uiValue as a nine-digit string holding three groups: digits 6-8 for normal,
  /// 3-5 for difficulty and 0-2 for hell, with each "1" counting as one star. A record with uiKey 0
  /// only hides all stars and keeps the reset state.
  /// </summary>
  private void SetTypeSprite(sBattleInfo curBattle)
  {
    if (curBattle.uiKey == 0uL)
    {
      for (int i = 0; i < 3; i++)
      {
        this.fullStarEasy[i].SetActive(false);
      }
      for (int j = 0; j < 3; j++)
      {
        this.fullStarNormal[j].SetActive(false);
      }
      for (int k = 0; k < 3; k++)
      {
        this.fullStarHard[k].SetActive(false);
      }
      return;
    }
    string num;

    // Pads the ToErJin result on the left with zeros and keeps the last nine characters. Example:
    // a result of 1111 becomes 000001111, so normal has 3 stars, difficulty has 1 (digit 5) and
    // hell has 0.
    num = ("000000000" + MyConvert_Convert.ToErJin((int)curBattle.uiValue).ToString()).Substring(MyConvert_Convert.ToErJin((int)curBattle.uiValue).ToString().Length, 9);

    // Lights every star, then hides the ones from the tier's count upward, so a count of 2 leaves
    // stars 0 and 1 showing.
    for (int l = 0; l < 3; l++)
    {
      this.fullStarEasy[l].SetActive(true);
    }
    for (int m = 0; m < 3; m++)
    {
      this.fullStarNormal[m].SetActive(true);
    }
    for (int n = 0; n < 3; n++)
    {
      this.fullStarHard[n].SetActive(true);
    }
    int num2 = 0;
    for (int num3 = 6; num3 < 9; num3++)
    {
      if (num.Substring(num3, 1) == "1")
      {
        num2++;
      }
    }
    for (int num3 = num2; num3 < 3; num3++)
    {
      this.fullStarEasy[num3].SetActive(false);
    }
    num2 = 0;
    for (int num3 = 3; num3 < 6; num3++)
    {
      if (num.Substring(num3, 1) == "1")
      {
        num2++;
      }
    }
    for (int num3 = num2; num3 < 3; num3++)
    {
      this.fullStarNormal[num3].SetActive(false);
    }
    num2 = 0;
    for (int num3 = 0; num3 < 3; num3++)
    {
      if (num.Substring(num3, 1) == "1")
      {
        num2++;
      }
    }
    for (int num3 = num2; num3 < 3; num3++)
    {
      this.fullStarHard[num3].SetActive(false);
    }
    // The three unlock blocks run from lowest to highest, and the last one with any star wins,
    // setting battlePveMapID, pveType and the checked box. Any normal star unlocks difficulty and
    // selects it; any difficulty or hell star unlocks hell and selects it. Mop-up is enabled only
    // if the group just counted has three stars. With the 000001111 example, the hell block runs
    // last on the difficulty count of 1, so hell is selected and mop-up ends disabled.
    num2 = 0;
    for (int num3 = 6; num3 < 9; num3++)
    {
      if (num.Substring(num3, 1) == "1")
      {
        num2++;
      }
    }
    if (num2 > 0)
    {
      this.diffcultyLocked = false;
      this.hellLocked = true;
      this.difficultyUnLockObj.SetActive(true);
      this.difficultyLockObj.SetActive(false);
      this.battlePveMapID = this.battlePVE.GetDifficultyID();
      this.SetCheckState(1);
      this.pveType = BattlePVEType.Difficulty_Battle;
      if (num2 == 3)
      {
        this.mopUPButton.Enabled = true;
        this.mopUPButton.MySprite.color = Color.white;
      }
      else
      {
        this.mopUPButton.Enabled = false;
        this.mopUPButton.MySprite.color = Color.black;
      }
    }
    num2 = 0;
    for (int num3 = 3; num3 < 6; num3++)
    {
      if (num.Substring(num3, 1) == "1")
      {
        num2++;
      }
    }
    if (num2 > 0)
    {
      this.diffcultyLocked = false;
      this.hellLocked = false;
      this.difficultyUnLockObj.SetActive(true);
      this.difficultyLockObj.SetActive(false);
      this.hellUnLockObj.SetActive(true);
      this.hellLockObj.SetActive(false);
      this.battlePveMapID = this.battlePVE.GetHellID();
      this.SetCheckState(2);
      this.pveType = BattlePVEType.Hell_Battle;
      if (num2 == 3)
      {
        this.mopUPButton.Enabled = true;
        this.mopUPButton.MySprite.color = Color.white;
      }
      else
      {
        this.mopUPButton.Enabled = false;
        this.mopUPButton.MySprite.color = Color.black;
      }
    }
    num2 = 0;
    for (int num3 = 0; num3 < 3; num3++)
    {
      if (num.Substring(num3, 1) == "1")
      {
        num2++;
      }
    }
    if (num2 > 0)
    {
      this.diffcultyLocked = false;
      this.hellLocked = false;
      this.difficultyUnLockObj.SetActive(true);
      this.difficultyLockObj.SetActive(false);
      this.hellUnLockObj.SetActive(true);
      this.hellLockObj.SetActive(false);
      this.battlePveMapID = this.battlePVE.GetHellID();
      this.SetCheckState(2);
      this.pveType = BattlePVEType.Hell_Battle;
      if (num2 == 3)
      {
        this.mopUPButton.Enabled = true;
        this.mopUPButton.MySprite.color = Color.white;
      }
      else
      {
        this.mopUPButton.Enabled = false;
        this.mopUPButton.MySprite.color = Color.black;
      }
    }
    // When the camera tween came from a task, the checkbox moves to the tier whose scene ID
    // matches the task's level. battlePveMapID and pveType are not assigned directly here.
    if (SingletonObject<BattlePVELevelMediator>.GetInst().tweenType == eTweenCameraType.FromTask)
    {
      CBattlePVELoader staticInfo = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo((uint)curBattle.uiKey);
      uint levelID = SingletonObject<NpcTaskManager>.GetInst().levelID;
      if (levelID == staticInfo.GetNormalID())
      {
        this.SetCheckState(0);
      }
      else if (levelID == staticInfo.GetDifficultyID())
      {
        this.SetCheckState(1);
      }
      else if (levelID == staticInfo.GetHellID())
      {
        this.SetCheckState(2);
      }
    }
    // The cost label follows whichever tier was chosen above.
    CSceneLoader staticInfo2 = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(this.battlePveMapID);
    if (staticInfo2 != null)
    {
      this.useResource.Text = staticInfo2.GetCostValue().ToString();
    }
  }
  /// <summary>
  /// Refreshes everything that depends on battlePveMapID and pveType: partners, remaining-tries
  /// text, mop-up state, name, description, targets, rewards and cost. If the scene lookup fails,
  /// it only logs and leaves the labels and usePower as they were.
  /// </summary>
  public void SetBattlePveInfo()
  {
    CSceneLoader staticInfo = SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().GetStaticInfo(this.battlePveMapID);
    if (staticInfo != null)
    {
            this.partnerList = SingletonObject<PartnerManager>.GetInst().PartnerSortGS();
            this.SetPartnerGrounp();

      if (staticInfo.GetTimesLimit() == 0)
      {
        this.shengyutiaozhan.Text = CGUITextLoader.GetText(9999064u);
      }
      else
      {
        // Shows the times limit minus the value GetCurBattleLeftTime returns for this scene. A
        // limit of 0 shows a different fixed text instead.
        this.shengyutiaozhan.Text = CGUITextLoader.GetText(9999065u) + (staticInfo.GetTimesLimit() - SingletonObject<CPlayer>.GetInst().GetCurBattleLeftTime(this.battlePveMapID)).ToString();
      }
      uint curBattleStar = SingletonObject<CPlayer>.GetInst().GetCurBattleStar(this.battlePVE.GetKey());
      // Uses the same nine-digit layout as SetTypeSprite, but reads it from GetCurBattleStar for
      // the level key instead of from curBattleInfo.
      string num = ("000000000" + MyConvert_Convert.ToErJin((int)curBattleStar).ToString()).Substring(MyConvert_Convert.ToErJin((int)curBattleStar).ToString().Length, 9);
      int targetStarNum = 0;
      // Mop-up state is rewritten on every loop pass and only the last pass counts, so it ends
      // enabled only when all three digits of the current tier's group are 1.
      switch (this.pveType)
      {
        case BattlePVEType.Normal_Battle:
          for (int i = 6; i < 9; i++)
          {
            if (num.Substring(i, 1) == "1")
            {
              targetStarNum++;
            }
            if (targetStarNum == 3)
            {
              this.mopUPButton.Enabled = true;
              this.mopUPButton.MySprite.color = Color.white;
            }
            else
            {
              this.mopUPButton.Enabled = false;
              this.mopUPButton.MySprite.color = Color.black;
            }
          }
          break;
        case BattlePVEType.Difficulty_Battle:
          for (int i = 3; i < 6; i++)
          {
            if (num.Substring(i, 1) == "1")
            {
              targetStarNum++;
            }
            if (targetStarNum == 3)
            {
              this.mopUPButton.Enabled = true;
              this.mopUPButton.MySprite.color = Color.white;
            }
            else
            {
              this.mopUPButton.Enabled = false;
              this.mopUPButton.MySprite.color = Color.black;
            }
          }
          break;
        case BattlePVEType.Hell_Battle:
          for (int i = 0; i < 3; i++)
          {
            if (num.Substring(i, 1) == "1")
            {
              targetStarNum++;
            }
            if (targetStarNum == 3)
            {
              this.mopUPButton.Enabled = true;
              this.mopUPButton.MySprite.color = Color.white;
            }
            else
            {
              this.mopUPButton.Enabled = false;
              this.mopUPButton.MySprite.color = Color.black;
            }
          }
          break;
      }
      this.levelName.Text = staticInfo.GetSceneName();
      this.levelInfo.Text = staticInfo.GetDescribe();
      // Collects the three digits of the tier whose scene ID matches battlePveMapID. If no tier
      // matches, text stays empty.
      string text = string.Empty;
      if (this.battlePveMapID == this.battlePVE.GetNormalID())
      {
        for (int i = 6; i < 9; i++)
        {
          text += num.Substring(i, 1);
        }
      }
      else
        if (this.battlePveMapID == this.battlePVE.GetDifficultyID())
        {
          for (int i = 3; i < 6; i++)
          {
            text += num.Substring(i, 1);
          }
        }
        else
          if (this.battlePveMapID == this.battlePVE.GetHellID())
          {
            for (int i = 0; i < 3; i++)
            {
              text += num.Substring(i, 1);
            }
          }
      this.SetTarget(staticInfo.GetTargetList(), text);
      List<List<uint>> awardList = staticInfo.GetAwardList();
      // Award entries are read as [id, amount]. Only the two IDs checked here reach the diamond
      // and gold labels, and a later duplicate overwrites an earlier one.
      for (int i = 0; i < awardList.Count; i++)
      {
        if (awardList[i][0] == 41900104u)
        {
          this.diamondReward.Text = awardList[i][1].ToString();
        }
        else
          if (awardList[i][0] == 41900101u)
          {
            this.goldReward.Text = awardList[i][1].ToString();
          }
      }
    }
    else
    {
      MyLog.LogError("the CSceneLoader is null " + base.GetType());
    }
    if (staticInfo != null)
    {
      // usePower is the value OnEnterLevelClick compares against current vigor.
      this.usePower = (float)staticInfo.GetCostValue();
      this.useResource.Text = this.usePower.ToString();
    }
  }
  /// <summary>
  /// Only a box becoming checked has an effect; the callback for a box being unchecked does
  /// nothing.
  /// </summary>
  private void OnNormalChange(CCheckbox button, bool state)
  {
    if (button == null)
    {
      return;
    }
    if (state)
    {
      this.battlePveMapID = this.battlePVE.GetNormalID();
      this.pveType = BattlePVEType.Normal_Battle;
      this.SetBattlePveInfo();
    }
  }
  /// <summary>
  /// If difficulty is locked, the selection snaps back to normal and a red tip is shown. Otherwise
  /// the method switches scene and tier and refreshes.
  /// </summary>
  private void OnDifficultyChange(CCheckbox button, bool state)
  {
    if (button == null)
    {
      return;
    }
    if (state)
    {
      if (this.diffcultyLocked)
      {
        this.normalCheck.IsChecked = true;
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100063u), Color.red);
        return;
      }
      this.battlePveMapID = this.battlePVE.GetDifficultyID();
      this.pveType = BattlePVEType.Difficulty_Battle;
      this.SetBattlePveInfo();
    }
  }

  /// <summary>
  /// If hell is locked, the selection snaps back to whichever of normal or difficulty is current,
  /// and a red tip is shown.
  /// </summary>
  private void OnHellChange(CCheckbox button, bool state)
  {
    if (button == null)
    {
      return;
    }

    if (state)
    {
      if (this.hellLocked)
      {
        if (pveType == BattlePVEType.Normal_Battle)
        {
            this.normalCheck.IsChecked = true;
        }
        else if (pveType == BattlePVEType.Difficulty_Battle)
        {
            this.difficultyCheck.IsChecked = true;
        }
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9100064u), Color.red);
        return;
      }
      this.battlePveMapID = this.battlePVE.GetHellID();
      this.pveType = BattlePVEType.Hell_Battle;
      this.SetBattlePveInfo();
    }
  }
  /// <summary>
  /// When the cost exceeds current vigor, it defers to the level mediator's AddPower and sends
  /// nothing. Otherwise it clears the union help-friend data and sends an enter request with the
  /// selected scene, the tier as a uint and the fight friend's player ID.
  /// </summary>
  private void OnEnterLevelClick(CButton button)
  {
    stPlayerInfo playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
    if (this.usePower > playerInfo.uiCurVigor)
    {
      SingletonObject<BattlePVELevelMediator>.GetInst().AddPower();
      return;
    }
    stFriendInfo friendInfo = SingletonObject<FriendManager>.GetInst().GetFightFriend();
    SingletonObject<UnionManager>.GetInst().HelpFriendData = new stHelpFriendInfo();
    SingletonObject<CPlayer>.GetInst().OperBattle(EnumBattleOper.EnumBattleOper_Enter, 0u, this.battlePveMapID, (uint)this.pveType, null, friendInfo.uiPlayerID);
  }

  /// <summary>
  /// Hides this panel instead of closing it, so its state survives while the sweep panel is open
  /// with the selected scene and tier. CloseThis is blocked during that time.
  /// </summary>
  private void OnMopUpClick(CButton button)
  {
    if (button == null)
    {
      return;
    }
    Show(false);
    SingletonObject<FightSweepMediator>.GetInst().getBattleID(battlePveMapID, pveType);
    SingletonObject<FightSweepMediator>.GetInst().Open();
  }
  /// <summary>
  /// Gated by OpenManager's check for 40001. When that passes, it hides this panel and opens
  /// partner selection for PVE.
  /// </summary>
  private void OnPartnerClick(CButton button)
  {
    if(button == null)
    {
      return;
    }
    if (!SingletonObject<OpenManager>.GetInst().CheckOpen(40001,this.PartnerSelectButton))
    {
      return;
    }

    Show(false);
    SingletonObject<ChooseBuddiesMediator>.GetInst().SelectPartner(eSelectParnterType.PVE);
  }
    /// <summary>
    /// Gated by OpenManager's check for 40002. When that passes, it hides this panel and opens the
    /// friend battle panel.
    /// </summary>
    private void OnFriendClick(CButton button)
    {
        if (button == null)
        {
            return;
        }

        if (!SingletonObject<OpenManager>.GetInst().CheckOpen(40002, this.FriendSelectButton))
        {
            return;
        }

        Show(false);
        SingletonObject<FriendBattleMediator>.GetInst().Open();
    }

    #region PartnerGroup 
    private uint selectPartnerID = 0;
    private CSprite PartnerIcon;
    private CSprite NoPartnerIcon;
    private GameObject m_partnerObj;
    private CLabel PartnerName;
    private CLabel PartnerLevel;
    private CButton PartnerSelectButton;
    private List<PartnerSortItem> partnerList = new List<PartnerSortItem>();
    private CSprite[] fullStarNormal;
    private CSprite[] fullStarEasy;
    private CSprite[] fullStarHard;
    private CSprite[] conditionsframe;
    private CSprite[] conditionsRight;
    private CLabel[] conditions;

    /// <summary>
    /// Draws the fight partner slot from PartnerManager.fightId: 0 shows the add icon, and any
    /// other ID takes icon, name and level from the partner's static entry. If the static entry is
    /// missing, the method returns and leaves the slot as it was.
    /// </summary>
    private void SetPartnerGrounp()
    {
        if (!IsOpen)
            return;

        selectPartnerID = SingletonObject<PartnerManager>.GetInst().fightId;
        if (selectPartnerID == 0)
        {
            m_partnerObj.SetActive(false);
            NoPartnerIcon.SetActive(true);
        }
        else
        {
            CPartnerLoader staticInfo = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(selectPartnerID);
            if (staticInfo == null)
                return;

            m_partnerObj.SetActive(true);
            NoPartnerIcon.SetActive(false);


            // The static entry's icon name is used with its last character dropped.
            this.PartnerIcon.SetSprite(staticInfo.GetIcon().Substring(0, staticInfo.GetIcon().Length - 1), false);
            PartnerName.Text = staticInfo.name;
            PartnerLevel.Text = "Lv" + SingletonObject<PartnerManager>.GetInst().GetPartnerInfo(selectPartnerID).info.uiPartnerLv;
        }
    }
    #endregion

    #region FriendGroup     
    private stFriendInfo friendList = new stFriendInfo();
    private CButton FriendSelectButton;
    private GameObject friendInfo;
    private CSprite noFriendIcon;
    private CSprite FriendIcon;
    private CLabel FriendName;
    private CLabel FriendLevel;

    /// <summary>
    /// Draws the fight friend slot the same way, where a player ID of 0 shows the add icon.
    /// </summary>
    private void SetFriendGrounp()
    {
        if (!IsOpen)
            return;
        friendList = SingletonObject<FriendManager>.GetInst().GetFightFriend();

        if (friendList.uiPlayerID == 0)
        {
            friendInfo.SetActive(false);
            noFriendIcon.SetActive(true);
        }
        else
        {
            friendInfo.SetActive(true);
            noFriendIcon.SetActive(false);
            // The icon is picked from the last decimal digit of the player ID: 1 gives ck, 2 zs, 3
            // fs and 4 professionicon_kuangzh, and any other digit falls back to ck. Example: ID
            // 123452 gives 11000002, so zs.
            uint num = (uint)(11000000uL + friendList.uiPlayerID % 10uL);
            string text = null;
            switch (num)
            {
                case 11000001u:
                    text = "ck";
                    break;
                case 11000004u:
                    text = "professionicon_kuangzh";
                    break;
                case 11000002u:
                    text = "zs";
                    break;
                case 11000003u:
                    text = "fs";
                    break;
            }

            UITool.LoadSprite(this.FriendIcon, "atlas_ui_friend_v1", text == null ? "ck" : text, false, false);

            FriendName.Text = Common.SetPlayerName(friendList.scPlayerName);
            FriendLevel.Text = "Lv" + friendList.uiLevel.ToString();
        }
    }
    #endregion
    #region dragScroll
    private void OnPartnerScrollFinish(eDragScrollType type)
    {
    }
    private GameObject allObj;
    #endregion

    /// <summary>
    /// Must be called before UpdatePosition does anything, and cam must carry a Camera component.
    /// </summary>
    public void SetCamera(GameObject cam)
    {
        worldCamera = cam.GetComponent<Camera>();
    }
}
