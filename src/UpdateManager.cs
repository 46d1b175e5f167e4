/*
 * Plain data holders for copying and downloading asset files. CopyProgress counts the files in a
 * folder copy, AssetInfo describes one file, and AssetPackDownloadTask groups AssetInfo entries
 * for one pack together with size and count totals and a state.
 */
using System.Collections.Generic;

// 复制文件夹到另一个文件夹的进度
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class CopyProgress
{
    public int totalCount;
    public int doneCount;
    public int failedCount;
    public string currentFilename = string.Empty;
    public int needDownloadByte;
    public bool downNew;
    public bool finish;
    public CopyProgress()
    {
    }
    /// <summary>
    /// Copies only the total, done and failed counts and the current file name; needDownloadByte,
    /// downNew and finish on the target are left unchanged.
    /// </summary>
    public void CopyTo(CopyProgress progress)
    {
        progress.totalCount = totalCount;
        progress.doneCount = doneCount;
        progress.failedCount = failedCount;
        progress.currentFilename = currentFilename;
    }
}

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class AssetInfo
{
    public string assetName;
    public long fileSize;
    public string md5Code;
    public string downloadUrl;
    public string localPath;
    public bool done;
    /// <summary>
    /// A new asset starts with size 0, an empty md5 string, a null url and path, and done set to
    /// false.
    /// </summary>
    public AssetInfo(string assetName)
    {
        this.assetName = assetName;
        this.fileSize = 0;
        this.md5Code = string.Empty;
        this.downloadUrl = null;
        this.localPath = null;
        this.done = false;
    }
}

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class AssetPackDownloadTask
{
    public string packName;
    public long totalSize;
    public long downloadedSize;
    public long tempDownloadedSize;
    public int totalCount;
    public int downloadedCount;
    public Dictionary<string, AssetInfo> downloadDict;
    public EAssetPackDownloadTaskState state;

    public AssetPackDownloadTask(string packName)
    {
        this.packName = packName;
        this.totalSize = 0;
        this.downloadedSize = 0;
        this.tempDownloadedSize = 0;
        this.totalCount = 0;
        this.downloadedCount = 0;
        this.downloadDict = new Dictionary<string, AssetInfo>();
        // Every task starts in CREATED with zero totals and an empty dictionary.
        this.state = EAssetPackDownloadTaskState.CREATED;
    }

    /// <summary>
    /// Clears all totals and swaps in a fresh dictionary but keeps packName and state, so a task
    /// reset in any state stays in that state.
    /// </summary>
    public void Reset()
    {
        this.totalSize = 0;
        this.downloadedSize = 0;
        this.tempDownloadedSize = 0;
        this.totalCount = 0;
        this.downloadedCount = 0;
        this.downloadDict = new Dictionary<string, AssetInfo>();
    }
}
