// Stand-in for Unity 4's UnityEngine.GameObject (engine host, not rebuilt): plain working behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal readonly Transform mTransform;
		internal bool mActiveSelf = true, mIsAsset, mDontDestroyOnLoad;
		/// <summary>
		/// Any int is accepted here. Unity's layer setter takes only 0 to 31 and logs an error for
		/// other values.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is accepted here. Unity throws when the tag is not defined in its tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object", false) { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			mIsAsset = asset;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (!asset) PlayerLoop.sObjects.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy { get { return !mDestroyed && mActiveSelf && (mTransform.mParent == null || mTransform.mParent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (mActiveSelf != value) PlayerLoop.ChangeActivation(this, () => mActiveSelf = value);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component { return mComponents.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			foreach (GameObject go in Tree(false)) { Component c = go.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return Tree(includeInactive).SelectMany(go => go.mComponents.OfType<T>()).ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = PlayerLoop.FindType(className, typeof(Component));
			if (t == null) { Debug.LogError("AddComponent: no component class named '" + className + "'"); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return mTransform;
			var c = (Component)Activator.CreateInstance(componentType, true);
			PlayerLoop.Attach(this, c);
			return c;
		}

		public void SendMessage(string methodName) { PlayerLoop.Send(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { PlayerLoop.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { PlayerLoop.Send(this, methodName, value, options); }

		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				string first = cut < 0 ? path : path.Substring(0, cut);
				foreach (GameObject root in PlayerLoop.sObjects)
				{
					if (root.mTransform.mParent != null || root.name != first || !root.activeInHierarchy) continue;
					Transform t = cut < 0 ? root.mTransform : root.mTransform.Find(path.Substring(cut + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in PlayerLoop.sObjects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		// Depth-first list of this object and its descendants (inactive branches only when includeInactive).
		internal List<GameObject> Tree(bool includeInactive)
		{
			var list = new List<GameObject>();
			if (includeInactive || activeInHierarchy) Collect(this, includeInactive, list);
			return list;
		}
		static void Collect(GameObject go, bool all, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.mTransform.mChildren) if (all || t.gameObject.mActiveSelf) Collect(t.gameObject, all, list);
		}

		// Instantiate: clones the tree (as an asset first so nothing wakes), copies serialized fields with references
		// into the source tree remapped, then puts the clone into the scene.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component oc ? oc.gameObject : null);
			if (src == null)
			{
				Object copy = original.ShallowCopy();
				copy.mId = NewId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.mTransform.localPosition = position ?? src.mTransform.position;
			root.mTransform.localRotation = rotation ?? src.mTransform.rotation;
			foreach (KeyValuePair<Object, Object> p in map.ToList())
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
			PlayerLoop.MakeScene(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true) { mActiveSelf = src.mActiveSelf, layer = src.layer, tag = src.tag };
			map[src] = go;
			map[src.mTransform] = go.mTransform;
			go.mTransform.localPosition = src.mTransform.localPosition;
			go.mTransform.localRotation = src.mTransform.localRotation;
			go.mTransform.localScale = src.mTransform.localScale;
			if (parent != null) { go.mTransform.mParent = parent.mTransform; parent.mTransform.mChildren.Add(go.mTransform); }
			foreach (Component c in src.mComponents)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.mGameObject = go;
				go.mComponents.Add(n);
				if (c is Behaviour b) ((Behaviour)n).mEnabled = b.mEnabled;
				map[c] = n;
			}
			foreach (Transform t in src.mTransform.mChildren.ToArray()) CloneTree(t.gameObject, go, map);
			return go;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serialized(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		static bool Serialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (v is IList l)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(CopyValue(e, map, depth));
				return n;
			}
			if (depth >= 7) return v;
			object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
			for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(c, f.IsPublic && !f.IsNotSerialized && Serialized(f.FieldType) ? CopyValue(f.GetValue(v), map, depth + 1) : f.GetValue(v));
			return c;
		}
	}
}
