/*
 * UI scene entry: scene id, position, two LoadDelegate callbacks, an interim string and a CObject.
 */
using UnityEngine;

public struct stUIScene
{
    public uint uiSceneID;
    public Vector3 position;
    public LoadDelegate callback;
    public LoadDelegate loadComplete;
    public string interim;
    public CObject pScene;
}
