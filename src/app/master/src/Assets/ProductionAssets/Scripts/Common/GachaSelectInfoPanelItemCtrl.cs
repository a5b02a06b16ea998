/*
 * Builds the panel for one gacha group. init removes buttons left by an earlier call, then adds a
 * notice or play button for each gacha in the group. For purchase groups it fills a scrolling feed
 * of recent draws; for other groups it fills a line showing the currency the player holds. Each
 * added element's BaseUiTween goes into a shared list, and playIn, playOut and isPlay drive that
 * list together with the scout and cost slide-in panels. Awake must run before init, because init
 * clears and refills the tween list and uses the panel references that Awake looks up.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GachaSelectInfoPanelItemCtrl : WidgetCollectionCtrl {
	public const string PREFAB_PATH = "Prefabs/Home/Ctrl/GachaSelectInfoPanelItem";

	public const string EVENT_BT_LAW = "GachaSelectInfoPanelItemCtrl_EventButtonPlayLaw";

	public GachaGroupItem gachaGroupItem { get; private set; }

	private const int DEFAULT_SCOUT_INFO_SPEED = 5;

	/// <summary>
	/// Holds the tweens of the added notice and button children in gacha order, and is rebuilt on
	/// every init.
	/// </summary>
	private List<BaseUiTween> mGachaButtonTweenList;

	/// <summary>
	/// The scout panel may be absent from the prefab, so every use checks it first; the cost panel
	/// is used without a check and must exist.
	/// </summary>
	private GameObject mScoutPanelObject;
	private GameObject mCostPanelObject;

	public bool isPurchaseGacha;
	public bool isNoticeGacha;

	protected override void Awake() {
		base.Awake();

		mGachaButtonTweenList = new List<BaseUiTween>();
		mScoutPanelObject = Util.findChildRecursion( base.transform, "GachaSelectInfoScout" );
		mCostPanelObject = Util.findChildRecursion( base.transform, "GachaSelectInfoCost" );
	}

	public void init(GachaGroupItem gacha_group_item) {
		gachaGroupItem = gacha_group_item;
		// Buttons from an earlier init are collected into a list and destroyed, so calling init
		// again does not stack a second set on top.
		List<GachaSelectInfoButtonCtrl> remove_child_list = new List<GachaSelectInfoButtonCtrl>(base.gameObject.GetComponentsInChildren<GachaSelectInfoButtonCtrl>());

		foreach (GachaSelectInfoButtonCtrl remove_child in remove_child_list) {
			NGUITools.Destroy(remove_child.gameObject);
		}

		mGachaButtonTweenList.Clear();
		for (int i = 0; i < gacha_group_item.gachaList.Count; i++) {
			Gacha gacha = gacha_group_item.gachaList[i];

			if (gacha.gacha_type == Gacha.GACHA_TYPE.NOTICE) {
				GameObject prefab_obj = (GameObject)Resources.Load("Prefabs/Home/Ctrl/GachaSelectInfoNotice", typeof(GameObject));

				GameObject obj = NGUITools.AddChild(base.gameObject, prefab_obj);
				obj.name = prefab_obj.name;
				NGUITools.SetActive(obj, true);

				GachaSelectInfoNoticeCtrl gachaSelectInfoNoticeCtrl = obj.GetComponent<GachaSelectInfoNoticeCtrl>();
				gachaSelectInfoNoticeCtrl.init(gacha);
				mGachaButtonTweenList.Add(obj.GetComponent<BaseUiTween>());
			} else {
				GameObject prefab_obj = (GameObject)Resources.Load("Prefabs/Home/Ctrl/GachaSelectInfoButton", typeof(GameObject));

				GameObject obj = NGUITools.AddChild(base.gameObject, prefab_obj);
				obj.name = string.Format("{0}_{1:D2}", prefab_obj.name, i);
				NGUITools.SetActive(obj, true);

				// The screen width is split evenly among all gachas in the group, notices
				// included, and each button is centered in its slot. With a width of 640 and 4
				// gachas, btn_width is 160; button 0 sits at 80 - 320 = -240 and button 3 sits at
				// 80 + 480 - 320 = 240.
				int btn_width = AspectUtility.screenWidth / gacha_group_item.gachaList.Count;

				int origin_x = btn_width / 2 + btn_width * i - AspectUtility.screenWidth / 2;

				// Height and depth are kept from the prefab, so only the horizontal slot changes.
				int origin_y = (int)prefab_obj.transform.localPosition.y;
				int origin_z = (int)prefab_obj.transform.localPosition.z;

				obj.transform.localPosition = new Vector3(origin_x, origin_y, origin_z);
				obj.GetComponent<UiSlideIn>().reset();

				GachaSelectInfoButtonCtrl gachaSelectInfoCtrl = obj.GetComponent<GachaSelectInfoButtonCtrl>();
				gachaSelectInfoCtrl.init(gacha);
				mGachaButtonTweenList.Add(obj.GetComponent<BaseUiTween>());
			}
		}

		isPurchaseGacha = gacha_group_item.gacha_type == Gacha.GACHA_TYPE.PURCHASE;
		isNoticeGacha = gacha_group_item.gacha_type == Gacha.GACHA_TYPE.NOTICE;

		GameObject btLaw = Util.findChildRecursion( base.transform, "bt_law" );
		NGUITools.SetActive( btLaw, isPurchaseGacha );
		if (isPurchaseGacha) {
			// When clicked, the law button reports EVENT_BT_LAW with intVal 0 through its
			// CtrlObject.
			btLaw.GetComponent<CtrlObject>().intVal = 0;
			btLaw.GetComponent<CtrlObject>().strVal = EVENT_BT_LAW;
		}

		// Both flags come from the same group type, so they cannot both be true, and this value
		// always equals !isPurchaseGacha.
		bool hasCostVisible = !isPurchaseGacha || isNoticeGacha;
		GameObject labelHaveCost = Util.findChildRecursion( transform, "label_have_cost" );
		NGUITools.SetActive( labelHaveCost, hasCostVisible );

		GameObject labelBg = Util.findChildRecursion( transform, "label_bg" );
		NGUITools.SetActive( labelBg, hasCostVisible );

		if (isPurchaseGacha) {
			if (mScoutPanelObject) {
				// Draw records from every gacha in the group are merged, skipping any gacha whose
				// list is null, and then sorted newest first by time.
				List<GachaRecord> scoutRecordList = new List<GachaRecord>();
				foreach (Gacha gacha in this.gachaGroupItem.gachaList) {
					if (gacha.play_record_list != null) {
						scoutRecordList.AddRange( gacha.play_record_list );
					}
				}

				scoutRecordList.Sort( delegate (GachaRecord x, GachaRecord y) {
					return (int)y.time - (int)x.time;
				} );

				string text = string.Empty;
				foreach (GachaRecord scout_record in scoutRecordList) {
					text += String.Format( "{0}さんが[{1}]{2}[-]をGET!   ", scout_record.player_name, "0000FF", scout_record.text );
				}

				UILabel scoutInfoLabel = getLabel( "label_scout_info" );
				scoutInfoLabel.text = text;

				// The label moves left by its full rendered width plus half the screen, and the
				// tween lasts longer as the record count grows. For example, 900 units of text on
				// a 640-wide screen gives a target x of -1220, and 3 records give a duration of
				// 15.
				float text_width = scoutInfoLabel.transform.localScale.x * scoutInfoLabel.relativeSize.x;
				Vector3 tweenTo = scoutInfoLabel.GetComponent<TweenPosition>().to;
				TweenPosition tweenPos = scoutInfoLabel.GetComponent<TweenPosition>();
				tweenPos.to = new Vector3( -(text_width + AspectUtility.screenWidth / 2), tweenTo.y, tweenTo.z );

				tweenPos.duration = scoutRecordList.Count * DEFAULT_SCOUT_INFO_SPEED;
			}
		} else { // ノーマル、ポイントガチャ
			string text = string.Empty;
			// Only the first gacha decides the cost line, so the list must not be empty here. Free
			// and friend-point gachas show the player's friend points; all others show the
			// exchange item's name and how many the player owns.
			if (gachaGroupItem.gachaList[0].gacha_type == Gacha.GACHA_TYPE.FREE || gachaGroupItem.gachaList[0].gacha_type == Gacha.GACHA_TYPE.FRIEND_POINT) {
				text = String.Format( "{0}[{1}]仲間Pt所持[-]", SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point, "ffaa00" );
			} else {
				text = String.Format( "[{0}]{1}[-]  {2}枚所持", "ffaa00", gachaGroupItem.gachaList[0].exchange_item_name, gachaGroupItem.gachaList[0].exchange_has );
			}
			setLabel( "label_have_cost", text );
		}
	}

	public void playIn() {
		// Every added tween plays in. The scout panel slides in only for purchase groups, but
		// playOut slides it out whenever it exists.
		mGachaButtonTweenList.ForEach( (x) => x.playIn() );

		if (mScoutPanelObject && isPurchaseGacha) {
			mScoutPanelObject.GetComponent<UiSlideIn>().playIn();
		}

		mCostPanelObject.GetComponent<UiSlideIn>().playIn();
	}

	public void playOut() {
		mGachaButtonTweenList.ForEach( (x) => x.playOut() );
		if (mScoutPanelObject) {
			mScoutPanelObject.GetComponent<UiSlideIn>().playOut();
		}

		mCostPanelObject.GetComponent<UiSlideIn>().playOut();
	}

	public bool isPlay() {
		// Returns true while any button or notice tween is still playing; the scout and cost
		// panels are not checked.
		return mGachaButtonTweenList.FindIndex( x => x.isPlay ) >= 0;
	}
}
