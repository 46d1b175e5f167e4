using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;

/// <summary>
/// The backpack (panel_ui_pack): every stack in the bags, five to a row. Clicking a slot opens its
/// details (ItemSimpleInfoMediator) and makes it the current item; the rows are redrawn whenever
/// ItemManager's pack changes.
/// </summary>
[LuaCallCSharp]
[Hotfix]
public class PackMediator : BaseMediator
{
    /// <summary>
    /// The item last clicked; its slot stays checked when the rows are redrawn. 0 for none.
    /// </summary>
    public uint currentItemID = 0;
    /// <summary>
    /// The rows on show, top to bottom.
    /// </summary>
    public List<ItemCompoent> itemComponentList = new List<ItemCompoent>();

    // Slots per row, as ItemCompoent lays them out.
    private const int SLOTS_PER_ROW = 5;

    private CButton m_btnClose;
    private CDynamicComponent m_dynItems;
    private CLabel m_labCount;
    private UIScrollView m_scrollView;
    private int m_shownSignature = 0;

    protected override void AddEvent()
    {
        base.AddEvent();
        m_btnClose = panel.GetElementBase("(Button)close") as CButton;
        m_dynItems = panel.GetElementBase("(DynamicComponent)packitem") as CDynamicComponent;
        m_labCount = panel.GetElementBase("(Label)packnumber") as CLabel;
        m_btnClose.SetClickDelegate(Close);

        // The rows scroll inside the list's parent; the slots forward their drags to it.
        GameObject view = m_dynItems.ElementObj.transform.parent.gameObject;
        m_scrollView = view.GetComponent<UIScrollView>();
        if (m_scrollView == null)
        {
            m_scrollView = view.AddComponent<UIScrollView>();
        }
        m_scrollView.movement = UIScrollView.Movement.Vertical;
        m_scrollView.disableDragIfFits = true;
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();
        RefreshItems();
        m_scrollView.ResetPosition();
    }

    public override void Update()
    {
        base.Update();
        // A stack added, used up, sold or changed in number redraws the rows.
        if (Signature(SingletonObject<ItemManager>.GetInst().GetPackItemList()) != m_shownSignature)
        {
            RefreshItems();
        }
    }

    public override void Close(CButton source = null)
    {
        if (!isOpen)
        {
            return;
        }
        base.Close(source);
        SingletonObject<ItemSimpleInfoMediator>.GetInst().Close();
        m_dynItems.ClearItem();
        itemComponentList.Clear();
        currentItemID = 0;
        m_shownSignature = 0;
        SingletonObject<HomeMainMediator>.GetInst().SetPackEbable(true);
    }

    /// <summary>
    /// Points the home guide at the first slot of the pack.
    /// </summary>
    public void EnterPackGuide()
    {
        if (itemComponentList.Count == 0 || itemComponentList[0].itemList.Length == 0)
        {
            return;
        }
        SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(itemComponentList[0].itemList[0].GetKeyValue(), this, false, false, 1);
    }

    private void RefreshItems()
    {
        List<PackItemInfo> items = SingletonObject<ItemManager>.GetInst().GetPackItemList();
        m_shownSignature = Signature(items);
        if (m_dynItems == null)
        {
            return;
        }
        m_dynItems.ClearItem();
        itemComponentList.Clear();
        // The last row is filled up with empty slots (item 0), which ItemElement hides.
        for (int start = 0; start < items.Count; start += SLOTS_PER_ROW)
        {
            List<PackItemInfo> line = new List<PackItemInfo>(SLOTS_PER_ROW);
            for (int i = start; i < start + SLOTS_PER_ROW; i++)
            {
                line.Add(i < items.Count ? items[i] : new PackItemInfo());
            }
            ItemCompoent row = new ItemCompoent(this, m_dynItems, line);
            row.index = itemComponentList.Count;
            itemComponentList.Add(row);
        }
        m_dynItems.RepositionNow(true);
        m_labCount.Text = items.Count.ToString();
    }

    // Changes whenever a slot's item or number changes or a slot comes or goes.
    private static int Signature(List<PackItemInfo> items)
    {
        unchecked
        {
            int signature = items.Count;
            for (int i = 0; i < items.Count; i++)
            {
                signature = signature * 31 + items[i].uiIndex;
                signature = signature * 31 + (int)items[i].uiItemId;
                signature = signature * 31 + (int)items[i].uiItemNum;
            }
            return signature;
        }
    }
}
