// Stand-in for NGUI 2.x (Tasharen) NGUITools and NGUIMath: the helpers work on the object tree; bounds come from widget transforms.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	// Instantiates the prefab under parent (a new empty child when prefab is null).
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (prefab != null) ? (Object.Instantiate(prefab) as GameObject) : new GameObject();
		Attach(parent, go);
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddChild<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	// Destroys at the end of the frame; a GameObject leaves its parent at once.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static string GetHierarchy(GameObject obj)
	{
		if (obj == null) return "";
		string path = obj.name;
		for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}
}

public static class NGUIMath
{
	// UV rect (0..1, y up) to pixel rect (y down).
	public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
	{
		float xMin = rect.xMin * width, xMax = rect.xMax * width;
		float yMin = (1f - rect.yMax) * height, yMax = (1f - rect.yMin) * height;
		if (round)
		{
			xMin = Mathf.Round(xMin); xMax = Mathf.Round(xMax);
			yMin = Mathf.Round(yMin); yMax = Mathf.Round(yMax);
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}

	// Bounds of the widgets under root, in root's space; each widget covers its localScale around its pivot.
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		bool first = true;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in widgets)
		{
			int p = (int)w.pivot;
			float x0 = (p % 3 == 0) ? 0f : (p % 3 == 1) ? -0.5f : -1f;
			float y0 = (p / 3 == 0) ? -1f : (p / 3 == 1) ? -0.5f : 0f;
			Vector3 a = root.InverseTransformPoint(w.transform.TransformPoint(new Vector3(x0, y0, 0f)));
			Vector3 c = root.InverseTransformPoint(w.transform.TransformPoint(new Vector3(x0 + 1f, y0 + 1f, 0f)));
			if (first) { b = new Bounds(a, Vector3.zero); first = false; }
			else b.Encapsulate(a);
			b.Encapsulate(c);
		}
		return b;
	}
}
