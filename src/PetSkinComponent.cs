/*
 * Shows one skin entry in a pet skin list. The constructor adds a panel item to the dynamic
 * component, fills the name from the skin config for the id, hides the check mark and hooks up the
 * button. A click does something only while the mediator is on its skin page.
 */
using UnityEngine;

/// <summary>
/// 元神皮肤单个组件
/// </summary>
class PetSkinComponent
{
    #region field

    private CSprite m_skinIcon;

    private CSprite m_skinInCheck;

    private CLabel m_skinName;

    private CButton m_btnSkin;

    private PetNewMediator m_petMediator;

    private CPanel panel = null;

    private uint m_skinId;

    #endregion

    #region function

    public PetSkinComponent(PetNewMediator mediator, CDynamicComponent dynamicComponent, uint id)
    {
        m_skinId = id;

        m_petMediator = mediator;

        panel = dynamicComponent.AddItem("componet_soulskin", true);

        m_skinIcon = panel.GetElementBase("(Sprite)soulskinget") as CSprite;

        m_skinInCheck = panel.GetElementBase("(Sprite)soulskincheck") as CSprite;

        m_skinInCheck.SetActive(false);

        m_skinName = panel.GetElementBase("(Label)soulname") as CLabel;

        var skin = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(id);

        m_skinName.Text = skin.SkinName;

        m_btnSkin = panel.GetElementBase("(Button)skinBtn") as CButton;

        m_btnSkin.SetClickDelegate(OnSkinClick);
    }

    private void OnSkinClick(CButton source)
    {
        if (m_petMediator.IsInSkinPage)
        {
            RefreshSkinUI();
        }
    }

    /// <summary>
    /// Order matters here. The mediator clears every entry's check mark first, so once this entry
    /// turns its own mark on it is the only one checked. The mediator is then told the selected id.
    /// </summary>
    public void RefreshSkinUI()
    {
        m_petMediator.SetAllSoulSkinUnCheck();
        m_skinInCheck.SetActive(true);
        m_petMediator.CheckSkin(m_skinId);
    }

    public void SetUnCheck()
    {
        m_skinInCheck.SetActive(false);
    }

    public bool CompareId(uint id)
    {
        return m_skinId == id;
    }

    #endregion

}
