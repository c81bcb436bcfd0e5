// Stand-in for Unity's prefab assets (internal): builds a template GameObject tree from a .prefab JSON file (see DESIGN.md / shared conventions).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		sealed class PendingFields
		{
			public Component Target;
			public JsonElement Fields;
			public bool Click;
		}

		internal static GameObject Build(string path, string json, Action<GameObject> register)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument doc = JsonDocument.Parse(json, options))
			{
				List<PendingFields> pending = new List<PendingFields>();
				GameObject root = BuildNode(doc.RootElement, null, Resources.LastPart(path), pending, path);
				register(root);
				foreach (PendingFields p in pending)
				{
					if (p.Click)
					{
						BindClick((UI.Button)p.Target, p.Fields, path);
						continue;
					}
					foreach (JsonProperty field in p.Fields.EnumerateObject())
						SetMember(p.Target, field.Name, field.Value, root, path);
				}
				return root;
			}
		}

		static GameObject BuildNode(JsonElement node, GameObject parent, string defaultName, List<PendingFields> pending, string path)
		{
			JsonElement v;
			string name = node.TryGetProperty("name", out v) ? v.GetString() : defaultName;
			GameObject go = new GameObject(name, true);
			Transform t = go.m_Transform;
			if (parent != null)
			{
				t.m_Parent = parent.m_Transform;
				parent.m_Transform.m_Children.Add(t);
			}
			if (node.TryGetProperty("tag", out v))
				go.tag = v.GetString();
			if (node.TryGetProperty("layer", out v))
				go.layer = v.GetInt32();
			if (node.TryGetProperty("active", out v))
				go.m_ActiveSelf = v.GetBoolean();
			if (node.TryGetProperty("position", out v))
				t.m_LocalPosition = (Vector3)Convert(v, typeof(Vector3), null, path);
			if (node.TryGetProperty("euler", out v))
				t.m_LocalRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), null, path));
			if (node.TryGetProperty("scale", out v))
				t.m_LocalScale = (Vector3)Convert(v, typeof(Vector3), null, path);
			if (node.TryGetProperty("clips", out v))
			{
				go.m_Clips = new List<AnimationClip>();
				foreach (JsonElement c in v.EnumerateArray())
					go.m_Clips.Add(ReadClip(c));
			}
			if (node.TryGetProperty("components", out v))
			{
				foreach (JsonElement c in v.EnumerateArray())
				{
					// Script types are matched by short or full class name, taking the first match
					// across the loaded assemblies, whereas Unity prefabs refer to scripts by
					// asset id.
					Type type = FindType(c.GetProperty("type").GetString(), path);
					Component component = typeof(Transform).IsAssignableFrom(type) ? go.m_Transform : go.AddComponent(type);
					JsonElement fields;
					if (c.TryGetProperty("fields", out fields))
						pending.Add(new PendingFields { Target = component, Fields = fields });
					if (c.TryGetProperty("onClick", out fields))
						pending.Add(new PendingFields { Target = component, Fields = fields, Click = true });
				}
			}
			if (node.TryGetProperty("children", out v))
			{
				foreach (JsonElement child in v.EnumerateArray())
					BuildNode(child, go, "GameObject", pending, path);
			}
			return go;
		}

		// An editor-bound click: {"method": name, "arg": int (optional)} on the first component up the parents that has the public method.
		static void BindClick(UI.Button button, JsonElement click, string path)
		{
			string method = click.GetProperty("method").GetString();
			JsonElement v;
			int[] argument = click.TryGetProperty("arg", out v) ? new[] { v.GetInt32() } : new int[0];
			for (Transform t = button.m_GameObject.m_Transform; t != null; t = t.m_Parent)
			{
				foreach (Component c in t.m_GameObject.m_Components)
				{
					if (c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public) != null)
					{
						button.onClick.AddPersistentListener(c, method, argument);
						return;
					}
				}
			}
			throw new InvalidDataException("Prefab " + path + ": no component above " + button.name + " has " + method);
		}

		static AnimationClip ReadClip(JsonElement c)
		{
			AnimationClip clip = new AnimationClip();
			JsonElement v;
			clip.name = c.GetProperty("name").GetString();
			if (c.TryGetProperty("length", out v))
				clip.m_Length = v.GetSingle();
			if (c.TryGetProperty("loop", out v))
				clip.m_Loop = v.GetBoolean();
			if (c.TryGetProperty("events", out v))
			{
				foreach (JsonElement e in v.EnumerateArray())
				{
					AnimationEvent evt = new AnimationEvent();
					evt.time = e.GetProperty("time").GetSingle();
					evt.functionName = e.GetProperty("function").GetString();
					clip.AddEvent(evt);
				}
			}
			return clip;
		}

		static Type FindType(string name, string path)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found))
				return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic)
					continue;
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
					{
						s_Types[name] = t;
						return t;
					}
				}
			}
			throw new InvalidDataException("Prefab " + path + ": unknown component type '" + name + "'");
		}

		static void SetMember(object target, string name, JsonElement value, GameObject root, string path)
		{
			for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members);
				if (f != null)
				{
					f.SetValue(target, Convert(value, f.FieldType, root, path));
					return;
				}
				PropertyInfo p = t.GetProperty(name, Members);
				if (p != null && p.CanWrite)
				{
					p.SetValue(target, Convert(value, p.PropertyType, root, path));
					return;
				}
			}
			throw new InvalidDataException("Prefab " + path + ": no field '" + name + "' on " + target.GetType().Name);
		}

		static object Convert(JsonElement v, Type type, GameObject root, string path)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			JsonElement link;
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out link))
			{
				string refPath = link.GetString();
				// Since this stub's Transform.Find creates any missing path part as an empty
				// child, a ref path not in the prefab gives a new empty object here, where Unity
				// would yield no object.
				GameObject go = refPath.Length == 0 ? root : root.m_Transform.Find(refPath).m_GameObject;
				if (type == typeof(GameObject))
					return go;
				return go.GetComponent(type);
			}
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("prefab", out link))
				return Resources.Load(link.GetString(), type == typeof(Object) ? typeof(GameObject) : type);
			if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("res", out link))
				return Resources.Load(link.GetString(), type);
			if (type == typeof(string))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type == typeof(bool))
				return v.GetBoolean();
			if (type.IsEnum)
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
			if (type.IsPrimitive || type == typeof(decimal))
				return System.Convert.ChangeType(decimal.Parse(v.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray())
					array.SetValue(Convert(e, element, root, path), i++);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement e in v.EnumerateArray())
					list.Add(Convert(e, element, root, path));
				return list;
			}
			if (v.ValueKind == JsonValueKind.Array && type.IsValueType)
			{
				int n = v.GetArrayLength();
				Type[] floats = new Type[n];
				object[] args = new object[n];
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray())
				{
					floats[i] = typeof(float);
					args[i++] = e.GetSingle();
				}
				ConstructorInfo ctor = type.GetConstructor(floats);
				if (ctor == null)
					throw new InvalidDataException("Prefab " + path + ": " + type.Name + " cannot be made from " + n + " numbers");
				return ctor.Invoke(args);
			}
			if (v.ValueKind == JsonValueKind.Object)
			{
				object obj = Activator.CreateInstance(type, true);
				foreach (JsonProperty p in v.EnumerateObject())
					SetMember(obj, p.Name, p.Value, root, path);
				return obj;
			}
			throw new InvalidDataException("Prefab " + path + ": cannot read " + v.GetRawText() + " as " + type.Name);
		}
	}
}
