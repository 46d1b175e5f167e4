/*
 * Fills the inherited m_pHomeAvatarInfo of a home avatar with another player's job, pet, soul,
 * name, account, weapon and clothes IDs. SetOtherPlayerInfo writes into the current instance,
 * while getCOtherPlayer builds a separate new instance holding the same fields.
 */
using Protocol;
using UnityEngine;
using XLua;

[LuaCallCSharp, Hotfix]
public class COtherPlayer : CBaseHomeAvatar
{
    public COtherPlayer()
    {
    }

    public void SetOtherPlayerInfo(uint uiPlayerJob, uint uiPetID, ulong llAccountID, string szPlayerName, uint uiWeaponID, uint uiClothesID, uint uiSoulID)
    {
        m_pHomeAvatarInfo.uiPlayerJob = uiPlayerJob;
        m_pHomeAvatarInfo.uiPetID = uiPetID;
        m_pHomeAvatarInfo.uiSoulID = uiSoulID;
        m_pHomeAvatarInfo.szPlayerName = szPlayerName;
        m_pHomeAvatarInfo.m_llAccountID = llAccountID;
        m_pHomeAvatarInfo.uiWeaponID = uiWeaponID;
        m_pHomeAvatarInfo.uiClothesID = uiClothesID;
        // UpdateAvatarInfoComponent runs only when the TaskMediator singleton reports IsOpen as
        // false; otherwise the values are stored but not applied here.
        if(!SingletonObject<TaskMediator>.GetInst().IsOpen)
        {
            UpdateAvatarInfoComponent();
        }
    }

    /// <summary>
    /// Ignores this instance's state: it builds a fresh COtherPlayer, copies the seven values into
    /// it, and never calls UpdateAvatarInfoComponent.
    /// </summary>
    public COtherPlayer getCOtherPlayer(uint uiPlayerJob, uint uiPetID, ulong llAccountID, string szPlayerName, uint uiWeaponID, uint uiClothesID, uint uiSoulID)
    {
        COtherPlayer aOtherPlayer = new COtherPlayer();

        aOtherPlayer.m_pHomeAvatarInfo.uiPlayerJob = uiPlayerJob;
        aOtherPlayer.m_pHomeAvatarInfo.uiPetID = uiPetID;
        aOtherPlayer.m_pHomeAvatarInfo.uiSoulID = uiSoulID;
        aOtherPlayer.m_pHomeAvatarInfo.szPlayerName = szPlayerName;
        aOtherPlayer.m_pHomeAvatarInfo.m_llAccountID = llAccountID;
        aOtherPlayer.m_pHomeAvatarInfo.uiWeaponID = uiWeaponID;
        aOtherPlayer.m_pHomeAvatarInfo.uiClothesID = uiClothesID;

        return aOtherPlayer;
    }
}
