/// <summary>
/// Particle kinds count up from BodyBind = 1 to LineParticle = 14, so a zero value matches no
/// member.
/// </summary>
public enum eParticleType
{
    BodyBind = 1,
    GroundSpecified,
    Chase_Normal,
    Chase_PopUp,
    Chase_PopUp_NoRepeat,
    NonChase_Penetration,
    NonChase_Explosion,
    NonChase_Archery,
    Hook,
    Camera,
    GroundChase,
    Trail,
    ChangeMaterial,
    LineParticle,
}
