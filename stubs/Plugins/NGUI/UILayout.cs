// Stand-in for NGUI 2.x (Tasharen) UIGrid, UIDraggablePanel, UIDragObject, UICamera: grid layout works on the object tree; no input device, no scrolling.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	// Lays the children out in cells, row by row, sorted by name if sorted.
	public virtual void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.Compare(a.name, b.name, System.StringComparison.Ordinal));

		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	Vector3 mStartPos;
	bool mStartKept;

	protected virtual void Awake() { KeepStart(); }

	void KeepStart()
	{
		if (mStartKept) return;
		mStartKept = true;
		mStartPos = transform.localPosition;
	}

	// Moves the content by the given amount.
	public virtual void MoveRelative(Vector3 relative)
	{
		KeepStart();
		transform.localPosition += relative;
	}

	// Puts the content back where it started.
	public virtual void ResetPosition()
	{
		KeepStart();
		transform.localPosition = mStartPos;
	}
}

public class UIDragObject : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
	static Camera mCurrentCamera;

	// The camera of the UI: the last UICamera's camera, else the main camera.
	public static Camera currentCamera
	{
		get { return (mCurrentCamera != null) ? mCurrentCamera : Camera.main; }
		set { mCurrentCamera = value; }
	}

	// There is no pointer, so nothing is highlighted.
	public static bool IsHighlighted(GameObject go) { return false; }

	void Awake()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null) mCurrentCamera = cam;
	}
}
