/*
 * Shows the background artwork for the player or partner info screen. OpenWindow looks up a config
 * row by id, keeps its rect list and starts loading a texture. When the load finishes, the
 * callback applies the texture and its layout to the role texture widget. OpenOther opens the
 * panel with the artwork hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
//玩家伙伴界面背景
public class PlayerInfoBgMediator : BaseMediator
{
    #region field

    CUITexture m_role;

    Texture2D worldColorTex;

    uint m_ID;

    /// <summary>
    /// Layout numbers taken from the config row: [0] and [1] are the local x and y, [2] is both
    /// width and height, and [3] is the x scale.
    /// </summary>
    List<int> rect = new List<int>();

    #endregion

    #region function

    public PlayerInfoBgMediator()
    {

    }

    /// <summary>
    /// 伙伴信息面板
    /// </summary>
    /// <param name="avatar">true表示为玩家avatar, false表示为伙伴Partner</param>
    public void OpenWindow(bool avatar, uint id)
    {
        // For both the player and the partner, an id of 0 or a missing config row hides the
        // artwork and returns without opening the panel. The panel is loaded first: m_role is
        // looked up when it loads.
        PreloadUI();
        m_ID = id;
        //玩家
        if (avatar == true)
        {
            if (id == 0)
            {
                m_role.SetActive(false);
                return;
            }
            CPlayerConfig playerConfig = SingletonObject<CStaticDownload<CPlayerConfig>>.GetInst().GetStaticInfo(id);
            if (playerConfig == null)
            {
                m_role.SetActive(false);
                return;
            }
            rect = playerConfig.RectList;
            // The player texture is named by the id; the partner branch below names it by the
            // partner's picture description.
            LoadHelp.LoadObject(id.ToString(), "resources/uiresources/texture/" + id + ".tex", ThreadPriority.Normal, OnTextureColorCompelet);
        }
        else//宠物
        {
            if (id == 0)
            {
                m_role.SetActive(false);
                return;
            }
            CPartnerLoader partner = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(id);
            if (partner == null)
            {
                m_role.SetActive(false);
                return;
            }
            rect = partner.RectList;
            LoadHelp.LoadObject(partner.GetPicDescribe(), "resources/uiresources/texture/" + partner.GetPicDescribe() + ".tex", ThreadPriority.Normal, OnTextureColorCompelet);
        }

        // The widget is shown and the panel opened before the texture arrives; the load callback
        // fills it in later.
        m_role.SetActive(true);
        Open();
    }

    private void OnTextureColorCompelet(string intern, UnityEngine.Object assets)
    {
        // A failed load leaves the widget with whatever texture it held before.
        if (assets == null)
        {
            return;
        }
        worldColorTex = assets as Texture2D;
        m_role.texture = worldColorTex;

        //读相机图偏移，缩放

        m_role.LocalPosition = new Vector3(rect[0], rect[1], 0);
        // rect needs at least four entries. One value sets both width and height, so the art is
        // drawn square before the x scale is applied.
        m_role.Size = new Vector2(rect[2], rect[2]);
        m_role.LocalScale = new Vector3(rect[3], 1, 1);
    }
    public void OpenOther()
    {
        Open();
        m_role.SetActive(false);
    }

    public override void Open()
    {
        base.Open();
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        m_role = panel.GetElementBase("(Texture)role") as CUITexture;
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }

    #endregion
}
