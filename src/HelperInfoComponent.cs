/*
 * Fills one row of the helper list from an stHelperInfo. The constructor adds a "friendhelper"
 * item and caches its labels and sprites. Init writes fight points, level and name, toggles the
 * friend icon, and lets SetHead pick the head sprite from the job id.
 */
using XLua;
using UnityEngine;
/// <summary>
/// 帮助列表词条
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class HelperInfoComponent
{
    private CLabel m_clGsValue;
    private CLabel m_clLevel;
    private CLabel m_clName;
    private CPanel m_cpComponetPanel;
    private CSprite m_csFriendIcon;
    private CSprite m_csHead;
    /// <summary>
    /// 词条构造函数
    /// </summary>
    /// <param name="parent"></param>
    public HelperInfoComponent(CDynamicComponent parent)
    {
        m_cpComponetPanel = parent.AddItem("friendhelper", true);
        m_clGsValue = m_cpComponetPanel.GetElementBase("(Label)gs") as CLabel;
        m_clLevel = m_cpComponetPanel.GetElementBase("(Label)level") as CLabel;
        m_clName = m_cpComponetPanel.GetElementBase("(Label)name") as CLabel;
        m_csFriendIcon = m_cpComponetPanel.GetElementBase("(Sprite)friendicon") as CSprite;
        m_csHead = m_cpComponetPanel.GetElementBase("(Sprite)head") as CSprite;
    }
    /// <summary>
    /// 初始化词条数据
    /// </summary>
    /// <param name="helpinfo"></param>
    public void Init(stHelperInfo helpinfo)
    {
        // Prefixes here are "Gs:" and "LV:", e.g. 3200 fight points show "Gs:3200".
        m_clGsValue.Text = "Gs:" + helpinfo.uiFightPoints.ToString();
        m_clLevel.Text = "LV:" + helpinfo.uiLevel.ToString();
        // The player name is shown as it stands, without the Common.SetPlayerName call that the
        // other rows use.
        m_clName.Text = helpinfo.szPlayerName;
        // The icon is set on both branches, so calling Init again on this row with a non-friend
        // hides an icon shown earlier.
        if (helpinfo.isfriend)
        {
            m_csFriendIcon.SetActive(true);
        }
        else
        {
            m_csFriendIcon.SetActive(false);
        }
        SetHead(helpinfo.uijobid);
    }
    /// <summary>
    /// 根据职业id设置头像
    /// </summary>
    /// <param name="jobid"></param>
    private void SetHead(uint jobid)
    {
        // Only four job ids map to sprites, e.g. 11000003 selects "fashi". Any other id logs an
        // error and leaves the head sprite as it was.
        switch (jobid)
        {
            case 11000001:
                m_csHead.SetSprite("cike", false);
                break;
            case 11000004:
                m_csHead.SetSprite("kuangzhanshi", false);
                break;
            case 11000002:
                 m_csHead.SetSprite("shengwushi", false);
                break;
            case 11000003:
                m_csHead.SetSprite("fashi", false);
                break;
            default:
                MyLog.LogError("Error: have no this job id");
                break;
        }
    }
}
