using UnityEngine;
using XLua;

/// <summary>
/// One object of the world (a scene, a model, a weapon, an effect) loaded from its path. Set the
/// properties, then LoadObject: once the object is there it is named, put on its layer and at its
/// born position, and CallBack gets it with Args (or null if the file could not be loaded).
/// With IsMemoryFactory the instance comes from the pool of its ObjectType (BaseFactory) and goes
/// back there on DestroyGameObject(Memory); a Texture object loads a shared texture
/// (PTexture2D) instead of a GameObject.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CObject
{
    private string m_path;
    private GameObject m_obj;
    private Texture2D m_texture;
    private ObjectFactory m_factory;
    private bool m_loading;
    private bool m_destroyed;
    private bool m_holdsTexture;
    private int m_layer = -1;
    private Quaternion m_bornRotation = Quaternion.identity;

    public CObject(string path)
    {
        m_path = path;
    }

    public eObjectType ObjectType { get; set; }

    public ObjectCallback CallBack { get; set; }

    public object[] Args { get; set; }

    public bool IsMemoryFactory { get; set; }

    /// <summary>
    /// The object's name once loaded; without one it keeps its asset's name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The layer of the object and all its children; without one they keep the asset's layers.
    /// </summary>
    public int Layer
    {
        get { return m_layer; }
        set { m_layer = value; }
    }

    public Vector3 BornPosition { get; set; }

    public Quaternion BornRotation
    {
        get { return m_bornRotation; }
        set { m_bornRotation = value; }
    }

    public string Path
    {
        get { return m_path; }
    }

    public GameObject gameCObject
    {
        get { return m_obj; }
    }

    public Transform transform
    {
        get { return m_obj != null ? m_obj.transform : null; }
    }

    public Texture2D PTexture2D
    {
        get { return m_texture; }
    }

    public GameObject GetObj()
    {
        return m_obj;
    }

    public void LoadObject()
    {
        if (m_loading || m_obj != null || m_holdsTexture)
        {
            return;
        }
        m_loading = true;
        m_destroyed = false;

        if (ObjectType == eObjectType.Texture)
        {
            SingletonObject<TextureFactory>.GetInst().GetTexture(m_path, LoadTextureCompleted);
            return;
        }

        m_factory = IsMemoryFactory ? BaseFactory.GetFactory(ObjectType) : null;
        if (m_factory != null)
        {
            m_factory.GetMemoryObj(m_path, LoadFactoryCompleted);
        }
        else
        {
            LoadHelp.LoadObject(m_path, m_path, ThreadPriority.Normal, LoadAssetCompleted, false, false);
        }
    }

    /// <summary>
    /// Memory gives a pooled instance back to its pool (others are destroyed); Normal destroys the
    /// instance; UnloadAll destroys it and drops its loaded file as well. An object still loading
    /// is dropped when it arrives.
    /// </summary>
    public void DestroyGameObject(eObjectDestroyType type)
    {
        m_destroyed = true;
        m_loading = false;

        if (ObjectType == eObjectType.Texture)
        {
            if (m_holdsTexture)
            {
                SingletonObject<TextureFactory>.GetInst().RemoveTexture(m_path);
                m_holdsTexture = false;
            }
            m_texture = null;
            return;
        }

        GameObject obj = m_obj;
        m_obj = null;
        if (obj != null)
        {
            if (type == eObjectDestroyType.Memory && m_factory != null)
            {
                m_factory.RemoveMemoryObj(obj);
            }
            else
            {
                Object.Destroy(obj);
            }
        }
        if (type == eObjectDestroyType.UnloadAll)
        {
            LoadHelp.RemoveObject(m_path, true);
        }
    }

    private void LoadAssetCompleted(string interim, Object asset)
    {
        GameObject obj = asset != null ? Object.Instantiate(asset) as GameObject : null;
        if (obj != null)
        {
            obj.name = asset.name;
        }
        Arrive(obj);
    }

    private void LoadFactoryCompleted(string interim, Object asset)
    {
        Arrive(asset as GameObject);
    }

    private void Arrive(GameObject obj)
    {
        if (m_destroyed || !m_loading)
        {
            // dropped while loading
            if (obj != null)
            {
                if (m_factory != null)
                {
                    m_factory.RemoveMemoryObj(obj);
                }
                else
                {
                    Object.Destroy(obj);
                }
            }
            return;
        }
        m_loading = false;
        m_obj = obj;

        if (obj != null)
        {
            if (!string.IsNullOrEmpty(Name))
            {
                obj.name = Name;
            }
            if (m_layer >= 0)
            {
                SetLayer(obj.transform, m_layer);
            }
            obj.transform.position = BornPosition;
            obj.transform.rotation = m_bornRotation;
        }

        if (CallBack != null)
        {
            CallBack(obj, Args ?? new object[0]);
        }
    }

    private void LoadTextureCompleted(string interim, Object asset)
    {
        if (m_destroyed || !m_loading)
        {
            SingletonObject<TextureFactory>.GetInst().RemoveTexture(m_path);
            return;
        }
        m_loading = false;
        m_holdsTexture = true;
        m_texture = asset as Texture2D;
        if (CallBack != null)
        {
            CallBack(null, Args ?? new object[0]);
        }
    }

    private static void SetLayer(Transform trans, int layer)
    {
        trans.gameObject.layer = layer;
        for (int i = 0; i < trans.childCount; i++)
        {
            SetLayer(trans.GetChild(i), layer);
        }
    }
}
