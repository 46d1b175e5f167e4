// Stand-in for the game's servers: the points the shop of points spends from the bag, told to the
// client as the role's values it shows and checks there (UnionShopMediator, ExchangeMediator): the
// smelt essence (item 41900108, melting's yield) as uiSmeltExp, the tower coin (41900106, the
// tavern tab's currency) as uiPubIntegral, the arena points (41900105, the rank award's) as
// uiPvpIntegral; each at entering and whenever its slots change.
using System;
using System.Collections.Generic;
using Protocol;

namespace StandIn
{
    public partial class GameServer
    {
        public const uint SmeltEssence = 41900108;

        private static void PointsAvatarInfo(Role role, G2CSendAvatarInfo info)
        {
            info.uiSmeltExp = (ushort)Math.Min(role.Count(SmeltEssence), ushort.MaxValue);
            info.uiPubIntegral = role.Count(TowerCoin);
            info.uiPvpIntegral = role.Count(PvpCurrency);
        }

        private static void SendPoints(Connection c, Role role, List<PackItemInfo> slots)
        {
            if (slots.Exists(s => s.uiItemId == SmeltEssence)) Update(c, EnumUpdateAvatarType.UpdateAvatarType_Smelt, role.Count(SmeltEssence));
            if (slots.Exists(s => s.uiItemId == TowerCoin)) Update(c, EnumUpdateAvatarType.UpdateAvatarType_PubIntegral, role.Count(TowerCoin));
            if (slots.Exists(s => s.uiItemId == PvpCurrency)) Update(c, EnumUpdateAvatarType.UpdateAvatarType_PvpIntegral, role.Count(PvpCurrency));
        }
    }
}
