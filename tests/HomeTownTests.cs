using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The home town's NPCs and quests, played through the host's hand against the stand-in server. The
// checks that run in the game's domain are static methods (their delegates cross the domains).
public class HomeTownTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0);
    readonly List<string> m_log = new List<string>();
    readonly string m_data = Path.Combine(Path.GetTempPath(), "home-town-" + Guid.NewGuid().ToString("N"));

    public HomeTownTests()
    {
        m_server.Log = line => { lock (m_log) m_log.Add(line); };
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    public void Dispose()
    {
        m_server.Stop();
    }

    [Fact]
    public void TheSmeltButtonWalksThePlayerToTheSmithWhoOpensTheSmithy()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            EnterTown(game);
            Assert.False(game.Driver.Until(SmithyOpen, 0));
            Assert.True(game.Driver.ClickWhen("(Button)smelt", 5));
            Assert.True(game.Driver.Until(NearTheSmith, 15), "the player did not walk to the smith");
            Assert.True(game.Driver.Until(SmithyOpen, 1), "the smith's feature was not opened");
        }
    }

    [Fact]
    public void AQuestHandedInAtItsNpcShowsTheServersNextQuestOnTheTaskLine()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            EnterTown(game);
            Assert.True(game.Driver.ClickWhen("(Button)maintask", 5));
            Assert.True(game.Driver.Until(DialogueOpen, 15), "no dialogue at the elder");
            Assert.Equal("Elder", game.Driver.Text("(Sprite)namedi/(Label)npcname"));
            Assert.True(game.Driver.Shows("(Label)num: x100", 1) && game.Driver.Shows("(Label)num: x10" + Environment.NewLine, 0), "the quest's award is not shown");
            Assert.True(game.Driver.Until(Tap, 0));
            Assert.True(game.Driver.Until(SecondQuestOnTheTaskLine, 10), "the next quest is not on the task line");
            Role role = m_server.GetAccounts().Single().Roles.Single();
            Assert.Equal(2u, role.QuestId);
            Assert.Equal(1100u, role.Gold);
        }
    }

    [Fact]
    public void AStageQuestIsNotHandedInBeforeItsStageIsWonAndIsAfter()
    {
        m_server.NewRoleQuest = 3;
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            EnterTown(game);
            // At its NPC the quest is told, and the tap closes the dialogue without handing it in.
            Assert.True(game.Driver.ClickWhen("(Button)jiuguan", 5));
            Assert.True(game.Driver.Until(DialogueOpen, 15), "no dialogue at the innkeeper");
            Assert.True(game.Driver.Until(Tap, 0));
            Assert.True(game.Driver.Until(DialogueClosed, 2));
            lock (m_log) Assert.DoesNotContain(m_log, l => l.Contains("hands in quest"));

            // Handed in all the same, the server refuses it: not finished (902).
            Assert.True(game.Driver.Until(HandIn, 0));
            game.Driver.Until(Never, 2);
            lock (m_log) Assert.Contains(m_log, l => l.EndsWith("hands in quest 3 -> 902, quest now 3"));
            Assert.Equal(1000u, m_server.GetAccounts().Single().Roles.Single().Gold);

            // The task line hands the player to the quest's stage on the chapter map; won, the
            // quest is handed in at the innkeeper and the next is on the task line.
            Assert.True(game.Driver.ClickWhen("(Button)maintask", 5));
            Assert.True(game.Driver.Until(SentToTheQuestStage, 2));
            WinTheQuestStage(game, "(Button)levelbutton");
            Assert.True(game.Driver.ClickWhen("(Button)jiuguan", 30));
            Assert.True(game.Driver.Until(DialogueOpen, 15) && game.Driver.Until(Tap, 0));
            Assert.True(game.Driver.Shows("(Label)taskname: The cliffs", 10), "quest 3 not handed in");

            // The table's last quest, won and handed in at the elder, stays the role's quest and
            // is paid once.
            Assert.True(game.Driver.ClickWhen("(Button)maintask", 5));
            WinTheQuestStage(game, "(Button)levelbutton#2");
            Assert.True(game.Driver.ClickWhen("(Button)maintask", 30));
            Assert.True(game.Driver.Until(DialogueOpen, 15) && game.Driver.Until(Tap, 0));
            game.Driver.Until(Never, 2);
            Role role = m_server.GetAccounts().Single().Roles.Single();
            uint gold = role.Gold;
            Assert.True(game.Driver.Until(HandIn, 0));
            game.Driver.Until(Never, 2);
            lock (m_log) Assert.Contains(m_log, l => l.EndsWith("hands in quest 4 -> 900, quest now 4"));
            lock (m_log) Assert.Contains(m_log, l => l.EndsWith("hands in quest 4 -> 903, quest now 4"));
            Assert.Equal(gold, role.Gold);
        }
        // The next start's home screen still shows it on the task line.
        using (Game again = new Game(m_server.Port, m_data, null))
        {
            Assert.True(again.Driver.ClickWhen("(Button)start", 30) && again.Driver.ClickWhen("(Button)jinruyouxi", 30));
            Assert.True(again.Driver.InHome(30));
            Assert.True(again.Driver.Shows("(Label)taskname: The cliffs", 10), "no task line");
        }
    }

    // From the level map the task opened, the quest's level won on auto and back to the town.
    internal static void WinTheQuestStage(Game game, string level)
    {
        Assert.True(game.Driver.ClickWhen(level, 10), "no level map");
        Assert.True(game.Driver.ClickWhen("(Button)level", 10));
        Assert.True(game.Driver.WaitFor("(Button)auto", 30), "no battle");
        game.Driver.Run(3);
        Assert.True(game.Driver.ClickWhen("(Button)auto", 1));
        Assert.True(game.Driver.WaitFor("(Button)continue", 60), "no result");
        game.Driver.Run(5);   // the result counts up
        Assert.True(game.Driver.ClickWhen("(Button)continue", 1) && game.Driver.ClickWhen("(Button)zhucheng", 10));
    }

    static void EnterTown(Game game)
    {
        game.MakeRole("Hero");
        Assert.True(game.Driver.Until(PlayerInTown, 10), "no player in the town");
    }

    // The smithy's window shows its way to synthesis.
    static bool SmithyOpen() { return Host.Find("panel_ui_smithy/(Button)5smeltequip") != null; }
    static bool DialogueOpen() { return Host.Find("panel_ui_task") != null; }
    static bool DialogueClosed() { return !DialogueOpen(); }
    static bool PlayerInTown() { return SingletonObject<CPlayer>.GetInst().gameObject != null; }
    static bool SentToTheQuestStage() { return SingletonObject<NpcTaskManager>.GetInst().levelID == 10020101; }
    static bool Tap() { EasyTouch.RaiseTouch(new Vector2(500, 300)); return true; }
    static bool Never() { return false; }
    static bool HandIn() { SingletonObject<NpcTaskManager>.GetInst().CheckForSubmit(); return true; }

    static bool NearTheSmith()
    {
        Vector3 smith = SingletonObject<CStaticDownload<CHomeNPCLoader>>.GetInst().GetStaticInfo(15000001).position;
        return Common.GetHorizontalDis(smith, SingletonObject<CPlayer>.GetInst().avatarPosition) <= 4f;
    }

    static bool SecondQuestOnTheTaskLine()
    {
        GameObject line = Host.Find("(Label)taskname");
        return SingletonObject<CPlayer>.GetInst().CurQuestID == 2 && line != null && line.GetComponent<UILabel>().text.StartsWith("The smith's fire");
    }
}
