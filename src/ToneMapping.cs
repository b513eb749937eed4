/*
 * Renders each camera image through the assigned material into the destination as a full-screen
 * pass.
 */
using UnityEngine;

public class ToneMapping : MonoBehaviour
{
    public Material material;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, material);
    }
}
