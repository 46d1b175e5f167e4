/*
 * Builds one entry of a gold purchase list. The constructor adds a "component_golditem" panel to
 * the mediator's cdynamicGoldList, caches three labels and the "baoji" child object, then fills
 * them once from the BuyGoldInfo and the diamond amount passed in. No later update path exists
 * here.
 */
using Network;
using Protocol;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class  GoldItemComponent
{
    CLabel m_labDiamond;
    CLabel m_labGold;
    CLabel m_labBaoji;
	GameObject m_objBaoji;
    GoldShopMediator goldShopMediator;

    int m_diamond;
    public GoldItemComponent(GoldShopMediator mediator, BuyGoldInfo itemInfo, int diamond)
    {
        goldShopMediator = mediator;
        m_diamond = diamond;
        CPanel panel = goldShopMediator.cdynamicGoldList.AddItem("component_golditem",true);
        m_labDiamond = panel.GetElementBase("(Label)diamnum") as CLabel;
        m_labGold = panel.GetElementBase("(Label)goldacknumber") as CLabel;
        m_labBaoji = panel.GetElementBase("(Label)baojinumber") as CLabel;
        m_objBaoji = panel.ElementObj.transform.FindChild("baoji").gameObject;
        SetItemInfo(itemInfo);
    }

    //设置信息
    private void SetItemInfo(BuyGoldInfo itemInfo)
    {
        m_labGold.Text = itemInfo.uiGoldCount.ToString();
        m_labDiamond.Text = m_diamond.ToString();
        // The multiplier label reads e.g. "x2" for fMultiple 2.0.
        m_labBaoji.Text = "x" + itemInfo.fMultiple.ToString();
        // The "baoji" object is shown for every multiplier except exactly 1.0f.
        if (itemInfo.fMultiple == 1.0f)
        {
            m_objBaoji.SetActive(false);
        }
        else
        {
            m_objBaoji.SetActive(true);
        }
    }
}
