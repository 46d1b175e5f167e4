using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// Shared textures by path (weapon skins and the like). Each GetTexture counts a user and each
/// RemoveTexture takes one away; ClearAllMemory drops the textures nobody uses any more.
/// </summary>
[Hotfix, LuaCallCSharp(GenFlag.No)]
public class TextureFactory
{
    private Dictionary<string, int> m_users = new Dictionary<string, int>();

    public void GetTexture(string sPath, LoadDelegate callback)
    {
        int users;
        m_users.TryGetValue(sPath, out users);
        m_users[sPath] = users + 1;
        LoadHelp.LoadObject(sPath, sPath, ThreadPriority.Normal, callback, false, true);
    }

    public void RemoveTexture(string sPath)
    {
        int users;
        if (sPath != null && m_users.TryGetValue(sPath, out users) && users > 0)
        {
            m_users[sPath] = users - 1;
        }
    }

    public void ClearAllMemory()
    {
        List<string> unused = new List<string>();
        foreach (KeyValuePair<string, int> entry in m_users)
        {
            if (entry.Value <= 0)
            {
                unused.Add(entry.Key);
            }
        }
        for (int i = 0; i < unused.Count; i++)
        {
            m_users.Remove(unused[i]);
            LoadHelp.RemoveObject(unused[i]);
        }
    }
}
