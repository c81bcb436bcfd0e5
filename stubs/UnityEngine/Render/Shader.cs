// Stand-in for the Unity engine (UnityEngine.Shader): shaders by name, always supported; nothing is compiled.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

		public bool isSupported { get { return true; } }

		/// <summary>
		/// For an unknown name this stub makes a new shader, where Unity returns null.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!byName.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader { name = name };
				byName[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!propertyIds.TryGetValue(name, out id))
			{
				id = propertyIds.Count + 1;
				propertyIds[name] = id;
			}
			return id;
		}
	}
}
