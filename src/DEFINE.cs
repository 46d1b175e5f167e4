/*
 * Collects the game's shared constants in one static class, which C# never lets anyone
 * instantiate. It holds Unity layer numbers and tags, and IDs for scenes, effects, sounds, camera
 * actions, buffs, AI, items and jobs. It also holds asset paths, shader and shader-property names,
 * bone and bind-point names, and assorted tuning numbers. The const members are copied into each
 * caller at compile time, so changing one needs every dependent assembly rebuilt. The static
 * array, Vector3 and Color fields are single shared objects read at run time, which is why
 * UnityEngine is imported. Only the follow-camera culling mask is computed, from the layer
 * numbers; every other value is a literal.
 */
using UnityEngine;
public static class DEFINE
{
    /// <summary>
    /// Three labels at indices 0 to 2. As a non-readonly static array rather than a const, any
    /// element or the whole array can be replaced at run time, and every reader sees the change.
    /// </summary>
    public static string[] STANDARD_FLAG = { "(白标)", "(蓝标)", "(橙标)" };
    #region  layer
    /// <summary>
    /// These are Unity layer indices, valid only from 0 to 31, because they are used as bit
    /// positions (1 &lt;&lt; layer) in masks such as CAMERA_FOLLOW_ORIGINAL_CULLING_MASK below. A
    /// number here only works if the same layer index exists in the project.
    /// </summary>
    public const int NGUI_LAYER_ONE = 8;  //NGUI 2D界面图层
    public const int EFFECT_LAYER = 9;   //特效层
    public const int TERRAINLAYER = 10;   //地形层
    public const int AVATAR_LAYER = 11;  //主角层
    public const int MONSTER_LAYER = 12;  //敌人层
    public const int MECHANISM_LAYER = 13; //可交互的设备层
    public const int HOMENPC_LAYER = 14;  // 家园场景npc
    /// <summary>
    /// 位置在数据库内配置各个场景内具体位置
    /// </summary>
    public const int AIR_WALL = 15;   //  墙体
    public const int NPC_TRIGGER_LAYER = 16;  //   npc任务
    public const int ALLY_LAYER = 17;  //   友方数据
    public const int PET_LAYER = 18; //  宠物
    public const int NGUI3D_LAYER = 19; // 模型替身层
    public const int PROJECTOR = 20; // 投影层
    public const int TOUCHEFFECT = 21;//屏幕点击特效层
    public const int HOMEAVATAR_LAYER = 22 ;  //家园角色层
    public const int AIFRIEND_LAYER = 23;  //boss战甜蜜地对象
    public const int NGUI_LAYER_TWO = 24; //NGUI 2D界面图层
    public const int NGUI_LAYER_THREE = 25; //3D UI图层
    public const int SKILLCHECK__LAYER = 26;
    public const int EXPLODER_LAYER = 27; //爆破王层
    public const int NEWBIEGUID_LAYER = 28;  // 新手引导的层
    /// <summary>
    /// Numbering jumps from 28 to 31, so layers 29 and 30 have no constant in this class.
    /// </summary>
    public const int PARTNERPAGE_LAYER = 31;

    /// <summary>
    /// Unity compares tags as exact, case-sensitive text, so each string must match a project tag
    /// character for character.
    /// </summary>
    public const string UNTAGGED_OBJECT_TAG = "Untagged";
    public const string FLYPARTICLE_OBJECT_TAG = "FlyingObject";     //飞行粒子
    public const string AVATAR_OBJECT_TAG = "Avatar";        //本角色
    public const string CARRIAGE_OBJECT_TAG = "Carriage";
    public const string AIFRIEND_OBJECT_TAG = "AIFriend";   // 友方ai对象
    #endregion
    #region  场景ID 
    //主角色选择场景
    public const uint SELECT_AVATAR_SCENE_ID = 10010001;

    //主场景ID
    public const uint HOME_SCENE_ID = 10010000;

    //新手剧情场景
    public const uint NEW_PLAYER_SCENE_ID = 10011000;

    /// <summary>
    /// These two IDs are int while the neighbouring scene IDs are uint. Comparing an int with a
    /// uint in C# widens both to long, so comparisons with these positive values still behave as
    /// plain numeric checks.
    /// </summary>
    public const int TEST_SCENE_ID = 10010003;
    public const int LOGIN_SCENE_ID = 10010014;
    public const uint WORLD_MAP_ID = 10010006;
    public const uint ARENA_SCENE_ID = 10010005;
  
 public const uint CONVOY_SCENE_ID = 10010015;
    #endregion
    public const uint UNION_SCENE_ID = 10010019;
    #region  UI界面 场景ID
    //伙伴合成界面场景
    public const uint UISCENE_HUOBANHECHENG_ID = 100001;
    //伙伴炼界面场景
    public const uint UISCENE_RONGLIAN_ID = 100002;
    //  爬塔
    public const uint UISCENE_PATA_ID = 100003;

    #endregion
    #region 船出航

    /// <summary>
    /// Typed float although written as a whole number; no unit is given here.
    /// </summary>
    public const float SHIP_TIME = 1200;
    /// <summary>
    /// 资源路径设置
    /// </summary>
    public const string SHIP_Name_1 = "resources/npc/ship/fkt01.x";
    /// <summary>
    /// The five ship asset paths differ only in the two-digit suffix, 01 to 05.
    /// </summary>
    public const string SHIP_Name_2 = "resources/npc/ship/fkt02.x";
    public const string SHIP_Name_3 = "resources/npc/ship/fkt03.x";
    public const string SHIP_Name_4 = "resources/npc/ship/fkt04.x";
    public const string SHIP_Name_5 = "resources/npc/ship/fkt05.x";
    #endregion
    //人物界面场景
    public const uint UISCENE_CHARACTER_ID = 100004;

  
    public const uint DEAD_PARTICLEID = 14001;

    public const uint MONSTER_BRON_PARTICLED = 16000021;   //怪物出生特效

    public const uint AVATAR_RIDE_YANGCHEN = 16000221;    //骑坐骑的时候的扬尘

    public const uint SOUL_SHOW = 16000231;      //命魂出现时候显示

    public const uint CHOOSE_DIRECTION_PARTICLEID = 11010103;

    public const uint LOGIN_KZS_STP = 16000081;       //控制首特效
    public const uint LOGIN_CK_STP = 16000101;       //村口左特效

    public const uint LOGIN_CK_STP1 = 16000102;     //村口右特效

    public const uint LOGIN_FS_STP_O = 16000131;     //飞船左特效

    public const uint LOGIN_FS_STP_T = 16000141;     //飞船右特效

    public const uint LOGIN_SWS_STP_O = 16000171;     //宇宙所有

    public const uint LOGIN_SWS_STP_T = 16000181;     //宇宙所有

    public const uint LOGIN_GROUD = 16000201;        //地面特效

    public const uint SELECT_NPC_PARTICLEID = 70000102;


    public const uint MONSTER_BEHIT_BLOOD_ID = 19010051;



    #region 音效
    //骑乘音效
    public const uint SOUND_AVATAR_RIDE_BEGIN = 406;
    public const uint SOUND_AVATAR_RIDE_END = 407;

    /// <summary>
    /// The pet sounds use the same begin/end pairing as the ride sounds, with consecutive IDs 408
    /// and 409 following 406 and 407.
    /// </summary>
    public const uint SOUND_AVATAR_PET_BEGIN = 408;
    public const uint SOUND_AVATAR_PET_END = 409;
    #endregion
    #region 利用NGUI进行的界面显示层级控制
    /// <summary>
    /// Boss背景音乐
    /// </summary>
    public const int BOSS1_BACKGOUND_SOUNDID = 803;
    /// <summary>
    /// These sound IDs are int, while the ride and pet sound IDs above are uint.
    /// </summary>
    public const int BATTLE_WIN_SOUNDID = 402;
    public const int UI_CLICK_SOUNDID = 1001;
    public const int UI_BOXROTATION_ONE_SOUNDID = 1002;
    public const int UI_BOXROTATION_TWO_SOUNDID = 1003;

    /// <summary>
    /// ngui  背景的最低层级
    /// </summary>
    public const int NGUI_DEPTH_BACKGROUND = 10;
    /// <summary>
    /// NGUI前景 3D最终层级
    /// </summary>
    public const int NGUI3D_DEPTH = 30;
    #endregion
    #region 摄像机 
    /// <summary>
    /// 摄像机 慢放ID
    /// </summary>
    public const uint CAMERA_GAMEOVER_BULLETTIME_ID = 1020;

    /// <summary>
    /// 飞马拉近动作
    /// </summary>
    public const uint CAMERA_GAMEOVER_PULL_NEAR_ID = 1033;

    /// <summary>
    /// 飞马推远动作
    /// </summary>
    public const uint CAMERA_GAMEOVER_PULL_FAR_ID = 1050;
    /// <summary>
    /// 摄像机近景动作
    /// </summary>
    public const uint CAMERA_PET_MOUNT_PULL_NEAR_ID = 1063;

    /// <summary>
    /// 摄像机远近动作
    /// </summary>
    public const uint CAMERA_PET_MOUNT_PULL_FAR_ID = 1064;


    public const uint CAMERA_CRIT_EFFECTS = 60020011;

    /// <summary>
    /// 伙伴满级摄像机拉近 
    /// </summary>
    public const uint PARTNER_CAMERA_ZOOM_IN = 1037;
    /// <summary>
    /// 伙伴满级摄像机推远
    /// </summary>
    public const uint PARTNER_CAMERA_ZOOM_OUT = 1038;
    /// <summary>
    /// 伤害表现摄像机慢放
    /// </summary>
    public const uint HIT_RESULT_BULLET_TIME = 3001;

    /// <summary>
    /// 伤害表现摄像机震动
    /// </summary>
    public const uint HIT_RESULT_SHAKE = 3002;

    /// <summary>
    /// boss剧情摄像机：推镜头
    /// </summary>
    public const uint CAMERA_BOSS_SP_GO = 4001;

    /// <summary>
    /// boss剧情摄像机：拉镜头
    /// </summary>
    public const uint CAMERA_BOSS_SP_BACK = 4002;

    /// <summary>
    /// boss剧情摄像机：慢放
    /// </summary>
    public const uint CAMERA_BOSS_BULLETTIME = 4003;

    /// <summary>
    /// boss剧情摄像机：变黑
    /// </summary>
    public const uint CAMERA_BOSS_DRAK = 4004;

    /// <summary>
    /// boss剧情摄像机：跳回最初画面
    /// </summary>
    public const uint CAMERA_BOSS_BACK = 4005;

    /// <summary>
    /// 最新的B脸剧情慢放
    /// </summary>
    public const uint CAMERA_BOSS_NEW_BULLETTIME =5002;
    /// <summary>
    /// 最新的B脸剧情变黑
    /// </summary>
    public const uint CAMERA_BOSS_NEW_DRAK =5001;
    /// <summary>
    /// 最新的B脸剧情回归
    /// </summary>
    public const uint CAMERA_BOSS_NEW_BACK =5003;
    /// <summary>
    /// 角色死亡--慢放
    /// </summary>
    public const uint CAMERA_AVATER_DIE_BULLETTIME =6001;
    /// <summary>
    /// 角色死亡--变黑
    /// </summary>
    public const uint CAMERA_AVATER_DIE_DARK =6002;
    /// <summary>
    /// 角色死亡--回归
    /// </summary>
    public const uint CAMERA_AVATER_DIE_BACK =6003;

    /// <summary>
    /// Shares the value 1002 with UI_BOXROTATION_ONE_SOUNDID. The two are separate constants, so
    /// editing one leaves the other unchanged.
    /// </summary>
    public const uint CAMERA_AVATAR_FLY_FIGHT = 1002;
    #endregion
    #region 游戏剧情 寒霜城
    #endregion
    #region 物品品质
    /// <summary>
    /// Item quality, one star for white up to five for red.
    /// </summary>
    public const uint ITEM_QUALITY_WHITE = 1;
    /// <summary>
    /// Quality runs from 1 to 5 with no 0. EQUIP_QULITY_ICON below has five entries at indices 0 to
    /// 4.
    /// </summary>
    public const uint ITEM_QUALITY_GREEN = 2;
    public const uint ITEM_QUALITY_BLUE = 3;
    public const uint ITEM_QUALITY_PURPLE = 4;
    public const uint ITEM_QUALITY_RED = 5;
    #endregion
    #region 摄像机lookat角色的cullingMask
    /// <summary>
    /// XOR with -1, whose bits are all ones, clears just the listed bits and keeps the rest, so the
    /// camera renders every layer except 8, 19, 21, 24 and 25. The literal 256 is 1 &lt;&lt; 8, the
    /// same number as NGUI_LAYER_ONE, but it is written out, so renumbering NGUI_LAYER_ONE does not
    /// move it. Worked total: 256 + 524288 + 2097152 + 16777216 + 33554432 = 52953344, and -1 ^
    /// 52953344 = -52953345.
    /// </summary>
    public const int CAMERA_FOLLOW_ORIGINAL_CULLING_MASK = -1 ^ ((1 << DEFINE.TOUCHEFFECT) | (1 << DEFINE.NGUI3D_LAYER) | 256 | (1 << DEFINE.NGUI_LAYER_TWO) | (1 << DEFINE.NGUI_LAYER_THREE));
    #endregion
    #region 使用Shader名称
    /// <summary>
    /// 使用Shader名称
    /// </summary>
    public const string SHADER_VERTLIT = "RimLightSpce";
    /// <summary>
    /// A shader is identified by its full name, including the slash-separated folder part. Renaming
    /// a shader asset means editing this text to match.
    /// </summary>
    public const string SHADER_VERTLIT_ALPHA_DEPTH_ON = "MyMobile/Monster/Transparent_VertLit";
    public const string SHADER_VERTLIT_ALPHA_DEPTH_OFF = "MyMobile/Avatar AlphaVertex";
    public const string SHADER_VERTLIT_XRAY = "MyMobile/XRayAndBackLightVertex";
    public const string SHADER_VERTLIT_SCREEN_ADD_3000 = "MyMobile/Color/Add";    //暂无
    public const string SHADER_VERTLIT_SCREEN_BLEND_3000 = "MyMobile/Color/Blend"; //暂无
    public const string SHADER_VERTLIT_COLOR_DIFFUSE_2000 = "MyMobile/Color/Diffuse";  //暂无
    public const string SHADER_VERTILT_SCREEN_BLEND_ALPHA_3000 = "MyMobile/Color/Blend_Alpha";
    public const string SHADER_VERTLIT_SCREEN_BLEND_LATE_3100 = "MyMobile/Color/Blend_Late"; //暂无
    public const string SHADER_VERTLIT_TIME_HART_DIFFUSE = "MyMobile/Hard/Diffuse";         //暂无
    public const string SHADER_VERTLIT_DIRECTLIGHT = "MyMobile/VertexLit/DirectLight";  //暂未使用

    public const string SHADER_TOON_OUTLINE = "Toon/Basic Outline";
    public const string SHADER_VERTLIT_FULL_SCREEN = "MyMobile/Screen/Diffuse_Full";
    public const string SHADER_VERTLIT_EFFECT_BLUR = "MyMobile/Blur";
    public const string SHADER_VERTLIT_EFFECT_FOW = "MyMobile/FogOfWar/Diffuse";
    #endregion
    #region 游戏UI Shader
    /// <summary>
    /// The spaces inside these UI shader names are part of the names.
    /// </summary>
    public const string SHADER_UNLIT_TRANSPARENT_COLORED_IMAGE = "Unlit/Transparent Colored Image";
    public const string SHADER_UNLIT_TEXTURE = "Unlit/Texture";
    #endregion
    #region Shader属性名称
    /// <summary>
    /// 使用Shader属性名称
    /// </summary>
    #region MyMobile/Avatar AlphaVertex
    /// <summary>
    /// 使用Shader属性名称
    /// </summary>
    public const string SHADER_PROPERTY_ALPHACON = "_AlphaCon";
    #endregion
    /// <summary>
    /// Each string has to equal a property name declared in the shader. The text is what gets
    /// matched, not the constant's own name.
    /// </summary>
    public const string SHADER_PROPERTY_HITCOLOR = "_HitColor";
    public const string SHADER_PROPERTY_COLOR = "_Color";
    public const string SHADER_PROPERTY_EXPAND = "_Expand";
    public const string SHADER_PROPERTY_SUBTRACTS = "_Subtract";
    public const string SHADER_PROPERTY_LIGHTPOSITION = "_LigthPos";
    public const string SHADER_PROPERTY_LIGHTCOLOR = "_LigthColor";
    public const string SHADER_PROPERTY_INTENSITY = "_Intensity";
    public const string SHADER_PROPERTY_OUTLINE = "_Outline";

    public const string SHADER_PROPERTY_RIMCOLOR = "_RimColor";
    public const string SHADER_PROPERTY_RIMWIDTH = "_RimWidth";
    
    #endregion
    #region BUFF列表

    /// <summary>
    /// 角色复活BUFF
    /// </summary>
    public const uint AVATAR_RESURRECT_SKILL = 51990101;
    /// <summary>
    /// 伙伴出场的BUFFID
    /// </summary>
    public const uint PARTNER_ENTER_SKILL = 51980101;

    /// <summary>
    /// 永久耐力 BUFF
    /// </summary>
    public const uint FOREVER_ENDURE_BUFF_ID = 9008;
    /// <summary>
    /// 角色受击硬直免疫BUFFID
    /// </summary>
    public const uint AVATAR_BEHIT_INVINCIBILITY_BUFF_ID = 9009;
    /// <summary>
    /// 永久无敌BUFF
    /// </summary>
    public const uint FOREVER_INVINCIBILITY_BUFF_ID = 9002; 
    /// <summary>
    /// 永久无敌并隐身不攻击BUFF
    /// </summary>
    public const uint FOREVER_INVINCIBILITY_HIDE_BUFF_ID = 9001;

    /// <summary>
    /// 无限流BUFF
    /// </summary>
    public const uint BOSS_WEAKNESS_BUFF_ID = 1030; //测试boss无限流贴得BUFF，应该使用1031，但由於boss释放技能ＢＵＦＦ1031直接被删除，所以改为1030；

    /// <summary>
    /// 出生霸体BUF
    /// </summary>
    public const uint BIRTH_BUFF_ID = 9020;

    /// <summary>
    /// boss战入场霸体BUF
    /// </summary>
    public const uint LAST_STUN_BUFFID = 1031;

    /// <summary>
    /// 角色永久耐力BUFF
    /// </summary>
    public const uint ARENA_LIFE_BUFF = 9997;

    /// <summary>
    /// 无限敌人，但是无法攻击BUFF
    /// </summary>
    public const uint ARENA_IMMORTALIZATION_BUFF = 9998;

    /// <summary>
    /// 伤害增高BUFF
    /// </summary>
    public const uint ARENA_ENHANCE_BUFF = 9999;
    /// <summary>
    /// 剧情流ai
    /// </summary>
    public const uint AVATAR_BASE_AI_ID = 1008;

    /// <summary>
    /// ai 友方ai
    /// </summary>
    public const uint FRIEND_BASE_AI_ID = 1011;

    public const uint ARENA_BATTLE_AI_ID = 1012;

    /// <summary>
    /// 小妖塔模拟方ai
    /// </summary>
    public const uint CLIMBTOWER_AI_ID = 1023;
    /// <summary>
    /// 荒野PVP
    /// </summary>
    public const uint WASTELAND_BATTLE_AI_ID = 1017;
    #endregion
    #region  登录界面角色序列帧起始动作ID
    /// <summary>
    /// 新手引导，指引开始
    /// </summary>
    public const uint NEWBIEGUIDE_STARTINDEX = 14006;
    #endregion

    #region 手指按压时间设置
    public const float HOLD_TIME = 0.6f;
    #endregion

    #region  充值ID
    public const uint CHARGE_TRIGGER_ID = 1000302;
    #endregion

    /// <summary>
    /// These are float, so dividing them keeps the fraction: 1136 / 640 gives 1.775. As int, the
    /// same division would give 1.
    /// </summary>
    public const float STANDARD_WIDTH = 1136;
    public const float STANDARD_HEIGHT = 640;
    
    public const uint VIP_FUNCCOUNT = 7;
    /// <summary>
    /// Typed byte, so these limits can never exceed 255; the values set are 35, 16 and 50.
    /// </summary>
    public const byte MAX_OPENID_LENGTH = 35;
    public const byte MAX_PF_LENGTH = 16;
    public const byte MAX_PLAYER_NAME_LENGTH = 50;//8uint16
    public const uint DEFAULT_IMMEDIATE_TURN_DISTANCE = 5;

    #region TEAM
    /// <summary>
    /// PARTNER_NPCTYPE_ID has the same value, 12011001, as ESCORT_MAP_ID_MODEL_ONE. Editing one
    /// leaves the other as it is.
    /// </summary>
    public const uint PET_NPCTYPE_ID = 14000101;
    public const uint SOUL_NPCTYPE_ID = 13000101;
    public const uint PARTNER_NPCTYPE_ID = 12011001;
    #endregion
    #region Camera
    #endregion

    #region 自动攻击
    /// <summary>
    /// 自动攻击距离判断>默认值
    /// </summary>
    public const float AVATAR_ATTACK_CHASE_DISTANCE = 2.0f;
    #endregion

    #region 经验

    /// <summary>
    /// ITEM_EXP and ITEM_GOLD hold the same values as EXP_ID and MONEY_ID further down (41900104
    /// and 41900101). Each pair is independent, so editing one does not change its twin.
    /// </summary>
    public const uint ITEM_EXP = 41900104;
    public const uint ITEM_GOLD = 41900101;
    public const uint ITEM_DIAM = 41900102;
    public const uint ITEM_CHALLENGEVOLUME = 41900109;

    public const uint ITEM_TEMP = 41020101;
    #endregion
    #region Camera
    public const float DEFAULT_TURN_SPEED = 6f;
    #endregion
    public const float  NPC_ATTACK_JUDGE_TIME = 0.5f;
    public const float  TRUSTEESHIP_CHECK_RADIUS= 10f;

    #region JOB
    /// <summary>
    /// Each job ID equals JOB_START_ID plus an offset from 1 to 4. For example, JOB_ID_FASHI −
    /// JOB_START_ID = 11000003 − 11000000 = 3.
    /// </summary>
    public const uint JOB_ID_CHIKE = 11000001;
    public const uint JOB_ID_SHENGWUSHI = 11000002;
    public const uint JOB_ID_FASHI = 11000003;
    public const uint JOB_ID_ZHAOHUANSHI = 11000004;
    #endregion
    #region pet

    /// <summary>
    /// The three pet experience items step by 100 in their middle digits: 41310101, 41310201 and
    /// 41310301.
    /// </summary>
    public const uint ITEM_PET_LOW_EXP = 41310101;
    public const uint ITEM_PET_MID_EXP = 41310201;
    public const uint ITEM_PET_HIG_EXP = 41310301;

    /// <summary>
    /// 饲料ID
    /// </summary>
    public const uint ITEM_PETFOOD_ADVANCEDID = 42000301;
    /// <summary>
    /// 商店饲料ID
    /// </summary>
    public const uint SHOP_PETFOOD_ADVANCEDID = 84000001;


    #endregion
    #region Mount
    /// <summary>
    /// The mount food pair follows the pet food pair: item 43000301 against 42000301, and shop
    /// 84000002 against 84000001.
    /// </summary>
    public const uint ITEM_MOUNTFOOD_ADVANCEDID = 43000301;
    public const uint SHOP_MOUNTFOOD_ADVANCEDID = 84000002; 
   
        #endregion
    #region Expedition

    public const float NPC_REMAINING_DISTANCE = 4;

    #endregion

    #region ARENA

    /// <summary>
    /// ARENA_MAP_ID is an int with value 10010004, one below ARENA_SCENE_ID's uint 10010005. They
    /// are separate constants.
    /// </summary>
    public const int ARENA_MAP_ID = 10010004;
    
    #endregion
    #region 船出航
    /// <summary>
    /// Typed int with value 10010017, while CONVOY_SCENE_ID is a uint with value 10010015.
    /// </summary>
    public const int CONVOYSHIP_MAP_ID = 10010017;
    #endregion

    #region
    //普通ID
    public const uint ESCORT_MAP_ID_MODEL_ONE = 12011001;

    //好友ID
    public const uint ESCORT_MAP_ID_MODEL_TWO = 12011002;

    //离线ID
    public const uint ESCORT_MAP_ID_MODEL_THREE = 12011003;

    
    #endregion

    #region  money

    public const uint MONEY_ID = 41900101;
    public const uint EXP_ID = 41900104;
  
    #endregion

    #region 竞技场怪物名字

    public const uint ARENA_NPC_PLAYERID = 1000; 
    #endregion
    #region 活力
    public const uint VIGOR_UINT_NUMBER = 120;
    public const uint VIGOR_MAX_NUMBER = 1000;

    /// <summary>
    /// 活力ID
    /// </summary>
    public const uint VIGOR_ID = 82000001;
    /// <summary>
    /// 商店活力ID
    /// </summary>
    public const uint ITEM_VIGOR_ID = 41900103;
    #endregion
    #region Character Sound
    public const string OBJECT_NAME_AUDIOSOURCE = "AudioSource";

    #endregion
    #region 修改角色小技巧
    /// <summary>
    /// The normal ten-count price is exactly ten singles, 10 × 5000 = 50000. The advanced ten-count
    /// price of 480 is 20 below 10 × 50.
    /// </summary>
    public const int NORMAL_PRICE_ONE = 5000;
    public const int NORMAL_PRICE_TEN = 50000;
    public const int ADVANCE_PRICE_ONE = 50;
    public const int ADVANCE_PRICE_TEN = 480;
    #endregion
    #region 爬塔
    /// <summary>
    /// Same value as JOB_START_ID, 11000000; the two constants are independent of each other.
    /// </summary>
    public const uint CLIMBTOWER_MAP_START_ID = 11000000;
    public const uint CLIMBTOWER_TOTAL_LAYER = 101;
 
    #endregion

    /// <summary>
    /// 背包中 身上装备的数量
    /// </summary>
    public const ushort EQUIP_PACKAGE_BASICNUM = 15;




    #region  BONE 
    /// <summary>
    /// Bone names use the "Bip01 " prefix with single spaces. They are exact transform names, so
    /// spacing and case have to match the model's hierarchy.
    /// </summary>
    public const string BONE_L_UpperArm = "Bip01 L UpperArm";
    public const string BONE_L_Calf = "Bip01 L Calf";
    public const string BONE_L_Thigh = "Bip01 L Thigh";
    public const string BONE_L_Forearm = "Bip01 L Forearm";
    public const string BONE_R_UpperArm = "Bip01 R UpperArm";
    public const string BONE_R_Calf = "Bip01 R Calf";
    public const string BONE_R_Thigh = "Bip01 R Thigh";
    public const string BONE_R_Forearm = "Bip01 R Forearm";
    public const string BONE_Spine = "Bip01 Spine";
    public const string BONE_Head = "Bip01 Head";
    public const string BONE_Pelvis = "Bip01 Pelvis";
    public const string BONE_Bip01 = "Bip01";
    #endregion
    #region
    /// <summary>
    /// 结算界面上的攻击速度
    /// </summary>
    public const float CHASE_ATTACK_SPEED = 40;
    #endregion
    /// <summary>
    /// Ends with a slash, so a file name can be appended directly to form a full path.
    /// </summary>
    public const string ASSETBUNDLE_PATH_TEXTURE = "resources/uiresources/texture/";            //聊天表情小图片

    /// <summary>
    /// A non-readonly static Vector3. Reading it yields a copy of the struct, but assigning a new
    /// value to the field changes it for every later reader.
    /// </summary>
    public static Vector3 UNITY_SYSTEM_GRAVITY = new Vector3(0f, -20f, 0f);

    /// <summary>
    /// The components are red, green, blue and alpha, each in the 0 to 1 range that Unity's Color
    /// uses, and both colours are fully opaque.
    /// </summary>
    public static Color MATERIAL_COLOR_HARD_GOLD = new Color(0.7961f, 0.8078f, 0.0078f, 1f);
    public static Color MATERIAL_COLOR_HARD_BLUE = new Color(0.0745f, 0.1569f, 1.00f, 1f);

    /// <summary>
    /// These are complete asset paths with their extensions (.x for effects, .tex for the fog
    /// texture). ASSETBUNDLE_PATH_FOG_PASS instead ends in a slash and is a folder prefix.
    /// </summary>
    public const string ASSETBUNDLE_PATH_CAMERA_EFFECT_SHELTER = "resources/effect/camera/camera_yun.x";          //Boss出场摄像机遮蔽
    public const string ASSETBUNDLE_PATH_GUANGMU = "resources/effect/other/other_guangmu.x";           //Boss出场光幕特效路径
    public const string ASSETBUNDLE_PATH_CHUANSONG = "resources/effect/other/other_chuansongmen.x";       //传送门特效路径
    public const string ASSETBUNDLE_PATH_RAIN = "resources/effect/other/weather_rain.x";             //下雨天气特效路径
    public const string ASSETBUNDLE_PATH_SNOW = "resources/effect/other/weather_snow.x";              //下雪天气特效路径
    public const string ASSETBUNDLE_PATH_FOG = "resources/effect/texture/fow.tex";                //战争迷雾贴图路径
    public const string ASSETBUNDLE_PATH_FOG_PASS = "resources/effect/texture/";                 //迷雾轨迹图片路径


    #region 挂节点
    public const string BIND_BP_L_Weapon = "BP_L_Weapon";
    public const string BIND_BP_R_Weapon = "BP_R_Weapon";
    public const string BIND_BP_L_Hand = "BP_L_Hand";
    public const string BIND_BP_R_Hand = "BP_R_Hand";
    #endregion
    #region 字符串
    /// <summary>
    /// These are lowercase, while bool.ToString() returns "True" or "False". A case-sensitive
    /// comparison of that output with these strings therefore fails.
    /// </summary>
    public const string TRUE = "true";
    public const string FALSE = "false";
    #endregion

    /// <summary>
    /// A positive value very close to zero, not zero itself.
    /// </summary>
    public const float FLOAT_PAUSE_TIMESCALE = 0.00001f;

   
    public const uint DEFAULT_COST = 30;
   
    public const float GUIDEDISTANCE = 20;  //大于20的时候不寻路，无法到达的地方显示飘红背景

    #region money
    /// <summary>
    /// These two IDs fill the gap between 41900104 (experience) and 41900107 (ITEM_SAODANGJUAN_ID)
    /// in the same 419001xx block as the other currency items.
    /// </summary>
    public const uint RONGYUZHIZHENG_ID = 41900105;  //荣誉
    public const uint YONGQIZHIZHENG_ID = 41900106;//勇气
    #endregion


    public const int DEFAULT_MOOR_NUMBER = 10;
    public const uint DEFAULT_MOOR_BATTLE_ID = 13000001;
    public const uint ITEM_SAODANGJUAN_ID = 41900107;

    public const int SKILL_CARD_ZBUF = 200;
    public const int SKILL_CARD_GRID_X = 130;
   

    /// <summary>
    /// Has four entries, copper, silver, gold and purple at indices 0 to 3. PARTNER_FRAME_NAME uses
    /// the same tier order, so one index picks matching entries from both.
    /// </summary>
    public static string[] PARTNER_JOB_BG_NAME={"floor_partner_profession_copper","floor_partner_profession_silver","floor_partner_profession_gold","floor_partner_profession_purple"};
   
    public static string[] PARTNER_FRAME_NAME={ "floor_card_copper1","floor_card_silver1","floor_card_gold1","floor_card_purple1"};

    /// <summary>
    /// Six entries, and indices 3, 4 and 5 all name the same "professionicon_shengwushi" icon.
    /// </summary>
    public static string[] PARTNER_JOB_ICON={"professionicon_cike","professionicon_kuangzhanshi","professionicon_fashi","professionicon_shengwushi","professionicon_shengwushi","professionicon_shengwushi"};

    /// <summary>
    /// Index 0 holds the four-letter text "null", not a null reference, and the quality icons
    /// occupy indices 1 to 4.
    /// </summary>
    public static string[] EQUIP_QULITY_ICON = {"null","lv","lan","zi","chen"};

    public const float COMBO_ATTACK_KEEPING_TIME = 1.5f;
    public const uint JOB_START_ID = 11000000;
    public const int MAX_WAY_POINT_COUNT = 20;
    public const float CAMERA_EFFECT_TEXTURE_SIZE = 0.25f;

    public const int PLUNDERNUM = 10;
    public const int CONVOYNUM = 10;
}
