using System;
using System.IO;
using System.Linq;
using Protocol;
using StandIn;
using UnityEngine;
using Xunit;

// The PVE levels played through the host's hand against the stand-in server of this domain: the
// world map, the chapter's levels, a level's information, the fight and its result.
public class BattleJobTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0) { Log = null };
    readonly string m_data = Path.Combine(Path.GetTempPath(), "battle-jobs-" + Guid.NewGuid().ToString("N"));

    public BattleJobTests()
    {
        // The roles are on the stage quest: a talk quest done and not handed in keeps them out of
        // the levels (NpcTaskManager.CheckAllowBattle).
        m_server.NewRoleQuest = 3;
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    public void Dispose()
    {
        m_server.Stop();
    }

    // From the home town to the first level's information: the battle button, the first area of
    // the world map, the level's button.
    static void OpenFirstLevel(Game game)
    {
        Assert.True(game.Driver.ClickWhen("(Button)battlepve", 10));
        Assert.True(game.Driver.WaitFor("(Button)fanhui", 10), "no world map");
        game.Driver.Touch(200, 300);
        Assert.True(game.Driver.ClickWhen("(Button)levelbutton", 20), "no level map");
        Assert.True(game.Driver.WaitFor("(Button)level", 10), "no level information");
    }

    [Fact]
    public void ALevelWonIsRewardedByTheServerAndOpensTheNext()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            Role role = m_server.GetAccounts().Single().Roles.Single();
            uint gold = role.Gold, vigor = role.Vigor;
            OpenFirstLevel(game);
            Assert.True(game.Driver.ClickWhen("(Button)level", 10));
            Assert.True(game.Driver.WaitFor("(Button)auto", 30), "no battle");
            game.Driver.Run(3);   // the fighters come in
            Assert.True(game.Driver.WaitFor("(Button)Skill1", 1), "no skill on the bar");
            Assert.True(game.Driver.ClickWhen("(Button)auto", 1));
            Assert.True(game.Driver.WaitFor("(Label)goldnumber", 60), "no result");
            for (int s = 0; s < 15 && game.Driver.Text("(Label)expnumer") != "60"; s++) game.Driver.Run(1);   // the numbers count up

            // the level's row: 6 vigor, 120 gold, 60 experience; its stars kept, the next level open
            Assert.Equal(vigor - 6, role.Vigor);
            Assert.Equal(gold + 120, role.Gold);
            Assert.Equal(60u, role.Exp);
            Assert.NotEqual(0u, role.Levels[100101] & 7);
            Assert.Equal("120", game.Driver.Text("(Label)goldnumber"));
            Assert.Equal("60", game.Driver.Text("(Label)expnumer"));
        }
    }

    // The server takes the level's vigor and refuses a role that has too little with the game's
    // code (the client, whose vigor is older, says so); nothing is taken or entered.
    [Fact]
    public void ALevelIsRefusedWithoutItsVigor()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            Role role = m_server.GetAccounts().Single().Roles.Single();
            role.Vigor = 5;   // the level costs 6
            OpenFirstLevel(game);
            Assert.True(game.Driver.ClickWhen("(Button)level", 10));
            Assert.True(game.Driver.WaitFor("(Label)msg_text", 10), "no refusal");
            Assert.Equal("Not enough vigor.", game.Driver.Text("(Label)msg_text"));
            Assert.Equal(5, role.Vigor);
            Assert.Equal(0u, role.BattleInstance);
        }
    }

    // A chapter's chest n opens with n thirds of its stars (18 in chapter 1), once; the level map
    // asks for it (3546) whatever the stars, the server decides; a level's stars count for the
    // difficulty it was won on.
    [Fact]
    public void AChapterChestOpensOnlyWithItsStars()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            Role role = m_server.GetAccounts().Single().Roles.Single();
            uint gold = role.Gold;
            role.Levels[100101] = 7;   // three stars: 3 of 18
            OpenFirstLevel(game);
            Assert.True(game.Driver.ClickWhen("(Button)Close", 10));
            Assert.True(game.Driver.ClickWhen("(Button)box1", 10));
            Assert.True(game.Driver.ClickWhen("(Button)signrewards_ok", 10));
            game.Driver.Run(2);
            Assert.Equal(gold, role.Gold);
            Assert.False(role.ChapterChests.ContainsKey(1));

            role.Levels[100102] = 7;   // 6 of 18: the first chest, not the second
            Assert.True(game.Driver.ClickWhen("(Button)box2", 10));
            Assert.True(game.Driver.ClickWhen("(Button)signrewards_ok", 10));
            game.Driver.Run(2);
            Assert.Equal(gold, role.Gold);
            Assert.True(game.Driver.ClickWhen("(Button)box1", 10));
            Assert.True(game.Driver.ClickWhen("(Button)signrewards_ok", 10));
            game.Driver.Run(2);
            Assert.Equal(gold + 100, role.Gold);
            Assert.Equal(1, role.ChapterChests[1]);

            // 9 of 18; the Shore won on hard (chosen, being won on normal) makes the 12 of chest 2
            role.Levels[100102] = 63;
            Assert.True(game.Driver.ClickWhen("(Button)levelbutton", 10));
            Assert.True(game.Driver.ClickWhen("(Button)level", 10));
            Assert.True(game.Driver.ClickWhen("(Button)auto", 30), "no battle");
            Assert.True(game.Driver.ClickWhen("(Button)continue", 60), "no result");
            Assert.True(game.Driver.ClickWhen("(Button)box2", 10));
            Assert.True(game.Driver.ClickWhen("(Button)signrewards_ok", 10));
            Assert.True(Within(game, () => role.ChapterChests[1] == 3), "the second chest stays shut");
        }
    }

    // A level won with three stars is swept from its information for its vigor and a sweep
    // ticket (VIP 0 has no free sweeps); the sweep's reward is the role's and is shown.
    [Fact]
    public void AThreeStarLevelIsSweptForItsVigorAndATicket()
    {
        using (Game first = new Game(m_server.Port, m_data, null)) first.MakeRole("Hero");
        Role role = m_server.GetAccounts().Single().Roles.Single();
        role.Levels[100101] = 7;
        role.Give(41900107, 2, null);
        uint gold = role.Gold, vigor = role.Vigor;
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Assert.True(game.Driver.ClickWhen("(Button)start", 30));
            Assert.True(game.Driver.ClickWhen("(Button)jinruyouxi", 30));
            Assert.True(game.Driver.InHome(30), "no home town");
            OpenFirstLevel(game);
            Assert.True(game.Driver.ClickWhen("(Toggle)1easy", 5));   // the won level's hard one comes chosen
            Assert.True(game.Driver.ClickWhen("(Button)mopup", 5));
            Assert.True(game.Driver.ClickWhen("(Button)sweepOne", 5));
            Assert.True(game.Driver.Shows("(Label)gold_value: 120", 10), "no sweep result");
            Assert.Equal(vigor - 6, role.Vigor);
            Assert.Equal(gold + 120, role.Gold);
            Assert.Equal(1u, role.Count(41900107));
        }
    }

    // A partner deployed from the level's information fights beside the player: the battle
    // builds it (BattleScene.CreateAIYongbing) after the player's soul.
    [Fact]
    public void ADeployedPartnerFightsBesideThePlayer()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            Role role = m_server.GetAccounts().Single().Roles.Single();
            OpenFirstLevel(game);
            // with no partner yet, the list opens empty: none to activate or deploy
            Assert.True(game.Driver.ClickWhen("(Button)partner", 5));
            Assert.True(game.Driver.Until(EmptyPartnerList, 5), "the empty list does not open");
            Assert.True(game.Driver.ClickWhen("panel_ui_choosebuddies/(Button)close", 5));
            role.Items.Add(new PackItemInfo { uiIndex = 5000, uiItemId = 61100001, uiItemNum = 12 });   // the swordmaiden's shards
            Assert.True(game.Driver.Until(ActivateSwordmaiden, 0));
            Assert.True(Within(game, () => role.Partners.Count == 1), "not activated");
            Assert.True(game.Driver.ClickWhen("(Button)partner", 5));
            Assert.True(game.Driver.ClickWhen("(Button)chuzhan", 5));
            Assert.True(Within(game, () => role.ServedPartner == 12000001), "not deployed");
            Assert.True(game.Driver.ClickWhen("(Button)close", 5));
            Assert.True(game.Driver.ClickWhen("(Button)level", 5));
            Assert.True(game.Driver.WaitFor("(Button)auto", 30), "no battle");
            Assert.True(game.Driver.Until(PartnerFights, 5), "no partner in the battle");
        }
    }

    // The server's state, checked while the game runs on.
    static bool Within(Game game, Func<bool> condition)
    {
        for (int i = 0; i < 25 && !condition(); i++) game.Driver.Run(0.2f);
        return condition();
    }

    static bool ActivateSwordmaiden() { SingletonObject<PartnerManager>.GetInst().OnC2GActivePartner(12000001); return true; }
    // The list's first tab chosen, and no partner to activate or deploy.
    static bool EmptyPartnerList() { GameObject tab = Host.Find("(Toggle)n"); return tab != null && tab.GetComponent<UIToggle>().value && Host.Find("(Button)chuzhan") == null && Host.Find("(Button)active") == null; }
    static bool PartnerFights() { return SingletonObject<AIPartner>.GetInst().GetTransform() != null; }
}
