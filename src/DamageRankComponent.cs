/*
 * Fills one row of the damage ranking list. The constructor adds a "component_attactor_icon" item
 * under the parent and caches its labels and head sprite. Init then writes one stDamageRank entry
 * and its list position into those labels.
 */
using XLua;
using UnityEngine;

/// <summary>
/// 伤害排名词条  不是对话框
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class DamageRankComponent
{
    private CPanel m_cpComponetPanel;
    private CLabel m_clDamageValue;//伤害
    private CLabel m_clGsValue;//gs
    private CLabel m_clLevel;//等级
    private CLabel m_clName;//姓名
    private CLabel m_clRank;//排名
    private CSprite m_csHead;//头像
    
    public DamageRankComponent(CDynamicComponent parent)
    {
        m_cpComponetPanel = parent.AddItem("component_attactor_icon", true);
        m_clDamageValue = m_cpComponetPanel.GetElementBase("(Label)damagedvalue") as CLabel;
        m_clGsValue = m_cpComponetPanel.GetElementBase("(Label)gs") as CLabel;
        m_clLevel = m_cpComponetPanel.GetElementBase("(Label)level") as CLabel;
        m_clName = m_cpComponetPanel.GetElementBase("(Label)name") as CLabel;
        m_clRank = m_cpComponetPanel.GetElementBase("(Label)rank") as CLabel;
        m_csHead = m_cpComponetPanel.GetElementBase("(Sprite)head") as CSprite;
    }
    /// <summary>
    /// 初始化排名信息
    /// </summary>
    /// <param name="damagerank"></param>
    /// <param name="rank"></param>
    public void Init(stDamageRank damagerank,int rank)
    {
        // damage is assigned to Text as it stands, while gsvalue and level get the "GS:" and "Lv:"
        // prefixes, e.g. level 40 shows "Lv:40".
        m_clDamageValue.Text = damagerank.damage;
        m_clGsValue.Text = "GS:" + damagerank.gsvalue;
        m_clLevel.Text = "Lv:" + damagerank.level;
        // The name goes through Common.SetPlayerName, as the boss entry's finder name does.
        m_clName.Text =Common.SetPlayerName(damagerank.name) ;
        // rank is the position the caller passes in, e.g. 3 shows "3", not a field of the ranking
        // entry.
        m_clRank.Text = rank.ToString();
    }
}
