/*
 * Shows the reward count after a climbing tower sweep in a popup that closes when the mask button
 * is tapped; SetSweepAwardNum writes the count, so 12 shows as x12.
 */
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
internal class ClimbTowerSweepCompleteMediator : BaseMediator
{
    CLabel m_sweepAwardNum;
    CButton m_butMask;

    protected override void AddEvent()
    {
        base.AddEvent();
        m_sweepAwardNum = panel.GetElementBase("(Label)sweeprewardnum") as CLabel;
        m_butMask = panel.GetElementBase("(Button)mask") as CButton;
        m_butMask.SetClickDelegate(CloseWindow);
    }
    
    public void SetSweepAwardNum(uint num)
    {
        m_sweepAwardNum.Text = "x" + num.ToString();
    }

    private void CloseWindow(CButton source = null)
    {
        base.Close(source);
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
    }
   

    
}
