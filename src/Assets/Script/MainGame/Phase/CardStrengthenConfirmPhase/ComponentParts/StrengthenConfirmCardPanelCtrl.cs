/*
 * Wraps one card icon for the strengthen-confirm screens: init destroys the CardIconCtrl child
 * already under this object, then instantiates the "Prefabs/Home/Ctrl/CardIcon" prefab in its
 * place, activates it and passes it the bag card. Other panels create this panel through
 * PREFAB_PATH.
 */
using UnityEngine;

// ================================================================================
// StrengthenConfirmCardPanelCtrl
// ================================================================================
/// <summary>
/// StrengthenConfirmCardPanelCtrl
/// </summary>
public class StrengthenConfirmCardPanelCtrl : WidgetCollectionCtrl
{
	/// <summary>
	/// プレハブパス
	/// </summary>
	public const string PREFAB_PATH = "Prefabs/Home/Ctrl/StrengthenConfirmCardPanel";
	/// <summary>
	/// 毎フレーム前に１回だけ呼ばれを開始します。
	/// コンポーネントが有効になった時に呼ばれます。
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
	}

	/// <summary>
	/// パネル情報を初期化する
	/// </summary>
	/// <param name="card_bag">初期化するのカード情報</param>
	public void init(CardBag card_bag)
	{
		// ひとまず削除
		CardIconCtrl cardIconCtrl = gameObject.GetComponentInChildren<CardIconCtrl>();
		// The prefab must already hold a CardIconCtrl child; it is replaced on every init so that
		// it never shows stale card data.
		NGUITools.Destroy(cardIconCtrl.gameObject);
		GameObject prefab = Resources.Load ("Prefabs/Home/Ctrl/CardIcon", typeof(GameObject)) as GameObject;
		GameObject instance = NGUITools.AddChild (gameObject, prefab);
		instance.name = prefab.name;
		// The new instance is activated explicitly, in case the prefab is saved inactive.
		NGUITools.SetActive (instance, true);
		cardIconCtrl = instance.GetComponent<CardIconCtrl>();
		cardIconCtrl.init(card_bag);
	}
}
