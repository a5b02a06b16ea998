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

	// Keeps its states; no clip runs, so isPlaying stays false and code waiting for the end goes on.
	public sealed partial class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();
		public AnimationState this[string name]
		{
			get
			{
				if (!mStates.TryGetValue(name, out AnimationState s)) mStates[name] = s = new AnimationState();
				return s;
			}
		}
		public bool isPlaying { get { return false; } }
		public bool Play() { return true; }
		public bool Play(string animation) { this[animation].time = 0f; return true; }
		public AnimationState PlayQueued(string animation) { return this[animation]; }
		public void Stop() { }
	}
}
