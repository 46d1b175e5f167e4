using System;
using System.IO;
using System.Linq;
using Protocol;
using StandIn;
using UnityEngine;
using Xunit;

// The convoy at sea and reiki gathering against the stand-in server of this domain: a ship refreshed
// and sailed, plundered by another role, paid at its end; an island gathered; the refusals. Runs
// end when the test says (GameServer.EndRunIn), not after the convoy table's minutes.
public class ConvoyJobTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0) { Log = null };
    readonly string m_data = Path.Combine(Path.GetTempPath(), "convoy-" + Guid.NewGuid().ToString("N"));

    public ConvoyJobTests()
    {
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    public void Dispose() { m_server.Stop(); }

    Role RoleOf(ulong playerId) { return m_server.GetAccounts().SelectMany(a => a.Roles).Single(r => r.PlayerId == playerId); }

    static void Click(Game game, params string[] steps)
    {
        foreach (string step in steps) Assert.True(game.Driver.ClickWhen(step, 10), step);
    }

    [Fact]
    public void ARefreshedShipSailsIsPlunderedAndPaysWhatIsLeft()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        using (Game bob = new Game(m_server.Port, m_data + "-b", null))
        {
            ulong aliceId = alice.MakeRole("Alice");
            ulong bobId = bob.MakeRole("Bob");
            Role a = RoleOf(aliceId), b = RoleOf(bobId);
            // The sampan (row 1) refreshed to the junk (row 2) for 100 gold, then started.
            Click(alice, "(Button)husong", "(Button)convoy", "(Button)fresh");
            Assert.True(alice.Driver.Shows("(Label)coinnum: x300", 10), "not the junk's gold");
            Assert.Equal(900u, a.Gold);
            Click(alice, "(Button)startconvoy");
            Assert.True(alice.Driver.Shows("Convoy runs left: 9/10", 10), "no run started");

            // Bob, back in at level 60, taps Alice's ship (the sea lists other roles' ships first)
            // and wins the plunder fight: a tenth of the junk's 300 gold is his, and Alice is told.
            b.Level = 60;
            Click(bob, "(Button)systemset", "(Button)changerole", "(Button)jinruyouxi");
            Assert.True(bob.Driver.InHome(30), "Bob not back");
            Click(bob, "(Button)husong");
            Assert.True(bob.Driver.WaitFor("ship0", 10) && bob.Driver.TouchObject("ship0"), "no ship at sea");
            Assert.True(bob.Driver.Shows("(Label)playername: Alice", 10), "not Alice's ship");
            Click(bob, "(Button)plunter");
            Assert.True(bob.Driver.Until(() => SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiConvoyPlunderCount == 1, 10), "no plunder counted");
            Assert.Equal(1030u, b.Gold);

            m_server.EndRunIn(aliceId, EnumConvoyType.EnumConvoyType_supplies, 0);
            Assert.True(alice.Driver.Shows("(Label)plundercount: 1", 10), "no payout showing the plunder");
            Assert.True(alice.Driver.Shows("(Label)awardnumber1: x270", 1), "not the gold left");
            Assert.True(alice.Driver.Shows("(Label)plundernumber1: x30", 1), "not the gold lost");
            Assert.Equal(1170u, a.Gold);
            Assert.Equal(1u, a.ConvoyId);
            Click(alice, "(Button)exit", "(Button)showconvoyinfo");
            Assert.True(alice.Driver.Shows(" and took 30", 10), "the log tells of nothing taken");
        }
    }

    [Fact]
    public void AnIslandGathersAndPays()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        {
            ulong aliceId = alice.MakeRole("Alice");
            Click(alice, "(Button)caiji", "(Button)convoy");
            Assert.True(alice.Driver.Shows("(Label)expnum: x100", 10), "not the pebble isle");
            Click(alice, "(Button)startconvoy");
            Assert.True(alice.Driver.WaitFor("(Button)dao1", 10), "no own island");
            m_server.EndRunIn(aliceId, EnumConvoyType.EnumConvoyType_reiki, 0);
            Assert.True(alice.Driver.Shows("(Label)title: Gathering done", 10), "no payout");
            Assert.True(alice.Driver.Shows("(Label)awardnumber3: x1", 1), "no tool award");
            Assert.Equal(100u, RoleOf(aliceId).Exp);
            Assert.Equal(4u, RoleOf(aliceId).Count(42000001));
        }
    }

    [Fact]
    public void ASecondRunARefreshWithoutGoldAndAnEscortWithoutVigorOrRunsAreRefused()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        {
            Role a = RoleOf(alice.MakeRole("Alice"));
            Click(alice, "(Button)caiji", "(Button)convoy", "(Button)startconvoy");
            Assert.True(alice.Driver.WaitFor("(Button)dao1", 10), "no own island");
            alice.Driver.Call(() => { SingletonObject<ConvoyManager>.GetInst().StartConvoy(EnumConvoyType.EnumConvoyType_reiki); return null; });
            Assert.True(alice.Driver.Shows("A gathering run is already under way.", 10), "a second run not refused");
            Assert.Equal(1u, a.ReikiCount);

            a.Gold = 50;
            alice.Driver.Call(() => { SingletonObject<ConvoyManager>.GetInst().RefreshConvoy(EnumConvoyType.EnumConvoyType_supplies); return null; });
            Assert.True(alice.Driver.Shows("Not enough gold to refresh.", 10), "a refresh without gold not refused");
            Assert.Equal(1u, a.ConvoyId);
            Assert.Equal(50u, a.Gold);

            a.Vigor = 10;
            alice.Driver.Call(() => { SingletonObject<CPlayer>.GetInst().OperBattle(EnumBattleOper.EnumBattleOper_Enter, 0, 12011001, 1, null, 0); return null; });
            Assert.True(alice.Driver.Shows("Not enough vigor.", 10), "an escort without vigor not refused");
            Assert.Equal(GameServer.EscortLimit, a.EscortTimes);

            // With the day's runs spent (the window's own count aside), the server refuses too.
            Click(alice, "(Button)msg_ok");
            a.Vigor = 100;
            a.EscortTimes = 0;
            alice.Driver.Call(() => { SingletonObject<CPlayer>.GetInst().OperBattle(EnumBattleOper.EnumBattleOper_Enter, 0, 12011001, 1, null, 0); return null; });
            Assert.True(alice.Driver.Shows("No tries left today.", 10), "an escort without runs not refused");
            Assert.Equal(100u, (uint)a.Vigor);
        }
    }

    [Fact]
    public void AnIslandPlunderedThroughTheFightTellsItsOwner()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        using (Game bob = new Game(m_server.Port, m_data + "-b", null))
        {
            Role a = RoleOf(alice.MakeRole("Alice"));
            Role b = RoleOf(bob.MakeRole("Bob"));
            Click(alice, "(Button)caiji", "(Button)convoy", "(Button)startconvoy");
            Assert.True(alice.Driver.WaitFor("(Button)dao1", 10), "no own island");
            // Bob, back in at level 60, is sure to win the fight the game works out.
            b.Level = 60;
            Click(bob, "(Button)systemset", "(Button)changerole", "(Button)jinruyouxi");
            Assert.True(bob.Driver.InHome(30), "Bob not back");
            // Bob's sea lists Alice's island first, then the computer ones.
            Click(bob, "(Button)caiji", "(Button)dao2");
            Assert.True(bob.Driver.Shows("(Label)playername: Alice", 10), "not Alice's island");
            Click(bob, "(Button)plunter");
            Assert.True(bob.Driver.Shows("(Label)enemyname: Alice", 30), "no plunder fight");
            Assert.True(alice.Driver.Until(() => true, 1));
            Assert.Equal(1u, a.Runs[(uint)EnumConvoyType.EnumConvoyType_reiki].uiplunderedCount);
            Assert.Equal(1u, b.ReikiPlunderCount);
            Click(alice, "(Button)showconvoyinfo");
            Assert.True(alice.Driver.Shows("Bob[FFFFFF]", 10), "Alice not told");
            // Paid, the window tells the tenth of the pebble isle's 100 experience lost.
            m_server.EndRunIn(a.PlayerId, EnumConvoyType.EnumConvoyType_reiki, 0);
            Assert.True(alice.Driver.Shows("(Label)plundernumber1: x10", 10), "not the experience lost");
        }
    }

    [Fact]
    public void AnEscortWonPaysTheMapsAward()
    {
        using (Game game = new Game(m_server.Port, m_data + "-a", null))
        {
            Role r = RoleOf(game.MakeRole("Alice"));
            // The daily target "Escort" (below the first recharge window) leads to the escort
            // window; its mode 1 is map 12011001, whose row pays 100 gold for 20 vigor.
            Click(game, "(Button)Next", "(Button)activity");
            Assert.True(game.Driver.Shows("Escort a carriage today.", 10), "no escort target");
            game.Driver.Run(1);
            Click(game, "(Button)goto#2", "(Button)escortbegin", "(Button)auto");
            Assert.True(game.Driver.Shows("(Label)goldnumber: 100", 60), "no escort won");
            Assert.Equal(1100u, r.Gold);
            Assert.Equal(80u, (uint)r.Vigor);
            Assert.Equal(GameServer.EscortLimit - 1, r.EscortTimes);
            Assert.Equal(1u, r.TodayCounts[GameServer.AchieveEscortWon]);   // the daily target's count
            // A role in no union goes back home.
            Assert.True(game.Driver.ClickWhen("(Button)back", 10) && game.Driver.InHome(30), "not back home");
        }
    }
}
