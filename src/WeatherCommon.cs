/*
 * Builds primitive objects without colliders and fades their alpha with iTween, mainly for an
 * inactive black quad parented to the camera. CreateCameraFadeObject makes that quad through
 * CreateUnityObject. The first AlphaFadeTo fades once and reports through a callback. The second
 * runs a one-shot chain: fade to start, wait delayTime through UnityCallBackManager, fade to end
 * in FadeBack, then destroy the object in OnComplete.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp(XLua.GenFlag.No)]
public class WeatherCommon : SingletonObject<WeatherCommon>
{
    public GameObject CreateUnityObject(PrimitiveType objType, Material material, Vector3 position, Quaternion rotation, Vector3 scale, Transform parent = null, Space space = Space.World)
    {
        GameObject obj = null;
        // With no material, nothing is created and null is returned.
        if (material == null)
        {
            return obj;
        }
        obj = GameObject.CreatePrimitive(objType);
        Collider collide = obj.GetComponent<Collider>();
        if (collide != null)
        {
            GameObject.Destroy(collide);
        }
        // In world space the scale is set before parenting, so assigning the parent keeps the
        // world scale; in Self space all values are set as local after parenting.
        if (Space.World == space)
        {
            obj.transform.localScale = scale;
        }
        obj.renderer.material = material;
        obj.transform.parent = parent;
        if (Space.World == space)
        {
            obj.transform.position = position;
            obj.transform.rotation = rotation;
        }
        else
        {
            obj.transform.localPosition = position;
            obj.transform.localRotation = rotation;
            obj.transform.localScale = scale;
        }
        return obj;
    }
    public void CreateCameraFadeObject(out GameObject obj, PrimitiveType type = PrimitiveType.Quad, Transform parent = null)
    {
        Shader kShader = DynamicShader.GetShader("MyMobile/Color/Blend_Late");
        if (kShader == null)
        {
            obj = null;
            return;
        }
        Material material = new Material(kShader);
        material.color = new Color(0, 0, 0, 0);
        Transform camer = parent;
        if (camer == null)
            camer = SingletonObject<CCamera>.GetInst().GetCameraObj().transform;
        // The quad sits at local (0,0,0.751), turned 180 degrees about z, scaled 2.4 by 1.5.
        obj = CreateUnityObject(type, material, new Vector3(0, 0, 0.751f), Quaternion.Euler(0, 0, 180), new Vector3(2.4f, 1.5f, 1.5f), camer, Space.Self);
        obj.SetActive(false);
    }
    public void AlphaFadeTo(GameObject obj, float time, float fadeTo, bool effecttimescale, OnCallBack callback, params object[] args)
    {
        // A missing or destroyed object still fires the callback, so the caller's flow goes on.
        if (!obj)
        {
            if (callback != null)
            {
                callback(args);
            }
            return;
        }
        obj.SetActive(true);
        // Zero time skips the tween: alpha is set at once with RGB forced to black, and the
        // callback runs synchronously.
        if (time == 0)
        {
            obj.renderer.material.color = new Color(0, 0, 0, fadeTo);
            if (callback != null)
            {
                callback(args);
            }
        }
        else
        {
            iTween.FadeTo(obj, iTween.Hash("amount", fadeTo, "includechildren", false, "time", time, "effecttimescale", effecttimescale, "oncomplete", callback, "oncompleteparams", args));
        }
    }
    /// <summary>
    /// 淡入淡出
    /// </summary>
    public void AlphaFadeTo(GameObject obj, Color color, float time, float start, float end, float delayTime)
    {
        obj.renderer.material.color = color;
        obj.SetActive(true);
        //淡入
        iTween.FadeTo(obj, iTween.Hash("amount", start, "includechildren", false, "time", time, "effecttimescale", false, "oncomplete", new OnCallBack(OnFadeEnd), "oncompleteparams", new object[] { obj, time, end, delayTime }));
    }

    void OnFadeEnd(params object[] args)
    {
        GameObject game = args[0] as GameObject;
        if (game == null)
            return;
        float time = (float)args[1];
        float end = (float)args[2];
        float delayTime = (float)args[3];
        // The arguments arrive as boxed floats in the order set by the second AlphaFadeTo.
        SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(delayTime, FadeBack, game, time, end);
    }
    void FadeBack(params object[] args)
    {
        GameObject game = args[0] as GameObject;
        if (game == null)
            return;
        float time = (float)args[1];
        float end = (float)args[2];
        // The second fade reuses the first fade's duration.
        iTween.FadeTo(game, iTween.Hash("amount", end, "includechildren", false, "time", time, "looptype", iTween.LoopType.none, "oncomplete", new OnCallBack(OnComplete), "oncompleteparams", new object[] { game }));
    }

    void OnComplete(params object[] args)
    {
        GameObject game = args[0] as GameObject;
        if (game != null)
            GameObject.Destroy(game);
    }
}
