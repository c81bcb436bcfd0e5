// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset): loads text files, placeholder art and prefab templates from StandIn.ResourcesFolder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public string text
		{
			get
			{
				int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
			}
		}

		public override string ToString()
		{
			return text;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> s_Templates = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			path = path.Replace('\\', '/').Trim('/');
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject template = Template(path);
				if (type == typeof(GameObject))
					return template;
				return template.GetComponent(type);
			}
			if (type == typeof(TextAsset))
				return LoadText(path);
			if (type == typeof(Object))
			{
				if (FindFile(path, ".prefab") != null)
					return Template(path);
				return LoadText(path);
			}
			string key = type.FullName + ":" + path;
			Object asset;
			// Unlike Unity, which returns null for a missing asset, any other type always gets a
			// new empty instance named after the last path part, cached per type and path, whether
			// or not a file exists.
			if (!s_Assets.TryGetValue(key, out asset))
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = LastPart(path);
				s_Assets[key] = asset;
			}
			return asset;
		}

		static TextAsset LoadText(string path)
		{
			string key = "text:" + path;
			Object cached;
			if (s_Assets.TryGetValue(key, out cached))
				return (TextAsset)cached;
			string file = FindFile(path, null);
			if (file == null)
				return null;
			TextAsset asset = new TextAsset(File.ReadAllBytes(file));
			asset.name = LastPart(path);
			s_Assets[key] = asset;
			return asset;
		}

		internal static string LastPart(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		// The file at the path with the given extension, or (extension null) with any extension but .prefab/.meta.
		static string FindFile(string path, string extension)
		{
			string dir = StandIn.ResourcesFolder;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir))
					return null;
				string next = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				if (next == null)
					return null;
				dir = next;
			}
			if (!Directory.Exists(dir))
				return null;
			string last = parts[parts.Length - 1];
			foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), last, StringComparison.OrdinalIgnoreCase))
					continue;
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (extension != null ? ext == extension : ext != ".prefab" && ext != ".meta")
					return file;
			}
			return null;
		}

		// Prefab templates: outside the scene, built once per path.
		internal static GameObject Template(string path)
		{
			GameObject template;
			if (s_Templates.TryGetValue(path, out template))
				return template;
			string file = FindFile(path, ".prefab");
			// With no .prefab file, an empty template object is returned and cached, where Unity's
			// Resources.Load would return null.
			if (file == null)
			{
				template = new GameObject(LastPart(path), true);
				s_Templates[path] = template;
				return template;
			}
			return PrefabLoader.Build(path, File.ReadAllText(file), t => s_Templates[path] = t);
		}

		internal static void ClearCache()
		{
			foreach (GameObject template in s_Templates.Values)
				World.MarkDestroyed(template);
			s_Templates.Clear();
			s_Assets.Clear();
		}
	}
}
