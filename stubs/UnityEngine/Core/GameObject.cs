// Stand-in for the Unity engine (UnityEngine.GameObject, SendMessageOptions): active state, tag, layer and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal RectTransform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Template;
		internal bool m_Persistent;
		// Animation clips from the prefab data, shared by the Animator or Animation on this object.
		internal List<AnimationClip> m_Clips;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool template)
		{
			this.name = name;
			m_Template = template;
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!template)
				World.Register(this);
		}

		public Transform transform { get { return m_Transform; } }

		public string tag
		{
			get { return m_Tag; }
			// Accepts any string, whereas Unity throws when a tag that is not defined in the
			// project is set.
			set { m_Tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		/// <summary>
		/// No range check here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Template || m_Destroyed)
					return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			World.SyncHierarchy(this);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		// Rule 2: a lookup that the scene would satisfy adds the component when it is missing.
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// Unity's GetComponent returns null here and never adds a component.
			if ((object)c == null && World.ConcreteType(type) != null)
				c = AddComponent(type);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && c is T t)
					list.Add(t);
			}
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			if (includeInactive || m_Template || activeInHierarchy)
				CollectInChildren(m_Transform, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
		{
			GameObject go = t.m_GameObject;
			if (!includeInactive && !go.m_ActiveSelf)
				return;
			foreach (Component c in go.m_Components)
			{
				if (!c.m_Destroyed && c is T item)
					list.Add(item);
			}
			foreach (Transform child in t.m_Children.ToArray())
				CollectInChildren(child, includeInactive, list);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Type concrete = World.ConcreteType(type);
			if (concrete == null)
				throw new ArgumentException("Cannot add a component of abstract type " + type.FullName);
			type = concrete;
			if (typeof(Transform).IsAssignableFrom(type))
				return m_Transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if ((object)FindComponent(req.m_Type) == null)
					AddComponent(req.m_Type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			World.Sync(c);
			return c;
		}

		public static GameObject Find(string name)
		{
			return World.Find(name);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			World.SendMessage(this, methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			World.SendMessage(this, methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			World.BroadcastMessage(this, methodName, parameter, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			World.BroadcastMessage(this, methodName, null, options);
		}
	}
}
