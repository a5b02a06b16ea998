/*
 * One slot in a deck panel. It shows either a bag card set by setDeckCard or a friend card set by
 * setFriendCard, with a member number badge. Awake finds the "bt_card_change" child and clears
 * cardBag. The changeButton properties read and write the CtrlObject fields on that button, so
 * they fail until Awake has run. setDeckCard keeps the change button and hides the friend marks.
 * setFriendCard hides the change button, uses slot number 5 and shows the friend marks.
 */
using UnityEngine;

// ================================================================================
// DeckCardPanelCtrl
// デッキカード1枚1枚のコントロール
// ================================================================================
/// <summary>
/// DeckCardPanelCtrl
/// </summary>
public class DeckCardPanelCtrl : WidgetCollectionCtrl
{
	/// <summary>
	/// パネルプレハブのパス
	/// </summary>
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/DeckCardPanel";
	/// <summary>
	/// ユニットのコントロールを行う
	/// カードプロパティ
	/// </summary>
	public CardBag cardBag
	{
		get;
		private set;
	}
	/// <summary>
	/// 友情カードプロパティ
	/// </summary>
	public CardBase friendCard 
	{
		get;
		private set;
	}
	/// <summary>
	/// 交換ボタンオブジェクト
	/// </summary>
	private GameObject mChangeBtObject;
	/// <summary>
	/// 交換ボタンの交換イベント
	/// その瞬間になって初めてスクリプティングが挿入されるのでそのための処理
	/// </summary>
	public string changeButtonFunctionName
	{
		get
		{
			// Each access fetches the CtrlObject from the change button again, so the value always
			// reflects the component as it is now.
			return mChangeBtObject.GetComponent<CtrlObject>().functionName;
		}
		set
		{
			mChangeBtObject.GetComponent<CtrlObject>().functionName = value;
		}
	}
	/// <summary>
	/// 交換ボタンの文字列情報
	/// </summary>
	public string changeButtonStrValue
	{
		get
		{
			return mChangeBtObject.GetComponent<CtrlObject>().strVal;
		}
		set
		{
			mChangeBtObject.GetComponent<CtrlObject>().strVal = value;
		}
	}
	/// <summary>
	/// 交換ボタンの整数値情報
	/// </summary>
	public int changeButtonIntValue
	{
		get
		{
			return mChangeBtObject.GetComponent<CtrlObject>().intVal;
		}
		set
		{
			mChangeBtObject.GetComponent<CtrlObject>().intVal = value;
		}
	}
	/// <summary>
	/// コンポーネントが有効になった時に呼ばれます。
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		mChangeBtObject = Util.findChildRecursion (this.transform, "bt_card_change");
		// cardBag starts null, so a slot holding only a friend card keeps cardBag null.
		cardBag = null;
	}
	/// <summary>
	/// DeckCardPanelのデータ設定
	/// </summary>
	/// <param name="deck_idx">Deck index.</param>
	/// <param name="card_bag">Card bag.</param>
	public void setDeckCard(int deck_idx, CardBag card_bag)
	{	
		cardBag = card_bag;
		GameObject cardSpriteObj = getSprite ("sprite_card").gameObject;
		// The small card image is loaded from the master item's filename_card_s.
		AssetImage.attachAndLoad(cardSpriteObj, card_bag.getMstItem().filename_card_s, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
		// The deck index doubles as the member slot number, which drives the badge label and
		// sprite.
		setMemberEffect (deck_idx);
		// Passing false hides both the friend mark and the friend-only text on normal deck slots.
		setEnableSpriteFriend (false);
	}
	/// <summary>
	/// DeckCardPanelのデータ設定
	/// 友情カード用
	/// </summary>
	/// <param name="friend_card">Friend card.</param>
	public void setFriendCard(CardBase friend_card)
	{	
		friendCard = friend_card;
		// When there is no friend card, the "Card" child is hidden instead of loading an image.
		if (friendCard)
		{
			GameObject cardSpriteObj = getSprite ("sprite_card").gameObject;
			AssetImage.attachAndLoad(cardSpriteObj, friendCard.getMstItem().filename_card_s, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
		}
		else
		{
			NGUITools.SetActive (Util.findChildRecursion (this.transform, "Card"), false);
		}
		GameObject bt = Util.findChildRecursion (this.transform, "bt_card_change");
		// The change button is found by name again and hidden, so the friend slot cannot be
		// swapped.
		NGUITools.SetActive (bt, false);
		// The friend slot uses slot number 5, which shows a label of 6 and the non-leader sprite
		// "win_label13_0".
		setMemberEffect (5);
		setEnableSpriteFriend (true);
	}
	/// <summary>
	/// ChangeButtonの起動スイッチ
	/// </summary>
	public void setEnableChangeBt(bool is_enable)
	{
		NGUITools.SetActive (mChangeBtObject, is_enable);
	}
	/// <summary>
	/// "sprite_friend" = FRIENDマークの描かれたsprite情報の表示オンオフのセッター
	/// </summary>
	/// <param name="is_enable">表示オンオフのブール判定</param>
	private void setEnableSpriteFriend (bool is_enable)
	{
		// The friend mark needs both the flag and a friend card, while the friend-only text
		// follows the flag alone.
		NGUITools.SetActive (Util.findChildRecursion (this.transform, "sprite_friend"), is_enable && friendCard != null);
		NGUITools.SetActive (Util.findChildRecursion (this.transform, "sprite_text_friend_only"), is_enable);
	}
	/// <summary>
	/// メンバーエフェクトのセッター
	/// </summary>
	/// <param name="deck_idx">メンバーを示すdeck_idx情報</param>
	private void setMemberEffect (int deck_idx)
	{
		// The label is one-based, e.g. deck_idx 0 shows 1.
		setLabel ("label_member_idx", (deck_idx + 1));
		UISprite rbgSprite = getSprite ("sprite_win_label13_x");
		string spriteNameFormat = "win_label13_{0}";
		// Only slot 0 uses sprite "win_label13_1"; every other slot uses "win_label13_0".
		int spriteNameNum = (deck_idx == 0) ? 1 : 0;
		rbgSprite.spriteName = string.Format (spriteNameFormat, spriteNameNum);
	}
}
