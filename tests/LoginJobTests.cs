using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The start and log-in jobs, played through the host's hand against the stand-in server of this
// domain; each start of the program runs in an application domain of its own (the game keeps its
// state in statics).
public class LoginJobTests : IDisposable
{
    readonly GameServer m_server = new GameServer("127.0.0.1", 0);
    readonly System.Collections.Generic.List<string> m_log = new System.Collections.Generic.List<string>();
    readonly string m_data = Path.Combine(Path.GetTempPath(), "login-jobs-" + Guid.NewGuid().ToString("N"));

    public LoginJobTests()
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
    public void ASecondStartInTheSameFolderLogsIntoTheSameAccountAndItsRole()
    {
        using (Game first = new Game(m_server.Port, m_data, null))
            first.MakeRole("Hero");
        using (Game second = new Game(m_server.Port, m_data, null))
        {
            Assert.True(second.Driver.ClickWhen("(Button)start", 30));
            Assert.True(second.Driver.ClickWhen("(Button)jinruyouxi", 30));
            Assert.True(second.Driver.InHome(30), "the saved role did not enter the home town");
            Role role = m_server.GetAccounts().Single().Roles.Single();
            Assert.Equal(role.PlayerId, second.Driver.PlayerId());
        }
    }

    [Fact]
    public void EachSignInUserIdHasItsOwnAccount()
    {
        using (Game alice = new Game(m_server.Port, m_data + "-a", "alice"))
            alice.MakeRole("Alice");
        using (Game bob = new Game(m_server.Port, m_data + "-b", "bob"))
            bob.MakeRole("Bob");
        Assert.Equal(new[] { "alice:Alice", "bob:Bob" },
            m_server.GetAccounts().Select(a => a.Uuid + ":" + a.Roles.Single().Name).OrderBy(s => s));
    }

    [Fact]
    public void ADroppedConnectionReconnectsAndAnUnknownRoleGoesBackToLogin()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            ulong player = game.MakeRole("Hero");
            m_server.DropConnections();
            Assert.True(game.Driver.RunUntilReconnected(30), "no reconnect");
            lock (m_log) Assert.Contains(m_log, l => l.EndsWith("reconnect account " + game.Driver.AccountId() + " -> 1094"));
            Assert.True(game.Driver.InHome(1));
            Assert.Equal(player, game.Driver.PlayerId());

            // A restarted server knows no one: the game offers to retry, or to go back to login.
            m_server.Stop();
            GameServer restarted = new GameServer("127.0.0.1", m_server.Port) { Log = null };
            restarted.Start();
            try
            {
                Assert.True(game.Driver.ClickWhen("(Button)net_cancel", 30), "no reconnect popup");
                Assert.True(game.Driver.LoginScreenOpen(), "not back at the login screen");
            }
            finally
            {
                restarted.Stop();
            }
        }
    }

    [Fact]
    public void ChangeRoleGoesBackToRoleSelectAndInAgain()
    {
        using (Game game = new Game(m_server.Port, m_data, null))
        {
            ulong player = game.MakeRole("Hero");
            Assert.True(game.Driver.ClickWhen("(Button)systemset", 10));
            Assert.True(game.Driver.ClickWhen("(Button)changerole", 10));
            Assert.True(game.Driver.ClickWhen("(Button)jinruyouxi", 30), "no role select");
            Assert.True(game.Driver.InHome(30));
            Assert.Equal(player, game.Driver.PlayerId());

            // A swipe on the stage turns it to the next job: a Mage is made and entered.
            Assert.True(game.Driver.ClickWhen("(Button)systemset", 10) && game.Driver.ClickWhen("(Button)changerole", 10));
            Assert.True(game.Driver.WaitFor("(Button)jinruyouxi", 30));
            game.Driver.Swipe(700, 300, 400, 300);
            Assert.True(game.Driver.ClickWhen("(Button)jinruyouxi", 10) && game.Driver.WaitFor("(Input)shurukuang", 10) && game.Driver.Type("(Input)shurukuang", "Mage"));
            Assert.True(game.Driver.ClickWhen("(Button)queding", 10) && game.Driver.InHome(30));
            Assert.Equal(new uint[] { 11000002, 11000003 }, m_server.GetAccounts().Single().Roles.Select(r => r.Job));
        }
    }
}

// One start of the program in its own application domain.
sealed class Game : IDisposable
{
    readonly AppDomain m_domain = AppDomain.CreateDomain("game", null, AppDomain.CurrentDomain.SetupInformation);
    public readonly GameDriver Driver;

    public Game(int port, string dataPath, string puid)
    {
        Driver = (GameDriver)m_domain.CreateInstanceAndUnwrap(typeof(GameDriver).Assembly.FullName, typeof(GameDriver).FullName);
        Driver.Start(port, dataPath, puid);
    }

    // A new role named so, from the login screen to the home town; its player id.
    public ulong MakeRole(string name)
    {
        Assert.True(Driver.ClickWhen("(Button)start", 30), "no start button");
        Assert.True(Driver.ClickWhen("(Button)jinruyouxi", 30), "no role select");
        Assert.True(Driver.WaitFor("(Input)shurukuang", 10) && Driver.Type("(Input)shurukuang", name), "no naming screen");
        Assert.True(Driver.ClickWhen("(Button)queding", 10));
        Assert.True(Driver.InHome(30), "no home town");
        return Driver.PlayerId();
    }

    // Runs the game until a condition of this domain (the server's state) holds, up to ten seconds.
    public bool Until(Func<bool> condition)
    {
        for (int i = 0; i < 50 && !condition(); i++) Driver.Run(0.2f);
        return condition();
    }

    public void Dispose()
    {
        Driver.Quit();
        AppDomain.Unload(m_domain);
    }
}

// The host's hand in the game's domain.
public class GameDriver : MarshalByRefObject
{
    Host m_host;

    public void Start(int port, string dataPath, string puid)
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = dataPath;
        m_host = new Host();
        m_host.Start("127.0.0.1", port);
        m_host.Puid = puid;
    }

    public bool WaitFor(string name, float seconds) { return m_host.RunUntil(() => Host.Find(name) != null, seconds); }
    public bool ClickWhen(string name, float seconds) { return WaitFor(name, seconds) && m_host.Click(name); }
    public bool Type(string name, string text) { return m_host.Type(name, text); }
    public void Touch(float x, float y) { EasyTouch.RaiseTouch(new Vector2(x, y)); }
    public void Swipe(float x1, float y1, float x2, float y2) { EasyTouch.RaiseSwipe(new Vector2(x1, y1), new Vector2(x2, y2)); }
    public bool TouchObject(string name) { Vector3 p = SingletonObject<CCamera>.GetInst().GetCamera().WorldToScreenPoint(Host.Find(name).transform.position); Touch(p.x, p.y); return true; }
    public string Text(string name) { GameObject go = Host.Find(name); return go == null ? null : go.GetComponent<UILabel>().text; }
    public bool InHome(float seconds) { return m_host.RunUntil(() => m_host.Client.GetCurrentState() == eGameState.Home && Host.Find("(Button)systemset") != null, seconds); }
    public ulong PlayerId() { return SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPlayerId; }
    public ulong AccountId() { return SingletonObject<LoginScene>.GetInst().getAccountId(); }
    public bool LoginScreenOpen() { return m_host.RunUntil(() => SingletonObject<LoginMediator>.GetInst().IsOpen, 5); }
    public void Quit() { EngineHost.Quit(); }
    public bool Drag(string name, float dx, float dy, float seconds) { return m_host.Drag(name, dx, dy, seconds); }
    public void Run(float seconds) { m_host.RunFor(seconds); }
    public bool Shows(string text, float seconds) { return m_host.RunUntil(() => Host.Screen().Contains(text), seconds); }
    // Runs a step of a test in the game's domain (a lambda without captures) and hands back its result.
    public object Call(Func<object> step) { return step(); }
    // The position of the object of that name in the scene (the player's model is named by its account id).
    public float[] PositionOf(string name)
    {
        GameObject go = Host.Find(name);
        return go == null ? null : new[] { go.transform.position.x, go.transform.position.y, go.transform.position.z };
    }
    public bool Until(Func<bool> condition, float seconds) { return m_host.RunUntil(condition, seconds); }
    // Runs the game until a static condition of a test, checked in this domain, holds.
    public bool RunUntil<A>(Func<A, bool> condition, A arg, float seconds) { return m_host.RunUntil(() => condition(arg), seconds); }

    // The game sees its connection drop, then connects again.
    public bool RunUntilReconnected(float seconds)
    {
        Network.NetworkClient client = Network.NetworkClient.GetNetworkClient();
        return m_host.RunUntil(() => client.State != Network.NetworkClient.EState.Connected, seconds)
            && m_host.RunUntil(() => client.State == Network.NetworkClient.EState.Connected, seconds)
            && !m_host.RunUntil(() => Host.Find("(Button)net_cancel") != null, 2);
    }
}
