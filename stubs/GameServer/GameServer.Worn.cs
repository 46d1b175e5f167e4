// Stand-in for the game's servers: the equipment a role wears, sent with the role when it enters the
// game (3063 G2CSendItemInfo, the worn bag: slot 1 the weapon, slot 2 the clothes).
using Protocol;

namespace StandIn
{
    public partial class GameServer
    {
        private static void SendWornEquipment(Connection c, Role role)
        {
            G2CSendItemInfo info = new G2CSendItemInfo();
            info.sItemInfoVec.Add(new PackItemInfo { uiIndex = 1, uiItemId = role.Weapon, uiItemNum = 1 });
            info.sItemInfoVec.Add(new PackItemInfo { uiIndex = 2, uiItemId = role.Clothes, uiItemNum = 1 });
            c.Send((ushort)ProCG.GAME_SEND_CLIENT_ITEMINFO, info);
        }
    }
}
