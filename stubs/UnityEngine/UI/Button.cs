// Stand-in for Unity UI (UnityEngine.UI.Button): its onClick event; a click is onClick.Invoke().
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}
	}
}
