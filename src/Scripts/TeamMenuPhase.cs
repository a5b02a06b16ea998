/*
 * Runs the team menu screen. On entry it sets the header caption and slides in the footer, the
 * shared header's tweens and this phase's own tweens, then waits until all of them finish. On exit
 * it slides the tweens out and waits again. Button presses are routed by object name to a sound
 * effect and a phase change, and the target phase's static selection state is reset first.
 */
using System.Collections;
using System.Collections.Generic;

public class TeamMenuPhase : BasePhase {
	public const string PHASE_NAME = "TeamMenuPhase";

	/** UIスライドリスト. */
	private List<BaseUiTween> mUiSlideList;

#region フェーズ処理
	public override IEnumerator initPhase() {
		mUiSlideList = new List<BaseUiTween>();
		// The header's tweens and this phase's own tweens go into one list so the wait loops can
		// check them together.
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
		isFinishInit = true;
		yield break;
	}
	public override IEnumerator startPhase() {
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME,CommonUiHeaderCtrl.CAPTION_TYPE.CARD_MENU);
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();
		mUiSlideList.ForEach(x => {
			x.playIn();
		});

		// Checks each frame until no tween and not the footer is still playing; only then is the
		// entry reported as finished.
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay) {
			yield return null;
		}

		isFinishEntryAnime =true;
		yield break;
	}

	/** フェーズ終了. */
	public override IEnumerator exitPhase() {
		mUiSlideList.ForEach(x => {
			x.playOut();
		});

		// Waits for every tween's out animation, plus any footer animation still running.
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay) {
			yield return null;
		}

		isFinishEntryAnime =true;
		yield break;
	}

	/** 入力コールバック受け取りメソッド. */
	public override void receiver(UnityEngine.GameObject obj) {
		var ctrlObj = obj.GetComponent<CtrlObject>();
		var manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		// Names that match no case do nothing: no sound and no phase change.
		switch (ctrlObj.name) {
		case "bt_com_back":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
		case "bt_00_team_edit":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// The selection statics are reset before changePhase, so the next phase starts from
			// deck index 0 or with its card indices at -1.
			TeamEditPhase.selectTeamEditDeckIdx = 0;
			manager.changePhase("TeamEditPhase");
			break;
		case "bt_01_card_strengthen":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			manager.changePhase("CardStrengthenSelectBasePhase");
			break;
		case "bt_02_card_evolution":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			CardEvolutionSelectBasePhase.selectBaseCardIdx = -1;
			manager.changePhase("CardEvolutionSelectBasePhase");
			break;
		case "bt_03_card_rebirth":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			CardRebirthSelectBasePhase.selectBaseCardIdx = -1;
			CardRebirthSelectMaterialPhase.selectMaterialCardIdx = -1;
			CardRebirthSelectMaterialPhase.selectMaterialCardItemId = -1;
			manager.changePhase("CardRebirthSelectBasePhase");
			break;
		case "bt_04_card_list":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			manager.changePhase("CardListPhase");
			break;
		case "bt_05_card_sale":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			manager.changePhase("CardSaleSelectPhase");
			break;
		}
	}
#endregion
}
