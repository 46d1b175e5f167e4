// Stand-in for NGUI's interactive controls: UIButtonColor, UIButton, UIButtonScale, UIPlaySound,
// UIToggle, UIToggledObjects, UIToggledComponents, UIProgressBar, UISlider, UIScrollBar, UIInput,
// UIPopupList, UILocalize and SpinWithMouse. They react to the events UICamera sends them.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Only the default colour is kept in this stub; NGUI's UIButtonColor also fades tweenTarget to its
/// hover, pressed and disabled colours.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;

    Color mDefaultColor = Color.white;
    bool mInitDone;

    // The target widget's colour when first asked for, unless set before.
    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { mInitDone = true; mDefaultColor = value; }
    }

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        UIWidget w = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
        if (w != null) mDefaultColor = w.color;
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Enabled means the script and, when there is one, its collider are on.
    public bool isEnabled
    {
        get
        {
            Collider col = GetComponent<Collider>();
            return enabled && (col == null || col.enabled);
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;

    Vector3 mScale;
    bool mStarted;

    void Start()
    {
        if (tweenTarget == null) tweenTarget = transform;
        mScale = tweenTarget.localScale;
        mStarted = true;
    }

    /// <summary>
    /// Only presses are handled in this stub; NGUI's UIButtonScale also scales the target on hover.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (!enabled || !mStarted) return;
        TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale);
    }
}

public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;

    void OnClick()
    {
        if (!enabled || audioClip == null) return;
        // The clip plays through an AudioSource on this object, which is added when missing; NGUI
        // plays it through NGUITools.PlaySound at the listener.
        AudioSource source = GetComponent<AudioSource>();
        if (source == null) source = gameObject.AddComponent<AudioSource>();
        source.clip = audioClip;
        source.volume = volume;
        source.Play();
    }
}

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> sEnabled = new List<UIToggle>();

    public int group;
    public bool optionCanBeNone;
    public UIWidget activeSprite;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;

    // In a group one toggle stays on: it is turned off only by turning another one on.
    public bool value
    {
        get { return mIsActive; }
        set { if (group == 0 || value || optionCanBeNone) Set(value); }
    }

    void Set(bool state)
    {
        if (state == mIsActive) return;
        sEnabled.RemoveAll(t => t == null);
        if (state && group != 0)
            foreach (UIToggle other in sEnabled.ToArray())
                if (other != this && other.group == group && other.mIsActive) other.Set(false);
        mIsActive = state;
        // The sprite's alpha changes at once here; NGUI fades it with a short tween unless
        // instantTween is set.
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        EventDelegate.Execute(onChange);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    void OnEnable() { if (!sEnabled.Contains(this)) sEnabled.Add(this); }
    void OnDisable() { sEnabled.Remove(this); }
}

public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    void Awake() { Hook(this, Toggle); }
    void Start() { Hook(this, Toggle); }

    // Calls toggle when the UIToggle on owner's object changes (UIToggledComponents hooks in here too).
    internal static void Hook(Component owner, EventDelegate.Callback toggle)
    {
        UIToggle t = owner.GetComponent<UIToggle>();
        if (t != null) EventDelegate.Add(t.onChange, toggle);
    }

    void Toggle()
    {
        bool on = GetComponent<UIToggle>().value;
        foreach (GameObject go in activate) NGUITools.SetActive(go, on);
        foreach (GameObject go in deactivate) NGUITools.SetActive(go, !on);
    }
}

public class UIToggledComponents : MonoBehaviour
{
    public List<MonoBehaviour> activate = new List<MonoBehaviour>();
    public List<MonoBehaviour> deactivate = new List<MonoBehaviour>();

    void Awake() { UIToggledObjects.Hook(this, Toggle); }
    void Start() { UIToggledObjects.Hook(this, Toggle); }

    void Toggle()
    {
        bool on = GetComponent<UIToggle>().value;
        foreach (MonoBehaviour mb in activate) if (mb != null) mb.enabled = on;
        foreach (MonoBehaviour mb in deactivate) if (mb != null) mb.enabled = !on;
    }
}

public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    UIWidget mFG;
    UIWidget mBG;
    float mValue = 1f;

    // When not assigned: the child widget named like "Foreground" (else the first child widget), and
    // the widget on this object (else a child named like "Background").
    public UIWidget foregroundWidget
    {
        get
        {
            if (mFG == null) mFG = FindWidget("fore", true);
            return mFG;
        }
    }

    public UIWidget backgroundWidget
    {
        get
        {
            if (mBG == null) mBG = GetComponent<UIWidget>();
            if (mBG == null) mBG = FindWidget("back", false);
            return mBG;
        }
    }

    UIWidget FindWidget(string namePart, bool anyChild)
    {
        UIWidget first = null;
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
        {
            if (w.gameObject == gameObject) continue;
            if (w.name.ToLowerInvariant().Contains(namePart)) return w;
            if (first == null) first = w;
        }
        return anyChild ? first : null;
    }

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            ForceUpdate();
            EventDelegate.Execute(onChange);
        }
    }

    public float alpha
    {
        get
        {
            if (foregroundWidget != null) return foregroundWidget.alpha;
            return backgroundWidget != null ? backgroundWidget.alpha : 1f;
        }
        set
        {
            if (foregroundWidget != null) foregroundWidget.alpha = value;
            if (backgroundWidget != null) backgroundWidget.alpha = value;
        }
    }

    // Shows the value on the foreground: the filled part of its sprite.
    public void ForceUpdate()
    {
        // Only a sprite foreground's fill amount changes here; NGUI's bar also draws less of a
        // foreground that is not a filled sprite.
        UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
        if (sprite != null) sprite.fillAmount = mValue;
    }
}

/// <summary>
/// Adds nothing in this stub; NGUI's slider also sets its value as the bar is dragged or clicked.
/// </summary>
public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
    float mSize = 1f;

    public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
    public enum Validation { None, Integer, Float, Alphanumeric }

    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public UILabel label;
    public int characterLimit;
    public Validation validation = Validation.None;
    public OnValidate onValidate;
    /// <summary>
    /// onSubmit never runs in this stub and no keys are read; NGUI's input runs it when Enter is
    /// pressed on a selected field.
    /// </summary>
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";

    public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? ""; UpdateLabel(); } }

    // Each character goes through onValidate (or the validation type) and the length is capped at
    // characterLimit; onChange runs when the result differs.
    public string value
    {
        get { return mValue; }
        set
        {
            string v = Validate(value ?? "");
            if (v == mValue) return;
            mValue = v;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    string Validate(string text)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in text)
        {
            if (characterLimit > 0 && sb.Length >= characterLimit) break;
            string sofar = sb.ToString();
            char r = onValidate != null ? onValidate(sofar, sb.Length, c) : ValidateChar(sofar, c);
            if (r != 0) sb.Append(r);
        }
        return sb.ToString();
    }

    char ValidateChar(string text, char c)
    {
        switch (validation)
        {
            case Validation.Integer:
                return char.IsDigit(c) || (c == '-' && text.Length == 0) ? c : (char)0;
            case Validation.Float:
                return char.IsDigit(c) || (c == '-' && text.Length == 0) || (c == '.' && !text.Contains(".")) ? c : (char)0;
            case Validation.Alphanumeric:
                return char.IsLetterOrDigit(c) ? c : (char)0;
            default:
                return c;
        }
    }

    void UpdateLabel()
    {
        if (label == null) label = GetComponentInChildren<UILabel>();
        if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public Font trueTypeFont;
    public UIAtlas atlas;

    string mSelected;
    GameObject mList;

    public string value
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            EventDelegate.Execute(onChange);
        }
    }

    // Open while its drop-down list is shown.
    public bool isOpen { get { return mList != null; } }

    // A click opens the list: one child per item, named and labelled with the item's text, which
    // picks that item when clicked; a second click closes it.
    void OnClick()
    {
        if (!enabled) return;
        if (isOpen) { Close(); return; }
        mList = new GameObject("Drop-down List");
        mList.transform.parent = transform;
        mList.layer = gameObject.layer;
        foreach (string item in items)
        {
            GameObject go = new GameObject(item);
            go.transform.parent = mList.transform;
            go.layer = gameObject.layer;
            go.AddComponent<UILabel>().text = item;
            go.AddComponent<Item>().owner = this;
        }
    }

    void Close()
    {
        if (mList == null) return;
        NGUITools.Destroy(mList);
        mList = null;
    }

    class Item : MonoBehaviour
    {
        internal UIPopupList owner;

        void OnClick()
        {
            if (owner == null) return;
            owner.value = name;
            owner.Close();
        }
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;

    void OnEnable() { Localize(); }

    // Sets the label's text to the key's words in the localization table.
    public void Localize()
    {
        // An empty key leaves the label as it is here; NGUI's UILocalize uses the label's current
        // text as the key.
        if (string.IsNullOrEmpty(key)) return;
        UILabel lbl = GetComponent<UILabel>();
        if (lbl != null) lbl.text = Localization.Get(key);
    }
}

public class SpinWithMouse : MonoBehaviour
{
    public Transform target;
    public float speed = 1f;

    void OnDrag(Vector2 delta)
    {
        UICamera.currentTouch.dragged = gameObject;
        Transform t = target != null ? target : transform;
        t.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * t.localRotation;
    }
}
