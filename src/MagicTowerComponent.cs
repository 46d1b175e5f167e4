/*
 * Three row widgets built from CSceneLoader entries for the union's two level-based events: a
 * selectable level button, a small progress tag and a daily award row. Each derives the event type
 * from the loader key divided by 1000000. It then compares the full key with a per-event maximum
 * from the player info, uiMagicTowerMax or uiEscortMax, to choose between two looks. A level
 * button reports its click to whichever of MagicTowerMediator or UnionProtectMediator built it.
 * Each constructor adds its own panel to the given dynamic list and positions it by index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class MagicTowerLevelComponent
{
    private CButton m_btnMagicTower;
    private CLabel m_labMagicTowerLv;
    private CSprite m_spHighLight;
    private MagicTowerMediator m_magicTowerMediator;
    private UnionProtectMediator m_unionProtectMediator;
    /// <summary>
    /// The scene entry this row stands for. It is public so owners can read its key, as
    /// GoddessBlessingMediator does through CurMagicTowerLevel.Loader.
    /// </summary>
    public CSceneLoader Loader;

    /// <summary>
    /// Variant owned by MagicTowerMediator. It compares against uiMagicTowerMax whatever the key's
    /// event type, and leaves m_unionProtectMediator null.
    /// </summary>
    public MagicTowerLevelComponent(CDynamicComponent dynamicComponent, int index, MagicTowerMediator baseMediator, CSceneLoader loader)
    {
        Loader = loader;
        m_magicTowerMediator = baseMediator;
        CPanel panel = dynamicComponent.AddItem("component_magictowerlevel", true);
        m_btnMagicTower = panel.GetElementBase("(Button)magictower") as CButton;
        m_btnMagicTower.SetClickDelegate(this.OnMagicTowerClick);
        m_labMagicTowerLv = panel.GetElementBase("(Label)magictowerLv") as CLabel;
        m_spHighLight = panel.GetElementBase("(Sprite)highlight") as CSprite;
        m_labMagicTowerLv.Text = loader.GetSceneLevel().ToString() + CGUITextLoader.GetTextS(9999300);
        UInt32 maxTower = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiMagicTowerMax;
        // A scene level above the player's level turns the button sprite black. At or below it,
        // the sprite depends on the maximum: with a maximum of 2000005, key 2000003 gets djb01 and
        // key 2000006 gets djb02.
        if (SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel >= loader.GetSceneLevel())
        {
            if (loader.GetKey() <= maxTower)
            {
                m_btnMagicTower.MySprite.spriteName = "djb01";
            }
            else
            {
                m_btnMagicTower.MySprite.spriteName = "djb02";
            }
        }
        else
        {
            m_btnMagicTower.MySprite.color = new Color(0, 0, 0);
        }
        // Rows are 80 units apart downward: index 3 sits at y = -240.
        panel.ElementObj.transform.localPosition = new Vector3(0, index * -80, 0);
    }

    /// <summary>
    /// Variant owned by UnionProtectMediator. It picks the maximum by the key's event type, and a
    /// key of any other type leaves maxTower at 0.
    /// </summary>
    public MagicTowerLevelComponent(CDynamicComponent dynamicComponent, int index, UnionProtectMediator baseMediator, CSceneLoader loader)
    {
        Loader = loader;
        m_unionProtectMediator = baseMediator;
        CPanel panel = dynamicComponent.AddItem("component_magictowerlevel", true);
        m_btnMagicTower = panel.GetElementBase("(Button)magictower") as CButton;
        m_btnMagicTower.SetClickDelegate(this.OnMagicTowerClick);
        m_labMagicTowerLv = panel.GetElementBase("(Label)magictowerLv") as CLabel;
        m_spHighLight = panel.GetElementBase("(Sprite)highlight") as CSprite;
        m_labMagicTowerLv.Text = loader.GetSceneLevel().ToString() + CGUITextLoader.GetTextS(9999300);
        UInt32 maxTower = 0;
        if (loader.GetKey() / 1000000 == (uint)Protocol.UNIONEVENT.UNIONEVENT_APERATE)
        {
            maxTower = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiEscortMax;
        }
        if(loader.GetKey() /1000000 == (uint)Protocol.UNIONEVENT.UNIONEVENT_MAGICTOWER)
        {
            maxTower = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiMagicTowerMax;
        }
        if (SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel >= loader.GetSceneLevel())
        {
            if (loader.GetKey() <= maxTower)
            {
                m_btnMagicTower.MySprite.spriteName = "djb01";
            }
            else
            {
                m_btnMagicTower.MySprite.spriteName = "djb02";
            }
        }
        else
        {
            m_btnMagicTower.MySprite.color = new Color(0, 0, 0);
        }
        panel.ElementObj.transform.localPosition = new Vector3(0, index * -80, 0);
    }

    /// <summary>
    /// Routes the click by the key's event type: a magic tower key goes to m_magicTowerMediator and
    /// an escort key to m_unionProtectMediator. This row's highlight is then switched on, and
    /// SetHighLightActive is the public way to switch it off again.
    /// </summary>
    private void OnMagicTowerClick(CButton source = null)
    {
        if(Loader.GetKey() / 1000000 == (uint)Protocol.UNIONEVENT.UNIONEVENT_MAGICTOWER)
        {
            m_magicTowerMediator.SetLevelComponent(this);
        }
        if(Loader.GetKey() / 1000000 == (uint)Protocol.UNIONEVENT.UNIONEVENT_APERATE)
        {
            m_unionProtectMediator.SetLevelComponent(this);
        }
                 
        m_spHighLight.SetActive(true);
    }

    public void SetHighLightActive(bool bActive)
    {
        m_spHighLight.SetActive(bActive);
    }
}

/// <summary>
/// Horizontal tag for one level. A key within the event's maximum shows green text and a
/// white-tinted sprite; otherwise the text is grey and the sprite black. Tags are 60 units apart
/// along x.
/// </summary>
class MagicTowerTagComponent
{
    private CLabel m_labMagicTowerLv;
    private CSprite m_spTag;
    public MagicTowerTagComponent(CDynamicComponent dynamicComponent, int index, CSceneLoader loader)
    {
        CPanel panel = dynamicComponent.AddItem("component_magictowertag", true);
        m_labMagicTowerLv = panel.GetElementBase("(Label)mtlevel") as CLabel;
        m_labMagicTowerLv.Text = loader.GetSceneLevel().ToString() + CGUITextLoader.GetTextS(9999300);
        m_spTag = panel.GetElementBase("(Sprite)tagicon") as CSprite;
        panel.ElementObj.transform.localPosition = new Vector3(index * 60, 0);
        UInt32 maxTower = 0;
        if (loader.GetKey() / 1000000 == (uint)Protocol.UNIONEVENT.UNIONEVENT_APERATE)
        {
            maxTower = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiEscortMax;
        }
        if (loader.GetKey() / 1000000 == (uint)Protocol.UNIONEVENT.UNIONEVENT_MAGICTOWER)
        {
            maxTower = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiMagicTowerMax;
        }
        if (loader.GetKey() <= maxTower)
        {
            m_labMagicTowerLv.SetColor(new Color(0, 1f, 0));
            m_spTag.SetSpriteColor(new Color(1f, 1f, 1f));
        }
        else
        {
            m_labMagicTowerLv.SetColor(new Color(0.5f, 0.5f, 0.5f));
            m_spTag.SetSpriteColor(new Color(0, 0, 0));
        }
    }
}

/// <summary>
/// Daily award row used by EveryDayAwardMediator. It lists the level's awards, and for a key above
/// the event's maximum it shows a tip with the scene level, darkens the icon and frame, and turns
/// the level text red.
/// </summary>
class MagicTowerMeiriComponent
{
    private CLabel m_labMagicTowerLv;
    private CLabel m_labTip;
    private CSprite m_spIcon;
    private CSprite m_spFrame;
    private CDynamicComponent m_cdyAward;
    public MagicTowerMeiriComponent(CDynamicComponent dynamicComponent, int index, CSceneLoader loader)
    {
        CPanel panel = dynamicComponent.AddItem("component_meiriaward", true);
        m_labMagicTowerLv = panel.GetElementBase("(Label)level") as CLabel;
        m_labMagicTowerLv.Text = loader.GetSceneLevel().ToString() + CGUITextLoader.GetTextS(9999300);
        m_labTip = panel.GetElementBase("(Label)tip") as CLabel;
        m_spIcon = panel.GetElementBase("(Sprite)icon") as CSprite;
        m_spFrame = panel.GetElementBase("(Sprite)frame") as CSprite;
        m_cdyAward = panel.GetElementBase("(DynamicComponent)meiriaward") as CDynamicComponent;
        m_cdyAward.ClearItem();
        List<List<uint>> list = loader.GetEveryDayAwardList();
        for(int i = 0; i < list.Count; i++)
        {
            // Each inner award list must hold at least one element. Only its first element is
            // passed to UnionAwardComponent, together with the position i and 2.
            UnionAwardComponent comp = new UnionAwardComponent(m_cdyAward, list[i][0], i, 2);
        }
        UInt32 maxTower = 0;
        if (loader.GetKey()/1000000 == (uint)Protocol.UNIONEVENT.UNIONEVENT_APERATE)
        {
            maxTower = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiEscortMax;
        }
        if (loader.GetKey()/1000000 == (uint)Protocol.UNIONEVENT.UNIONEVENT_MAGICTOWER)
        {
            maxTower = SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiMagicTowerMax;
        }
        if (loader.GetKey() <= maxTower)
        {
            m_labTip.SetActive(false);
        }
        else
        {
            m_labTip.Text = CGUITextLoader.GetTextS(9999301, loader.GetSceneLevel());
            m_labTip.SetActive(true);
            m_spIcon.SetSpriteColor(new Color(0, 0, 0));
            m_spFrame.SetSpriteColor(new Color(0, 0, 0));
            m_labMagicTowerLv.SetColor(new Color(1, 0, 0));
        }        
        // Rows are 120 units apart downward, following the match counter EveryDayAwardMediator
        // passes as index.
        panel.ElementObj.transform.localPosition = new Vector3(0, index * -120, 0);
    }

}
