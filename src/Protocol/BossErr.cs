/*
 * Boss result codes occupy 2700 to 2707, and 2700 means success. The values are explicit, so codes
 * are matched by number and not by declaration order.
 */
namespace Protocol
{
    public enum BossErr
    {
        BossErr_Success = 2700,               //成功
        BossErr_BossNotExist = 2701,          //boss不存在
        BossErr_VigorNotEnough = 2702,        //体力不足
        BossErr_PlayerNotHasTheBoss = 2703,   //玩家没有那个boss
        BossErr_KillBoss = 2704,              //协助刀
        BossErr_InvitePlayer = 2705,          //协助邀请提示
        BossErr_AlreadyKilled = 2706,         //已经击杀了
        BossErr_LevelNotEnough = 2707,        //等级不足
    }      
}
