/*
 * Builds one reward entry in the tower award list. The constructor adds a panel to the mediator's
 * award container and looks up item p1 in the static item table. When the item is found, it shows
 * the item's icon and the count p2 as "x" followed by the number.
 */
using Protocol;
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class ClimbTowerAwardComponent
{
	private ClimbTowerMediator climbTowerMediator;
	private uint p1;
	private uint p2;
	private CPanel panel;
	private CLabel m_labNum;
	private CSprite m_sprIcon;

	public ClimbTowerAwardComponent(ClimbTowerMediator climbTowerMediator, uint p1, uint p2)
	{
		this.climbTowerMediator = climbTowerMediator;
		this.p1 = p1;
		this.p2 = p2;
		this.panel = climbTowerMediator.cdynamicAwardComponent.AddItem("component_climbingtowerawarditem", true);
		this.m_sprIcon = (this.panel.GetElementBase("(Sprite)awardicon") as CSprite);
		this.m_labNum = (this.panel.GetElementBase("(Label)awardnum") as CLabel);
		CItemLoader staticInfo = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(p1);
		// If the lookup returns null, the panel is still added, but the icon and label keep their
		// template content.
		if (staticInfo != null)
		{
			this.m_sprIcon.SetSprite(staticInfo.GetIcon(), false);
			this.m_labNum.Text = "x" + p2;
		}
	}
}
