/*
 * Checks three small layers of the game without a server. These are how CSkillLoader reads a table
 * row (the key from column 0, flags, and $-separated lists), whether protocol messages read back
 * exactly what they wrote, and whether a Timer expires only once enough frame time has passed.
 */
using System.IO;
using Protocol;
using Xunit;

// The game keeps its state in static singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableRowTests
{
    /// <summary>
    /// Every cell starts as "0" and only the listed columns are overwritten, so a row can set just
    /// the columns a test checks.
    /// </summary>
    static string[] Row(int width, params (int col, string val)[] cells)
    {
        var row = new string[width];
        for (int i = 0; i < width; i++) row[i] = "0";
        foreach (var c in cells) row[c.col] = c.val;
        return row;
    }

    [Fact]
    public void KeyComesFromColumnZeroAndAnEmptyKeyIsRefused()
    {
        var skill = new CSkillLoader();
        Assert.True(skill.isUpdateAttribute(Row(30, (0, "1001"), (1, "Slash"))));
        Assert.Equal(1001u, skill.GetKey());
        Assert.Equal("Slash", skill.GetSkillName());

        // A row whose column 0 is empty is refused: isUpdateAttribute returns false.
        Assert.False(new CSkillLoader().isUpdateAttribute(Row(30, (0, ""))));
    }

    [Fact]
    public void ZeroIsFalseAndAnyOtherTextIsTrue()
    {
        var off = new CSkillLoader();
        off.isUpdateAttribute(Row(30, (0, "1")));
        // Column 16 holds "0" here, which gives false.
        Assert.False(off.IsInitCD());

        var on = new CSkillLoader();
        // An empty cell counts as true, because only the text "0" is false.
        on.isUpdateAttribute(Row(30, (0, "1"), (16, "")));
        Assert.True(on.IsInitCD());
    }

    [Fact]
    public void DollarSeparatedListsGiveEachItem()
    {
        var skill = new CSkillLoader();
        skill.isUpdateAttribute(Row(30, (0, "1"), (22, "7$8$x")));
        // "7$8$x" gives 7, 8 and 0: an entry that is not a number becomes 0 and still keeps its
        // place.
        Assert.Equal(new uint[] { 7, 8, 0 }, skill.GetTargetScripts());
    }
}

public class ProtocolRoundTripTests
{
    static T RoundTrip<T>(CBaseMsg msg) where T : CBaseMsg, new()
    {
        var ms = new MemoryStream();
        msg.Write(new BinaryWriter(ms));
        ms.Position = 0;
        var back = new T();
        back.Read(new BinaryReader(ms));
        // The reader must stop exactly at the end of what was written, so a field written but not
        // read, or the other way round, fails the test.
        Assert.Equal(ms.Length, ms.Position);
        return back;
    }

    [Fact]
    public void RoleListComesBackWithItsStringsAndTheFieldAfterTheList()
    {
        var msg = new G2CQueryRoleResult { uiResult = 1035, uiLastLoginId = 2, uiPhoneNumber = 13800000000 };
        msg.avatarList.Add(new Protocol.Avatar { uiAccountId = 9, uiPlayerId = 77, uiPlayerLevel = 12, uiPlayerJob = 11000002, strPlayerName = "勇者" });
        // The second avatar has an empty name, to check that a zero-length string also reads back.
        msg.avatarList.Add(new Protocol.Avatar { uiPlayerId = 78, strPlayerName = "" });

        var back = RoundTrip<G2CQueryRoleResult>(msg);

        Assert.Equal(1035, back.uiResult);
        Assert.Equal(2u, back.uiLastLoginId);
        Assert.Equal(13800000000ul, back.uiPhoneNumber);
        Assert.Equal(2, back.avatarList.Count);
        Assert.Equal(77ul, back.avatarList[0].uiPlayerId);
        Assert.Equal(12, back.avatarList[0].uiPlayerLevel);
        Assert.Equal("勇者", back.avatarList[0].strPlayerName);
        Assert.Equal("", back.avatarList[1].strPlayerName);
    }

    [Fact]
    public void ChatStringsWrittenWithoutTheEncodingFlagReadBack()
    {
        var back = RoundTrip<G2CSendPublicChat>(new G2CSendPublicChat { szPlayerName = "Ann", uiAccountID = 5, szContent = "hi 你好" });
        Assert.Equal("Ann", back.szPlayerName);
        Assert.Equal(5ul, back.uiAccountID);
        Assert.Equal("hi 你好", back.szContent);
    }
}

public class TimerTests
{
    [Fact]
    public void ExpiresAfterItsTimeAndNotBefore()
    {
        var timer = new Timer();
        timer.SetTimer(1f);
        // After 0.6 of a 1-second timer it has not expired; the second 0.6 brings the total to
        // 1.2, past its time.
        TimerEx.UpdateTimeFrame(0.6f);
        Assert.False(timer.IsExpired());
        TimerEx.UpdateTimeFrame(0.6f);
        Assert.True(timer.IsExpired());
    }
}
