/*
 * Server selection popup for the login scene: a quick button for the last server used and a grid
 * with one button for each address LoginScene provides. Either kind of click sets LoginScene's
 * current server and closes the popup. Opening and closing both run a 0.3 second scale tween on
 * the choosesever child. Close only starts the shrink; ScaleFinish clears the grid and calls the
 * base Close when the tween ends, so Open rebuilds the grid every time.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

/// <summary>
/// The XLua attributes mark the class for Lua hotfix patching and for calls from Lua.
/// </summary>
[Hotfix]
[LuaCallCSharp]
public class ServerListMediator : BaseMediator
{
    private CDynamicComponent dynamic_server_item;

    private CButton lastLogin1;

    private CButton lastlogin2;

    private CButton lastlogin3;

    private CSprite lastLogin1icon;

    private CSprite lastlogin2icon;

    private CSprite lastlogin3icon;

    private CLabel lastLogin1level;

    private CLabel lastlogin2level;

    private CLabel lastlogin3level;

    private CButton closeButton;

    /// <summary>
    /// Scale tween shared by opening and closing. Close installs a finish callback and ScaleFinish
    /// removes it, so an opening tween runs without one.
    /// </summary>
    private UITweenControl<TweenScale> panelScale;

    private Transform choosesever;
    public ServerListMediator():base()
    {

    }

    protected override void AddEvent()
    {
        base.AddEvent();
        dynamic_server_item = panel.GetElementBase("(DynamicComponent)allsevergrid") as CDynamicComponent;

        closeButton = panel.GetElementBase("(Button)exit") as CButton;
        lastLogin1 = panel.GetElementBase("(Button)sever1") as CButton;
        lastlogin2 = panel.GetElementBase("(Button)sever2") as CButton;
        lastlogin3 = panel.GetElementBase("(Button)sever3") as CButton;

        lastLogin1icon = panel.GetElementBase("(Sprite)icon1") as CSprite;
        lastlogin2icon = panel.GetElementBase("(Sprite)icon2") as CSprite;
        lastlogin3icon = panel.GetElementBase("(Sprite)icon3") as CSprite;
        lastLogin1level = panel.GetElementBase("(Label)level1") as CLabel;
        lastlogin2level = panel.GetElementBase("(Label)level2") as CLabel;
        lastlogin3level = panel.GetElementBase("(Label)level3") as CLabel;
        lastLogin1icon.SetActive(false);
        lastlogin2icon.SetActive(false);
        lastlogin3icon.SetActive(false);
        // choosesever is the object both tweens scale. If it is missing, only an error is logged
        // here.
        choosesever = panel.ElementObj.transform.FindChild("choosesever");
        if(choosesever == null) {
            Debug.LogError("choosesever is null");
        }

        Transform bgTrans = panel.ElementObj.transform.FindChild("backfloor");
        BackgroundAnchor bgAnchor = null;
        if (bgTrans != null)
        {
            // Adds a BackgroundAnchor to the backfloor child each time AddEvent runs, anchored on
            // both axes.
            bgAnchor = bgTrans.gameObject.AddComponent<BackgroundAnchor>();
            if (bgAnchor != null)
            {
                bgAnchor.anchor = BackgroundAnchor.BKAnchor.Anchor_x_y;
            }
        }


        if(closeButton != null) {
            closeButton.SetClickDelegate(this.OnCloseButtonClick);
        }

        // Only the first quick slot gets a click handler; OnServerItemClick tells it apart by its
        // element name.
        if(lastLogin1 != null) {
            lastLogin1.SetClickDelegate(this.OnServerItemClick);
        }

        if(lastlogin2 != null) {//机型外网需要用到，暂时将上次登录服务器的名字隐藏，没有其他作用
            Transform parent = lastlogin2.ElementObj.transform.parent;
            if(parent != null) {
                parent.gameObject.SetActive(false);
            }
            
        }
        if (lastlogin3 != null) {
            Transform parent = lastlogin3.ElementObj.transform.parent;
            if (parent != null) {
                parent.gameObject.SetActive(false);
            }

        }
       
        panelScale = panel.GetTweenScale();
    }

    private void OnCloseButtonClick(CButton source)
    {
        Close(null);
    }

    /// <summary>
    /// A grid button is mapped to an address by the position of its parent panel in the dynamic
    /// list. This relies on Open adding one panel for each address in list order, so the third grid
    /// panel selects addresslist[2].
    /// </summary>
    private void OnServerItemClick(CButton source)
    {
        LoginScene scene = SingletonObject<LoginScene>.GetInst();
        if(source.ElementName != "(Button)sever1") {
            List<CServerAddressInfo> addresslist = scene.getServerAddressList();
            List<CPanel> panellist = dynamic_server_item.GetList();
            int index = panellist.IndexOf(source.ParentPanel);


            scene.SetCurrentServer(addresslist[index]);
        }else {
            // The quick slot uses LoginScene's last server directly. When there is none, the
            // current server is left unchanged but the popup still closes.
            CServerAddressInfo info = scene.getLastServer();
            if(info!= null) {
                scene.SetCurrentServer(info);
            }else {
                Debug.LogError("last login server is null");
            }
         
        }
        
        Close(null);
    }

    public override void Open()
    {
        base.Open();
        // base.Open may leave the panel closed, and in that case nothing is built.
        if(!IsOpen) {
            return;
        }
        LoginScene scene = SingletonObject<LoginScene>.GetInst();
        List<CServerAddressInfo> addresslist = scene.getServerAddressList();
        if(addresslist == null || addresslist.Count == 0) {
            return;
        }
        CServerAddressInfo lastserverinfo = scene.getLastServer();
        int lastindex = addresslist.IndexOf(lastserverinfo);
        if(lastindex == -1) {
            lastindex = 0;
        }

        // With no last server the quick slot button is hidden instead of showing a name.
        if (lastserverinfo != null) {
            lastLogin1.Text = lastserverinfo.name;
        } else {
            lastLogin1.SetActive(false);
        }
        

        UIPanel addresspanel = null;
        if(dynamic_server_item != null) {
            addresspanel = dynamic_server_item.ElementObj.transform.parent.GetComponent<UIPanel>();
        }
        if(addresspanel != null) {
            // Sets the grid's UIPanel one depth above this panel so the list draws over it.
            addresspanel.depth = this.panel.Depth + 1;
        }
        int size = addresslist.Count;

        CPanel item = null;

        CButton serverbtn = null;
        CSprite serverlevelPic = null;
        CLabel serverleveleTxt = null;
        UIDragScrollView drag = null;
        for (int i = 0; i < size; i++ ) {
            item = dynamic_server_item.AddItem("component_sever", true);
            
            serverbtn = item.GetElementBase("(Button)sever") as CButton;
            serverlevelPic = item.GetElementBase("(Sprite)icon") as CSprite;
            serverlevelPic.SetActive(false);
            serverleveleTxt = item.GetElementBase("(Label)level") as CLabel;
            serverleveleTxt.SetActive(false);
            drag = serverbtn.ElementObj.GetComponent<UIDragScrollView>();
            if(serverbtn != null) {
                serverbtn.SetClickDelegate(this.OnServerItemClick);
                serverbtn.Text = addresslist[i].name;
            }
            // An item without a UIDragScrollView keeps its click handler but skips the scroll
            // setup.
            if (drag == null)
            {
                continue;
            }
            // The same server count applies to every item: with 8 servers, dragging is enabled on
            // all 8 items; with 7, it is disabled on all of them.
            if (size <= 7)//当服务器不够时不滑动，够了开启滑动功能
            {
                drag.enabled = false;
            }
            else
            {
                drag.enabled = true;
            }
        }
        // Lays out the added items at once, then grows the popup from zero scale to full size over
        // 0.3 seconds.
        dynamic_server_item.RepositionNow(true);
        panelScale.Begin(choosesever.gameObject, Vector3.zero, new Vector3(1f,1.0f,1.0f), 0.3f);
    }

    /// <summary>
    /// base.Close is not called here. The panel stays open while it shrinks, and ScaleFinish closes
    /// it when the tween ends.
    /// </summary>
    public override void Close(CButton source = null)
    {
        panelScale.SetFinishDelegate(this.ScaleFinish);
        panelScale.Begin(choosesever.gameObject, new Vector3(1f, 1.0f, 1.0f), Vector3.zero, 0.3f);
    }

    private void ScaleFinish()
    {
        // Removes the callback first, so the opening tween in the next Open does not trigger a
        // close.
        panelScale.SetFinishDelegate(null);
        // Clearing the grid before base.Close keeps the next Open from adding a second set of
        // buttons.
        ReleaseDynamic();
        base.Close(null);
    }

    public void ReleaseDynamic()
    {
        if(dynamic_server_item != null) {
            dynamic_server_item.ClearItem();
            
        }
    }

}
