/*
 * Creates chat bubbles on a billboard's dynamic component. Each call adds a new panel, fills its
 * label, sizes and places the background sprite from the printed text, then reuses or attaches a
 * ChatBubbleControl to animate it and opens the billboard if needed. Returns null, adding nothing,
 * when there is no dynamic component.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ChatBubbleMediator : BillboardMediator
{
    public ChatBubbleMediator()
        : base("(DynamicComponent)chat_case")
    {

    }

    public CPanel AddChatBobble(string text)
    {
        if (m_pDymComponent == null)
        {
            return null;
        }
        CPanel panel = m_pDymComponent.AddItem("component_chatcase");
        CSprite sprite = panel.GetElementBase("(Sprite)left_chat") as CSprite;
        CLabel label = panel.GetElementBase("(Label)left_text") as CLabel;
        label.Text = text;

        sprite.SetSpriteSize(label.CalculatePrintedSize());
        // The sprite sits left of the label by setY and below it by the text height plus setY.
        sprite.LocalPosition = label.LocalPosition + new Vector3(-label.setY, -label.CalculatePrintedSize().y - label.setY);

        ChatBubbleControl control = panel.ElementObj.GetComponent<ChatBubbleControl>();
        if (control == null)
        {
            control = panel.ElementObj.AddComponent<ChatBubbleControl>();
        }
        control.SetChatElement(label, sprite, panel, this);
        control.SetHideTime(5f);
        if (!IsOpen)
        {
            Open();
        }
        return panel;
    }
}
