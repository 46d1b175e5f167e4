using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Protocol;
using StandIn;
using UnityEngine;
using Xunit;

// The arena and the endless tower against the stand-in server. The arena's fight is worked out by
// the battle (BattleScene.SimArenaFignt); its report is sent here through the game's ArenaManager
// as the fight sends it. The tower's top layer is what its battles set on the server.
public class ArenaJobTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0);
    readonly List<string> m_log = new List<string>();
    readonly string m_data = Path.Combine(Path.GetTempPath(), "arena-jobs-" + Guid.NewGuid().ToString("N"));

    public ArenaJobTests()
    {
        m_server.Log = line => { lock (m_log) m_log.Add(line); };
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    public void Dispose() { m_server.Stop(); }

    Role Hero() { return m_server.GetAccounts().Single().Roles.Single(); }
    bool Logged(Game g, string end)
    {
        for (int i = 0; i < 50; i++) { lock (m_log) if (m_log.Any(l => l.EndsWith(end))) return true; g.Driver.Run(0.1f); }
        return false;
    }

    // The pvp button walks to the arena's NPC, whose lobby shows the fighters above the player.
    static void EnterArena(Game game)
    {
        game.MakeRole("Hero");
        Assert.True(game.Driver.ClickWhen("(Button)pvp", 5));
        Assert.True(game.Driver.Shows("(Label)paiming: Rank 49", 20), "no arena lobby with its fighters");
    }

    static ArenaManager Arena { get { return SingletonObject<ArenaManager>.GetInst(); } }
    // The fight against rank 49's fighter, as ArenaReadyMediator starts it, reported won or lost.
    static bool Fight(byte won)
    {
        Arena.OnC2GQueryRoleAttr(GameServer.ArenaFighterBase + 49, 49);
        Arena.OnC2GReportChallenge(won, eBattleType.Arena);
        return true;
    }
    static bool Win() { return Fight(1); }
    static bool AskAttributes(ulong id) { SingletonObject<CPlayer>.GetInst().RequestPlayerAttribute(id); return true; }
    static bool Grown() { return SingletonObject<CPlayer>.GetInst().GetPlayerAttr().nMaxHp == 500; }
    static bool RankedAt49() { return Arena.playerRanking == 49 && Arena.remainingNumber == GameServer.ArenaTries - 1; }
    static bool OnLayer4() { return SingletonObject<ClimbTowerMediator>.GetInst().TowerLayer == 4 && SingletonObject<BattleScene>.GetInst().GetSceneLoader().GetKey() == 11000004; }
    static bool Sweep() { Network.NetworkClient.GetNetworkClient().SendMessage(3325, 3326, new C2GRequestWideTower()); return true; }
    static bool Reset() { SingletonObject<ClimbTowerManager>.GetInst().onRestTower(); return true; }
    static bool Swept() { return SingletonObject<ClimbTowerManager>.GetInst().TowerWideTime == 0; }
    static bool SweepGivenBack() { ClimbTowerManager t = SingletonObject<ClimbTowerManager>.GetInst(); return t.TowerWideTime == 1 && t.TowerResetCount == 1; }

    // The fighter of rank 49 (the last card) chosen, fought alone through the game's own fight by a
    // role that outgrows it; the fight shown, and the ranks swapped by the server.
    [Fact]
    public void AChallengeWonInTheFightSwapsTheTwoRanks()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            EnterArena(game);
            Hero().Level = 40;
            Assert.True(game.Driver.RunUntil(AskAttributes, Hero().PlayerId, 0));
            Assert.True(game.Driver.Until(Grown, 10), "no new attributes");
            Assert.True(game.Driver.ClickWhen("(Button)selectplayer#11", 5));
            Assert.True(game.Driver.ClickWhen("(Button)startbattle", 5));
            Assert.True(game.Driver.ClickWhen("(Button)msg_ok", 5));
            Assert.True(game.Driver.Shows("[panel_ui_arenasettlement]", 30), "no fight shown");
            Assert.True(game.Driver.Until(RankedAt49, 10), "the client does not hold the new rank");
            Assert.Equal(49u, Hero().ArenaRank);
            Assert.True(Hero().ArenaCdEnd > 0);
            // The fighter beaten now holds the player's old rank; the fight is in the log.
            Assert.True(Logged(game, "reports a win against rank 49 -> 0, rank 49, 4 tries"));
            Assert.Equal(GameServer.ArenaFighterBase + 49, Hero().ArenaLog.Single().bechallengerid);
        }
    }

    // Yesterday's rank's award (rank 50: 100 arena points) claimed, shown in the arena's shop and
    // spent there on its medal.
    [Fact]
    public void TheRankAwardsPointsAreShownAndSpentInTheArenaShop()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            EnterArena(game);
            Assert.True(game.Driver.ClickWhen("(Button)getaward", 5));
            Assert.True(game.Driver.ClickWhen("(Button)viewpveshop", 5));
            Assert.True(game.Driver.Shows("(Label)mydimond: 100", 10), "no arena points shown");
            Assert.True(game.Driver.ClickWhen("(Button)duihuan#5", 5));
            Assert.True(game.Driver.ClickWhen("(Button)msg_ok", 5));
            Assert.True(game.Driver.Shows("(Label)mydimond: 90", 10), "no exchange");
            Assert.Equal(90u, Hero().Count(GameServer.PvpCurrency));
            Assert.Equal(1u, Hero().Count(41000103));
        }
    }

    // The tower keeper's next layer fought on auto: the server clears it and gives its award, and
    // the climb goes on up to the top layer, whose warden the role can't fell in its time: that
    // layer lost ends the climb and leads back to the tower.
    [Fact]
    public void ATowerLayerWonIsClearedAndTheNextOneFought()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            uint gold = Hero().Gold;
            Assert.True(game.Driver.ClickWhen("(Button)endless", 5));
            Assert.True(game.Driver.ClickWhen("(Button)tiaozhannext", 20), "no tower");
            Assert.True(game.Driver.ClickWhen("(Button)auto", 30), "no battle");
            Assert.True(game.Driver.Shows("to the next layer.", 60), "no layer won");
            Assert.True(Logged(game, "clears tower layer 1"));
            Assert.Equal(gold + 50, Hero().Gold);
            Assert.True(game.Driver.Until(OnLayer4, 60), "the layers above are not fought");
            Assert.True(game.Driver.Shows("[panel_ui_climbingtower]", 60), "the climb does not end");
            Assert.Equal(3u, Hero().TowerTop);
        }
    }

    [Fact]
    public void ASweepGivesTheClearedLayersAndAResetGivesTheSweepBack()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            Hero().TowerTop = 3;
            Hero().VipExp = 1000;    // VIP 3: one reset a day
            Assert.True(game.Driver.Until(Sweep, 0));
            Assert.True(game.Driver.Until(Swept, 10), "the sweep was not spent");
            Assert.True(Logged(game, "sweeps the tower to layer 3 -> 5000"));
            Assert.True(game.Driver.Until(Reset, 0));
            Assert.True(game.Driver.Until(SweepGivenBack, 10), "the reset did not give the sweep back");
            Assert.Equal(1u, Hero().TowerResets);
        }
    }

    [Fact]
    public void NoTriesLeftAndNothingClearedAreRefused()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            EnterArena(game);
            Hero().ArenaTries = 0;
            Assert.True(game.Driver.Until(Win, 0));
            Assert.True(Logged(game, "reports a win against rank 49 -> 2, rank 50, 0 tries"));
            Assert.Equal(GameServer.ArenaEntryRank, Hero().ArenaRank);

            // Nothing cleared: no sweep (5002) and nothing to reset (227), the day's sweep kept.
            Hero().VipExp = 1000;
            Assert.True(game.Driver.Until(Sweep, 0));
            Assert.True(Logged(game, "sweeps the tower to layer 0 -> 5002"));
            Assert.True(game.Driver.Until(Reset, 0));
            Assert.True(Logged(game, "resets the tower -> 227"));
            Assert.Equal(1u, Hero().TowerSweeps);
        }
    }
}
