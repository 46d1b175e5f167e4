// Stand-in for the game's servers: the roles' items. A new role wears its starting weapon and
// clothes (slots 0 and 1 of the worn-equipment bag, the slot being the equipment type); the whole
// pack is sent when the role enters the game (3063 G2CSendItemInfo).
using System.Collections.Generic;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        // The role's pack slots: worn equipment 0-5, then a bag every 1000 (EnumItemBagRange).
        public readonly List<PackItemInfo> Items = new List<PackItemInfo>();

        public void Wear(uint weapon, uint clothes)
        {
            Items.Add(new PackItemInfo { uiIndex = 0, uiItemId = weapon, uiItemNum = 1 });
            Items.Add(new PackItemInfo { uiIndex = 1, uiItemId = clothes, uiItemNum = 1 });
        }
    }

    public partial class GameServer
    {
        private static G2CSendItemInfo ItemInfo(Role role)
        {
            G2CSendItemInfo info = new G2CSendItemInfo();
            info.sItemInfoVec.AddRange(role.Items);
            return info;
        }
    }
}
