/// <summary>
/// A static table as LoadHelp delivers it: the whole text of the table file, one row a line with
/// tab-separated columns, for CStaticDownload&lt;T&gt;.LoadCompleted to parse.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class FileStreamHolder : UnityEngine.Object
{
    public string content;

    public FileStreamHolder(string text)
    {
        content = text;
    }
}
