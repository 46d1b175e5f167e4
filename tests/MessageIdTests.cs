using System.Collections;
using System.Reflection;
using Network;
using Xunit;

public class MessageIdTests
{
    [Fact]
    public void EveryRegisteredMessageIdIsUniqueAndTheLoginPathIsHandled()
    {
        // The program registers every handler on the one client GetNetworkClient gives; a fresh
        // client takes its place so the managers register as they do at start.
        typeof(NetworkClient)
            .GetField("gNetworkClient", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, new NetworkClient());
        NetworkClient client = NetworkClient.GetNetworkClient();

        // An id registered twice throws "Repeat add MessageID".
        SingletonObject<MessageHandlerFactory>.GetInst().Init();

        IDictionary handlers = (IDictionary)typeof(NetworkClient)
            .GetField("_dispatchs", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(client);
        // Connected, server list, guest login, roles, avatar, data sent, home entered.
        foreach (ushort id in new ushort[] { 100, 1009, 1011, 3004, 3015, 3019, 3067 })
        {
            Assert.True(handlers.Contains(id), "no handler for message " + id);
        }
    }
}
