// Stand-in for the Unity engine's Instantiate (internal): deep-copies a GameObject tree and points references into the tree at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component component)
				source = component.m_GameObject;
			if ((object)source == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject copy = CopyTree(source, map, sources);
			foreach (Component c in sources)
				CopyFields(c, map[c], map);
			copy.name = source.name + "(Clone)";

			Transform src = source.m_Transform;
			Transform t = copy.m_Transform;
			if (position.HasValue)
			{
				t.m_LocalPosition = parent != null ? parent.InverseTransformPoint(position.Value) : position.Value;
				t.m_LocalRotation = parent != null ? Quaternion.Inverse(parent.rotation) * rotation.Value : rotation.Value;
			}
			else if (parent == null || worldPositionStays)
			{
				Vector3 scale = src.lossyScale;
				t.m_LocalPosition = parent != null ? parent.InverseTransformPoint(src.position) : src.position;
				t.m_LocalRotation = parent != null ? Quaternion.Inverse(parent.rotation) * src.rotation : src.rotation;
				if (parent != null)
				{
					Vector3 ps = parent.lossyScale;
					scale = new Vector3(ps.x == 0f ? 0f : scale.x / ps.x, ps.y == 0f ? 0f : scale.y / ps.y, ps.z == 0f ? 0f : scale.z / ps.z);
				}
				t.m_LocalScale = scale;
			}
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			World.OnParentChanged(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		// Builds the copy as a template (nothing wakes) until it is placed.
		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name, true);
			map[src] = dst;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.m_Clips = src.m_Clips;
			RectTransform st = src.m_Transform;
			RectTransform dt = dst.m_Transform;
			map[st] = dt;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			dt.m_SizeDelta = st.m_SizeDelta;
			dt.m_AnchorMin = st.m_AnchorMin;
			dt.m_AnchorMax = st.m_AnchorMax;
			dt.m_Pivot = st.m_Pivot;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = dst;
				dst.m_Components.Add(nc);
				map[c] = nc;
				sources.Add(c);
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				if (child.m_GameObject.m_Destroyed)
					continue;
				GameObject cc = CopyTree(child.m_GameObject, map, sources);
				cc.m_Transform.m_Parent = dt;
				dt.m_Children.Add(cc.m_Transform);
			}
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			if (src is Behaviour b)
				((Behaviour)dst).m_Enabled = b.m_Enabled;
			foreach (FieldInfo f in CopiedFields(src.GetType()))
			{
				bool ok;
				object value = CopyValue(f.GetValue(src), map, out ok);
				if (ok)
					f.SetValue(dst, value);
			}
		}

		// Instance fields below the engine base classes, without [NonSerialized] ones.
		static List<FieldInfo> CopiedFields(Type type)
		{
			List<FieldInfo> list;
			if (s_Fields.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				// Private fields are copied even without [SerializeField], unlike Unity, which
				// copies only public or [SerializeField] fields and leaves the rest at their
				// initial values.
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!f.IsDefined(typeof(NonSerializedAttribute), false))
						list.Add(f);
				}
			}
			s_Fields[type] = list;
			return list;
		}

		// ok is false when the value is not copied and the copy keeps its own initial value.
		static object CopyValue(object value, Dictionary<object, object> map, out bool ok)
		{
			ok = true;
			if (value == null)
				return null;
			Type type = value.GetType();
			if (type.IsValueType || value is string)
				return value;
			object mapped;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			if (value is Object)
				return value;
			// Delegates whose targets lie in the copied tree are rebound to the copies here, while
			// Unity's Instantiate does not carry plain delegate fields over.
			if (value is Delegate d)
			{
				Delegate result = null;
				foreach (Delegate part in d.GetInvocationList())
				{
					if (part.Target == null || !map.TryGetValue(part.Target, out mapped))
					{
						ok = false;
						return null;
					}
					result = Delegate.Combine(result, Delegate.CreateDelegate(part.GetType(), mapped, part.Method));
				}
				return result;
			}
			// Multidimensional arrays of value types or strings are cloned here, though Unity does
			// not serialize such arrays.
			if (value is Array grid && grid.Rank > 1)
			{
				Type element = type.GetElementType();
				if (element.IsValueType || element == typeof(string))
					return grid.Clone();
				ok = false;
				return null;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					bool itemOk;
					object item = CopyValue(array.GetValue(i), map, out itemOk);
					if (itemOk)
						copy.SetValue(item, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object element in (IList)value)
				{
					bool itemOk;
					object item = CopyValue(element, map, out itemOk);
					if (itemOk)
						copy.Add(item);
				}
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(value is IEnumerable))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: RuntimeHelpers.GetUninitializedObject(type);
				// Mapping the copy keeps shared references shared in the clone, whereas Unity's
				// default serialization writes each reference to a serializable class as its own
				// inline copy.
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			ok = false;
			return null;
		}
	}
}
