using UnityEngine;

/// <summary>
/// UIButtonMessage に長押しを加えたもの。
/// 長押しするとその時点で isHold = true でメッセージを送り、離した時のクリックは送らない。
/// UIButtonMessage の OnPress / OnClick / Send は private なので、ここで同名のメッセージを受けて自分で送る
/// (Unity は一番派生したクラスのメソッドを名前で呼ぶ)。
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

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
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

	void OnClick()
	{
		// 長押しで送信済み
		if (isHold)
		{
			isHold = false;
			return;
		}
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	// functionName をこのオブジェクトを引数にして target (無ければ自分) に送る
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
