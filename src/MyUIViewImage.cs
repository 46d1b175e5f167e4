/*
 * Fits the attached camera's viewport to a screen-pixel rectangle each frame. After Render, it
 * captures one rendered frame into a texture, passes it to Callback, and disables the camera
 * again.
 */
using UnityEngine;

/// <summary>
/// 摄像机
/// </summary>
[XLua.Hotfix]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[XLua.LuaCallCSharp]
public class MyUIViewImage : MonoBehaviour
{
    public Vector3 topLeft = Vector3.zero;  //左上点
    public Vector3 bottomRight = Vector3.zero;  //右下点

    public RenderImageCallback Callback = null;

    private Camera mCam;

    /// <summary>
    /// Set by LateUpdate, so no capture happens before the viewport has been set at least once.
    /// </summary>
    private bool m_bRender = false;

    public int width;               //截图的宽
    public int height;              //截图的高
    public string path;             //存储路径


    public float fullSize = 1f;

    void Start()
    {
        mCam = camera;
        m_bRender = false;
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
        // Pixel corners become a normalized rect with y measured from the bottom. E.g. on
        // 1000x500, topLeft (100,400) and bottomRight (600,100) give x 0.1, y 0.2, width 0.5,
        // height 0.6.
        Rect rect = new Rect(topLeft.x / Screen.width, bottomRight.y / Screen.height, (bottomRight.x - topLeft.x) / Screen.width, (topLeft.y - bottomRight.y) / Screen.height);

        // The orthographic size scales with the visible fraction: fullSize 1 with height 0.6 gives
        // 0.6.
        float height = fullSize * rect.height;
        
        if (rect != mCam.rect)
        {
            mCam.rect = rect;
        }

        if (mCam.orthographicSize != height)
        {
            mCam.orthographicSize = height;
        }

        m_bRender = true;
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {

        if (!m_bRender)
        {
            return;
        }
        // Disabled on each capture, so Render must be called again for the next one.
        camera.enabled = false;
        if (Callback!=null)
        {
            // The texture is sized from src, not from width and height, which are only passed
            // through to Callback with path.
            Texture2D o_Screenshot = new Texture2D(src.width, src.height, TextureFormat.ARGB32, false);

            RenderTexture.active = src;
            o_Screenshot.ReadPixels(new Rect(0, 0, src.width, src.height), 0, 0);
            o_Screenshot.Apply();
            Callback(width, height, path, o_Screenshot);
        }        
    }
}
