/*
 * Builds one smelt-waste item card inside a CDynamicComponent. The constructor adds a
 * "componentsmelte" panel and sets its position and 0.54 scale. It fills the name, count and GS
 * from the equip and tech static tables and disables the panel's collider so the card takes no
 * clicks. Release hides the panel, removes it from the container and clears both references. After
 * that, transform and gameObject return null, localPosition reads as zero and its setter is
 * ignored.
 */
using XLua;
using Protocol;

/// <summary>
/// 熔炼组件
/// 废料
/// </summary>
[Hotfix]
[LuaCallCSharp(GenFlag.No)]
public class SmeltWasteComponent {
    public CPanel mPanel;
    CDynamicComponent dynamicPanel;
    public SmeltWasteComponent(CDynamicComponent component, PackItemInfo info, UnityEngine.Vector3 position)
    {
        dynamicPanel = component;
        mPanel = component.AddItem("componentsmelte", true);
        mPanel.LocalScale = new UnityEngine.Vector3(0.54f, 0.54f, 1.0f);
        CLabel name = mPanel.GetElementBase("(Label)name") as CLabel;
        CLabel num = mPanel.GetElementBase("(Label)num") as CLabel;
        CLabel gs = mPanel.GetElementBase("(Label)gs") as CLabel;

        mPanel.LocalPosition = position;
        mPanel.LocalScale = new UnityEngine.Vector3(0.54f, 0.54f, 1.0f);

        var equip = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(info.uiItemId);
        // Tech data is looked up by the equip's text id, and its GS value is cast to int, dropping
        // any fraction.
        var staticInfo = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(equip.GetTextID());
        // The shown count is one less than the item count. For example, 5 items show "×4".
        var showNum = info.uiItemNum - 1;


        name.Text = equip.GetItemColorName();
        num.Text = "×" + showNum.ToString();
        gs.Text = CGUITextLoader.GetText(9935002u) + " " + ((int)staticInfo.GetGSValue()).ToString();

        if(mPanel != null)
        {
            UnityEngine.BoxCollider collider = mPanel.ElementObj.GetComponent<UnityEngine.BoxCollider>();
            if (collider != null)
            {
                collider.enabled = false;
            }
        }
    }

    public void Release()
    {
        // Hides the panel before handing it back to the dynamic component.
        mPanel.SetActive(false);
        dynamicPanel.RemoveItem(mPanel);
        dynamicPanel = null;
        mPanel = null;
    }

    public UnityEngine.Transform transform
    {
        get
        {
            if (mPanel != null)
            {
                return mPanel.ElementObj.transform;
            }
            else
                return null;
        }
    }
    public UnityEngine.Vector3 localPosition
    {
        get
        {
            if (mPanel != null)
            {
                return mPanel.LocalPosition;
            }
            else
                return UnityEngine.Vector3.zero;
        }
        set
        {
            if (mPanel != null)
            {
                mPanel.LocalPosition = value;
            }
        }
    }

    public UnityEngine.GameObject gameObject
    {
        get
        {
            if (mPanel != null)
            {
                return mPanel.ElementObj;
            }
            else
                return null;
        }
    }
}
