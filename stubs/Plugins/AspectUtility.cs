// Stand-in for the Unify wiki AspectUtility: the whole screen is used, so the sizes are the Screen's and the camera rect is full.
using UnityEngine;

public class AspectUtility : MonoBehaviour
{
	static Camera sCam;

	public static int screenWidth { get { return Screen.width; } }
	public static int screenHeight { get { return Screen.height; } }

	// The letterboxed camera: the one this script sits on, else the main camera.
	public static Camera cam
	{
		get { return (sCam != null) ? sCam : Camera.main; }
	}

	void Awake()
	{
		Camera c = GetComponent<Camera>();
		if (c != null) sCam = c;
	}
}
