/*
 * Turns the object about its Y axis while the mouse drags, by minus the horizontal mouse axis
 * times speed for each drag event.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp(GenFlag.No)]
public class SoulRotate : MonoBehaviour 
{
	bool bRotate;
	public float speed = 20f;

	void Start()
	{
		bRotate = false;
	}

	void Update()
	{

	}

	void OnGUI()
	{
		if (Event.current.type == EventType.MouseDrag)
        {
            transform.Rotate(new Vector3(0,-Input.GetAxis("Mouse X"),0) * speed);
        }
	}
}
