// Stand-in for the Unity engine (UnityEngine.Renderer, SpriteRenderer, SkinnedMeshRenderer): enabled and material state; nothing is drawn.
namespace UnityEngine
{
	public abstract class Renderer : Component
	{
		bool m_Enabled = true;
		Material m_Material;
		[System.NonSerialized]
		bool m_Instanced;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; m_Instanced = false; }
		}

		// As in Unity, reading material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (m_Material != null && !m_Instanced)
				{
					m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_Instanced = true;
				}
				return m_Material;
			}
			set { sharedMaterial = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		Sprite m_Sprite;
		Color m_Color = Color.white;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
