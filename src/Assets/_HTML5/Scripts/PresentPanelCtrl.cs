/*
 * Fills one present row: it picks a small sprite by present type, stores the row's list index on
 * its receive button, and writes the name, description and grant time. present stays null from
 * Awake until init runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレゼントパネルコントロール.
/// </summary>
public class PresentPanelCtrl : BaseItemCtrl
{
	/// <summary>
	/// プレハブパス
	/// </summary>
	public const string PREFAB_PATH				= "Prefabs/Home/Ctrl/PresentPanelCtrl";

	/// <summary>
	/// プレゼント情報
	/// </summary>
	public Present present { get; private set; }

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		this.present = null;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="present">Present.</param>
	/// <param name="list_idx">List index.</param>
	public void init( Present present, int list_idx )
	{
		this.present = present;

		// アイテム画像を表示
		string sheet = "images_card_s_noimg";
		switch( present.present_type ) {
		case Present.PRESENT_TYPE.CARD:
			sheet = MstItemCard.getCardFileName( MstItem.FILENAME_TYPE.S, present.filename );
			break;
		case Present.PRESENT_TYPE.ETC:
			sheet = MstItem.getItemFileName( MstItem.FILENAME_TYPE.S, present.filename );
			break;
		}
		loadItemSprite( sheet );

		CtrlObject ctrlobj = Util.findChildRecursion( this.transform, "bt_receive" ).GetComponent<CtrlObject>();
		// PresentListPhase reads this intVal when the button is pressed, to find this row and its
		// present.
		ctrlobj.intVal = list_idx;

		// 付与日時を表示
		System.DateTime regdate_date = Util.getUnixToDatetime( present.regdate );
		// regdate is Unix time converted by Util.getUnixToDatetime. It is then formatted as
		// year/month/day hour:minute followed by the grant label.
		string regdate		= regdate_date.ToString( "yyyy/MM/dd HH:mm 付与" );

		this.widgetCtrl.setLabel( "label_present_name",			present.present_name );
		this.widgetCtrl.setLabel( "label_present_description",	present.description );
		this.widgetCtrl.setLabel( "label_present_regdate",		regdate );
	}

}
