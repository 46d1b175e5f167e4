/// <summary>
/// Called by LoadHelp when an asset has loaded: interim is the string given to LoadObject, asset
/// is the loaded object, or null if the file could not be loaded.
/// </summary>
[XLua.CSharpCallLua]
public delegate void LoadDelegate(string interim, UnityEngine.Object asset);
