using UnityEngine;
using XLua;

/// <summary>
/// 场景动态灯光和静态地形灯去除光阴影获得投影结果
/// </summary>
[LuaCallCSharp]
[Hotfix]
public class ProjectorTexture
{
    /// <summary>
    /// 投影的RenderTexture
    /// </summary>
    private RenderTexture _RenderTexture = null;
    /// <summary>
    /// 投影光源
    /// </summary>
    private Camera _Camera = null;

    /// <summary>
    /// 构造函数, camera指定一种获得投影光源的方法
    /// </summary>
    /// <param name="camera">获得关于光源的投影矩阵等信息</param>
    /// <param name="size">投影贴图的边长</param>
    public ProjectorTexture(Camera camera, int size)
    {
        _Camera = camera;
        _RenderTexture = null;
        // A square ARGB32 texture with no depth buffer, size by size pixels.
        _RenderTexture = new RenderTexture(size, size, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        _RenderTexture.Create();
        _RenderTexture.anisoLevel = 0;
        _RenderTexture.filterMode = FilterMode.Bilinear;
        _RenderTexture.useMipMap = false;

        // From here on the camera renders into this texture, not to the screen.
        camera.targetTexture = _RenderTexture;
    }
    /// <summary>
    /// 获得投影贴图
    /// </summary>
    /// <returns>返回投影贴图</returns>
    public Texture GetTexture()
    {
        return _RenderTexture;
    }
    public RenderTexture GetRenderTexture()
    {
        return _RenderTexture;
    }

    /// <summary>
    /// 释放投影贴图
    /// </summary>
    public void Release()
    {
        // Detaches the texture from the camera and frees it before dropping the references.
        if (_Camera != null && _Camera.targetTexture == _RenderTexture)
            _Camera.targetTexture = null;
        if (_RenderTexture != null)
        {
            _RenderTexture.Release();
            Object.Destroy(_RenderTexture);
        }
        _RenderTexture = null;
        _Camera = null;
    }
}
