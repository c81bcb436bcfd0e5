// Stand-in for Unity UI (UnityEngine.UI.Graphic, MaskableGraphic): color and material state; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultUI;

		[SerializeField]
		protected Material m_Material;
		[SerializeField]
		Color m_Color = Color.white;

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null)
					s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
				return s_DefaultUI;
			}
		}

		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set { m_Material = value; }
		}

		public virtual Color color
		{
			get { return m_Color; }
			// Unity also marks the graphic as needing a redraw, but this stub only stores the
			// color.
			set { m_Color = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
