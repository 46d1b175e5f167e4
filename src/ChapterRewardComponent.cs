/*
 * Lays out one chapter reward cell in a grid of five cells per row and shows a detail tip while
 * the cell is pressed. The constructor adds a "component_vipitemlibao" panel, sets its frame
 * sprite from the parts or item table based on the id's type, writes the count and positions the
 * cell. It also caches the hidden "Equipped" child and that child's widgets. OnRewardPress fills
 * those widgets through SetRewardTip and shows the child for as long as the press lasts.
 */
using UnityEngine;
using XLua;

public class ChapterRewardComponent
{
    private CSprite m_spGoodFrame;
    private CLabel m_labGoogTitle;
    private CSprite m_spFrame;
    private CButton m_btnItem;
    private GameObject m_RewardObj;
    /// <summary>
    /// 显示道具信息
    /// </summary>
    private CSprite m_icon;
    /// <summary>
    /// 装备等级
    /// </summary>
    private CLabel m_level;
    /// <summary>
    /// 名称
    /// </summary>
    private CLabel m_name;
    /// <summary>
    /// 道具描述
    /// </summary>
    private CLabel m_des;
    /// <summary>
    /// The id is kept so the press handler fills the tip for the same id the cell was built with.
    /// </summary>
    private uint m_itemId;

    public ChapterRewardComponent(CDynamicComponent dynamic, int index, uint count, uint itemId)
    {
        //规划坐标
        int xx = index % 5;
        int yy = index / 5;
        // 规划类型
        uint nType = itemId / 10000000u;

        CPanel panel = dynamic.AddItem("component_vipitemlibao");

        m_spGoodFrame = panel.GetElementBase("(Sprite)goodframe01") as CSprite;
        if (nType == 3u)
        {
            // 装备
            CPartsLoader parts = CStaticDownload<CPartsLoader>.GetInst().GetStaticInfo(itemId);
            m_spGoodFrame.SetSprite(parts.GetIcon());
        }
        else if (nType == 4u)
        {
            //道具
            CItemLoader itemLoad = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(itemId);
            m_spGoodFrame.SetSprite(itemLoad.GetIcon());
        }
        m_itemId = itemId;

        m_labGoogTitle = panel.GetElementBase("(Label)goodtitle01") as CLabel;
        m_labGoogTitle.Text = count.ToString();
        panel.LocalPosition = new Vector3(105 * xx, -105 * yy, 0);

        m_btnItem = panel.GetElementBase("(Button)Item01") as CButton;
        UIEventListener.Get(m_btnItem.ElementObj).onPress = new UIEventListener.BoolDelegate(OnRewardPress);

        m_RewardObj = panel.FindChild("Equipped");
        // Depth 10000 draws the tip above the rest of the grid. The tip stays hidden until the
        // cell is pressed.
        m_RewardObj.GetComponent<UIPanel>().depth = 10000;
        m_RewardObj.SetActive(false);
        m_icon = panel.GetElementBase("(Sprite)Icon") as CSprite;
        m_name = panel.GetElementBase("(Label)Ename") as CLabel;
        m_des = panel.GetElementBase("(Label)des") as CLabel;
        m_level = panel.GetElementBase("(Label)Level2") as CLabel;
        m_level.SetActive(false);
    }

    private void OnRewardPress(GameObject o, bool bPress)
    {
        int index = int.Parse(o.name.Substring(o.name.Length - 1, 1));//0,1,2,3
        // The tip is refilled on both press and release, so it always shows m_itemId when it
        // appears.
        SetRewardTip(m_itemId);
        if (bPress)
        {
            //显示奖励物品详细信息
            m_RewardObj.SetActive(true);
        }
        else
        {
            m_RewardObj.SetActive(false);
        }
    }

    private void SetRewardTip(uint itemId)
    {
        // This uses the same leading-digit rule as the constructor. Parts descriptions come
        // straight from the table, while item descriptions go through a text id lookup.
        uint nType = itemId / 10000000u;
        if (nType == 3u)
        {
            CPartsLoader equip = CStaticDownload<CPartsLoader>.GetInst().GetStaticInfo(itemId);
            m_icon.spriteName = equip.GetIcon();
            m_des.Text = equip.GetDescribe();
            m_name.Text = equip.GetItemColorName();
        }
        else if (nType == 4u)
        {
            CItemLoader item = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(itemId);
            m_icon.spriteName = item.GetIcon();
            m_des.Text = CGUITextLoader.GetText(item.GetDescribeID());
            m_name.Text = item.GetItemColorName();
        }
    }
}
