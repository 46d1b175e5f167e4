/*
 * Creates health-bar panels inside the billboard component whose element name is passed to the
 * base constructor. Each AddHpFrame overload first opens the mediator if needed. It then picks a
 * bar template by unit category and returns the new panel, or null for any category that has no
 * case.
 */
using System.Resources;
using Protocol;
using UnityEngine;

[XLua.LuaCallCSharp]
[XLua.Hotfix]
public class HpFrameMediator : BillboardMediator
{
    public HpFrameMediator()
        : base("(DynamicComponent)fightblood")
    { }

    public override void Open()
    {
        base.Open();
    }

    public CPanel AddHpFrame(eNpcSortType npcSort)
    {
        // Opening creates m_pDymComponent, which AddItem below relies on; when the component
        // already exists or the mediator is open, Open is skipped.
        if (m_pDymComponent == null && !isOpen)
        {
            Open();
        }

        CPanel pHpFrame = null;
        // Normal and leader monsters share the small bar, chapter and world bosses share the boss
        // bar, and elite monsters get their own; any other value returns null.
        switch (npcSort)
        {
            case eNpcSortType.NormalMonster:
            case eNpcSortType.LeaderMonster:    //  小怪血条样式
                pHpFrame = m_pDymComponent.AddItem("component_ui_fightblood", false);
                break;
            case eNpcSortType.ChapterBoss:
            case eNpcSortType.WorldBoss:
                pHpFrame = m_pDymComponent.AddItem("component_ui_bossblood", false);
                break;
            case eNpcSortType.EliteMonster:
                pHpFrame = m_pDymComponent.AddItem("component_ui_elitblood", false);
                break;
        }

        return pHpFrame;
    }

    public CPanel AddHpFrame(eNpcSort npcSort)
    {
        if (m_pDymComponent == null && !isOpen)
        {
            Open();
        }
        
        CPanel pHpFrame = null;
        // All four listed categories use the small-monster bar; any other value returns null.
        switch (npcSort)
        {
            case eNpcSort.AIFriend:
            case eNpcSort.AIPartner:
            case eNpcSort.AIEnemyPartner:
            case eNpcSort.EnermyAvatar:    //  小怪血条样式
                pHpFrame = m_pDymComponent.AddItem("component_ui_fightblood", false);
                break;
        }

        return pHpFrame;
    }
}
