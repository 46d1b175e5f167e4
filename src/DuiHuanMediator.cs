/*
 * Shows the exchange shop: a label with the player's pub points and pages of items from the
 * CPubShopLoader table. Open keeps entries whose type is below 100, splits their keys into groups
 * of ten and adds one DuihuanCompoent per group; Close clears both the list and the shown items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;
using XLua;
[Hotfix, LuaCallCSharp]
public class DuiHuanMediator : BaseMediator
{
    private CDynamicComponent m_cdynamicCard;
    private CLabel m_PubCount;//积分 
    public Dictionary<uint, CPubShopLoader> loaderdic;
    public List<DuihuanCompoent> itemComponentList = new List<DuihuanCompoent>();
    protected override void AddEvent()
    {
        base.AddEvent();
        m_PubCount = panel.GetElementBase("(Label)rongyulabel") as CLabel;
        m_cdynamicCard = panel.GetElementBase("(DynamicComponent)duihuancardlist") as CDynamicComponent;
    }

    public override void Open()
    {
        base.Open();
        InitPanleUI();
        
        loaderdic = SingletonObject<CStaticDownload<CPubShopLoader>>.GetInst().GetDict();
        DuihuanCompoent line;
        List<uint> keylist = new List<uint>();
        // Keys keep the dictionary's enumeration order, which sets their order on the pages.
        foreach(var dic in loaderdic)
        {
            if(dic.Value.type < 100)
            {
                keylist.Add(dic.Key);
            }
        }
        // For example 23 keys give CeilToInt(2.3) = 3 pages holding 10, 10 and 3 items.
        int count = Mathf.CeilToInt(keylist.Count / 10f);
        List<CPubShopLoader> lineItem = new List<CPubShopLoader>();
        for (int i = 0; i < count; i++)
        {
            lineItem = new List<CPubShopLoader>();
            for (int j = 0; j < 10; j++)
            {
                // Indices past the end are skipped, so only the last page can hold fewer than ten.
                if (i * 10 + j >= keylist.Count)
                {
                    continue;
                }
                lineItem.Add(loaderdic[keylist[i * 10 + j]]);
            }
            line = new DuihuanCompoent(this, m_cdynamicCard,lineItem);
            itemComponentList.Add(line);
        }
        m_cdynamicCard.RepositionNow(true);
    }

    public override void Close(CButton source = null)
    {
        // Open adds new pages every time, so clearing here keeps the list to the current opening.
        base.Close(source);
        if (itemComponentList != null)
        {
            itemComponentList.Clear();
        }
        if (m_cdynamicCard != null)
        {
            m_cdynamicCard.ClearItem();
        }
    }

    private void InitPanleUI()
    {
        CLabel label = m_PubCount;
        stPlayerInfo playerinfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        label.Text = playerinfo.uiPubIntegral.ToString();
    }
}
