/*
 * Adds one reward icon to a dynamic list, names its sprite after the reward id, and positions it
 * by index according to a layout type.
 */
using UnityEngine;

class UnionAwardComponent
{
    CPanel m_panel;
    CSprite m_spAwardIcon;

    public UnionAwardComponent(CDynamicComponent dynamic, uint id, int index, int type = 0)
    {
        m_panel = dynamic.AddItem("component_awarditem", true);
        m_spAwardIcon = m_panel.GetElementBase("(Sprite)awardicon") as CSprite;
        m_spAwardIcon.spriteName = id.ToString();
        if (type == 0)
        {
            // Type 0 is a three-column grid with 84-unit spacing, scaled to 0.8; index 4 lands in
            // column 1, row 1, at (84, -84).
            m_panel.LocalPosition = new Vector3((index % 3) * 84, ((index / 3) * -84), 0);
            m_panel.LocalScale = new Vector3(.8f, .8f, .8f);
        }
        else if(type == 1)
        {
            // Types 1 and 2 lay out a single row at 100 and 110 spacing; any other type keeps the
            // position AddItem gave it.
            m_panel.LocalPosition = new Vector3(index * 100, 0, 0);
        }
        else if (type == 2)
        {
            m_panel.LocalPosition = new Vector3(index * 110, 0, 0);
        }
    }

}
