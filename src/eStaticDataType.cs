public enum eStaticDataType
{
    /// <summary>
    /// Values count up from 0 in declaration order, so inserting a member here shifts the value of
    /// every later data type.
    /// </summary>
    STATICDATA_SOUND=0,
    STATICDATA_PARTICLE,
    STATICDATA_MAP,
    STATICDATA_PLAYER,
    STATICDATA_MONSTER,
    STATICDATA_MONSTEMODEL,

    STATICDATA_PET,
    STATICDATA_ITEM,
    STATICDATA_SKILL,
    STATICDATA_ACTION,
    STATICDATA_BUFF,
    STATICDATA_ATTR,

    STATICDATA_BASEAI,
    STATICDATA_EXTRAAI,
    STATICDATA_CAMERA,

    STATICDATA_DROPITEM,
    STATICDATA_GUITEXT,
    STATICDATA_SCRIPT,

    STATICDATA_PANEL,
    STATICDATA_EQUIP,

    STATICDATA_BATTLEPVE,
    STATICDATA_PLAYERCONFIG,
    STATICDATA_TECH,
    STATICDATA_SOUL,
    STATICDATA_SYNTHESIS,//宝石合成列表
    STATICDATA_SKILLUP,//技能升级列表

    /// <summary>
    /// The members from here on take their values from position only, so their numbers depend on
    /// every member declared above.
    /// </summary>
    STATICDATA_PARTNER, //佣兵
    STATICDATA_NPC,//静态数据
    STATICDATA_QUEST,  //任务
    STATICDATA_GAMESTORY,  //Gamestory    
    STATICDATA_GAMESTORY_TALK,//剧情对话
    STATICDATA_LEVELUP,	 //升级奖励
    STATICDATA_TIPS,  //系统提示
    STATICDATA_AURA,			//光环
    STATICDATA_SHOP,			//商店
    STATICDATA_RELICE,           //圣遗物


    STATICDATA_ARENAAWARD,          //竞技场排名奖励

    STATICDATA_MAPINFO,  //地图界面信息
    STATICDATA_RANDOM_NAME,//随机名字
    STATICDATA_MECHANISM,   //机关配置

    STATIC_ACHIEVE,//成就
    STATIC_GOAL,//成长

    STATIC_UIEFFECT, //UI特效
    STATIC_GAMEGUID, //新手引导
    STATIC_UISCENE,//UI场景
    STATIC_USUAL,//通用配置
    STATIC_WORLDBOSS,//世界BOSS

    STATC_OPEN, //系统开启

    STATIC_CONVOY,    //运镖

    STATIC_SEVEN,  //7天活动
    STATIC_ACTIVITY, //活动界面

    STATIC_ACTIVITYBASE,//活动类型

    STATC_PARTS,
    STATC_VIP,//vip
    STATC_PUBSHOP,//限时商店
    STATIC_SKIN,//主角皮肤

    STATIC_TEMPACTIVITY, //限时活动界面
    STATIC_TEMPACTIVITYBASE,//限时活动类型

    STATIC_GUILDACTIVITY, //军团活动
    STATIC_GUILD,//公会界面

    /// <summary>
    /// This member is last, so adding a new member before it changes its value.
    /// </summary>
    STATIC_CHAPTERREWARD,//手动加的静态数据
};
