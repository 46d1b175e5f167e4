/*
 * Integration tests for the home town. Each test gets its own instance, because xUnit builds one
 * per test, so each has a fresh GameServer on an OS-chosen port and a fresh temp data path. One or
 * two Game clients connect to that port, create roles, and drive the UI through Driver. The tests
 * check the screen text and the server's account state. ScreenHas and StandsAt are handed to
 * RunUntil as predicates that it evaluates inside the game's domain.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The home town with two programs against one stand-in server of this domain: each sees the other
// (HomeScene's poll, 3092 -> 3064) and its chat (3093 -> 3094), and asks for its details (3095 -> 3096).
public class TownTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0) { Log = null };
    /// <summary>
    /// A unique folder name per instance; the "-a" and "-b" suffixes give each client its own data,
    /// so two clients in one test never share saved state.
    /// </summary>
    readonly string m_data = Path.Combine(Path.GetTempPath(), "town-" + Guid.NewGuid().ToString("N"));

    public TownTests()
    {
        // The player config is loaded before Start, so the server has it before any client
        // connects.
        m_server.LoadPlayerConfig(EngineHost.AssetsPath);
        m_server.Start();
    }

    public void Dispose()
    {
        m_server.Stop();
    }

    [Fact]
    public void AnotherPlayerIsSeenWithItsNameAndWalksWhereItMoved()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        using (Game bob = new Game(m_server.Port, m_data + "-b", null))
        {
            alice.MakeRole("Alice");
            bob.MakeRole("Bob");
            // Bob's account id is the key into Alice's avatar dictionary, and its string form is
            // what PositionOf looks up.
            ulong bobAccount = bob.Driver.AccountId();
            Assert.True(alice.Driver.RunUntil(ScreenHas, "player_name: Bob", 15), "Alice doesn't see Bob's name");
            Assert.True(bob.Driver.RunUntil(ScreenHas, "player_name: Alice", 15), "Bob doesn't see Alice's name");

            // Bob walks with the joystick; his 1 s position sync reaches the server, and Alice's
            // town shows Bob's figure walking there.
            Assert.True(bob.Driver.Drag("joystick", 60, 0, 2));
            // Running 1.5 s, past the 1 s sync interval, lets at least one position sync follow
            // the drag.
            bob.Driver.Run(1.5f);
            // Bob's own client position; the server's copy must come within 0.1 of it.
            float x = bob.Driver.PositionOf(bobAccount.ToString())[0];
            Role bobRole = m_server.GetAccounts().Single(a => a.Id == bobAccount).CurrentRole;
            Assert.True(bob.Until(() => Math.Abs(bobRole.X - x) < 0.1), "the server does not hold Bob's place");
            // Alice is checked against the server's X rather than Bob's local x, with the same 0.1
            // tolerance used in StandsAt.
            Assert.True(alice.Driver.RunUntil(StandsAt, new object[] { bobAccount, bobRole.X }, 15), "Bob's figure did not walk to where he moved");
        }
    }

    [Fact]
    public void ChatReachesTheOtherPlayerWhoseNameShowsItsDetails()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        using (Game bob = new Game(m_server.Port, m_data + "-b", null))
        {
            alice.MakeRole("Alice");
            bob.MakeRole("Bob");
            Assert.True(bob.Driver.RunUntil(ScreenHas, "Welcome to", 10), "no notice for Bob");
            Assert.True(alice.Driver.ClickWhen("(Button)chat", 10));
            Assert.True(alice.Driver.WaitFor("(Button)send", 5) && alice.Driver.Type("(Input)chatcontent", "Hello Bob"));
            Assert.True(alice.Driver.ClickWhen("(Button)send", 5), "no send");
            // A chat line shows as the name, a full-width colon, "[-]" and then the text.
            Assert.True(alice.Driver.RunUntil(ScreenHas, "Alice：[-]Hello Bob", 10), "Alice doesn't see her line");

            Assert.True(bob.Driver.ClickWhen("(Button)chat", 10), "no chat button for Bob");
            Assert.True(bob.Driver.RunUntil(ScreenHas, "Alice：[-]Hello Bob", 10), "Bob doesn't see Alice's line");
            // The first line is the server's notice; the second is Alice's: her name asks for her details.
            Assert.True(bob.Driver.ClickWhen("(Button)fname#2", 5), "no second name");
            Assert.True(bob.Driver.RunUntil(ScreenHas, "(Label)juesemingcheng: Alice", 10), "no details of Alice");
            Assert.True(bob.Driver.RunUntil(ScreenHas, "(Label)shuxingzhi1: 100", 1), "not the hp of Alice's job and level");
        }
    }

    [Fact]
    public void TooLongTooSoonAndOfflineAreRefused()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", null))
        {
            alice.MakeRole("Alice");
            Assert.True(alice.Driver.RunUntil(ScreenHas, "Welcome to", 10), "no notice");
            Assert.True(alice.Driver.ClickWhen("(Button)chat", 10) && alice.Driver.WaitFor("(Button)send", 5));
            // Over 127 UTF-8 bytes: 128 letters, or 43 characters of three bytes each.
            foreach (string text in new[] { new string('x', 128), new string('中', 43) })
            {
                Assert.True(alice.Driver.Type("(Input)chatcontent", text) && alice.Driver.ClickWhen("(Button)send", 1));
                Assert.True(alice.Driver.RunUntil(ScreenHas, "The message is too long.", 2));
                // The result is ignored: the text never appears, so the call only lets 1.5 s of
                // game time pass before the next try.
                alice.Driver.RunUntil(ScreenHas, "no such text", 1.5f);
            }
            // 127 single-byte letters are the longest text accepted, one byte under the refused
            // 128.
            Assert.True(alice.Driver.Type("(Input)chatcontent", new string('x', 127)) && alice.Driver.ClickWhen("(Button)send", 1));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "Alice：[-]" + new string('x', 127), 10), "127 bytes are not sent");
            // Within 5 s of the last line.
            Assert.True(alice.Driver.Type("(Input)chatcontent", "again") && alice.Driver.ClickWhen("(Button)send", 1));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "Wait a moment before speaking again.", 2));
            // The notice's name is no one in the game.
            Assert.True(alice.Driver.ClickWhen("(Button)fname", 1));
            Assert.True(alice.Driver.RunUntil(ScreenHas, "That player is offline.", 10));
        }
    }

    // ---- run in the game's domain ----

    static bool ScreenHas(string text)
    {
        // This is a substring match on the whole screen dump, so a partial label or line is
        // enough.
        return Host.Screen().Contains(text);
    }

    /// <summary>
    /// The unboxing casts need place to hold exactly a ulong and a float, as the first test passes.
    /// </summary>
    static bool StandsAt(object[] place)
    {
        CBaseHomeAvatar avatar;
        // This returns false until the avatar exists and has a gameObject, and stays false while
        // its x is 0.1 or more from the target.
        return SingletonObject<HomeScene>.GetInst().m_avatarDict.TryGetValue((ulong)place[0], out avatar)
            && avatar.gameObject != null && Mathf.Abs(avatar.gameObject.transform.position.x - (float)place[1]) < 0.1f;
    }
}
