// Stand-in for NGUI 2.x (Tasharen) UIButtonColor, UIButton, UIButtonMessage, UIEventListener: messages and state as NGUI, nothing drawn.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	GameObject mTweenTarget;
	protected Color mColor = Color.white;
	protected bool mStarted;

	// The object whose widget is colored: this object unless set.
	public GameObject tweenTarget
	{
		get { if (mTweenTarget == null) mTweenTarget = gameObject; return mTweenTarget; }
		set { mTweenTarget = value; mStarted = false; }
	}

	public Color defaultColor { get { Init(); return mColor; } set { Init(); mColor = value; } }

	protected void Init()
	{
		if (mStarted) return;
		mStarted = true;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mColor = w.color;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Init();
		TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (UICamera.IsHighlighted(gameObject) ? hover : mColor));
	}
}

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;
	bool mEnabled = true;

	// Toggles the collider (the state is kept when there is none) and colors the target.
	public bool isEnabled
	{
		// Without a collider, NGUI's UIButton reports false and ignores the setter. This stub
		// instead keeps the value and still tweens the color.
		get { Collider c = collider; return (c != null) ? c.enabled : mEnabled; }
		set
		{
			Collider c = collider;
			if (((c != null) ? c.enabled : mEnabled) == value) return;
			mEnabled = value;
			if (c != null) c.enabled = value;
			TweenColor.Begin(tweenTarget, duration, value ? defaultColor : disabledColor);
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	// Sends functionName with this object to the target (this object when none).
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void StringDelegate(GameObject go, string text);

	/// <summary>
	/// Only the submit and input callbacks exist here. NGUI's UIEventListener also has onClick,
	/// onHover, onPress and other delegates.
	/// </summary>
	public VoidDelegate onSubmit;
	public StringDelegate onInput;

	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnInput(string text) { if (onInput != null) onInput(gameObject, text); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
