// Stand-in for the game's servers: buying from the game's shops (3251 C2GReqBuyItem), for every
// shop that sells through it (gems, pet and soul food, the smelt shop...). The shop table's row
// (CShopLoader: 2 item, 4 number of items the price buys, 6 currency item id, 7 pay id, 8 price)
// decides: the number asked costs price * asked / number in the row's currency (gold, diamonds or
// an item of the bag, such as the smelt currency), taken before the items are given (the boss
// energy item fills the role's world boss energy). A row with a
// pay id is bought with real money, through the platform: answered unpaid.
using System.Collections.Generic;
using System.IO;
using Protocol;

namespace StandIn
{
    public partial class GameServer
    {
        // 3251 -> the wealth and slots changed (3091, 3045), then 3252 G2CAckBuyItem: 304 a
        // real-money row (a diamond pack asks for no number), 2501 no such row or nothing asked,
        // 1082 not enough gold, 1073 not enough diamonds, 200 not enough of the currency item,
        // 2500 bought.
        private void OnBuyItem(Connection c, BinaryReader br)
        {
            C2GReqBuyItem req = new C2GReqBuyItem();
            req.Read(br);
            Role role = c.Role;
            if (role == null) return;
            string[] row = m_tables.Row("shop", req.uiShopItemId);
            uint item = Tables.U(row, 2), bundle = System.Math.Max(1u, Tables.U(row, 4)), currency = Tables.U(row, 6);
            uint cost = Tables.U(row, 8) * req.uiItemNum / bundle;
            string payId = row != null && row.Length > 7 ? row[7].Trim() : string.Empty;
            G2CAckBuyItem ack = new G2CAckBuyItem();
            uint gold = role.Gold, diamond = role.Diamond, exp = role.Exp;
            List<PackItemInfo> changed = new List<PackItemInfo>();
            if (payId.Length > 0 && payId != "0") ack.uiResult = (ushort)EnumErrorType.EnumErrorType_ShopDataError;
            else if (row == null || item == 0 || req.uiItemNum == 0) ack.uiResult = (ushort)EnumShopErr.ShopErr_NotExist;
            else if (!role.Take(currency, cost, changed))
                ack.uiResult = currency == GOLD ? (ushort)1082 : currency == DIAMOND ? (ushort)EnumItemErr.ItemErr_NotEnoughDiamond : (ushort)EnumErrorType.EnumErrorType_ItemNotEnough;
            else
            {
                if (item == BossEnergy) Update(c, EnumUpdateAvatarType.UpdateAvatarType_BossVigor, role.BossVigor += req.uiItemNum);
                else role.Give(item, req.uiItemNum, changed);
                SendChanges(c, role, gold, diamond, exp, changed);
                ack.uiResult = (ushort)EnumShopErr.ShopErr_Success;
            }
            c.Send((ushort)ProCG.GAME_ACK_CLIENT_BUY_ITEM_RESULT, ack);
            Write("connection " + c.Id + ": buy " + req.uiItemNum + " of shop row " + req.uiShopItemId + " -> " + ack.uiResult);
        }
    }
}
