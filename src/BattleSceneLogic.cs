/*
 * Declares an empty abstract base class with no members.
 */
using UnityEngine;

public abstract class BattleSceneLogic {

}
