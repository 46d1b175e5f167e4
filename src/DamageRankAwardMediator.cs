/*
 * Shows a player's world boss damage total and rank in a small dialog. AddEvent caches the two
 * labels and wires the ok button to Close. Init writes both numbers as plain decimal text, so it
 * relies on AddEvent having cached the labels first.
 */
using XLua;

/// <summary>
/// 世界BOSS伤害奖励查看中
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class DamageRankAwardMediator : BaseMediator
{
    private CLabel m_clDamage;
    private CLabel m_clRankValue;
    private CButton m_cbClose;

    protected override void AddEvent()
    {
        base.AddEvent();
        m_clDamage = panel.GetElementBase("(Label)damagevalue") as CLabel;
        m_clRankValue = panel.GetElementBase("(Label)getrankvalue") as CLabel;
        m_cbClose = panel.GetElementBase("(Button)ok") as CButton;
        m_cbClose.SetClickDelegate(Close);
    }
    public override void Open()
    {
        base.Open();
    }
    /// <summary>
    /// 初始化伤害界面数据
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="rank"></param>
    public void Init(uint damage,uint rank)
    {
        // Values are shown as bare numbers, e.g. damage 12345 and rank 2 display "12345" and "2".
        m_clDamage.Text = damage.ToString();
        m_clRankValue.Text = rank.ToString();
    }

}
