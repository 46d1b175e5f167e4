/*
 * Billboard mediator that adds floating name plates to its player_info dynamic component and opens
 * itself when a plate is added while closed. The local avatar's name gets a different color from
 * everyone else's.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class HomeAvatarNameMediator : BillboardMediator {

    public HomeAvatarNameMediator() 
        : base("(DynamicComponent)player_info"){
	}



    /// <summary>
    /// Returns null when the dynamic component is absent; otherwise returns the new plate with its
    /// level and name applied.
    /// </summary>
    public CPanel AddNameComponent(string sName, ushort wlevel) {
        if (m_pDymComponent == null) {
            return null;
        }
        CPanel component = m_pDymComponent.AddItem("component_playerinfo",true);
        UpdateLevel(component, wlevel);
        UpdateName(component, sName);
        if (isOpen == false)
        {
            Open();
        }
        return component;
    }

    public void UpdateLevel(CPanel panel, ushort wLevel) {
    }

    /// <summary>
    /// An empty name leaves the label unchanged. The local avatar's name is tinted (84, 220, 255)
    /// and other names (255, 233, 163), both with the same dark effect color.
    /// </summary>
    public void UpdateName(CPanel panel, string name) {
        CLabel playerName = panel.GetElementBase("(Label)player_name") as CLabel;
        if (string.IsNullOrEmpty(name)) {
            return;
        }
        playerName.Text = Common.SetPlayerName(name);

        CPlayer instance = SingletonObject<CPlayer>.GetInst();
        if (instance.GetHomeAvatarInfo().szPlayerName == name)
        {
            playerName.SetColor(new Color(84 / 255f, 220 / 255f, 1, 1));
        }
        else {
            playerName.SetColor(new Color(1, 233 / 255f, 163 / 255f, 1));
        }
        playerName.MyLabel.effectColor = new Color(21 / 255f, 4 / 255f, 4 / 255f, 174f / 255);
    }
}
