/*
 * Builds and fills one card in a box-opening result display. The constructor adds a
 * "component_boxcard" panel to the mediator's dynamic card component, caches its labels, sprites
 * and buttons, and gives the panel its own UIPanel drawn above its container. A caller then uses
 * SetEquipBox, SetItemInfo or InitDataByID to set m_boxType, fill the matching child object and
 * choose what is visible. In a batch of ten, a card whose quality passes its type's threshold
 * shows only m_cardObj and is appended to the mediator's three parallel EpicGoldObj lists; any
 * other card shows its content object directly. The partner view can also slide two sub-panels
 * apart and back together with shared position tweens, guarded by isMoveFinish.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;
using Protocol;
using System;

[Hotfix]
[LuaCallCSharp]
public class ScrollCardItem
{
    /// <summary>
    /// Star sprites for a normal item card, filled from "(Sprite)itemstar1" to "(Sprite)itemstar5";
    /// SetItemInfo shows the first propQuality of them.
    /// </summary>
    CSprite[] m_CardStars = new CSprite[5];
    // 碎片的星级标识
    CSprite[] m_CardSuiPianStars = new CSprite[5];
    // 卡牌的背景
    string[] m_cardSpriteName = {
            "kpwk00",
            "kpwk00",
            "kpwk00",
            "kpwk00",
            "kpwk00"
    };
    //道具
    CButton m_btnViewItem;
    CLabel m_labItemName;
    CSprite m_sprItemIcon;
    CSprite m_sprItemCardBG;

    //碎片-道具
    CButton m_btnViewItemsuipian;
    CLabel m_labItemNamesuipian;
    CLabel m_labItemNumsuipian;
    CSprite m_sprItemIconsuipian;
    CSprite m_sprItemCardBGsuipian;
    CSprite m_sprItemCardFramesuipian;

    //装备
    CLabel equipAttributeName;
    CLabel equipAttributeValue;
    CLabel equipName;
    CSprite equipIcon;
    CSprite m_sprCardBg;
    CButton m_btnViewEquip;
    /// <summary>
    /// Backing field for EquipID; none of the setup methods here assign it, so it holds only what a
    /// caller sets.
    /// </summary>
    uint equipID;
    /// <summary>
    /// Set by SetEquipBox from the loader's equip type. It selects both the attribute name text and
    /// the stat that GetAttriButeValue reads.
    /// </summary>
    eChaarcterEquipType equipType;


    string[] m_partnerJobIcon = new string[]{
                "professionicon_cike",
                "professionicon_kuangzhshi",
                "professionicon_shengwushi",
                "professionicon_fashi"
                };
    CLabel m_labName;
    // 职业Icon
    CSprite m_cuPartnerIcon;
    CardAnimationMediator m_cardMediator;
    /// <summary>
    /// False while a partner expand or collapse tween is running; onNextClick ignores clicks until
    /// a finish delegate sets it back to true.
    /// </summary>
    bool isMoveFinish = true;
    // 技能按钮
    GameObject[] m_skillObjs = new GameObject[4];
    // 技能屬性
    CLabel[] m_labSkillTexts = new CLabel[4];
    // 技能Icon
    CSprite[] m_sprSkillIcons = new CSprite[4];

    //英雄模型
    CButton m_btnViewPartner;

    //英雄详细信息
    CButton m_btnViewPartner2;
    public CPanel panel;
    //UI 模板
    public GameObject m_cardObj;
    public GameObject m_partnerObj;
    public GameObject m_itemObj;
    public GameObject m_itemsuipianObj;
    public GameObject m_equipObj;
    uint partnerid;
    private EnumBoxItemType m_boxType = EnumBoxItemType.BoxItemType_Equip;
    List<uint> m_skillIDList = new List<uint>();
    private CSprite m_sprCard;
    // 数值属性
    private CLabel m_labHP;
    private CLabel m_labGongJi;
    private CLabel m_labFangYu;
    private GameObject m_partnerModelObj;
    private GameObject m_partnerInfoObj;
    private UITweenControl<TweenPosition> positionControl;
    /// <summary>
    /// Number of cards in the draw, passed to the constructor; only the value 10 turns on the
    /// hidden-card handling in the setup methods.
    /// </summary>
    private int lenght;
    private UIPanel m_uiPanel;
    /// <summary>
    /// Partner layout state used by onNextClick: 0 means collapsed and the next click expands, 1
    /// means expanded and the next click collapses.
    /// </summary>
    private int index;
    /// <summary>
    /// count is the batch size and is stored in lenght. The mediator must already hold
    /// CdynamicCardComponent, because the panel is created as one of its items here.
    /// </summary>
    public ScrollCardItem(CardAnimationMediator mediator, int count)
    {
        m_cardMediator = mediator;
        lenght = count;

        panel = m_cardMediator.CdynamicCardComponent.AddItem("component_boxcard", true);

        positionControl = panel.GetTweenPosition();
        // Each of the five child roots must exist under the panel, since .gameObject is read
        // straight from the lookup.
        m_cardObj = panel.ElementObj.transform.FindChild("card").gameObject;
        m_partnerObj = panel.ElementObj.transform.FindChild("partner").gameObject;
        m_itemObj = panel.ElementObj.transform.FindChild("item").gameObject;
        m_equipObj = panel.ElementObj.transform.FindChild("equip").gameObject;
        m_itemsuipianObj = panel.ElementObj.transform.FindChild("itemsuipian").gameObject;
        m_itemsuipianObj.SetActive(false);

        m_partnerObj.SetActive(false);
        m_itemObj.SetActive(false);
        m_equipObj.SetActive(false);



        m_btnViewItem = panel.GetElementBase("(Button)viewitem") as CButton;
        m_labItemName = panel.GetElementBase("(Label)itemname") as CLabel;

        m_sprItemIcon = panel.GetElementBase("(Sprite)itemicon") as CSprite;

        m_sprItemCardBG = panel.GetElementBase("(Sprite)itemframe3") as CSprite;
        //碎片
        m_btnViewItemsuipian = panel.GetElementBase("(Button)viewitemsuipian") as CButton;
        m_labItemNamesuipian = panel.GetElementBase("(Label)itemnamesuipian") as CLabel;
        m_labItemNumsuipian = panel.GetElementBase("(Label)itmeattributenumbersuipian") as CLabel;

        m_sprItemIconsuipian = panel.GetElementBase("(Sprite)itemiconsuipian") as CSprite;
        m_sprItemCardBGsuipian = panel.GetElementBase("(Sprite)itemframe3suipian") as CSprite;
        m_sprItemCardFramesuipian = panel.GetElementBase("(Sprite)itemframesuipian") as CSprite;

        //装备信息
        equipAttributeName = panel.GetElementBase("(Label)equipattributename") as CLabel;
        equipAttributeValue = panel.GetElementBase("(Label)equipattributenumber") as CLabel;
        equipName = panel.GetElementBase("(Label)equipname") as CLabel;
        equipIcon = panel.GetElementBase("(Sprite)equipicon") as CSprite;
        m_sprCardBg = panel.GetElementBase("(Sprite)equipframe") as CSprite;
        m_btnViewEquip = panel.GetElementBase("(Button)viewequip") as CButton;

        //数值属性
        m_labHP = panel.GetElementBase("(Label)attributenumber1") as CLabel;
        m_labGongJi = panel.GetElementBase("(Label)attributenumber2") as CLabel;
        m_labFangYu = panel.GetElementBase("(Label)attributenumber3") as CLabel;
        m_labName = panel.GetElementBase("(Label)partnername") as CLabel;

        m_partnerInfoObj = panel.ElementObj.transform.FindChild("partner/(Button)partnerinfo").gameObject;
        m_partnerModelObj = panel.ElementObj.transform.FindChild("partner/(Button)viewpartnerinfo").gameObject;


        // Both partner sub-panels start at the origin, which matches the Vector3.zero start point
        // of the expand tween in onNextClick.
        m_partnerInfoObj.transform.localPosition = Vector3.zero;
        m_partnerModelObj.transform.localPosition = Vector3.zero;

        m_partnerInfoObj.SetActive(false);
        // Clears any delegate left on the tween control so that no earlier finish callback fires
        // for this card.
        positionControl.RemoveEventDelegate();
        positionControl.SetFinishDelegate(null, true);

        // Four skill slots. Each slot's object is the parent of its icon sprite, so every
        // "(Sprite)skillicon" element must be found or the parent lookup fails.
        for (int i = 0; i < m_labSkillTexts.Length; ++i)
        {
            m_labSkillTexts[i] = panel.GetElementBase("(Label)skillstate" + (i + 1).ToString()) as CLabel;
            m_sprSkillIcons[i] = panel.GetElementBase("(Sprite)skillicon" + (i + 1).ToString()) as CSprite;
            m_skillObjs[i] = m_sprSkillIcons[i].ElementObj.transform.parent.gameObject;
        }
        m_cuPartnerIcon = panel.GetElementBase("(Sprite)partnermodel") as CSprite;
        m_btnViewPartner = panel.GetElementBase("(Button)viewpartnerinfo") as CButton;
        m_sprCard = panel.GetElementBase("(Sprite)partnermodelframe") as CSprite; ;
        m_btnViewPartner2 = panel.GetElementBase("(Button)partnerinfo") as CButton;
        for (int i = 0; i < 5; i++)
        {
            m_CardStars[i] = panel.GetElementBase("(Sprite)itemstar" + (i + 1)) as CSprite;
        }
        for (int i = 0; i < 5; i++)
        {
            m_CardSuiPianStars[i] = panel.GetElementBase("(Sprite)itemsuipianstar" + (i + 1)) as CSprite;
        }

        // Gives the card its own UIPanel, adding one if the prefab has none, so its draw depth can
        // be set apart from the container.
        m_uiPanel = panel.ElementObj.GetComponent<UIPanel>();
        if (m_uiPanel == null)
        {
            m_uiPanel = panel.ElementObj.AddComponent<UIPanel>();
        }
        // Places the card one depth above the panel on the parent of the dynamic component; that
        // parent must carry a UIPanel. Each later setup call raises this by one more, so after a
        // single call the depth is parent + 2.
        m_uiPanel.depth = m_cardMediator.CdynamicCardComponent.ElementObj.transform.parent.GetComponent<UIPanel>().depth+1;

        // m_boxType still holds its initial Equip value here, so a new card starts with only the
        // equip object shown. m_cardObj is left as the prefab has it.
        SetKindActive();
    }
    /// <summary>
    /// Called once at the end of each setup method, so calling setup methods repeatedly keeps
    /// raising the depth.
    /// </summary>
    public void SetPanelDepth()
    {
        m_uiPanel.depth+=1;
    }
    /// <summary>
    /// Unlike SetObjActiveByType, this shows both the item and fragment objects for Item and the
    /// default case, and never touches m_cardObj.
    /// </summary>
    void SetKindActive()
    {
        switch (m_boxType)
        {
            case EnumBoxItemType.BoxItemType_Equip:
                m_partnerObj.SetActive(false);
                m_itemObj.SetActive(false);
                m_equipObj.SetActive(true);
                m_itemsuipianObj.SetActive(false);
                break;
            case EnumBoxItemType.BoxItemType_Item:
                m_partnerObj.SetActive(false);
                m_itemObj.SetActive(true);
                m_equipObj.SetActive(false);
                m_itemsuipianObj.SetActive(true);
                break;
            case EnumBoxItemType.BoxItemType_Partner:
                m_partnerObj.SetActive(true);
                m_itemObj.SetActive(false);
                m_equipObj.SetActive(false);
                m_itemsuipianObj.SetActive(false);
                break;
            default:
                m_partnerObj.SetActive(false);
                m_itemObj.SetActive(true);
                m_equipObj.SetActive(false);
                m_itemsuipianObj.SetActive(true);
                break;
        }
    }
    /// <summary>
    /// 根据传进来的类型设置模型
    /// </summary>
    /// <param name="isSuipian"></param>
    void SetObjActiveByType(bool isSuipian = false)
    {
        switch (m_boxType)
        {
            case EnumBoxItemType.BoxItemType_Equip:
                m_partnerObj.SetActive(false);
                m_itemObj.SetActive(false);
                m_equipObj.SetActive(true);
                m_itemsuipianObj.SetActive(false);
                break;
            case EnumBoxItemType.BoxItemType_Item:
                m_partnerObj.SetActive(false);
                m_itemObj.SetActive(true);
                m_equipObj.SetActive(false);
                m_itemsuipianObj.SetActive(true);
                if (isSuipian)
                {
                    m_itemObj.SetActive(false);
                }
                else
                {
                    m_itemsuipianObj.SetActive(false);
                }
                break;
            case EnumBoxItemType.BoxItemType_Partner:
                m_partnerObj.SetActive(true);
                m_itemObj.SetActive(false);
                m_equipObj.SetActive(false);
                m_itemsuipianObj.SetActive(false);
                break;
            default:
                m_partnerObj.SetActive(false);
                m_itemObj.SetActive(true);
                m_equipObj.SetActive(false);
                m_itemsuipianObj.SetActive(true);
                if (isSuipian)
                {
                    m_itemObj.SetActive(false);
                }
                else
                {
                    m_itemsuipianObj.SetActive(false);
                }
                break;
        }
        m_cardObj.SetActive(false);
    }
    /// <summary>
    /// Shows only the card object and hides all four content objects. This is used for high-quality
    /// results in a ten-card batch.
    /// </summary>
    void SetCardActive()
    {
        m_cardObj.SetActive(true);
        m_partnerObj.SetActive(false);
        m_itemObj.SetActive(false);
        m_equipObj.SetActive(false);
        m_itemsuipianObj.SetActive(false);
    }
    // 设置装备的属性
    public void SetEquipBox(uint id)
    {
        var staticInfo = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(id);
        m_boxType = EnumBoxItemType.BoxItemType_Equip;
        if (staticInfo != null)
        {
            equipName.Text = staticInfo.GetItemColorName();
            equipType = (eChaarcterEquipType)staticInfo.GetEquipType();

            uint baseAttributeID = 9925002; // 装备属性起始ID
            // The name text id is the base plus the numeric value of the equip type; for example,
            // a type with value 2 reads text 9925004.
            equipAttributeName.Text = CGUITextLoader.GetText(baseAttributeID + (uint)equipType);
            equipAttributeValue.Text = GetAttriButeValue(staticInfo, equipType);

            equipIcon.SetSprite(staticInfo.GetIcon());
            int quality = staticInfo.GetQuality();
            m_sprCardBg.SetSprite(m_cardSpriteName[quality - 1]);
            // In a ten-card batch, equipment of quality 3 or more is registered with the mediator
            // and shown as a card. Any other equipment, and any batch size other than ten, shows
            // the equip object directly.
            if (lenght == 10)//若为十连抽
            {
                if (quality >= 3)//大于等于橙色
                {
                    // These three lists are appended together, so one index refers to the same
                    // card's object, box type and fragment flag in all of them.
                    m_cardMediator.EpicGoldObjs.Add(panel.ElementObj);
                    m_cardMediator.EpicGoldObjTypes.Add((ushort)m_boxType);
                    m_cardMediator.EpicGoldObjTypesisSuipian.Add(false);
                    SetCardActive();
                }
                else
                {
                    SetObjActiveByType();
                }
            }
            else
            {
                SetObjActiveByType();
            }
        }
        SetPanelDepth();
    }
    // 获取属性值
    public string GetAttriButeValue(CEquipLoader equipInfo, eChaarcterEquipType equipType = eChaarcterEquipType.Weapon)
    {
        string countValue = string.Empty;
        CTechLoader techInfo = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(equipInfo.GetTextID());
        if (techInfo == null)
        {
            return countValue;
        }
        switch (equipType)
        {
            case eChaarcterEquipType.Weapon: // 武器
                countValue = CTechLoader.CalculateAttributeValue(techInfo.attackvaluemax).ToString();
                break;
            case eChaarcterEquipType.Clothes: // 衣服
                countValue = CTechLoader.CalculateAttributeValue(techInfo.fangyuvalue).ToString();
                break;
            case eChaarcterEquipType.Headwear: // 头盔
                countValue = CTechLoader.CalculateAttributeValue(techInfo.livevaluemax).ToString();
                break;
            case eChaarcterEquipType.Shoe: // 鞋子
                countValue = CTechLoader.CalculateAttributeValue(techInfo.shanbivalue).ToString();
                break;
            case eChaarcterEquipType.Ring: // 戒指
                countValue = CTechLoader.CalculateAttributeValue(techInfo.mingzhongvalue).ToString();
                break;
            case eChaarcterEquipType.Necklace: // 项链
                countValue = CTechLoader.CalculateAttributeValue(techInfo.baoji).ToString();
                break;
        }
        return countValue;
    }
    public uint EquipID
    {
        get
        {
            return equipID;
        }
        set
        {
            equipID = value;
        }
    }
    public Transform GetTransform
    {
        get
        {
            return panel.ElementObj.transform;
        }
    }
    /// <summary>
    /// 设置道具的时候，需要读取道具信息
    /// </summary>
    /// <param name="id"></param>
    public void SetItemInfo(uint id, uint count = 0)
    {
        var staticInfo = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(id);
        m_boxType = EnumBoxItemType.BoxItemType_Item;
        if (staticInfo != null)
        {
            uint itemid = staticInfo.GetKey();
            uint num = count;
            if (itemid == 0)
            {
                MyLog.Log("item id is 0.");
                return;
            }
            bool isSuipian = false;
            int propQuality = staticInfo.GetQuality();
            // The prefix check needs an id of at least two digits. For example, 470015 gives "47"
            // and is treated as a fragment, while 123456 gives "12" and is treated as a plain
            // item.
            string idCutStr = itemid.ToString().Substring(0, 2);
            if (idCutStr == "47")//itemid 以47开头的为碎片道具
            {
                isSuipian = true;
                m_itemObj.SetActive(false);
                m_labItemNamesuipian.Text = staticInfo.GetItemColorName();
                // A fragment's large icon is named by turning every 's' in its icon name into 'b',
                // while a plain item's icon simply gets "b" appended.
                string iconStr = staticInfo.GetIcon().Replace("s", "b");
                m_sprItemIconsuipian.SetSprite(iconStr, true);
                m_labItemNumsuipian.Text = CGUITextLoader.GetText(9999163) + num.ToString();
                m_sprItemCardFramesuipian.SetSprite(Common.GetQualityFrame(propQuality));

                // propQuality must be between 0 and 5 because there are five star slots. A quality
                // of 3, for example, shows stars 1 to 3 and hides stars 4 and 5.
                for (int i = 0; i < propQuality; i++)//显示星级
                {
                    m_CardSuiPianStars[i].SetActive(true);
                }
                for (int i = propQuality; i < 5; i++)//隐藏多余的星级
                {
                    m_CardSuiPianStars[i].SetActive(false);
                }
            }
            else
            {
                m_itemsuipianObj.SetActive(false);
                m_labItemName.Text = staticInfo.GetItemColorName();
                m_sprItemIcon.SetSprite(staticInfo.GetIcon() + "b", true);
                m_sprItemCardBG.SetSprite(Common.GetQualityFrame(propQuality));

                for (int i = 0; i < propQuality; i++)//显示星级
                {
                    m_CardStars[i].SetActive(true);
                }
                for (int i = propQuality; i < 5; i++)//隐藏多余的星级
                {
                    m_CardStars[i].SetActive(false);
                }
            }
            if (lenght == 10)//若为十连抽
            {
                // For items the ten-card threshold is quality 5 or more, stricter than the 3 used
                // for equipment and partners. The fragment flag is stored with the entry so the
                // mediator can tell which item object to reveal later.
                if (propQuality > 4)//大于等于橙色
                {
                    m_cardMediator.EpicGoldObjs.Add(panel.ElementObj);
                    m_cardMediator.EpicGoldObjTypes.Add((ushort)m_boxType);
                    m_cardMediator.EpicGoldObjTypesisSuipian.Add(isSuipian);
                    SetCardActive();
                }
                else
                {
                    SetObjActiveByType(isSuipian);
                }
            }
            else
            {
                SetObjActiveByType(isSuipian);
            }
        }
        SetPanelDepth();
    }
    /// <summary>
    /// 根据id 命名卡牌
    /// </summary>
    /// <param name="id"></param>
    public void InitDataByID(uint id)
    {
        m_boxType = EnumBoxItemType.BoxItemType_Partner;
        CPartnerLoader partnerInfo = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(id);
        m_labName.Text = partnerInfo.ColorName();
        partnerid = id;
        int quality = partnerInfo.quality;
        if (lenght == 10)//若为十连抽
        {
            // The card is switched to its hidden state before it is registered. Either order
            // leaves the three mediator lists aligned.
            if (quality >= 3)//大于等于蓝色
            {
                SetCardActive();
                m_cardMediator.EpicGoldObjs.Add(panel.ElementObj);
                m_cardMediator.EpicGoldObjTypes.Add((ushort)m_boxType);
                m_cardMediator.EpicGoldObjTypesisSuipian.Add(false);
            }
            else
            {
                SetObjActiveByType();
            }
        }
        else
        {
            SetObjActiveByType();
        }

        InitPartnerInfo();
        SetPanelDepth();
    }

    // 初始化为英雄信息
    private void InitPartnerInfo()
    {
        if (partnerid == 0)
        {
            return;
        }

        CPlayer player = SingletonObject<CPlayer>.GetInst();
        CPartnerLoader staticInfo = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(partnerid);
        if (staticInfo == null)
        {
            Debug.LogError("Can not find partner ID " + partnerid);
            return;
        }

        m_labName.Text = staticInfo.ColorName();
    }
    public void RefreshComponent()
    {
    }

    /// <summary>
    /// Both tweens share one control, so one finish delegate covers both sub-panels. The delegate
    /// is cleared before the new tweens start so the previous direction's callback cannot fire.
    /// Info slides to x = -185 and the model to x = 173.14 over 0.3 seconds, and the same path is
    /// played in reverse to collapse.
    /// </summary>
    public void onNextClick(CButton source = null)
    {
        if (!isMoveFinish)
        {
            return;
        }
        // The info panel, hidden since construction, is made visible on the first click and stays
        // visible after the panels collapse.
        m_partnerInfoObj.SetActive(true);
        positionControl.RemoveEventDelegate();
        positionControl.SetFinishDelegate(null, true);
        isMoveFinish = false;
        if (index == 0)
        {
            index = 1;
            positionControl.Begin(m_partnerInfoObj, Vector3.zero, new Vector3(-185, 0, 0), 0.3f);
            positionControl.Begin(m_partnerModelObj, Vector3.zero, new Vector3(173.14f, 0, 0), 0.3f);

            positionControl.SetFinishDelegate(onExpansionFinish, true);
        }
        else
        {
            index = 0;
            positionControl.Begin(m_partnerInfoObj, new Vector3(-185, 0, 0), Vector3.zero, 0.3f);
            positionControl.Begin(m_partnerModelObj, new Vector3(173.14f, 0, 0), Vector3.zero, 0.3f);

            positionControl.SetFinishDelegate(onMergerFinished, true);
        }
    }

    void onMergerFinished()
    {
        isMoveFinish = true;
    }

    void onExpansionFinish()
    {
        isMoveFinish = true;
    }

    /// <summary>
    /// Resets only the flags and moves no objects, so the next onNextClick plays the expand tween
    /// from the origin even if the panels were left expanded.
    /// </summary>
    public void ReSet()
    {
        isMoveFinish = true;
        index = 0;
    }
}
