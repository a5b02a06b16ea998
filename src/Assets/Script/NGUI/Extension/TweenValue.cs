using UnityEngine;

/// <summary>
/// float の値を from から to へ Tween させ、変化を onChanged で知らせる
/// </summary>
[AddComponentMenu("NGUI_EX/Tween/Value")]
public class TweenValue : UITweener
{
	public delegate void OnChanged(UITweener tween, float value);

	public float from;
	public float to = 1f;

	// 値が変化した時に呼ばれる
	public OnChanged onChanged;

	private float mValue;

	public float value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			if (onChanged != null) onChanged(this, mValue);
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}
