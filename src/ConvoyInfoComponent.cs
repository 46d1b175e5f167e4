/*
 * Wraps one text entry added to ConvoyInfoMediator's item list. Callers set its text and y
 * position, read the y below it from CalHeight, and remove it through the mediator.
 */
using Protocol;
using UnityEngine;

class ConvoyInfoComponent
{
    CPanel m_panel;
    CLabel m_convoyContent;
    ConvoyInfoMediator m_convoyMediator;
    float m_height;

    public ConvoyInfoComponent(ConvoyInfoMediator convoyInfoMediator)
    {
        m_convoyMediator = convoyInfoMediator;
        m_panel = convoyInfoMediator.ConvoyInfoComponent.AddItem("component_convoyinfo", true);
        m_convoyContent = m_panel.GetElementBase("(Label)convoycontent") as CLabel;
        m_panel.LocalPosition = Vector3.zero;
    }

    public void RemoveConvoyInfoItem()
    {
        m_convoyMediator.ConvoyInfoComponent.RemoveItem(m_panel);
    }

    public void setConvoyInfo(string text,float height)
    {
        m_convoyContent.Text = text;
        m_panel.LocalPosition = new Vector3(m_panel.LocalPosition.x, height, m_panel.LocalPosition.z);
    }

    public void SetPanelPostY(float height)
    {
        m_panel.LocalPosition = new Vector3(m_panel.LocalPosition.x, height, m_panel.LocalPosition.z);
    }

    /// <summary>
    /// Returns the y under this entry: its y minus the label height and a 16-unit gap. For example,
    /// y = 0 and a label height of 40 give -56.
    /// </summary>
    public float CalHeight()
    {
        m_height = m_panel.LocalPosition.y;
        m_height -= (m_convoyContent.LabelSize.y + 16);
        return m_height;
    }

    public CPanel GetPanel()
    {
        return m_panel;
    } 

}
