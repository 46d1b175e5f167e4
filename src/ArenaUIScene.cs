/*
 * Arena UI scene. After the base load completes, it gets the camera object, sets it as the
 * EasyTouch camera through CCamera, and passes it to ArenaMediator. Init and Release only defer to
 * CBaseScene.
 */
using UnityEngine;
using XLua;

//虚拟擂台UI场景
[LuaCallCSharp, XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class ArenaUIScene : CBaseScene
{
    public ArenaUIScene()
    {
    }
    public override void Init(uint uiSceneID)
    {
        base.Init(uiSceneID);
    }
    

    protected override void LoadSceneCompleted(GameObject o, params object[] args)
    {
        base.LoadSceneCompleted(o, args);

        GameObject CameraObj = SingletonObject<CCamera>.GetInst().GetCameraObj();
        SingletonObject<CCamera>.GetInst().SetEasyTouch(CameraObj);

        SingletonObject<ArenaMediator>.GetInst().SetCamera(CameraObj);
    }

    public override void Release()
    {
        base.Release();
    }
}
