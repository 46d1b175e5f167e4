/// <summary>
/// RoleEquip is 0; the rest count up in declaration order.
/// </summary>
public enum ePackItemType
{
    RoleEquip = 0,      //角色装备
    EquipType,          //装备类型
    NormalType,         //普通类型
    PetFoodType,        //宠物口粮概要类型
    MountFoodType,      //坐骑口粮概要类型
    PartnerCardType,    //佣兵好感卡类型
    WELRETECChipType,		//魂魄芯片
};
