/*
 * Static UI helpers that build lowercase relative resource paths, write NGUI colour markup, find
 * the first label or sprite under an object, and load sprites asynchronously. LoadSprite stores
 * the target sprite, sprite name, perfect flag and optional callback in m_loadSpriteDict under a
 * new numeric key, then asks LoadHelp to load the atlas under that key. LoadSpriteCompleted gets
 * the same key back, applies the sprite from the loaded atlas, runs the callback and removes the
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using XLua;

[LuaCallCSharp]
[Hotfix]
public class UITool
{
    #region 根据对应内容获取资源相对路径

    /// <summary>
    /// The whole path is lowercased after building; "MainUI" gives
    /// "resources/uiresources/atlas/mainui.x".
    /// </summary>
    public static string GetAtlasUIRelativePath(string name)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("resources/uiresources/atlas/");
        builder.Append(name);
        builder.Append(".x");
        return builder.ToString().ToLower();
    }

    public static string GetAtlasIconRelativePath(string name)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("resources/uiresources/atlas/");
        builder.Append(name);
        builder.Append(".x");
        return builder.ToString().ToLower();
    }

    public static string GetPanelRelativePath(string name)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("resources/uiresources/panel/");
        builder.Append(name);
        builder.Append(".x");
        return builder.ToString().ToLower();
    }

    /// <summary>
    /// Same pattern as the others, but under config/ with a .config extension.
    /// </summary>
    public static string GetConfigRelativePath(string name)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("resources/uiresources/config/");
        builder.Append(name);
        builder.Append(".config");
        return builder.ToString().ToLower();
    }

    public static string GetComponentRelativePath(string name)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("resources/uiresources/component/");
        builder.Append(name);
        builder.Append(".x");
        return builder.ToString().ToLower();
    }


    #endregion
    #region 一些常用方法
    /// <summary>
    /// 返回颜色字符串
    /// </summary>
    public static string GetColorString(string s, Color color)
    {
        // Scales the 0–1 channels to 0–255 and writes two hex digits each; red with "Hi" gives
        // "[FF0000]Hi[-]", and "[-]" ends the colour.
        string r = TransDToX((int)(color.r * 255.0f));
        string g = TransDToX((int)(color.g * 255.0f));
        string b = TransDToX((int)(color.b * 255.0f));
        return "[" + r + g + b + "]" + s + "[-]";
    }


    public static string GetColorStringToX(string s, Color color)
    {
        // Channels are cast to int without scaling, so (255, 128, 0) gives "[FF8000]".
        string r = TransDToX((int)(color.r));
        string g = TransDToX((int)(color.g));
        string b = TransDToX((int)(color.b));
        return "[" + r + g + b + "]" + s + "[-]";
    }

    /// <summary>
    /// 颜色转换 将10进制转换成16进制
    /// </summary>
    public static string TransDToX(int value)
    {
        // Writes uppercase hex and pads values below 16 with a zero: 10 gives "0A" and 200 gives
        // "C8", while 256 gives three digits, "100".
        string d_str = value.ToString("X");

        if (value < 16)
        {
            d_str = "0" + d_str;
        }

        return d_str;
    }


    public static UILabel GetUILabel(GameObject go)
    {
        UILabel label = null;
        // Returns the first UILabel on go or its children, inactive ones included, or null when
        // there is none; GetUISprite does the same for UISprite.
        UILabel[] tempLabels = go.GetComponentsInChildren<UILabel>(true);
        if (tempLabels.Length > 0)
        {
            label = tempLabels[0];
        }
        return label;
    }

    public static UISprite GetUISprite(GameObject go)
    {
        UISprite sprite = null;
        UISprite[] tempSprite = go.GetComponentsInChildren<UISprite>(true);
        if (tempSprite.Length > 0)
        {
            sprite = tempSprite[0];
        }
        return sprite;
    }



    // sprite加载所需数据

    private static uint GetEmptyIndex()
    {
        // The counter goes up before it is returned, so the first key is 1 and keys stay distinct
        // for the whole run.
        m_nIndex++;
        return m_nIndex;
    }

    /// <summary>
    /// Pending sprite loads, keyed by the index string that LoadHelp passes back to
    /// LoadSpriteCompleted.
    /// </summary>
    private static Dictionary<string, stSpriteInfo> m_loadSpriteDict = new Dictionary<string, stSpriteInfo>();

    [CSharpCallLua]
    public delegate void LoadSpriteDelegate(CSprite sprite);

    private struct stSpriteInfo
    {
        public CSprite sprite;
        public string spriteName;
        public bool bNeedPerfect;
        public LoadSpriteDelegate callback;
    }
    private static uint m_nIndex = 0;

    public static void LoadSprite(CSprite sprite, string atlasName, string spriteName, LoadSpriteDelegate callback, bool bIcon = false, bool bNeedPerfect = false)
    {
        uint index = GetEmptyIndex();
        stSpriteInfo info;
        info = new stSpriteInfo();
        info.sprite = sprite;
        info.spriteName = spriteName;
        info.bNeedPerfect = bNeedPerfect;
        info.callback = callback;
        // The record is stored before the load starts, so it is already there even if LoadHelp
        // calls back at once. bIcon then picks the icon atlas path instead of the UI one.
        m_loadSpriteDict.Add(index.ToString(), info);
        string sAltasUri = string.Empty;
        if (bIcon)
        {
            sAltasUri = GetAtlasIconRelativePath(atlasName);
        }
        else
        {
            sAltasUri = GetAtlasUIRelativePath(atlasName);
        }
        LoadHelp.LoadObject(index.ToString(), sAltasUri, ThreadPriority.Normal, LoadSpriteCompleted, false, true);
    }


    public static void LoadSprite(CSprite sprite, string atlasName, string spriteName, bool bIcon = false, bool bNeedPerfect = false)
    {
        // Same as the callback overload, but with no callback and always the UI atlas path.
        uint index = GetEmptyIndex();
        stSpriteInfo info;
        info = new stSpriteInfo();
        info.sprite = sprite;
        info.spriteName = spriteName;
        info.bNeedPerfect = bNeedPerfect;
        m_loadSpriteDict.Add(index.ToString(), info);
        string sAltasUri = string.Empty;

        sAltasUri = GetAtlasUIRelativePath(atlasName);

        LoadHelp.LoadObject(index.ToString(), sAltasUri, ThreadPriority.Normal, LoadSpriteCompleted, false, true);
    }





    /// <summary>
    /// 异步加载sprite完成
    /// </summary>
    /// <param name="interim"></param>		index == stSpriteInfo
    /// <param name="asset"></param>		asset == atlas prefab
    private static void LoadSpriteCompleted(string interim, Object asset)
    {

        GameObject atlasPrefab = asset as GameObject;
        atlasPrefab.SetActive(true);
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        stSpriteInfo info;
        // A missing key leaves info at its default, whose null sprite hits the error branch below.
        m_loadSpriteDict.TryGetValue(interim, out info);
        if (info.sprite == null)
        {
            MyLog.LogError("LoadSpriteCompleted error:spriteInfo.sprite == null" + info.spriteName);
            return;
        }
        // Applies the named sprite from the loaded atlas and runs the callback with the same
        // CSprite, then drops the pending entry.
        info.sprite.SetSprite(atlas, info.spriteName, info.bNeedPerfect);
        if (info.callback != null)
        {
            info.callback(info.sprite);
        }
        m_loadSpriteDict.Remove(interim);
    }




    #endregion
}
