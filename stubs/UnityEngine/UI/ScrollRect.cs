// Stand-in for Unity UI (UnityEngine.UI.ScrollRect): content and normalized scroll position state.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		RectTransform m_Content;
		[SerializeField]
		ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		Vector2 m_NormalizedPosition = Vector2.one;

		// Unity's default scroll view holds its content at Viewport/Content.
		public RectTransform content
		{
			get
			{
				if (m_Content == null)
					m_Content = transform.Find("Viewport/Content").GetComponent<RectTransform>();
				return m_Content;
			}
			set { m_Content = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set
			{
				if (m_NormalizedPosition.y == value)
					return;
				m_NormalizedPosition.y = value;
				m_OnValueChanged.Invoke(m_NormalizedPosition);
			}
		}
	}
}
