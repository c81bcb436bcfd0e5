// Stand-in for the Unity engine (UnityEngine.Material): shader and texture offset state; nothing is drawn.
namespace UnityEngine
{
	public class Material : Object
	{
		Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTextureOffset = source.mainTextureOffset;
		}

		public Shader shader { get; set; }

		public Vector2 mainTextureOffset { get; set; }
	}
}
