using UnityEngine;

[XLua.CSharpCallLua]
public delegate void TriggerBehaviourCallback(string name, GameObject other);
