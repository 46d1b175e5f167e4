// Stand-in for the game's servers: buying vigor. The game buys it through the shop (3251) with the
// row DEFINE.VIGOR_ID (82000001), whose item is vigor (DEFINE.ITEM_VIGOR_ID, 41900103) and whose
// number is what a purchase gives (DEFINE.VIGOR_UINT_NUMBER, 120). The price is the row's (10
// diamonds) and 5 more for each purchase of the day, up to 50, as the client shows it; the day's
// purchases are as many as the role's VIP row allows (vip column 2). Any other row is the shop's.
using System;
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class Role
    {
        public uint VigorBought;      // purchases on VigorBoughtDay
        public uint VigorBoughtDay;
    }

    public partial class GameServer
    {
        const uint VigorItem = 41900103;

        // 3251 C2GReqBuyItem for the vigor row -> the diamonds, vigor and the day's count (3091),
        // then 3252 G2CAckBuyItem: 2500 bought, 225 no purchase left today, 1073 not enough
        // diamonds.
        private void OnBuyVigorOrItem(Connection c, BinaryReader br)
        {
            long start = br.BaseStream.Position;
            C2GReqBuyItem req = new C2GReqBuyItem();
            req.Read(br);
            string[] row = m_tables.Row("shop", req.uiShopItemId);
            Role role = c.Role;
            if (role == null || Tables.U(row, 2) != VigorItem)
            {
                br.BaseStream.Position = start;
                OnBuyItem(c, br);
                return;
            }
            if (role.VigorBoughtDay != DayNumber) { role.VigorBoughtDay = DayNumber; role.VigorBought = 0; }
            uint price = Math.Min(50, Tables.U(row, 8) + 5 * role.VigorBought);
            G2CAckBuyItem ack = new G2CAckBuyItem();
            if (role.VigorBought >= Num(Row("vip", VipLevel(role)), 2))
                ack.uiResult = (ushort)EnumErrorType.EnumErrorType_VigorBuyCountLimit;
            else if (!role.Take(DIAMOND, price, null))
                ack.uiResult = (ushort)EnumItemErr.ItemErr_NotEnoughDiamond;
            else
            {
                role.Vigor += (ushort)Tables.U(row, 4);
                role.VigorBought++;
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_Diamond, role.Diamond);
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_CurVigor, role.Vigor);
                Update(c, EnumUpdateAvatarType.UpdateAvatarType_TodayBuyVigorCount, role.VigorBought);
                ack.uiResult = (ushort)EnumShopErr.ShopErr_Success;
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_BUY_ITEM_RESULT, ack);
            Write("connection " + c.Id + ": buys vigor for " + price + " diamonds -> " + ack.uiResult + " (vigor " + role.Vigor + ", diamonds " + role.Diamond + ", bought today " + role.VigorBought + ")");
        }
    }
}
