// Stand-in for Unity UI (UnityEngine.UI.Slider): a value clamped to its range (0..1).
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[SerializeField]
		float m_MinValue;
		[SerializeField]
		float m_MaxValue = 1f;
		[SerializeField]
		float m_Value;

		public float value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
		}
	}
}
