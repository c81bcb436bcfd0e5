// Stand-in for the Unity engine's player loop (internal): scene registry, lifecycle messages, coroutines, Invoke, Destroy and the frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly HashSet<GameObject> s_Objects = new HashSet<GameObject>();
		static readonly List<MonoBehaviour> s_Live = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Component> s_Tickers = new List<Component>();
		internal static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
		internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
		internal static readonly List<Camera> s_Cameras = new List<Camera>();
		static readonly List<Component> s_Wiring = new List<Component>();

		const double Epsilon = 1e-5;

		sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public double Time;
			public float Repeat;
			public bool Cancelled;
		}

		// ---------------------------------------------------------------- registry

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static GameObject Find(string name)
		{
			foreach (GameObject go in s_Objects)
			{
				// Only the whole name is compared, whereas Unity's GameObject.Find also reads a
				// name containing slashes as a path through the hierarchy.
				if (go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		// Abstract engine types stand for their plain concrete stand-in.
		static readonly Dictionary<string, string> s_Concrete = new Dictionary<string, string>
		{
			{ "UnityEngine.Collider2D", "UnityEngine.BoxCollider2D" },
			{ "UnityEngine.Renderer", "UnityEngine.SpriteRenderer" },
			{ "UnityEngine.UI.Graphic", "UnityEngine.UI.Image" },
			{ "UnityEngine.UI.MaskableGraphic", "UnityEngine.UI.Image" },
		};

		// The type itself, or for an abstract engine type its stand-in; null when there is none.
		internal static Type ConcreteType(Type type)
		{
			if (!type.IsAbstract)
				return type;
			if (type.Assembly != typeof(World).Assembly)
				return null;
			string name;
			if (s_Concrete.TryGetValue(type.FullName, out name))
				return type.Assembly.GetType(name);
			foreach (Type t in type.Assembly.GetTypes())
			{
				if (!t.IsAbstract && type.IsAssignableFrom(t))
					return t;
			}
			return null;
		}

		// ---------------------------------------------------------------- lifecycle

		// Brings a component's Awake/OnEnable/OnDisable state in line with its object's active state.
		internal static void Sync(Component c)
		{
			GameObject go = c.m_GameObject;
			if (c.m_Destroyed || go.m_Template)
				return;
			bool active = go.activeInHierarchy;
			if (active && !c.m_Awoken)
			{
				c.m_Awoken = true;
				c.EngineAwake();
				if (c.m_Destroyed)
					return;
				active = go.activeInHierarchy;
			}
			bool want = active && c.EnabledFlag;
			if (want == c.m_EnabledActive)
				return;
			c.m_EnabledActive = want;
			if (want)
			{
				c.EngineEnable();
			}
			else
			{
				c.EngineDisable();
				if (!go.activeInHierarchy && c is MonoBehaviour mb)
					StopCoroutines(mb, x => true);
			}
		}

		internal static void SyncHierarchy(GameObject go)
		{
			if (go.m_Template || go.m_Destroyed)
				return;
			foreach (Component c in go.m_Components.ToArray())
				Sync(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				SyncHierarchy(child.m_GameObject);
		}

		internal static void OnParentChanged(GameObject go)
		{
			Transform p = go.m_Transform.m_Parent;
			bool template = p != null && p.m_GameObject.m_Template;
			if (template != go.m_Template)
				SetTemplate(go.m_Transform, template);
			SyncHierarchy(go);
		}

		static void SetTemplate(Transform t, bool template)
		{
			t.m_GameObject.m_Template = template;
			if (template)
				s_Objects.Remove(t.m_GameObject);
			else
				s_Objects.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children)
				SetTemplate(child, template);
		}

		internal static void AddLive(MonoBehaviour mb)
		{
			AddListed(s_Live, mb);
			if (!mb.m_Started)
				s_PendingStart.Add(mb);
		}

		internal static void AddListed<T>(List<T> list, T c) where T : Component
		{
			if (!c.m_Listed)
			{
				c.m_Listed = true;
				list.Add(c);
			}
		}

		static void Compact<T>(List<T> list) where T : Component
		{
			list.RemoveAll(c =>
			{
				if (c.m_EnabledActive && !c.m_Destroyed)
					return false;
				c.m_Listed = false;
				return true;
			});
		}

		// Rule 3: empty inspector fields of a game script get a child named after the field.
		internal static void WireFields(MonoBehaviour mb)
		{
			if (s_Wiring.Count > 16)
				return;
			s_Wiring.Add(mb);
			try
			{
				foreach (FieldInfo f in ScriptInfo.Get(mb.GetType()).WiredFields)
				{
					if ((f.GetValue(mb) as Object) != null)
						continue;
					Object value = null;
					for (int i = s_Wiring.Count - 2; i >= 0 && value == null; i--)
					{
						if (f.FieldType.IsInstanceOfType(s_Wiring[i]))
							value = s_Wiring[i];
					}
					if (value == null)
					{
						Transform child = null;
						foreach (Transform t in mb.transform.m_Children)
						{
							if (t.m_GameObject.name == f.Name)
							{
								child = t;
								break;
							}
						}
						if (child == null)
						{
							GameObject go = new GameObject(f.Name);
							go.m_Transform.SetParent(mb.transform, false);
							child = go.m_Transform;
						}
						if (f.FieldType == typeof(GameObject))
							value = child.m_GameObject;
						else
							value = child.m_GameObject.GetComponent(f.FieldType);
					}
					f.SetValue(mb, value);
				}
			}
			finally
			{
				s_Wiring.RemoveAt(s_Wiring.Count - 1);
			}
		}

		internal static void SendLifecycle(MonoBehaviour mb, string message)
		{
			MethodInfo m = ScriptInfo.Get(mb.GetType()).Method(message, 0);
			if (m != null)
				Call(mb, m, null);
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				StandIn.ReportException(e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				StandIn.ReportException(e);
				return null;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
				StartCoroutine(mb, routine, null);
			return result;
		}

		// Calls a method by name (0 or 1 parameter); returns its result without starting a coroutine when asked.
		internal static object CallMethod(MonoBehaviour mb, string name, object value, bool returnRoutine)
		{
			MethodInfo m = ScriptInfo.Get(mb.GetType()).Method(name, -1);
			if (m == null)
				return null;
			object[] args = Args(m, value);
			if (!returnRoutine)
				return Call(mb, m, args);
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				StandIn.ReportException(e.InnerException ?? e);
				return null;
			}
		}

		static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0)
				return null;
			Type t = ps[0].ParameterType;
			if (value == null && t.IsValueType)
				value = Activator.CreateInstance(t);
			return new[] { value };
		}

		// ---------------------------------------------------------------- messages

		internal static bool SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed)
						continue;
					MethodInfo m = ScriptInfo.Get(mb.GetType()).Method(name, -1);
					if (m == null)
						continue;
					received = true;
					Call(mb, m, Args(m, value));
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver && go.activeInHierarchy)
				StandIn.ReportError("SendMessage " + name + " has no receiver! (" + go.name + ")");
			return received;
		}

		internal static void BroadcastMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = Broadcast(go, name, value);
			if (!received && options == SendMessageOptions.RequireReceiver && go.activeInHierarchy)
				StandIn.ReportError("BroadcastMessage " + name + " has no receiver! (" + go.name + ")");
		}

		static bool Broadcast(GameObject go, string name, object value)
		{
			bool received = SendMessage(go, name, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				received |= Broadcast(child.m_GameObject, name, value);
			return received;
		}

		// Sends a host message to every awake script on an active object.
		internal static void SendToAll(string name, object value)
		{
			foreach (MonoBehaviour mb in s_Live.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
					continue;
				MethodInfo m = ScriptInfo.Get(mb.GetType()).Method(name, -1);
				if (m != null)
					Call(mb, m, Args(m, value));
			}
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!owner.m_GameObject.activeInHierarchy)
			{
				StandIn.ReportError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if (!c.m_Done && ReferenceEquals(c.m_Owner, owner) && match(c))
					c.m_Done = true;
			}
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					c.m_Done = true;
					StandIn.ReportException(e);
					return;
				}
				if (c.m_Done)
					return;
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
						c.m_Done = true;
					continue;
				}
				object y = top.Current;
				c.m_ResumeFrame = Time.s_FrameCount + 1;
				c.m_ResumeTime = 0;
				c.m_WaitFor = null;
				// Every yielded value other than WaitForSeconds, a Coroutine or an IEnumerator,
				// null included, resumes on the next frame's coroutine pass, so a
				// WaitForFixedUpdate or WaitForEndOfFrame, if yielded, does not resume at the
				// point in the frame where Unity resumes it.
				if (y is WaitForSeconds w)
				{
					c.m_ResumeTime = Time.s_Time + w.m_Seconds;
				}
				else if (y is Coroutine other)
				{
					c.m_WaitFor = other;
				}
				else if (y is IEnumerator nested)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				return;
			}
		}

		static void RunCoroutines()
		{
			int count = s_Coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine c = s_Coroutines[i];
				if (c.m_Done)
					continue;
				if (Time.s_FrameCount < c.m_ResumeFrame || Time.s_Time + Epsilon < c.m_ResumeTime)
					continue;
				if (c.m_WaitFor != null && !c.m_WaitFor.m_Done)
					continue;
				Advance(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---------------------------------------------------------------- invoke

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.s_Time + time, Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
			{
				if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
					e.Cancelled = true;
			}
		}

		static void RunInvokes()
		{
			int count = s_Invokes.Count;
			for (int i = 0; i < count; i++)
			{
				InvokeEntry e = s_Invokes[i];
				if (e.Cancelled || e.Owner.m_Destroyed)
				{
					e.Cancelled = true;
					continue;
				}
				if (Time.s_Time + Epsilon < e.Time)
					continue;
				if (e.Repeat > 0f)
					e.Time += e.Repeat;
				else
					e.Cancelled = true;
				if (e.Owner.m_GameObject.activeInHierarchy)
				{
					if (ScriptInfo.Get(e.Owner.GetType()).Method(e.Method, 0) == null)
						StandIn.ReportError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
					else
						CallMethod(e.Owner, e.Method, null, false);
				}
			}
			s_Invokes.RemoveAll(e => e.Cancelled);
		}

		// ---------------------------------------------------------------- destroy

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
		}

		static void RunDestroys()
		{
			if (s_Destroys.Count == 0)
				return;
			List<KeyValuePair<Object, double>> due = new List<KeyValuePair<Object, double>>();
			s_Destroys.RemoveAll(p =>
			{
				if (Time.s_Time + Epsilon < p.Value)
					return false;
				due.Add(p);
				return true;
			});
			foreach (KeyValuePair<Object, double> p in due)
				DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			if (obj is GameObject go)
			{
				DisableTree(go);
				DestroyTree(go);
				if (go.m_Transform.m_Parent != null)
					go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				return;
			}
			if (obj is Component c)
			{
				// Unity logs an error when asked to destroy a Transform; here the call just
				// returns with no message.
				if (c is Transform)
					return;
				if (c.m_EnabledActive)
				{
					c.m_EnabledActive = false;
					c.EngineDisable();
				}
				c.m_Destroyed = true;
				c.EngineDestroy();
				c.m_GameObject.m_Components.Remove(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DisableTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_EnabledActive && !c.m_Destroyed)
				{
					c.m_EnabledActive = false;
					c.EngineDisable();
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				DisableTree(child.m_GameObject);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Destroyed)
					continue;
				c.m_Destroyed = true;
				c.EngineDestroy();
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				DestroyTree(child.m_GameObject);
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		// ---------------------------------------------------------------- frame

		internal static void Step()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			Compact(s_Live);
			Compact(s_Tickers);
			Compact(s_Bodies);
			Compact(s_Colliders);
			Compact(s_Cameras);

			RunStarts();
			while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + Epsilon && Time.s_FixedDeltaTime > 0f)
			{
				Time.s_FixedTime += Time.s_FixedDeltaTime;
				Time.s_InFixed = true;
				try
				{
					RunMessage("FixedUpdate");
					foreach (Rigidbody2D body in s_Bodies.ToArray())
					{
						if (body.m_EnabledActive && !body.m_Destroyed)
							body.Simulate(Time.s_FixedDeltaTime);
					}
				}
				finally
				{
					Time.s_InFixed = false;
				}
				RunStarts();
			}
			RunMessage("Update");
			RunInvokes();
			RunCoroutines();
			foreach (Component c in s_Tickers.ToArray())
			{
				if (c.m_EnabledActive && !c.m_Destroyed)
				{
					if (c is Animator animator)
						animator.Tick(Time.deltaTime);
					else if (c is Animation animation)
						animation.Tick(Time.deltaTime);
				}
			}
			RunMessage("LateUpdate");
			// OnGUI is called once per frame here, whereas Unity calls it several times a frame,
			// once for each GUI event such as layout and repaint.
			RunMessage("OnGUI");
			GUI.EndFrame();
			RunDestroys();
		}

		static void RunStarts()
		{
			while (s_PendingStart.Count > 0)
			{
				MonoBehaviour[] pending = s_PendingStart.ToArray();
				s_PendingStart.Clear();
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.m_Started || mb.m_Destroyed || !mb.m_EnabledActive)
						continue;
					mb.m_Started = true;
					SendLifecycle(mb, "Start");
				}
			}
		}

		static void RunMessage(string message)
		{
			int count = s_Live.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = s_Live[i];
				if (!mb.m_EnabledActive || !mb.m_Started || mb.m_Destroyed)
					continue;
				MethodInfo m = ScriptInfo.Get(mb.GetType()).Method(message, 0);
				if (m != null)
					Call(mb, m, null);
			}
		}

		// ---------------------------------------------------------------- scene and reset

		internal static void UnloadScene()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in s_Objects)
			{
				if (go.m_Transform.m_Parent == null && !go.m_Persistent)
					roots.Add(go);
			}
			foreach (GameObject go in roots)
				DestroyNow(go);
		}

		// Marks a tree destroyed without sending any message.
		internal static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components)
				c.m_Destroyed = true;
			foreach (Transform child in go.m_Transform.m_Children)
				MarkDestroyed(child.m_GameObject);
		}

		internal static void Clear()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Live.Clear();
			s_PendingStart.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_Tickers.Clear();
			s_Bodies.Clear();
			s_Colliders.Clear();
			s_Cameras.Clear();
			s_Wiring.Clear();
		}
	}

	// Cached per script type: message methods by name (private, protected or public, inherited too) and wired fields.
	internal sealed class ScriptInfo
	{
		static readonly Dictionary<Type, ScriptInfo> s_Cache = new Dictionary<Type, ScriptInfo>();

		readonly Type m_Type;
		readonly Dictionary<string, MethodInfo> m_Any = new Dictionary<string, MethodInfo>();
		readonly Dictionary<string, MethodInfo> m_NoArgs = new Dictionary<string, MethodInfo>();
		internal readonly List<FieldInfo> WiredFields = new List<FieldInfo>();

		ScriptInfo(Type type)
		{
			m_Type = type;
			Assembly stubs = typeof(World).Assembly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				if (t.Assembly == stubs)
					continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					bool shown = f.IsPublic ? !f.IsDefined(typeof(HideInInspector), false) : f.IsDefined(typeof(SerializeField), false);
					if (!shown)
						continue;
					Type ft = f.FieldType;
					if (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour) && World.ConcreteType(ft) != null))
						WiredFields.Add(f);
				}
			}
		}

		internal static ScriptInfo Get(Type type)
		{
			ScriptInfo info;
			if (!s_Cache.TryGetValue(type, out info))
			{
				info = new ScriptInfo(type);
				s_Cache[type] = info;
			}
			return info;
		}

		// argCount 0: only a method without parameters; -1: the first with 0 or 1 parameter.
		internal MethodInfo Method(string name, int argCount)
		{
			Dictionary<string, MethodInfo> cache = argCount == 0 ? m_NoArgs : m_Any;
			MethodInfo m;
			if (cache.TryGetValue(name, out m))
				return m;
			for (Type t = m_Type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
			{
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (candidate.Name != name || candidate.IsGenericMethodDefinition)
						continue;
					int n = candidate.GetParameters().Length;
					if (n == 0 || (argCount < 0 && n == 1))
					{
						if (m == null || n == 0)
							m = candidate;
					}
				}
			}
			cache[name] = m;
			return m;
		}
	}
}
