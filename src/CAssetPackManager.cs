/*
 * Keeps game asset packs up to date by two separate routes that share the server URL, the
 * persistent-data path and the MD5 helper. The first route is task based. A pack name gets a task
 * that callers move through states: CheckAssetPackDownloadTask queues it for a background check
 * thread, which fetches the pack's packinfo.xml over FTP and lists the files whose MD5 differs.
 * StartAssetPackDownloadTask then queues a CHECKED task for a download thread that fetches those
 * files and only then promotes the new pack info. The three task lists are shared by callers and
 * both threads under a lock on the instance. The second route uses Unity coroutines that copy
 * bundled files from streaming assets, compare version.txt and pipe-separated packinfo.txt with
 * the server over HTTP, download changed files with WebClient and, on Android, may fetch and
 * install a newer apk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using Protocol;
using XLua;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CAssetPackManager : SingletonObject<CAssetPackManager>
{
    /// <summary>
    /// Set to true only as the last step of CheckNeedUpdate; it stays false when that coroutine
    /// leaves early because versions match or a server read or remote line fails.
    /// </summary>
    public bool UpdateChecked = false;

    /// <summary>
    /// Sum of the third pipe field (size) over the files to download. Each field goes through
    /// Convert.ToInt32, which throws for text outside the int range.
    /// </summary>
    public int NeedDownloadByte = 0;

    /// <summary>
    /// One task per pack name. Creating again with an existing name returns a monitor over the same
    /// task, so duplicates share one state.
    /// </summary>
    private Dictionary<string, AssetPackDownloadTask> _taskDict = new Dictionary<string, AssetPackDownloadTask>();

    /// <summary>
    /// Tasks queued for checking. The check thread reads the head and removes it only after
    /// finishing, so the head is the task in progress.
    /// </summary>
    private LinkedList<AssetPackDownloadTask> _checkingList = new LinkedList<AssetPackDownloadTask>();
    /// <summary>
    /// First-in first-out queue of CHECKED tasks. They move to the downloading list while fewer
    /// than _maxParallelAssetPackTaskCount tasks are there.
    /// </summary>
    private LinkedList<AssetPackDownloadTask> _waitingForDownloadList = new LinkedList<AssetPackDownloadTask>();
    /// <summary>
    /// Up to the parallel limit of tasks may sit here, but the download thread works through them
    /// one at a time from the head.
    /// </summary>
    private LinkedList<AssetPackDownloadTask> _downloadingTaskList = new LinkedList<AssetPackDownloadTask>();

    /// <summary>
    /// Base for FTP paths in the worker threads and HTTP URLs in the coroutines. Both join it with
    /// "/", which is why Init trims a trailing slash.
    /// </summary>
    private string _assetPackServerUrl = null;
    /// <summary>
    /// Handed to every FtpWebRequest; it stays null until the property is set.
    /// </summary>
    private NetworkCredential _assetPackServerCredential = null;

    private int _maxParallelAssetPackTaskCount = 1;
    /// <summary>
    /// Number of retries after the first attempt. With 3, a file gets up to four tries (retryCount
    /// 0, 1, 2, 3) before its task fails.
    /// </summary>
    private int _maxDownloadFailedRetryCount = 3;

    /// <summary>
    /// Created unstarted. Check and Start put a freshly started thread here when this one is not
    /// alive, because a thread that has finished cannot be started again.
    /// </summary>
    private Thread _downloadThread = new Thread(downloadThreadProc);
    private Thread _checkThread = new Thread(checkThreadProc);

    /// <summary>
    /// Captured once at construction. The coroutines and threads build every local path from these
    /// fields, not from the properties below.
    /// </summary>
    private string _externalAssetPackPath = Application.persistentDataPath;
    private string _internalAssetPackPath = Application.streamingAssetsPath;

    /// <summary>
    /// When true, both check routes go past the version comparison and decide purely by comparing
    /// files.
    /// </summary>
    private bool _ignoreVER = false;

    /// <summary>
    /// Loops while tasks remain queued, handling the head each pass and removing it afterwards. A
    /// task added by CheckAssetPackDownloadTask while the thread runs is handled in the same run,
    /// and the thread ends once the list empties. Each task ends as CHECKED when files must be
    /// fetched, DONE when the version is not newer or nothing differs, or CHECK_FAILED when any
    /// step throws.
    /// </summary>
    private static void checkThreadProc()
    {
        CAssetPackManager inst = SingletonObject<CAssetPackManager>.GetInst();
        while (inst._checkingList.Count > 0)
        {
            AssetPackDownloadTask task;
            // The head is read under the lock but left in the list, so StopAssetPackDownloadTask
            // can still find it there during the check.
            lock (inst)
            {
                task = inst._checkingList.First.Value;
            }
            task.Reset();
            string assetPackName = task.packName;

            //local pack info ini dict
            Dictionary<string, string> localPackDict = new Dictionary<string, string>();
            //remote pack info ini dict
            Dictionary<string, string> remotePackDict = new Dictionary<string, string>();
            //need update dict
            Dictionary<string, string> updateDict = new Dictionary<string, string>();

            int localPackVersion = 0;
            int remotePackVersion = 0;
            bool needDownload = false;

            try
            {
                string localPackIniPath = String.Format("{0}/{1}/{2}", inst._externalAssetPackPath, assetPackName, "packinfo.xml");
                // loadPackInfo returns 0 and leaves the dictionary empty when the file is absent,
                // so on a first run any remote version above 0 counts as newer and every remote
                // file counts as missing.
                localPackVersion = inst.loadPackInfo(localPackIniPath, localPackDict);

                string remotePackIniPath = String.Format("{0}/{1}/{2}", inst._assetPackServerUrl, assetPackName, "packinfo.xml");
                // The remote pack info goes into a .tmp file beside the local one, so the local
                // record keeps describing the files on disk until they have been replaced.
                string remotePackIniTmpPath = String.Format("{0}/{1}/{2}", inst._externalAssetPackPath, assetPackName, "packinfo.xml.tmp");
                long tmpDownBytes = 0;
                inst.ftpDownloadFile(remotePackIniPath, remotePackIniTmpPath, ref tmpDownBytes);
                remotePackVersion = inst.loadPackInfo(remotePackIniTmpPath, remotePackDict);

                // Example: a local version of 3 and a remote version of 4 leads to the file check;
                // a remote version of 3 or lower ends as DONE without looking at files, unless
                // _ignoreVER is set.
                if (inst._ignoreVER || remotePackVersion > localPackVersion)
                {
                    needDownload = true;
                }

                if (needDownload)
                {
                    // A remote entry is queued when the local file is missing or its hash differs.
                    // caculateFileMD5 yields lowercase hex and Equals is case-sensitive, so a
                    // remote MD5 written in uppercase never matches.
                    foreach (KeyValuePair<string, string> remoteInfo in remotePackDict)
                    {
                        string localPath = String.Format("{0}/{1}/{2}", inst._externalAssetPackPath, assetPackName, remoteInfo.Key);
                        if (File.Exists(localPath))
                        {
                            string localCheckCode = inst.caculateFileMD5(localPath);
                            if (!localCheckCode.Equals(remoteInfo.Value))
                            {
                                updateDict.Add(remoteInfo.Key, remoteInfo.Value);
                            }
                        }
                        else
                        {
                            updateDict.Add(remoteInfo.Key, remoteInfo.Value);
                        }
                    }

                    foreach (KeyValuePair<string, string> updateInfo in updateDict)
                    {
                        string remoteFilePath = String.Format("{0}/{1}/{2}", inst._assetPackServerUrl, assetPackName, updateInfo.Key);
                        string localfilePath = String.Format("{0}/{1}/{2}", inst._externalAssetPackPath, assetPackName, updateInfo.Key);
                        // ftpGetFileSize returns 0 on any error. The same value is added to
                        // totalSize here and to downloadedSize on success, so the two totals stay
                        // consistent with each other.
                        long fileSize = inst.ftpGetFileSize(remoteFilePath);

                        AssetInfo info = new AssetInfo(assetPackName);
                        info.downloadUrl = remoteFilePath;
                        info.localPath = localfilePath;
                        info.fileSize = fileSize;
                        info.md5Code = updateInfo.Value;

                        // Keys come from updateDict, which is built from a dictionary, so they are
                        // unique within one check.
                        task.downloadDict.Add(updateInfo.Key, info);
                        task.totalSize += info.fileSize;
                        task.totalCount += 1;
                    }

                    // The new pack info is kept only once nothing is left to fetch; otherwise the
                    // download takes it on when every file has come, so a failed one is checked again.
                    if (task.totalCount <= 0 && File.Exists(remotePackIniTmpPath))
                    {
                        File.Copy(remotePackIniTmpPath, localPackIniPath, true);
                        File.Delete(remotePackIniTmpPath);
                    }

                    // A newer version whose files all match already needs no download, so the task
                    // is marked DONE.
                    if (task.totalCount <= 0)
                    {
                        needDownload = false;
                    }
                }

                if (needDownload)
                {
                    // CHECKED is the only state StartAssetPackDownloadTask accepts.
                    task.state = EAssetPackDownloadTaskState.CHECKED;
                }
                else
                {
                    task.state = EAssetPackDownloadTaskState.DONE;
                }
            }
            catch (Exception e)
            {
                // Clears what the failed pass had added to the task before it is marked failed.
                // Check accepts CHECK_FAILED, so the caller can retry.
                task.Reset();
                task.state = EAssetPackDownloadTaskState.CHECK_FAILED;
                inst.DebugLogException(e);
            }

            lock (inst)
            {
                // Removal happens after the state is set, so the task never leaves the list while
                // its result is still unknown.
                inst._checkingList.Remove(task);
            }
        }
    }

    /// <summary>
    /// First moves waiting tasks into the downloading list up to the parallel limit. It then
    /// repeatedly takes the head, downloads its files that are not yet done, and removes it as DONE
    /// or DOWNLOAD_FAILED. After each task it refills from the waiting list, so tasks started
    /// meanwhile are served before the thread exits.
    /// </summary>
    private static void downloadThreadProc()
    {
        CAssetPackManager inst = SingletonObject<CAssetPackManager>.GetInst();

        lock (inst)
        {
            while (inst._downloadingTaskList.Count < inst._maxParallelAssetPackTaskCount && inst._waitingForDownloadList.Count > 0)
            {
                AssetPackDownloadTask task = inst._waitingForDownloadList.First.Value;
                inst._waitingForDownloadList.RemoveFirst();
                inst._downloadingTaskList.AddLast(task);
                task.state = EAssetPackDownloadTaskState.DOWNLOADING;
            }
        }

        while (inst._downloadingTaskList.Count > 0)
        {
            if (inst._downloadingTaskList.Count > 0)
            {
                AssetPackDownloadTask task = inst._downloadingTaskList.First.Value;

                int retryCount = 0;
                bool allSucceed = false;

                foreach (KeyValuePair<string, AssetInfo> keyValue in task.downloadDict)
                {
                    // The done flag lives on each AssetInfo, so a later pass over the same
                    // dictionary skips files already fetched instead of fetching them again.
                    if (keyValue.Value.done)
                    {
                        continue;
                    }

                    bool succeed = false;
                    while (!succeed && retryCount <= inst._maxDownloadFailedRetryCount)
                    {
                        // Bytes of the file in progress build up in tempDownloadedSize through the
                        // ref parameter, which lets progress be read while a file is still
                        // arriving. It is cleared once the file completes and its full size is
                        // added to downloadedSize.
                        succeed = inst.ftpDownloadFile(keyValue.Value.downloadUrl, keyValue.Value.localPath, ref task.tempDownloadedSize);
                        if (succeed)
                        {
                            task.downloadedCount += 1;
                            task.downloadedSize += keyValue.Value.fileSize;
                            task.tempDownloadedSize = 0;
                            keyValue.Value.done = true;
                            // Resetting on success gives each following file its own full set of
                            // attempts.
                            retryCount = 0;
                        }
                        else
                        {
                            retryCount += 1;
                        }
                    }

                    // With the default of 3, the fourth failed attempt leaves retryCount at 4, and
                    // the task stops without trying its remaining files.
                    if (retryCount > inst._maxDownloadFailedRetryCount)
                    {
                        allSucceed = false;
                        break;
                    }

                    if (task.downloadedCount >= task.totalCount)
                    {
                        allSucceed = true;
                    }
                }

                // A task with no files to fetch also completes here. The .tmp pack info is
                // promoted only at this point, after every file is on disk, so a failed download
                // leaves the old record and the next check compares against it again.
                if (allSucceed || task.totalCount == 0)
                {
                    string packInfoPath = String.Format("{0}/{1}/{2}", inst._externalAssetPackPath, task.packName, "packinfo.xml");
                    if (File.Exists(packInfoPath + ".tmp"))
                    {
                        File.Copy(packInfoPath + ".tmp", packInfoPath, true);
                        File.Delete(packInfoPath + ".tmp");
                    }
                    task.state = EAssetPackDownloadTaskState.DONE;
                    inst._downloadingTaskList.RemoveFirst();
                }
                else
                {
                    task.state = EAssetPackDownloadTaskState.DOWNLOAD_FAILED;
                    inst._downloadingTaskList.RemoveFirst();
                }
            }

            lock (inst)
            {
                // Refills after each finished task, under the same lock that
                // StartAssetPackDownloadTask uses to append.
                while (inst._downloadingTaskList.Count < inst._maxParallelAssetPackTaskCount && inst._waitingForDownloadList.Count > 0)
                {
                    AssetPackDownloadTask task = inst._waitingForDownloadList.First.Value;
                    inst._waitingForDownloadList.RemoveFirst();
                    inst._downloadingTaskList.AddLast(task);
                    task.state = EAssetPackDownloadTaskState.DOWNLOADING;
                }
            }
        }
    }

    /// <summary>
    /// Prefix for bundled files. On Android the coroutines read it through WWW rather than File,
    /// because streaming assets there are packed inside the apk.
    /// </summary>
    public string InternalAssetPackPath => Application.streamingAssetsPath+ string.Empty;
    public string ExternalAssetPackPath => Application.persistentDataPath;

    /// <summary>
    /// Each setter below takes the same instance lock the worker threads use around their list
    /// access; the getters read without locking.
    /// </summary>
    public int MaxDownloadFailedRetryCount
    {
        set
        {
            lock (this)
            {
                _maxDownloadFailedRetryCount = value;
            }
        }
        get
        {
            return _maxDownloadFailedRetryCount;
        }
    }
    public bool IgnoreVER
    {
        set
        {
            lock(this)
            {
                _ignoreVER = value;
            }
        }
        get
        {
            return _ignoreVER;
        }
    }

    public System.Net.NetworkCredential AssetPackServerCredential
    {
        set
        {
            lock (this)
            {
                _assetPackServerCredential = value;
            }
        }
        get
        {
            return _assetPackServerCredential;
        }
    }

    public int MaxParallelAssetPackTaskCount
    {
        set
        {
            lock (this)
            {
                _maxParallelAssetPackTaskCount = value;
            }
        }
        get
        {
            return _maxParallelAssetPackTaskCount;
        }
    }

    public string AssetPackServerUrl
    {
        set
        {
            lock (this)
            {
                _assetPackServerUrl = value;
            }
        }
        get
        {
            return _assetPackServerUrl;
        }
    }

    /// <summary>
    /// The server URL comes from ClientConfig.ResourceIP with trailing slashes trimmed, or a fixed
    /// fallback URL when that is null. The other settings go back to the same defaults as the field
    /// initialisers.
    /// </summary>
    public void Init()
    {
        AssetPackServerUrl = ClientConfig.ResourceIP != null ? ClientConfig.ResourceIP.TrimEnd('/') : "http://203.0.113.1/update";
        MaxDownloadFailedRetryCount = 3;
        MaxParallelAssetPackTaskCount = 1;
        IgnoreVER = false;
    }

    /// <summary>
    /// Creating a task does not queue it. The caller must call CheckAssetPackDownloadTask next,
    /// then StartAssetPackDownloadTask once the monitored state reaches CHECKED.
    /// </summary>
    public AssetPackDownloadTaskMonitor CreateAssetPackDownloadTask(string assetPackName)
    {
        AssetPackDownloadTask task = null;
        if (_taskDict.ContainsKey(assetPackName))
        {
            task = _taskDict[assetPackName];
        }
        else
        {
            task = new AssetPackDownloadTask(assetPackName);
            _taskDict.Add(assetPackName, task);
        }
        return AssetPackDownloadTaskMonitor.GetMonitor(task);
    }

    /// <summary>
    /// An active task is stopped first so no worker keeps using it. It is then removed from the
    /// dictionary and marked INVALID, and with no entry left, Check, Start and Stop all return
    /// false for that name.
    /// </summary>
    public void DeleteAssetPackDownloadTask(AssetPackDownloadTaskMonitor taskMonitor)
    {
        string assetPackName = taskMonitor.AssetPackName;
        if (_taskDict.ContainsKey(assetPackName))
        {
            //cancel if need
            AssetPackDownloadTask task = _taskDict[assetPackName];
            if (task.state == EAssetPackDownloadTaskState.DOWNLOADING || 
                task.state == EAssetPackDownloadTaskState.WAITING ||
                task.state == EAssetPackDownloadTaskState.CHECKING)
            {
                StopAssetPackDownloadTask(taskMonitor);
            }

            _taskDict.Remove(assetPackName);
            AssetPackDownloadTaskMonitor.DropMonitor(task);
            task.state = EAssetPackDownloadTaskState.INVALID;
        }
    }

    /// <summary>
    /// Accepted only from CREATED, DONE, CHECK_FAILED or DOWNLOAD_FAILED; it returns false for
    /// unknown names and for tasks already checking, waiting or downloading. A new thread is
    /// started only when none is alive, because a running thread picks up the appended task from
    /// its loop.
    /// </summary>
    public bool CheckAssetPackDownloadTask(AssetPackDownloadTaskMonitor taskMonitor)
    {
        string assetPackName = taskMonitor.AssetPackName;
        if (!_taskDict.ContainsKey(taskMonitor.AssetPackName))
        {
            return false;
        }

        AssetPackDownloadTask task = _taskDict[assetPackName];
        if (task.state != EAssetPackDownloadTaskState.CREATED &&
            task.state != EAssetPackDownloadTaskState.DOWNLOAD_FAILED &&
            task.state != EAssetPackDownloadTaskState.DONE &&
            task.state != EAssetPackDownloadTaskState.CHECK_FAILED)
        {
            return false;
        }
        
        lock (this)
        {
            _checkingList.AddLast(task);
        }
        task.state = EAssetPackDownloadTaskState.CHECKING;

        if (!_checkThread.IsAlive)
        {
            _checkThread.Abort();
            _checkThread = new Thread(checkThreadProc);
            _checkThread.Start();
        }
        return true;
    }

    /// <summary>
    /// Only a CHECKED task is queued. The download thread is started only when none is alive; a
    /// running one reaches the task through its refill step.
    /// </summary>
    public bool StartAssetPackDownloadTask(AssetPackDownloadTaskMonitor taskMonitor)
    {
        string assetPackName = taskMonitor.AssetPackName;
        if (!_taskDict.ContainsKey(taskMonitor.AssetPackName))
        {
            return false;
        }

        AssetPackDownloadTask task = _taskDict[assetPackName];
        if (task.state != EAssetPackDownloadTaskState.CHECKED)
        {
            return false;
        }

        lock (this)
        {
            _waitingForDownloadList.AddLast(task);
        }
        task.state = EAssetPackDownloadTaskState.WAITING;

        if (!_downloadThread.IsAlive)
        {
            _downloadThread.Abort();
            _downloadThread = new Thread(downloadThreadProc);
            _downloadThread.Start();
        }
        return true;
    }

    /// <summary>
    /// A CHECKING or DOWNLOADING task is stopped by aborting the whole worker thread, removing the
    /// task and resetting it to CREATED. A new thread is then started so the other queued tasks
    /// continue from the head. A WAITING task is simply removed from the queue. The method returns
    /// true even when the task was not found in the list its state points to.
    /// </summary>
    public bool StopAssetPackDownloadTask(AssetPackDownloadTaskMonitor taskMonitor)
    {
        string assetPackName = taskMonitor.AssetPackName;
        if (!_taskDict.ContainsKey(taskMonitor.AssetPackName))
        {
            return false;
        }

        AssetPackDownloadTask task = _taskDict[assetPackName];
        if (task.state != EAssetPackDownloadTaskState.DOWNLOADING &&
            task.state != EAssetPackDownloadTaskState.WAITING &&
            task.state != EAssetPackDownloadTaskState.CHECKING)
        {
            return false;
        }

        if (task.state == EAssetPackDownloadTaskState.CHECKING)
        {
            if (_checkingList.Contains(task))
            {
                if (_checkThread.IsAlive)
                {
                    _checkThread.Abort();
                }

                lock (this)
                {
                    _checkingList.Remove(task);
                }
                task.state = EAssetPackDownloadTaskState.CREATED;

                _checkThread = new Thread(checkThreadProc);
                _checkThread.Start();
            }
        }
        else if (task.state == EAssetPackDownloadTaskState.DOWNLOADING)
        {
            if (_downloadingTaskList.Contains(task))
            {
                if (_downloadThread.IsAlive)
                {
                    _downloadThread.Abort();
                }

                // Files that finished before the abort keep their done flag in the task's
                // dictionary.
                _downloadingTaskList.Remove(task);
                task.state = EAssetPackDownloadTaskState.CREATED;

                _downloadThread = new Thread(downloadThreadProc);
                _downloadThread.Start();
            }
        }
        else if (task.state == EAssetPackDownloadTaskState.WAITING)
        {
            if (_waitingForDownloadList.Contains(task))
            {
                lock (this)
                {
                    _waitingForDownloadList.Remove(task);
                }
                task.state = EAssetPackDownloadTaskState.CREATED;
            }
        }

        return true;
    }

    /// <summary>
    /// Unlike Stop, this aborts both threads and starts no replacements. Every task still queued or
    /// active is marked failed, so Check accepts it again later.
    /// </summary>
    public void ForceStopAllDownloadTask()
    {
        if (_checkThread.IsAlive)
        {
            _checkThread.Abort();
        }
        while (_checkingList.Count > 0)
        {
            AssetPackDownloadTask task = _checkingList.Last.Value;
            task.state = EAssetPackDownloadTaskState.CHECK_FAILED;
            _checkingList.Remove(task);
        }

        if (_downloadThread.IsAlive)
        {
            _downloadThread.Abort();
        }
        while (_downloadingTaskList.Count > 0)
        {
            AssetPackDownloadTask task = _downloadingTaskList.Last.Value;
            task.state = EAssetPackDownloadTaskState.DOWNLOAD_FAILED;
            _downloadingTaskList.Remove(task);
        }

        while (_waitingForDownloadList.Count > 0)
        {
            AssetPackDownloadTask task = _waitingForDownloadList.Last.Value;
            task.state = EAssetPackDownloadTaskState.DOWNLOAD_FAILED;
            _waitingForDownloadList.Remove(task);
        }
    }

    /// <summary>
    /// Rebuilds persistent data from the bundled streaming assets. It copies packinfo.txt first,
    /// then every path listed in it, then version.txt. Android reads each file through WWW and
    /// yields while it waits; other platforms use File.Copy directly.
    /// </summary>
    public IEnumerator CopyPackFromInternalToExternal(CopyProgress progress)
    {
        UnityEngine.Debug.Log("start extract pack...");
        if (Directory.Exists(_externalAssetPackPath))
        {
            // This removes the whole persistent data directory, not only the pack files, so the
            // copy starts from an empty tree.
            Directory.Delete(_externalAssetPackPath,true);
        }

        Directory.CreateDirectory(_externalAssetPackPath);

        string iniPath = InternalAssetPackPath + "/packinfo.txt";
        string outPath = ExternalAssetPackPath + "/packinfo.txt";
        Debug.Log("iniPath:  "+ iniPath);

        if (Application.platform == RuntimePlatform.Android)
        {
            WWW www = new WWW(iniPath);
            yield return www;
            if (www.isDone)
            {
                File.WriteAllBytes(outPath, www.bytes);
            }
            www.Dispose();
            yield return 0;
        }
        else
        {
            File.Copy(iniPath, outPath, true);
        }

        string[] files = File.ReadAllLines(outPath);
        List<string> strList = new List<string>(files);
        // version.txt is copied last, after all listed files.
        strList.Add("/version.txt");
        progress.totalCount = files.Length;
        yield return null;
        for (int i = 0; i < strList.Count; i++)
        {
            // Only the first pipe field (the path) is used. It is appended to the roots with no
            // separator, so entries must begin with "/", like the added "/version.txt".
            string[] fs = strList[i].Split('|');
            string ipath = InternalAssetPackPath + fs[0];
            string epath = _externalAssetPackPath + fs[0];
            progress.currentFilename = ipath;
            if (!Directory.Exists(Path.GetDirectoryName(epath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(epath));
            }
            if (Application.platform != RuntimePlatform.Android)
            {
                File.Copy(ipath, epath, true);
                progress.doneCount++;
            }
            else
            {
                WWW www = new WWW(ipath);
                yield return www;
                // A failed read counts as failed and is skipped, and the loop moves on to the next
                // file.
                if (www.error != null)
                {
                    Debug.LogError(www.error);
                    progress.failedCount ++;
                    continue;
                }
                else
                {
                    progress.doneCount++;
                }
                if (www.isDone)
                {
                    File.WriteAllBytes(epath, www.bytes);
                }
                www.Dispose();
                yield return 0;
            }
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("Extract finish...");
    }


    /// <summary>
    /// Works out what an update would fetch without downloading anything. The local version counts
    /// as 0 when version.txt is missing or unparsable. An equal remote version ends the coroutine
    /// unless _ignoreVER is set; any other value, lower ones included, goes on to the file
    /// comparison. The results go to NeedDownloadByte and progress.totalCount.
    /// </summary>
    public IEnumerator CheckNeedUpdate(CopyProgress progress)
    {
        Dictionary<string, KeyValuePair<string, string>> localDict
           = new Dictionary<string, KeyValuePair<string, string>>();
        Dictionary<string, KeyValuePair<string, string>> remoteDict
            = new Dictionary<string, KeyValuePair<string, string>>();
        Dictionary<string, string> downloadList = new Dictionary<string, string>();
        int localPackVersion = 0;
        int remotePackVersion = 0;

        string localVersionPath = _externalAssetPackPath + "/version.txt";
        string remoteVerionPath = _assetPackServerUrl + "/version.txt";
        try
        {
            string localVersionStr = File.ReadAllText(localVersionPath).Trim();
            localPackVersion = System.Convert.ToInt32(localVersionStr);
        }
        catch (Exception ex)
        {
            Debug.Log("local version read error :   "+ex.Message);
        }

        Debug.Log("local pack version:  " + localPackVersion);
        WWW version_www = new WWW(remoteVerionPath);
        yield return version_www;
        if (version_www.error != null)
        {
            Debug.Log("get server version error");
            yield break;
        }
        remotePackVersion = System.Convert.ToInt32(version_www.text);
        Debug.Log("remote pack version:  " + remotePackVersion);
        if (!_ignoreVER && localPackVersion==remotePackVersion)
        {
            Debug.Log("Already latest version..");
            yield break;
        }
        string localIniPath = _externalAssetPackPath + "/packinfo.txt";
        string remoteIniPath = _assetPackServerUrl+"/packinfo.txt";

        try
        {
            string[] localfils = File.ReadAllLines(localIniPath);
            for (int i = 0; i < localfils.Length; i++)
            {
                string[] keyValue = localfils[i].Split('|');
                // Local lines are path|md5|size. A line with fewer fields or a duplicate path
                // throws here, and the catch keeps the entries read so far.
                localDict.Add(keyValue[0], new KeyValuePair<string, string>(keyValue[1], keyValue[2]));
            }
        }
        catch (Exception ex)
        {
            Debug.Log("local packinfo read error :   " + ex.Message);
        }

        WWW pack_www = new WWW(remoteIniPath);
        yield return pack_www;
        if (pack_www.error != null)
        {
            Debug.Log("get server version error");
            yield break;
        }
        string filesText = pack_www.text;
        string[] remoteFiles = filesText.Split('\n');
        for (int i = 0; i < remoteFiles.Length; i++)
        {
            if(string.IsNullOrEmpty(remoteFiles[i]))
            {
                continue;
            }
            string[] keyValue = remoteFiles[i].Split('|');
            // One malformed non-empty remote line ends the coroutine, so UpdateChecked stays
            // false.
            if (keyValue.Length != 3)
            {
                Debug.Log("remote packinfo error");
                Debug.Log("i: "+i+"   "+remoteFiles[i]);
                yield break;
            }
            remoteDict.Add(keyValue[0], new KeyValuePair<string, string>(keyValue[1], keyValue[2]));
        }
        int needDownloadByte = 0;
        // A file is skipped when its remote MD5 matches the local record or the hash of the file
        // on disk. Example: the remote line "/a.ab|abc|100" with the local record "/a.ab|abd|100"
        // and a disk hash other than "abc" queues "{server}/7/a.ab" for remote version 7 and adds
        // 100 bytes.
        foreach (KeyValuePair<string, KeyValuePair<string, string>> fileInfo in remoteDict)
        {
            if (localDict.ContainsKey(fileInfo.Key))
            {
                if (fileInfo.Value.Key == localDict[fileInfo.Key].Key)
                {
                    continue;
                }
            }
            string localFilePath = _externalAssetPackPath + fileInfo.Key;
            if (File.Exists(localFilePath))
            {
                string localMD5 = caculateFileMD5(localFilePath);
                if (localMD5 == fileInfo.Value.Key)
                {
                    continue;
                }
            }
            downloadList.Add(String.Format("{0}/{1}{2}", _assetPackServerUrl, remotePackVersion, fileInfo.Key), localFilePath);
            needDownloadByte += Convert.ToInt32(fileInfo.Value.Value);
        }
        Debug.Log("need download all file byte :"+ needDownloadByte);
        progress.totalCount = downloadList.Count;
        NeedDownloadByte = needDownloadByte;
        UpdateChecked = true; 
    }

    /// <summary>
    /// Static gate that UpdateResPack waits on after building its list, until other code sets it to
    /// true. Nothing here sets it back to false.
    /// </summary>
    public static bool BeginDownload = false;
    /// <summary>
    /// Performs the update. On Android it may first queue a newer apk. It then seeds missing local
    /// records from streaming assets, compares against the server, waits for BeginDownload,
    /// downloads files one by one, and rewrites version.txt and packinfo.txt only after every file
    /// arrives. progress.finish marks a completed update or one found unnecessary; an early error
    /// exit leaves it unset.
    /// </summary>
    public IEnumerator UpdateResPack(CopyProgress progress)
    {
        Dictionary<string, KeyValuePair<string, string>> localDict
            = new Dictionary<string, KeyValuePair<string, string>>();
        Dictionary<string, KeyValuePair<string, string>> remoteDict
            = new Dictionary<string, KeyValuePair<string, string>>();
        Dictionary<string, string> downloadList = new Dictionary<string, string>();
        string apkPath = string.Empty;
        int needDownloadByte = 0;

        // apkInfo.xml has a "platforms" root with one element per platform name. The name here is
        // the part after the first underscore of the EnumPlatform name: an enum name "P_ABC" looks
        // for an element named "ABC".
        if (Application.platform == RuntimePlatform.Android)
        {
            string apkInfoPath = _assetPackServerUrl + "/apkInfo.xml";
            WWW www = new WWW(apkInfoPath);
            yield return www;
            if (www.error != null || !www.isDone)
            {
                Debug.LogError("apk info download error");
                yield break;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(www.text);
            XmlNodeList nodeList = xmlDoc.SelectSingleNode("platforms").ChildNodes;
            string myPlatStr = System.Enum.GetName(typeof(EnumPlatform), SingletonObject<CGameConfig>.GetInst().GetPlatform()).Split('_')[1];
            foreach (XmlElement xe in nodeList)
            {
                if (xe.Name.CompareTo(myPlatStr) == 0)
                {
                    string versionStr = xe.GetAttribute("version");
                    // System.Version compares field by field, so "1.2.10" counts as newer than
                    // "1.2.9".
                    if (new Version(versionStr).CompareTo(new Version(ClientConfig.VERSION_NAME)) > 0)
                    {
                        // download="0" means this coroutine does not fetch the apk itself.
                        // progress.downNew is set and the update ends.
                        if (xe.GetAttribute("download").CompareTo("0") == 0)
                        {
                            //download new apk
                            progress.downNew = true;
                            yield break;
                        }
                        else
                        {
                            apkPath=string.Format("{0}/{1}.apk", _externalAssetPackPath, myPlatStr);
                            downloadList.Add(xe.GetAttribute("url"), apkPath);
                            needDownloadByte += Convert.ToInt32(xe.GetAttribute("byte"));
                        }
                    }
                    // Only the first matching element is examined, whether or not it is newer.
                    break;
                }
            }
            www.Dispose();
        }

        int localPackVersion = 0;
        int remotePackVersion = 0;

        string localVersionPath = _externalAssetPackPath + "/version.txt";
        string remoteVerionPath = _assetPackServerUrl + "/version.txt";
        string internalVersionPath = InternalAssetPackPath + "/version.txt";
        string localVersionStr = string.Empty;

        // Without a persistent version.txt, the bundled one is copied in first, so a first run
        // compares the bundled version with the server's.
        if (File.Exists(localVersionPath))
        {
            localVersionStr = File.ReadAllText(localVersionPath).Trim();
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                WWW www = new WWW(internalVersionPath);
                yield return www;
                if (www.isDone)
                {
                    File.WriteAllBytes(localVersionPath, www.bytes);
                }
                www.Dispose();
                yield return 0;
            }
            else
            {
                File.Copy(internalVersionPath, localVersionPath, true);
            }
            localVersionStr = File.ReadAllText(localVersionPath).Trim();
        }

        localPackVersion = System.Convert.ToInt32(localVersionStr);
        Debug.Log("local pack version:  " + localPackVersion);

        WWW version_www = new WWW(remoteVerionPath);
        yield return version_www;
        if (version_www.error != null)
        {
            Debug.LogError("get server version error");
            yield break;
        }
        remotePackVersion = System.Convert.ToInt32(version_www.text.Trim());
        Debug.Log("remote pack version:  " + remotePackVersion);
        // Files are skipped only when versions match and no apk is queued; a pending apk forces
        // the file comparison as well.
        if (!_ignoreVER && localPackVersion == remotePackVersion && downloadList.Count==0)
        {
            Debug.Log("Already latest version..");
            progress.finish = true;
            yield break;
        }

        string localIniPath = _externalAssetPackPath + "/packinfo.txt";
        string remoteIniPath = _assetPackServerUrl + "/packinfo.txt";
        string internalIniPath = InternalAssetPackPath + "/packinfo.txt";

        string[] localfils;
        // packInfo.txt is seeded from streaming assets in the same way when it is missing.
        if (File.Exists(localIniPath))
        {
            localfils = File.ReadAllLines(localIniPath);
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                WWW www = new WWW(internalIniPath);
                yield return www;
                if (www.isDone)
                {
                    File.WriteAllBytes(localIniPath, www.bytes);
                }
                www.Dispose();
                yield return 0;
            }
            else
            {
                File.Copy(internalIniPath, localIniPath, true);
            }
            localfils = File.ReadAllLines(localIniPath);
        }

        // Unlike in CheckNeedUpdate, this parse has no try, so a malformed local line throws out
        // of the coroutine.
        for (int i = 0; i < localfils.Length; i++)
        {
            string[] keyValue = localfils[i].Split('|');
            localDict.Add(keyValue[0], new KeyValuePair<string, string>(keyValue[1], keyValue[2]));
        }

        WWW pack_www = new WWW(remoteIniPath);
        yield return pack_www;

        if (pack_www.error != null)
        {
            Debug.LogError("get server version error");
            yield break;
        }

        string filesText = pack_www.text;
        string[] remoteFiles = filesText.Split('\n');
        for (int i = 0; i < remoteFiles.Length; i++)
        {
            if (string.IsNullOrEmpty(remoteFiles[i]))
            {
                continue;
            }
            string[] keyValue = remoteFiles[i].Split('|');
            if (keyValue.Length != 3)
            {
                Debug.Log("remote packinfo error");
                Debug.Log("i: " + i + "   " + remoteFiles[i]);
                yield break;
            }

            remoteDict.Add(keyValue[0], new KeyValuePair<string, string>(keyValue[1], keyValue[2]));
        }


        foreach (KeyValuePair<string, KeyValuePair<string, string>> fileInfo in remoteDict)
        {
            if (localDict.ContainsKey(fileInfo.Key))
            {
                if (fileInfo.Value.Key == localDict[fileInfo.Key].Key)
                {
                    continue;
                }
            }
            string localFilePath = _externalAssetPackPath + fileInfo.Key;
            if (File.Exists(localFilePath))
            {
                string localMD5 = caculateFileMD5(localFilePath);
                if (localMD5 == fileInfo.Value.Key)
                {
                    continue;
                }
            }
            downloadList.Add(String.Format("{0}/{1}{2}", _assetPackServerUrl, remotePackVersion, fileInfo.Key), localFilePath);
            needDownloadByte += Convert.ToInt32(fileInfo.Value.Value);
        }
        Debug.Log("need download all file byte :" + needDownloadByte);
        NeedDownloadByte = needDownloadByte;
        progress.totalCount = downloadList.Count;

        // All comparison work is done before this point, so NeedDownloadByte and totalCount can be
        // shown to the user before BeginDownload is set.
        while (!BeginDownload)
        {
            yield return 0;
        }

        // Files download one at a time. The WebClient callbacks set isDownOK and downError, and
        // the coroutine polls them once per frame.
        foreach (KeyValuePair<string, string> downloadInfo in downloadList)
        {
            string path = Path.GetDirectoryName(downloadInfo.Value);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            isDownOK = false;
            downError = null;
            progress.currentFilename = downloadInfo.Value;

            Debug.Log("start download file: " + downloadInfo.Key);
            using (WebClient client = new WebClient())
            {
                // The stopwatch runs from the start of each file so ProgressChanged can log a
                // per-file rate.
                sw.Start();
                currDownFile = downloadInfo.Value;
                client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
                client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadCompleted);
                client.DownloadFileAsync(new Uri(downloadInfo.Key), downloadInfo.Value);
            }
            while (!isDownOK)
            {
                yield return new WaitForEndOfFrame();
            }
            if (downError != null)
            {
                Debug.LogError("download error: " + downError.Message);
                // An error stops the update before the local records are rewritten. The next run
                // rebuilds the list, and files that already arrived are skipped because their disk
                // hash now matches.
                yield break;
            }
            progress.doneCount ++;
        }

        // The server's response bodies are stored as-is, so later runs compare against exactly
        // what was downloaded.
        File.WriteAllBytes(localVersionPath, version_www.bytes);
        File.WriteAllBytes(localIniPath, pack_www.bytes);
        pack_www.Dispose();
        version_www.Dispose();
        Debug.Log("update res finish!!");

        // apkPath is set only on Android when a newer apk was queued. The game installs it and
        // quits after the files are updated.
        if (!String.IsNullOrEmpty(apkPath))
        {
            InstallAPK(apkPath, false);
            SingletonBehaviour<ClientMain>.GetInst().QuitGame();
        }
        progress.finish = true;
    }

    //安装apk
    public bool InstallAPK(string path, bool bReTry)
    {
        try
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            string ACTION_VIEW = intentClass.GetStatic<string>("ACTION_VIEW");
            int FLAG_ACTIVITY_NEW_TASK = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");

            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", ACTION_VIEW);
            AndroidJavaObject javaFileObj = new AndroidJavaObject("java.io.File", path);
            Debug.Log("file:  " + javaFileObj.Call<string>("toString"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", javaFileObj);
            Debug.Log("uri:  " + uriObject.Call<string>("toString"));
            intentObject.Call<AndroidJavaObject>("setDataAndType", uriObject, "application/vnd.android.package-archive");
            if (!bReTry)
            {
                intentObject.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NEW_TASK);
                intentObject.Call<AndroidJavaObject>("setClassName", "com.android.packageinstaller", "com.android.packageinstaller.PackageInstallerActivity");
            }
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            unityActivity.Call("startActivity", intentObject);

            Debug.Log("Install New Apk Ok");
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Error Install APK:" + e.Message + " -- " + e.StackTrace + "  bRetry=" + bReTry);
            return false;
        }
    }

    public string CaculateFileMD5(string path)
    {
        return caculateFileMD5(path);
    }

    /// <summary>
    /// Times the current WebClient download for the rate log. Example: 512000 bytes after 2 s gives
    /// 512000 / 1024 / 2 = 250.00 kb/s.
    /// </summary>
    Stopwatch sw = new Stopwatch();
    private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        Debug.Log(string.Format("{0} kb/s", (e.BytesReceived / 1024d / sw.Elapsed.TotalSeconds).ToString("0.00")));
        // Finishes only when the percentage reaches 100 and the received count equals the
        // announced total. It then resets the stopwatch and releases the polling loop.
        if (e.ProgressPercentage >= 100 && e.BytesReceived==e.TotalBytesToReceive)
        {
            sw.Reset();
            Debug.Log(string.Format("{0} download finish", currDownFile));
            isDownOK = true;
        }
    }

    // Also ends a download that failed or came without a length, which ProgressChanged never sees
    // reach its total.
    private void DownloadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        downError = e.Error;
        isDownOK = true;
    }

    /// <summary>
    /// Shared between the UpdateResPack coroutine and the WebClient callbacks. Both reset isDownOK
    /// and downError before each file.
    /// </summary>
    string currDownFile = null;
    bool isDownOK = false;
    Exception downError = null;

    /// <summary>
    /// Returns the 16-byte MD5 as 32 lowercase hex characters, or an empty string when the file is
    /// missing, which does not match any non-empty remote MD5.
    /// </summary>
    private string caculateFileMD5(string path)
    {
        if (File.Exists(path))
        {
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retValue = md5.ComputeHash(file);
            file.Close();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retValue.Length; i++)
            {
                sb.Append(retValue[i].ToString("x2"));
            }
            return sb.ToString();
        }

        return string.Empty;
    }
    /// <summary>
    /// A null stream gives version 0 and leaves the dictionary unchanged. An unparsable PackVersion
    /// is logged and counts as 0. A missing PackVersion node, an asset without Name or MD5, or a
    /// duplicate Name throws to the caller, which the check thread turns into CHECK_FAILED.
    /// </summary>
    private int parsePackInfo(Stream readStream, Dictionary<string, string> dict)
    {
        // <?xml version='1.0' encoding='UTF-8'?>
        // <Pack>
        // <PackName>xxx</PackName>
        // <PackVersion>0</PackVersion>
        // <Assets>
        // <Asset>
        // <Name>123.xml</Name>
        // <MD5>123ASD19s8d12c</MD5>
        // </Asset>
        // <Asset>
        // <Name>321.xml</Name>
        // <MD5>fdwvUIONsdiciNw12</MD5>
        // </Asset>
        // </Assets> 
        // </Pack>

        int packVersion = 0;

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        if (readStream != null)
        {
            doc.Load(readStream);

            XmlNode versionNode = doc.SelectSingleNode("/Pack/PackVersion");
            string versionStr = versionNode.InnerText;
            try
            {
                packVersion = int.Parse(versionStr);
            }
            catch (Exception e)
            {
                packVersion = 0;
                DebugLogException(e);
                //it should never happen
            }
            XmlNodeList assetNodeList = doc.SelectNodes("/Pack/Assets/Asset");
            string name;
            string md5;
            foreach (XmlNode assetNode in assetNodeList)
            {
                name = assetNode.SelectSingleNode("Name").InnerText;
                md5 = assetNode.SelectSingleNode("MD5").InnerText;
                dict.Add(name, md5);
            }

            readStream.Close();
        }

        return packVersion;
    }

    /// <summary>
    /// A null path or dictionary gives 0. A missing file or one that fails to open is logged and
    /// handed on as a null stream, so it counts as an empty version-0 pack.
    /// </summary>
    private int loadPackInfo(string path, Dictionary<string, string> dict)
    {
        if (dict == null || path == null)
        {
            return 0;
        }

        Stream readStream = null;
        try
        {
            if (File.Exists(path))
            {
                readStream = new FileStream(path, FileMode.Open);
            }
        }
        catch (Exception e)
        {
            DebugLogException(e);
        }

        return parsePackInfo(readStream, dict);
    }

    /// <summary>
    /// Waits in a busy loop on the calling thread until the WWW request is done, copying its
    /// progress out. It then writes the bytes to localPath and returns false after logging any
    /// exception.
    /// </summary>
    private bool wwwDownloadFile(string remoteUrl, string localPath, ref float progress)
    {
        try
        {
            WWW www = new WWW(remoteUrl);
            while (!www.isDone)
            {
                progress = www.progress;
            }
            progress = www.progress;
            byte[] bytes = www.bytes;
            File.WriteAllBytes(localPath, bytes);
            www.Dispose();
            return true;
        }
        catch (Exception e)
        {
            DebugLogException(e);
        }

        return false;
    }

    /// <summary>
    /// Creates the target directory and truncates or creates the local file before sending the
    /// request. It then copies the response in 1024-byte chunks, adding each chunk to downLoadBytes
    /// through the ref so callers can watch progress. Any exception is logged and returns false.
    /// </summary>
    private bool ftpDownloadFile(string ftpUrl, string localPath, ref long downLoadBytes)
    {
        try
        {
            //create dir
            if (!Directory.Exists(Path.GetDirectoryName(localPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            }

            FileStream writeStream = new FileStream(localPath, FileMode.Create);

            FtpWebRequest request = WebRequest.Create(ftpUrl) as FtpWebRequest;
            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.UseBinary = true;
            request.Credentials = _assetPackServerCredential;


            FtpWebResponse response = request.GetResponse() as FtpWebResponse;

            Stream readStream = response.GetResponseStream();

            int bufferSize = 1024;
            int readCount;
            byte[] buffer = new byte[bufferSize];

            readCount = readStream.Read(buffer, 0, bufferSize);
            while (readCount > 0)
            {
                writeStream.Write(buffer, 0, readCount);
                downLoadBytes += readCount;
                readCount = readStream.Read(buffer, 0, bufferSize);
            }

            readStream.Close();
            writeStream.Close();

            response.Close();

            return true;

        }
        catch (Exception e)
        {
            DebugLogException(e);
        }

        return false;
    }

    /// <summary>
    /// Asks the FTP server for the file's size and returns the response's ContentLength, or 0 after
    /// logging when the request fails.
    /// </summary>
    private long ftpGetFileSize(string ftpUrl)
    {
        long fileSize = 0;
        try
        {
            FtpWebRequest request = WebRequest.Create(ftpUrl) as FtpWebRequest;
            request.Method = WebRequestMethods.Ftp.GetFileSize;
            request.UseBinary = true;
            request.Credentials = _assetPackServerCredential;


            FtpWebResponse response = request.GetResponse() as FtpWebResponse;

            fileSize = response.ContentLength;

            response.Close();

            return fileSize;

        }
        catch (Exception e)
        {
            fileSize = 0;
            DebugLogException(e);
        }

        return fileSize;
    }

    /// <summary>
    /// Logs the message and stack trace as an ordinary log entry, not as an error.
    /// </summary>
    private void DebugLogException(Exception ex)
    {
        UnityEngine.Debug.Log("[Exception Occurred]:" + ex.Message + "\r\n" + "[Stack Trace]:\r\n" + ex.StackTrace);
    }

}
