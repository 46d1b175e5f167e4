/*
 * Unity component exposed to xLua and marked hotfixable, with empty Start and Update.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp, Hotfix]
public class CHomePet : MonoBehaviour
{
	
	void Start()
	{
	
	}
    void Update()
    {
    }
}
