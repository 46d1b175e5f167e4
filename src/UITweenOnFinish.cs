/*
 * Holds an optional parameterless callback and runs it when OnFinished is called, doing nothing if
 * none is assigned.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp(XLua.GenFlag.No)]
[Hotfix]
public class UITweenOnFinish : MonoBehaviour
{
    public void OnFinished()
    {
        if (onFinished != null)
        {
            onFinished();
        
        }
    }
    public string finishName = string.Empty;
    public delegate void OnFinishedDelegate();
    public OnFinishedDelegate onFinished;


    void Start()
    {

    }

}
