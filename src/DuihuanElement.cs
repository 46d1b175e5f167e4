/*
 * Fills one numbered slot of an exchange page from a CPubShopLoader entry and, when its button is
 * clicked, sends an exchange request for that entry's id. The slot's elements are found by name
 * plus the slot number, so index must match the numbers in the page layout.
 */
using Protocol;
using UnityEngine;
using XLua;

[Hotfix, LuaCallCSharp]
public class DuihuanElement
{
    DuiHuanMediator packMediator;
    public CPanel dyPanel;
    public CButton duihuanButton;
    public CSprite itemIcon;                    //装备的图标
    public CSprite suipianFrame;
    public CLabel itemNumber;
    public CLabel itemName;                     //装备名字
    public CLabel jifen;
    public GameObject fullObject;
    public int index;
    public uint itemID;
    public CPubShopLoader m_loader;
    public DuihuanElement(CPanel panel, CPubShopLoader packItem, int index)
    {
        dyPanel = panel;
        m_loader = packItem;
        this.index = index;
        duihuanButton = panel.GetElementBase("(Button)duihuancard" + index.ToString()) as CButton;
        jifen = panel.GetElementBase("(Label)jifen" +index.ToString()) as CLabel;
        fullObject = jifen.ElementObj.transform.parent.parent.gameObject;
        // A null entry hides the slot's outer object (the grandparent of the jifen label) and
        // returns before any click handler is set.
        if (m_loader == null)
        {
            fullObject.SetActive(false);
            return;
        }
        // The cost text is formatted from exchanageInfo[1] and needLevel.
        jifen.Text = CGUITextLoader.GetTextS(9970019, m_loader.exchanageInfo[1], m_loader.needLevel);
        CItemBaseLoader itemInfo = null;
        GameObject baoshiObj = panel.GetElementBase("(Sprite)duihuanbaoshi" + index).ElementObj.transform.parent.gameObject;
        GameObject numObj = panel.GetElementBase("(Label)count" + index).ElementObj.transform.parent.gameObject;
        // Types 3 and 103 are read from the parts table and show a level; all other types are read
        // from the item table and show a count.
        if (m_loader.type == 3 || m_loader.type == 103)
        {
            itemInfo = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(m_loader.itemId);
            (panel.GetElementBase("(Label)level" + index)as CLabel).Text = itemInfo.GetLevel().ToString();
            baoshiObj.SetActive(true);
            numObj.SetActive(false);
        }
        else
        {
            itemInfo = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(m_loader.itemId);
            (panel.GetElementBase("(Label)count" + index)as CLabel).Text = CGUITextLoader.GetText(9999092) + m_loader.Count;
            baoshiObj.SetActive(false);
            numObj.SetActive(true);
        }
        
        
        suipianFrame = panel.GetElementBase("(Sprite)suipian" + index) as CSprite;
        suipianFrame.SetActive(false);
        // The suipian frame shows only for types 2 and 102.
        if (m_loader.type == 2 || m_loader.type == 102)
        {
            suipianFrame.SetActive(true);
        }
        itemIcon = panel.GetElementBase("(Sprite)duihuanrole" + index) as CSprite;
        string path = itemInfo.GetIcon();
        // Types 1, 101, 2 and 102 use the icon path with "b" appended.
        if (m_loader.type == 1 || m_loader.type == 101 || m_loader.type == 2 || m_loader.type == 102)
        {
            path += "b";
        }
        itemIcon.SetSprite(path, true);
        itemID = packItem.id;
        duihuanButton.SetClickDelegate(OnItemClick);

        packMediator = SingletonObject<DuiHuanMediator>.GetInst();
    }

    public void SetItemElement()
    {
    }
  
    /// <summary>
    /// 点击后请求兑换该物品
    /// </summary>
    /// <param name="chechbox"></param>
    private void OnItemClick(CButton chechbox)
    {
        if(chechbox == null)
        {
            return;
        }

        // An item id of 0 is not sent; any other id is sent to ClimbTowerManager.OnC2GDuihuan with
        // 0 as the second argument.
        if(itemID == 0)
        {
            return;
        }
        //向服务器发送数据
         SingletonObject<ClimbTowerManager>.GetInst().OnC2GDuihuan(itemID, 0);
    }
}
