/*
 * Relays non-trigger colliders entering or leaving this volume to enterCallback and exitCallback.
 * It passes the object's name captured in Awake along with the other object, and BaseTrigger
 * subscribes its TriggerEnter and TriggerExit here.
 */
using UnityEngine;
using XLua;



[Hotfix]
[LuaCallCSharp]
public class TriggerBehaviour : MonoBehaviour
{

    public TriggerBehaviourCallback enterCallback;
    public TriggerBehaviourCallback exitCallback;

    private string m_name;
    // Use this for initialization
    void Awake()
    {
        m_name = transform.name;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger)
        {
            return;
        }
        if (enterCallback != null)
        {
            enterCallback(m_name, other.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.isTrigger)
        {
            return;
        }
        if (exitCallback != null)
        {
            exitCallback(m_name, other.gameObject);

        }
    }
}
