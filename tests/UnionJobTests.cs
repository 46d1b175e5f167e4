using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Unions with two programs against one stand-in server of this domain: a role makes a union from the
// home screen's union button, another applies from the union list and joins once the leader agrees;
// the hall's donations, the techs, the daily sign-in, a magic tower floor and its reward, then refusals.
public class UnionJobTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0) { Log = null };
    readonly string m_data = Path.Combine(Path.GetTempPath(), "union-" + Guid.NewGuid().ToString("N"));

    public UnionJobTests()
    {
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    public void Dispose()
    {
        m_server.Stop();
    }

    // A new role named so makes a union of that name and stands in its hall.
    static void MakeUnion(Game g, string role, string union)
    {
        g.MakeRole(role);
        Assert.True(g.Driver.ClickWhen("(Button)union", 10), "no union button");
        Assert.True(g.Driver.ClickWhen("(Button)createunion", 10));
        Assert.True(g.Driver.Type("(Input)cjgh", union) && g.Driver.ClickWhen("(Button)cjgh", 5));
        Assert.True(g.Driver.RunUntil(ScreenHas, "(Label)ghmc: " + union, 15), "not in the union's hall");
    }

    [Fact]
    public void ARoleMakesAUnionAndAnotherJoinsWhenTheLeaderAgrees()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        using (Game bob = new Game(m_server.Port, m_data + "-b", null))
        {
            MakeUnion(alice, "Alice", "Lions");
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)cyjb: 500", 5), "creating didn't cost 500 gold");

            bob.MakeRole("Bob");
            Assert.True(bob.Driver.ClickWhen("(Button)union", 10));
            Assert.True(bob.Driver.RunUntil(ScreenHas, "(Label)unionname: Lions", 10), "Bob doesn't see the union");
            Assert.True(bob.Driver.RunUntil(ScreenHas, "(Label)huizhangname: Alice", 1));
            Assert.True(bob.Driver.ClickWhen("(Button)sqjr", 5), "no apply button");
            Assert.True(bob.Driver.WaitFor("(Button)sqz", 10), "the application doesn't show");

            // Alice's member tab lists Bob as an applicant (3614 reaches her program); she agrees.
            Assert.True(alice.Driver.ClickWhen("(Toggle)shenqingliebiao", 5));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)name: Bob", 10), "Alice doesn't see Bob's application");
            Assert.True(alice.Driver.ClickWhen("(Button)agree", 5));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)cynum: 2/10", 10), "Alice's hall doesn't count Bob");

            // Bob's list closes and his program enters the union's hall.
            Assert.True(bob.Driver.RunUntil(ScreenHas, "(Label)ghmc: Lions", 15), "Bob isn't taken into the hall");
            Assert.True(bob.Driver.RunUntil(ScreenHas, "(Label)zhiwei: Member", 5));
            Union u = m_server.GetUnions().Single();
            Assert.Equal(new[] { "Alice:16", "Bob:1" }, u.Members.Select(m => m.Role.Name + ":" + m.Duty));
        }
    }

    [Fact]
    public void DonationsFillTheFundsThatRaiseATech()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        {
            MakeUnion(alice, "Alice", "Lions");
            for (int i = 1; i <= 3; i++)
            {
                Assert.True(alice.Driver.ClickWhen("(Button)jxjb", 5));
                Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)ghzjprecent: " + i * 10 + "/100", 10), "donation " + i + " not in the funds");
            }
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)cyjb: 200", 5) && alice.Driver.RunUntil(ScreenHas, "(Label)jxcs: 7", 1));

            // The first tech costs 30 of the funds and shows its first level.
            Assert.True(alice.Driver.ClickWhen("(Toggle)ghjn", 5));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)ghgx: 30", 5) && alice.Driver.ClickWhen("(Button)ghsj", 5));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)hdlv: 1/30", 10), "the tech's level doesn't show");
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)ghzjprecent: 0/100", 5), "the tech didn't take the funds");
            Union u = m_server.GetUnions().Single();
            Assert.Equal(7000100u, u.Techs[7000100]);
            Assert.Equal(30u, u.Members.Single().Contribution);
        }
    }

    [Fact]
    public void SignInOnceADayGivesContribution()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        {
            MakeUnion(alice, "Alice", "Lions");
            Assert.True(alice.Driver.ClickWhen("(Toggle)ghhd", 5));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Button)event: Sign in", 5));
            Assert.True(alice.Driver.ClickWhen("(Button)event", 5));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Button)event: Signed", 10), "not signed in");
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)kygx: 10", 5) && alice.Driver.RunUntil(ScreenHas, "(Label)ghzjprecent: 10/100", 5));
            Role r = m_server.GetAccounts().Single().Roles.Single();
            Assert.Equal(1u, r.UnionSign);
            // A second sign-in the same day is refused and gives nothing.
            Assert.True(alice.Driver.ClickWhen("(Button)event", 5));
            alice.Driver.Run(1);
            Assert.Equal(10u, r.Contribution);
        }
    }

    // A floor of the magic tower fought from its window: refused without a try left, then won;
    // the server keeps the floor cleared, which its window and daily reward then follow.
    [Fact]
    public void AMagicTowerFloorWonIsKeptAndPaysTheDailyReward()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        {
            MakeUnion(alice, "Alice", "Lions");
            Role r = m_server.GetAccounts().Single().Roles.Single();
            r.MagicTowerCount = 3;   // the day's three tries used
            Assert.True(alice.Driver.ClickWhen("(Toggle)ghhd", 5) && alice.Driver.ClickWhen("(Button)event#3", 5));
            Assert.True(alice.Driver.ClickWhen("(Button)enter", 10));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "No tries left today.", 10), "no refusal");
            r.MagicTowerCount = 0;
            Assert.True(alice.Driver.ClickWhen("(Button)msg_ok", 5) && alice.Driver.ClickWhen("(Button)enter", 10));
            Assert.True(alice.Driver.WaitFor("(Button)auto", 30), "no battle");
            alice.Driver.Run(3);   // the fighters come in
            Assert.True(alice.Driver.ClickWhen("(Button)auto", 1));
            Assert.True(alice.Driver.WaitFor("(Label)goldnumber", 90), "no result");
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)goldnumber: 150", 20), "the award doesn't show");   // it counts up
            Assert.Equal(16000001u, r.MagicTowerMax);
            Assert.Equal(1u, r.MagicTowerCount);
            Assert.Equal(650u, r.Gold);   // 500 left after the union, 150 the floor's
            Assert.Equal(2u, r.Level);

            // Back in the hall, the floor shows cleared and its daily reward (100 gold) is paid.
            Assert.True(alice.Driver.ClickWhen("(Button)back", 10) && alice.Driver.ClickWhen("(Toggle)ghhd", 20));
            Assert.True(alice.Driver.ClickWhen("(Button)event#3", 5) && alice.Driver.RunUntil(ScreenHas, "(Label)tzcs: 2/3", 10));
            Assert.True(alice.Driver.ClickWhen("(Button)baoxiang", 5) && alice.Driver.ClickWhen("(Button)onekeyget", 10));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Button)onekeyget: Claimed", 10), "the reward isn't taken");
            Assert.Equal(750u, r.Gold);
        }
    }

    // The union's escort window picks its first row (the escort window's mode 1): fought from
    // there, it takes the union's try, no vigor, and leads back to the hall.
    [Fact]
    public void AnEscortFromTheUnionsWindowCountsForTheUnion()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        {
            MakeUnion(alice, "Alice", "Lions");
            Role r = m_server.GetAccounts().Single().Roles.Single();
            Assert.True(alice.Driver.ClickWhen("(Toggle)ghhd", 5) && alice.Driver.ClickWhen("(Button)event#4", 5));
            foreach (string b in new[] { "(Button)enter", "(Button)closexieli", "(Button)enterbattle" }) Assert.True(alice.Driver.ClickWhen(b, 10), b);
            Assert.True(alice.Driver.WaitFor("(Button)auto", 30), "no battle");
            alice.Driver.Run(3);
            Assert.True(alice.Driver.ClickWhen("(Button)auto", 1) && alice.Driver.WaitFor("(Label)goldnumber", 90), "no result");
            Assert.True(alice.Driver.RunUntil(ScreenHas, "(Label)goldnumber: 100", 20), "the award doesn't show");
            Assert.Equal(1u, r.UnionEscortCount);
            Assert.Equal(12011001u, r.EscortMax);
            Assert.Equal(100, (int)r.Vigor);
            Assert.True(alice.Driver.ClickWhen("(Button)back", 10) && alice.Driver.RunUntil(ScreenHas, "(Label)ghmc: Lions", 20), "not back in the hall");
        }
    }

    [Fact]
    public void TakenNamesEarlyWithdrawalsShortGoldAndLeavingWithinTheHourAreRefused()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        using (Game bob = new Game(m_server.Port, m_data + "-b", null))
        {
            MakeUnion(alice, "Alice", "Lions");
            bob.MakeRole("Bob");
            Assert.True(bob.Driver.ClickWhen("(Button)union", 10) && bob.Driver.ClickWhen("(Button)createunion", 10));
            Assert.True(bob.Driver.Type("(Input)cjgh", "lions") && bob.Driver.ClickWhen("(Button)cjgh", 5));
            Assert.True(bob.Driver.RunUntil(ScreenHas, "A union of that name exists.", 10), "a taken name is made");
            // An application is withdrawn 15 minutes after it was made at the earliest.
            Assert.True(bob.Driver.ClickWhen("(Button)sqjr", 5) && bob.Driver.ClickWhen("(Button)sqz", 10), "no withdrawal");
            bob.Driver.Run(1);
            Assert.Single(m_server.GetUnions().Single().Applicants);

            // 500 gold are five donations of 100; the sixth is short.
            for (int i = 1; i <= 6; i++) Assert.True(alice.Driver.ClickWhen("(Button)jxjb", 5) && alice.Driver.RunUntil(ScreenHas, "(Label)jxcs: " + (10 - Math.Min(i, 5)), 5), "donation " + i);
            Assert.True(alice.Driver.RunUntil(ScreenHas, "Not enough gold.", 5), "a donation without gold is taken");
            Assert.Equal(50u, m_server.GetUnions().Single().Funds);

            // The last member's leaving ends the union (four confirmations); its union button then
            // refuses her for an hour.
            Assert.True(alice.Driver.ClickWhen("(Button)tuichugonghui", 5), "no leave button");
            for (int i = 0; i < 3; i++) Assert.True(alice.Driver.ClickWhen("(Button)qrtc", 5), "no confirmation " + i);
            Assert.True(alice.Driver.InHome(20), "not back in the home town");
            Assert.Empty(m_server.GetUnions());
            alice.Driver.Run(1.5f); // the game's clock counts whole seconds of the server's
            Assert.True(alice.Driver.ClickWhen("(Button)union", 10), "no union button");
            Assert.True(alice.Driver.RunUntil(ScreenHas, "You left a union less than an hour ago.", 5), "no refusal");
        }
    }

    // ---- run in the game's domain ----

    static bool ScreenHas(string text)
    {
        return Host.Screen().Contains(text);
    }
}
