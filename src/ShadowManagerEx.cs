/*
 * Renders projected shadows for a set of receivers using one orthographic camera added to this
 * object. Opening the manager builds the camera and a render texture whose size comes from a
 * resolution table. Each receiver is given that texture and, every LateUpdate, the combined
 * bias·projection·view matrix that maps world positions into texture space. The camera follows a
 * target transform at an offset computed by ChangeFollowTransform and faces along
 * GlobalProjectionDir. Closing releases the texture, restores receivers and disables the camera,
 * and the property setters push opacity, resolution and direction changes straight to the
 * receivers.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[LuaCallCSharp, Hotfix]
public class ShadowManagerEx : SingletonBehaviour<ShadowManagerEx>
{
    #region 私有属性
    private ProjectorTexture m_projectorTexture;
    /// <summary>
    /// m_finalMatrix caches bias·projection, which changes only with the camera's size and clip
    /// planes; m_BPV adds the per-frame view matrix and is what receivers are given.
    /// </summary>
    private Matrix4x4 m_projectorMatrix, m_biasMatrix, m_viewMatrix, m_BPV, m_finalMatrix;
    private List<ReceiverEx> m_shadowReceivers;
    private int[] m_shadowResolutions;

    private int m_globalProjectorLayer;
    private Vector3 m_globalProjectionDir;
    /// <summary>
    /// Index into m_shadowResolutions, so it must stay within 0..4; the default 4 selects 2048.
    /// </summary>
    private int m_globalShadowResolution;

    private Camera m_projectorCamera;
    private float m_opaque;
    private bool m_open;
    private Transform m_followTran;
    private Transform m_selfTrans;
    private Camera m_renderCamera;
    private Vector3 m_moveToPosDir;
    /// <summary>
    /// Offset added to the followed transform's position each frame, computed by
    /// ChangeFollowTransform.
    /// </summary>
    private Vector3 m_vector;
    private float m_orthographicSize;
    private int m_receiverMeshLayer;
    /// <summary>
    /// Cached copy of m_shadowReceivers.Count that bounds every receiver loop, so
    /// OnChangeReceiverCount must run after each list change.
    /// </summary>
    private int m_receiverCount;
    private List<string> m_replaceShaderNames;
    #endregion

    #region 公有属性
    public Vector3 GlobalProjectionDir
    {
        get
        {
            return m_globalProjectionDir;
        }
        set
        {
            if(m_globalProjectionDir != value)
            {
                m_globalProjectionDir = value;
                OnProjectionDirChange();
            }
        }
    }

    public int GlobalShadowResolution
    {
        get
        {
            return m_globalShadowResolution;
        }

        set
        {
            if(m_globalShadowResolution != value)
            {
                m_globalShadowResolution = value;
                OnShadowResolutionChange();
            }
        }
    }

    public float Opaque
    {
        get
        {
            return m_opaque;
        }
        set
        {
            if(m_opaque != value)
            {
                m_opaque = value;
                // Clamping comes after the comparison: setting 2 stores 1 and notifies receivers,
                // and setting 2 again still differs from the stored 1, so receivers are notified
                // again.
                m_opaque = Mathf.Clamp01(m_opaque);
                OnOpaqueChange();
            }
        }
    }

    public bool Open
    {
        get
        {
            return m_open;
        }
        set
        {
            // No change check: assigning the current value reruns OnOpen or OnClose.
            m_open = value;
            if(value)
            {
                OnOpen();
            }
            else
            {
                OnClose();
            }
        }
    }

    public List<string> ReplaceShaderNames
    {
        get
        {
            return m_replaceShaderNames;
        }
    }
    #endregion

    #region 构造和析构

    public ShadowManagerEx()
    {
        m_shadowReceivers = new List<ReceiverEx>();
        m_shadowResolutions = new int[]
        {
            128,
            256,
            512,
            1024,
            2048
        };
        // With this direction, OnProjectionDirChange derives m_moveToPosDir of about (0.707,
        // 0.707, 0).
        m_globalProjectionDir = new Vector3(-1, -1, 0);
        m_globalShadowResolution = 4;
        m_opaque = 0.5f;

        m_moveToPosDir = Vector3.zero;
        m_vector = Vector3.zero;
        m_orthographicSize = 20f;
        m_receiverMeshLayer = LayerMask.NameToLayer("Default");

        List<string> replaceShaderNames = new List<string>();
        replaceShaderNames.Add("MyMobile/VertexLit/Diffuse");
        replaceShaderNames.Add("T4MShaders/ShaderModel2/Diffuse/T4M 2 Textures");
        m_replaceShaderNames = replaceShaderNames;

    }
    #endregion

    #region Mono脚本方法
    private void Start()
    {
        gameObject.name = "ShadowManangerEx";
        // DontDestroyOnLoad keeps the object, its camera and its receiver list across scene loads;
        // Open = true then runs Initialize on the first start.
        DontDestroyOnLoad(gameObject);

        Open = true;
    }

    private void Initialize()
    {
        m_selfTrans = gameObject.transform;
        // The camera renders only layers 11, 12, 18 and 22 into the shadow texture.
        m_globalProjectorLayer = (1 << 11) | (1 << 12) | (1 << 18) | (1 << 22);
        if (m_projectorCamera == null)
        {
            m_projectorCamera = gameObject.AddComponent<Camera>();
        }
        m_projectorCamera.clearFlags = CameraClearFlags.SolidColor;
        // Cleared to white with zero alpha, so texels that no rendered object covers keep this
        // colour.
        m_projectorCamera.backgroundColor = new Color32(255, 255, 255, 0);
        m_projectorCamera.cullingMask = m_globalProjectorLayer;
        m_projectorCamera.orthographic = true;
        // A near plane of -100 and a far plane of 100 let the orthographic camera capture objects
        // behind its position as well as in front of it.
        m_projectorCamera.nearClipPlane = -100;
        m_projectorCamera.farClipPlane = 100;
        m_projectorCamera.aspect = 1;
        // The lowest possible depth makes this camera render before every other camera.
        m_projectorCamera.depth = float.MinValue;
        m_projectorCamera.orthographicSize = m_orthographicSize;
        CreateProjectorEyeTexture();

        m_biasMatrix = new Matrix4x4();
        // The bias maps clip space -1..1 to texture space 0..1 as x' = 0.5x + 0.5, so -1 becomes
        // 0, 0 becomes 0.5 and 1 stays 1.
        m_biasMatrix.SetRow(0, new Vector4(0.5f, 0, 0, 0.5f));
        m_biasMatrix.SetRow(1, new Vector4(0, 0.5f, 0, 0.5f));
        m_biasMatrix.SetRow(2, new Vector4(0, 0, 0.5f, 0.5f));
        m_biasMatrix.SetRow(3, new Vector4(0, 0, 0, 1));

        m_projectorMatrix = new Matrix4x4();

        // OnProjectionDirChange acts only once m_selfTrans is set, and it was assigned at the top
        // of this method.
        OnProjectionDirChange();
        OnProjectorMatrixChange();
    }

    private void OnDestroy()
    {
        Release();
    }
    #endregion


    #region 公有方法

    public void AddReceiver(ReceiverEx receiver)
    {
        if(!m_shadowReceivers.Contains(receiver))
        {
            m_shadowReceivers.Add(receiver);
            OnChangeReceiverCount();
            if(m_open)
            {
                // Relies on the texture that OnOpen created; a receiver added while closed is sent
                // Restore instead.
                receiver.ResetTexture(m_projectorTexture.GetTexture());
                receiver.ResetMatrix(m_BPV);
            }
            else
            {
                receiver.Restore();
            }
        }
    }

    public void RemoveReceiver(ReceiverEx receiver)
    {
        if(m_shadowReceivers.Contains(receiver))
        {
            // The receiver is only dropped from the list; no Restore call is made on it.
            m_shadowReceivers.Remove(receiver);
            OnChangeReceiverCount();
        }
    }

    #endregion

    #region 属性修改回调
    private void OnProjectionDirChange()
    {
        if(m_selfTrans != null)
        {
            m_selfTrans.rotation = Quaternion.LookRotation(m_globalProjectionDir);
            // Unit vector opposite the projection direction; ChangeFollowTransform uses it to
            // place the camera.
            m_moveToPosDir = -m_globalProjectionDir.normalized;
        }
    }

    private void OnShadowResolutionChange()
    {
        // Rebuilding releases the old texture, so every receiver is then pointed at the new one.
        CreateProjectorEyeTexture();
        OnShadowMapChange();
    }

    private void OnOpaqueChange()
    {
        for(int i = 0; i < m_receiverCount; i++)
        {
            m_shadowReceivers[i].ResetAlpha(m_opaque);
        }
    }

    private void OnChangeReceiverCount()
    {
        m_receiverCount = m_shadowReceivers.Count;
    }

    private void OnProjectorMatrixChange()
    {
        float near = m_projectorCamera.nearClipPlane;
        float far = m_projectorCamera.farClipPlane;

        float orthoSizeX = m_projectorCamera.orthographicSize;
        float orthoSizeX2 = m_projectorCamera.orthographicSize;
        // Scales x and y by 1/orthographicSize: with the default 20, a point 20 units right of the
        // camera maps to 1 and, after the bias, to u = 1, while the camera's centre maps to 0.5.
        m_projectorMatrix.SetRow(0, new Vector4(1 / orthoSizeX, 0, 0, 0));
        m_projectorMatrix.SetRow(1, new Vector4(0, 1 / orthoSizeX2, 0, 0));
        m_projectorMatrix.SetRow(2, new Vector4(0, 0, 2 / (near - far)));
        m_projectorMatrix.SetRow(3, new Vector4(0, 0, 0, 1));

        // Recomputed only here, so a change to the camera's size or clip planes needs this call
        // before LateUpdate uses m_finalMatrix.
        m_finalMatrix = m_biasMatrix * m_projectorMatrix;
    }

    private void OnShadowMapChange()
    {
        for(int i = 0; i < m_receiverCount; i++)
        {
            m_shadowReceivers[i].ResetTexture(m_projectorTexture.GetTexture());
        }
    }
    #endregion

    #region 创建和释放的处理
    private void OnClose()
    {
        if(m_projectorTexture != null)
        {
            m_projectorTexture.Release();
        }
        // Nulling the texture means OnOpen must build a new one before receivers can be given it
        // again.
        m_projectorTexture = null;
        for(int i = 0; i < m_receiverCount; i++)
        {
            m_shadowReceivers[i].Restore();
        }

        if(m_projectorCamera != null)
        {
            m_projectorCamera.targetTexture = null;
            m_projectorCamera.enabled = false;
        }
    }

    private void OnOpen()
    {
        // The first open builds the camera through Initialize; later opens only re-enable it.
        if(m_projectorCamera != null)
        {
            m_projectorCamera.enabled = true;
        }
        else
        {
            Initialize();
        }

        // Builds a fresh texture, releasing any previous one, because OnClose discarded it.
        CreateProjectorEyeTexture();

        for(int i = 0; i < m_receiverCount; i++)
        {
            m_shadowReceivers[i].Initialize();
            m_shadowReceivers[i].ResetTexture(m_projectorTexture.GetTexture());
        }

        OnProjectionDirChange();
        OnProjectorMatrixChange();
    }

    private void CreateProjectorEyeTexture()
    {
        if(m_projectorTexture != null)
        {
            m_projectorTexture.Release();
        }
        // m_projectorCamera must already exist; the size is read from the table by index.
        m_projectorTexture = new ProjectorTexture(m_projectorCamera, m_shadowResolutions[m_globalShadowResolution]);
    }
    #endregion

    #region 数据更新
    private void LateUpdate()
    {
        // Matrices are pushed only while open, with a follow target and render camera set by
        // ChangeFollowTransform, and with at least one receiver.
        if(!m_open)
        {
            return;
        }
        if(m_followTran == null || m_renderCamera == null)
        {
            return;
        }
        if(m_receiverCount <= 0)
        {
            return;
        }

        m_selfTrans.position = m_followTran.position + m_vector;
        // The inverse of the camera transform takes world points into projector space; BPV = bias
        // · projection · view is what each receiver gets.
        m_viewMatrix = m_selfTrans.localToWorldMatrix.inverse;
        m_BPV = m_finalMatrix * m_viewMatrix;

        for(int i = 0; i < m_receiverCount; i++)
        {
            m_shadowReceivers[i].ResetMatrix(m_BPV);
        }
    }

    #endregion

    public void Release()
    {
        // Called from OnDestroy: releases the texture, clears the receiver list and zeroes the
        // matrices, while the camera component stays on the object.
        m_selfTrans = null;
        if(m_projectorTexture != null)
        {
            m_projectorTexture.Release();
        }
        m_projectorMatrix = Matrix4x4.zero;
        m_biasMatrix = Matrix4x4.zero;
        m_viewMatrix = Matrix4x4.zero;
        m_BPV = Matrix4x4.zero;
        m_shadowReceivers.Clear();
    }

    public void ChangeFollowTransform(Camera cam, Transform follow, Transform lookTrans, Vector3 vector)
    {
        m_followTran = null;
        // Finds the point along m_moveToPosDir from lookTrans whose height equals vector.y. With
        // the default direction d ≈ 0.707; with vector.y = 10 and lookTrans at height 0, dist ≈
        // 14.14, intersect = lookTrans + (10, 10, 0), and m_vector is that point minus vector.
        // Needs m_moveToPosDir set by an earlier open and a direction with a vertical component,
        // since d is a divisor.
        float d = Vector3.Dot(Vector3.up, m_moveToPosDir);
        float dist = (vector - lookTrans.position).y / d;
        Vector3 intersect = lookTrans.position + m_moveToPosDir * dist;
        m_vector = intersect - vector;
        m_followTran = follow;
        m_renderCamera = cam;
    }
}
