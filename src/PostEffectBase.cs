/*
 * Gives camera post effects a material built lazily from the shader field.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class PostEffectBase : MonoBehaviour
{
    public Shader shader;

    private Material _material;
    public Material _Material
    {
        get
        {
            // If the shader is null or unsupported, nothing is cached, so each read of _Material
            // tries again and returns null.
            if (_material == null)
            {
                _material = GenerateMaterial(shader);
            }
            return _material;
        }
    }

    protected Material GenerateMaterial(Shader shader)
    {
        if (shader == null)
        {
            return null;
        }
        if (shader.isSupported == false)
        {
            return null;
        }
        var material = new Material(shader);
        material.hideFlags = HideFlags.DontSave;
        if (material)
        {
            return material;
        }
        return null;
    }
}
