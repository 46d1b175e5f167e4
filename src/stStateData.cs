using System;
using System.Collections.Generic;

/// <summary>
/// The animation clip of each action state: the state's name in lower case, e.g. "idle".
/// </summary>
public static class stStateData
{
    private static readonly Dictionary<eActionState, string> m_actionNames = new Dictionary<eActionState, string>();

    public static void Init()
    {
        m_actionNames.Clear();
        foreach (eActionState state in Enum.GetValues(typeof(eActionState)))
        {
            m_actionNames[state] = state.ToString().ToLower();
        }
    }

    public static string GetActionName(eActionState state)
    {
        string name;
        return m_actionNames.TryGetValue(state, out name) ? name : string.Empty;
    }
}
