// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, FilterMode): named placeholders; no pixels.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}
}
