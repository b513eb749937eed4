/*
 * Visual and audio look for stages: background gradient and texture, two block prefabs, block
 * sounds.
 */
using UnityEngine;

public class StageSkin : ScriptableObject
{
    public Gradient backgroundGradient;
    public Texture2D backgroundTexture;

    public GameObject Block2;
    public GameObject Block3;

    public AudioClip[] BlockSounds;
}
