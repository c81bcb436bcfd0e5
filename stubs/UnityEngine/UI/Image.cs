// Stand-in for Unity UI (UnityEngine.UI.Image): sprite and fill state; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField]
		Sprite m_Sprite;
		[SerializeField]
		float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		// Placeholder sprites have no pixel size, so the rect keeps its size.
		public void SetNativeSize()
		{
		}
	}
}
