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
		Vector2 m_PrevPosition;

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

		// As Unity's: content moved (by a drag or by code) since the last frame raises onValueChanged.
		void LateUpdate()
		{
			if (content.anchoredPosition == m_PrevPosition)
				return;
			m_PrevPosition = content.anchoredPosition;
			m_OnValueChanged.Invoke(m_NormalizedPosition);
		}
	}
}
