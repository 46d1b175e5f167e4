/*
 * Checks how CStaticDownload<CGUITextLoader> turns table text into rows keyed by their first
 * column, and how LoadHelp delivers a table file from EngineHost.AssetsPath. Texts is one
 * singleton shared by these tests, so each test loads its own rows first and relies on a load
 * replacing what came before.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TableLoadingTests
{
    static CStaticDownload<CGUITextLoader> Texts
    {
        // Every call returns the same singleton, so rows loaded in one test are still there for
        // the next until a load replaces them.
        get { return SingletonObject<CStaticDownload<CGUITextLoader>>.GetInst(); }
    }

    [Fact]
    public void RowsAreFoundByTheirKeyAndALaterRowReplacesAnEarlierOne()
    {
        // Rows are tab-separated with the key first; the third row reuses 9100001.
        Texts.LoadCompleted("9100001\tHello\n9100002\tWorld\n9100001\tAgain");

        // Three rows leave two keys, because the repeated key replaced the first row.
        Assert.Equal(2, Texts.GetDict().Count);
        Assert.Equal("World", Texts.GetStaticInfo(9100002).GetSimpleChinese());
        Assert.Equal("Again", Texts.GetStaticInfo(9100001).GetSimpleChinese());
        // A key not in the table gives null rather than throwing.
        Assert.Null(Texts.GetStaticInfo(9100003));
    }

    [Fact]
    public void CommentsEmptyLinesAndRowsWithoutAKeyAreLeftOut()
    {
        // A line starting with '#', an empty line and a row starting with a tab are all dropped,
        // which leaves one row.
        Texts.LoadCompleted("#9100001\tcomment\r\n\r\n\tno key\r\n9100004\tkept\r\n");

        Assert.Single(Texts.GetDict());
        Assert.Null(Texts.GetStaticInfo(9100001));
        // the line ends are not part of the last column
        Assert.Equal("kept", Texts.GetStaticInfo(9100004).GetSimpleChinese());
    }

    [Fact]
    public void AReloadRefillsTheSameDictionary()
    {
        // LoadCompleted returns the dictionary it filled.
        var first = Texts.LoadCompleted("9100001\told");
        var second = Texts.LoadCompleted("9100005\tnew");

        Assert.Same(first, second);
        Assert.Same(first, Texts.GetDict());
        // The reload cleared the old rows before adding the new one.
        Assert.False(second.ContainsKey(9100001));
        Assert.Equal("new", Texts.GetStaticInfo(9100005).GetSimpleChinese());
    }

    [Fact]
    public void ATableFileArrivesThroughLoadHelpAsItsText()
    {
        // The assets path is swapped for a temp folder and restored in finally, because it is
        // shared static state.
        string oldAssets = EngineHost.AssetsPath;
        string assets = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(assets, "resources/staticdata"));
        File.WriteAllText(Path.Combine(assets, "resources/staticdata/guitext.unity3d"), "9100006\tfrom file\n");
        try
        {
            EngineHost.AssetsPath = assets;
            string interim = null;
            UnityEngine.Object asset = null;
            // The callback gets the interim name and the loaded object.
            LoadHelp.LoadObject("guitext.unity3d", "resources/staticdata/guitext.unity3d", ThreadPriority.High,
                delegate (string i, UnityEngine.Object a) { interim = i; asset = a; });

            // queued until the loader is pumped
            Assert.True(LoadHelp.IsSomethingInLoading());
            Assert.Null(interim);
            LoadHelp.Update();

            Assert.False(LoadHelp.IsSomethingInLoading());
            Assert.Equal("guitext.unity3d", interim);
            // The asset is a FileStreamHolder whose content is the file's text, and that text is
            // fed to the table the same way as the strings above.
            FileStreamHolder holder = Assert.IsType<FileStreamHolder>(asset);
            Texts.LoadCompleted(holder.content);
            Assert.Equal("from file", Texts.GetStaticInfo(9100006).GetSimpleChinese());
        }
        finally
        {
            EngineHost.AssetsPath = oldAssets;
            Directory.Delete(assets, true);
        }
    }
}
