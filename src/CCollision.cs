/*
 * Relays trigger entries on a flying effect's collider to a callback with both colliders, ignoring
 * colliders that are themselves triggers.
 */
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
/// <summary>
/// 飞行特效模型用于检测与怪的碰撞Callback
/// </summary>
public class CCollision : MonoBehaviour
{
    public delegate void OnCollision(Collider collider, Collider myCollider);
    public OnCollision Callback;

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.isTrigger)
        {
            return;
        }
        Callback.Invoke(collider, this.collider);
    }
}
