using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// Shaders and materials the game sets at run time. Shaders are looked up by name once and kept;
/// models loaded from bundles get their shaders bound again by name; effect materials are loaded
/// by path and kept in load order until Release.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public static class DynamicShader
{
    private static Dictionary<string, Shader> m_shaders = new Dictionary<string, Shader>();
    private static Dictionary<string, Material> m_materialByPath = new Dictionary<string, Material>();
    private static List<Material> m_materials = new List<Material>();

    /// <summary>
    /// The shader of that name, null (and logged) when there is none.
    /// </summary>
    public static Shader GetShader(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        Shader shader;
        if (m_shaders.TryGetValue(name, out shader) && shader != null)
        {
            return shader;
        }
        shader = Shader.Find(name);
        if (shader == null)
        {
            MyLog.LogError("DynamicShader: no shader " + name);
            return null;
        }
        m_shaders[name] = shader;
        return shader;
    }

    /// <summary>
    /// The material at path (a Resources path), loaded once; null when it cannot be loaded.
    /// </summary>
    public static Material GetMaterials(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        Material material;
        if (m_materialByPath.TryGetValue(path, out material) && material != null)
        {
            return material;
        }
        material = Resources.Load(path, typeof(Material)) as Material;
        if (material == null)
        {
            MyLog.LogError("DynamicShader: no material at " + path);
            return null;
        }
        ReplaceShader(material);
        m_materialByPath[path] = material;
        m_materials.Add(material);
        return material;
    }

    /// <summary>
    /// The index-th material loaded so far (0 the first); null when there are fewer.
    /// </summary>
    public static Material GetMaterials(int index)
    {
        if (index < 0 || index >= m_materials.Count)
        {
            return null;
        }
        return m_materials[index];
    }

    /// <summary>
    /// Binds every material under go (inactive objects too) to the shader of the same name here:
    /// a shader that came with a bundle built for another platform does not run on this one.
    /// </summary>
    public static void ReplaceUnSupportShader(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] materials = renderers[i].sharedMaterials;
            for (int j = 0; j < materials.Length; j++)
            {
                ReplaceShader(materials[j]);
            }
        }
    }

    /// <summary>
    /// Draws the skinned meshes (or the plain meshes) under go with the toon outline shader.
    /// </summary>
    public static void SetMaterialToToonOutline(GameObject go, eNpcRenderType renderType)
    {
        if (go == null)
        {
            return;
        }
        Shader outline = GetShader(DEFINE.SHADER_TOON_OUTLINE);
        if (outline == null)
        {
            return;
        }
        Renderer[] renderers;
        if (renderType == eNpcRenderType.SkinMeshRender)
        {
            renderers = go.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        }
        else
        {
            renderers = go.GetComponentsInChildren<MeshRenderer>(true);
        }
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] materials = renderers[i].materials;
            for (int j = 0; j < materials.Length; j++)
            {
                if (materials[j] != null)
                {
                    materials[j].shader = outline;
                }
            }
        }
    }

    /// <summary>
    /// Forgets the materials loaded for the scene that is left; shaders stay.
    /// </summary>
    public static void Release()
    {
        m_materialByPath.Clear();
        m_materials.Clear();
    }

    private static void ReplaceShader(Material material)
    {
        if (material == null || material.shader == null)
        {
            return;
        }
        Shader shader = GetShader(material.shader.name);
        if (shader != null)
        {
            material.shader = shader;
        }
    }
}
