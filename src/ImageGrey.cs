/*
 * Greys out UI images, texts, sprites and renderers by assigning a material built from the
 * Sprites/ImageGrey shader. Each public On…Grey method looks the shader up on first use before
 * asking for a material, because the material getters build from ShaderGrey. Images, sprites and
 * renderers share one cached material, while texts get a second one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageGrey
{
    /// <summary>
    /// Created once and reused, so changing it affects every object greyed with it.
    /// </summary>
    static Material _mat;

    public static Material GetMaterial()
    {
        if (_mat != null)
            return _mat;

        _mat = new Material(ShaderGrey);

        return _mat;
    }

    static Material _texMat;

    public static Material GetTextMaterial()
    {
        if (_texMat != null)
            return _texMat;

        _texMat = new Material(ShaderGrey);

        return _texMat;
    }

    static Shader ShaderGrey;


    public static void SetMaterial(Material mat)
    {
    }

   static Queue<Material> materialQueue = new Queue<Material>();

    public static void OnImageGrey(Image image)
    {
        if (ShaderGrey == null)
        {
            ShaderGrey = Shader.Find("Sprites/ImageGrey");
        }
        image.material = GetMaterial();
    }
    public static void OnTextGrey(Text text)
    {
        if (ShaderGrey == null)
        {
            ShaderGrey = Shader.Find("Sprites/ImageGrey");
        }
        text.material = GetTextMaterial();
    }
    public static void OnSpriteGrey(SpriteRenderer spriteRenderer)
    {
        if (ShaderGrey == null)
        {
            ShaderGrey = Shader.Find("Sprites/ImageGrey");
        }
        spriteRenderer.material = GetMaterial();
    }
    public static void OnRendererGrey(Renderer renderer)
    {
        if (ShaderGrey == null)
        {
            ShaderGrey = Shader.Find("Sprites/ImageGrey");
        }
        renderer.material = GetMaterial();
    }
}
