// Stand-in for Unity 4's device, rendering, audio and animation classes and attributes (engine host, not rebuilt):
// no device input, nothing drawn, no sound; objects keep their state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public static partial class Input
	{
		public static int touchCount { get { return 0; } }
		// No device: the host may hand in its own touch screen, read once a frame after Start and before Update.
		public static System.Action touchScreen;
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public static partial class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
	}

	public static partial class SystemInfo
	{
		public static string deviceModel { get { return "UnityPlayer stand-in"; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	[AttributeUsage(AttributeTargets.Class)] public sealed partial class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed partial class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }

	public partial class Texture : Object
	{
		public int width = 2, height = 2;
	}
	public partial class Shader : Object
	{
	}
	public partial class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Material(Shader shader) { }
	}

	public partial class Camera : Behaviour
	{
		public float fieldOfView = 60f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public static Camera[] allCameras
		{
			get { return PlayerLoop.sObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray(); }
		}
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public float aspect { get { return pixelHeight > 0 ? pixelWidth / pixelHeight : 1f; } }

		// Orthographic or perspective projection of the camera looking along its forward axis.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (l.z != 0 ? l.z : 1f);
			return new Vector3(l.x / (2f * h * aspect) + 0.5f, l.y / (2f * h) + 0.5f, l.z);
		}
	}

	public partial class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public partial class Renderer : Component
	{
		public Material material;
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

	public partial class AudioClip : Object
	{
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float volume = 1f, pitch = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public partial class TrackedReference { }

	public sealed partial class AnimationState : TrackedReference
	{
		public float speed = 1f, time;
	}

	// An event of a clip: the method it calls on the components of the object that plays the clip, its parameter and its time.
	public sealed partial class AnimationEvent
	{
		public string functionName = "", stringParameter = "";
		public int intParameter;
		public float floatParameter, time;
		public Object objectReferenceParameter;
	}

	// A clip that the host registers: no curves (nothing is drawn), only its events and its length.
	public sealed partial class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
		public float length;
		public void AddEvent(AnimationEvent evt)
		{
			int at = mEvents.FindLastIndex(e => e.time <= evt.time) + 1;
			mEvents.Insert(at, evt);
			length = Mathf.Max(length, evt.time);
		}
	}

	// Keeps its states. A clip the host added plays over the frames after Play: its events go to the object's components as
	// its time passes them (at its state's speed: 0 pauses it), and it plays (isPlaying) until its length has passed; a clip
	// not added ends at once, with no event.
	public sealed partial class Animation : Behaviour
	{
		static readonly List<Animation> sPlaying = new List<Animation>();
		readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();
		[SerializeField] List<AnimationClip> mClips = new List<AnimationClip>();
		[SerializeField] List<string> mClipNames = new List<string>();
		public AnimationClip clip;
		AnimationClip mPlaying;
		string mPlayingName;
		float mTime;
		bool mFirst;
		readonly Queue<string> mQueue = new Queue<string>();

		public AnimationState this[string name]
		{
			get
			{
				if (!mStates.TryGetValue(name, out AnimationState s)) mStates[name] = s = new AnimationState();
				return s;
			}
		}
		public void AddClip(AnimationClip clip, string newName)
		{
			mClips.Add(clip);
			mClipNames.Add(newName);
			if (this.clip == null) this.clip = clip;
		}
		public bool isPlaying { get { return mPlaying != null; } }
		public bool Play() { return clip == null || Play(mClipNames[mClips.IndexOf(clip)]); }
		public bool Play(string animation)
		{
			this[animation].time = 0f;
			mQueue.Clear();
			mPlaying = null;
			int at = mClipNames.IndexOf(animation);
			if (at < 0) return true;
			mPlaying = mClips[at];
			mPlayingName = animation;
			mTime = 0f;
			mFirst = true;
			if (!sPlaying.Contains(this)) sPlaying.Add(this);
			return true;
		}
		public AnimationState PlayQueued(string animation)
		{
			if (mPlaying != null) mQueue.Enqueue(animation); else Play(animation);
			return this[animation];
		}
		public void Stop() { mPlaying = null; mQueue.Clear(); }

		// One frame of the clips that play: the events their time passes, then the end, then the next clip queued.
		internal static void StepAll(float dt)
		{
			foreach (Animation a in sPlaying.ToArray())
				if (!Alive(a) || a.mPlaying == null) sPlaying.Remove(a);
				else if (PlayerLoop.IsLive(a.gameObject) && a.enabled) a.step(dt);
		}
		void step(float dt)
		{
			AnimationClip playing = mPlaying;
			float from = mTime, to = mTime + dt * this[mPlayingName].speed;
			bool first = mFirst;
			mTime = to;
			mFirst = false;
			foreach (AnimationEvent e in playing.mEvents.ToArray())
			{
				if (e.time > to || e.time < from || (e.time == from && !first)) continue;
				PlayerLoop.SendEvent(gameObject, e);
				if (mPlaying != playing || mTime != to || !PlayerLoop.IsLive(gameObject)) return;
			}
			if (to < playing.length) return;
			mPlaying = null;
			if (mQueue.Count > 0) Play(mQueue.Dequeue());
		}
	}
}
