/*
 * Reports the end of an effect by sending a message that carries this GameObject. It goes to the
 * CtrlObject's target, or else to the nearest BasePhase above this object, or else to the current
 * manager's phase.
 */
using UnityEngine;

/// <summary>
/// アニメーション演出の基底。演出が終わったら自分を CtrlObject としてフェーズの receiver に知らせる。
/// </summary>
public class SimpleAnimationCommand : MonoBehaviour
{
	/// <summary>
	/// 演出の終了を通知 (アニメーションイベントからも呼ばれる)
	/// </summary>
	public void playAnimationFinish()
	{
		CtrlObject ctrl = GetComponent<CtrlObject>();
		if (ctrl == null)
		{
			ctrl = gameObject.AddComponent<CtrlObject>();
		}

		GameObject target = ctrl.target;
		if (target == null)
		{
			BasePhase phase = NGUITools.FindInParents<BasePhase>(gameObject);
			if (phase == null && SingletonMonoBehaviour<GameCtrl>.Instance && SingletonMonoBehaviour<GameCtrl>.Instance.currentManager)
			{
				phase = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.currentPhase;
			}
			// If there is no target and no phase is found, nothing is sent.
			if (phase == null) return;
			target = phase.gameObject;
		}
		// An empty functionName falls back to GameCtrl.RECIVER_NAME.
		string function_name = string.IsNullOrEmpty(ctrl.functionName) ? GameCtrl.RECIVER_NAME : ctrl.functionName;
		target.SendMessage(function_name, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
