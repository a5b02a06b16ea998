using UnityEngine;

/// <summary>ソート選択ダイアログ</summary>
public class SortDialog : BaseWindow {
	/// <summary>プレハブアセットのパス</summary>
	public const string PREFAB_PATH = "Prefabs/Home/Dialog/SortDialog";

	/// <summary>ソートの種類</summary>
	public enum SORT_TYPE {
		FAVORITE,			//< お気に入り順
		TYPE_LOW,			//< タイプ順
		ATTACK_HIGH,		//< 攻撃力順
		RARITY_HIGH,		//< レアリティ順
		CARD_LEVEL_HIGH,	//< カードレベル順
		COST_HIGH,			//< コスト順
		SCHOOL_HIGH,		//< 学校順
        ALL_PARAM_HIGH,     //< 総合
        ALLROUNDER_HIGH,    //< オールラウンド
        CLIMBER_HIGH,       //< 山岳
        SPRINTER_HIGH,      //< スプリント
		/// <summary>
		/// ITEM_ID_LOW and ITEM_ID_HIGH are pinned to 50 and 51 and NONE to 255, so card sorts
		/// added above them do not shift these values.
		/// </summary>
		ITEM_ID_LOW = 50,	//< アイテムID順(昇順)
		ITEM_ID_HIGH = 51,	//< アイテムID順(降順)
		NONE = 255,			//< なし
	}

	// ダイアログボタンのキー
	public const string DLG_BT_SORT_CLOSE = "SortDialogClose";
	public const string DLG_BT_SORT_SELECT = "Sort";
}
