/*
 * Scene fog settings: Unity FogMode, colour, density, and linear start and end.
 */
using UnityEngine;

public struct stSceneFog
{
    public FogMode m_mode;
    public Color m_color;
    public float m_density;
    public float m_linearStart;
    public float m_linearEnd;

}
