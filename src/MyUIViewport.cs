/*
 * Each frame, sets the attached camera's viewport and orthographic size from two screen-pixel
 * corners, the same way MyUIViewImage does, but does no capture.
 */
using UnityEngine;




/// <summary>
/// 设置Camera组件的ViewportRect对称挂在3D摄像机上优化UI界面使用的脚本
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[XLua.LuaCallCSharp]
[XLua.Hotfix]
public class MyUIViewport : MonoBehaviour
{
    public Vector3 topLeft = Vector3.zero;  //左上点
    public Vector3 bottomRight = Vector3.zero;  //右下点

    private Camera mCam;

    
    public float fullSize = 1f;

    void Start()
    {
        mCam = camera;
    }

    /// <summary>
    /// 渲染
    /// </summary>
    public void Render()
    {     
        camera.enabled = true;
    }

    void LateUpdate()
    {
        // E.g. on 1000x500, topLeft (0,500) and bottomRight (500,0) give the left half: x 0, y 0,
        // width 0.5, height 1.
        Rect rect = new Rect(topLeft.x / Screen.width, bottomRight.y / Screen.height, (bottomRight.x - topLeft.x) / Screen.width, (topLeft.y - bottomRight.y) / Screen.height);

        float height = fullSize * rect.height;
       
        
        // The rect and size are only written when they change.
        if (rect != mCam.rect)
        {
            mCam.rect = rect;
        }

        if (mCam.orthographicSize != height)
        {
            mCam.orthographicSize = height;
        }        
        
    }

}
