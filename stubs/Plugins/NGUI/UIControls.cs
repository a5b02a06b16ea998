// Stand-in for NGUI 2.x (Tasharen) UICheckbox, UISlider, UIInput, UIPopupList: they keep their values and raise their callbacks, nothing drawn.
using System.Collections.Generic;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public Transform radioButtonRoot;

	bool mChecked = true;
	bool mStarted;

	// In a radio group a checked box is only unchecked by checking another one.
	public bool isChecked
	{
		get { return mChecked; }
		set { if (radioButtonRoot == null || value || !mStarted) Set(value); }
	}

	void Start()
	{
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state)
	{
		if (!mStarted) { mChecked = state; startsChecked = state; return; }
		if (mChecked == state) return;
		if (radioButtonRoot != null && state)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		}
		mChecked = state;
	}
}

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;

	float rawValue = 1f;

	// Setting a new value sends functionName to eventReceiver and calls onValueChange.
	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == rawValue) return;
			rawValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
			if (onValueChange != null) onValueChange(v);
		}
	}
}

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);

	public int maxChars;
	public OnSubmit onSubmit;
	// The object told of a submit with the functionName message, the text its argument (the prefab sets them; a panel listens
	// with UIEventListener's OnSubmit); without a receiver, the field's own object.
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }

	// Typed characters come as the OnInput message: backspace deletes, a line end submits.
	void OnInput(string input)
	{
		foreach (char c in input)
		{
			if (c == '\b') { if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1); }
			else if (c == '\r' || c == '\n')
			{
				if (onSubmit != null) onSubmit(mText);
				if (eventReceiver == null) eventReceiver = gameObject;
				if (!string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
			}
			else if (maxChars <= 0 || mText.Length < maxChars) mText += c;
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string selection;

	// No list is ever opened: nothing is drawn.
	public bool isOpen { get { return false; } }
}
