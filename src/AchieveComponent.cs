/*
 * Builds one achievement row inside the mediator's dynamic container and keeps it in step with an
 * stAchieveInfo record. The constructor creates the row panel, finds its labels, sprites and
 * buttons by name and gives it the look of uiFlag 0. SetAchieveInfo, which the mediator calls
 * right after construction and SetItemInfo also calls, fills in the title, description and
 * progress, then calls SetState to show the part that matches uiFlag. A click on either button
 * goes to OnAchieveButton, which asks AchieveManager to claim the reward only when the mediator
 * allows it and the flag is 1.
 */
#region using
using System;
using System.Linq;
using XLua;
using UnityEngine;
#endregion


[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class AchieveComponent
{
    #region field
    /// <summary>
    /// Number of reward slots. It sizes the three reward arrays, and the constructor looks up
    /// elements with the suffixes 1 to 3.
    /// </summary>
    private const int MaxRewardNum = 3;
    /// <summary>
    /// Template name passed to AddItem to create the row. SetAchieveInfo also sets it again as the
    /// GameObject name on every call.
    /// </summary>
    private const string ACHIEVE_UI = "component_achievements";

    private AchieveMediator achieveMediator;
    private CPanel achievePanel;
    /// <summary>
    /// Key of baseAchieve, kept in step with achieveInfo by the constructor and SetItemInfo;
    /// OnAchieveButton sends it when claiming.
    /// </summary>
    private uint achieveID;
    private stAchieveInfo achieveInfo = new stAchieveInfo();
    private CButton achieveButton;
    private CLabel achieveTitle;
    private CLabel achieveConter;
    private CLabel achieveProgress;

    private CLabel[] achieveReward = new CLabel[MaxRewardNum];
    private CSprite[] rewardIcon = new CSprite[MaxRewardNum];
    private CButton gotoButton;
    private CSprite receiveLabel;
    private CLabel achieveType;
    private CSprite receivedSprite;

    private CSprite m_sprReceiveIcon;

    private CSprite m_sprTaskBg;

    private CButton getButton;

    /// <summary>
    /// These are parents of named elements; SetState shows one of noReceive, receiveing and
    /// received for flags 0, 1 and 2.
    /// </summary>
    public GameObject noReceive;
    public GameObject commonObj;
    public GameObject receiveing;
    public GameObject received;
    public GameObject[] rewardObj = new GameObject[MaxRewardNum];
    #endregion
    #region construct method
    public AchieveComponent(AchieveMediator mediator, CPanel panel, stAchieveInfo stAchieve)
    {
        achieveMediator = mediator;
        achieveID = stAchieve.baseAchieve.GetKey();
        achieveInfo = stAchieve;

        // Creates this row's panel inside the mediator's dynamic container, so the mediator's
        // AddEvent must already have set AchieveDynamic.
        achievePanel = achieveMediator.AchieveDynamic.AddItem(ACHIEVE_UI, true);

        // 获取UI句柄
        achieveButton = (CButton)achievePanel.GetElementBase("(Button)achievement");
        // This button and getButton below both call OnAchieveButton, so either click claims under
        // the same checks.
        achieveButton.SetClickDelegate(OnAchieveButton);

        achieveTitle = (CLabel)achievePanel.GetElementBase("(Label)achievementtitle");
        achieveTitle.LocalPosition = new Vector3(-263, 23.8f, 0);
        achieveConter = (CLabel)achievePanel.GetElementBase("(Label)achievementstate");
        gotoButton = (CButton)achievePanel.GetElementBase("(Button)goto");

        m_sprReceiveIcon = (CSprite)achievePanel.GetElementBase("(Sprite)cup");

        m_sprTaskBg = (CSprite)achievePanel.GetElementBase("(Sprite)achievementframe");

        gotoButton.SetActive(false);
        for (int index = 0; index < MaxRewardNum; ++index)
        {
            achieveReward[index] = (CLabel)achievePanel.GetElementBase("(Label)rewardnumble" + (index + 1));
            rewardIcon[index] = (CSprite)achievePanel.GetElementBase("(Sprite)rewardicon" + (index + 1));

            // The slot object is the icon's parent, so hiding it hides the icon and its amount
            // label together; only slot 1 stays visible.
            rewardObj[index] = rewardIcon[index].ElementObj.transform.parent.gameObject;
            if (index != 0)
            {
                rewardObj[index].SetActive(false);
            }
        }
        achieveProgress = (CLabel)achievePanel.GetElementBase("(Label)achievementplanstate");

        commonObj = achieveTitle.ElementObj.transform.parent.gameObject;
        achieveType = (CLabel)achievePanel.GetElementBase("(Label)tasktype");
        noReceive = ((CSprite)achievePanel.GetElementBase("(Sprite)noreceive")).ElementObj.transform.parent.gameObject;

        receiveLabel = (CSprite)achievePanel.GetElementBase("(Sprite)gotobg");
        // receiveing is two levels above its sprite, while the other state objects are the direct
        // parent of theirs.
        receiveing = receiveLabel.ElementObj.transform.parent.parent.gameObject;

        receivedSprite = (CSprite)achievePanel.GetElementBase("(Sprite)toreceivestate");
        received = receivedSprite.ElementObj.transform.parent.gameObject;

        getButton = (CButton)achievePanel.GetElementBase("(Button)get");
        getButton.SetClickDelegate(OnAchieveButton);
        noReceive.SetActive(true);
        receiveing.SetActive(false);
        received.SetActive(false);
        getButton.SetActive(true);
        achieveType.Text = string.Empty;
        m_sprReceiveIcon.SetSprite("cjtb", false);
    }
    #endregion
    #region property
    public stAchieveInfo AchieveInfo
    {
        get
        {
            return achieveInfo;
        }
    }
    #endregion
    #region public method

    /// <summary>
    /// 设置
    /// </summary>
    public void SetItemInfo(stAchieveInfo stAchieve)
    {
        // achieveID is refreshed before redrawing, so a later claim uses the new record's key.
        achieveID = stAchieve.baseAchieve.GetKey();
        achieveInfo = stAchieve;
        SetAchieveInfo();
    }
    /// <summary>
    /// 设置面板数据
    /// </summary>
    public void SetAchieveInfo()
    {
        achievePanel.ElementObj.name = ACHIEVE_UI;
        // Without baseAchieve nothing is redrawn, SetState included, so the previous visuals stay.
        if (achieveInfo.baseAchieve != null)
        {
            achieveTitle.Text = achieveInfo.baseAchieve.AchieveName;
            string uiShow = achieveInfo.baseAchieve.AchieveText;
            // #S and #E mark a highlighted span and become NGUI colour markup: #S opens a coloured
            // run and #E closes it with [-]. Only #S is checked for, so text that holds only #E is
            // shown unchanged.
            if (uiShow.Contains("#S"))
            {
                achieveConter.Text = uiShow.Replace("#S", "[EA932A]").Replace("#E", "[-]");
            }
            else
            {
                achieveConter.Text = uiShow;
            }
            achieveProgress.SetActive(true);
            achieveProgress.MyLabel.effectStyle = UILabel.Effect.None;
            // The colour changes only on exact equality with AchieveFactor, so a value above the
            // factor gets the same colour as an unfinished one.
            if (achieveInfo.uiParam == achieveInfo.baseAchieve.AchieveFactor)
            {
                achieveProgress.SetColor(new Color(82 / 255f, 126 / 255f, 0));
            }
            else
            {
                achieveProgress.SetColor(new Color(203 / 255f, 23 / 255f, 6 / 255f));
            }

            // The claim button shows only for flag 1, which is also the only flag for which
            // OnAchieveButton sends a request.
            if (achieveInfo.uiFlag == 1)
            {
                getButton.SetActive(true);
                SetFrameBgSprite(true);
            }
            else
            {
                getButton.SetActive(false);
                SetFrameBgSprite(false);
            }
            // Shows raw counts: uiParam 3 and AchieveFactor 10 give "3/10".
            achieveProgress.Text = achieveInfo.uiParam + "/" + achieveInfo.baseAchieve.AchieveFactor;

            SetState();
        }
    }
    /// <summary>
    /// 设置任务背景框的样式
    /// </summary>
    /// <param name="isfinish">是否达到</param>
    private void SetFrameBgSprite(bool isfinish)
    {
        if (isfinish)
            m_sprTaskBg.SetSprite("cjct01", false);
        else
            m_sprTaskBg.SetSprite("cjct01", false);
    }
    /// <summary>
    /// 设置奖励物品背景框的尺寸
    /// </summary>
    private void SetSpriteSize()
    {
        // Resizes each icon by its current sprite name; a name not listed keeps its size.
        int count = rewardIcon.Length;
        for (int i = 0; i < count; i++)
        {
            switch (rewardIcon[i].spriteName)
            {
                case "resource_gold1":
                    rewardIcon[i].SetSpriteSize(new Vector2(66, 54));
                    break;
                case "resource_diamond1":
                    rewardIcon[i].SetSpriteSize(new Vector2(64, 54));
                    break;
                case "resource_exp1":
                    rewardIcon[i].SetSpriteSize(new Vector2(66, 40));
                    break;
                default:
                    break;
            }

        }
    }
    /// <summary>
    /// 设置成就领奖，已经领取和成就未完成状态
    /// </summary>
    public void SetState()
    {
        // A flag outside 0 to 2 matches no branch and leaves the earlier visibility as it was.
        if (achieveInfo.uiFlag == 0)
        {
            received.SetActive(false);
            noReceive.SetActive(true);
            receiveing.SetActive(false);
        }
        else if (achieveInfo.uiFlag == 1)
        {
            receiveing.SetActive(true);
            received.SetActive(false);
            noReceive.SetActive(false);
        }
        else if (achieveInfo.uiFlag == 2)
        {
            received.SetActive(true);
            receiveing.SetActive(false);
            noReceive.SetActive(false);
        }
    }
    #endregion
    #region private method
    /// <summary>
    /// 成就按钮响应
    /// </summary>
    /// <param name="button"></param>
    private void OnAchieveButton(CButton button)
    {
        if (button == null)
        {
            return;
        }
        // The mediator's ReSetDelayCreate clears this and OnDelayCreatCallBack sets it after the
        // last card, so clicks while cards are still being created are ignored.
        if (!achieveMediator.m_bAwollGet)
        {
            return;
        }
        // This method only sends the request and does not change uiFlag itself.
        if (achieveInfo.uiFlag == 1)
        {
            // 领取成就
            SingletonObject<AchieveManager>.GetInst().RequestGetAchieve(achieveID);
        }
    }
    #endregion
    #region public method
    /// <summary>
    /// 获得成就信息
    /// </summary>
    /// <returns></returns>
    public stAchieveInfo GetAchieveInfo()
    {
        return achieveInfo;
    }

    public AchieveComponent GetComponent()
    {
        return this;
    }
    /// <summary>
    /// The mediator uses this transform to place the row at its vertical slot.
    /// </summary>
    public Transform GetTransform()
    {
        return achievePanel.ElementObj.transform;
    }
    /// <summary>
    /// 获取当前位置
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPosition()
    {
        // Returns zero instead of dereferencing a missing panel; SetPosition below guards the same
        // way.
        if (achievePanel == null)
        {
            return Vector3.zero;
        }
        return achievePanel.ElementObj.transform.localPosition;
    }
    /// <summary>
    /// 设置位置
    /// </summary>
    /// <param name="p"></param>
    public void SetPosition(Vector3 p)
    {
        if (achievePanel == null)
        {
            return;
        }
        achievePanel.ElementObj.transform.localPosition = p;
    }
    #endregion
}
