/*
 * Shows one guild activity row from a CGuildActivityLoader entry. The constructor places the row
 * at index * -125 and fills icon, name and time. It enables the action button only when the
 * current union level reaches the entry's need level. Refresh picks the button sprite and
 * localized label by the entry's key. A click on the action button dispatches by the same key,
 * then tells the mediator this row is selected.
 */
using UnityEngine;
using Protocol;

class UnionActivityComponent
{
    private CPanel m_panel;
    private CSprite m_spActivityIcon;
    private CSprite m_spHighLight;
    private CLabel m_labActivityName;
    private CLabel m_labActivityTime;
    private CLabel m_labNeed;
    private CLabel m_labEvent;
    private CButton m_btnActivityEvent;
    private CButton m_btnActivitySelect;
    public CGuildActivityLoader Loader;
    private UnionActivityMediator m_Mediator;

    public UnionActivityComponent(CDynamicComponent dynamic,UnionActivityMediator baseMediator,CGuildActivityLoader loader,int index)
    {
        Loader = loader;
        m_Mediator = baseMediator;
        m_panel = dynamic.AddItem("component_ghhditem",true);
        m_spActivityIcon = m_panel.GetElementBase("(Sprite)hdicon") as CSprite;
        m_spHighLight = m_panel.GetElementBase("(Sprite)highlight") as CSprite;
        m_labActivityName = m_panel.GetElementBase("(Label)hdname") as CLabel;
        m_labActivityTime = m_panel.GetElementBase("(Label)hdtime") as CLabel;
        m_labNeed = m_panel.GetElementBase("(Label)djxq") as CLabel;
        m_labEvent = m_panel.GetElementBase("(Label)event") as CLabel;
        m_btnActivityEvent = m_panel.GetElementBase("(Button)event") as CButton;
        m_btnActivityEvent.SetClickDelegate(OnActivityEventClick);
        m_btnActivitySelect = m_panel.GetElementBase("(Button)drag") as CButton;
        m_btnActivitySelect.SetClickDelegate(OnActivitySelectClick);

        // Rows are 125 units apart going down, so index 3 sits at y -375.
        m_panel.LocalPosition = new Vector3(0, index * -125, 0);

        // The highlight starts off; SetHighLightActive switches it.
        SetHighLightActive(false);

        m_spActivityIcon.SetSprite(Loader.ActivityIcon);
        m_labActivityName.Text = Loader.ActivityName;
        m_labActivityTime.Text = Loader.ActivityTime;
        // Checked only at build time: with ActivityNeedLevel 5, a level 5 union gets text 9999288
        // and an enabled button, while a level 4 union gets text 9999289 and a disabled one. Both
        // texts take the need level as their argument.
        if (SingletonObject<UnionManager>.GetInst().CurrentUnionData.uiLv >= Loader.ActivityNeedLevel)
        {
            m_labNeed.Text = CGUITextLoader.GetTextS(9999288,Loader.ActivityNeedLevel);
            m_btnActivityEvent.Enabled = true;
        }
        else
        {
            m_labNeed.Text = CGUITextLoader.GetTextS(9999289,Loader.ActivityNeedLevel);
            m_btnActivityEvent.Enabled = false;
        }

        Refresh();
    }

    public void SetHighLightActive(bool active)
    {
        m_spHighLight.SetActive(active);
    }

    public void Refresh()
    {
        // Keys other than 1 to 4 match no case and only re-localize the current key.
        switch(Loader.GetKey())
        {
            case 1://每日签到
                // uiUnionSign is read as bits, value 1 for key 1 and value 2 for key 2. With
                // uiUnionSign 3, both rows show the finish sprite "anniu04a" and the finish key;
                // with 2, only the key 2 row does.
                if ((SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiUnionSign & 1) != 0)
                {
                    //已签到？
                    m_btnActivityEvent.MySprite.spriteName = "anniu04a";
                    m_labEvent.ElementObj.transform.GetComponent<UILocalize>().key = Loader.ActivityButtonFinishKey;
                }
                else
                {
                    m_btnActivityEvent.MySprite.spriteName = "anniu04";
                    m_labEvent.ElementObj.transform.GetComponent<UILocalize>().key = Loader.ActivityButtonKey;
                }
                break;
            case 2://工资领取
                if ((SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiUnionSign & 2) != 0)
                {
                    //已领取？
                    m_btnActivityEvent.MySprite.spriteName = "anniu04a";
                    m_labEvent.ElementObj.transform.GetComponent<UILocalize>().key = Loader.ActivityButtonFinishKey;
                }
                else
                {
                    m_btnActivityEvent.MySprite.spriteName = "anniu04";
                    m_labEvent.ElementObj.transform.GetComponent<UILocalize>().key = Loader.ActivityButtonKey;
                }
                break;
            // Keys 3 and 4 always use the normal label key and leave the sprite unchanged.
            case 3:
                m_labEvent.ElementObj.transform.GetComponent<UILocalize>().key = Loader.ActivityButtonKey;
                break;
            case 4:
                m_labEvent.ElementObj.transform.GetComponent<UILocalize>().key = Loader.ActivityButtonKey;
                break;
        }

        // Localize runs after the key is set, so the label text follows the new key.
        m_labEvent.ElementObj.transform.GetComponent<UILocalize>().Localize();
    }

    private void OnActivityEventClick(CButton source)
    {
        // Keys 1 and 2 only send requests; this method does not call Refresh itself.
        switch(Loader.GetKey())
        {
            case 1://每日签到
                SingletonObject<UnionManager>.GetInst().RequestUnionSign();
                break;
            case 2://工资领取
                SingletonObject<UnionManager>.GetInst().RequestGetUnionWages();
                break;
            case 3://魔姬塔
                SingletonObject<MagicTowerMediator>.GetInst().Open();
                break;
            case 4://公会押镖V
                SingletonObject<UnionProtectMediator>.GetInst().Open();
                break;
        }

        // The mediator is told of the selection after every action click, including keys that
        // match no case.
        m_Mediator.SetComponent(this);
    }

    private void OnActivitySelectClick(CButton source)
    {
        // Selecting a row without acting only notifies the mediator.
        m_Mediator.SetComponent(this);
    }
}
