/*
 * Runs a panel with a go button, a quit button and four reward frames. AddEvent binds them all.
 * Pressing a frame fills a shared item tip and shows it, and releasing hides it. Open creates the
 * UI1 image effect and Close releases it, so the two calls stay paired. The go button either sends
 * a reward request or calls VIPMediator's OpenDiamond, depending on whether the player has any
 * recharge data.
 */
using UnityEngine;
using Protocol;

[XLua.Hotfix]
[XLua.LuaCallCSharp]
public class ADsMediator : BaseMediator
{
    private CButton btn_quit;
    private CButton btn_go;

    private GameObject m_RewardObj;
    private CSprite m_icon;
    private CLabel m_name;
    private CLabel m_des;
    private CLabel m_level;
    private CSprite[] m_spFrame = new CSprite[4];

    protected override void AddEvent()
    {
        btn_go = panel.GetElementBase("(Button)goto") as CButton;
        btn_go.SetClickDelegate(UpdateOnClick);

        btn_quit = panel.GetElementBase("(Button)Next") as CButton;
        btn_quit.SetClickDelegate(QuitOnClick);

        // The tip object starts hidden at UIPanel depth 10000 so that it draws above the panel's
        // other parts when shown.
        m_RewardObj = panel.FindChild("Equipped");
        m_RewardObj.GetComponent<UIPanel>().depth = 10000;
        m_RewardObj.SetActive(false);
        // Frames are looked up as reward1frame1 to reward1frame4, and OnRewardPress reads that
        // trailing digit back to pick the slot.
        for (int i = 0; i < 4; i++)
        {
            m_spFrame[i] = panel.GetElementBase("(Sprite)reward1frame" + (i + 1).ToString()) as CSprite;
            UIEventListener.Get(m_spFrame[i].ElementObj).onPress = OnRewardPress;
        }
        m_icon = panel.GetElementBase("(Sprite)Icon") as CSprite;
        m_name = panel.GetElementBase("(Label)Ename") as CLabel;
        m_des = panel.GetElementBase("(Label)des") as CLabel;
        m_level = panel.GetElementBase("(Label)Level2") as CLabel;
        m_level.SetActive(false);
    }

    void OnRewardPress(GameObject o, bool bPress)
    {
        // The slot comes from the last character of the pressed object's name, so a frame named
        // reward1frame3 gives 3.
        int ret = int.Parse(o.name.Substring(o.name.Length - 1, 1));
        switch (ret)
        {
            case 1:
                SetRewardTip(46010508);
                break;
            case 2:
                SetRewardTip(42000101);
                break;
            case 3:
                SetRewardTip(43000101);
                break;
            case 4:
                SetRewardTip(45000108);
                break;
            default:
                break;
        }
        // Slot 1 puts the tip at (-234, 190), and each later slot moves it 38 right and 88 down,
        // so slot 2 lands at (-196, 102). A number outside 1 to 4 skips the item update but still
        // moves the tip.
        m_RewardObj.transform.localPosition = new Vector3(-234 + 38 * (ret - 1), 190 - 88 * (ret - 1));
        if (bPress)
        {
            m_RewardObj.SetActive(true);
        }
        else
        {
            m_RewardObj.SetActive(false);
        }
    }

    private void SetRewardTip(uint itemId)
    {
        CItemLoader itemInfo = CStaticDownload<CItemLoader>.GetInst().GetStaticInfo(itemId);
        m_icon.spriteName = itemInfo.GetIcon();
        m_des.Text = CGUITextLoader.GetText(itemInfo.GetDescribeID());
        m_name.Text = itemInfo.GetItemColorName();
    }

    public override void Open()
    {
        base.Open();
        ImageEffectManager.GetInst().CreateUI1Effect();
    }

    void UpdateOnClick(CButton source)
    {
        // Any recharge entry sends the reward request; with none, the player is sent to
        // OpenDiamond instead.
        if(SingletonObject<CPlayer>.GetInst().RechargeData.Count > 0)
        {
            HuodongManager.GetInst().onC2RRequestGetReward(121);
        }
        else
        {
            SingletonObject<VIPMediator>.GetInst().OpenDiamond(this);
        }
    }

    void QuitOnClick(CButton source)
    {
        Close();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
        ImageEffectManager.GetInst().ReleaseUI1Effect();
    }
}
