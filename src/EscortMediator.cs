/*
 * Runs the escort screen. AddEvent binds the named panel elements and wires the click handlers. It
 * must run before Open, because Open writes to those elements. Open first fills vigor, the
 * remaining escort count and the mode locks. It then loads the escort partner's name, power digits
 * and model into the card texture. The mode buttons only store a map id, which startEscort sends
 * to OperBattle once checkCondition passes. Buying vigor goes through a pop-up whose callback
 * prices the purchase again and asks ShopManager for it.
 */
using UnityEngine;
using Protocol;

public class EscortMediator : CommonMediator
{
    /// <summary>
    /// Remaining escort count, copied from the player in initDate. checkCondition refuses to start
    /// while it is zero or below.
    /// </summary>
    private int escortTimes = 0;
    //界面加载器
    PartnerLoading m_avatloading;//武将
    CPlayer mcplayer;
    /// <summary>
    /// Map sent by startEscort. initDate resets it to the first mode's id on every Open, and the
    /// mode buttons overwrite it.
    /// </summary>
    public uint mapId;
    //界面按钮
    uint levelOne;
    uint levelTwo;
    uint levelThree;
    private CButton buttonModel1;//模式1
    private CButton buttonModel2; // 模式2
    private CButton buttonModel3; // 模式3
    private CSprite spriteModelLock1;//模式1锁定
    private CSprite spriteModelLock2; // 模式2
    private CSprite spriteModelLock3; // 模式3
    private CSprite spriteModelFloor1;//模式1底图
    private CSprite spriteModelFloor2; // 模式2
    private CSprite spriteModelFloor3; // 模式3
    private CLabel labelModelClose1;//解锁等级1
    private CLabel labelModelClose2;// 解锁等级2
    private CLabel labelModelClose3;// 解锁等级3
    private CLabel labelEscortTimes;//已护送次数
    private CLabel labelEscortnumber;//忙艄数量
    private CButton buttonEscort;//开始护送
    //武将相关
    private CLabel labelPartnerName;//武将名称
    private CButton selectPartner;//更换武将
    private CButton close;//返回按钮
    private CSprite m_sprzhanli01;
    private CSprite m_sprzhanli02;
    private CSprite m_sprzhanli03;
    private CSprite m_sprzhanli04;
    private CSprite m_sprzhanli05;
    private CSprite m_sprzhanli06;
    /// <summary>
    /// Six digit sprites filled by AddEvent and drawn by getGS, so at most six power digits can
    /// show.
    /// </summary>
    private CSprite[] m_sprzhanli;
    private CUITexture cardModel;//模型框

    /// <summary>
    /// Vigor cost of one escort. It is shown in labelEscortnumber and passed to checkCondition.
    /// </summary>
    private int curCostVigor = 20;

    private CLabel powerValue;//体力值
    private CButton addPowerButton;//购买

    protected override void AddEvent()
    {
        base.AddEvent();
        buttonModel1 = panel.GetElementBase("(Button)mode1") as CButton;
        buttonModel1.SetClickDelegate(selectModelOne);
        buttonModel2 = panel.GetElementBase("(Button)mode2") as CButton;
        buttonModel2.SetClickDelegate(selectModelTwo);
        buttonModel3 = panel.GetElementBase("(Button)mode3") as CButton;
        buttonModel3.SetClickDelegate(selectModelThree);

        spriteModelLock1 = panel.GetElementBase("(Sprite)modelock1") as CSprite;
        spriteModelLock2 = panel.GetElementBase("(Sprite)modelock2") as CSprite;
        spriteModelLock3 = panel.GetElementBase("(Sprite)modelock3") as CSprite;

        spriteModelFloor1 = panel.GetElementBase("(Sprite)modefloor1") as CSprite;
        spriteModelFloor2 = panel.GetElementBase("(Sprite)modefloor2") as CSprite;
        spriteModelFloor3 = panel.GetElementBase("(Sprite)modefloor3") as CSprite;

        labelModelClose1 = panel.GetElementBase("(Label)modeclose1") as CLabel;
        labelModelClose2 = panel.GetElementBase("(Label)modeclose2") as CLabel;
        labelModelClose3 = panel.GetElementBase("(Label)modeclose3") as CLabel;

        labelEscortTimes = panel.GetElementBase("(Label)escorttime") as CLabel;
        labelEscortnumber = panel.GetElementBase("(Label)escortnumber") as CLabel;
        buttonEscort = panel.GetElementBase("(Button)escortbegin") as CButton;
        buttonEscort.SetClickDelegate(startEscort);
        labelPartnerName = panel.GetElementBase("(Label)name") as CLabel;
        selectPartner = panel.GetElementBase("(Button)selectPartner") as CButton;
        selectPartner.SetClickDelegate(onClickSelect);
        powerValue = panel.GetElementBase("(Label)tili") as CLabel;
        addPowerButton = panel.GetElementBase("(Button)jiatili") as CButton;
        addPowerButton.SetClickDelegate(onClickVigor);
        close = panel.GetElementBase("(Button)fanhui") as CButton;
        close.SetClickDelegate(OnReturnClick);
        m_sprzhanli = new CSprite[6];
        for (int i =0;i< m_sprzhanli.Length;i++)
        {
            // Index i binds "(Sprite)powernumber" plus i+1, so slots 0 to 5 map to elements 1 to
            // 6.
            m_sprzhanli[i] = panel.GetElementBase("(Sprite)powernumber"+(i+1).ToString()) as CSprite;
        }
        cardModel = panel.GetElementBase("(Texture)cardmodel") as CUITexture;
    }

    public override void Open()
    {
        base.Open();
        initDate();
        getPartner();
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
        // Releasing and nulling here stops a closed panel from keeping the model loaded, and keeps
        // getPartner from releasing it twice.
        if (m_avatloading != null)
        {
            m_avatloading.Release(eObjectDestroyType.Memory);
            m_avatloading = null;
        }
    }

    private void onClickVigor(CButton source)
    {
       stPlayerInfo info = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        int todayVigor = info.uiTodayBuyVigorCount;
        // Price is 10 plus 5 per vigor purchase made today, capped at 50. For example, 0 purchases
        // cost 10, 3 cost 25, 8 cost 50, and 9 would be 55 but is capped at 50.
        int neeedDia = 10 + todayVigor*5;
        if(neeedDia > 50)
        {
            neeedDia = 50;
        }
       string str = CGUITextLoader.GetTextS(9937012u,new object[]{neeedDia.ToString()});
       // OnBuyVigor runs as the pop-up callback and computes the price again from the current
       // count instead of reusing this value.
       SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(str, PopFrameType.buyVigor, new PopFrameCallBack(OnBuyVigor));
    }

    private void OnBuyVigor()
    {
        stPlayerInfo info = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        int todayVigor = info.uiTodayBuyVigorCount;
        int neeedDia = 10 + todayVigor * 5;
        if (neeedDia > 50)
        {
            neeedDia = 50;
        }
        // CheckDiamond from the base class gates the purchase. When it returns false, no request
        // is sent from here.
        if (this.CheckDiamond(neeedDia) == true)
        {
            Debug.Log("购买体力值");
            // Registers this mediator as ShopManager's baseMediator before the buy request goes
            // out.
            SingletonObject<ShopManager>.GetInst().baseMediator = this;
            SingletonObject<ShopManager>.GetInst().OnC2GReqBuyItem(eBuyItemType.Vigor, 82000001, 120);
        }
    }

    protected override void OnReturnClick(CButton button = null)
    {
        // Switches the game state to Home before the panel closes.
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.Home);
        Close(null);
    }

    protected override void SetValue()
    {
        base.SetValue();
    }

    //资源初始化
    private void initDate()
    {
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        // Shows vigor as "current/max", with both values formatted by StrHelper.ToNumber.
        powerValue.Text = StrHelper.ToNumber(player.GetPlayerInfo().uiCurVigor) + "/" + StrHelper.ToNumber(player.GetPlayerInfo().uiMaxVigor);
        mcplayer = SingletonObject<CPlayer>.GetInst();
        levelOne = 25;
        levelTwo = 28;
        levelThree = 30;
        Debug.Log(levelOne + levelTwo + levelThree);
        escortTimes = (int)player.escortNumber;
        labelEscortTimes.Text = escortTimes.ToString();
        labelEscortnumber.Text = curCostVigor.ToString();
        mapId = 12011001;
        inintModelType();
    }

    public void RefreshVigor()
    {
        Debug.Log("刷新体力值");
        // Rewrites the vigor label in the same "current/max" form as initDate, after re-reading
        // the player info.
        playerInfo = SingletonObject<CPlayer>.GetInst().GetPlayerInfo();
        powerValue.Text = StrHelper.ToNumber(player.GetPlayerInfo().uiCurVigor) + "/" + StrHelper.ToNumber(player.GetPlayerInfo().uiMaxVigor);
    }

    private void inintModelType()
    {
        // Mode 1 is never locked and its collider is never touched. Level 27 locks modes 2 and 3,
        // 28 or 29 unlocks mode 2, and 30 or more unlocks both. Disabling a BoxCollider blocks
        // clicks, so mapId can't move to a locked mode.
        long level = avatarInfo.uiPlayerLevel;
        Debug.Log(level + "=level");
        if (level < levelTwo)
        {
            spriteModelLock1.SetActive(false);

            spriteModelLock2.SetActive(true);
            buttonModel2.ElementObj.GetComponent<BoxCollider>().enabled = false;
            spriteModelLock3.SetActive(true);
            buttonModel3.ElementObj.GetComponent<BoxCollider>().enabled = false;
        }
        else if (level >= levelTwo && level < levelThree)
        {
            spriteModelLock1.SetActive(false);
            spriteModelLock2.SetActive(false);
            buttonModel2.ElementObj.GetComponent<BoxCollider>().enabled = true;
            spriteModelLock3.SetActive(true);
            buttonModel3.ElementObj.GetComponent<BoxCollider>().enabled = false;
        }
        else if (level >= levelThree)
        {
            spriteModelLock1.SetActive(false);
            spriteModelLock2.SetActive(false);
            buttonModel2.ElementObj.GetComponent<BoxCollider>().enabled = true;
            spriteModelLock3.SetActive(false);
            buttonModel3.ElementObj.GetComponent<BoxCollider>().enabled = true;
        }
    }
    /// <summary>
    /// Lets other code read or replace the remaining count that checkCondition tests.
    /// </summary>
    public int EscortTimes
    {
        get
        {
            return escortTimes;
        }
        set
        {
            escortTimes = value;
        }
    }
    private void startEscort(CButton source = null)
    {
        // A call without a source button does nothing.
        if (source == null)
            return;
        Debug.Log("mapid=="+mapId);
        // checkCondition tests vigor first, then the remaining count, and shows a red tip when the
        // count is used up.
        if (checkCondition(this.curCostVigor) == false)
        {
            return;
        }
        // Enters the battle on the currently selected mapId.
        mcplayer.OperBattle(EnumBattleOper.EnumBattleOper_Enter, 0, mapId, 1, null, 0);
    }

    private void selectModelOne(CButton source = null)
    {
        if (source == null)
        {
            return;
        }
        // Selecting a mode only stores its map id; nothing on screen changes here.
        mapId = 12011001;
        
    }

    private void selectModelTwo(CButton source = null)
    {
        if (source == null)
        {
            return;
        }
        mapId = 12011002;

    }

    private void selectModelThree(CButton source = null)
    {
        if (source == null)
        {
            return;
        }
        mapId = 12011003;

    }
    /// <summary>
    /// 切换武将
    /// </summary>
    public void getPartner()
    {
        // The partner is the one PartnerManager assigns to the Escort battle type, and its static
        // data comes from the CPartnerLoader table.
        uint id = SingletonObject<PartnerManager>.GetInst().GetPartnerID(eBattleType.Escort);
        CPartnerLoader partner = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(id);
        // With no static entry, the name, power and model are left as they were.
        if (partner == null)
        {
            return;
        }
        labelPartnerName.Text = partner.name;
        int power = SingletonObject<PartnerManager>.GetInst().GetPartnerGS(id);
        // Power is passed as a plain decimal string, so each character becomes one digit sprite.
        getGS(power.ToString());
        // For id 0, only the name and power are set and no model is built.
        if (id == 0)
        {
            return;
        }
        if (m_avatloading != null)
        {
            m_avatloading.Release(eObjectDestroyType.Memory);
            m_avatloading = null;
        }
        m_avatloading = new PartnerLoading(false,true);
        m_avatloading.Init();//武将模型的初始化
        m_avatloading.CreatePartnerWithBG(id);
        m_avatloading.SetPosition(new Vector3(-500f, -500f, 0f));
        // Gives the model the card texture's width-to-height ratio. For example, a 256×512 texture
        // gives 0.5.
        m_avatloading.SetAspect((float)cardModel.MyTexture.width / (float)cardModel.MyTexture.height);
        m_avatloading.SetUITexture = cardModel;
    }
     /// <summary>
     /// Shows all six sprites, hides those from index len onward, then sets each remaining one to
     /// "fighting_" plus its digit. For example, "4521" yields fighting_4, fighting_5, fighting_2
     /// and fighting_1, with slots 4 and 5 hidden.
     /// </summary>
     private void getGS(string str)
    {
        string value = str;
        int len = value.Length;//取字符串长度
        string frontname = "fighting_";//公有的前缀
        for (int i =0;i<6;i++)
        {
            m_sprzhanli[i].SetActive(true);
        }
        for (int i = len; i < 6; i++)
        {
            m_sprzhanli[i].SetActive(false);
        }
        for (int i = 0; i < len; i++)
        {
            m_sprzhanli[i].SetSprite(frontname + value[i], true);
        }
    }

    /// <summary>
    /// 判断是否可以开始护送
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public bool checkCondition(int num)
    {

        // When CheckVigor from the base class fails, false is returned without the escort-count
        // tip.
        if (CheckVigor(num))
        {
            if (escortTimes <= 0)
            {
                string str = CGUITextLoader.GetText(9942008u);
                SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(str, Color.red);
                return false;
            }
            return true;
        }
        return false;
    }
    private void onClickSelect(CButton source)
    {

    }
}
