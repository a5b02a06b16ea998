// Stand-in for NGUI 2.x (Tasharen) widgets UIWidget, UISprite, UILabel, UIPanel, UIAtlas: they keep their values and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { Center }

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth;	// kept in a prefab, as a widget's place in the draw order is

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// The panel that holds the widget; as in NGUI, one is added to the root when there is none.
	public UIPanel panel { get { return UIPanel.Find(transform); } }

	public virtual Vector4 relativePadding { get { return Vector4.zero; } }

	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple, TiledSliced }

	UIAtlas mAtlas;
	string mSpriteName;
	Type mType = Type.Simple;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public virtual Type type { get { return mType; } set { mType = value; } }

	// Sizes the sprite to its pixels in the atlas, when the atlas knows the sprite.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UIAtlas.Sprite sp = (mAtlas != null) ? mAtlas.GetSprite(mSpriteName) : null;
		if (sp != null && type == Type.Simple)
			transform.localScale = new Vector3(Mathf.Abs(sp.outer.width), Mathf.Abs(sp.outer.height), 1f);
	}
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }

	// Printed size in units of the font size: a wide (CJK) character is 1, others 0.5; one unit per line.
	public Vector2 relativeSize
	{
		get
		{
			float w = 0f, max = 0f, lines = 1f;
			foreach (char c in mText)
			{
				if (c == '\n') { lines += 1f; w = 0f; continue; }
				w += (c >= 0x1100) ? 1f : 0.5f;
				if (w > max) max = w;
			}
			return new Vector2(max, lines);
		}
	}
}

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public static UIPanel Find(Transform t)
	{
		for (Transform p = t; p != null; p = p.parent)
		{
			UIPanel found = p.GetComponent<UIPanel>();
			if (found != null) return found;
		}
		return (t != null) ? t.root.gameObject.AddComponent<UIPanel>() : null;
	}
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	public Material spriteMaterial;
	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name) || spriteList == null) return null;
		foreach (Sprite s in spriteList)
			if (s != null && s.name == name) return s;
		return null;
	}
}
