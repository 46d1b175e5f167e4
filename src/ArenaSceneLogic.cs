/*
 * Arena battle logic, taking all its behaviour from BattleSceneLogic.
 */
using UnityEngine;

public class ArenaSceneLogic: BattleSceneLogic
{
    public ArenaSceneLogic()
    {

    }
}
