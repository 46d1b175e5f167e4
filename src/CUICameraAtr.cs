/*
 * Plain holder grouping one UI camera's components, root object, layer and depth index.
 */
using UnityEngine;
///<summary>
///UI摄像机属性
///<summary>
[XLua.LuaCallCSharp]
[XLua.Hotfix]
public class CUICameraAtr
{
    public int m_depthIndex;
    public UICamera m_uiCamera;
    public Camera m_camera; 
    public AnchorCamera m_anchorCamera;
    public GameObject root;
	public int layer;



    

}
