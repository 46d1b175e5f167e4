/*
 * Adds one skill entry to the partner info mediator's skill list and fills its icon and
 * description from a skill loader, leaving the entry's default content when the loader is null.
 */
#region using

using System.Text.RegularExpressions;
using Protocol;
using UnityEngine;
using XLua;

#endregion

[LuaCallCSharp]
[Hotfix]
public class BuddiesSkill
{
    private CSprite m_sprSkillIcon;
    private CLabel m_labSkillDesc;

    public BuddiesSkill(PartnerInfoMediator mediator, CSkillLoader loader)
    {
        CPanel panel = mediator.cdynamicSkill.AddItem("component_huobanshowskill", true);
        m_labSkillDesc = panel.GetElementBase("(Label)skilldesc") as CLabel;
        m_sprSkillIcon = panel.GetElementBase("(Sprite)skillicon") as CSprite;

        if(loader != null)
        {
            string name = loader.GetSkillName();
            // Only the last character is cut, so a name ending in "12" keeps its "1".
            if(Regex.IsMatch(name, "[0-9]+$"))
            {
                name = name.Substring(0, name.Length - 1);
            }
            m_labSkillDesc.Text = name + ":" + loader.GetDescribe().Replace('#', ',');
            m_sprSkillIcon.SetSprite(loader.GetIcon());
        }

    }
}
