/*
 * Static helpers that build a new texture by cropping, joining side by side, overlaying or
 * scaling; each fills a Color array and calls SetPixels and Apply, so the source textures must be
 * readable.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class TextureCropper  
{
    public static Texture2D NewTexture(Texture2D texture, int x, int y, int width, int height)
    {
        // Get the array of pixels we need from the original.
		int cutOutY = texture.height - (y + height);
		Texture2D nTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);
		Color[] newPixels = new Color[width * height];

		newPixels = texture.GetPixels(x, cutOutY, width, height);
		nTexture.SetPixels(newPixels);
		nTexture.Apply();

        return nTexture;
    }

    public static Texture2D NewTexture(Texture2D[] textures)
    {
        int fWidth = 0;
        int fHeight = 0;

        for (int i = 0; i < textures.Length; i++)
        {
            fWidth += textures[i].width;
            // The result is as wide as all inputs together but takes its height from the last
            // texture; widths 32 and 64 give 96.
            fHeight = textures[i].height;
        }

        Texture2D nTexture = new Texture2D(fWidth, fHeight, TextureFormat.RGBA32, false);

        int nX = 0;
        for (int i = 0; i < textures.Length;i++ )
        {
            // Each texture is placed at the running x offset with its bottom row at 0.
            nTexture.SetPixels(nX, 0, textures[i].width, textures[i].height, textures[i].GetPixels());
            nX += textures[i].width;
        }

        nTexture.Apply();

        return nTexture;
    }

    public static Texture2D NewTexture(Texture2D child, Texture2D father, int nX, int nY)
    {
        Texture2D newText = new Texture2D(father.width, father.height, father.format, false);
        Color[] fatherColor = new Color[father.width * father.height];
        fatherColor = father.GetPixels(0, 0, father.width, father.height);
        // The child is clipped at the father's right and top edges: father width 100, child width
        // 30 at nX 80 covers columns 80 to 99.
        int childw = child.width + nX > father.width ? father.width : child.width + nX;
        int childh = child.height + nY > father.height ? father.height : child.height + nY;

        for (int i = nX; i < childw; i++)
        {
            for (int j = nY; j < childh; j++)
            {
                Color childColor = child.GetPixel(i - nX, j - nY);
                // Fully transparent child pixels leave the father's pixel in place.
                if (childColor.a == 0)
                    continue;
                // GetPixels returns rows bottom to top, so pixel (i, j) sits at j * width + i.
                fatherColor[j * father.width + i] = childColor;
            }
        }
        newText.SetPixels(fatherColor);
        newText.Apply();
        return newText;
    }

    public static Texture2D NewTexture(Texture2D texture, float zoomX, float zoomY)
    {
        if (texture == null)
        {
            MyLog.LogError("NewTexture                    texture == null");
            return null;
        }
        int nWidth = (int)(texture.width * zoomX);
        int nHeight = (int)(texture.height * zoomY);

        Texture2D nTexture = new Texture2D(nWidth, nHeight, texture.format, false);

        Color[] nColor = new Color[nWidth * nHeight];

        for (int i = 0; i < nColor.Length; i++ )
        {
            int nX = i % nWidth;
            int nY = i / nWidth;
            // Nearest-neighbour sampling: destination pixels map back by dividing by the zoom, so
            // with zoom 2 destination x 5 reads source x 2. Fully transparent source pixels leave
            // the default all-zero color.
            int nTX = (int)(nX / zoomX);
            int nTY = (int)(nY / zoomY);
            Color tempColor = texture.GetPixel(nTX, nTY);
            if (tempColor.a == 0)
                continue;
            nColor[i] = tempColor;
        }

        nTexture.SetPixels(nColor);
        nTexture.Apply();

        return nTexture;
    }
}
