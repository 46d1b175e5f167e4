using XLua;

/// <summary>
/// The interface assets a window asks for while it opens (CPanel: a popup's atlases, between
/// StartAddUrl and EndAddUrl). The loading counts as finished once LoadHelp has nothing left in
/// loading; CLoadingManager's Update checks it.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CUILoading
{
    private eLoadingState m_state = eLoadingState.None;

    public void StartAddUrl()
    {
        m_state = eLoadingState.AddUrl;
    }

    public void EndAddUrl()
    {
        m_state = LoadHelp.IsSomethingInLoading() ? eLoadingState.Loading : eLoadingState.Completed;
    }

    public void Update()
    {
        if (m_state == eLoadingState.Loading && !LoadHelp.IsSomethingInLoading())
        {
            m_state = eLoadingState.Completed;
        }
    }
}
