/// <summary>
/// Camera story step kinds are numbered implicitly from NONE = 0 to CAMERA_LAYER = 23, so inserting
/// a member shifts every later value.
/// </summary>
public enum eCameraStoryType
{
    NONE,
    INIT,
    MOVE,
    SHAKE,
    ROTATE,
    ANIMATION,
    SCALE,
    CREATE,
    DEPTHOFVIEW,
    BLOOMHDR,
    BLUR,
    ROTATEMOTION,
    TALK,
    AVATAR_MOVE,
    MONSTER_MOVE,
    AVATAR_SKILL,
    MONSTER_SKILL,
    NPC_LOAD,
    NPC_UNLOAD,
    SKILL_EFFECT,
    LOOKAT,
    PLAY_ANIMATUIN,
    TEXTURE,
    CAMERA_LAYER,
}
