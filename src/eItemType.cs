/// <summary>
/// None is explicitly 0; the other members take 1 to 8 in declaration order.
/// </summary>
public enum eItemType
{
    None = 0,
    ConsumeItem,         //消耗品
    DiamoneItem,         //钻石或者金币
    BoxItem,             //宝箱
    SneceItem,        //神册
    EquipItem,			 //装备
    JinjieItem,			 //觉醒材料
    YongbingqiyueItem,   //佣兵契约
    SuipianItem,         //碎片
};
