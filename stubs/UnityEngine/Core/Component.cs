// Stand-in for the Unity engine (UnityEngine.Component, Behaviour): the parts of a GameObject and their enabled state.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_EnabledActive;
		// In one of the world's per-frame lists.
		internal bool m_Listed;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.m_Transform; } }

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		// Engine hooks of the lifecycle; stand-in components override them (no game messages).
		internal virtual bool EnabledFlag { get { return true; } }
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		internal virtual void EngineDestroy() { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				World.Sync(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }

		internal override bool EnabledFlag { get { return m_Enabled; } }
	}
}
