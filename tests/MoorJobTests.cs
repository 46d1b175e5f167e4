using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The wasteland (its stages, chests and restarts) and the activity dungeons (a tier's battle and
// reward), played through the host's hand against the stand-in server of this domain.
public class MoorJobTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0);
    readonly System.Collections.Generic.List<string> m_log = new System.Collections.Generic.List<string>();
    readonly string m_data = Path.Combine(Path.GetTempPath(), "moor-jobs-" + Guid.NewGuid().ToString("N"));

    public MoorJobTests() { m_server.Log = line => { lock (m_log) m_log.Add(line); }; m_server.LoadPlayerConfig(EngineHost.AssetsPath); m_server.Start(); }

    public void Dispose() { m_server.Stop(); }

    // A new role in the home town, the first-recharge window it meets there closed.
    Role Enter(Game game)
    {
        ulong player = game.MakeRole("Hero");
        Assert.True(game.Driver.ClickWhen("(Button)Next", 10), "no first-recharge window");
        return m_server.GetAccounts().SelectMany(a => a.Roles).Single(r => r.PlayerId == player);
    }

    // The battle entered, fought on its own until it ends.
    static void Fight(Game game, string end)
    {
        Assert.True(game.Driver.WaitFor("(Button)auto", 30), "no battle");
        game.Driver.Run(3);
        Assert.True(game.Driver.ClickWhen("(Button)auto", 1));
        Assert.True(game.Driver.WaitFor(end, 90), "the battle didn't end");
    }

    [Fact]
    public void AWastelandStageWonOpensItsChestAndTheNextStage()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            Assert.True(game.Driver.ClickWhen("(Button)activity", 10) && game.Driver.ClickWhen("(Toggle)everyday", 10), "no daily targets");
            Assert.True(game.Driver.Shows("(Label)achievementtitle: Wasteland", 10), "no wasteland target");
            game.Driver.Run(1);   // the rows come in before they take a click
            Assert.True(game.Driver.ClickWhen("(Button)goto#3", 1));
            Assert.True(game.Driver.ClickWhen("(Button)openlevel", 10), "no wasteland");
            Fight(game, "(Button)quit");
            Assert.True(game.Until(() => role.WildDone == 1), "the stage wasn't won");
            Assert.Equal(96, role.Vigor);
            Assert.True(game.Driver.ClickWhen("(Button)quit", 1));
            Assert.True(game.Driver.ClickWhen("(Button)openbox", 30), "the wasteland didn't reopen");
            Assert.True(game.Driver.Shows("(Label)awardnum: x40", 10), "the chest's experience isn't shown");
            Assert.Equal(GameServer.WildFirstStage + 1, role.WildStage);
            Assert.Equal(1100u, role.Gold);
            Assert.Equal(40u, role.Exp);
            Assert.Equal(1u, role.TodayCounts[GameServer.AchieveWildWon]);
        }
    }

    [Fact]
    public void AnActivityTierWonIsRewardedOnce()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            Assert.True(game.Driver.ClickWhen("(Button)huodong", 10));
            Assert.True(game.Driver.Shows("(Label)huodongdone: Done: 0/1", 10));
            Assert.True(game.Driver.ClickWhen("(Button)enter", 10));
            Fight(game, "(Button)getreward");
            Assert.True(game.Driver.Shows("(Label)huodongdone: Done: 1/1", 10));
            lock (m_log) Assert.Contains(m_log, l => l.Contains("battle EnumBattleOper_Activity 15000001 stars 0 -> 1100"));
            Assert.True(game.Driver.ClickWhen("(Button)getreward", 1));
            Assert.True(game.Driver.Shows("(Label)goldvalue: 1380", 10), "the reward's gold isn't shown");   // 80 the battle, 300 the tier
            Assert.Equal(1u, role.HuodongClaims[1]);
            Assert.Equal(95, role.Vigor);
            Assert.False(game.Driver.Shows("button (Button)getreward", 1));
        }
    }

    // Requests sent as the game's managers send them, which its screens don't where they know better.
    static MoorManager Moor { get { return SingletonObject<MoorManager>.GetInst(); } }
    static bool OpenChest() { Moor.OnOpenBox(); return true; }
    static bool ChallengeStage3() { Moor.battleID = GameServer.WildFirstStage + 2; return true; }
    static bool Restart() { Moor.OnRefreshChanglle(); return true; }
    static bool ClaimTier1() { SingletonObject<HuodongManager>.GetInst().onC2RRequestGetReward(1); return true; }

    // A chest before its fight is won, a stage not reached, a second restart today, an activity
    // tier before its battle is won or claimed again: the server refuses each with the game's code.
    [Fact]
    public void WastelandAndActivityRequestsAreRefusedWithoutTheirCondition()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Role role = Enter(game);
            Assert.True(game.Driver.Until(OpenChest, 0) && game.Driver.Shows("HUDText: Win the stage's fight first.", 10));
            Assert.True(game.Driver.Until(ChallengeStage3, 0) && game.Driver.Shows("HUDText: That stage is not open yet.", 10));
            Assert.True(game.Driver.Until(Restart, 0) && game.Until(() => role.WildRestarts == 0));
            Assert.True(game.Driver.Until(Restart, 0) && game.Driver.Shows("HUDText: No restarts left today.", 10));
            Assert.Equal(100, role.Vigor);

            Assert.True(game.Driver.Until(ClaimTier1, 0) && game.Driver.Shows("HUDText: The conditions for this reward are not met.", 10));
            role.Counts[15000001] = 1;   // its battle won
            role.HuodongClaims[1] = 1;
            Assert.True(game.Driver.Until(ClaimTier1, 0) && game.Driver.Shows("HUDText: Already claimed.", 10));
            Assert.Equal(1000u, role.Gold);
        }
    }
}
