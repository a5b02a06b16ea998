using UnityEngine;

/// <summary>
/// UIButtonMessage に長押しを加えたもの。
/// 長押しするとその時点で isHold = true でメッセージを送り、離した時のクリックは送らない。
/// </summary>
[AddComponentMenu("NGUI_EX/Interaction/Button Message Ex")]
public class UIButtonMessage_EX : UIButtonMessage
{
	// 長押しと判定するまでの秒数
	public float holdTime = 0.5f;

	// 長押しで送られたメッセージか
	public bool isHold { get; private set; }

	private bool mIsPressed;
	private float mPressTime;

	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		if (!enabled) return;
		mIsPressed = isPressed;
		if (isPressed)
		{
			isHold = false;
			mPressTime = Time.time;
		}
	}

	void Update()
	{
		if (mIsPressed && !isHold && Time.time - mPressTime >= holdTime)
		{
			isHold = true;
			Send();
		}
	}

	protected override void OnClick()
	{
		// 長押しで送信済み
		if (isHold)
		{
			isHold = false;
			return;
		}
		base.OnClick();
	}
}
