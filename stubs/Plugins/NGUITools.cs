// Stand-in for NGUI's helpers: NGUITools (hierarchy helpers), NGUIText (text measuring with its
// shared static settings), RealTime (the unscaled clock) and the widget-bounds maths NGUI keeps in NGUIMath.
using UnityEngine;

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go == null) return null;
        go.name = prefab.name;
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        // Detached at once so that layout code running this frame no longer sees it.
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static int AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null) return 0;
        UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(true);
        if (panels.Length > 0)
        {
            foreach (UIPanel p in panels) p.depth += adjustment;
            return 1;
        }
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.depth += adjustment;
        return 2;
    }

    // Widgets here look their panel and root up when asked, so a new parent needs no refresh.
    public static void MarkParentAsChanged(GameObject go) { }

    // A point given in `from`'s space, expressed in `to`'s space.
    internal static Vector3 RelativePoint(Transform from, Transform to, Vector3 p)
    {
        for (Transform t = from; t != null; t = t.parent)
        {
            if (t == to) return p;
            p = t.localRotation * Vector3.Scale(p, t.localScale) + t.localPosition;
        }
        // `to` is not an ancestor: p is now in world space.
        return to.InverseTransformPoint(p);
    }

    // Bounds of the active widgets under `content`, in `relativeTo`'s space.
    internal static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(false))
        {
            if (!w.enabled) continue;
            float hx = w.width * 0.5f, hy = w.height * 0.5f;
            for (int i = 0; i < 4; ++i)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -hx : hx, (i & 2) == 0 ? -hy : hy, 0f);
                Vector3 p = RelativePoint(w.transform, relativeTo, corner);
                if (!any) { min = max = p; any = true; continue; }
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }

    // Exponential approach of `from` towards `to`; `strength` is the rate per second.
    internal static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        float f = 1f - (float)System.Math.Exp(-strength * Mathf.Max(0f, deltaTime));
        return from + (to - from) * f;
    }
}

public static class NGUIText
{
    public enum SymbolStyle { None, Normal }

    public static int rectWidth = 1000000;
    public static int finalSize = 16;
    public static float pixelDensity = 1f;
    public static float finalSpacingX;
    public static float finalLineHeight = 16f;

    // Back to the default settings (NGUI recomputes these from the current font before measuring).
    public static void Update()
    {
        rectWidth = 1000000;
        finalSize = 16;
        finalSpacingX = 0f;
        finalLineHeight = finalSize;
    }

    // Each character is finalSize wide plus finalSpacingX between characters; lines break at '\n'
    // and wrap at rectWidth; each line is finalLineHeight high.
    public static Vector2 CalculatePrintedSize(string text)
    {
        return Measure(text, finalSize, finalSpacingX, finalLineHeight > 0f ? finalLineHeight : finalSize, rectWidth);
    }

    internal static Vector2 Measure(string text, int size, float spacingX, float lineHeight, int wrapWidth)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        float advance = size + spacingX;
        int perLine = advance > 0f && wrapWidth > 0 ? Mathf.Max(1, (int)((wrapWidth + spacingX) / advance)) : int.MaxValue;
        int lines = 0, widest = 0;
        foreach (string line in text.Split('\n'))
        {
            int n = line.Length;
            if (n == 0) { ++lines; continue; }
            lines += (n - 1) / perLine + 1;
            widest = Mathf.Max(widest, Mathf.Min(n, perLine));
        }
        float width = widest > 0 ? widest * advance - spacingX : 0f;
        return new Vector2(width, lines * lineHeight);
    }
}

public static class RealTime
{
    static int sFrame = -1;
    static float sFrameTime;
    static float sPausedDelta;

    public static float time { get { return Time.realtimeSinceStartup; } }

    // The unscaled length of the current frame. While time is stopped (timeScale 0) it is measured
    // on the clock from one frame to the next.
    public static float deltaTime
    {
        get
        {
            int frame = Time.frameCount;
            if (frame != sFrame)
            {
                float now = Time.realtimeSinceStartup;
                sPausedDelta = frame == sFrame + 1 ? Mathf.Clamp(now - sFrameTime, 0f, 1f / 3f) : 0f;
                sFrame = frame;
                sFrameTime = now;
            }
            return Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : sPausedDelta;
        }
    }
}
