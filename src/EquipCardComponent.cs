/*
 * Builds one equipment-slot card inside a dynamic list and shows either a placeholder for its slot
 * type or the item the player has in that slot. The constructor adds the card panel, wires its
 * widgets and click handler, and shows the placeholder. InitEquip then fills the card from a
 * PackItemInfo. It resolves the item id against the equipment table or the parts table, depending
 * on the slot type, and keeps the result in pBaseLoader. GetEquipID and ShowEquippedDetail read
 * pBaseLoader, so a click opens the mediator's equipped-item view only after InitEquip has loaded
 * a part.
 */
using UnityEngine;
using Protocol;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class EquipCardComponent
{
    private CPanel mPanel;
    private CSprite m_sprEquipIcon;
    private CSprite m_qualityBg;
    private CSprite m_cover;
    private CLabel m_labEquipName;
    private CLabel m_level;
    private CButton m_Btn;
    private UIPanel mUIPanel;
    public int mDepth = -1;

    private CDynamicComponent mCDynamicComponent;
    /// <summary>
    /// Static data for the shown item, seen through its shared base type; InitEquip sets it to null
    /// for an empty slot, and GetEquipID then reports 0.
    /// </summary>
    private CItemBaseLoader pBaseLoader;
    private byte m_EquipType;
    private EquipMainMediator m_EquipMainMediator;
    /// <summary>
    /// Starts as an empty PackItemInfo, so ShowEquippedDetail can read it before InitEquip runs.
    /// </summary>
    private PackItemInfo pItemInfo = new PackItemInfo();

    public EquipCardComponent(EquipMainMediator mediator, CDynamicComponent parent, byte type)
    {
        m_EquipMainMediator = mediator;
        mCDynamicComponent = parent;
        // Each widget below is found by a name carrying its widget-type prefix; the as-casts give
        // null if the element has another type.
        mPanel = mCDynamicComponent.AddItem("equiplistcard", true);
        m_labEquipName = mPanel.GetElementBase("(Label)name") as CLabel;
        m_sprEquipIcon = mPanel.GetElementBase("(Sprite)icon") as CSprite;
        m_qualityBg = mPanel.GetElementBase("(Sprite)levelbg") as CSprite;
        m_cover = mPanel.GetElementBase("(Sprite)cover") as CSprite;
        m_level = mPanel.GetElementBase("(Label)level") as CLabel;
        m_Btn = mPanel.GetElementBase("(Button)equipcard") as CButton;
        // NGUI's UIDragScrollView lets a drag that starts on the button scroll the enclosing
        // scroll view instead of being swallowed by the button.
        m_Btn.ElementObj.AddComponent<UIDragScrollView>();
        // The quality frame and level stay hidden until InitEquip loads a real item.
        m_qualityBg.SetActive(false);
        m_level.SetActive(false);
        m_Btn.SetClickDelegate(ShowEquippedDetail);

        mUIPanel = mPanel.ElementObj.GetComponent<UIPanel>();
        if (null == mUIPanel)
        {
            mPanel.ElementObj.AddComponent<UIPanel>();
        }

        m_EquipType = type;
        // The constructor and InitEquip's empty branch use the same text id and per-type icon
        // mapping, so change both together.
        m_labEquipName.Text = CGUITextLoader.GetText(9999074);
        m_labEquipName.SetColor(Color.white);
        // Slot types outside these four cases keep whatever sprite the template had.
        switch (m_EquipType)
        {
            case EM_ITEM_TYPE.ITEM_JIALI:
                UITool.LoadSprite(m_sprEquipIcon, "atlas_ui_iconitem_v3", "toushiwu", false, true);
                break;
            case EM_ITEM_TYPE.ITEM_XIE:
                UITool.LoadSprite(m_sprEquipIcon, "atlas_ui_iconitem_v3", "xiezhiwu", false, true);
                break;
            case EM_ITEM_TYPE.ITEM_JIEZHI:
                UITool.LoadSprite(m_sprEquipIcon, "atlas_ui_iconitem_v3", "jiezhiwu", false, true);
                break;
            case EM_ITEM_TYPE.ITEM_XIANGLIAN:
                UITool.LoadSprite(m_sprEquipIcon, "atlas_ui_iconitem_v3", "xianglianwu", false, true);
                break;
        }
    }

    /// <summary>
    /// Replaces the stored item info without touching any widget, unlike InitEquip.
    /// </summary>
    public PackItemInfo PIteImnfo
    {
        get { return pItemInfo; }
        set { pItemInfo = value; }
    }

    /// <summary>
    /// 获取transform
    /// </summary>
    /// <returns></returns>
    public Transform GetTransform()
    {
        return mPanel.ElementObj.transform;
    }

    public CButton GetButton()
    {
        return m_Btn;
    }

    public void SetCover(bool active)
    {
        m_cover.SetActive(active);
    }

    public byte GetEquipType()
    {
        return m_EquipType;
    }

    /// <summary>
    /// Returns 0 when no item is loaded, which ShowEquippedDetail treats as an empty card.
    /// </summary>
    public uint GetEquipID()
    {
        if (pBaseLoader == null)
        {
            return 0;
        }
        return pBaseLoader.GetKey();
    }

    public void SetIconActive(bool active)
    {
        m_sprEquipIcon.SetActive(active);
    }

    public void ShowEquippedDetail(CButton btn = null)
    {
        // Only a loaded card whose type is ITEM_JIALI or above (the types resolved from the parts
        // table) selects its part and moves EquippedObj to x = -195, keeping y and z; NewEquipObj
        // is hidden on every click.
        if (GetEquipID() != 0 && m_EquipType >= EM_ITEM_TYPE.ITEM_JIALI)
        {
            m_EquipMainMediator.SetSelectPart(pItemInfo.uiItemId, pItemInfo.uiIndex);
            m_EquipMainMediator.EquippedObj.transform.localPosition = new Vector3(-195, m_EquipMainMediator.EquippedObj.transform.localPosition.y, m_EquipMainMediator.EquippedObj.transform.localPosition.z);
            m_EquipMainMediator.EquippedObj.SetActive(true); 
        }

        m_EquipMainMediator.NewEquipObj.SetActive(false);
    }

    public GameObject GetGameObject()
    {
        if (mPanel != null)
        {
            return mPanel.ElementObj;
        }
        return null;
    }

    public void InitEquip(PackItemInfo skillInfo)
    {
        pItemInfo = skillInfo;
        // A nonzero id makes all four widgets visible before the lookup below, so they stay
        // visible even if that lookup fails.
        if (pItemInfo.uiItemId != 0)
        {
            m_labEquipName.SetActive(true);
            m_sprEquipIcon.SetActive(true);
            m_qualityBg.SetActive(true);
            m_level.SetActive(true);
        }
        else
        {
            // Empty slot: restore the placeholder name and icon, hide everything but the name, and
            // clear pBaseLoader.
            m_labEquipName.Text = CGUITextLoader.GetText(9999074);
            switch (m_EquipType)
            {
                case EM_ITEM_TYPE.ITEM_JIALI:
                    UITool.LoadSprite(m_sprEquipIcon, "atlas_ui_iconitem_v3", "toushiwu", false, true);
                    break;
                case EM_ITEM_TYPE.ITEM_XIE:
                    UITool.LoadSprite(m_sprEquipIcon, "atlas_ui_iconitem_v3", "xiezhiwu", false, true);
                    break;
                case EM_ITEM_TYPE.ITEM_JIEZHI:
                    UITool.LoadSprite(m_sprEquipIcon, "atlas_ui_iconitem_v3", "jiezhiwu", false, true);
                    break;
                case EM_ITEM_TYPE.ITEM_XIANGLIAN:
                    UITool.LoadSprite(m_sprEquipIcon, "atlas_ui_iconitem_v3", "xianglianwu", false, true);
                    break;
            }

            m_sprEquipIcon.SetActive(false);
            m_qualityBg.SetActive(false);
            m_level.SetActive(false);
            this.pBaseLoader = null;
            return;
        }

        // Types below ITEM_JIALI are looked up in the equipment table, the rest in the parts
        // table. On a missing entry the method logs and returns early, and pBaseLoader keeps its
        // earlier value.
        if(m_EquipType < EM_ITEM_TYPE.ITEM_JIALI)
        {
            CEquipLoader equipInfo = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(pItemInfo.uiItemId);
            if (equipInfo == null)
            {
                MyLog.LogError("装备信息为空");
                return;
            }
            this.pBaseLoader = (CItemBaseLoader)equipInfo;
        }
        else
        {
            CPartsLoader partInfo = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(pItemInfo.uiItemId);
            if (partInfo == null)
            {
                MyLog.LogError("装备信息为空");
                return;
            }
            this.pBaseLoader = (CItemBaseLoader)partInfo;
        }

        // From here both tables are read through CItemBaseLoader, so name, icon, quality and level
        // share one path.
        m_labEquipName.Text = pBaseLoader.GetItemColorName();
        UITool.LoadSprite(m_sprEquipIcon, pBaseLoader.GetAtlasPath(), pBaseLoader.GetIcon(), false, true);
        SetQuality(pBaseLoader.GetQuality());
        m_level.Text = pBaseLoader.GetLevel().ToString();
    }

    /// <summary>
    /// Qualities 1 to 5 each pick one frame sprite, for example 3 selects the third name; any other
    /// value leaves the current sprite unchanged.
    /// </summary>
    private void SetQuality(int quality)
    {
        switch (quality)
        {
            case 1:
                m_qualityBg.SetSprite("game__0011_white", false);
            break;
            case 2:
                m_qualityBg.SetSprite("game__0007_green", false);
                
            break;
            case 3:
                m_qualityBg.SetSprite("game__0008_blue", false);
                
            break;
            case 4:
                m_qualityBg.SetSprite("game__0010_pople", false);
                
            break;
            case 5:
                m_qualityBg.SetSprite("game__0009_red", false);
              
            break;
        }
    }

    public void SetPosition(Vector3 mPosition)
    {
        this.mPanel.LocalPosition = mPosition;
    }
}
