using UnityEngine;
using XLua;

/// <summary>
/// Full-screen image effects on a camera: the blur behind a window (FastBlur), the fog of war of
/// the world map (FogOfWar). One effect at a time, plus a separate blur of the first UI rig
/// behind pop-ups (the UI1 effect). Each effect is a material of its effect shader carrying the
/// parameters set here.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class ImageEffectManager : SingletonObject<ImageEffectManager>
{
    private class ImageEffect
    {
        public Camera camera;
        public eImageEffect type;
        // The UI layer that stays on top of the effect (the window's own), 0 for none.
        public int layer;
        public Material material;
        public bool enabled;
        // Render-target reduction of the blur: the picture is blurred at 1 / 2^downsample size.
        public int downsample;
    }

    private const string UI1_CAMERA_PATH = "UIRoot(2D)(1)/UICamera";

    private ImageEffect m_effect;
    private ImageEffect m_ui1Effect;

    /// <summary>
    /// Puts the effect on camera, replacing the one before.
    /// </summary>
    public void CreateImageEffect(Camera camera, eImageEffect effect, int layer = 0)
    {
        Release();
        m_effect = Create(camera, effect, layer);
    }

    /// <summary>
    /// Blur strength: downsample steps, blur size and spread of the samples.
    /// </summary>
    public void SetFastBlurParam(int downsample, float blurSize, float blurSpread)
    {
        if (!HasEffect(m_effect, eImageEffect.FastBlur))
        {
            return;
        }
        SetBlur(m_effect, downsample, blurSize, blurSpread);
    }

    /// <summary>
    /// Centre of the cleared area of the fog of war, in world space.
    /// </summary>
    public void SetFogOfWarParam(Vector3 center)
    {
        if (!HasEffect(m_effect, eImageEffect.FogOfWar))
        {
            return;
        }
        m_effect.material.SetVector("_FogCenter", new Vector4(center.x, center.y, center.z, 1f));
    }

    /// <summary>
    /// Tint laid over the effect's picture.
    /// </summary>
    public void SetColor32(Color32 color)
    {
        if (m_effect == null)
        {
            return;
        }
        m_effect.material.SetColor("_Color", new Color(color.r / 255f, color.g / 255f, color.b / 255f, color.a / 255f));
    }

    /// <summary>
    /// Turns the effect off; its camera and settings stay until Release.
    /// </summary>
    public void CloseEffect()
    {
        if (m_effect != null)
        {
            m_effect.enabled = false;
        }
    }

    public void Release()
    {
        Destroy(m_effect);
        m_effect = null;
    }

    /// <summary>
    /// Blurs the first UI rig behind a pop-up window, next to any other effect.
    /// </summary>
    public void CreateUI1Effect()
    {
        ReleaseUI1Effect();
        GameObject cameraObj = GameObject.Find(UI1_CAMERA_PATH);
        Camera camera = cameraObj != null ? cameraObj.GetComponent<Camera>() : null;
        if (camera == null)
        {
            MyLog.LogError("CreateUI1Effect: no camera at " + UI1_CAMERA_PATH);
            return;
        }
        m_ui1Effect = Create(camera, eImageEffect.FastBlur, DEFINE.NGUI_LAYER_ONE);
        // The blur the windows use (see e.g. FriendWindowMediator).
        SetBlur(m_ui1Effect, 1, 3f, 0.25f);
    }

    public void ReleaseUI1Effect()
    {
        Destroy(m_ui1Effect);
        m_ui1Effect = null;
    }

    private static ImageEffect Create(Camera camera, eImageEffect type, int layer)
    {
        if (camera == null)
        {
            MyLog.LogError("CreateImageEffect: no camera for " + type);
            return null;
        }
        ImageEffect effect = new ImageEffect();
        effect.camera = camera;
        effect.type = type;
        effect.layer = layer;
        effect.material = new Material(DynamicShader.GetShader(ShaderName(type)));
        effect.enabled = true;
        return effect;
    }

    private static string ShaderName(eImageEffect type)
    {
        switch (type)
        {
            case eImageEffect.FogOfWar:
                return DEFINE.SHADER_VERTLIT_EFFECT_FOW;
            case eImageEffect.FastBlur:
                return DEFINE.SHADER_VERTLIT_EFFECT_BLUR;
            default:
                // Depth of field and tilt-shift are blurs of part of the picture.
                return DEFINE.SHADER_VERTLIT_EFFECT_BLUR;
        }
    }

    private static void SetBlur(ImageEffect effect, int downsample, float blurSize, float blurSpread)
    {
        effect.downsample = Mathf.Max(0, downsample);
        effect.material.SetFloat("_BlurSize", blurSize);
        effect.material.SetFloat("_BlurSpread", blurSpread);
    }

    private static bool HasEffect(ImageEffect effect, eImageEffect type)
    {
        return effect != null && effect.type == type;
    }

    private static void Destroy(ImageEffect effect)
    {
        if (effect == null)
        {
            return;
        }
        effect.enabled = false;
        if (effect.material != null)
        {
            Object.Destroy(effect.material);
        }
    }
}
