/*
 * Builds one reward row on a battle-result screen. The constructor adds a
 * "component_battleresultitem" panel to the given dynamic component and caches its name, count,
 * icon, frame, quality and level widgets. InitBattleResult picks a static table from the first
 * digit of the item id, fills the widgets and hooks up the click delegate. SetDepth,
 * GetlocalPosition and GetTransform let the owner place and order the row. Release drops the
 * cached references, and after that SetDepth returns without doing anything.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
[Hotfix(HotfixFlag.Stateless)]
public class BattleResultComponent
{
    private CLabel mItemName;
    private CLabel mItemCount;
    private CSprite mIcon;
    private CSprite mFrame;
    private CSprite itemQuality;
    private CButton mItemClick;
    private CLabel itemLevel;
    private CPanel mPanel;
    public BattleResultComponent(CDynamicComponent parent)
    {
        mPanel = parent.AddItem("component_battleresultitem");
        mItemName = mPanel.GetElementBase("(Label)name") as CLabel;
        mItemCount = mPanel.GetElementBase("(Label)num") as CLabel;
        mIcon = mPanel.GetElementBase("(Sprite)icon") as CSprite;
        mItemClick = mPanel.GetElementBase("(Button)drag") as CButton;
        mFrame = mPanel.GetElementBase("(Sprite)frame") as CSprite;
        itemQuality = mPanel.GetElementBase("(Sprite)itemquality") as CSprite;
        itemLevel = mPanel.GetElementBase("(Label)level") as CLabel;
    }

    public Vector3 GetlocalPosition()
    {
        return this.mPanel.LocalPosition;
    }

    public Transform GetTransform()
    {
        return this.mPanel.ElementObj.transform;
    }

    public void InitBattleResult(BattleResultMediator.BattleResultItem mItem,ClickDelegate mDelegate)
    {
        CItemBaseLoader mItemInfo=null;
        string itemId = mItem.id.ToString();
        // The first decimal digit of the id selects the table. An id such as 30102001 starts with
        // '3' and goes to the parts table, which also sets the quality gem and the use level. A
        // '4' goes to the item table and hides the quality sprite. Any other leading digit logs an
        // error and leaves the row unfilled.
        switch (itemId[0])
        {
            case '3':
                 mItemInfo = CStaticDownload<CPartsLoader>.GetInst().GetStaticInfo(mItem.id);
                // When the parts entry is missing, the quality and level widgets are skipped here,
                // and the null check after the switch reports the error.
                if (mItemInfo == null)
                    break;
                itemQuality.SetSprite(Common.GetQualityBaoShi((mItemInfo as CPartsLoader).GetQuality()));
                itemQuality.SetActive(true);
                itemLevel.Text = (mItemInfo as CPartsLoader).GetUseLevel().ToString();
                break;
            case '4':
                 mItemInfo = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(mItem.id);
                itemQuality.SetActive(false);
                break;
            default:
                MyLog.LogError("Error : have no this battle result item id:" + itemId[0]);
                return;
        }
       
        if (mItemInfo == null)
        {
            MyLog.LogError("Error : have no this item by id " + mItem.id);
            return;
        }
        
        mItemName.Text = mItemInfo.GetItemColorName();
        mItemCount.Text = "x" + mItem.number;
        var quality = mItemInfo.GetQuality();
        // An empty icon name or "0" falls back to sprite "41010101" in the same atlas.
        UITool.LoadSprite(this.mIcon, "atlas_ui_iconitem_v3", string.IsNullOrEmpty(mItemInfo.GetIcon())||(mItemInfo.GetIcon() == "0") ? "41010101" : mItemInfo.GetIcon(), false, false);
        this.mFrame.SetSprite(Common.GetQualityFrame(mItemInfo.GetQuality()));
        //添加预设
        if (mItemClick != null)
        {
            mItemClick.SetClickDelegate(mDelegate);
            //先判断是否有UIDragScrollView的组件，如果没有再添加
            UIDragScrollView dragScrollView = mItemClick.ElementObj.GetComponent<UIDragScrollView>();
            if (null == dragScrollView)
            {
                mItemClick.ElementObj.AddComponent<UIDragScrollView>();
            }
        }
    }

    public void SetDepth(int depth)
    {
        if (this.mPanel == null)
            return;
        mPanel.Depth = depth;
    }

    /// <summary>
    /// Only the cached references are cleared; the panel stays in its parent. Once mPanel is null,
    /// SetDepth returns early.
    /// </summary>
    public void Release()
    {
        this.mItemName = null;
        this.mIcon = null;
        this.mFrame = null;
        this.mItemClick = null;
        mPanel = null;
    }
}
