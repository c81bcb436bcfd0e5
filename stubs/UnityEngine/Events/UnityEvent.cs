// Stand-in for the Unity engine (UnityEngine.Events.UnityEvent, UnityAction): runtime listener lists,
// and the editor's persistent calls (a target's public method, with an optional int) from prefab data.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized]
		List<Delegate> listeners;

		[Serializable]
		sealed class PersistentCall
		{
			public Object target;
			public string methodName;
			public int[] argument;
		}

		List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		internal void AddPersistentListener(Object target, string methodName, int[] argument)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		// Persistent calls run before the runtime listeners, as in Unity.
		protected void InvokePersistent()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				// This stub matches only a method with no parameters or one int parameter. Unity's
				// persistent calls can also pass float, string, bool or object arguments.
				Type[] types = call.argument.Length == 0 ? Type.EmptyTypes : new[] { typeof(int) };
				MethodInfo method = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public, null, types, null);
				method.Invoke(call.target, call.argument.Length == 0 ? null : new object[] { call.argument[0] });
			}
		}

		protected void Add(Delegate call)
		{
			if (listeners == null)
				listeners = new List<Delegate>();
			listeners.Add(call);
		}

		protected Delegate[] Snapshot()
		{
			return listeners == null ? Array.Empty<Delegate>() : listeners.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void Invoke()
		{
			InvokePersistent();
			foreach (Delegate call in Snapshot())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		/// <summary>
		/// Unity runs the persistent calls for events with an argument too. This stub calls only
		/// the runtime listeners.
		/// </summary>
		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Snapshot())
				((UnityAction<T0>)call)(arg0);
		}
	}
}
