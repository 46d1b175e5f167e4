/*
 * Hooks every game subsystem up to the one shared network client at startup. Init fetches the
 * NetworkClient singleton and hands it, in a fixed sequence, to each subsystem singleton's
 * registration method. All of them therefore attach to the same instance whose UpdateRead later
 * dispatches incoming messages. Calling Init a second time repeats every registration.
 */
using Protocol;
using UnityEngine;
using Network;
using XLua;

/// <summary>
/// Hotfix and LuaCallCSharp are XLua attributes: the class can be patched from Lua and called from
/// Lua scripts.
/// </summary>
[Hotfix]
[LuaCallCSharp]
public class MessageHandlerFactory : SingletonObject<MessageHandlerFactory>
{
    public MessageHandlerFactory()
    {
    }

    /// <summary>
    /// Runs the registrations in order, starting with the main scene and then the player, items and
    /// the rest. The achievement and union managers use a differently named method, RegisteMassage,
    /// which takes the same client.
    /// </summary>
    public void Init()
    {
        // GetNetworkClient creates the client lazily on its first call and returns that same
        // object afterwards, so this local is the process-wide instance.
        var _NetworkClient = Network.NetworkClient.GetNetworkClient();
        //主场景消息注册
        SingletonObject<HomeScene>.GetInst().RegisteMessages(_NetworkClient);
        //角色
        SingletonObject<CPlayer>.GetInst().RegisteMessages(_NetworkClient);
        //道具
        SingletonObject<ItemManager>.GetInst().RegisteMessages(_NetworkClient);
        //伙伴
        SingletonObject<PetManager>.GetInst().RegisteMessages(_NetworkClient);
        //战魂
        SingletonObject<SoulManager>.GetInst().RegisteMessages(_NetworkClient);
        //技能
        SingletonObject<SkillManager>.GetInst().RegisteMessages(_NetworkClient);
        //伙伴冒险
        SingletonObject<PartnerManager>.GetInst().RegisteMessages(_NetworkClient);
        //好友
        SingletonObject<FriendManager>.GetInst().RegisteMessages(_NetworkClient);
        //任务
        SingletonObject<NpcTaskManager>.GetInst().RegisteMessages(_NetworkClient);
        //聊天
        SingletonObject<ChatRoomManager>.GetInst().RegisteMessages(_NetworkClient);
        //排行
        SingletonObject<RankManager>.GetInst().RegisteMessages(_NetworkClient);
        //世界BOSS
        SingletonObject<WorldBossManager>.GetInst().RegisteMessages(_NetworkClient);
        //登陆场景
        SingletonObject<LoginScene>.GetInst().RegisteMessages(_NetworkClient);
        //商城
        SingletonObject<ShopManager>.GetInst().RegisteMessages(_NetworkClient);
        //竞技场
        SingletonObject<ArenaManager>.GetInst().RegisteMessages(_NetworkClient);
        //邮件
        SingletonObject<MailManager>.GetInst().RegisteMessages(_NetworkClient);
        //成就系统
        SingletonObject<AchieveManager>.GetInst().RegisteMassage(_NetworkClient);
        //联盟
        SingletonObject<UnionManager>.GetInst().RegisteMassage(_NetworkClient);
        //爬塔
        SingletonObject<ClimbTowerManager>.GetInst().RegisteMessages(_NetworkClient);
        //占卜 
        SingletonObject<MoorManager>.GetInst().RegisteMessages(_NetworkClient);
        //扫荡
        SingletonObject<FightSweepManager>.GetInst().RegisteMessages(_NetworkClient);
        //押镖
        SingletonObject<ConvoyManager>.GetInst().RegisteMessages(_NetworkClient);
        //GM
        SingletonObject<GMManager>.GetInst().RegisteMessages(_NetworkClient);
        //开箱
        SingletonObject<OpenBoxManager>.GetInst().RegisteMessages(_NetworkClient);
        //签到
        SingletonObject<SignManager>.GetInst().RegisteMessages(_NetworkClient);
        //活动副本
        SingletonObject<HuodongManager>.GetInst().RegisteMessages(_NetworkClient);
    }
	
}
