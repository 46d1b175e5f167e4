/*
 * Drives one row of the achievement screen's target list, created by AddEvent as a
 * component_achievements item in the mediator's dynamic list. The record constructor leaves
 * filling to a later SetTargetInfo call. The quest constructor fills the row at once from the
 * quest table and the player's current quest state. SetTargetInfo works out the reward text from
 * the record's formula index and the player's level, colours the progress label and shows the
 * buttons for the claim flag. Clicks do nothing unless the mediator's m_bAwollGet is set; a
 * claimable row sends a claim for targetID, and otherwise Goto closes the screen and navigates by
 * gotoType.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp(GenFlag.No)]
public class TargetComponent
{
    AchieveMediator achieveMediator;
    private CPanel parentPanel;

    private CPanel targetPanel;
    private CButton targetButton;
    private CLabel targetTitle;
    private CLabel targetConter;
    private CLabel targetProgress;
    private CLabel[] targetReward;
    private CSprite[] rewardIcon;
	private CButton gotoButton;
	CSprite receiveLabel;
	CLabel targetType;
	CSprite receivedSprite;
	CSprite m_sprReceiveIcon;
	CSprite m_sprTaskBg;
    public GameObject noReceive;

   //UI control
	public GameObject commonObj;
    public GameObject receiveing;
    public GameObject received;
    public GameObject[] rewardObj;

    /// <summary>
    /// The record's TargetType as an unsigned id, sent with claim requests; the quest constructor
    /// leaves it at its default.
    /// </summary>
    uint targetID;
	CButton getButton;
	public GameObject btnGet;
	/// <summary>
	/// Defaults to GotoLevel; SetTargetInfo replaces it with the record's GotoType.
	/// </summary>
	eTargetGotoType gotoType = eTargetGotoType.GotoLevel;

    stTargetInfo targetInfo = new stTargetInfo();

	/// <summary>
	/// Position given by the caller and used in the object name; SetTargetInfo overwrites it with 1
	/// or 0 depending on the claim flag.
	/// </summary>
	int m_index;

	/// <summary>
	/// AddEvent must run before naming because it creates targetPanel. The name joins prefix, index
	/// and id: index 3 and id 12 give component_achievements312.
	/// </summary>
	public TargetComponent(AchieveMediator mediator, CPanel panel, stTargetInfo stTarget, int mindex)
	{
        m_index = mindex;
        achieveMediator = mediator;
        parentPanel = panel;
        targetID = (uint)stTarget.baseTarget.TargetType;
        targetInfo = stTarget;
		AddEvent();

		this.targetPanel.ElementObj.name = "component_achievements"+m_index+targetID;

	}

	/// <summary>
	/// Quest rows are filled immediately: title and description from the quest table, experience
	/// and money in the first two reward slots, and progress fixed at 1/1 in green.
	/// </summary>
	public TargetComponent(AchieveMediator mediator, CPanel panel, uint taskID, int mindex)
	{
		m_index = mindex;
		achieveMediator = mediator;
		parentPanel = panel;
		AddEvent();
		this.targetPanel.ElementObj.name = "component_achievements" + m_index;


		CQuestLoader quest = SingletonObject<CStaticDownload<CQuestLoader>>.GetInst().GetStaticInfo(taskID);
		if (quest != null)
		{
			targetTitle.Text = quest.name;

			string cha = quest.desc;
			// #S becomes an opening hex colour tag and #E the closing [-] tag; #E is replaced only
			// when #S is present.
			if (cha.Contains ("#S")) {
				cha = cha.Replace ("#S", "[EA932A]").Replace ("#E","[-]");
				this.targetConter.Text = cha;
			} else {
				this.targetConter.Text = quest.desc;

			}



			gotoButton.SetActive(true);
			//判断任务的状态
			if(SingletonObject<CPlayer>.GetInst().CurQuestState==1)
			{
				receiveing.SetActive(true);
				gotoButton.SetActive(false);
				getButton.SetActive(true);
				SetFrameBgSprite(true);
			}
			else
			{

				receiveing.SetActive(false);
				gotoButton.SetActive(true);
				getButton.SetActive(false);
				SetFrameBgSprite(false);
			}
			targetReward[0].Text = quest.expNum.ToString();
			targetReward[1].Text = quest.moneyIDNum.ToString();

			for(int i =0;i<2;i++)
			{
				rewardObj[i].SetActive(true);
			}

			SetSpriteSize();
		}

		targetProgress.SetColor(new Color(0.32156864f,0.49411765f,0.0f));
		targetProgress.MyLabel.effectStyle = UILabel.Effect.None;
		m_sprReceiveIcon.SetSprite("zctb");
		targetType.Text = CGUITextLoader.GetText(9950005);

		targetTitle.LocalPosition = new Vector3(-208.1f,23.8f,0.0f);
		gotoType = eTargetGotoType.GotoLevel;
		targetProgress.Text = "1/1";

	}

    public stTargetInfo TargetInfo
    {

        get { return targetInfo; }
    }
	public int index
	{
		get { return m_index; }
	}


    /// <summary>
    /// Creates the row and looks up its widgets by their (Type)name keys. The three reward slots
    /// use suffixes 1 to 3, and each slot's container is its icon's parent. The state groups are
    /// parents or grandparents of the looked-up sprites, so the item's hierarchy must match. All
    /// state groups end hidden.
    /// </summary>
    private void AddEvent()
    {
        targetPanel = achieveMediator.AchieveDynamic.AddItem("component_achievements", true);

        targetButton = targetPanel.GetElementBase("(Button)achievement") as CButton;
        targetButton.SetClickDelegate(OnTargetButton);

		gotoButton = targetPanel.GetElementBase("(Button)goto") as CButton;
		gotoButton.SetClickDelegate(OnGotoTargetClick);

		getButton = targetPanel.GetElementBase("(Button)get") as CButton;
		getButton.SetClickDelegate(OnGetTartget);

        targetTitle = targetPanel.GetElementBase("(Label)achievementtitle") as CLabel;
        targetConter = targetPanel.GetElementBase("(Label)achievementstate") as CLabel;
        targetProgress = targetPanel.GetElementBase("(Label)achievementplanstate") as CLabel;
		m_sprReceiveIcon = targetPanel.GetElementBase ("(Sprite)cup") as CSprite;
		m_sprTaskBg = targetPanel.GetElementBase ("(Sprite)achievementframe") as CSprite;

		commonObj = (targetTitle.ElementObj.transform.parent).gameObject;


 
		rewardIcon = new CSprite[3];
		targetReward =new CLabel[3];
		rewardObj = new GameObject[3];
		for (int i = 0; i < 3; i++)
        {
            targetReward[i] =targetPanel.GetElementBase("(Label)rewardnumble"+(i+1)) as CLabel;
			rewardIcon[i] = targetPanel.GetElementBase ("(Sprite)rewardicon"+(i+1)) as CSprite;
			rewardObj [i] = rewardIcon [i].ElementObj.transform.parent.gameObject;

        }
			targetType = targetPanel.GetElementBase ("(Label)tasktype") as CLabel;
			noReceive = ((targetPanel.GetElementBase ("(Sprite)noreceive") as CSprite).ElementObj.transform.parent).gameObject;
			noReceive.SetActive (false);

		receiveLabel = targetPanel.GetElementBase ("(Sprite)gotobg") as CSprite;
		receiveing = receiveLabel.ElementObj.transform.parent.parent.gameObject;

		receivedSprite = targetPanel.GetElementBase ("(Sprite)toreceivestate") as CSprite;
		received =receivedSprite.ElementObj.transform.parent.gameObject;

		receiveing.SetActive (false);
		getButton.SetActive (false);
		received.SetActive (false);
    }
	/// <summary>
	/// Restores the bare name, dropping index and id.
	/// </summary>
	public void ReSet()
	{
		this.targetPanel.ElementObj.name = "component_achievements";
	}


    /// <summary>
    /// Fills the row from targetInfo. An early return on a failed item lookup or a missing player
    /// record skips everything after it, including the progress, buttons and claim state.
    /// </summary>
    public void SetTargetInfo()
    {
		

		//判断标志位
		///0不可以领取1可以领取2已经领取
			if (targetInfo.baseTarget != null)
			{
				{
					targetTitle.Text = targetInfo.baseTarget.TargetName;
					targetTitle.LocalPosition = new Vector3 (-208.1f, 23.8f, 0.0f);
					SetLableGradient (targetTitle, true);
					targetConter.Text = targetInfo.baseTarget.TargetText;

					if (targetConter.Text.Contains ("#S")) {
						targetConter.Text = targetConter.Text.Replace ("#S", "[EA932A]").Replace ("#E", "[-]");
					}

					gotoType = (eTargetGotoType)targetInfo.baseTarget.GotoType;

					// Formula 1: ItemAndFactor holds the item id and then the count, shown with
					// the item's icon in slot 0.
					if (targetInfo.baseTarget.FormulaIndex == 1) {
						CItemLoader pChoice = SingletonObject<CStaticDownload<CItemLoader>>.GetInst ().GetStaticInfo ((uint)targetInfo.baseTarget.ItemAndFactor [0]);
						if (pChoice == null)
							return;

						if (targetInfo.baseTarget.ItemAndFactor.Count < 2)
							return;
						targetReward [0].Text = targetInfo.baseTarget.ItemAndFactor [1].ToString();
						rewardIcon [0].SetSprite (pChoice.GetIcon ());

						rewardIcon [0].SetSpriteSize (new Vector2 (60.0f, 44.0f));
						SetSpriteSize();

					}
					else if (targetInfo.baseTarget.FormulaIndex == 2) {//角色等级
						// Formula 2 only checks that the player record exists and sets no reward
						// text.
						stHomeAvatarInfo pInfo = SingletonObject<CPlayer>.GetInst ().GetHomeAvatarInfo ();
						if(pInfo == null)
							return;
					}
					else if (targetInfo.baseTarget.FormulaIndex == 3) {//星星个数
						stHomeAvatarInfo pInfo = SingletonObject<CPlayer>.GetInst ().GetHomeAvatarInfo ();
						if(pInfo == null)
							return;
						
						// Formula 3 reward: ceil(level / 20) * 12000 plus the first non-zero of
						// the diamond, gold or exp rate times level. Level 25 with gold 10 gives 2
						// * 12000 + 250 = 24250; if all three rates are zero, slot 0 keeps its
						// text.
						float starCount = pInfo.uiPlayerLevel / 20.0f;
						starCount = (float)System.Math.Ceiling (starCount);
						starCount = starCount * 12000;

						if (targetInfo.baseTarget.RewardDiamond != 0) {
							targetReward [0].Text = (starCount +  targetInfo.baseTarget.RewardDiamond * pInfo.uiPlayerLevel).ToString();
							UITool.LoadSprite (rewardIcon [0], "atlas_ui_iconitem_v3", "41900102");
						} else if (targetInfo.baseTarget.RewardGold != 0) {
							targetReward [0].Text = (starCount + targetInfo.baseTarget.RewardGold * pInfo.uiPlayerLevel).ToString();
							UITool.LoadSprite (rewardIcon [0], "atlas_ui_iconitem_v3", "41900101");
						} else if (targetInfo.baseTarget.RewardExp != 0) {
							targetReward [0].Text = (starCount + targetInfo.baseTarget.RewardExp * pInfo.uiPlayerLevel).ToString();
							UITool.LoadSprite (rewardIcon [0], "atlas_ui_iconitem_v3", "41900104");
						}
							
						SetSpriteSize ();
					}
					else if (targetInfo.baseTarget.FormulaIndex == 4) {
						stHomeAvatarInfo pInfo = SingletonObject<CPlayer>.GetInst ().GetHomeAvatarInfo ();
						if(pInfo == null)
							return;

						// Formula 4 reward: max(level - 5, 0) / 15 * factor + factor, with factor
						// taken from ItemAndFactor[1], plus rate times level. Level 35, factor 100
						// and exp 4 give 200 + 100 + 140 = 440. The value is a float and can print
						// fractional digits.
						float level = pInfo.uiPlayerLevel - 5;
						if (level <= 0.0f)
							level = 0.0f;
						level = level / 15.0f;
						level = level * targetInfo.baseTarget.ItemAndFactor[1];
						level = level + targetInfo.baseTarget.ItemAndFactor[1];

						if (targetInfo.baseTarget.RewardDiamond != 0) {
							targetReward [0].Text = (level + targetInfo.baseTarget.RewardDiamond * pInfo.uiPlayerLevel).ToString();
							UITool.LoadSprite (rewardIcon [0], "atlas_ui_iconitem_v3", "41900102");
							SetSpriteSize ();		
						} else if (targetInfo.baseTarget.RewardGold != 0) {
							targetReward [0].Text = (level + targetInfo.baseTarget.RewardGold * pInfo.uiPlayerLevel).ToString();
							UITool.LoadSprite (rewardIcon [0], "atlas_ui_iconitem_v3", "41900101");
							SetSpriteSize ();		
						} else if (targetInfo.baseTarget.RewardExp != 0) {
							targetReward [0].Text = (level + targetInfo.baseTarget.RewardExp * pInfo.uiPlayerLevel).ToString();
							UITool.LoadSprite (rewardIcon [0], "atlas_ui_iconitem_v3", "41900104");
							SetSpriteSize ();		
						}else
						{
							// With no rate set, formula 4 falls back to an item reward read the
							// same way as formula 1.
							SetSpriteSize();
							CItemLoader pChoice = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo((uint)targetInfo.baseTarget.ItemAndFactor[0]);
							if(pChoice == null)
								return;

							//第一个是道具ID，第二个是道具个数
							if(targetInfo.baseTarget.ItemAndFactor.Count < 2)
								return;
							
							targetReward[0].Text = targetInfo.baseTarget.ItemAndFactor[1].ToString();
							UITool.LoadSprite(rewardIcon[0], "atlas_ui_iconitem_v3", pChoice.GetIcon());

							rewardIcon[0].SetSpriteSize(new Vector2(60.0f, 44.0f));							
						}
					}


					targetProgress.MyLabel.effectStyle = UILabel.Effect.None;
					// Green only when the progress equals the goal exactly; any other value,
					// including one above the goal, is red.
					if (targetInfo.uiParam == targetInfo.baseTarget.TargetFactor) {
						targetProgress.SetColor (new Color (0.32156864f, 0.49411765f, 0.0f));
					} else {
						targetProgress.SetColor (new Color (0.79607844f, 0.09019608f, 0.023529412f));
					}
	 				targetProgress.Text = targetInfo.uiParam + "/" + targetInfo.baseTarget.TargetFactor.ToString();
				}

			}

		m_sprReceiveIcon.SetSprite("zctb");

     // BtnNoPress rows have no goto: the title shifts left and the type label is cleared.
     if((GotoType)gotoType==GotoType.BtnNoPress)
       {	

		 targetTitle.LocalPosition = new Vector3(-265.01f,22.8f,0.0f);
         SetLableGradient(targetType,false);
         SetLableGradient(targetTitle, false);
         targetType.Text = string.Empty;
         gotoButton.SetActive(false);


      }
     else
     {
			targetType.Text = CGUITextLoader.GetText (9950006);
         SetLableGradient(targetType, false);
         SetLableGradient(targetTitle, false);
		receiveing.SetActive (true);

		gotoButton.SetActive(true);

     }

		//显示那些奖励
		for(int i= 1;i<rewardObj.Length;i++)
		{
			// Only reward slot 0 stays visible; slots from index 1 onward are hidden.
			rewardObj[i].SetActive(false);
		}

			// Flag 0 on a row that has a goto shows goto, flag 1 swaps goto for get, and flag 2
			// shows the received mark. A BtnNoPress row with flag 0 changes none of these.
			if (targetInfo.uiFlag == 0 && (GotoType)gotoType != GotoType.BtnNoPress) {	
				//未可领取状态显示未领取文本
				receiveing.SetActive (true);
				gotoButton.SetActive (true);

				m_index = 1;
				SetFrameBgSprite (false);

			} else if (targetInfo.uiFlag == 1) {

				receiveing.SetActive (true);

				SetFrameBgSprite (true);

				gotoButton.SetActive (false);
				getButton.SetActive (true);

				m_index = 0;

			} else if (targetInfo.uiFlag == 2) {
				received.SetActive (true);
				gotoButton.SetActive (false);
				SetFrameBgSprite (true);
			} 
		targetProgress.SetActive(true);
		// Keys 10005 to 10007 hide the progress label; unclaimed ones show the not-received mark
		// instead of goto.
		if (targetInfo.baseTarget.GetKey () >= 10005 && targetInfo.baseTarget.GetKey () <= 10007) {
			targetProgress.SetActive (false);
		
            if (targetInfo.baseTarget.GetKey() >= 10005 && targetInfo.baseTarget.GetKey() <= 10007)
            {
                if (targetInfo.uiFlag == 0)
                {
                    noReceive.SetActive(true);
                    gotoButton.SetActive(false);
                    SetFrameBgSprite(false);
                }
                else if (targetInfo.uiFlag == 1)
                {
                    SetFrameBgSprite(true);
                }
                else
                {
                    SetFrameBgSprite(false);
                }
            }
		}


		SetSpriteSize();

    }
    private void SetSpriteSize()
	{
	}

	/// <summary>
	/// Tapping the row itself only claims, and needs both the mediator gate and flag 1.
	/// </summary>
	private void OnTargetButton(CButton button)
	{
        if (button == null)
            return;

        if (!achieveMediator.m_bAwollGet)
        {
            return;
        }

		if (targetInfo.uiFlag == 1) {
			SingletonObject<AchieveManager>.GetInst().RequestGetTarget(targetID);
		}

    }

	/// <summary>
	/// The get button claims on flag 1 and otherwise navigates, both behind the mediator gate.
	/// </summary>
	private void OnGetTartget(CButton source = null)
	{
		if (!achieveMediator.m_bAwollGet)
		{
			return;
		}

		if (targetInfo.uiFlag == 1) {
			SingletonObject<AchieveManager>.GetInst().RequestGetTarget(targetID);
		} else {
			Goto ();
		}
	}

    private void OnGotoTargetClick(CButton button)
    {
        if (button == null)
            return;

        if (!achieveMediator.m_bAwollGet)
        {
            return;
        }

        Goto();

    }

    /// <summary>
    /// Closes the achievement screen through the singleton before navigating, so GotoMining and any
    /// unmatched type still leave the screen closed.
    /// </summary>
    private void Goto()
    {
        if (!achieveMediator.m_bAwollGet)
        {
            return;
        }

        SingletonObject<AchieveMediator>.GetInst().Close(null);

        switch (gotoType)
        {
			case eTargetGotoType.GotoLevel:
                SingletonObject<NpcTaskManager>.GetInst().GoToTask();
                break;
			case eTargetGotoType.GotoDayLevel:
                SingletonObject<NpcTaskManager>.GetInst().GoToLevelTask();
                break;
			case eTargetGotoType.GotoMatch:	  //闯关  
                SingletonObject<NpcUIManager>.GetInst().SetDestPosition(15000004);
                break;
			case eTargetGotoType.GotoTower:   //破阵
                 SingletonObject<ClimbTowerMediator>.GetInst().Open();
                break;
			case eTargetGotoType.GotoCard: //牌阵
                 SingletonObject<NpcUIManager>.GetInst().SetDestPosition(15000001);
                break;
			case eTargetGotoType.GotoEliteLevel://精英 
                SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.WorldMap2D);
                break;
			case eTargetGotoType.GotoEscort:
                 SingletonObject<EscortMediator>.GetInst().Open();
                break;
			case eTargetGotoType.GotoMoor:
			     SingletonObject<MoorMediator>.GetInst().Open();
			    break;
			case eTargetGotoType.GotoMining:
                    break;
        }
    }

    /// <summary>
    /// Clears the label effect. Main-task labels get a black-to-red gradient; others use the same
    /// colour at top and bottom, which shows as one solid colour.
    /// </summary>
    private void SetLableGradient(CLabel lable,bool isMainTask)
    {
        lable.MyLabel.effectStyle = UILabel.Effect.None;

        if (isMainTask)
        {
            lable.MyLabel.gradientBottom = Color.black;
            lable.MyLabel.gradientTop = Color.red;
        }
        else
        {
            lable.MyLabel.gradientBottom =  new Color(0.47058824f,0.29803923f,0.15294118f);
			lable.MyLabel.gradientTop =new Color(0.47058824f,0.29803923f,0.15294118f);
        }
    }

	private void SetFrameBgSprite(bool isfinish)
	{
		if (isfinish) {
			m_sprTaskBg.SetSprite ("rwct01");
		} else {
			m_sprTaskBg.SetSprite ("rwct01");
		}
	}

    public stTargetInfo GetTargetInfo()
    {
        return targetInfo;
    }

    public GameObject GetComponent()
    {
        return targetPanel.ElementObj;
    }

	/// <summary>
	/// Reads and writes the row's local position directly, for layout by the owning list.
	/// </summary>
	public Vector3 LocalPosition
	{
		get
		{
			return targetPanel.ElementObj.transform.localPosition;
		}
		set
		{
			targetPanel.ElementObj.transform.localPosition = value;
		}
	}
}
