using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class HomeWalkTests
{
    // The role's starting clothes and weapon arrive with its items and make the player's model in
    // the town; the joystick walks it, and the position sync brings the new place to the server.
    [Fact]
    public void TheJoystickWalksThePlayersModelAndTheServerFollows()
    {
        GameServer server = new GameServer("127.0.0.1", 0) { Log = null };
        server.LoadPlayerConfig(EngineHost.AssetsPath);
        server.Start();
        try
        {
            using (Game game = new Game(server.Port, Path.Combine(Path.GetTempPath(), "walk-" + Guid.NewGuid().ToString("N")), null))
            {
                game.MakeRole("Walker");
                string model = game.Driver.AccountId().ToString();
                Assert.True(game.Driver.WaitFor(model, 10), "no model of the player");
                float[] start = game.Driver.PositionOf(model);
                Assert.True(game.Driver.Drag("joystick", 60, 0, 2));
                game.Driver.Run(1.5f);
                float[] end = game.Driver.PositionOf(model);
                Assert.True(Math.Abs(end[0] - start[0]) + Math.Abs(end[2] - start[2]) > 1, "the player did not move");
                Role role = server.GetAccounts().Single().Roles.Single();
                // The town sends a place once it lies 0.1 or more from the last one sent.
                Assert.True(game.Until(() => Math.Sqrt(Math.Pow(end[0] - role.X, 2) + Math.Pow(end[2] - role.Z, 2)) < 0.1),
                    "the server holds " + role.X + ", " + role.Z + ", the town " + end[0] + ", " + end[2]);
            }
        }
        finally
        {
            server.Stop();
        }
    }
}
