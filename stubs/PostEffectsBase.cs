// Stand-in for PostEffectsBase, the base class of the image effects, written from its one caller:
// CheckShaderAndCreateMaterial gives a material for a shader that exists, else null.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
    protected Material CheckShaderAndCreateMaterial(Shader shader, Material material)
    {
        if (shader == null)
        {
            return null;
        }
        if (material != null && material.shader != null && material.shader.name == shader.name)
        {
            return material;
        }
        return new Material(shader);
    }
}
