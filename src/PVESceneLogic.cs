/*
 * Battle scene logic for player-versus-environment play, adding nothing beyond the base class.
 */
using UnityEngine;

public class PVESceneLogic : BattleSceneLogic
{
    #region Unity生命周期
    public PVESceneLogic()
        : base()
    {
    }
    #endregion
}
