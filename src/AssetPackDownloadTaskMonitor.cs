/*
 * Gives read-only access to a download task's progress, keeping one cached monitor per task in a
 * static dictionary keyed by the task. GetMonitor reuses or creates the monitor, and DropMonitor
 * removes it; until then the dictionary keeps both objects reachable. Getters read the task's
 * fields live, with defaults when no task is held.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class AssetPackDownloadTaskMonitor
{
    private AssetPackDownloadTask m_task;

    private AssetPackDownloadTaskMonitor(AssetPackDownloadTask task)
    {
        m_task = task;
    }

    private static Dictionary<AssetPackDownloadTask, AssetPackDownloadTaskMonitor> s_monitorDict =
        new Dictionary<AssetPackDownloadTask, AssetPackDownloadTaskMonitor>();
    
    public static void DropMonitor(AssetPackDownloadTask task)
    {
        if (task != null)
        {
            if (s_monitorDict.ContainsKey(task))
            {
                s_monitorDict.Remove(task);
            }
        }
    }

    public static AssetPackDownloadTaskMonitor GetMonitor(AssetPackDownloadTask task)
    {
        if (task != null)
        {
            // INVALID tasks get no monitor and are not added, but an entry cached earlier stays
            // until DropMonitor.
            if (task.state == EAssetPackDownloadTaskState.INVALID)
            {
                return null;
            }

            AssetPackDownloadTaskMonitor monitor;

            if (s_monitorDict.ContainsKey(task))
            {
                monitor = s_monitorDict[task];
            }
            else
            {
                monitor = new AssetPackDownloadTaskMonitor(task);
                s_monitorDict.Add(task, monitor);
            }

            return monitor;
        }

        return null;
    }

    public string AssetPackName
    {
        get
        {
            return m_task != null ? m_task.packName : string.Empty;
        }
    }

    public EAssetPackDownloadTaskState State
    {
        get
        {
            return m_task != null ? m_task.state : EAssetPackDownloadTaskState.INVALID;
        }
    }

    public long TotalSize
    {
        get
        {
            // Here -1 means no task, unlike the zero defaults of the other counters.
            return m_task != null ? m_task.totalSize : -1;
        }
    }

    public long DownloadedSize
    {
        get
        {
            // Adds committed and temporary bytes, so 300 plus 50 reports 350.
            return m_task != null ? m_task.downloadedSize + m_task.tempDownloadedSize : 0;
        }
    }

    public int TotalCount
    {
        get
        {
            return m_task != null ? m_task.totalCount : 0;
        }
    }

    public int DownloadedCount
    {
        get
        {
            return m_task != null ? m_task.downloadedCount : 0;
        }
    }
}
