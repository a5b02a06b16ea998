/*
 * Sets an icon to a card's small image, taken either from a CardBase or from an ItemBase.
 */
using UnityEngine;

public class CardIconCtrl : IconCtrl
{
    public const string PREFAB_PATH = "Prefabs/Home/Ctrl/CardIcon";

    //----------------------------
    // フィールド
    //----------------------------
    public CardBase cardBase;


    //----------------------------
    // メソッド
    //----------------------------
    public void init( CardBase card_base )
    {
        cardBase = card_base;

        MstItem mst_item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(cardBase.item_id);
        changeIconSprite(mst_item.filename_card_s, true);
    }

	/// <summary>
	/// Unlike the CardBase overload, this one leaves cardBase unchanged.
	/// </summary>
	public void init( ItemBase item_base )
    {
        MstItem mst_item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(item_base.item_id);
        changeIconSprite(mst_item.filename_card_s, true);
    }
}
