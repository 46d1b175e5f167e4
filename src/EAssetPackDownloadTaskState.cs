/// <summary>
/// Lists the states of an asset pack download task, from creation through checking and downloading
/// to done or a failure.
/// </summary>
public enum EAssetPackDownloadTaskState
{
    CREATED,
    WAITING,
    CHECKING,
    CHECKED,
    CHECK_FAILED,
    DOWNLOADING,
    DOWNLOAD_FAILED,
    DONE,
    INVALID,
}
