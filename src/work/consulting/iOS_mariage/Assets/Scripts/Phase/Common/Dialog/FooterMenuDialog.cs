/*
 * Footer menu dialog that, in Awake, maps each BUTTON_TYPE to a child under "Buttons" named
 * "Button" plus the enum's number. getButtonObj returns that object, and receiver passes button
 * messages on to CommonUiFooterCtrl. MAX is not a button; it serves as the count for the mapping
 * loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class FooterMenuDialog : DialogWindow 
{
	public enum BUTTON_TYPE
	{
		INVITE,			// 招待する
		BEGINNER,		// 初心者向け
		SERIAL,			// シリアルを入力する
		COMEBACK,		// カムバックボーナス
		FRIEND,			// 告白相手
		SETTING,		// 設定
		ALBUM,			// 想い出アルバム
		HELP,			// ヘルプ
		PRIVACY_POLICY,	// プライバシーポリシー
		USER_POLICY,	// ユーザーポリシー
		LAW,			// 特定商取引法
		
		MAX
	}
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/FooterMenuDialog";

	public const string MENU_BT_NAME = "footer_menu_bt";

	public const string MENU_CLOSE_BT_NAME = "footer_menu_close_bt";

	private Dictionary<BUTTON_TYPE, GameObject> mButtonDic = null;

	//-----------------------------------------------------
	// protected
	//-----------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		mButtonDic = new Dictionary<BUTTON_TYPE, GameObject>();

		GameObject buttonsParent = Util.findChildRecursion(this.gameObject.transform, "Buttons");
		// Each enum value is looked up by its number; for example, HELP is 7 and maps to the
		// object "Button7".
		for(int i = 0; i < (int)BUTTON_TYPE.MAX; i++)
		{
			BUTTON_TYPE bt = (BUTTON_TYPE)i;
			GameObject buttonObj = Util.findChildRecursion(buttonsParent.transform, string.Format("Button{0}", i));
			mButtonDic.Add(bt, buttonObj);
		}
	}

	//---------------------------------------------------------------------
	// public
	//---------------------------------------------------------------------
	public GameObject getButtonObj(BUTTON_TYPE button_type)
	{
		return mButtonDic[button_type];
	}

	//-----------------------------------------------------
	// private
	//-----------------------------------------------------
	private void receiver(GameObject obj)
	{
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.receiver(obj);
	}

}
