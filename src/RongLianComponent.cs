/*
 * Builds and drives one item cell in the RongLian grids. Left cells show a pack equipment item,
 * compare it with the role's equipped item of the same type, and toggle selection on click; right
 * cells show an output item with a count. Holding either kind shows a tip through the mediator,
 * and each selection change calls back into the mediator so it can rebuild the right grid.
 */
using Protocol;
using System.Collections.Generic;
using UnityEngine;

public class RongLianComponent
{
    private RonglianMediator m_mediator;
    private CDynamicComponent mComponent;
    private CPanel mPanel;
    private GameObject m_obj;
    private CSprite m_spIcon;
    private CButton m_btnTip;
    private CItemBaseLoader m_loader;
    private CSprite m_spSelect;

    private CSprite m_spUp;

    private CSprite m_spQuality;

    private CLabel m_spNum;

    private bool m_Left;

    private bool m_IsSelect;

    private uint m_Num;

    private PackItemInfo m_PackInfo;

    private PackItemInfo m_EquipInfo;

    public CItemBaseLoader Loader
    {
        get
        {
            return m_loader;
        }
        set
        {
            m_loader = value;
        }
    }

    public PackItemInfo PackInfo
    {
        get
        {
            return m_PackInfo;
        }
        set
        {
            m_PackInfo = value;
        }
    }

    public bool IsSelect
    {
        get
        {
            return m_IsSelect;
        }
        set
        {
            m_IsSelect = value;
        }
    }

    public RongLianComponent(CDynamicComponent component, RonglianMediator mediator,
        bool left, int index, CItemBaseLoader loader, PackItemInfo packIndex = null, uint num = 0)
    {
        m_mediator = mediator;
        m_Left = left;
        mComponent = component;
        mPanel = mComponent.AddItem("component_ronglian", true);
        m_loader = loader;
        m_Num = num;
        m_PackInfo = packIndex;
        if (m_Left)
        {
            // Left loaders are cast to CPartsLoader; the matched equipped item is the first whose
            // uiIndex equals the loader's equip type, or none.
            List<PackItemInfo> equipList = SingletonObject<ItemManager>.GetInst().GetRoleEquipList();
            foreach (PackItemInfo equip in equipList)
            {
                if (equip.uiIndex == ((CPartsLoader)m_loader).GetEquipType())
                {
                    m_EquipInfo = equip;
                    break;
                }
            }
        }


        m_spIcon = mPanel.GetElementBase("(Sprite)icon1") as CSprite;
        m_spSelect = mPanel.GetElementBase("(Sprite)select") as CSprite;
        m_spUp = mPanel.GetElementBase("(Sprite)attrup") as CSprite;
        m_spQuality = mPanel.GetElementBase("(Sprite)quality") as CSprite;
        m_spNum = mPanel.GetElementBase("(Label)num1") as CLabel;
        m_btnTip = mPanel.GetElementBase("(Button)item") as CButton;
        // OnAttackPress passes bPressed on, so the tip shows and hides with it.
        m_btnTip.SetDurationPressDelegate(new DurationPressDelegate(OnAttackPress));
        m_btnTip.PressTime = 0.2f;
        if (m_Left)
        {
            m_btnTip.SetClickDelegate(new ClickDelegate(OnAddClick));
        }

        m_obj = m_btnTip.ElementObj.transform.parent.gameObject;
        m_spSelect.SetActive(false);
        m_spUp.SetActive(false);
        if (m_Left)
        {
            // Left grids are five wide and right grids four wide, 100 apart horizontally and 105
            // down per row; index 7 lands at (200, -105) on the left and (300, -105) on the right.
            mPanel.LocalPosition = new Vector3(index % 5 * 100, index / 5 * -105, 0);
        }
        else
        {
            mPanel.LocalPosition = new Vector3(index % 4 * 100, index / 4 * -105, 0);
        }

        SetItem();
    }


    public void SetItem()
    {
        if (m_loader != null)
        {
            m_spIcon.SetSprite(m_loader.GetIcon(), false);
            // Quality values start at 1, so quality 1 uses the first icon in EQUIP_QULITY_ICON.
            m_spQuality.SetSprite(DEFINE.EQUIP_QULITY_ICON[m_loader.GetQuality() - 1], false);
            // Left cells are built with num 0, so only right cells show a count.
            if (m_Num > 0)
            {
                m_spNum.SetActive(true);
                m_spNum.Text = m_Num.ToString();
            }
            else
            {
                m_spNum.SetActive(false);
            }

            if (m_Left)
            {
                // The up arrow shows when nothing of that type is equipped or when this item's
                // CalPartsGS is strictly higher; an equal score hides it.
                if (m_EquipInfo != null)
                {
                    if (Common.CalPartsGS(m_PackInfo.uiIndex) > Common.CalPartsGS(m_EquipInfo.uiIndex))
                    {
                        m_spUp.SetActive(true);
                    }
                    else
                    {
                        m_spUp.SetActive(false);
                    }
                }
                else
                {
                    m_spUp.SetActive(true);
                }
            }
        }
    }

    private void OnAttackPress(CButton button, bool bPressed)
    {
        if (button == null)
            return;
        if (m_Left)
        {
            m_mediator.SetLeftTips(m_loader, bPressed, m_obj.transform.localPosition, m_PackInfo, m_EquipInfo);
        }
        else
        {
            m_mediator.SetRightTips(m_loader, bPressed, m_obj.transform.localPosition);
        }
    }

    private void OnAddClick(CButton button)
    {
        // Toggling a left cell rebuilds the right grid and re-checks whether the RongLian button
        // can be pressed.
        m_IsSelect = !m_IsSelect;
        m_spSelect.SetActive(m_IsSelect);
        m_mediator.AddRight();
        m_mediator.CheckBtnRongLian();
    }

    /// <summary>
    /// Sets selection without re-checking the RongLian button; SelectAll does that itself after its
    /// loop.
    /// </summary>
    public void Select(bool isSelect)
    {
        m_IsSelect = isSelect;
        m_spSelect.SetActive(isSelect);
        m_mediator.AddRight();
    }

    /// <summary>
    /// Same test as the up arrow in SetItem: true when nothing of that type is equipped or when
    /// this item's CalPartsGS is strictly greater.
    /// </summary>
    public bool IsNiuBi()
    {
        if (m_EquipInfo != null)
        {
            if (Common.CalPartsGS(m_PackInfo.uiIndex) > Common.CalPartsGS(m_EquipInfo.uiIndex))
            {
                return true;
            }
            return false;
        }
        return true;
    }
}
