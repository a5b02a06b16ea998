// Stand-in for Unity 4's player loop (engine host, not rebuilt): frames, lifecycle callbacks, coroutines, messages, destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public partial class YieldInstruction { }
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}
	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal string mName;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal int mWaitFrame;
		internal double mWaitUntil;
		internal bool mWaitInEnd, mDone, mRunning;
	}

	public static partial class Time
	{
		static readonly Stopwatch sClock = Stopwatch.StartNew();
		internal static double sTime;
		public static float time { get { return (float)sTime; } }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// The stopwatch starts when the Time class is first initialized, so this counts from then,
		/// not from application start as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)sClock.Elapsed.TotalSeconds; } }
	}

	// Steps frames of the one static scene. Single-threaded: only WWW downloads run on background tasks.
	public static partial class PlayerLoop
	{
		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		internal static readonly List<WWW> sDownloads = new List<WWW>();
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<Object> sDestroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo[]> sMethods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string), MethodInfo> sCallbacks = new Dictionary<(Type, string), MethodInfo>();

		// One frame: Start, the host's touch screen, Update, coroutines, LateUpdate, end-of-frame coroutines, destroy queue, level load.
		// Downloads in flight are first given up to 2 s of wall time, so that a loopback reply lands within a frame.
		public static void Step()
		{
			Task[] pending = sDownloads.Where(w => !w.mTask.IsCompleted).Select(w => (Task)w.mTask).ToArray();
			if (pending.Length > 0) Task.WaitAll(pending, 2000);
			sDownloads.RemoveAll(w => w.mTask.IsCompleted);

			// Each frame adds a fixed step of 1/targetFrameRate s, or 1/30 s when no rate is set,
			// times timeScale: at scale 1 and no rate that is about 0.0333 s. Unity measures the
			// real frame time instead.
			double dt = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30) * Time.timeScale;
			Time.frameCount++;
			Time.deltaTime = (float)dt;
			Time.sTime += dt;

			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.mStarted && mb.mEnabled && IsLive(mb.mGameObject)) { mb.mStarted = true; Callback(mb, "Start"); }
			if (Input.touchScreen != null) Input.touchScreen();
			Run("Update");
			Animation.StepAll((float)dt);
			RunCoroutines(false);
			Run("LateUpdate");
			RunCoroutines(true);
			FlushDestroy();
			Application.ProcessLevelLoad();
			FlushDestroy();
		}

		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
			return condition();
		}

		// Empties the scene: destroys every object (DontDestroyOnLoad ones too), drops coroutines and pending loads,
		// resets frame count and game time. Registered prefabs stay.
		public static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray()) if (go.mTransform.mParent == null) DestroyNow(go);
			sObjects.Clear();
			sCoroutines.Clear();
			sDestroyQueue.Clear();
			sDownloads.Clear();
			Application.ResetLevel();
			Time.frameCount = 0;
			Time.sTime = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1f;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return sObjects.ToArray().Where(IsLive).SelectMany(go => go.mComponents.ToArray().OfType<MonoBehaviour>()).ToList();
		}
		static void Run(string method)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.mStarted && mb.mEnabled && !mb.mDestroyed && IsLive(mb.mGameObject)) Callback(mb, method);
		}

		internal static bool IsLive(GameObject go) { return go != null && !go.mIsAsset && go.activeInHierarchy; }

		// ---- reflection ----
		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (sMethods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && !m.IsGenericMethodDefinition && !list.Any(o => SameParams(o, m))) list.Add(m);
			return sMethods[(type, name)] = list.ToArray();
		}
		static bool SameParams(MethodInfo a, MethodInfo b)
		{
			return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
		}
		static MethodInfo Pick(Type type, string name, object value)
		{
			MethodInfo zero = null, one = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) zero = zero ?? m;
				else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = one ?? m;
			}
			return value != null ? one ?? zero : zero ?? one;
		}
		internal static object Call(Object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e, target); return null; }
		}
		static void Callback(MonoBehaviour mb, string name)
		{
			if (!sCallbacks.TryGetValue((mb.GetType(), name), out MethodInfo m))
				sCallbacks[(mb.GetType(), name)] = m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return;
			if (Call(mb, m, null) is IEnumerator routine) StartCoroutine(mb, routine, null);
		}

		internal static Type FindType(string name, Type baseType)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a != typeof(Object).Assembly && !a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine")) continue;
				foreach (Type t in Types(a)) if ((t.Name == name || t.FullName == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract) return t;
			}
			return null;
		}
		internal static Type[] Types(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
		}

		// ---- lifecycle ----
		internal static void Attach(GameObject go, Component c)
		{
			c.mGameObject = go;
			go.mComponents.Add(c);
			if (c is MonoBehaviour mb && IsLive(go)) Wake(mb);
		}
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.mAwoken) { mb.mAwoken = true; Callback(mb, "Awake"); }
			if (mb.mEnabled && !mb.mEnableCalled && !mb.mDestroyed && IsLive(mb.mGameObject)) { mb.mEnableCalled = true; Callback(mb, "OnEnable"); }
		}
		static void Sleep(GameObject go)
		{
			foreach (MonoBehaviour mb in go.mComponents.ToArray().OfType<MonoBehaviour>())
			{
				if (mb.mEnableCalled) { mb.mEnableCalled = false; Callback(mb, "OnDisable"); }
				StopCoroutines(mb, null);
			}
		}
		internal static void SetEnabled(Behaviour b, bool value)
		{
			b.mEnabled = value;
			if (!(b is MonoBehaviour mb) || !mb.mAwoken || !IsLive(b.mGameObject)) return;
			if (value && !mb.mEnableCalled) { mb.mEnableCalled = true; Callback(mb, "OnEnable"); }
			else if (!value && mb.mEnableCalled) { mb.mEnableCalled = false; Callback(mb, "OnDisable"); }
		}
		// Runs a change of active state / parent / scene membership and fires Awake, OnEnable and OnDisable for what changed.
		internal static void ChangeActivation(GameObject go, Action change)
		{
			List<GameObject> nodes = go.Tree(true);
			bool[] before = nodes.Select(IsLive).ToArray();
			change();
			for (int i = 0; i < nodes.Count; i++) if (before[i] && !IsLive(nodes[i])) Sleep(nodes[i]);
			for (int i = 0; i < nodes.Count; i++)
				if (!before[i] && IsLive(nodes[i]))
					foreach (MonoBehaviour mb in nodes[i].mComponents.ToArray().OfType<MonoBehaviour>()) Wake(mb);
			for (int i = 0; i < nodes.Count; i++)
				if (!before[i] && IsLive(nodes[i]))
					foreach (Animation a in nodes[i].mComponents.ToArray().OfType<Animation>())
						if (a.playAutomatically && a.enabled && a.clip != null) a.Play();
		}
		internal static void Reparent(Transform t, Transform parent)
		{
			ChangeActivation(t.gameObject, () =>
			{
				if (t.mParent != null) t.mParent.mChildren.Remove(t);
				t.mParent = parent;
				if (parent != null) parent.mChildren.Add(t);
				bool asset = parent != null && parent.gameObject.mIsAsset;
				foreach (GameObject n in t.gameObject.Tree(true)) SetAsset(n, asset);
			});
		}
		static void SetAsset(GameObject go, bool asset)
		{
			if (go.mIsAsset == asset || go.mDestroyed) return;
			go.mIsAsset = asset;
			if (asset) sObjects.Remove(go); else sObjects.Add(go);
		}
		internal static void MakeScene(GameObject root)
		{
			ChangeActivation(root, () => { foreach (GameObject n in root.Tree(true)) SetAsset(n, false); });
		}
		internal static void MakeAsset(GameObject root)
		{
			foreach (GameObject n in root.Tree(true))
				foreach (MonoBehaviour mb in n.mComponents.OfType<MonoBehaviour>()) StopCoroutines(mb, null);
			foreach (GameObject n in root.Tree(true)) SetAsset(n, true);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object o)
		{
			if (!Object.Alive(o) || o.mDestroyQueued) return;
			o.mDestroyQueued = true;
			sDestroyQueue.Add(o);
		}
		static void FlushDestroy()
		{
			while (sDestroyQueue.Count > 0)
			{
				Object[] batch = sDestroyQueue.ToArray();
				sDestroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject asset && asset.mIsAsset && asset.mTransform.mParent == null)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss (" + asset.name + ").");
				return;
			}
			if (o is GameObject go)
			{
				List<GameObject> nodes = go.Tree(true);
				foreach (GameObject n in nodes) if (IsLive(n)) Sleep(n);
				foreach (GameObject n in nodes)
					foreach (MonoBehaviour mb in n.mComponents.ToArray().OfType<MonoBehaviour>())
						if (mb.mAwoken && !n.mIsAsset) { mb.mAwoken = false; Callback(mb, "OnDestroy"); }
				if (go.mTransform.mParent != null) go.mTransform.mParent.mChildren.Remove(go.mTransform);
				go.mTransform.mParent = null;
				foreach (GameObject n in nodes)
				{
					n.mDestroyed = true;
					foreach (Component c in n.mComponents) { c.mDestroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb, null); }
				}
				sObjects.RemoveAll(n => n.mDestroyed);
			}
			else if (o is Transform) Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.mEnableCalled) { mb.mEnableCalled = false; Callback(mb, "OnDisable"); }
					StopCoroutines(mb, null);
					if (mb.mAwoken) { mb.mAwoken = false; Callback(mb, "OnDestroy"); }
				}
				c.mGameObject?.mComponents.Remove(c);
				c.mDestroyed = true;
			}
			else o.mDestroyed = true;
		}

		// ---- messages ----
		internal static bool Send(GameObject go, string method, object value, SendMessageOptions options)
		{
			bool found = false;
			if (IsLive(go))
				foreach (MonoBehaviour mb in go.mComponents.ToArray().OfType<MonoBehaviour>())
				{
					MethodInfo m = Pick(mb.GetType(), method, value);
					if (m == null) continue;
					found = true;
					if (Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine) StartCoroutine(mb, routine, null);
				}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver! (" + (go != null ? go.name : "null") + ")");
			return found;
		}

		// An animation event: its method on each component of the object, with the parameter of the type the method takes.
		internal static void SendEvent(GameObject go, AnimationEvent e)
		{
			bool found = false;
			foreach (MonoBehaviour mb in go.mComponents.ToArray().OfType<MonoBehaviour>())
				foreach (MethodInfo m in Methods(mb.GetType(), e.functionName))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1) continue;
					Type t = ps.Length == 0 ? null : ps[0].ParameterType;
					object arg = t == null ? null : t == typeof(string) ? e.stringParameter : t == typeof(int) ? e.intParameter : t == typeof(float) ? e.floatParameter
						: t == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
					found = true;
					if (Call(mb, m, t == null ? null : new[] { arg }) is IEnumerator routine) StartCoroutine(mb, routine, null);
					break;
				}
			if (!found) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver! (" + go.name + ")");
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, string methodName, object value)
		{
			MethodInfo m = Pick(mb.GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return new Coroutine { mDone = true };
			}
			return Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator routine
				? StartCoroutine(mb, routine, methodName) : new Coroutine { mDone = true };
		}
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			var c = new Coroutine { mOwner = mb, mName = name };
			if (routine == null) { c.mDone = true; return c; }
			if (!IsLive(mb.mGameObject) || mb.mDestroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				c.mDone = true;
				return c;
			}
			c.mStack.Push(routine);
			sCoroutines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (Coroutine c in sCoroutines) if (ReferenceEquals(c.mOwner, mb) && (name == null || c.mName == name)) c.mDone = true;
		}
		static void Advance(Coroutine c)
		{
			if (c.mDone || c.mRunning) return;
			c.mRunning = true;
			try
			{
				while (c.mStack.Count > 0 && !c.mDone)
				{
					IEnumerator top = c.mStack.Peek();
					bool moved;
					try { moved = top.MoveNext(); }
					catch (Exception e) { Debug.LogException(e, c.mOwner); c.mStack.Clear(); break; }
					if (!moved) { c.mStack.Pop(); continue; }
					object cur = top.Current;
					if (cur is IEnumerator nested) { c.mStack.Push(nested); continue; }
					if (cur is Coroutine w && w.mDone) continue;
					c.mWait = cur;
					c.mWaitFrame = Time.frameCount;
					c.mWaitInEnd = sEndPhase;
					if (cur is WaitForSeconds s) c.mWaitUntil = Time.sTime + s.mSeconds - 1e-4;
					return;
				}
			}
			finally { c.mRunning = false; }
			if (c.mDone) return;
			c.mDone = true;
			foreach (Coroutine o in sCoroutines.ToArray()) if (!o.mDone && ReferenceEquals(o.mWait, c)) Advance(o);
		}
		static bool sEndPhase;
		static bool Ready(Coroutine c, bool endPhase)
		{
			object w = c.mWait;
			if (w is WaitForEndOfFrame) return endPhase && (Time.frameCount > c.mWaitFrame || !c.mWaitInEnd);
			if (endPhase) return false;
			if (w is Coroutine co) return co.mDone;
			if (Time.frameCount <= c.mWaitFrame) return false;
			if (w is WaitForSeconds) return Time.sTime >= c.mWaitUntil;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}
		static void RunCoroutines(bool endPhase)
		{
			sEndPhase = endPhase;
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (c.mDone) continue;
				if (!Object.Alive(c.mOwner) || !IsLive(c.mOwner.mGameObject)) { c.mDone = true; continue; }
				if (Ready(c, endPhase)) Advance(c);
			}
			sEndPhase = false;
			sCoroutines.RemoveAll(c => c.mDone);
		}
	}
}
