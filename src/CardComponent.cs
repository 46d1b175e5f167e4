/*
 * Drives one partner card inside a paged panel. The constructor finds the card's widgets by adding
 * the given index to each element name, creates the card's own avatar loader and shows the card's
 * root object. SetPartnerInfo fills the card from static partner data and the partner manager's
 * score, or hides the card when the id has no data. ResetInfo blanks and hides the card. Release
 * also frees the avatar loader, after which SetPartnerInfo can no longer be used.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CardComponent
{
    private BaseMediator parentMediator;
    public CPanel dynamicPanel;

    private PartnerLoading partnerAvatar = null;
    private CButton partnerCardButton;
    private CLabel partnerName;
    private CSprite jobIcon;
    private CSprite jobIconBg;
    private CSprite fightingTitle;
    private CLabel fightingValue;

    private CUITexture partnerTexture;
    private CSprite cardFloor;

    private eCardType m_CardType;
    public GameObject cardObject;
    public int index = 0;
    public int page = 0;

    /// <summary>
    /// When dynamic is null this returns with no widgets bound, and SetPartnerInfo and ResetInfo
    /// would then fail on them, so callers need a real panel. For index 3 the button is looked up
    /// as "(Button)partnercard3".
    /// </summary>
    public CardComponent(BaseMediator mediator, CDynamicComponent parent, CPanel dynamic, eCardType cardtype, int index, int page)
    {
        parentMediator = mediator;
        dynamicPanel = dynamic;
        m_CardType = cardtype;

        if (dynamicPanel == null)
        {
            return;
        }

        partnerCardButton = dynamicPanel.GetElementBase("(Button)partnercard" + index) as CButton;
        cardFloor = dynamicPanel.GetElementBase("(Sprite)cardbookfloor" + index) as CSprite;
        partnerName = dynamicPanel.GetElementBase("(Label)partnername" + index) as CLabel;
        jobIcon = dynamicPanel.GetElementBase("(Sprite)jobicon" + index) as CSprite;
        jobIconBg = dynamicPanel.GetElementBase("(Sprite)jobiconfloor" + index) as CSprite;

        fightingTitle = dynamicPanel.GetElementBase("(Sprite)fightingtitle" + index) as CSprite;
        fightingValue = dynamicPanel.GetElementBase("(Label)fightvalue" + index) as CLabel;

        partnerTexture = dynamicPanel.GetElementBase("(Texture)partnertex" + index) as CUITexture;

        if (partnerAvatar == null)
        {
            partnerAvatar = new PartnerLoading(false, true);
            partnerAvatar.LoadStage = false;
            partnerAvatar.Init();
        }

        // The card's root is the button's parent, so toggling cardObject shows or hides the whole
        // card, not just the button.
        cardObject = partnerCardButton.ElementObj.transform.parent.gameObject;
        cardObject.SetActive(true);

        this.index = index;
        this.page = page;
    }

    public void SetPartnerInfo(uint id, bool recruit)
    {
        CPartnerLoader partner = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(id);
        // Unknown ids hide the card instead of leaving the previous partner's data on screen.
        if (partner == null)
        {
            cardObject.SetActive(false);
            return;
        }
        cardObject.SetActive(true);

        partnerAvatar.InitPartner(id);
        // Each index and page pair gets its own avatar position; index 2 on page 1 sits at (2000,
        // 1000, 0).
        partnerAvatar.SetPosition(new Vector3(1000 * index, page * 1000, 0));
        partnerAvatar.SetUITexture = partnerTexture;
        // The avatar render's aspect follows the target texture's width over height.
        partnerAvatar.SetAspect(partnerTexture.Size.x / partnerTexture.Size.y);

        partnerName.Text = partner.ColorName();

        // A jobIndex outside 1 to 6 matches no case and leaves the icon's previous sprite in
        // place.
        switch (partner.jobIndex)
        {
            case 1:
                jobIcon.SetSprite("professionicon_cike", false); break;
            case 2:
                jobIcon.SetSprite("professionicon_kuangzhanshi", false); break;
            case 3:
                jobIcon.SetSprite("professionicon_fashi", false); break;
            case 4:
                jobIcon.SetSprite("professionicon_shengwushi", false); break;
            case 5:
                jobIcon.SetSprite("professionicon_kuangzhanshi", false); break;
            case 6:
                jobIcon.SetSprite("professionicon_linghunlieshou", false); break;
        }               

        // Quality is 1-based here: quality 3 reads element 2 of both name tables.
        string frameName = DEFINE.PARTNER_FRAME_NAME[partner.quality - 1];
        cardFloor.SetSprite(frameName, false);

        string jobBgName = DEFINE.PARTNER_JOB_BG_NAME[partner.quality - 1];
        jobIconBg.SetSprite(jobBgName, false);

        float fighting = SingletonObject<PartnerManager>.GetInst().GetPartnerGS(partner.GetKey());
        SetFighting(fighting);
    }

    public void ResetInfo()
    {
        partnerName.Text = string.Empty;
        cardObject.SetActive(false);
    }

    /// <summary>
    /// The loader is released with the Memory destroy type and then nulled, so a second Release
    /// skips it.
    /// </summary>
    public void Release()
    {
        if (partnerAvatar != null)
        {
            partnerAvatar.Release(eObjectDestroyType.Memory);
            partnerAvatar = null;
        }

        ResetInfo();
    }

    /// <summary>
    /// Scores below 1 show nothing; others are rounded to a whole number, so 1234.6 shows "1235".
    /// </summary>
    void SetFighting(float fighting)
    {
        if (fighting >= 1f)
        {
            fightingValue.Text = fighting.ToString("f0");
        }
        else
        {
            fightingValue.Text = string.Empty;
        }
    }

    #region 按钮响应

    void OnCardClick(CButton button)
    {
        if (button == null)
        {
            return;
        }
    }

    #endregion
}
