// Stand-in for the Unity engine (UnityEngine.Events.UnityEvent, UnityAction): runtime listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized]
		List<Delegate> listeners;

		protected void Add(Delegate call)
		{
			if (listeners == null)
				listeners = new List<Delegate>();
			listeners.Add(call);
		}

		protected void Remove(Delegate call)
		{
			if (listeners != null)
				listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			if (listeners != null)
				listeners.Clear();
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
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (Delegate call in Snapshot())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Snapshot())
				((UnityAction<T0>)call)(arg0);
		}
	}
}
