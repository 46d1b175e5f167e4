/*
 * Shows the world boss helper list in a panel and sends one invite to all listed helpers. AddEvent
 * must run before Init, because Init fills the dynamic list that AddEvent caches. Init also
 * records each helper's player id, and the invite button sends that id list with the current
 * challenge boss guid. Both buttons clear the list items before closing.
 */
using Protocol;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix, LuaCallCSharp]
public class BossHelperMediator : BaseMediator
{
    #region component
    private CButton m_cbSendIvite = null;
    private CButton m_cbClose = null;
    private CDynamicComponent m_cdcHelperInfo = null;
    #endregion

    /// <summary>
    /// Player ids in the same order as the helper rows built by Init. The list is cleared and
    /// refilled on every Init.
    /// </summary>
    private List<ulong> m_uiPlayerIdList = new List<ulong>();
    public BossHelperMediator() { }

    #region Event
    protected override void AddEvent()
    {
        base.AddEvent();
        m_cbSendIvite = panel.GetElementBase("(Button)sendinvite") as CButton;
        m_cbSendIvite.SetClickDelegate(OnInvite);

        m_cbClose = panel.GetElementBase("(Button)close") as CButton;
        m_cbClose.SetClickDelegate(OnClose);
        m_cdcHelperInfo = panel.GetElementBase("(DynamicComponent)friendhelper") as CDynamicComponent;

    }
    public override void Open()
    {
        base.Open();
    }
    #endregion
    public void Init()
    {
        m_uiPlayerIdList.Clear();
        WorldBossManager manager = SingletonObject<WorldBossManager>.GetInst();
        for (int i = 0; i < manager.m_stpbiHelperList.Count; ++i)
        {
            HelperInfoComponent component = new HelperInfoComponent(m_cdcHelperInfo);
            component.Init(manager.m_stpbiHelperList[i]);
            m_uiPlayerIdList.Add(manager.m_stpbiHelperList[i].uiplayerid);
        }
        // Lays out all rows in one pass after the loop has added them.
        m_cdcHelperInfo.RepositionNow(true);
    }
    private void OnInvite(CButton button)
    {
        if (button == null)
        {
            return;
        }
        WorldBossManager manager = SingletonObject<WorldBossManager>.GetInst();
        manager.InviteHelper(m_uiPlayerIdList, manager.m_stbfChallengeBossinfo.uiBossGuid);
        m_cdcHelperInfo.ClearItem();
        base.Close();
    }

    private void OnClose(CButton cbutton)
    {
        if (cbutton == null)
        {
            return;
        }
        m_cdcHelperInfo.ClearItem();
        base.Close();
    }
}
