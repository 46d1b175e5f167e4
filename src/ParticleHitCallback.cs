/// <summary>
/// A particle-hit callback taking the particle index, uid, skill key and chase state; Lua-bindable.
/// </summary>
[XLua.CSharpCallLua]
public delegate void ParticleHitCallback(uint particleIndex, uint uid, uint skillLoaderKey, eChaseState state);
