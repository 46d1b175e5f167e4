/// <summary>
/// Loading progress None, AddUrl, Loading and Completed, valued 0 to 3.
/// </summary>
public enum eLoadingState
{
    None,
    AddUrl,
    Loading,
    Completed
}
