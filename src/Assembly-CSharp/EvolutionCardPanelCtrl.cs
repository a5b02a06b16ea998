using UnityEngine;
using Cymemex.Server.Response;

/// <summary>
/// おたから進化カードコントローラー
/// </summary>
public class EvolutionCardPanelCtrl : MonoBehaviour
{
	// ======================================================== public functions.
	
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/EvolutionCardPanel";

	// ======================================================== public variables.


	public CardBase cardBase { get; private set; }
	public bool isAcquired { get; private set; }

	// ======================================================== private variables.

	private WidgetCollectionCtrl widgetCtrl;

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	private void Awake()
	{
		// A WidgetCollectionCtrl is added when the prefab has none, so getSprite and setLabel
		// always have a target.
		widgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
		if (widgetCtrl == null)
		{
			widgetCtrl = gameObject.AddComponent<WidgetCollectionCtrl>();
		}
		widgetCtrl.scanWidgets(gameObject);
		
		// The card stays unset and not acquired until init is called.
		cardBase = null;
		isAcquired = false;
	}

	/// <summary>
	/// Init the specified card_base and is_acquired.
	/// </summary>
	/// <param name="card_base">Card base.</param>
	/// <param name="is_acquired">Is acquired.</param>
	public void init(CardBase card_base, bool is_acquired)
	{
		cardBase = card_base;
		isAcquired = is_acquired;
		
		// The card image is loaded only for acquired cards; other cards keep the prefab's sprite.
		if (is_acquired)
		{
			MstItem item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(card_base.item_id);
			GameObject target = widgetCtrl.getSprite("sprite_card").gameObject;
			AssetImage.attachAndLoad(target, item.filename_card_s, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
		}
		
		// Every init lights the card and hides the badge, whatever state it was in before.
		setCardLight(true);
		setBadgeNum(false, 0);
	}
	
	/// <summary>
	/// Sets the card light.
	/// </summary>
	/// <param name="is_light">If set to <c>true</c> is light.</param>
	public void setCardLight(bool is_light)
	{
		GameObject target = Util.findChildRecursion(transform, "Card");
		WidgetColorCtrl ctrl = target.GetComponent<WidgetColorCtrl>();
		ctrl.color = (is_light) ? Color.white:Color.gray;
	}
	
    /// <summary>
    /// Sets the badge number.
    /// </summary>
	public void setBadgeNum(bool is_enable, int badge_num)
	{
		GameObject widget = Util.findChildRecursion(transform, "BadgeNum");
		// Prefabs without a BadgeNum child skip the badge entirely.
		if (widget == null)
		{
			return;
		}

		WidgetColorCtrl ctrlColor = widget.GetComponent<WidgetColorCtrl>();
		// A disabled badge is hidden by setting alpha to 0, while its label is still updated.
		ctrlColor.alpha = (is_enable ? 1 : 0);

		widgetCtrl.setLabel("label_num", string.Format("{0}枚所持", badge_num));
	}
}
