// Stand-in for the "HUD Text" add-on for NGUI: Add shows a line of text (a child UILabel) that
// stays for a while, then rises and fades out over a second and is removed.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    /// <summary>
    /// A fixed one-second fade and a 40-unit rise stand in for the add-on's alphaCurve and
    /// offsetCurve, which shape the fade and the movement over time.
    /// </summary>
    const float FadeTime = 1f;
    const float Rise = 40f;

    class Entry
    {
        public float time;
        public float stay;
        public UILabel label;
    }

    public AnimationCurve scaleCurve;
    public Font trueTypeFont;
    public int fontSize = 20;

    readonly List<Entry> mList = new List<Entry>();

    // Numbers are shown signed ("+12", "-5"); anything else as its text.
    public void Add(object obj, Color c, float stayDuration)
    {
        if (!enabled || obj == null) return;
        string text = obj.ToString();
        if (obj is int || obj is float || obj is double || obj is long)
        {
            double v = System.Convert.ToDouble(obj);
            text = (v < 0 ? "-" : "+") + System.Math.Abs(v);
        }
        GameObject go = new GameObject("HUDText");
        Transform t = go.transform;
        t.parent = transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = gameObject.layer;
        UILabel label = go.AddComponent<UILabel>();
        label.trueTypeFont = trueTypeFont;
        label.fontSize = fontSize;
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        label.color = c;
        label.text = text;
        mList.Add(new Entry { time = RealTime.time, stay = stayDuration, label = label });
    }

    void Update()
    {
        float now = RealTime.time;
        for (int i = mList.Count - 1; i >= 0; --i)
        {
            Entry e = mList[i];
            if (e.label == null) { mList.RemoveAt(i); continue; }
            float fade = Mathf.Clamp01((now - e.time - e.stay) / FadeTime);
            if (fade >= 1f)
            {
                Destroy(e.label.gameObject);
                mList.RemoveAt(i);
                continue;
            }
            e.label.alpha = 1f - fade;
            float s = scaleCurve != null ? scaleCurve.Evaluate(now - e.time) : 1f;
            Transform t = e.label.transform;
            t.localScale = new Vector3(s, s, s);
            t.localPosition = new Vector3(0f, Rise * fade, 0f);
        }
    }
}
