using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Protocol;
using StandIn;
using UnityEngine;
using Xunit;

// Mail, friends and rankings, played through the host's hand by roles of the stand-in server in
// this domain (each start of the program in a domain of its own, as in LoginJobTests).
public class SocialJobTests : IDisposable
{
    /// <summary>
    /// The port is given as 0 and the games connect to m_server.Port, so the clients always use the
    /// port the server reports.
    /// </summary>
    readonly GameServer m_server = new GameServer("127.0.0.1", 0);
    /// <summary>
    /// Filled by the server's Log callback and read by Logged and BindPhone; every access locks the
    /// list itself.
    /// </summary>
    readonly List<string> m_log = new List<string>();
    /// <summary>
    /// Unique per test instance; tests with two clients add "-a" and "-b" so each client keeps its
    /// own folder.
    /// </summary>
    readonly string m_data = Path.Combine(Path.GetTempPath(), "social-jobs-" + Guid.NewGuid().ToString("N"));

    public SocialJobTests()
    {
        // Set before Start so that lines the server writes while starting are collected too.
        m_server.Log = line => { lock (m_log) m_log.Add(line); };
        // The player config is loaded before Start, as in the other job tests.
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    public void Dispose() { m_server.Stop(); }

    /// <summary>
    /// Single throws when no role or more than one role has the name, so a missing or duplicated
    /// role fails the test at once.
    /// </summary>
    Role RoleNamed(string name) { return m_server.GetAccounts().SelectMany(a => a.Roles).Single(r => r.Name == name); }
    /// <summary>
    /// EndsWith lets a check name just the outcome at the end of a line, whatever the line says
    /// before it.
    /// </summary>
    bool Logged(string line) { lock (m_log) return m_log.Any(l => l.EndsWith(line)); }

    // Clicks once no request waits for its answer (the waiting circle takes the clicks meanwhile).
    static bool Click(Game g, string name, float seconds)
    {
        // Waits at most 50 steps of 0.1 s, about five seconds of game time; after that it clicks
        // anyway and leaves the waiting to ClickWhen.
        for (int i = 0; i < 50 && g.Driver.WaitFor("panel_ui_loading_circle", 0); i++) g.Driver.Run(0.1f);
        return g.Driver.ClickWhen(name, seconds);
    }

    // Binds the phone in the friend window with the code the server "sent by SMS" (its log).
    void BindPhone(Game g, string phone)
    {
        Assert.True(Click(g, "(Button)firend", 10));
        Assert.True(g.Driver.WaitFor("(Input)phonenumber", 10) && g.Driver.Type("(Input)phonenumber", phone));
        Assert.True(Click(g, "(Button)sencod", 5));
        string sms = null;
        // Polls up to 100 frames of 0.1 s, about ten seconds, for the server to log the message.
        for (int i = 0; i < 100 && sms == null; i++)
        {
            g.Driver.Run(0.1f);
            // LastOrDefault takes the newest message to this number, so a second binding of the
            // same phone reads its own code and not an earlier one.
            lock (m_log) sms = m_log.LastOrDefault(l => l.Contains("SMS to " + phone));
        }
        Assert.NotNull(sms);
        // The code is the run of digits at the very end of the logged line.
        Assert.True(g.Driver.Type("(Input)code", Regex.Match(sms, @"\d+$").Value) && Click(g, "(Button)bingding", 5));
        // The change button is taken as the sign that the binding succeeded.
        Assert.True(Click(g, "(Button)change", 10), "the phone was not bound");
    }

    // The new role's welcome mail carries two gold pouches: claimed, they are in the pack.
    [Fact]
    public void TheWelcomeMailsGiftIsClaimedIntoThePack()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            game.MakeRole("Hero");
            Assert.True(game.Driver.Shows("(Label)mailcount: 1", 10), "no unread mail shown");
            Assert.True(Click(game, "(Button)mail", 10));
            Assert.True(Click(game, "(Toggle)systemmail", 10));
            Assert.True(Click(game, "(Button)systemmail", 10));
            Assert.True(game.Driver.Shows("button (Button)AwardItem: X2", 10));
            Assert.Equal("Welcome", game.Driver.Text("(Label)awardtitle"));
            Assert.True(Click(game, "(Button)receive", 5));
            // The loop only waits for the server's log line; it cannot fail by itself, and the
            // assertions after it decide.
            for (int i = 0; i < 50 && !Logged("opens mail 1 -> 2510"); i++) game.Driver.Run(0.1f);
            Assert.False(game.Driver.Shows("(Label)mailcount", 0.5f), "the mail is still unread");
            PackItemInfo gift = RoleNamed("Hero").Items.Single(i => i.uiItemId == GameServer.WelcomeGiftItem);
            Assert.Equal(3u + 2, gift.uiItemNum);   // the new role's three and the gift's two
            // The claimed pouches must sit at a pack index in this range.
            Assert.InRange(gift.uiIndex, 2000, 2999);
        }
    }

    // Bob finds Alice by name and asks her; Alice agrees, then gives Bob vigor, which reaches him
    // as a mail: opened, it raises his vigor. Bob then deletes Alice, which her open list shows.
    [Fact]
    public void TwoRolesBecomeFriendsAndAVigorGiftArrives()
    {
        // Two clients in one test, each with its own data folder through the suffix.
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        using (Game bob = new Game(m_server.Port, m_data + "-b", null))
        {
            alice.MakeRole("Alice");
            bob.MakeRole("Bob");
            BindPhone(alice, "13800000001");
            BindPhone(bob, "13800000002");
            Assert.True(Click(bob, "(Toggle)search", 10) && bob.Driver.Type("(Input)searchcontent", "ali"));
            Assert.True(Click(bob, "(Button)search", 5));
            Assert.True(Click(bob, "component_searchfrienditem/(Button)addfriend", 10));
            Assert.True(bob.Driver.Shows("(Button)addfriend: Requested", 10), "the request was not sent");

            Assert.True(Click(alice, "(Toggle)yanzheng", 10));
            Assert.True(Click(alice, "(Button)agree", 10), "no request on Alice's side");
            Assert.True(alice.Driver.Shows("(Label)glfriendnum: 1/100", 10));
            Assert.True(Click(alice, "(Button)close", 5));
            Assert.True(Click(alice, "(Button)give", 10));
            Assert.True(alice.Driver.WaitFor("(Label)given", 10) && !alice.Driver.WaitFor("(Button)give", 0.5f));

            // On the server, Bob's friend list holds exactly Alice's id once she has agreed.
            Assert.Equal(new[] { RoleNamed("Alice").PlayerId }, RoleNamed("Bob").Friends);
            Assert.True(Click(bob, "(Button)close", 5) && Click(bob, "(Button)close", 5));
            Assert.True(Click(bob, "(Button)mail", 10));
            Assert.True(bob.Driver.Shows("(Label)friendname: Alice", 10));
            Assert.True(Click(bob, "(Button)friendmail", 5));
            Assert.True(bob.Driver.Shows("(Label)pwoervalue: 102/100", 10), "the gift did not raise Bob's vigor");
            Assert.True(Click(bob, "(Button)close", 5) && Click(bob, "(Button)firend", 10) && Click(bob, "(Button)change", 10));
            Assert.True(Click(bob, "(Toggle)guanli", 10) && Click(bob, "(Button)deleteall", 5) && Click(bob, "(Button)msg_ok", 5));
            for (int i = 0; i < 50 && !Logged("deletes 1 friend(s) -> 0"); i++) bob.Driver.Run(0.1f);
            Assert.True(alice.Driver.Shows("(Label)friendnum: 0/100", 10));
            Assert.False(alice.Driver.Shows("(Label)name: Bob", 0.5f), "the deleted friend is still listed");
        }
    }

    // Two roles on the level, power and pet boards, Alice first (the earlier of equals); Bob
    // worships her.
    [Fact]
    public void TheBoardsListTheRolesAndARoleIsWorshipped()
    {
        // Alice's client is disposed as soon as her role exists, so only her server record is left
        // for the boards; because she is made first, she comes first among equals.
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
            alice.MakeRole("Alice");
        using (Game bob = new Game(m_server.Port, m_data + "-b", null))
        {
            bob.MakeRole("Bob");
            Assert.True(Click(bob, "(Button)paihangbang", 10));
            Assert.True(Click(bob, "(Toggle)lv", 10));
            // The expected text spans several screen lines: Alice's row and its entries, then
            // Bob's own row.
            Assert.True(bob.Driver.Shows("(Label)myname: Alice\n  (Label)mylv: Lv.1\n  (Label)mystuff: Level 1\n  button (Button)all\n  (Label)myname: Bob", 10));
            Assert.True(Logged("rank board 1 -> 2 role(s), own place 2"));
            Assert.True(Click(bob, "(Toggle)gs", 5) && bob.Driver.Shows("(Label)myname: Alice\n  (Label)mylv: Lv.1\n  (Label)mystuff: Power 124", 10));
            Assert.True(Click(bob, "(Toggle)pet", 5) && bob.Driver.Shows("(Label)myname: Alice\n  (Label)mylv: Lv.1\n  (Label)mystuff: Pet 1", 10));
            Assert.True(Click(bob, "(Button)all", 5));
            Assert.True(bob.Driver.Shows("(Label)namedesc: Alice", 10));
            Assert.True(Click(bob, "(Button)mobai", 5));
            // Waits up to about five seconds for the server to record the worship in Bob's
            // UnionSign.
            for (int i = 0; i < 50 && RoleNamed("Bob").UnionSign == 0; i++) bob.Driver.Run(0.1f);
            Assert.Equal((uint)EnumIsDo.EnumIsDo_Worship, RoleNamed("Bob").UnionSign);
        }
    }

    // The refusals the game shows: a wrong SMS code, asking a player twice, claiming a mail twice,
    // worshipping twice in a day.
    [Fact]
    public void RefusalsOfTheCodeARepeatedRequestASecondClaimAndASecondWorship()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
            alice.MakeRole("Alice");
        using (Game bob = new Game(m_server.Port, m_data + "-b", null))
        {
            bob.MakeRole("Bob");
            Assert.True(Click(bob, "(Button)firend", 10));
            Assert.True(bob.Driver.WaitFor("(Input)phonenumber", 10) && bob.Driver.Type("(Input)phonenumber", "13800000002") && Click(bob, "(Button)sencod", 5));
            // "1" is sent as the SMS code, and the server refuses it.
            Assert.True(bob.Driver.WaitFor("(Input)code", 5) && bob.Driver.Type("(Input)code", "1") && Click(bob, "(Button)bingding", 5));
            Assert.True(bob.Driver.Shows("That code is wrong.", 5));
            Assert.True(Logged("confirms code 1 -> EnumConfirmAuthCode_Error"));
            // After the refused code, no phone is stored on Bob's role.
            Assert.Equal(0ul, RoleNamed("Bob").Phone);
            Assert.True(Click(bob, "(Button)close", 5));
            // Bob then binds properly, using the code from the log, because the friend actions
            // that follow come after a bound phone.
            BindPhone(bob, "13800000002");
            // Bob first asks Alice from the recommended list, so the request made through search
            // is his second one and is refused.
            Assert.True(Click(bob, "component_tuijianfrienditem/(Button)addfriend", 10));
            Assert.True(bob.Driver.Shows("(Button)addfriend: Requested", 10));
            Assert.True(Click(bob, "(Toggle)search", 5) && bob.Driver.Type("(Input)searchcontent", "Alice"));
            Assert.True(Click(bob, "(Button)search", 5));
            Assert.True(Click(bob, "component_searchfrienditem/(Button)addfriend", 10));
            Assert.True(bob.Driver.Shows("You have asked that player already.", 10));

            Assert.True(Click(bob, "(Button)close", 5) && Click(bob, "(Button)close", 5));
            Assert.True(Click(bob, "(Button)mail", 10) && Click(bob, "(Toggle)systemmail", 10));
            // The second pass opens and claims the same mail again, which produces the refusal
            // checked below.
            for (int claim = 0; claim < 2; claim++)
                Assert.True(Click(bob, "(Button)systemmail", 10) && Click(bob, "(Button)receive", 5));
            Assert.True(bob.Driver.Shows("That mail has been claimed already.", 10));
            Assert.True(Click(bob, "(Button)close", 5));

            Assert.True(Click(bob, "(Button)paihangbang", 10) && Click(bob, "(Button)all", 10));
            for (int worship = 0; worship < 2; worship++)
                Assert.True(Click(bob, "(Button)mobai", 10) && bob.Driver.WaitFor("(Label)namedesc", 1));
            Assert.True(bob.Driver.Shows("You have worshipped today already.", 10));
        }
    }
}
