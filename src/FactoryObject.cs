using UnityEngine;
using XLua;

/// <summary>
/// One object of an ObjectFactory's pool: the path it was loaded from, the instance, and whether
/// someone is using it now.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public class FactoryObject
{
    public string path;
    public GameObject obj;
    public bool bUsing;
}
