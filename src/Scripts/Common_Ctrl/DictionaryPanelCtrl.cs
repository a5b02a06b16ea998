/*
 * Card panel that holds one item and its album number, loads the item's small card image from
 * master data, and plays the colour tweens under its Card child to light the card up or dim it.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymemex.Server;

public class DictionaryPanelCtrl : WidgetCollectionCtrl {
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/DictionaryPanelCtrl";
	/// <summary>
	/// Sprite names for each badge icon; NONE has no entry.
	/// </summary>
	public static readonly Dictionary<ICON_TYPE, string> ICON_TYPE_SPRITE_NAME = new Dictionary<ICON_TYPE, string>(){
		{ICON_TYPE.NEW, "cardinfo_new"},
		{ICON_TYPE.DECK, "cardinfo_team"},
		{ICON_TYPE.SALE, "cardinfo_sell"},
		{ICON_TYPE.FRIEND, "cardinfo_friend"},
	};

	// 表示アイコン.
	public enum ICON_TYPE {
		NONE = 0,
		NEW,
		DECK,
		SALE,
		FRIEND,
	}

	// アイテムデータ.
	public ItemBase itemData {get; private set;}
	// 図鑑番号.
	public long cardNo {get; private set;}
	// 選択フラグ.
	public bool isSelected = false;
	// カード一覧から外部連携(エンハンブルやフレンドサポートはずす等)で選択解除する.
	public bool isDimmed = false;

	/// <summary>
	/// 初期化呼び出し.
	/// </summary>
	protected override void Awake() {
		base.Awake();
	}

	/// <summary>
	/// This overload sets cardNo and turns the card light on, but it loads no image.
	/// </summary>
	public void init(ItemBase item, int card_no) {
		this.itemData = item;
		this.cardNo = card_no;
		this.setCardLight(true);
	}

	/// <summary>
	/// 初期化呼び出し(受け取った時用).
	/// </summary>
	/// <param name="item_base">カードデータ.</param>
	public void init(ItemBase item_base) {
		this.itemData = item_base;
		// Looks up master data by item_id to find the small card image file and loads it onto the
		// sprite_card object. cardNo keeps its previous value.
		MstItem mst_item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(item_base.item_id);
		// カード情報.
		GameObject obj_card = this.getSprite("sprite_card").gameObject;
		AssetImage.attachAndLoad(obj_card, mst_item.filename_card_s, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
	}

	/// <summary>
	/// カード事態の光のアニメ.
	/// </summary>
	/// <param name="is_light">on/off.</param>
	public void setCardLight(bool is_light) {
		// カードオブジェクトからTweenColor取得
		GameObject card_object = Util.findChildRecursion(this.transform, "Card");
		TweenColor tween_color = card_object.GetComponent<TweenColor>();
		if (tween_color) {
			// Play(true) runs the tween forward and Play(false) runs it in reverse. The same flag
			// goes to every TweenColor under Card.
			tween_color.Play(is_light);
		}
		List<TweenColor> child_tween_colors = new List<TweenColor>(card_object.GetComponentsInChildren<TweenColor>());
		if (child_tween_colors.Count > 0) {
			child_tween_colors.ForEach(x => {
				x.Play(is_light);
			});
		}
	}
}
