/*
 * Swaps the shared materials of this object's mesh renderer to shadow-receiving shader variants
 * and lets the shadow manager drive their projector inputs. Awake caches the renderer's shared
 * materials, Start swaps shaders and then registers with ShadowManagerEx, and OnDestroy
 * unregisters. In between, ResetMatrix, ResetTexture and ResetAlpha write the projector matrix,
 * shadow map and shadow alpha into the cached materials, and Restore undoes the shader swap. When
 * the object has no MeshRenderer the material count stays zero, so every public method returns at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[LuaCallCSharp]
[Hotfix]
/// <summary>
/// 本组件放在自己的实现前面
/// </summary>
public class ReceiverEx : MonoBehaviour
{
    #region Content
    /// <summary>
    /// NGUI层 : FxPlayer
    /// 代码层 : Utility/Receiver.cs/ReceiveBehaviour
    /// 资源层 : Shader/Receiver
    /// </summary>
    /// <remarks>
    /// CPU/GPU memory : 
    /// http://docs.unity3d.com/Documentation/Manual/RenderingStatistics.html
    /// </remarks>
    /// <remarks>
    /// Enlarge shader
    /// http://forum.unity3d.com/threads/enlarge-shader-stage-in-shaderlab-the-equivalent-of-geometry-shader.67537/#post-645066
    /// </remarks>
    /// <remarks>
    /// Limits of dynamic scene shadows
    /// http://docs.unity3d.com/Documentation/Manual/DynamicShadowsLimitations.html
    /// </remarks>
    /// <remarks>
    /// Umbra3
    /// http://answers.unity3d.com/questions/57338/how-umbra-work.html
    /// </remarks>
    /// <remarks>
    /// Unity3D no LOD based on distance.
    /// http://forum.unity3d.com/threads/164706-Unity3D-no-LOD-based-on-distance.-So-what
    /// </remarks>
    /// <remarks>
    /// Billboards need intelligent receiver.
    /// </remarks>
    #endregion

    private MeshRenderer m_meshRenderer;
    /// <summary>
    /// These are shared materials, so shader and property changes reach every renderer that uses
    /// the same material assets, not only this one.
    /// </summary>
    private Material[] m_materials;
    /// <summary>
    /// Stays zero when there is no renderer or no material array, which makes every material method
    /// a no-op.
    /// </summary>
    private int m_materialCount;

    //receiver的shader
    private string m_shadowShaderName = "_Shadow";

    #region life
    void Awake()
    {
        // renderer
        m_meshRenderer = GetComponent<MeshRenderer>();
        if (m_meshRenderer == null)
        {
		    return;
	    }

        // material
        m_materials = m_meshRenderer.sharedMaterials;
        if (m_materials != null)
        {
            m_materialCount = m_materials.Length;
        }
    }

	/// <summary>
	/// Shaders are swapped before the component registers with the manager.
	/// </summary>
	void Start () 
    {
        Initialize();
        // receivers
        AddReceiver();
	}
    #endregion

    #region method
    public void Initialize()
    {
        // Nothing is swapped unless the manager exists, has shadows open and supplies a list of
        // shader names to replace.
        if (m_materialCount <= 0 || ShadowManagerEx.GetInst() == null)
        {
            return;
        }

        if (ShadowManagerEx.GetInst().Open == false)
        {
            return;
        }

        List<string> shadowShaders = ShadowManagerEx.GetInst().ReplaceShaderNames;
        if (shadowShaders == null)
        {
            return;
        }

        for (int i = 0; i < m_materialCount; i++)
        {
            string shaderName = m_materials[i].shader.name;            
            if (shadowShaders.Contains(shaderName) == true)
            {
                // The variant is found by appending the suffix, so a shader named Foo becomes
                // Foo_Shadow; when no such shader exists the material keeps its shader.
                Shader shader = Shader.Find(shaderName + m_shadowShaderName);
                if (shader != null)
                {
                    m_materials[i].shader = shader;
                }
            }
        }
    }

    public void ResetMatrix(Matrix4x4 matrix)
    {
        if (m_materialCount <= 0)
        {
            return;
        }

        for (int i = 0; i < m_materialCount; i++)
        {
            // Written to every material, unlike the other reset methods, which only touch
            // materials that declare the property.
            m_materials[i].SetMatrix("_GlobalProjector", matrix);
        }
    }

    public void ResetTexture(Texture shadowMap)
    {
        if (m_materialCount <= 0)
        {
            return;
        }

        for (int i = 0; i < m_materialCount; i++)
        {
            if (m_materials[i].HasProperty("_ShadowTex") == true)
            {
                m_materials[i].SetTexture("_ShadowTex", shadowMap);
            }
        }
    }

    /// <summary>
    /// 还原动态投影
    /// </summary>
    public void Restore()
    {
        if (m_materialCount <= 0)
        {
            return;
        }

        for (int i = 0; i < m_materialCount; i++)
        {
            if (m_materials[i].HasProperty("_ShadowTex") == true)
            {
                m_materials[i].SetTexture("_ShadowTex", null);
                string shaderName = m_materials[i].shader.name;
                // Strips the suffix to get the base shader, e.g. Foo_Shadow back to Foo; Replace
                // removes every occurrence of the suffix in the name.
                shaderName = shaderName.Replace(m_shadowShaderName, string.Empty);
                m_materials[i].shader = Shader.Find(shaderName);
            }
        }
    }

    public void ResetAlpha(float alpha)
    {
        if (m_materialCount <= 0)
        {
            return;
        }

        // Only alpha varies: 0.5 gives the color (1, 1, 1, 0.5).
        Color color = Color.white;
        color.a = alpha;

        for (int i = 0; i < m_materialCount; i++)
        {
            if (m_materials[i].HasProperty("_ShadowColor") == true)
            {
                m_materials[i].SetColor("_ShadowColor", color);
            }
        }
    }
    #endregion

    #region
    void OnDestroy()
    {
		RemoveReceiver();
	}

    private void AddReceiver()
    {
        if (m_meshRenderer != null && ShadowManagerEx.GetInst() != null)
        {
            ShadowManagerEx.GetInst().AddReceiver(this);
        }
        else
        {
            // Without a renderer or a manager the component disables itself and never registers.
            this.enabled = false;
        }
    }

    private void RemoveReceiver()
    {
        if (m_meshRenderer != null && ShadowManagerEx.GetInst() != null)
        {
            ShadowManagerEx.GetInst().RemoveReceiver(this);
        }
    }
    #endregion
}
