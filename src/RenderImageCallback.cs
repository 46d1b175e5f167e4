using UnityEngine;

[XLua.CSharpCallLua]
public delegate void RenderImageCallback(int width, int height, string path, Texture2D screenshot);
