// Stand-in for Unity 4's UnityEngine.Object (engine host, not rebuilt): plain working behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		static int sNextId;
		internal int mId = ++sNextId;
		internal static int NewId() { return ++sNextId; }
		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
		internal bool mDestroyed, mDestroyQueued;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }
		public int GetInstanceID() { return mId; }
		public override int GetHashCode() { return mId; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Alive(Object o) { return (object)o != null && !o.mDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return !Alive(b);
			if ((object)b == null) return !Alive(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object exists) { return Alive(exists); }

		public static void Destroy(Object obj) { PlayerLoop.QueueDestroy(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (go) go.mDontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return GameObject.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return GameObject.Clone(original, position, rotation); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in PlayerLoop.sObjects)
			{
				if (!go.activeInHierarchy || go.mDestroyed) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.mComponents) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
	}
}
