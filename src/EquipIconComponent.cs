/*
 * Shows one part from the parts table as a clickable icon in a dynamic list. The constructor loads
 * the part's icon and a quality frame. A click selects that part, with its index, in the equipment
 * mediator. GetKeyValue exposes the same button-and-handler pair for outside registration.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class EquipIconComponent
{

    private CPanel mPanel;
    private EquipMainMediator mEquipMainMediator;
    private CDynamicComponent mCDynamicComponent;
    private CButton m_Button;
    private CSprite smallIcon;
    private CSprite smallQuality;
    private CPartsLoader m_partsLoader;
    private ushort m_Index;

    public EquipIconComponent(EquipMainMediator EquipMainMediato, CDynamicComponent parent, CPartsLoader loader,ushort index)
    {
        mEquipMainMediator = EquipMainMediato;
        mCDynamicComponent = parent;
        m_partsLoader = loader;
        mPanel = mCDynamicComponent.AddItem("EquipIcon", true);
        // The GameObject is named after the part key in decimal, e.g. key 1203 gives "1203".
        mPanel.ElementObj.name = loader.GetKey().ToString();
        smallIcon = mPanel.GetElementBase("(Sprite)Icon") as CSprite;
        smallQuality = mPanel.GetElementBase("(Sprite)Quality") as CSprite;
        m_Button = mPanel.GetElementBase("(Button)EquipIcon") as CButton;
        m_Button.SetClickDelegate(InstallEquip);

        m_Index = index;
        UITool.LoadSprite(smallIcon, m_partsLoader.GetAtlasPath(), m_partsLoader.GetIcon(), false, false);
        // Quality 1 reads element 0; a quality of 0 would index -1 and throw.
        string path = DEFINE.EQUIP_QULITY_ICON[m_partsLoader.GetQuality() - 1];
        smallQuality.SetSprite(path, false);
    }

    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        // Pairs the button's GameObject with InstallEquip, so a caller can register the same click
        // action.
        return new KeyValuePair<GameObject, ClickDelegate>(m_Button.ElementObj, InstallEquip);
    }

    public void InstallEquip(CButton button = null)
    {
        mEquipMainMediator.SetSelectPart(m_partsLoader.GetKey(), m_Index);
    }
}
