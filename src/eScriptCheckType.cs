public enum eScriptCheckType
{
    //NPC（2000）
    NPC_HP_PERCENT = 2001,//血量百分比
    NPC_HP = 2002,//血量

    //范围（5000）
    NPC_ENEMY_AREA = 5001,//目标距离自己的距离_Value1<范围<Value2
    NPC_ENEMY_DIRECTION = 5002,//目标在自己的哪个方向：Value1：N/4，表示第几个扇形

    //都不属于
    NOT_CHECKED = 9999,
}
