/*
 * Applies a hue shift to a texture by blitting it through a material made from the
 * "Custom/BrightnessSaturationAndContrast" shader, and copies it unchanged when the material is
 * null.
 */
using UnityEngine;

/// <summary>
/// BrightnessSaturationAndContrast 色相/饱和度/亮度
/// </summary>
public class BrightnessSaturationAndContrast : PostEffectsBase {
    Material briSatConMaterial;
    public Material material {
        get {
            briSatConMaterial = CheckShaderAndCreateMaterial(Shader.Find("Custom/BrightnessSaturationAndContrast"), briSatConMaterial);
            return briSatConMaterial;
        }
    }

    /// <summary>
    /// Passed to the shader as _HueShift on every renderImage call.
    /// </summary>
    [Range(0.0f, 360.0f)]
    public float hueShift = 0.0f;

    public void renderImage(Texture2D src, RenderTexture dest) {
        if (material != null) {
            material.SetFloat("_HueShift", hueShift);
            Graphics.Blit(src, dest, material);
        }
        else {
            Graphics.Blit(src, dest);
        }
    }
}
