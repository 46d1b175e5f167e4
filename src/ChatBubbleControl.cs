/*
 * Animates one chat bubble through a fixed life and then asks its mediator to remove it.
 * SetChatElement must be called first: it stores the label, background sprite, panel and owning
 * mediator, then starts a fade-in of the text and grows the sprite from zero to the printed text
 * size plus padding. When the fade-in finishes, the same tweens are restarted in reverse with long
 * delays, so the text fades out and the sprite shrinks some five seconds later. The end of the
 * fade-out removes the panel through the mediator and clears the tween callbacks.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ChatBubbleControl : MonoBehaviour
{
    private CLabel chatLabel;
    private CSprite chatSpri;

    private UITweenControl<TweenAlpha> chatAlpha;
    private UITweenControl<TweenWidth> chatWidht;
    private UITweenControl<TweenHeight> chatHieght;

    private ChatBubbleMediator chatBobble;
    private CPanel panel;
    private float hideTime;

    private Vector2 textSize = Vector2.zero;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetChatText(string text)
    {
        chatLabel.Text = text;
    }

    public void SetHideTime(float fTime)
    {
        hideTime = fTime;
    }

    public void SetChatElement(CLabel label, CSprite sprite, CPanel panel, ChatBubbleMediator chat)
    {
        chatLabel = label;
        chatSpri = sprite;
        chatBobble = chat;
        this.panel = panel;
        Addtweener();
    }

    private void Addtweener()
    {
        //label
        Color color = chatLabel.GetColor();
        // The label alpha is set to zero first, so it starts invisible instead of at its authored
        // alpha until the fade-in tween takes over.
        color.a = 0;
        chatLabel.SetColor(color);

        chatAlpha = chatLabel.GetTweenAlpha();
        chatAlpha.Begin(chatLabel.ElementObj, 0, 1, 0.8f, 0.2f, AnimationCurveTool.CurveBaseType.AddCurve);
        // Only the alpha tween gets a finish callback; the width and height tweens run alongside
        // it and need none of their own.
        chatAlpha.SetFinishDelegate(OnLabelAlphaFinisht, true);

        //bg
        textSize = chatLabel.CalculatePrintedSize();

        chatSpri.SetSpriteSize(Vector2.zero);

        chatWidht = chatSpri.GetTweenWidth();
        // The sprite gets padding around the text, so a printed size of 100 x 20 gives a target of
        // 135 x 32.
        chatWidht.Begin(chatSpri.ElementObj, 0, textSize.x + 35, 0.8f, 0f, AnimationCurveTool.CurveBaseType.VariableCurve);

        chatHieght = chatSpri.GetTweenHeight();
        chatHieght.Begin(chatSpri.ElementObj, 0, textSize.y + 12, 0.8f, 0f, AnimationCurveTool.CurveBaseType.VariableCurve);

    }

    private void OnLabelAlphaFinisht()
    {
        // Clears the fade-in callback so that restarting chatAlpha cannot call this handler again;
        // the hide handler is attached after the restart.
        RemoveDelegate();

        chatAlpha.Begin(chatLabel.ElementObj, 1, 0, 0.8f, 4.8f, AnimationCurveTool.CurveBaseType.AddCurve);
        chatLabel.GetTweenAlpha().SetFinishDelegate(OnLableHideFinish, true);

        // The grow tweens started 0.2 earlier with the same 0.8 duration, so the sprite is read at
        // its full size to shrink from.
        textSize = chatSpri.GetSpriteSize();

        // The sprite waits 5 while the text waits 4.8, so the text starts fading just before the
        // background shrinks.
        chatSpri.GetTweenWidth().Begin(chatSpri.ElementObj, textSize.x, 0, 0.8f, 5f, AnimationCurveTool.CurveBaseType.VariableCurve);
        chatSpri.GetTweenHeight().Begin(chatSpri.ElementObj, textSize.y, 0, 0.8f, 5, AnimationCurveTool.CurveBaseType.VariableCurve);
    }

    private void OnLableHideFinish()
    {
        RemoveBubble();
    }


    private void RemoveBubble()
    {
        if (chatBobble != null)
        {
            chatBobble.RemoveItem(panel);
        }
        RemoveDelegate();
    }

    private void RemoveDelegate()
    {
        chatAlpha.RemoveEventDelegate();
        chatWidht.RemoveEventDelegate();
        chatHieght.RemoveEventDelegate();
    }
}
