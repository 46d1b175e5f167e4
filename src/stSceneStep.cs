/// <summary>
/// A float loading progress paired with a SceneLoadingCallback.
/// </summary>
public struct stSceneStep
{
    public float process;
    public SceneLoadingCallback callback;
}
