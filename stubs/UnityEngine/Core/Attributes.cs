// Stand-in for the Unity engine's script attributes (UnityEngine.HideInInspector, SerializeField, ExecuteInEditMode, RequireComponent, Range).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type;

		/// <summary>
		/// Takes a single type, whereas Unity's RequireComponent also has constructors for two or
		/// three types.
		/// </summary>
		public RequireComponent(Type requiredComponent)
		{
			m_Type = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
