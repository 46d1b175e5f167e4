/*
 * Shows a player profile panel with an avatar model, job logo, level, experience, eight attribute
 * labels, a six-digit power score and a name. The data comes from one of three sources, each with
 * its own SetPlayerInfo overload: the local player, an arena enemy record or a player data record.
 * Each overload stores a look type, builds the avatar once, turns on the logo for the job and
 * fills the widgets. Close clears the per-open state (logos and avatar) and uses the stored look
 * type to decide which other mediator to notify. AddEvent must bind the widgets before any
 * overload runs.
 */
using System;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class PlayerBaseInforMediator :BaseMediator
{
    #region field
    CUITexture m_cAvatar;

    /// <summary>
    /// Eight labels bound to shuxingzhi1 to shuxingzhi8. Every overload fills them in the order HP,
    /// attack, defence, hit, dodge, crit rate, crit damage, move speed.
    /// </summary>
    CLabel[] attributeValues;

    CProgressBar expValue;//经验条
    CLabel expValueText; //经验
    CLabel level;//等级
    CLabel playerName;//玩家名字

    CButton closeBtn;//关闭按钮

    /// <summary>
    /// Indexes 0 to 3 hold the job logos found by transform path. The overloads turn one on, and
    /// Close hides all four.
    /// </summary>
    GameObject[] careerLogo;//职业logo 四种
    AvatarLoading avatarLoad;

    /// <summary>
    /// Set by each SetPlayerInfo overload and read by Close to choose the closing path.
    /// </summary>
    eLookPlayerType lookType;

    CSprite[] powerSpirites;
    #endregion

    #region method

    public override void Open()
    {
        base.Open();
        if (isOpen == false)
        {
            return;
        } 
    }
    protected override void AddEvent()
    {
        base.AddEvent();
        closeBtn = panel.GetElementBase("(Button)fanhui") as CButton;
        closeBtn.SetClickDelegate(Close);

        expValueText = panel.GetElementBase("(Label)jueseexpzhi") as CLabel;

        expValue = panel.GetElementBase("(ProgressBar)exp") as CProgressBar;

        level = panel.GetElementBase("(Label)jueselv") as CLabel;

        attributeValues = new CLabel[8];

        careerLogo = new GameObject[4];
        powerSpirites = new CSprite[6];


        for (int i = 0; i < attributeValues.Length; i++)
        {
            attributeValues[i] = panel.GetElementBase("(Label)shuxingzhi" + (i + 1).ToString()) as CLabel;
        }

        for (int i = 0; i < powerSpirites.Length; ++i)
        {
            powerSpirites[i] = panel.GetElementBase("(Sprite)zhanlizhi" + (i + 1).ToString()) as CSprite;
        }

        playerName = panel.GetElementBase("(Label)juesemingcheng") as CLabel;

        // These are found by transform path, not by element name. If a node is missing, FindChild
        // returns null and reading .gameObject throws.
        careerLogo[0] = panel.ElementObj.transform.FindChild("center/shuxingxianshi/zhiyelogo/cike").gameObject;
        careerLogo[1] = panel.ElementObj.transform.FindChild("center/shuxingxianshi/zhiyelogo/fashi").gameObject;
        careerLogo[2] = panel.ElementObj.transform.FindChild("center/shuxingxianshi/zhiyelogo/kuangzhanshi").gameObject;
        careerLogo[3] = panel.ElementObj.transform.FindChild("center/shuxingxianshi/zhiyelogo/shengwushi").gameObject;


        m_cAvatar = panel.GetElementBase("(Texture)juesemoxing") as CUITexture;
    }


    /// <summary>
    /// Digits are left-aligned. All six sprites are shown first, then the trailing 6 - length are
    /// hidden, and each digit's sprite is written from slot 0. For a score of 4321, slots 5 and 4
    /// are hidden and the digits fill slots 0 to 3. The uint and EnemyInfoData overloads below do
    /// the same with a different source value.
    /// </summary>
    private void SetGsvalue(CPlayer player)
    {
        for (int i = 0; i < 6; i++)
        {
            powerSpirites[i].SetActive(true);
        }

        string num = player.GetPlayerGS().ToString();
        int length = 6 - num.Length;
        for (int i = 0; i < length; i++)
        {
            powerSpirites[6 - i - 1].SetActive(false);
        }

        for (int i = 0; i < num.Length; i++)
        {
            powerSpirites[i].SetSprite("fighting_" + num[i]);
        }
    }

    private void SetGsvalue(uint gsvalue)
    {
        for (int i = 0; i < 6; i++)
        {
            powerSpirites[i].SetActive(true);
        }
        
        string num = gsvalue.ToString();
        int length = 6 - num.Length;
        for (int i = 0; i < length; i++)
        {
            powerSpirites[6 - i - 1].SetActive(false);
        }

        for (int i = 0; i < num.Length; i++)
        {
            powerSpirites[i].SetSprite("fighting_" + num[i]);
        }
    }



    private void SetGsvalue(EnemyInfoData playerData)
    {
        for (int i = 0; i < 6; i++)
        {
            powerSpirites[i].SetActive(true);
        }

        string num = playerData.uiFightCapacity.ToString();
        int length = 6 - num.Length;
        for (int i = 0; i < length; i++)
        {
            powerSpirites[6 - i - 1].SetActive(false);
        }

        for (int i = 0; i < num.Length; i++)
        {
            powerSpirites[i].SetSprite("fighting_" + num[i]);
        }
    }

    //创建角色外观avatar
    void CreateAvatar(uint jobType, uint clothes, uint weapon, string strStage = null)
    {
        // The model is built only when none exists. Repeated SetPlayerInfo calls keep the first
        // avatar until Close releases it and clears the field.
        if (avatarLoad == null)
        {
            avatarLoad = new AvatarLoading(false, true);
            // Init runs before CreateAvatar, and the result is then drawn into m_cAvatar through
            // SetUITexture.
            avatarLoad.Init();
            avatarLoad.LocalAvatarPosition = new Vector3(0f, -0.79f, 3.5f);
            avatarLoad.CreateAvatar(strStage, jobType, clothes, weapon, true);

            avatarLoad.SetPosition(new Vector3(1000f, 3000f, 0f));
            avatarLoad.MovePos = new Vector3(0, 0, 1000);
            avatarLoad.SetUITexture = m_cAvatar;
        }
    }
   
    /// <summary>
    /// 设置玩家信息
    /// 副本交互中 竞技场
    /// </summary>
    /// <param name="playerData"></param>
    public void SetPlayerInfo(EnemyInfoData playerData, eLookPlayerType type = eLookPlayerType.RodeoType)
    {
        // Close reads this value, so closing this view also re-enables touch on ArenaMediator.
        lookType = eLookPlayerType.RodeoType;

        CreateAvatar((uint)playerData.uiJob, (uint)playerData.uiEquipID, (uint)playerData.uiWeaponID);

        //战力
        SetGsvalue(playerData);

        // Job ids map to logo slots: 11000001 to 0, 11000003 to 1, 11000004 to 2 and 11000002 to
        // 3. Any other id only logs an error and shows no logo. The other two overloads use the
        // same mapping.
        switch ((uint)playerData.uiJob)
        {
            case 11000001://刺客
                careerLogo[0].SetActive(true);
                break;
            case 11000004://狂战士
                careerLogo[2].SetActive(true);
                break;
            case 11000002://圣武士
                careerLogo[3].SetActive(true);
                break;
            case 11000003://法师
                careerLogo[1].SetActive(true);
                break;
            default:
                MyLog.LogError("Error: have no this job id");
                break;
        }
        //需要经验
        CLevelUpLoader levelup = SingletonObject<CStaticDownload<CLevelUpLoader>>.GetInst().GetStaticInfo(playerData.uiLvl);

        // The percentage is truncated, not rounded. For example, 257 of 1000 gives a bar of 0.257
        // and the text "25%". With no level-up row for this level, the bar and the text fall back
        // to 0.
        int newExpPert = 0;
        if (levelup != null)
        {
            float exp = levelup.GetExp();
            float curexp = playerData.uiExp;

            expValue.SetValue(curexp / exp);

            newExpPert = (int)(curexp / exp * 100);
        }
        else
        {
            expValue.SetValue(0);

            newExpPert = 0;
        }
        expValueText.Text = newExpPert.ToString() + "%";


        //等级值
        level.Text = playerData.uiLvl.ToString();

        stCharacterCard attr = playerData.uiOutcharacterCard;
        // The card arrives encoded and is decoded before any field is read. The local-player
        // overload uses the card from GetPlayerAttr as it is.
        attr = attr.Decode();


        attributeValues[0].Text = attr.nMaxHp.ToString();
        attributeValues[1].Text = attr.nAttack.ToString();
        attributeValues[2].Text = attr.nDefence.ToString();
        attributeValues[3].Text = attr.nHitRate.ToString();
        attributeValues[4].Text = attr.nDodge.ToString();
        attributeValues[5].Text = attr.nBingo.ToString();
        // A crit damage ratio of 1.5 shows as "150%", and a move speed of 1.25 shows as 125 after
        // truncation.
        attributeValues[6].Text = (attr.fBingoDamage * 100).ToString("f0") + "%";
        attributeValues[7].Text = ((int)(attr.fMoveSpeed * 100)).ToString();


        playerName.Text = Common.SetPlayerName(playerData.uiName);
    }





    /// <summary>
    /// 设置玩家信息
    /// </summary>
    /// <param name="type"></param>
    public void SetPlayerInfo(eLookPlayerType type = eLookPlayerType.BaseType)
    {
        // The panel is filled only while it is open, and HomeMainMediator is opened before any
        // player data is read.
        if (IsOpen == false)
        {
            return;
        }

        SingletonObject<HomeMainMediator>.GetInst().Open();
        lookType = type;

        CPlayer player = SingletonObject<CPlayer>.GetInst();

        if (player == null)
        {
            return;
        }

        stPlayerInfo playerInfo = player.GetPlayerInfo();
        stHomeAvatarInfo avatarInfo = player.GetHomeAvatarInfo();

        // Power comes from GetPlayerGS. Experience comes from playerInfo, while level, job, name
        // and model parts come from the home avatar info.
        SetGsvalue(player);

        CreateAvatar(avatarInfo.uiPlayerJob, avatarInfo.uiClothesID, avatarInfo.uiWeaponID);

        switch (avatarInfo.uiPlayerJob)
        {
            case 11000001://刺客
                careerLogo[0].SetActive(true);
                break;
            case 11000004://狂战士
                careerLogo[2].SetActive(true);
                break;
            case 11000002://圣武士
                careerLogo[3].SetActive(true);
                break;
            case 11000003://法师
                careerLogo[1].SetActive(true);
                break;
            default:
                MyLog.LogError("Error: have no this job id");
                break;
        }


        //需要经验
        CLevelUpLoader levelup = SingletonObject<CStaticDownload<CLevelUpLoader>>.GetInst().GetStaticInfo(avatarInfo.uiPlayerLevel);

        int newExpPert = 0;
        if (levelup != null)
        {
            float exp = levelup.GetExp();
            float curexp = playerInfo.uiExp;

            expValue.SetValue(curexp / exp);
            newExpPert = (int)(curexp / exp * 100);
        }
        else
        {
            expValue.SetValue(0);
            newExpPert = 0;
        }
        expValueText.Text = newExpPert.ToString() + "%";


        //等级值
        level.Text = avatarInfo.uiPlayerLevel.ToString();

        stCharacterCard attr = player.GetPlayerAttr();


        attributeValues[0].Text = attr.nMaxHp.ToString();
        attributeValues[1].Text = attr.nAttack.ToString();
        attributeValues[2].Text = attr.nDefence.ToString();
        attributeValues[3].Text = attr.nHitRate.ToString();
        attributeValues[4].Text = attr.nDodge.ToString();
        attributeValues[5].Text = attr.nBingo.ToString();
        attributeValues[6].Text = (attr.fBingoDamage * 100).ToString("f0") + "%";
        attributeValues[7].Text = ((int)(attr.fMoveSpeed * 100)).ToString();

        playerName.Text = Common.SetPlayerName(avatarInfo.szPlayerName);
    }



    /// <summary>
    /// Holds the display name that only the stPlyerData overload shows, so callers set it before
    /// calling that overload.
    /// </summary>
    public string Name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    private string m_name;

    /// <summary>
    /// 设置玩家信息
    /// </summary>
    /// <param name="data">玩家数据</param>
    public void SetPlayerInfo(stPlyerData data, eLookPlayerType type = eLookPlayerType.ChatType)
    {
        // Unlike the enemy overload, this one stores the type it is given, so Close follows
        // whichever path the caller chose.
        lookType = type;

        //战力
        SetGsvalue(data.uiFight);
        //创建玩家模型
        CreateAvatar((uint)data.uiJobId, (uint)data.uiClothesId, (uint)data.uiWeaponId);
        //职业

        switch ((uint)data.uiJobId)
        {
            case 11000001://刺客
                careerLogo[0].SetActive(true);
                break;
            case 11000004://狂战士
                careerLogo[2].SetActive(true);
                break;
            case 11000002://圣武士
                careerLogo[3].SetActive(true);
                break;
            case 11000003://法师
                careerLogo[1].SetActive(true);
                break;
            default:
                MyLog.LogError("Error: have no this job id");
                break;
        }

        //需要经验
        CLevelUpLoader levelup = SingletonObject<CStaticDownload<CLevelUpLoader>>.GetInst().GetStaticInfo(data.uiLevel);

        int newExpPert = 0;
        if (levelup != null)
        {
            float exp = levelup.GetExp();
            float curexp = data.uiCurExp;

            expValue.SetValue(curexp / exp);

            newExpPert = (int)(curexp / exp * 100);
        }
        else
        {
            expValue.SetValue(0);
            newExpPert = 0;
        }
        expValueText.Text = newExpPert.ToString() + "%";
        //等级值
        level.Text = data.uiLevel.ToString();

        attributeValues[0].Text = data.uiHp.ToString();
        attributeValues[1].Text = data.uiAttack.ToString();
        attributeValues[2].Text = data.uiDefense.ToString();
        attributeValues[3].Text = data.uiHit.ToString();
        attributeValues[4].Text = data.uiDodge.ToString();
        attributeValues[5].Text = data.uiCritRate.ToString();
        attributeValues[6].Text = (data.uiCritHurt * 100).ToString("f0") + "%";
        attributeValues[7].Text = ((int)(data.uiSpeed * 100)).ToString();

        // The name comes from the value stored through Name, not from a field of data.
        playerName.Text = Common.SetPlayerName(m_name);
    }

    public override void Update()
    {
        base.Update();
    }

    #endregion
    public override void Close(CButton source = null)
    {
        // Logos are only ever switched on by the overloads. All four are hidden here so the next
        // open does not show a stale job.
        for (int i = 0; i < careerLogo.Length; ++i)
        {
            careerLogo[i].SetActive(false);
        }

        if (avatarLoad != null)
        {
            // Releasing the loader and setting it to null lets CreateAvatar build a new model on
            // the next SetPlayerInfo.
            avatarLoad.Release(eObjectDestroyType.Memory);
            avatarLoad = null;
        }

        // Logo and avatar cleanup runs for every look type, but base.Close is reached only through
        // these three branches. The base and chat paths set CanNotClose on ChattingMediator before
        // closing. The arena path closes first and then re-enables EasyTouch on ArenaMediator.
        if (lookType == eLookPlayerType.BaseType)
        {
            SingletonObject<ChattingMediator>.GetInst().CanNotClose = true;
            base.Close(source);
        }
        else if (lookType == eLookPlayerType.RodeoType)
        {
            base.Close(source);
            SingletonObject<ArenaMediator>.GetInst().SetEasyTouchEnable(true);
        }
        else if (lookType == eLookPlayerType.ChatType)
        {
            SingletonObject<ChattingMediator>.GetInst().CanNotClose = true;
            base.Close(source);
        }
    }
}
