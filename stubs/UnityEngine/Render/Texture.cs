// Stand-in for the Unity engine (UnityEngine.Texture, FilterMode): named placeholders; no pixels.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public enum FilterMode
	{
		Bilinear
	}
}
