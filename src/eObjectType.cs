/// <summary>
/// None is explicitly 0; the rest count up in declaration order, so inserting a member shifts every
/// later value.
/// </summary>
public enum eObjectType
{
    None = 0,
    Component,          //组件
    Npc,                //游戏角色
    DropObject,         //掉落物体
    Scene,              //场景
    HomeAvatar,              //主城场景
    Weapon,
    Pet,
    Stage,
    Mount,
    WELRETEC,					//魔灵
    Partner,
    Particle,           //特效
    Tower,              //试炼之塔（试炼之塔的UI图集）
    CameraEffect,       //摄相机声音特效
    UiScene,
    Guide, //引导tips
    Texture,
    Soul,
};
