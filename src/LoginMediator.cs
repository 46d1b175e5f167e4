/*
 * Runs the login panel. AddEvent binds the buttons, writes a version label, sizes a collider and a
 * particle strip to the background, and hides the login group until the logo's fill tween finishes
 * and calls ShowBegin. ShowBegin reveals the group, sets the start button by platform and starts
 * the SDK login through ClientMain. Open refreshes the server button text from LoginScene's
 * current server and enables the camera. Choosing a server opens ServerListMediator only when a
 * current server exists; start requests a guest login.
 */
using UnityEngine;

[XLua.Hotfix]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class LoginMediator : BaseMediator
{
    private CButton start;
    private CButton chooseServer;
    private CButton registerAccount;

    private CLabel version;

    
    private CUITexture sp;
    private CSprite logo1;

    private int serverIndex;
    private GameObject loadingGame;
    private GameObject particle;
    private GameObject loginobj;

    public LoginMediator()
    {
        loadingGame = Resources.Load("Begin/panel_ui_begin") as GameObject;
        PanelName = "panel_ui_begin";
        if (loadingGame == null)
        {
            Debug.LogError("can't find the game object");
        }
    }

    public GameObject LoadingGame
    {
        get { return loadingGame; }
    }

    private void ChooseServerOnClick(CButton source)
    {
        LoginScene login = SingletonObject<LoginScene>.GetInst();
        CServerAddressInfo info = login.getCurrentServer();
        if (info != null)
        {
            SingletonObject<ServerListMediator>.GetInst().Open();
        }
        else
        {
            SingletonObject<PopFrameMediator>.GetInst().SetPopFrameText(CGUITextLoader.GetText(9100004), PopFrameType.singleOkButton, null);
           
        }
    }

    private void StartOnClick(CButton source)
    {
         SingletonObject<LoginScene>.GetInst().RequestGuestLogin();        
    }

    private void registerAccountOnClick(CButton source)
    {
    }

    protected override void AddEvent()
    {
        particle = panel.ElementObj.transform.Find("ui_shanguan_01").gameObject;
        particle.SetActive(false);
        start = panel.GetElementBase("(Button)start") as CButton;
        chooseServer = panel.GetElementBase("(Button)choosesever") as CButton;
        version = panel.GetElementBase("(Label)version") as CLabel;
        if (version != null)
        {
            string banben = string.Empty;
            // HaiwaiMyCard and HaiwaiGoogle share the "Haiwai" tag. A platform with no case leaves
            // the tag empty, giving "ver:" plus the version name and "()".
            switch (SingletonBehaviour<ClientMain>.GetInst().PlatformType)
            {
                case eVersionPlatform.Local:
                    banben = "Local";
                    break;
                case eVersionPlatform.Ceshi:
                    banben = "Ceshi";
                    break;
                case eVersionPlatform.Yunying:
                    banben = "Yunying";
                    break;
                case eVersionPlatform.Haiwai:
                    banben = "Haiwai";
                    break; 
                case eVersionPlatform.HaiwaiMyCard:
                    banben = "Haiwai";
                    break;
                 case eVersionPlatform.HaiwaiGoogle:
                    banben = "Haiwai";
                    break;
            }
            version.Text = "ver:" + ClientConfig.VERSION_NAME+"("+ banben + ")";
        }


        sp = panel.GetElementBase("(Texture)background2") as CUITexture;
        logo1= panel.GetElementBase("(Sprite)logo1")as CSprite;
        // The third argument true makes NGUI remove the delegate after it fires once, so this
        // registration calls ShowBegin a single time.
        EventDelegate.Add(logo1.ElementObj.GetComponent<TweenFillAmount>().onFinished, ShowBegin, true);
       
        BoxCollider m_Collider = panel.ElementObj.GetComponent<BoxCollider>();
        if (m_Collider == null)
        {
            m_Collider = panel.ElementObj.AddComponent<BoxCollider>();
        }
        // The collider takes the background's local position pushed to z 50, and the background's
        // width and height with zero depth.
        Vector3 Pos = sp.ElementObj.transform.localPosition;
        Pos.z = 50;
        m_Collider.center = Pos;
        m_Collider.size = new Vector3(sp.Size.x, sp.Size.y, 0.0f);
        m_Collider.isTrigger = true;
        // Moves the particle's first child to the background's bottom edge, half its height below
        // centre, and stretches it to the background width.
        particle.transform.GetChild(0).localPosition = new Vector3(particle.transform.localPosition.x, -sp.Size.y/2, particle.transform.localPosition.z);
        particle.transform.GetChild(0).localScale = new Vector3(sp.Size.x, 1, 1);
        chooseServer.SetClickDelegate(ChooseServerOnClick);
        start.SetClickDelegate(StartOnClick);
        loginobj = chooseServer.ElementObj.transform.parent.gameObject;
       loginobj.SetActive(false);

    }



    public void ShowBegin()
    {
        // On Android the start button is hidden for HaiwaiGoogle and HaiwaiMyCard. Every other
        // case shows it; SetStartButtonActive can change it later.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiGoogle||
                    SingletonBehaviour<ClientMain>.GetInst().PlatformType == eVersionPlatform.HaiwaiMyCard)
            {
                start.SetActive(false);
            }
            else
            {
                start.SetActive(true);
            }
        }
        else
        {
            start.SetActive(true);
        }
        
        chooseServer.SetActive(true);
        loginobj.SetActive(true);
        particle.SetActive(true);

        // Called only after the login group and particle are visible.
        SingletonBehaviour<ClientMain>.GetInst().SDKLogin();

    }
    

    public void SetStartButtonActive(bool bActive)
    {
        start.SetActive(bActive);
    }

    public override void Open()
    {
        base.Open();

        if (IsOpen == true)
        {
            ChangeLoginInfo();
            Camera cam = SingletonObject<CCamera>.GetInst().GetCamera();
            if (null != cam)
            {
                cam.enabled = true;
            }
        }
       
    }

    public void ChangeLoginInfo()
    {
        LoginScene login = SingletonObject<LoginScene>.GetInst();

        var info_list = login.getServerAddressList();
        var info = login.getCurrentServer();

        // IndexOf returns -1 when the current server is null or not in the list.
        int index = info_list.IndexOf(info);

        serverIndex = index;
        if (info != null)
        {
            // The server name is wrapped in NGUI colour tags. With no current server, the button
            // shows text 9100004 in red instead.
            chooseServer.Text = "[-] [66ff33]" + info.name + CGUITextLoader.GetText(9999151) ;
        }
        else
        {
            chooseServer.Text = "[ff0000]"+ CGUITextLoader.GetText(9100004)+ "[-]";
            
        }
        

    }
}
