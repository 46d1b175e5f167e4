/*
 * Parents a loaded effect to the camera object at zero local offset and rotation, and scales it by
 * the camera's aspect ratio relative to a fixed value.
 */
using UnityEngine;


[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CCameraParticle : CParticle
{
    public CCameraParticle(uint uiParticleIndex, uint uiParticleType)
        : base(uiParticleIndex, uiParticleType, false, false)
    {

    }

    protected override void LoadParticleCompleted(GameObject o, params object[] args)
    {
        base.LoadParticleCompleted(o, args);
        if (null == o)
        {
            return;
        }

        GameObject cameraObj = SingletonObject<CCamera>.GetInst().GetCameraObj();
        MyTrans.parent = cameraObj.transform;
        MyTrans.localPosition = Vector3.zero;
        MyTrans.localRotation = Quaternion.identity;
        //屏幕适配
        float fAspect = SingletonObject<CCamera>.GetInst().GetCamera().aspect;
        const float fNormal = 1.7066667f;
        // Example: aspect 1.5 gives a ratio of about 0.879, so x is scaled by that while y stays 1
        // because the aspect is below 1.6.
        float fRaito = fAspect / fNormal;
        float scalex = fRaito;
        float scaley = fRaito;
        if (fAspect < 1.6F)
            scaley = 1;
        MyTrans.localScale = new Vector3(scalex, scaley, 1);
        SetActive(o, true);
    }
}
