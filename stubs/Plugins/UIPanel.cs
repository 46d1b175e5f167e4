// Stand-in for NGUI's UIPanel (depth, alpha, clip region and the constraint maths scroll views use,
// render queue) and UIRoot (the virtual screen height the UI is laid out in).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    public enum RenderQueue { Automatic, StartAt }

    static readonly List<UIPanel> sEnabled = new List<UIPanel>();

    float mAlpha = 1f;
    int mDepth;
    Vector4 mClipRegion = new Vector4(0f, 0f, 300f, 200f);

    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector2 clipOffset = Vector2.zero;
    public Vector2 clipSoftness = new Vector2(4f, 4f);
    public RenderQueue renderQueue = RenderQueue.Automatic;
    public int startingRenderQueue = 3000;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector4 baseClipRegion { get { return mClipRegion; } set { mClipRegion = value; } }

    // Centre (x, y) and size (z, w) of the visible area in the panel's space: the clip region moved
    // by clipOffset, or the whole screen in UI units when the panel does not clip.
    public Vector4 finalClipRegion
    {
        get
        {
            if (clipping != UIDrawCall.Clipping.None)
                return new Vector4(mClipRegion.x + clipOffset.x, mClipRegion.y + clipOffset.y, mClipRegion.z, mClipRegion.w);
            Vector2 size = ViewSize();
            return new Vector4(clipOffset.x, clipOffset.y, size.x, size.y);
        }
    }

    public float height { get { return clipping != UIDrawCall.Clipping.None ? mClipRegion.w : ViewSize().y; } }

    Vector2 ViewSize()
    {
        UIRoot r = root;
        float adjust = r != null ? r.pixelSizeAdjustment : 1f;
        return new Vector2(Screen.width * adjust, Screen.height * adjust);
    }

    // The offset that moves the rectangle min..max inside the visible area; a rectangle larger than
    // the area is moved so that it covers the area instead.
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        Vector2 areaMin = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
        Vector2 areaMax = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
        if (clipping == UIDrawCall.Clipping.SoftClip)
        {
            areaMin += clipSoftness;
            areaMax -= clipSoftness;
        }
        return new Vector3(ConstrainAxis(min.x, max.x, areaMin.x, areaMax.x), ConstrainAxis(min.y, max.y, areaMin.y, areaMax.y), 0f);
    }

    static float ConstrainAxis(float min, float max, float areaMin, float areaMax)
    {
        if (max - min > areaMax - areaMin)
        {
            if (min > areaMin) return areaMin - min;
            if (max < areaMax) return areaMax - max;
            return 0f;
        }
        if (min < areaMin) return areaMin - min;
        if (max > areaMax) return areaMax - max;
        return 0f;
    }

    // Automatic panels take consecutive queues from 3000 in depth order; the others start where set.
    internal int ActiveRenderQueue()
    {
        if (renderQueue != RenderQueue.Automatic) return startingRenderQueue;
        sEnabled.RemoveAll(p => p == null);
        int below = 0;
        foreach (UIPanel p in sEnabled)
            if (p != this && p.renderQueue == RenderQueue.Automatic && p.mDepth < mDepth) ++below;
        return 3000 + below;
    }

    void OnEnable() { if (!sEnabled.Contains(this)) sEnabled.Add(this); }
    void OnDisable() { sEnabled.Remove(this); }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize }

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    // PixelPerfect: the screen height kept within minimumHeight..maximumHeight; FixedSize: manualHeight.
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.FixedSize) return manualHeight;
            return Mathf.Clamp(Mathf.Max(2, Screen.height), minimumHeight, Mathf.Max(minimumHeight, maximumHeight));
        }
    }

    // UI units per screen pixel.
    public float pixelSizeAdjustment { get { return (float)activeHeight / Mathf.Max(2, Screen.height); } }
}
