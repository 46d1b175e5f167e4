/*
 * Shows award fly-text items at the player's position. ShowFlyAward reads the task's award
 * dictionary and schedules one delayed callback per entry. Each callback runs CreateGetGold, which
 * adds an item to the dynamic component and looks up the icon, and for equipment also the name, in
 * the item or equipment tables. It then attaches a SystemAwardControl that moves and fades the
 * item. The icon, label and control fields always refer to the most recently created item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class SystemAwardMediator : BillboardMediator
{
    private CSprite m_sprItemIcon;				            //元宝，金币，道具，经验飘字
    private CLabel m_labItemText;		                    //内容，多少个元宝，多少个经验等
    private SystemAwardControl control;

    int awardIndex = 0;
    int awardCount = 0;
    private Dictionary<uint, int> m_awardDic = new Dictionary<uint, int>();

    string spriteName = string.Empty;

    public SystemAwardMediator()
        : base("(DynamicComponent)publicaward")
    {

    }

    public void CreateGetGold(Vector3 npcPos, uint itemid, int number, FlyWordType Type = FlyWordType.GoldItem)
    {
        // Without a dynamic component, no item is created and the panel is not opened.
        if (m_pDymComponent == null)
            return;
        // 设计: 动态购置UI.
        CPanel obj = m_pDymComponent.AddItem("component_publicaward");

        obj.LocalPosition = Vector3.zero;

        // An item taken from the component may already carry a control, which is reused; otherwise
        // one is added.
        control = obj.ElementObj.GetComponent<SystemAwardControl>();
        if (null == control)
        {
            control = obj.ElementObj.AddComponent<SystemAwardControl>();
        }


        // 获取组件: 内容.
        m_sprItemIcon = obj.GetElementBase("(Sprite)awardthings") as CSprite;
        m_labItemText = obj.GetElementBase("(Label)awardnumber") as CLabel;

        m_sprItemIcon.SetAlpha(1);
        m_labItemText.SetAlpha = 1;

        // This local shadows the field of the same name, so the field is never updated here.
        string spriteName = string.Empty;
        string numberStr = string.Empty;

        
        // A count of 5 gives "x5"; equipment also puts its display name in front, for example the
        // name followed by "x5".
        numberStr = ("x" + number.ToString());
       // 设置获取icon
		CItemLoader itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(itemid);
        if (itemLoader != null)
        {
			spriteName = itemLoader.GetIcon();
        }
        else
        {
			CEquipLoader equis = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(itemid);
			if (equis != null)
            {
				numberStr = equis.GetShowName() + numberStr;
				spriteName = equis.GetIcon();
            }
            else
            {
                // An id found in neither table still produces an item, with no icon and only the
                // count.
                MyLog.LogError("id is wrong ,can't find it in item and equip");
            }
        }

        if (!string.IsNullOrEmpty(spriteName))
        {
            m_sprItemIcon.SetSprite(spriteName);
            m_sprItemIcon.SetSpriteSize(new Vector2(32,32));
        }
        else
        {
            MyLog.LogError("task award item's sprite is null");
        }

        m_labItemText.Text = numberStr.ToString();

        // 制作主角动态飘字.
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        // The start point is raised by the player's body height so the text begins above the head.
        Vector3 start = new Vector3(npcPos.x, npcPos.y + player.avaterBodyHeight, npcPos.z);
        control.SetFlyword(obj, this, start);

        // The icon and then the label are registered as the control's pieces, and their fades
        // start after SetFlyword has set the anchor.
        GetSpriteName(Type);

        // The panel opens only with the first item; later items join the panel that is already
        // open.
        if (!isOpen)
            Open();

    }

    void GetGoldItem()
    {
        control.ClearWordList();
        control.SetWordArray(m_sprItemIcon.ElementObj);
        control.SetWordArray(m_labItemText.ElementObj);
    }

    void GetSpriteName(FlyWordType type)
    {

        GetGoldItem();

        control.GetGoldItem(FlyWordType.GoldItem);
    }

    public void ShowFlyAward()
    {
        // 得到: 奖励图标. 奖励数量.
        TaskMediator task=SingletonObject<TaskMediator>.GetInst();
        // The task's dictionary is used directly and not copied, so any change to it before a
        // callback fires affects what that callback shows.
        m_awardDic = task.AwardListDic;
        awardCount = m_awardDic.Count;
        foreach (KeyValuePair<uint, int> pair in m_awardDic)
        {   
            // The delays follow awardIndex: with the index starting at 0, entries fire at 0.5 s,
            // 1.0 s and so on. Each pair is boxed into the callback's arguments.
            m_callbackindex = SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(0.5f*(awardIndex + 1),onCreatCallBack,pair);
            awardIndex++;
        }
    }
    /// <summary>
    /// Holds only the most recently added callback id. Each callback is one-shot:
    /// UnityCallBackManager drops it after it fires.
    /// </summary>
    uint m_callbackindex;
    private void onCreatCallBack(params object[] args)
    {
        KeyValuePair<uint, int> pair = (KeyValuePair<uint, int>)args[0];
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        // 制作: 飘字.
        CreateGetGold(player.avatarPosition, pair.Key, pair.Value, FlyWordType.GoldItem);
        // After the loop awardIndex already equals awardCount, so the first callback to fire sets
        // it back to 0 for the next batch.
        if (awardCount == awardIndex)
        {
            awardIndex = 0;
        }
    }

    public override void Update()
    {
        base.Update();
    }
}
