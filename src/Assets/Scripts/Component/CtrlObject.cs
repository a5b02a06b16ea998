/*
 * Button component that picks its message target in Start from callbackType: the GameCtrl object,
 * the current manager, the nearest BasePhase, or the Inspector target for TARGET. It also sets
 * functionName to "receiver" when none is given. intVal and strVal are values that dialogs write
 * onto their buttons before a click.
 */
using UnityEngine;

/// <summary>
/// NGUIのUIButtonMessageを簡単に埋め込むためのクラス
/// </summary>
[AddComponentMenu("FW/UI/Button/CtrlObject")]
public class CtrlObject : UIButtonMessage_EX {
	public enum CALLBACK_TYPE{
		TARGET,
		GAME_CTRL,
		MANAGER,
		PHASE,
	}
	public int intVal;
	public string strVal = string.Empty;
	public CALLBACK_TYPE callbackType = CALLBACK_TYPE.PHASE;

	void Start () {
		switch ( callbackType ) {
		case CALLBACK_TYPE.GAME_CTRL:
			target = SingletonMonoBehaviour<GameCtrl>.Instance.gameObject;
		break;
		case CALLBACK_TYPE.MANAGER:
			target = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.gameObject;
			break;
		case CALLBACK_TYPE.PHASE:
			// Searches the object and its parents for a BasePhase; the current manager's phase is
			// the fallback.
			BasePhase phase = NGUITools.FindInParents<BasePhase>(gameObject);
			
			// phaseが見つからない(フッターメニューのスカウトなど、レイヤーによってフレームと結び付かない時がある)
			if (phase == null && SingletonMonoBehaviour<GameCtrl>.Instance.currentManager) {
				phase = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.currentPhase;
			}
			
			// If no phase is found, the target already set on the component is kept.
			if (phase != null) {
				target = phase.gameObject;
			}
		break;
		}
		
		if (string.IsNullOrEmpty(functionName)) functionName = "receiver";
	}
}
