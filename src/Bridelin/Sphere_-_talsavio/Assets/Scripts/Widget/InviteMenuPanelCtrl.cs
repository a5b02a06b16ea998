/*
 * Fills the invite menu panel from values passed to init: it loads the banner image into mBanner
 * and writes the invite code, success count, caption and caution into labels held as public
 * GameObject fields. Nothing here looks those fields up, so they must be set on the object before
 * init runs.
 */
using UnityEngine;

/// <summary>
/// 招待メニューパネルコントローラ
/// </summary>
public class InviteMenuPanelCtrl : WidgetCollectionCtrl
{
	/// <summary>
	/// プレハブファイルのパス
	/// </summary>
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/InviteMenuPanel";

	/// <summary>
	/// コンポーネント"Awake"
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// パネルを初期化する
	/// </summary>
	public void init(
		string invite_code, int invite_success_num,
		string invite_caution, string invite_text,
		string invite_caption, string banner_filename )
	{
		//
		// バナー
		//
		AssetImage.attachAndLoad( mBanner, banner_filename, AssetImage.LOAD_ANIME_SIZE.S_SIZE );


		//
		// ラベル
		//
		mInviteCodeLabel.GetComponent<UILabel>().text = string.Format( "[FF8000]あなたの招待ID[-]\n[[FFFF00]{0}[-]]", invite_code );
		// Formats the count with a 人 suffix, so 3 becomes "3人".
		mInviteNumLabel.GetComponent<UILabel>().text = string.Format( "{0}人", invite_success_num );

		mInviteCaptionLabel.GetComponent<UILabel>().text = invite_caption;
		mInviteCautionLabel.GetComponent<UILabel>().text = invite_caution;
	}

	//================================================================================
	// 内部使用
	//================================================================================
	public GameObject mBanner;

	public GameObject mInviteNumLabel;
	public GameObject mInviteCodeLabel;

	public GameObject mInviteCaptionLabel;
	public GameObject mInviteCautionLabel;
}
