// Stand-in for the game's copy of the MobileBloom camera image effect. Nothing is rendered; the
// component keeps its settings.
using UnityEngine;

public class MobileBloom1 : MonoBehaviour
{
    public float intensity = 0.5f;
    public Color colorMix = Color.white;
    public float colorMixBlend = 0.25f;
    public float agonyTint;
}
