using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The new player's way in, played through the host's hand against the stand-in server of this
// domain: a role made at chapter 0 fights the teaching battle, then enters the home town and
// wins the Shore.
public class GuideJobTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0) { Log = null, NewRoleChapter = 0 };
    readonly string m_data = Path.Combine(Path.GetTempPath(), "guide-jobs-" + Guid.NewGuid().ToString("N"));

    public GuideJobTests()
    {
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    public void Dispose()
    {
        m_server.Stop();
    }

    [Fact]
    public void ANewRoleFightsTheTeachingBattleThenEntersTheHomeTown()
    {
        m_server.NewRoleQuest = 3;   // on the stage quest, free to fight the levels
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Assert.True(game.Driver.ClickWhen("(Button)start", 30));
            Assert.True(game.Driver.ClickWhen("(Button)jinruyouxi", 30));
            Assert.True(game.Driver.WaitFor("(Input)shurukuang", 10) && game.Driver.Type("(Input)shurukuang", "Hero"));
            Assert.True(game.Driver.ClickWhen("(Button)queding", 10));
            Assert.True(game.Driver.ClickWhen("(Button)Next", 30), "no intro");
            Role role = m_server.GetAccounts().Single().Roles.Single();
            Assert.Equal(0, role.Chapter);
            // the opening story, a tap a line; the battle's steps: a tap walks the role into the
            // region that lets the enemies come, then "Tap the enemy to attack it.", a tap: the
            // battle waits for each; the second wave, the chief, comes when the first is down
            Assert.True(game.Driver.Shows("Where am I? The shore is full of goblins.", 10), "no story");
            for (int i = 0; i < 10 && (bool)game.Driver.Call(() => CBaseStory.IsInGameStory || SingletonObject<NewBieGuidManager>.GetInst().guidId != 10003); i++)
            {
                game.Driver.Touch(500, 300);
                game.Driver.Run(1);
            }
            Assert.Equal(10003u, (uint)game.Driver.Call(() => SingletonObject<NewBieGuidManager>.GetInst().guidId));
            // the second wave stops the fight with a finger on the bar's first skill (the new role's
            // Whirlwind, the server's skill list); its tap casts it and the fight goes on
            for (int i = 0; i < 30 && !game.Driver.WaitFor("(Button)Skill1(Clone)", 0.1f); i++) game.Driver.ClickWhen("(Button)Attack", 1);
            Assert.True(game.Driver.ClickWhen("(Button)Skill1(Clone)", 1), "no finger on the skill");
            game.Driver.Run(0.2f);
            Assert.True((bool)game.Driver.Call(() => SingletonObject<Avatar>.GetInst().IsInCD(6100002)), "the skill wasn't cast");
            for (int i = 0; i < 30 && !game.Driver.InHome(1); i++) game.Driver.ClickWhen("(Button)Attack", 1);
            Assert.True(game.Driver.InHome(1), "no home town");
            // the server moved the role on to chapter 1 and told the client so
            Assert.Equal(1, role.Chapter);
            Assert.Equal(1u, (uint)game.Driver.Call(() => SingletonObject<CPlayer>.GetInst().GetCurChapter()));

            // a friend's help opens once the Shore is won (the open table): until then its button
            // tells so; the home screen after the win shows the feature's banner, a tap puts it away
            Assert.True(game.Driver.ClickWhen("(Button)battlepve", 10));
            Assert.True(game.Driver.WaitFor("(Button)fanhui", 10), "no world map");
            game.Driver.Touch(200, 300);
            Assert.True(game.Driver.ClickWhen("(Button)levelbutton", 20), "no level map");
            Assert.True(game.Driver.ClickWhen("(Button)friend", 10));
            Assert.True(game.Driver.Shows("Clear the Shore to call a friend's help.", 5));
            Assert.True(game.Driver.ClickWhen("(Button)level", 10));
            Assert.True(game.Driver.ClickWhen("(Button)auto", 30), "no battle");
            Assert.True(game.Driver.ClickWhen("(Button)continue", 60), "no result");
            Assert.True(game.Driver.ClickWhen("(Button)zhucheng", 10));
            Assert.True(game.Driver.WaitFor("(Label)opened", 10), "no banner");
            Assert.Equal("Friend help", game.Driver.Text("(Label)opened"));
            game.Driver.Run(1.5f);
            Assert.True(game.Driver.ClickWhen("battleguide/mask", 1));
            Assert.True(game.Driver.Until(() => Host.Find("(Label)opened") == null, 5), "the banner stays");
        }
    }

    // The first home screen's guide (its finger on the quest button) follows the battle's guide
    // (step 1): it is shown once, its step saved by the server, and not shown again at the next
    // entry.
    [Fact]
    public void TheHomeGuideIsSavedAndNotShownAgain()
    {
        m_server.NewRoleChapter = 1;
        using (Game first = new Game(m_server.Port, m_data, null))
            first.MakeRole("Hero");
        Role role = m_server.GetAccounts().Single().Roles.Single();
        role.GuideStep = (uint)eGuideType.BattleGuide;
        using (Game second = new Game(m_server.Port, m_data, null))
        {
            Assert.True(second.Driver.ClickWhen("(Button)start", 30));
            Assert.True(second.Driver.ClickWhen("(Button)jinruyouxi", 30));
            Assert.True(second.Driver.InHome(30));
            Assert.True(second.Driver.WaitFor("(Button)maintask(Clone)", 10), "no finger on the quest button");
            Assert.Equal((uint)eGuideType.FirstHomeMain, role.GuideStep);
        }
        using (Game third = new Game(m_server.Port, m_data, null))
        {
            Assert.True(third.Driver.ClickWhen("(Button)start", 30));
            Assert.True(third.Driver.ClickWhen("(Button)jinruyouxi", 30));
            Assert.True(third.Driver.InHome(30));
            Assert.False(third.Driver.WaitFor("(Button)maintask(Clone)", 3), "the guide again");
            Assert.Equal((uint)eGuideType.FirstHomeMain, role.GuideStep);
        }
    }
}
