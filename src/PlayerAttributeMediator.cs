/*
 * Fills the player attribute panel from the local player: name, level, experience bar and text,
 * thirteen attribute labels, a six-digit power score and a job icon. AddEvent binds the widgets by
 * element name. Open then calls SetPlayerAttribute, which reads the player singleton and writes
 * every field, and SetFightValue draws the score as one sprite per digit. Two attribute slots
 * change both their title and their value by job. The zoom button passes the avatar to
 * ShowPicMediator.
 */
using UnityEngine;
using XLua;
[LuaCallCSharp]
[Hotfix]
public class PlayerAttributeMediator : BaseMediator
{
    #region field
    CLabel playerName;//名字
    CLabel playerLevel;//等级
    CLabel[] attributeValue;//属性值
    /// <summary>
    /// Six digit sprites, fighting1 to fighting6, filled right-aligned by SetFightValue.
    /// </summary>
    CSprite[] fightingIcon;//GS分数
    CProgressBar playerExpBar;//经验条
    CSprite jobIcon;//职业图标
    CLabel experience;//经验数值

    CButton zoom;
    #endregion

    #region method

    public PlayerAttributeMediator()
    {

    }

    public override void Open()
    {
        base.Open();
        // Refreshes every value on each open. SetPlayerAttribute reads the widgets that AddEvent
        // binds, so those must already be bound.
        SetPlayerAttribute();
    }
    protected override void AddEvent()
    {
        base.AddEvent();
        zoom = panel.GetElementBase("(Button)zoom") as CButton;
        zoom.SetClickDelegate(ZoomAvatar);
        playerName = panel.GetElementBase("(Label)playername") as CLabel;
        playerLevel = panel.GetElementBase("(Label)playerlevel") as CLabel;
        experience = panel.GetElementBase("(Label)Expercent") as CLabel;
        // Index i is bound to the element named attributevalue(i + 1), so slot 0 is
        // attributevalue1 and slot 12 is attributevalue13.
        attributeValue = new CLabel[13];
        for (int i = 0; i < attributeValue.Length; i++)
        {
            attributeValue[i] = panel.GetElementBase("(Label)attributevalue" + (i + 1).ToString()) as CLabel;
        }

        fightingIcon = new CSprite[6];
        for (int i = 0; i < fightingIcon.Length; i++)
        {
            fightingIcon[i] = panel.GetElementBase("(Sprite)fighting" + (i + 1).ToString()) as CSprite;
        }

        playerExpBar = panel.GetElementBase("(ProgressBar)exp") as CProgressBar;

        jobIcon = panel.GetElementBase("(Sprite)playerjob") as CSprite;
    }

    /// <summary>
    /// Always asks for the avatar view with a second argument of 0; the button argument is not
    /// read.
    /// </summary>
    private void ZoomAvatar(CButton button = null)
    {
        SingletonObject<ShowPicMediator>.GetInst().SetRole(ShowPicType.Avatar, 0);
    }

    public override void Close(CButton button = null)
    {
        base.Close(button);
    }

    public void CloseEffect(TransformEffect effect)
    {
        // The effect argument is not read; closing through an effect is the same as calling Close.
        Close();
    }

    /// <summary>
    /// 设置玩家属性
    /// </summary>
    public void SetPlayerAttribute()
    {
        // With no player instance the method returns and every widget keeps its previous content.
        CPlayer player = SingletonObject<CPlayer>.GetInst();

        if (player == null)
        {
            return;
        }

        stCharacterCard character = player.GetPlayerAttr();
        stPlayerInfo playerInfo = player.GetPlayerInfo();
        stHomeAvatarInfo homeInfo = player.GetHomeAvatarInfo();

        //攻击，防御，命中，闪避，暴击，暴击伤害，移动速度
        attributeValue[0].Text = character.nMaxHp.ToString();
        attributeValue[1].Text = character.nMaxMp.ToString();
        // Slots 2 and 5 are left out here because their value and title depend on the job; the
        // switch below fills them.
        attributeValue[3].Text = character.fPhysique.ToString();
        attributeValue[4].Text = character.fSpirit.ToString();
        attributeValue[6].Text = character.nDefence.ToString();
        attributeValue[7].Text = character.fMagicDefence.ToString();
        attributeValue[8].Text = character.nHitRate.ToString();
        attributeValue[9].Text = character.nDodge.ToString();
        attributeValue[10].Text = character.nBingo.ToString();
        attributeValue[11].Text = character.fTenaticy.ToString();
        // Crit damage is stored as a ratio, so 1.5 is shown as "150%" with no decimals.
        attributeValue[12].Text = (character.fBingoDamage * 100).ToString("f0") + "%";

        //角色名字
        playerName.Text = Common.SetPlayerName(homeInfo.szPlayerName);
        //当前经验
        playerExpBar.SetValue((float)playerInfo.uiExp / CLevelUpLoader.GetNeedExp());
        // The bar and the text share the same divisor. For example, 300 of 1200 gives a bar value
        // of 0.25 and the text "300/1200".
        experience.Text = "" + playerInfo.uiExp + "/" + CLevelUpLoader.GetNeedExp();

        //当前等级
        playerLevel.Text = "Lv." + homeInfo.uiPlayerLevel.ToString();

        //当前GS
        SetFightValue(player.GetPlayerGS());

        //赋值职业
        switch (homeInfo.uiPlayerJob)
        {
            // The title beside slots 2 and 5 is the first child of the value label's parent, and
            // it is retitled together with the value for each job. A job id outside these four
            // cases leaves both slots and the icon as they were.
            case 11000004://狂战士
                UITool.LoadSprite(jobIcon, "atlas_ui_playerinfobg_v1", "game_Occupation_Kae_licon");
                (attributeValue[2].ElementObj.transform.parent.GetChild(0)).GetComponent<UILabel>().text = CGUITextLoader.GetText(9999159);//智力
                (attributeValue[5].ElementObj.transform.parent.GetChild(0)).GetComponent<UILabel>().text = CGUITextLoader.GetText(9999167);//魔攻

                attributeValue[2].Text = character.fIntel.ToString();
                attributeValue[5].Text = character.fMagicAttack.ToString();
                break;
            case 11000001://刺客
                UITool.LoadSprite(jobIcon, "atlas_ui_playerinfobg_v1", "game_Occupation_Assassin_licon");
                (attributeValue[2].ElementObj.transform.parent.GetChild(0)).GetComponent<UILabel>().text = CGUITextLoader.GetText(9999158);//力量
                (attributeValue[5].ElementObj.transform.parent.GetChild(0)).GetComponent<UILabel>().text = CGUITextLoader.GetText(9999168);//物攻

                attributeValue[2].Text = character.fStrenth.ToString();
                attributeValue[5].Text = character.nAttack.ToString();
                break;
            case 11000002://战士
                UITool.LoadSprite(jobIcon, "atlas_ui_playerinfobg_v1", "game_Occupation_warrior_licon");
                (attributeValue[2].ElementObj.transform.parent.GetChild(0)).GetComponent<UILabel>().text = CGUITextLoader.GetText(9999158);//力量
                (attributeValue[5].ElementObj.transform.parent.GetChild(0)).GetComponent<UILabel>().text = CGUITextLoader.GetText(9999168);//物攻

                attributeValue[2].Text = character.fStrenth.ToString();
                attributeValue[5].Text = character.nAttack.ToString();
                break;
            case 11000003://术士

                UITool.LoadSprite(jobIcon, "atlas_ui_playerinfobg_v1", "game_Occupation_Master_licon");
                (attributeValue[2].ElementObj.transform.parent.GetChild(0)).GetComponent<UILabel>().text = CGUITextLoader.GetText(9999159); //智力
                (attributeValue[5].ElementObj.transform.parent.GetChild(0)).GetComponent<UILabel>().text = CGUITextLoader.GetText(9999167);//魔攻

                attributeValue[2].Text = character.fIntel.ToString();
                attributeValue[5].Text = character.fMagicAttack.ToString();
                break;
        }

        Vector2 size = new Vector2(88, 62);

        for (int i = 0; i < attributeValue.Length; i++)
        {
            size.x = size.x + attributeValue[i].CalculatePrintedSize().x;
            if (size.x > 222)
            {
                size.x = 222;
            }
            size.x = 88;
        }
    }

    /// <summary>
    /// 设置GS分数
    /// </summary>
    /// <param name="fGS">GS值</param>
    public void SetFightValue(float fGS)
    {
        // The score is rounded to a whole number and right-aligned in the six sprites. Leading
        // unused slots are hidden, then each digit selects a sprite named after it. For 1234.6 the
        // text is "1235" and NULLNum is 2, so slots 0 and 1 are hidden and the digits go into
        // slots 2 to 5.
        string gs = fGS.ToString("f0");
        int num;
        int NULLNum = 6 - gs.Length;

        // With more than six digits, NULLNum starts at zero and filling stops at the last slot
        // of the six-slot array.
        if (NULLNum < 0)
        {
            NULLNum = 0;
        }

        for (num = 0; num < NULLNum; num++)
        {
            fightingIcon[num].SetActive(false);
        }

        for (int i = 0, length = gs.Length; i < length && NULLNum < fightingIcon.Length; i++)
        {

            fightingIcon[NULLNum].SetSprite("number_power_" + gs[i]);

            // Slots hidden by an earlier, shorter score are switched back on here.
            if (fightingIcon[NULLNum].IsActive() == false)
            {
                fightingIcon[NULLNum].SetActive(true);
            }

            NULLNum++;
        }
    }



    #endregion
}
