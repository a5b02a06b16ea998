using UnityEngine;

/// <summary>
/// アニメーション演出の基底。終了の通知に CtrlObject の strVal / intVal を付けられる。
/// </summary>
public class AnimationCommand : SimpleAnimationCommand
{
	/// <summary>
	/// strVal / intVal を設定して演出の終了を通知
	/// </summary>
	public void playAnimationFinish(string str_val, int int_val)
	{
		Util.setCtrlObjectParam(gameObject, int_val, str_val);
		playAnimationFinish();
	}
}
