using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The world bosses played through the host's hand against the stand-in server of this domain: a
// boss found, its details, the fight, its result and the damage rank.
public class BossJobTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0) { Log = null };
    readonly string m_data = Path.Combine(Path.GetTempPath(), "boss-jobs-" + Guid.NewGuid().ToString("N"));

    public BossJobTests()
    {
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    public void Dispose()
    {
        m_server.Stop();
    }

    // The boss found shows its details at home; the fight costs its energy, ends on the lair's time
    // limit, and the damage the game counted is the server's: taken from the boss's health, shown in
    // the result and ranked.
    [Fact]
    public void ABossFightsDamageIsKeptByTheServerAndRanked()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            Role role = m_server.GetAccounts().Single().Roles.Single();
            WorldBoss boss = m_server.FindBoss(1, "Hero");   // 5000 health, 2 energy
            Assert.True(game.Driver.ClickWhen("(Button)startchallenge", 10), "no boss details");
            Assert.True(game.Driver.WaitFor("(Button)auto", 30), "no fight");
            game.Driver.Run(3);
            Assert.True(game.Driver.ClickWhen("(Button)auto", 1));
            Assert.True(game.Driver.WaitFor("(Label)damagedvaluereminder", 60), "no result");

            uint damage = boss.Damage[role.PlayerId];
            Assert.NotEqual(0u, damage);
            Assert.Equal(5000 - (int)damage, boss.Hp);
            Assert.Equal(8u, role.BossVigor);
            Assert.Equal("You dealt " + damage + " damage.", game.Driver.Text("(Label)damagedvaluereminder"));

            Assert.True(game.Driver.ClickWhen("(Button)continiu", 5));
            Assert.True(game.Driver.ClickWhen("(Button)worldboss", 30), "no boss button at home");
            Assert.True(game.Driver.ClickWhen("(Button)check", 10));
            Assert.True(game.Driver.WaitFor("(Label)damagedvalue", 10), "no damage rank");
            Assert.Equal(damage.ToString(), game.Driver.Text("(Label)damagedvalue"));
            Assert.Equal("Hero", game.Driver.Text("(Label)name"));
        }
    }

    // A boss found before is told of at the next start of the program: the home's boss button lists it.
    [Fact]
    public void ABossFoundBeforeIsReachableAfterTheNextStart()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            m_server.FindBoss(1, "Hero");
            Assert.True(game.Driver.WaitFor("(Button)startchallenge", 10), "no boss details");
        }
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            Assert.True(game.Driver.ClickWhen("(Button)start", 30) && game.Driver.ClickWhen("(Button)jinruyouxi", 30));
            Assert.True(game.Driver.ClickWhen("(Button)return", 30), "the boss is not told");
            Assert.True(game.Driver.ClickWhen("(Button)worldboss", 10), "no boss button at home");
            Assert.True(game.Driver.Shows("[panel_ui_worldbosschoose]", 10), "no boss list");
            Assert.True(game.Driver.Shows("(Label)bosslevelandname: s  Frost giant", 1));
        }
    }

    // The fight that kills the boss shows its damage rank, and the boss's death mails each role that
    // hurt it its rank's award (WorldBossCheckMediator's list): for rank 1 of an "s" boss of class
    // 2, 2 x 20 x 5 gold and the award row's S world boss item, given when the mail is opened.
    [Fact]
    public void TheBossesDeathMailsTheRankAward()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            Role role = m_server.GetAccounts().Single().Roles.Single();
            m_server.FindBoss(1, "Hero").Hp = 1;
            Assert.True(game.Driver.ClickWhen("(Button)startchallenge", 10), "no boss details");
            Assert.True(game.Driver.WaitFor("(Button)auto", 30), "no fight");
            game.Driver.Run(3);
            Assert.True(game.Driver.ClickWhen("(Button)auto", 1));
            Assert.True(game.Driver.WaitFor("(Label)getrankvalue", 60), "no rank award");
            Assert.Equal("1", game.Driver.Text("(Label)getrankvalue"));

            Protocol.MailMsgInfo mail = role.Mails.Single(m => m.uiMailType == (ushort)Protocol.MailType.MailType_BossAward);
            Assert.Equal(200u, mail.uiMoney);
            // The client has it in its system mail and opens it.
            game.Driver.Call(() => { MailManager mails = SingletonObject<MailManager>.GetInst();
                mails.RequsetOpenMail(mails.GetSystemMailList().Find(m => m.uiMailType == 10).uiMailId, 10); return null; });
            Assert.True(game.Until(() => role.Count(41900105) == 100), "award not given");
            Assert.Equal(1000u + 40 + 200, role.Gold);
        }
    }

    // Without the energy of an "s" boss the game offers to buy it, and without a ticket for an "ss"
    // boss it says so; no fight is asked for, nothing is taken.
    [Fact]
    public void AFightIsRefusedWithoutEnergyOrTicket()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            Role role = m_server.GetAccounts().Single().Roles.Single();
            role.BossVigor = 1;
            m_server.FindBoss(1, "Hero");
            Assert.True(game.Driver.ClickWhen("(Button)startchallenge", 10), "no boss details");
            Assert.True(game.Driver.WaitFor("(Label)msg_text", 10), "no offer");
            Assert.Equal("Buy 120 boss energy for 100 diamonds?", game.Driver.Text("(Label)msg_text"));
            role.Diamond = 100;
            Assert.True(game.Driver.ClickWhen("(Button)msg_ok", 5));
            Assert.True(game.Until(() => role.BossVigor == 121), "energy not bought");
            Assert.Equal(0u, role.Diamond);
            Assert.True(game.Driver.ClickWhen("(Button)return", 5));

            m_server.FindBoss(3, "Hero");   // "ss": a ticket a fight
            Assert.True(game.Driver.ClickWhen("(Button)startchallenge", 10), "no boss details");
            Assert.True(game.Driver.Shows("No challenge ticket.", 5));
            game.Driver.Run(1);
            Assert.Equal(121u, role.BossVigor);
            Assert.Equal(0u, role.BossFight);
        }
    }
}
