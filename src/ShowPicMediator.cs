/*
 * Shows a large picture of the home avatar's equipped clothes or of a partner. SetRole opens the
 * window, finds the picture name in static data and requests the texture. OnTextureColorCompelet
 * puts the loaded texture on the role element, and the close button closes the window.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class ShowPicMediator : BaseMediator 
{
    CUITexture Role;
    CButton CloseBtn;
    Texture2D worldColorTex;
    UIAtlas w_atlas;

    protected override void AddEvent()
    {
        base.AddEvent();
        Role = panel.GetElementBase("(Texture)role") as CUITexture;
        CloseBtn = panel.GetElementBase("(Button)close") as CButton;
        // Moves the role texture 120 units down in local space each time AddEvent runs.
        Role.ElementObj.transform.localPosition = new Vector3(0, -120, 0);
        CloseBtn.SetClickDelegate(new ClickDelegate(OnCancelDesc));

    }

    private void OnCancelDesc(CButton Source)
    {
        Close();
    }

    /// <summary>
    /// id is used only for Partner. Avatar takes the clothes id from the home avatar info, and any
    /// other type opens the window without loading anything.
    /// </summary>
    public void SetRole(ShowPicType type, uint id = 0)
    {
        Open();
        switch (type)
        {
            case ShowPicType.Avatar:
                {
                    uint id1 = SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiClothesID;
                    CEquipLoader loader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(id1);
                    string str = loader.GetPicDescribe();
                    LoadHelp.LoadObject(str, "resources/uiresources/texture/" + str + ".tex", ThreadPriority.Normal, OnTextureColorCompelet, false, true);
                }
                break;
            case ShowPicType.Partner:
                {
                    CPartnerLoader loader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(id);
                    // If there is no static entry for id, nothing is requested and the role keeps
                    // its previous texture.
                    if (null != loader)
                    {
                        LoadHelp.LoadObject(loader.GetPicDescribe(), "resources/uiresources/texture/" + loader.GetPicDescribe() + ".tex", ThreadPriority.Normal, OnTextureColorCompelet, false, true);
                    }
                }
                break;
        }

    }

    private void OnTextureColorCompelet(string intern, Object assets)
    {
        // A null result leaves the current texture unchanged.
        if (assets == null)
        {
            return;
        }
        worldColorTex = assets as Texture2D;
        Role.texture = worldColorTex;
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

}
