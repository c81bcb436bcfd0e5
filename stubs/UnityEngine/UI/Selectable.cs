// Stand-in for Unity UI (UnityEngine.UI.Selectable): the interactable flag and target graphic.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField]
		bool m_Interactable = true;
		Graphic m_TargetGraphic;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		/// <summary>
		/// Unity also takes parent CanvasGroups into account, but this stub returns the flag alone.
		/// </summary>
		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}

		public Graphic targetGraphic
		{
			get
			{
				if (m_TargetGraphic == null)
					m_TargetGraphic = GetComponent<Image>();
				return m_TargetGraphic;
			}
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return targetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}
	}
}
