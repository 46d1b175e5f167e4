using XLua;
using UnityEngine;

/// <summary>
/// Label type writer effect.
/// </summary>
[LuaCallCSharp][Hotfix]
public class TypeWriteEffectExtend : MonoBehaviour
{

    UILabel mLabel;
    /// <summary>
    /// Character output per second.
    /// </summary>

    public int charsPerSecond = 40;

    /// <summary>
    /// Text label text that will be typewritered.
    /// </summary>

    public string mText;

    /// <summary>
    /// How many characters are currently visible in the label.
    /// </summary>

    public int mOffset = 0;

    /// <summary>
    /// Time when the next character gets added.
    /// </summary>

    float mNextChar = 0f;

    /// <summary>
    /// Text that the current offset belongs to.
    /// </summary>

    string mTypingText;

    void Start()
    {
        GetLabelComponent();
    }
    void Update()
    {

        // Assigning mText starts typing it out from the first character.
        if (!string.IsNullOrEmpty(mText))
        {
            if (mText != mTypingText)
            {
                mTypingText = mText;
                mOffset = 0;
            }
            if (mOffset < mText.Length && base.enabled)
            {
                if (mNextChar <= RealTime.time)
                {
                    // Clamped to at least 1 to avoid dividing by zero.
                    charsPerSecond = Mathf.Max(1, charsPerSecond);
                    float delay = 1f / charsPerSecond;
                    char c = mText[mOffset];
                    // Pauses four times longer after punctuation or a line break, e.g. 0.025 s
                    // becomes 0.1 s at 40 per second.
                    if (c == '.' || c == '\n' || c == '!' || c == '?') delay *= 4f;

                    mNextChar = RealTime.time + delay;
                    mLabel.text = mText.Substring(0, ++mOffset);
                }
            }
            else
            {
                // Once everything is shown, the state clears but the label keeps the full text.
                mOffset = 0;
                mText = string.Empty;
                mNextChar = 0f;
            }
        }
    }
    void GetLabelComponent()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            // Encoding and symbols are off, so a prefix cut inside markup shows as plain
            // characters.
            mLabel.supportEncoding = false;
            mLabel.symbolStyle = NGUIText.SymbolStyle.None;
        }
    }

}
