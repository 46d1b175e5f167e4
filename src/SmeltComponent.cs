/*
 * One selectable row in a recipe list of the smelt window, created from the "component_smelt"
 * template inside a dynamic list panel. SetInfo shows the recipe's product. Clicking the row's
 * toggle makes SmeltMediator show this recipe's details, which it reads through Loader.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class SmeltComponent
{
    private CPanel mPanel;
    private CDynamicComponent mComponent;

    public CCheckbox itemCheckBox;
    private CLabel equipName;
    private CLabel equipDes;
    private CSprite equipIcon;

    private CSynthesisLoader m_loader;
    private SmeltMediator m_mediator;

    public SmeltComponent(SmeltMediator mediator,CDynamicComponent component)
    {
        m_mediator = mediator;
        mComponent = component;
        mPanel = mComponent.AddItem("component_smelt",true);

        itemCheckBox = mPanel.GetElementBase("(Toggle)item") as CCheckbox;
        itemCheckBox.SetClickDelegate(OnItemClick);
        equipName = mPanel.GetElementBase("(Label)name") as CLabel;
        equipDes = mPanel.GetElementBase("(Label)des") as CLabel;
        equipIcon = mPanel.GetElementBase("(Sprite)icon1") as CSprite;
    }

    public CSynthesisLoader Loader
    {
        get { return m_loader; }
    }

    public void SetInfo(CSynthesisLoader loader)
    {
        m_loader = loader;
        // The first exchanageInfo value is the product item id, whose quality-colored name and
        // icon fill the row.
        CItemLoader itemloader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(loader.exchanageInfo[0]);
        equipName.Text = itemloader.GetItemColorName();
        equipDes.Text = m_loader.Description;
        equipIcon.SetSprite(itemloader.GetIcon(),false);
    }

    private void OnItemClick(CCheckbox chechbox)
    {
        m_mediator.SetCurrentComponent(this);
    }

    /// <summary>
    /// Returns null when no panel was created; SmeltMediator.Open skips such rows.
    /// </summary>
    public Transform transform
    {
        get
        {
            if (mPanel != null)
            {
                return mPanel.ElementObj.transform;
            }
            return null;
        }
    }
}
