/*
 * Fills in the result panel for a convoy or a reiki run. bConvoy chooses the titles, the plunder
 * icons and the static table entry. The plundered amount comes from that entry and the player's
 * level. The exit button only closes the panel.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using Protocol;
using System;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
class ConvoySuccessMediator : BaseMediator
{
    /// <summary>
    /// Two plunder slots and three award slots, found by element names numbered from 1.
    /// </summary>
    CLabel[] m_labPlunderNumber = new CLabel[2];
    CLabel[] m_labAwardNumber = new CLabel[3];

    CSprite[] m_spPlunderIcon = new CSprite[2];
    CSprite[] m_spAwardIcon = new CSprite[3];

    CLabel m_labTitle;
    CLabel m_labAwardTitle;
    CLabel m_labPlunderCount;

    CButton m_btnExit;

    protected override void AddEvent()
    {
        base.AddEvent();

        for (int i = 0; i < 2; i++)
        {
            m_labPlunderNumber[i] = panel.GetElementBase("(Label)plundernumber" + (i + 1).ToString()) as CLabel;
            m_spPlunderIcon[i] = panel.GetElementBase("(Sprite)plundericon" + (i + 1).ToString()) as CSprite;
        }

        for (int j = 0; j < 3; j++)
        {
            m_labAwardNumber[j] = panel.GetElementBase("(Label)awardnumber" + (j + 1).ToString()) as CLabel;
            m_spAwardIcon[j] = panel.GetElementBase("(Sprite)awardicon" + (j + 1).ToString()) as CSprite;
        }

        m_labTitle = panel.GetElementBase("(Label)title") as CLabel;
        m_labAwardTitle = panel.GetElementBase("(Label)awardtitle") as CLabel;
        m_labPlunderCount = panel.GetElementBase("(Label)plundercount") as CLabel;

        m_btnExit = panel.GetElementBase("(Button)exit") as CButton;
        m_btnExit.SetClickDelegate(Close);
    }

    public override void Open()
    {
        base.Open();
    }

    public void SetAwardInfo(ShowRewardVec rewardVec, string strParam, bool isItem, bool bConvoy)
    {
        Debug.Log("strParam :" + strParam);
        // When bConvoy is true, the player's convoy id is the static table key; otherwise their
        // reiki id is.
        CConvoyLoader convoyStatic = SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().GetStaticInfo(bConvoy ? SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiConvoyId : SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiReikiId);

        if (bConvoy)
        {
            m_labTitle.Text = CGUITextLoader.GetText(9999315u);
            m_labAwardTitle.Text = CGUITextLoader.GetText(9999316u);
            m_spPlunderIcon[0].spriteName = "41900101";
            m_spPlunderIcon[1].spriteName = "42000101";
            // Hides the convoy screen's time digits when a convoy result is shown.
            SingletonObject<ConvoyMediator>.GetInst().SetTimeProgressActive(false);
        }
        else
        {
            m_labTitle.Text = CGUITextLoader.GetText(9999313u);
            m_labAwardTitle.Text = CGUITextLoader.GetText(9999314u);
            m_spPlunderIcon[0].spriteName = "41900104";
            m_spPlunderIcon[1].spriteName = "43000101";
        }

        // With no parameter, the plunder labels are set to zero only for non-item results; item
        // results leave them as they were.
        if (string.IsNullOrEmpty(strParam))
        {
            if (!isItem)
            {
                m_labPlunderCount.Text = "0";
                m_labPlunderNumber[0].Text = "x0";
                m_labPlunderNumber[1].Text = "x0";
            }
        }
        else
        {
            // strParam is "count~value". The count is shown as it is. The value is taken in
            // ten-thousandths of the first process entry's amount times the player level, then
            // truncated. For example, "2~5000" with an amount of 20 at level 30 gives 5000/10000 ×
            // 600 = 300, shown in both labels.
            string[] splitStr = strParam.Split('~');
            m_labPlunderCount.Text = splitStr[0];
            int money = (int)(int.Parse(splitStr[1]) * 1.0f / 10000 * (convoyStatic.GetProcessList()[0][1] * SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel));
            m_labPlunderNumber[0].Text = "x" + money.ToString();
            m_labPlunderNumber[1].Text = "x" + money.ToString();
        }

        // Non-item rewards need at least two entries, which fill award slots 1 and 2; an item
        // reward uses only the first entry, in the third slot.
        if (rewardVec.Count > 0)
        {
            if (!isItem)
            {
                m_labAwardNumber[0].Text = "x" + rewardVec[0].count.ToString();
                m_spAwardIcon[0].spriteName = rewardVec[0].id.ToString();
                m_labAwardNumber[1].Text = "x" + rewardVec[1].count.ToString();
                m_spAwardIcon[1].spriteName = rewardVec[1].id.ToString();
            }
            else
            {
                m_spAwardIcon[2].spriteName = rewardVec[0].id.ToString();
                Debug.Log("道具奖励id:" + rewardVec[0].id);
                m_labAwardNumber[2].Text = "x" + rewardVec[0].count.ToString();
            }
        }
    }
}
