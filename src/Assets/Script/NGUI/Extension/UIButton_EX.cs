/*
 * Adds an on/off switch to a colour button: isEnabled turns the collider on or off, blocks press
 * and hover forwarding, and tweens each target to its stored colour or a disabled colour.
 */
using UnityEngine;

/// <summary>
/// UIButtonColor_EX に有効/無効の切り替えを加えたボタン。無効の時は押せず、disabledColorList の色になる。
/// </summary>
[AddComponentMenu("NGUI_EX/Interaction/Button Ex")]
public class UIButton_EX : UIButtonColor_EX
{
	private bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return mIsEnabled; }
		set
		{
			// Setting the same value returns early, so no colour tween restarts.
			if (mIsEnabled == value) return;
			mIsEnabled = value;
			Collider col = collider;
			if (col != null) col.enabled = value;
			updateColor();
		}
	}

	public override void OnPress(bool isPressed)
	{
		if (mIsEnabled) base.OnPress(isPressed);
	}

	public override void OnHover(bool isOver)
	{
		if (mIsEnabled) base.OnHover(isOver);
	}

	private void updateColor()
	{
		if (!mStarted)
		{
			mStarted = true;
			Init();
		}
		if (mColors == null) return;
		for (int i = 0; i < tweenTargets.Count && i < mColors.Count; i++)
		{
			// A disabled list shorter than the targets falls back to its first entry; e.g. three
			// targets and one disabled colour all use index 0.
			Color color = mIsEnabled ? mColors[i] : disabledColorList[(i < disabledColorList.Count) ? i : 0];
			if (tweenTargets[i] != null) TweenColor.Begin(tweenTargets[i], duration, color);
		}
	}
}
