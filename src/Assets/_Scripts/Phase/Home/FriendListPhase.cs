/*
 * Shows the player's friends as a sortable card list and routes taps to the card detail or friend
 * info phases. startPhase restores the sort type saved in local data, fetches the friend list, and
 * waits for it before filling and sorting the list panel from DataFrameCtrl. The sort dialog
 * changes the order through sort. exitPhase writes the chosen sort type back to local data before
 * the slides play out and the dialog is released.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンドリストフェーズクラスです.
/// </summary>
public class FriendListPhase : BaseHomePhase
{
	/// <summary>
	/// フェーズ名.
	/// </summary>
	public const string PHASE_NAME = "FriendListPhase";

	/// <summary>
	/// The key is this phase name plus "_sort_type"; the sort choice persists between visits under
	/// it.
	/// </summary>
	const string LOCAL_DATA_KEY_SORT_TYPE = PHASE_NAME + "_sort_type";

	/// <summary>
	/// This initial value is replaced in startPhase by the saved or default value.
	/// </summary>
	private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.CARD_LEVEL_HIGH;

	/// <summary>
	/// スライド情報リスト.
	/// </summary>
	private List<BaseUiTween> mUiSlideList;

	private FriendCardPanelListCtrl mFriendCardPanelListCtrl;
	private int mSortDialogId;

	/// <summary>
	/// フェーズの初期化.
	/// </summary>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator initPhase()
	{
		mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(this.transform.GetComponentsInChildren<BaseUiTween>());

		mFriendCardPanelListCtrl = this.gameObject.GetComponentInChildren<FriendCardPanelListCtrl>();

		yield return StartCoroutine(base.initPhase());
	}
	
	/// <summary>
	/// フェーズの開始.
	/// </summary>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator startPhase()
	{
		// Falls back to 4 when nothing is stored; the int is cast straight to SORT_TYPE.
		mSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData<int>(LOCAL_DATA_KEY_SORT_TYPE, 4);

		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT, CommonUiHeaderCtrl.CAPTION_TYPE.FRIEND_LIST);

		// Sets the header's sort button sprite to match the restored order.
		HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		header.setSpriteBtSort(mSortType);

		// Waits for the friend list request; its callback stores the list, which getFriendList
		// then reads back.
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_friend_list(new RequestBase.requestDelegat(this.requestPlayerGetFriendListSuccess));
		while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi())
		{
			yield return null;
		}

		List<PlayerFriend> friend_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getFriendList();
		mFriendCardPanelListCtrl.init(friend_list);
		// Sorting runs after init so the fresh panels follow the restored order.
		mFriendCardPanelListCtrl.sort(mSortType);

		mUiSlideList.ForEach(delegate(BaseUiTween x) 
		{
			x.playIn();
		});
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
		// Saves the sort type before the exit animation, so the next visit restores it.
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.setData(LOCAL_DATA_KEY_SORT_TYPE, (int)mSortType);
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();

		mUiSlideList.ForEach(delegate(BaseUiTween x) 
		             {
			x.playOut();
		             });
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}

		// Released only after the slides finish; it was registered on the first sort button press.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSortDialogId);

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
		switch (ctrl.strVal)
		{
		case "HeaderFrame_EventButtonBack":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
		case "bt_com_sort":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			// The sort dialog is created on first press and reused afterwards.
			if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mSortDialogId))
			{
				mSortDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Home/Dialog/SortDialog");
			}
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSortDialogId, true);
			break;
		case "SortDialogClose":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_03);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
			break;
		case "Sort":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			// The dialog control carries the chosen order in intVal; it is applied before the
			// dialog plays out.
			sort((SortDialog.SORT_TYPE)ctrl.intVal);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
			break;
		case "FriendCardPanelCtrl_EventCardIcon":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_02);
			// intVal identifies the tapped entry to the list control.
			PlayerFriend player_friend = mFriendCardPanelListCtrl.getPlayerFriendData(ctrl.intVal);
			CardDetailPhase.setDetailCard(player_friend.ace_card);
			manager.changePhase("CardDetailPhase");
			break;
		case "FriendCardPanelCtrl_EventCardPanel":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			// Hands the friend and favorite flag to FriendInfoPhase through its static setter
			// before switching, since that phase reads them in startPhase.
			FriendCardPanelCtrl panel_ctrl = mFriendCardPanelListCtrl.getFriendCardPanelCtrl(ctrl.intVal);
			FriendInfoPhase.setFriend(panel_ctrl.playerSimple, panel_ctrl.isFavorite);
			manager.changePhase(FriendInfoPhase.PHASE_NAME);
			break;
		default:
			StartCoroutine(base.receiver(obj));
			break;
		}
		// yield break makes this method an iterator even though no case yields.
		yield break;
	}

	/// <summary>
	/// Keeps the field, the list order and the header sprite in step; the field is the value
	/// exitPhase saves.
	/// </summary>
	private void sort(SortDialog.SORT_TYPE sort_type)
	{
		mSortType = sort_type;
		mFriendCardPanelListCtrl.sort(sort_type);
		HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		header.setSpriteBtSort(sort_type);
	}

	private void requestPlayerGetFriendListSuccess(RequestBase nobj)
	{
		RequestAPItoMSGP obj = (RequestAPItoMSGP)nobj;

		SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateFriendList(obj.response["friend_list"] as IList);
	}
}
