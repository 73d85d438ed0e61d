/*
 * Asset data for one splat: textures to blit and for velocity, a cleaning flag, and a scale range.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MukSplat", menuName = "Scriptable Objects/MukSplat")]
public class MukSplat : ScriptableObject
{
    public Texture2D blit_texture;
    public Texture2D velocity_texture;

    public bool cleans;

    public float min_scale = 1;
    public float max_scale = 1;
}
