// Stand-in for the Unity engine (UnityEngine.MonoBehaviour, Coroutine, YieldInstruction, WaitForSeconds): scripts, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return World.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object result = World.CallMethod(this, methodName, value, true);
			IEnumerator routine = result as IEnumerator;
			if (routine == null)
			{
				StandIn.ReportError("Coroutine '" + methodName + "' couldn't be started on " + name + ": no such IEnumerator method.");
				return null;
			}
			return World.StartCoroutine(this, routine, methodName);
		}

		/// <summary>
		/// Only the method-name form exists; Unity can also stop a coroutine given its Coroutine or
		/// IEnumerator.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			World.StopCoroutines(this, c => c.m_MethodName == methodName);
		}

		public void StopAllCoroutines()
		{
			World.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			World.AddInvoke(this, methodName, time, -1f);
		}

		internal override void EngineAwake()
		{
			World.WireFields(this);
			World.SendLifecycle(this, "Awake");
		}

		internal override void EngineEnable()
		{
			World.AddLive(this);
			World.SendLifecycle(this, "OnEnable");
		}

		internal override void EngineDisable()
		{
			World.SendLifecycle(this, "OnDisable");
		}

		internal override void EngineDestroy()
		{
			if (m_Awoken)
				World.SendLifecycle(this, "OnDestroy");
			World.StopCoroutines(this, c => true);
			World.CancelInvoke(this, null);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal int m_ResumeFrame;
		internal double m_ResumeTime;
		internal Coroutine m_WaitFor;

		internal Coroutine()
		{
		}
	}
}
