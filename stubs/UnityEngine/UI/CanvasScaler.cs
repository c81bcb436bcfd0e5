// Stand-in for Unity UI (UnityEngine.UI.CanvasScaler): the width/height match setting.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		[SerializeField]
		float m_MatchWidthOrHeight;

		public float matchWidthOrHeight
		{
			get { return m_MatchWidthOrHeight; }
			set { m_MatchWidthOrHeight = value; }
		}
	}
}
