using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// Pool of the battle's floating words (damage, heal, critical and miss numbers). The three word
/// prefabs (Flyword_damage, Flyword_crit, Flyword_miss) are loaded synchronously from
/// Resources/Flyword, because a word is needed on the frame of the hit.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class FlywordFactory : SingletonObject<FlywordFactory>
{
    private const string RESOURCE_FOLDER = "Flyword/";

    private Dictionary<string, GameObject> m_templates = new Dictionary<string, GameObject>();
    private Dictionary<string, List<GameObject>> m_free = new Dictionary<string, List<GameObject>>();
    private Dictionary<GameObject, string> m_inUse = new Dictionary<GameObject, string>();
    private bool m_bShow = true;

    /// <summary>
    /// A word of the named prefab: a pooled one, or a new copy; active and shown as ShowAllFlyWord
    /// last said.
    /// </summary>
    public GameObject GetMemoryObj(string name)
    {
        GameObject go = null;
        List<GameObject> free;
        if (m_free.TryGetValue(name, out free))
        {
            while (free.Count > 0 && go == null)
            {
                go = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
        }
        if (go == null)
        {
            go = Create(name);
        }
        go.SetActive(true);
        m_inUse[go] = name;
        SetShow(go, m_bShow);
        return go;
    }

    /// <summary>
    /// Takes a finished word back, hidden, for the next GetMemoryObj of its prefab.
    /// </summary>
    public void RemoveMemoryObj(GameObject go)
    {
        string name;
        if (go == null || !m_inUse.TryGetValue(go, out name))
        {
            return;
        }
        m_inUse.Remove(go);
        go.SetActive(false);
        List<GameObject> free;
        if (!m_free.TryGetValue(name, out free))
        {
            free = new List<GameObject>();
            m_free.Add(name, free);
        }
        free.Add(go);
    }

    /// <summary>
    /// Shows or hides the words in flight and the ones to come.
    /// </summary>
    public void ShowAllFlyWord(bool show)
    {
        m_bShow = show;
        foreach (GameObject go in m_inUse.Keys)
        {
            if (go != null)
            {
                SetShow(go, show);
            }
        }
    }

    private GameObject Create(string name)
    {
        GameObject template;
        if (!m_templates.TryGetValue(name, out template) || template == null)
        {
            template = Resources.Load(RESOURCE_FOLDER + name) as GameObject;
            if (template == null)
            {
                MyLog.LogError("FlywordFactory: no word prefab " + RESOURCE_FOLDER + name);
                return new GameObject(name);
            }
            m_templates[name] = template;
        }
        GameObject go = Object.Instantiate(template) as GameObject;
        go.name = name;
        return go;
    }

    private static void SetShow(GameObject go, bool show)
    {
        Flyword_damage damage = go.GetComponent<Flyword_damage>();
        if (damage != null)
        {
            damage.Show = show;
        }
        Flyword_bingo bingo = go.GetComponent<Flyword_bingo>();
        if (bingo != null)
        {
            bingo.Show = show;
        }
    }
}
