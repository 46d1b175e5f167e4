/*
 * Drives one partner slot in the choose-buddies panel. The constructor binds the slot's sprites,
 * label and checkbox by indexed element names and hides the slot when its key is zero. Refresh
 * rebuilds the look from static partner data, item counts and PartnerManager. It tints the slot
 * black with an activation marker unless partner info exists, and it flags the fighting partner.
 * Clicks go to the mediator and, during one guide type, to BattleGuideManager.
 */
using System;
using System.Collections.Generic;

class BuddiesComponent
{
    private CPanel m_panel;
    private CSprite m_spActive;
    private CSprite m_spIcon;
    private CSprite m_spChuZhanZhong;
    private CSprite m_spDitu;
    private CSprite m_spQuality;
    private CLabel m_Level;
    private CCheckbox m_cbxBuddy;
    private UnityEngine.GameObject m_item;
    private ChooseBuddiesMediator m_mediator;
    private UInt32 buddyKey;
    public bool isActive = false;
    public bool isFight = false;
    private PartnerSortItem m_partnerInfo;
    private PartnerManager m_partnerManager;
    private CPartnerLoader m_loader;
    public BuddiesComponent(CPanel panel, ChooseBuddiesMediator mediator, int index, UInt32 buddyKey)
    {
        m_mediator = mediator;
        m_panel = panel;
        // Element names end in "0" plus the index, so index 2 looks up "(Sprite)active02",
        // "(Label)level02" and so on.
        m_spActive = m_panel.GetElementBase("(Sprite)active0" + index.ToString()) as CSprite;
        m_spChuZhanZhong = m_panel.GetElementBase("(Sprite)chuzhanzhong0" + index.ToString()) as CSprite;
        m_spIcon = m_panel.GetElementBase("(Sprite)icon0" + index.ToString()) as CSprite;
        m_spDitu = m_panel.GetElementBase("(Sprite)ditu0" + index.ToString()) as CSprite;
        m_spQuality = m_panel.GetElementBase("(Sprite)quality0" + index.ToString()) as CSprite;
        m_Level = m_panel.GetElementBase("(Label)level0" + index.ToString()) as CLabel;
        m_cbxBuddy = m_panel.GetElementBase("(Toggle)buddy0" + index.ToString()) as CCheckbox;
        m_cbxBuddy.SetClickDelegate(onBuddyClick);
        m_item = m_cbxBuddy.ElementObj.transform.parent.gameObject;
        this.buddyKey = buddyKey;
        // A zero key marks an empty slot: it is hidden, m_loader stays null, and Refresh returns
        // early for it.
        if (buddyKey == 0)
        {
            m_item.SetActive(false);
        }
        else
        {
            m_item.SetActive(true);
            m_loader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(buddyKey);
            m_spIcon.SetSprite(m_loader.GetIcon(), true);
        }
        m_partnerManager = SingletonObject<PartnerManager>.GetInst();
        SetChuZhanZhongActive(false);
        SetBuddyActive(false);
        m_spQuality.SetActive(false);
    }

    public UInt32 BuddyKey
    {
        get
        {
            return buddyKey;
        }
    }

    /// <summary>
    /// Pairs the checkbox object with the same click handler that the constructor registers on it.
    /// </summary>
    public KeyValuePair<UnityEngine.GameObject, CheckboxClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<UnityEngine.GameObject, CheckboxClickDelegate>(m_cbxBuddy.ElementObj, onBuddyClick);
    }

    public void Refresh()
    {
        if (buddyKey == 0) return;

        m_spQuality.SetActive(false);
        SetBuddyActive(false);

        // Element 0 of each pair is an item ID and element 1 is the required count. Meeting either
        // pair picks the first marker sprite, otherwise the second one is used.
        if (GetCanActive(m_loader.qiyueid[0], m_loader.qiyueid[1])
           || GetCanActive(m_loader.qiyuepieceid[0], m_loader.qiyuepieceid[1]))
        {
            m_spActive.SetSprite("game__0000_可激活", false);
        }
        else
        {
            m_spActive.SetSprite("game__0001_未激活", false);
        }
        m_cbxBuddy.ElementObj.GetComponent<UISprite>().spriteName = Common.GetQualityFrame(m_loader.quality);
        m_spQuality.SetSprite(Common.GetQualityBaoShi(m_loader.quality), false);
        m_partnerInfo = m_partnerManager.GetPartnerInfo(buddyKey);
        // Without partner info the slot keeps the dark, marker-showing state set above, with level
        // and quality gem hidden.
        if (m_partnerInfo == null) return;
        m_Level.Text = m_partnerInfo.info.uiPartnerLv.ToString();
        m_spQuality.SetActive(true);
        SetBuddyActive(true);
        // The fighting marker appears only on the slot whose key equals a nonzero fightId; every
        // other slot clears it.
        if (buddyKey == m_partnerManager.fightId && m_partnerManager.fightId != 0)
        {
            SetChuZhanZhongActive(true);
        }
        else
        {
            SetChuZhanZhongActive(false);
        }
    }

    private bool GetCanActive(uint itemid, uint num)
    {
        uint curItemNum = SingletonObject<ItemManager>.GetInst().GetItemNum(itemid, true);
        // Example: holding 5 of an item with 5 required returns true, while holding 4 returns
        // false.
        if (curItemNum >= num)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 设置出战中标记是否显示
    /// </summary>
    /// <param name="bActive"></param>
    private void SetChuZhanZhongActive(bool bActive)
    {
        m_spChuZhanZhong.SetActive(bActive);
        isFight = bActive;
    }

    /// <summary>
    /// 设置伙伴是否激活
    /// </summary>
    /// <param name="bActive"></param>
    private void SetBuddyActive(bool bActive)
    {
        if (bActive)
        {
            m_Level.SetActive(true);
            m_spQuality.SetActive(true);
            m_spIcon.SetSpriteColor(new UnityEngine.Color(1, 1, 1, 1));
            m_spDitu.SetSpriteColor(new UnityEngine.Color(1, 1, 1, 1));
            m_cbxBuddy.ElementObj.GetComponent<UISprite>().color = new UnityEngine.Color(1, 1, 1, 1);
            m_spActive.SetActive(false);
        }
        else
        {
            m_Level.SetActive(false);
            m_spQuality.SetActive(false);
            // A black tint with full alpha turns the icon, backdrop and frame into a silhouette
            // for slots without partner info.
            m_spIcon.SetSpriteColor(new UnityEngine.Color(0, 0, 0, 1));
            m_spDitu.SetSpriteColor(new UnityEngine.Color(0, 0, 0, 1));
            m_cbxBuddy.ElementObj.GetComponent<UISprite>().color = new UnityEngine.Color(0, 0, 0, 1);
            m_spActive.SetActive(true);
        }
        // isActive always matches the last state passed here, just as isFight follows
        // SetChuZhanZhongActive.
        isActive = bActive;
    }

    /// <summary>
    /// 选中伙伴
    /// </summary>
    public void SetCheckBoxState()
    {
        m_cbxBuddy.IsChecked = true;
    }

    /// <summary>
    /// 点击伙伴图标的按钮响应
    /// </summary>
    /// <param name="source"></param>
    private void onBuddyClick(CCheckbox source)
    {
        m_mediator.ShowCurBuddyInfo(this);
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.JiuGuan)
        {
            // The guide call takes its key-value pairs and mediator from the ChooseBuddiesMediator
            // singleton rather than from m_mediator.
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<ChooseBuddiesMediator>.GetInst().GetActiveKeyValue(), SingletonObject<ChooseBuddiesMediator>.GetInst(), false, false, 1);
        }
    }
}
