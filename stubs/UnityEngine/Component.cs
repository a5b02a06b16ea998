// Stand-in for Unity 4's UnityEngine.Component, Behaviour, MonoBehaviour and Transform (engine host, not rebuilt): plain working behaviour.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject != null ? mGameObject.mTransform : null; } }
		public override string name
		{
			get { return mGameObject != null ? mGameObject.name : base.name; }
			set { if (mGameObject != null) mGameObject.name = value; else base.name = value; }
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return mGameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return mGameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
	}

	public partial class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set { if (mEnabled != value) PlayerLoop.SetEnabled(this, value); }
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mStarted, mEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) { return PlayerLoop.StartCoroutine(this, methodName, value); }
		public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, methodName); }
	}

	public partial class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		/// <summary>
		/// Multiplies the scales axis by axis and ignores rotation, while Unity also takes each
		/// parent's rotation into account. Under a rotated parent with unequal scale on its axes,
		/// the two give different results.
		/// </summary>
		public Vector3 lossyScale { get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return mParent == null ? v : mParent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((mParent == null ? p : mParent.InverseTransformPoint(p)) - localPosition);
			return Divide(v, localScale);
		}
		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (ReferenceEquals(value, mParent)) return;
				for (Transform t = value; t != null; t = t.mParent)
					if (ReferenceEquals(t, this)) { Debug.LogError("Transform.parent: cannot parent '" + name + "' under itself"); return; }
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				PlayerLoop.Reparent(this, value);
				position = pos;
				rotation = rot;
				if (value == null) { localScale = scale; return; }
				Vector3 ps = value.lossyScale, ls = localScale;
				localScale = new Vector3(ps.x == 0 ? ls.x : scale.x / ps.x, ps.y == 0 ? ls.y : scale.y / ps.y, ps.z == 0 ? ls.z : scale.z / ps.z);
			}
		}
		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur.mChildren) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		/// <summary>
		/// Walks a copy of the children taken when the loop begins, so adding or removing children
		/// during the loop does not change what it visits. Unity's enumerator reads the live child
		/// list by index instead.
		/// </summary>
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
	}
}
