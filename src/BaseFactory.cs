using System.Collections.Generic;
using XLua;

/// <summary>
/// Which pool each kind of object comes from. Scenes have no pool; components and textures have
/// their own factories (ComponentFactory, TextureFactory).
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public static class BaseFactory
{
    private static Dictionary<eObjectType, ObjectFactory> s_factories = new Dictionary<eObjectType, ObjectFactory>();

    public static void Init()
    {
        s_factories.Clear();
        s_factories[eObjectType.Npc] = SingletonObject<NpcFactory>.GetInst();
        s_factories[eObjectType.DropObject] = SingletonObject<DropObjectFactory>.GetInst();
        s_factories[eObjectType.HomeAvatar] = SingletonObject<HomeAvatarFactory>.GetInst();
        s_factories[eObjectType.Weapon] = SingletonObject<WeaponFactory>.GetInst();
        s_factories[eObjectType.Pet] = SingletonObject<PetFactory>.GetInst();
        s_factories[eObjectType.Stage] = SingletonObject<StageFactory>.GetInst();
        s_factories[eObjectType.Mount] = SingletonObject<MountFactory>.GetInst();
        // battle souls are shown with the same skin models as the mounts on display stages
        s_factories[eObjectType.Soul] = SingletonObject<MountFactory>.GetInst();
        s_factories[eObjectType.WELRETEC] = SingletonObject<WELRETECFactory>.GetInst();
        s_factories[eObjectType.Partner] = SingletonObject<PartnerFactory>.GetInst();
        s_factories[eObjectType.Particle] = SingletonObject<ParticleSystemFactory>.GetInst();
        s_factories[eObjectType.Tower] = SingletonObject<TowerFactory>.GetInst();
        s_factories[eObjectType.CameraEffect] = SingletonObject<CameraEffectFactory>.GetInst();
        s_factories[eObjectType.UiScene] = SingletonObject<UiSceneFactory>.GetInst();
        s_factories[eObjectType.Guide] = SingletonObject<GuideFactory>.GetInst();
    }

    /// <summary>
    /// The pool of this kind of object, or null if it has none.
    /// </summary>
    public static ObjectFactory GetFactory(eObjectType type)
    {
        if (s_factories.Count == 0)
        {
            Init();
        }
        ObjectFactory factory;
        s_factories.TryGetValue(type, out factory);
        return factory;
    }
}
