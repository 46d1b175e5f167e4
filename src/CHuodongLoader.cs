/*
 * Declares a loader with no members beyond those it inherits from CBaseLoader.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CHuodongLoader : CBaseLoader
{
}
