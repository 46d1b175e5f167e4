/*
 * Shows a detail panel for one ranked player, built from the public m_Data record that the caller
 * fills before calling Show. Show builds the character, SoulLoading, pet and partner model loaders
 * from that record and then opens the panel. Open adds a blur effect on the UI camera, writes the
 * name and fight-power digits, sets up the friend and worship buttons and updates whether worship
 * is allowed. RankManager calls Refresh after a worship reply, and calls Open then SetInfo after a
 * player-attribute reply. BtnClose releases every loader and the blur effect and turns the rank
 * list mediator back on.
 */
using UnityEngine;
using Protocol;

using System;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class RankInfoMediator : BaseMediator
{
    private CLabel m_clName;					//  角色名字
    private CUITexture m_avatarRender;           //  贴图
    private AvatarLoading m_alAvatar;			//  角色模型
    private SoulLoading m_alSoul;				//	战牌模型
    private PetLoading m_alPet;					//  宠物模型
    private PartnerLoading m_alPartner;			//  小伙伴模型
    private CButton m_cbClose;					//  关闭按钮
    private CButton m_cbFriend;					//  加好友
    private CButton m_cbMobai;					//  膜拜
    /// <summary>
    /// The six digit sprites for fight power, filled in AddEvent from elements fighting1 to
    /// fighting6; slot 0 is the leftmost digit.
    /// </summary>
    CSprite[] fightingIcon;						//  角色战斗力

    private string m_name;						//  对方名字
    private bool m_bIsServe;					//  是否在线

    private int m_iRankvalue;					//  用于存储要查看的目标排名

    private Camera imageCamera;
    int m_Step;
    /// <summary>
    /// Every loader, label and button check reads this record, so it must hold the target player's
    /// data before Show or Open runs.
    /// </summary>
    public stRankData m_Data = new stRankData();

    protected override void AddEvent()
    {
        base.AddEvent();

        m_clName = panel.GetElementBase("(Label)namedesc") as CLabel;
        m_avatarRender = panel.GetElementBase("(Texture)partner") as CUITexture;
        fightingIcon = new CSprite[6];
        for (int i = 0; i < fightingIcon.Length; i++)
        {
            // The element name uses i + 1, so index 0 looks up "(Sprite)fighting1" and index 5
            // looks up "(Sprite)fighting6".
            fightingIcon[i] = panel.GetElementBase("(Sprite)fighting" + (i + 1).ToString()) as CSprite;
        }
        m_cbClose = panel.GetElementBase("(Button)fullscreen") as CButton;
        m_cbFriend = panel.GetElementBase("(Button)friend") as CButton;
        m_cbMobai = panel.GetElementBase("(Button)mobai") as CButton;
        // GameObject.Find returns null when the path does not exist, and the GetComponent call on
        // it would then throw; the camera found here is the one that gets the blur in Open.
        imageCamera = GameObject.Find("UIRoot(2D)(2)/UICamera").GetComponent<Camera>();

        m_cbClose.SetFullScreenButton();
        // The fullscreen button is the close path, so any click outside the other buttons runs
        // BtnClose and releases the models.
        m_cbClose.SetClickDelegate(BtnClose);
        m_cbFriend.SetClickDelegate(FriendButtonClick);
        m_cbMobai.SetClickDelegate(MobaiButtonClick);

    }

    public void Show()
    {
        m_Step = 0;
        // CreateAvatar does nothing while m_alAvatar is still set, so calling Show again before
        // BtnClose keeps the first character model; the partner step is skipped when uiPartnerId
        // is 0.
        CreateAvatar(m_Data.uiJobId, m_Data.uiClothesId, m_Data.uiWeaponId);
        InitSoulAvatar(m_Data.uiMountId, m_Data.uiMountModelId);
        InitPetAvatar(m_Data.uiPetId, m_Data.uiPetModelId);
        InitPartnerAvatar(m_Data.uiPartnerId);

        Open();
    }

    public override void Open()
    {
        base.Open();
        // The effect is created on imageCamera; BtnClose later closes and releases it through the
        // same manager.
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera, eImageEffect.FastBlur, 24);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3, 0.25f);

        // SetInfo fills the labels, CheckIsFriend decides which buttons show, and Refresh then
        // sets the worship button's enabled state, so it has to run after CheckIsFriend has made
        // that button visible.
        SetInfo();
        CheckIsFriend();
        Refresh();

    }

    //设置玩家名字和战斗力
    public void SetInfo()
    {
        m_clName.Text = Common.SetPlayerName(m_Data.szName).ToString();
        SetFightValue(m_Data.uiFightPower);
    }

    //检查是否为好友
    private void CheckIsFriend()
    {
        // When the target is the local player, both social buttons are hidden and nothing else in
        // this method runs.
        if (m_Data.uiPlayerId == SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPlayerId)
        {
            m_cbFriend.SetActive(false);
            m_cbMobai.SetActive(false);
            return;
        }
        else if (SingletonObject<FriendManager>.GetInst().CheckIfFriends(m_Data.uiPlayerId))
        {
            m_cbFriend.SetActive(true);
            m_cbMobai.SetActive(true);
            // An existing friend still sees the button, but it is disabled and relabelled.
            m_cbFriend.Enabled = false;
            // Child 0 of the button holds the UILocalize label; changing its key alone does not
            // update the text, so Localize is called right after.
            m_cbFriend.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "yishihaoyou";
            m_cbFriend.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
        }
        else
        {
            m_cbFriend.SetActive(true);
            m_cbMobai.SetActive(true);
            m_cbFriend.Enabled = true;
            // This key is set again in this branch because the panel may have shown a friend
            // earlier with the other key.
            m_cbFriend.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().key = "jiaweihaoyou";
            m_cbFriend.ElementObj.transform.GetChild(0).GetComponent<UILocalize>().Localize();
        }
    }

    //显示战斗力
    private void SetFightValue(float fGS)
    {
        // Digits are right-aligned into the six sprites; e.g. 1234 hides slots 0 and 1 and fills 2
        // to 5. More than six digits are shown as all nines.
        string str = fGS.ToString("f0");
        // "f0" rounds to a whole number first; 1234567 has seven digits, so it becomes "999999".
        if (str.Length > fightingIcon.Length)
            str = new string('9', fightingIcon.Length);
        int k = 0;

        // After the clamp above, str has at most six characters, so this value is never negative
        // in practice; the check below is only a guard.
        int iStartPos = 6 - str.Length;
        if (iStartPos < 0)
            iStartPos = 0;
        for (k = 0; k < iStartPos; k++)
        {
            fightingIcon[k].SetActive(false);
        }

        for (int i = 0; i < str.Length; i++)
        {
            // Each character picks its own sprite, e.g. '7' selects "number_power_7"; slots hidden
            // by an earlier, longer value are shown again here.
            fightingIcon[iStartPos].SetSprite("number_power_" + str[i]);
            if (!fightingIcon[iStartPos].IsActive())
            {
                fightingIcon[iStartPos].SetActive(true);
            }
            iStartPos++;
        }
    }

    //设置角色部分
    private void CreateAvatar(uint jobType, uint clothes, uint weapon, string strStage = null)
    {
        if (m_alAvatar == null)
        {

            m_alAvatar = new AvatarLoading(true);
            m_alAvatar.Init();
            m_alAvatar.LocalAvatarPosition = new Vector3(1.12f, -0.09f, 3.5f);
            // The model's placement and camera offset are fixed constants, and the rendered image
            // goes to m_avatarRender through SetUITexture.
            m_alAvatar.CreateAvatar(strStage, jobType, clothes, weapon, false);
            m_alAvatar.SetPosition(new Vector3(1000, 3000, 0));
            m_alAvatar.MovePos = new Vector3(0, 0, 1000);
            m_alAvatar.CameraTrans.localPosition = new Vector3(1.04f, 0.55f, -1.35f);
            m_alAvatar.Depth = 30;
            m_alAvatar.SetUITexture = m_avatarRender;
            m_alAvatar.loadComplete = AvatarLoadComplete;

        }
    }

    private void AvatarLoadComplete()
    {
    }

    //设置战牌模型
    private void InitSoulAvatar(uint soulid, uint skinid)
    {
        // A new loader is created on every call, unlike CreateAvatar, which keeps an existing one.
        m_alSoul = new SoulLoading(true);
        m_alSoul.Init();
        m_alSoul.SetPosition(new Vector3(100, 100, 0));
        m_alSoul.Depth = 30;
        m_alSoul.GetCamera.transform.localPosition = new Vector3(0, 0, 0);
        // The callback is attached before CreateMount starts loading, so it is already in place
        // when loading ends.
        m_alSoul.loadComplete = SoulAvatarLoadComplete;
        m_alSoul.CreateMount(soulid, skinid, false);
    }
    private void SoulAvatarLoadComplete()
    {
        // Turning off SoulRotate keeps the model still before it is placed at a fixed local
        // position.
        if (m_alSoul.AvatarObj.GetComponent<SoulRotate>() != null)
        {
            m_alSoul.AvatarObj.GetComponent<SoulRotate>().enabled = false;
        }
        m_alSoul.AvatarObj.transform.localPosition = new Vector3(3.33f, -1.20f, 13.07f);
    }
    //宠物模型设置
    private void InitPetAvatar(uint soulid, uint skinid)
    {
        m_alPet = new PetLoading(true);
        m_alPet.Init();
        m_alPet.SetPosition(new Vector3(100, 100, 0));
        m_alPet.Depth = 30;
        m_alPet.GetCamera.transform.localPosition = new Vector3(0, 0, 0);
        m_alPet.loadComplete = PetAvatarLoadComplete;
        m_alPet.CreatePet(soulid, skinid, false);
    }

    private void PetAvatarLoadComplete()
    {
        // The pet model is checked for the same SoulRotate component as the SoulLoading model.
        if (m_alPet.AvatarObj.GetComponent<SoulRotate>() != null)
        {
            m_alPet.AvatarObj.GetComponent<SoulRotate>().enabled = false;
        }
        m_alPet.AvatarObj.transform.localPosition = new Vector3(1.12f, -1f, 6.25f);
    }

    //设置伙伴部分
    private void InitPartnerAvatar(uint soulid)
    {
        // A partner id of 0 means no partner model, so m_alPartner stays null and BtnClose skips
        // it.
        if (soulid == 0)
            return;
        m_alPartner = new PartnerLoading(true);
        m_alPartner.Init();
        m_alPartner.SetPosition(new Vector3(100, 100, 0));
        m_alPartner.Depth = 30;
        m_alPartner.GetCamera.transform.localPosition = new Vector3(0, 0, 0);
        m_alPartner.loadComplete = PartnerAvatarLoadComplete;
        m_alPartner.CreatPartner(soulid);

    }
    private void PartnerAvatarLoadComplete()
    {
        m_alPartner.AvatarObj.transform.localPosition = new Vector3(-1.49f, -0.95f, 5.62f);
    }


    //加好友
    private void FriendButtonClick(CButton source = null)
    {
        SingletonObject<FriendManager>.GetInst().ApplyFriend(m_Data.uiPlayerId);

        // The green tip appears as soon as the request is sent; it does not wait for a server
        // reply.
        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999408), Color.green);
    }

    private void MobaiButtonClick(CButton source = null)
    {
        // The reply arrives in RankManager.ResultWorship, which calls Refresh on success.
        SingletonObject<RankManager>.GetInst().RequestWorship(m_Data.uiPlayerId);
    }
    public void Refresh()
    {
        // Only bit 0x10 of the local player's uiUnionSign decides this: set disables worship,
        // clear enables it.
        if ((SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiUnionSign & 0x10u) == 0)
        {
            m_cbMobai.Enabled = true;
        }
        else
        {
            m_cbMobai.Enabled = false;
        }
    }

    //关闭按钮
    public void BtnClose(CButton source = null)
    {
        if (m_alAvatar != null)
        {
            // The character and partner loaders are released with the Memory type, while the
            // SoulLoading and pet loaders use Normal; each field is nulled so the next Show builds
            // fresh models.
            m_alAvatar.Release(eObjectDestroyType.Memory);
            m_alAvatar = null;
        }

        if (m_alSoul != null)
        {
            m_alSoul.Release(eObjectDestroyType.Normal);
            m_alSoul = null;
        }

        if (m_alPet != null)
        {
            m_alPet.Release(eObjectDestroyType.Normal);
            m_alPet = null;
        }

        if (m_alPartner != null)
        {
            m_alPartner.Release(eObjectDestroyType.Memory);
            m_alPartner = null;
        }

        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();
        // Enable(true) turns the rank list mediator back on before this panel closes.
        SingletonObject<RankMediator>.GetInst().Enable(true);
        base.Close(source);
    }

    /// <summary>
    /// A plain store for the target's rank; nothing else in this class reads m_iRankvalue.
    /// </summary>
    public int RankValue
    {
        set
        {
            m_iRankvalue = value;
        }
        get
        {
            return m_iRankvalue;
        }
    }
}
