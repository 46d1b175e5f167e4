/*
 * Builds one reward row in TaskMediator's award list. It shows "x" and the count, then looks the
 * id up in the item table and, if it is absent there, in the equipment table. It sets the icon and
 * keeps the display name plus count in m_awardstr for the mediator to collect.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp(GenFlag.No)]
public class TaskAwardComponent
{
    private CSprite m_sprIcon;
    private CLabel m_labNum;
    public CPanel m_panel;
    public string m_awardstr;

    public TaskAwardComponent(TaskMediator mediator,uint id,int num)
    {
        m_panel = mediator.m_awardCdynamicComponent.AddItem("component_taskawarditem", true);
        m_labNum = m_panel.GetElementBase("(Label)num") as CLabel;
        m_sprIcon = m_panel.GetElementBase("(Sprite)icon") as CSprite;
        string _icon = string.Empty;

        // Set before the lookups because m_awardstr appends this label text: a count of 50 gives
        // the shown name followed by "x50".
        m_labNum.Text = "x" + num.ToString();
        CItemLoader cItemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(id);
        if (cItemLoader != null)
        {
            m_awardstr = cItemLoader.GetShowName() + m_labNum.Text;
            _icon = cItemLoader.GetIcon();
        }
        else
        {
            CEquipLoader cEquipLoader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(id);
            if (cEquipLoader != null)
            {
                m_awardstr = cEquipLoader.GetShowName()+ m_labNum.Text;
                _icon = cEquipLoader.GetIcon();
            }
            else
            {
                // With the id in neither table, m_awardstr stays null and the icon stays empty, so
                // the icon error below is logged as well.
                MyLog.LogError("id is wrong ,can't find it in item and equip");
            }
        }
        if(!string.IsNullOrEmpty(_icon))
        {
            m_sprIcon.SetSprite(_icon, false);
        }
        else
        {
            MyLog.LogError("task award item's sprite is null");
        }

        // Id 41900104 gets a 30 by 20 icon; every other id gets 30 by 30.
        if (id == 41900104u)
        {
            
            m_sprIcon.SetSpriteSize(new Vector2(30, 20));
        }
        else
        {
            m_sprIcon.SetSpriteSize(new Vector2(30, 30));
        }
    }
}
