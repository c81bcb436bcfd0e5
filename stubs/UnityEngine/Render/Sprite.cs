// Stand-in for the Unity engine (UnityEngine.Sprite): a named placeholder; nothing is drawn.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
	}
}
