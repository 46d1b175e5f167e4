/*
 * Makes one skin entry in a SoulMediator list and labels it from the CSkinLoader entry for its id.
 * A click, while the mediator's IsInSkinPage is true, calls the mediator's SetAllSoulSkinUnCheck,
 * shows this entry's check mark and reports its id through CheckSkin. The check mark starts
 * hidden.
 */
using UnityEngine;

class SoulSkinComponent
{
	private CSprite m_skinIcon;
	private CSprite m_skinInCheck;
	private CLabel m_skinName;
	private CButton m_btnSkin;
	
	private SoulMediator m_soulMediator; 
	private CPanel panel;

	private uint m_skinId;

	public SoulSkinComponent(SoulMediator mediator,CDynamicComponent dynamicComponent,uint id)
	{
		m_skinId = id;
		m_soulMediator = mediator;

		panel = dynamicComponent.AddItem("componet_soulskin",true);

		m_skinIcon = panel.GetElementBase("(Sprite)soulskinget") as CSprite;
		m_skinInCheck = panel.GetElementBase("(Sprite)soulskincheck") as CSprite;
		m_skinInCheck.SetActive(false);
		m_skinName = panel.GetElementBase("(Label)soulname") as CLabel;

		CSkinLoader loader = SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().GetStaticInfo(id);

		m_skinName.Text = loader.SkinName;

		m_btnSkin = panel.GetElementBase("(Button)skinBtn") as CButton;
		m_btnSkin.SetClickDelegate(OnSkinClick);
	}

	private void OnSkinClick(CButton source = null)
	{
		if(m_soulMediator.IsInSkinPage)
		{
			this.RefreshSkinUI();
		}
	}

	public void RefreshSkinUI()
	{
		// The mediator's uncheck-all call runs before this entry's mark turns on, so it cannot
		// hide the mark just set.
		m_soulMediator.SetAllSoulSkinUnCheck();
		m_skinInCheck.SetActive(true);
		m_soulMediator.CheckSkin(m_skinId);
	}

	public void SetUnCheck()
	{
		m_skinInCheck.SetActive(false);
	}

	public bool CompareId(uint id)
	{
		return m_skinId == id;
	}

}
