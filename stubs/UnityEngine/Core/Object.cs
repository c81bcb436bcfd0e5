// Stand-in for the Unity engine (UnityEngine.Object, HideFlags): names, ids, Unity null semantics, Instantiate, Destroy.
using System;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		DontSave = 52
	}

	public class Object
	{
		static int s_NextId;

		string m_Name = string.Empty;
		int m_InstanceId;
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			if (m_InstanceId == 0)
				m_InstanceId = ++s_NextId;
			return m_InstanceId;
		}

		// Object copies made by Instantiate for non-scene objects (assets).
		internal Object CloneAsset()
		{
			// Shallow copy, so lists, arrays and other references stay shared with the original,
			// whereas Unity copies an asset's serialized data.
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceId = 0;
			return copy;
		}

		public override string ToString()
		{
			return (this ? name : "null") + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null)
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_Destroyed;
			bool bNull = (object)b == null || b.m_Destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.m_Destroyed;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Instantiate(original, parent, false, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, false, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			World.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			World.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component c)
				go = c.gameObject;
			// Marks the root even when given a child, while Unity only accepts root objects and
			// warns otherwise.
			if ((object)go != null)
				go.transform.Root.gameObject.m_Persistent = true;
		}
	}
}
