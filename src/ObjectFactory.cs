using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// A pool of instances of one kind of object (models, weapons, effects ...), by path.
/// GetMemoryObj hands out an idle instance of the path at once, or makes a new one: from
/// CreateGameObject if the factory builds its objects itself, otherwise by loading the path and
/// instantiating it. The callback's interim says where the instance came from: "true" from the
/// pool, "false" newly made. RemoveMemoryObj gives an instance back to the pool.
/// </summary>
[Hotfix, LuaCallCSharp(GenFlag.No)]
public class ObjectFactory
{
    protected string m_name;
    protected List<FactoryObject> m_memoryList = new List<FactoryObject>();
    protected Dictionary<uint, LoadDelegate> m_callbackDict = new Dictionary<uint, LoadDelegate>();
    private uint m_indexBase;

    public ObjectFactory(string name)
    {
        m_name = name;
    }

    public virtual void GetMemoryObj(string sPath, LoadDelegate callback)
    {
        GameObject gameObject = TakeIdle(sPath);
        if (gameObject != null)
        {
            SetActive(gameObject, active: true);
            callback("true", gameObject);
            return;
        }

        gameObject = CreateGameObject(sPath);
        if (gameObject != null)
        {
            Add(sPath, gameObject);
            callback("false", gameObject);
            return;
        }

        uint index = GetEmptyIndexBase();
        m_callbackDict.Add(index, callback);
        LoadHelp.LoadObject(sPath + "$" + index, sPath, ThreadPriority.Normal, LoadCompleted, false, true);
    }

    /// <summary>
    /// Gives an instance back: it is detached, hidden and waits for the next GetMemoryObj of its
    /// path. An object this factory did not hand out is destroyed.
    /// </summary>
    public virtual void RemoveMemoryObj(GameObject o)
    {
        if (o == null)
        {
            return;
        }
        for (int i = 0; i < m_memoryList.Count; i++)
        {
            if (m_memoryList[i].obj == o)
            {
                m_memoryList[i].bUsing = false;
                // out of whatever it was attached to, so it outlives its last owner
                o.transform.parent = null;
                SetActive(o, active: false);
                return;
            }
        }
        UnityEngine.Object.Destroy(o);
    }

    /// <summary>
    /// Destroys the idle instances and forgets the ones in use; those are destroyed when they come
    /// back.
    /// </summary>
    public virtual void ClearAllMemory()
    {
        for (int i = 0; i < m_memoryList.Count; i++)
        {
            FactoryObject entry = m_memoryList[i];
            if (!entry.bUsing && entry.obj != null)
            {
                UnityEngine.Object.Destroy(entry.obj);
            }
        }
        m_memoryList.Clear();
    }

    /// <summary>
    /// Objects this factory builds without loading a file; null means the object is loaded from
    /// its path.
    /// </summary>
    protected virtual GameObject CreateGameObject(string sName)
    {
        return null;
    }

    protected virtual void SetActive(GameObject o, bool active)
    {
        o.SetActive(active);
    }

    protected uint GetEmptyIndexBase()
    {
        do
        {
            m_indexBase++;
        }
        while (m_indexBase == 0 || m_callbackDict.ContainsKey(m_indexBase));
        return m_indexBase;
    }

    /// <summary>
    /// Load callback of GetMemoryObj: interim is "path$index", the index finds the caller's
    /// callback.
    /// </summary>
    protected void LoadCompleted(string interim, UnityEngine.Object asset)
    {
        int split = interim.LastIndexOf('$');
        uint index;
        if (split < 0 || !uint.TryParse(interim.Substring(split + 1), out index))
        {
            MyLog.LogError(m_name + " factory: unknown load " + interim);
            return;
        }
        LoadDelegate callback;
        if (!m_callbackDict.TryGetValue(index, out callback))
        {
            return;
        }
        m_callbackDict.Remove(index);

        GameObject gameObject = asset != null ? UnityEngine.Object.Instantiate(asset) as GameObject : null;
        if (gameObject == null)
        {
            callback("false", null);
            return;
        }
        gameObject.name = asset.name;
        Add(interim.Substring(0, split), gameObject);
        SetActive(gameObject, active: true);
        callback("false", gameObject);
    }

    private GameObject TakeIdle(string sPath)
    {
        for (int i = 0; i < m_memoryList.Count; i++)
        {
            FactoryObject entry = m_memoryList[i];
            if (entry.bUsing || entry.path != sPath)
            {
                continue;
            }
            if (entry.obj == null)
            {
                // destroyed elsewhere
                m_memoryList.RemoveAt(i);
                i--;
                continue;
            }
            entry.bUsing = true;
            entry.obj.transform.parent = null;
            return entry.obj;
        }
        return null;
    }

    private void Add(string sPath, GameObject gameObject)
    {
        FactoryObject entry = new FactoryObject();
        entry.path = sPath;
        entry.obj = gameObject;
        entry.bUsing = true;
        m_memoryList.Add(entry);
    }
}
