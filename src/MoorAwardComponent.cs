/*
 * Builds one row of the moor award list. The constructor adds a "component_mooraward" item to the
 * mediator's award container and caches its icon and count widgets. It then fills them from the
 * item, equip or partner static table, chosen by the award type.
 */
using UnityEngine;
[XLua.Hotfix(XLua.HotfixFlag.Stateless), XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class MoorAwardComponent
{
    // 图标
    private CSprite m_sprIcon;
    // 个数
    private CLabel m_labNumber;

    public MoorAwardComponent(MoorMediator mediator, MoorAwardItem item)
    {
        CPanel currentPanel = mediator.cdyAward.AddItem("component_mooraward");
        m_sprIcon = currentPanel.GetElementBase("(Sprite)awardicon") as CSprite;
        m_labNumber = currentPanel.GetElementBase("(Label)awardnum") as CLabel;

        SetAwardInfo(item);
    }

    /// <summary>
    /// Item awards show uiNumber as is, while Equip and Partner awards show uiNumber + 1, so an
    /// equip award with uiNumber 0 reads "x1". A type that matches no case leaves the new row's
    /// icon and label untouched.
    /// </summary>
    private void SetAwardInfo(MoorAwardItem item)
    {
        switch (item.uiType)
        {
            case (int)MoorAwardType.Item:
                CItemLoader itemInfo = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(item.uiItemId);
                m_labNumber.Text = "x" + item.uiNumber.ToString();
                m_sprIcon.SetSprite(itemInfo.GetIcon());
                break;
            case (int)MoorAwardType.Equip:
                CEquipLoader equipCell = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(item.uiItemId);
                m_labNumber.Text = "x" + (item.uiNumber + 1).ToString();
                m_sprIcon.SetSprite(equipCell.GetIcon());
                break;
            case (int)MoorAwardType.Partner:
                CPartnerLoader partnerCell = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(item.uiItemId);
                m_labNumber.Text = "x" + (item.uiNumber + 1).ToString();
                m_sprIcon.SetSprite(partnerCell.GetIcon());
                break;
        }
    }
}
