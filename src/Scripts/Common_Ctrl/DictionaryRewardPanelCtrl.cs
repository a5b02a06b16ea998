/*
 * Reward panel on the album screen. init wires the receive button to a fixed event string, shows
 * the collected, maximum and pending reward counts, and slides the panel between two heights.
 * playIn and playOut drive every BaseUiTween that Awake found under the panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 図鑑報酬ぱねる,.
/// </summary>
public class DictionaryRewardPanelCtrl : WidgetCollectionCtrl {
	public const string PREFAB_PATH = "Prefabs/Home/Ctrl/DictionaryRewardPanel";

    /// <summary>報酬受け取りボタンイベント.</summary>
    public const string EVENT_BT_REWARD_RECEIVE = "Prefabs/Home/Ctrl/DictionaryRewardPanel_EventButtonRewardReceive";

	private List<BaseUiTween> mUiSlideList;

	private GameObject mRewardReceiveButtonObject;

	//------------------------------------------------------
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		mUiSlideList = new List<BaseUiTween>();
		// Collected once in Awake, so tweens added later are not driven by playIn or playOut.
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());

		mRewardReceiveButtonObject = Util.findChildRecursion(this.transform, "bt_reward_get");
	}

	//-------------------------------------------------------
	/// <summary>
	/// データ初期化.
	/// </summary>
	public void init(int get_now_cnt, int get_max_cnt, int achievement_cnt) {
		// The button then sends EVENT_BT_REWARD_RECEIVE, which DictionaryListPhase.receiver
		// handles.
		Util.setCtrlObjectParam(mRewardReceiveButtonObject, 0, EVENT_BT_REWARD_RECEIVE);

		// Pending rewards are the achievement count minus the collected count, floored at 0.
		// Achievement 10 and collected 7 give 3; achievement 10 and collected 12 give 0.
		int reward_cnt = achievement_cnt - get_now_cnt;
		if (reward_cnt < 0) {
			reward_cnt = 0;
		}
		// Locked only when nothing is pending and the achievement count is positive, so with
		// achievement 0 the panel stays unlocked.
		bool is_reward_lock = (reward_cnt == 0 && achievement_cnt > 0);

		TweenPosition tween_position = TweenPosition.Begin(gameObject, 0.01f, Vector3.zero);
		tween_position.from = new Vector3(0.0f, -338.0f, -50.0f);
		tween_position.to = new Vector3(0.0f, -220.0f, -50.0f);
		// When locked, the tween plays forward from y -338 to -220. Otherwise it plays backward
		// toward -338.
		tween_position.Play(is_reward_lock);

		getLabel("label_collection_now").text = get_now_cnt.ToString();
		getLabel("label_collection_max").text = get_max_cnt.ToString();
		getLabel("label_collection_achievement").text = reward_cnt.ToString();
	}

	/// <summary>
	/// 当たり判定をONにしてTweenを開始する.
	/// </summary>
	public void playIn() {
		mUiSlideList.ForEach(x => {
			x.playIn();
		});
	}

	/// <summary>
	/// 当たり判定をOFFにしてTweenを開始する.
	/// </summary>
	public void playOut() {
		mUiSlideList.ForEach(x => {
			x.playOut();
		});
	}
}
