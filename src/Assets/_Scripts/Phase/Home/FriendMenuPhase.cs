/*
 * Shows the friend menu and sends each menu button to its friend sub-phase. The header and menu
 * tweens slide in on start and out on exit, and each transition waits until every tween has
 * stopped playing before the base phase method runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンドメニューフェーズクラスです.
/// </summary>
public class FriendMenuPhase : BaseHomePhase
{
	/// <summary>
	/// フェーズ名.
	/// </summary>
	public const string PHASE_NAME = "FriendMenuPhase";

	/// <summary>
	/// スライド情報リスト.
	/// </summary>
	private List<BaseUiTween> mUiSlideList;

	/// <summary>
	/// フェーズの初期化.
	/// </summary>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator initPhase()
	{
		// Includes the shared header's tweens so the header and menu move together.
		mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(this.transform.GetComponentsInChildren<BaseUiTween>());

		yield return StartCoroutine(base.initPhase());
	}
	
	/// <summary>
	/// フェーズの開始.
	/// </summary>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator startPhase()
	{
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.FRIEND_MENU);
		
		foreach (BaseUiTween slide in mUiSlideList)
		{
			slide.playIn();
		}
		// Yields each frame until no tween is still playing.
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}

		yield return StartCoroutine(base.startPhase());
	}
	
	/// <summary>
	/// フェーズの終了.
	/// </summary>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator exitPhase()
	{
		mUiSlideList.ForEach(delegate(BaseUiTween x) 
		{
			x.playOut();
		});
		// Exit waits the same way before the base exit runs.
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}

		yield return StartCoroutine(base.exitPhase());
	}

	/// <summary>
	/// フェーズ中の入力受け取り.
	/// </summary>
	/// <param name="obj">オブジェクト.</param>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		// Matches on the GameObject name rather than strVal, so renaming a button in the prefab
		// stops its case from matching.
		switch (ctrl.name)
		{
		case "bt_00_friend_list":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			// Only the friend list uses a PHASE_NAME constant; the other targets are passed as
			// literal phase names.
			manager.changePhase(FriendListPhase.PHASE_NAME);
			break;
		case "bt_01_comment_history":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			manager.changePhase("FriendGreetHistoryListPhase");
			break;
		case "bt_02_requested_list":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			manager.changePhase("FriendRequestListPhase");
			break;
		case "bt_03_request_list":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			manager.changePhase("FriendPendingListPhase");
			break;
		case "bt_04_friend_search":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			manager.changePhase("FriendSearchPhase");
			break;
		default:
			// Anything else goes to the base receiver, started as its own coroutine and not
			// awaited.
			StartCoroutine(base.receiver(obj));
			break;
		}
		// yield break makes this method an iterator even though no case yields.
		yield break;
	}
}
